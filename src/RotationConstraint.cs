/*
 * Copies a target's world rotation onto this object in LateUpdate, after the Update calls of that
 * frame.
 */
using UnityEngine;


public class RotationConstraint : MonoBehaviour {

	public Transform targetTransform;

	void LateUpdate () {
		this.transform.rotation = targetTransform.rotation;
	}
}
