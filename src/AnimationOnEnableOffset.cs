/*
 * Each time the object is enabled, restarts the current state on the given layer at a random
 * normalized time from 0 to maxOffset, so copies don't animate in step.
 */
using UnityEngine;

public class AnimationOnEnableOffset : MonoBehaviour
{
    public Animator animator;
    public int animationLayer = 0;
    public float maxOffset = 0.5f;

    private void OnEnable()
    {
        float randomStartTime = Random.Range(0f, maxOffset);
        animator.Play(animator.GetCurrentAnimatorStateInfo(animationLayer).fullPathHash, animationLayer, randomStartTime);
    }
}
