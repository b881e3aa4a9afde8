/*
 * Two PlayMaker actions, each sending one configured event to a configured target, one when its
 * state is entered and the other when it is exited.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class SendEventOnEnter : FsmStateAction
{
    public FsmEventTarget eventTarget;

    public FsmEvent sendEvent;

    public override void OnEnter() {
        Fsm.Event(eventTarget, sendEvent);
    }
}


[ActionCategory("Hanazuki")]
public class SendEventOnExit : FsmStateAction
{
    public FsmEventTarget eventTarget;

    public FsmEvent sendEvent;

    public override void OnExit() {
        Fsm.Event(eventTarget, sendEvent);
    }
}
