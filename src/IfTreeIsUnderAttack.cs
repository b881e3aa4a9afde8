/*
 * Polls the owner's callbacks each frame and posts one of four optional events in priority order:
 * own tree under attack, own tree no longer under attack after being under attack at entry, some
 * tree under attack, or none. The entry-time snapshot is what lets the second case be told apart
 * from the last two.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class IfTreeIsUnderAttack : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;
    
    public FsmEvent myTreeUnderAttack;
    public FsmEvent myTreeNotUnderAttack;
    public FsmEvent treeUnderAttack;
    public FsmEvent treeNotUnderAttack;

    private RalratecStateMachineCallbacks _ralratecCallbacks;
    private bool myTreeWasUnderAttack;

    public override void OnEnter() {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        myTreeWasUnderAttack = _ralratecCallbacks.MyTreeIsUnderAttack();
    }

    public override void OnUpdate() {
        if (_ralratecCallbacks.MyTreeIsUnderAttack()) {
            PostEventIf(myTreeUnderAttack);
        } else if (myTreeWasUnderAttack && !_ralratecCallbacks.MyTreeIsUnderAttack()) {
            PostEventIf(myTreeNotUnderAttack);
        } else if (_ralratecCallbacks.AnyTreeIsUnderAttack()) {
            PostEventIf(treeUnderAttack);
        } else {
            PostEventIf(treeNotUnderAttack);
        }
    }

    /// <summary>
    /// Unassigned events are skipped, and the state stays where it is for that frame.
    /// </summary>
    private void PostEventIf(FsmEvent fsmEvent) {
        if (fsmEvent != null)
        {
            Fsm.Event(fsmEvent);
        }
    }
}
