/*
 * Sways an object around its start local position on all three axes, each with its own amplitude.
 */
using UnityEngine;

public class Wiggle3D : MonoBehaviour
{
    [SerializeField]
    public Vector3 amount;
    public float speed;

    Vector3 originalPosition;
    float rightShift;
    float upShift;
    float forwardShift;

    void Start()
    {
        originalPosition = transform.localPosition;

        // Per-axis random phases from 0 to 1 radian keep instances and axes out of step.
        rightShift = Random.value;
        upShift = Random.value;
        forwardShift = Random.value;
    }

    void LateUpdate()
    {
        // Axis rates are 0.8, 1 and 1.1 times speed, so the axes drift relative to one another. A
        // zero amount component holds that axis still.
        transform.localPosition =
            originalPosition
            + Vector3.right * amount.x * Mathf.Sin(Time.time * .8f * speed + rightShift)
            + Vector3.up * amount.y * Mathf.Sin(Time.time * speed + upShift)
            + Vector3.forward * amount.z * Mathf.Sin(Time.time * 1.1f * speed + forwardShift);
    }
}
