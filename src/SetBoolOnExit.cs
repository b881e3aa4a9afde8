/*
 * Animator state behaviour that sets the named bool parameter to the configured value whenever its
 * state is exited.
 */
using UnityEngine;

public class SetBoolOnExit : StateMachineBehaviour
{
    [SerializeField]
    private string _boolName;

    [SerializeField]
    private bool _value;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(_boolName, _value);
    }
}
