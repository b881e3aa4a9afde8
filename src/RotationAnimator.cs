/*
 * Spins the transform about the axis at degreesPerSecond scaled by frame time, in local space by
 * Transform.Rotate's default.
 */
using UnityEngine;

public class RotationAnimator: MonoBehaviour
{
    public Vector3 axis = Vector3.forward;
    public float degreesPerSecond = 180.0f;
    
    private void Update()
    {
        transform.Rotate(axis * degreesPerSecond * Time.deltaTime);
    }
}
