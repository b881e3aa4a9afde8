/*
 * Copies the assigned camera's rotation every LateUpdate, after Update has run.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour 
{
    public Camera theCamera;

	void Start () {
	
	}
	
	void LateUpdate () {
        this.transform.rotation = theCamera.transform.rotation;
	}
}
