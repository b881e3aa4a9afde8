/*
 * Copies a target's world position onto this object after all Update calls have run in each frame.
 */
using UnityEngine;

public class PositionConstraint : MonoBehaviour {

	public Transform targetTransform;

    void LateUpdate()
    {
        gameObject.transform.position = targetTransform.position;
    }
}
