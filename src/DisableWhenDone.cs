using UnityEngine;

/// <summary>
/// Disables the animator when the state is exited.
/// </summary>
public class DisableWhenDone : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Turns off the whole Animator, stopping every layer until something re-enables it.
        animator.enabled = false;
    }
}
