/*
 * Animator state behaviour that sets the named bool parameter to the configured value whenever its
 * state is entered.
 */
using UnityEngine;

public class SetBoolOnEnter : StateMachineBehaviour
{
    [SerializeField]
    private string _boolName;

    [SerializeField]
    private bool _value;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(_boolName, _value);
    }
}
