/*
 * On entering its state, tells the owner's callbacks component to interrupt walking and then
 * finishes at once, so the action runs once per entry.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class InterruptWalking : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;
    
    private RalratecStateMachineCallbacks _ralratecCallbacks;

    public override void OnEnter() {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        _ralratecCallbacks.InterruptWalk();
        Finish();
    }
}
