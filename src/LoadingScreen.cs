/*
 * Component whose OnEnable and Update callbacks have empty bodies.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour 
{
    #region MonoBehaviour

	void OnEnable()
	{
	}

    void Update() 
	{

    }

    #endregion
}
