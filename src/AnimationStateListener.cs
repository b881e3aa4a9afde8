/*
 * Animator state behaviour that forwards its state's enter and exit callbacks to delegates
 * assigned from code; when a delegate is unassigned, that callback does nothing.
 */
using UnityEngine;
using System;

public class AnimationStateListener : StateMachineBehaviour
{
    public Action OnEnter;
    public Action OnExit;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnEnter != null)
        {
            OnEnter();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnExit != null)
        {
            OnExit();
        }
    }
}
