using UnityEngine;

/// <summary>
/// Holds no state and does nothing in Start or each frame.
/// </summary>
public class ChangePettingArea : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
