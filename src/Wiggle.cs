/*
 * Sways an object around its start local position on X and Y with sine waves.
 */
using UnityEngine;

public class Wiggle : MonoBehaviour
{
    [Range(0.1f, 10)]
    public float amount;
    [Range(1, 10)]
    public float speed;

    Vector3 originalPosition;
    float rightShift;
    float upShift;

    void Start()
    {
        // The start position is the fixed centre; LateUpdate overwrites localPosition each frame,
        // so other local movement of this transform is lost.
        originalPosition = transform.localPosition;

        // Random phases from 0 to 1 radian keep several wigglers out of step.
        rightShift = Random.value;
        upShift = Random.value;
    }

    void LateUpdate()
    {
        transform.localPosition =
        originalPosition 
        + Vector3.right * amount * Mathf.Sin(Time.time * .8f * speed + rightShift)
        + Vector3.up * amount * Mathf.Sin(Time.time * speed + upShift)
        ;
    }
}
