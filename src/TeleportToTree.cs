/*
 * On entering its state, teleports the owner to its tree through the callbacks component and at
 * once sends eventOnTeleported, so the transition follows within the same entry.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class TeleportToTree : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    [RequiredField]
    public FsmEvent eventOnTeleported;

    RalratecStateMachineCallbacks _ralratecCallbacks;

    public override void OnEnter()
    {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        _ralratecCallbacks.TeleportToTree();
        Fsm.Event(eventOnTeleported);
    }
}
