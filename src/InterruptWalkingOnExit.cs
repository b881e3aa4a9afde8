/*
 * Interrupts walking when its state is exited, looking up the callbacks component anew on each
 * exit rather than caching it.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class InterruptWalkingOnExit : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    public override void OnExit() {
        RalratecStateMachineCallbacks ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        ralratecCallbacks.InterruptWalk();
    }
}
