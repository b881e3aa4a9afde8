/*
 * Sets the application's target frame rate from a serialized value when this object awakes.
 */
using UnityEngine;

public class SetTargetFrameRate : MonoBehaviour 
{
	[SerializeField] 	private 	int targetFrameRate = 60;

	void Awake()
	{
		Application.targetFrameRate = targetFrameRate;
	}
}
