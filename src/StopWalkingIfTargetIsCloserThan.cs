/*
 * Advances the owner along its waypoint list. On each frame the next waypoint lies within distance
 * of target, it records that point in NavPoint and steps past it. Once the list is used up, it
 * ends the path and sends stopWalkingEvent. NavPoint is cleared to zero in Awake.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class StopWalkingIfTargetIsCloserThan : FsmStateAction
{
    [RequiredField]
    public FsmGameObject target;
    [RequiredField]
    public FsmFloat distance;
    [RequiredField]
    public FsmEvent stopWalkingEvent;

    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    RalratecStateMachineCallbacks stateMachineCallbacks;

    public override void Awake() {
        stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        Fsm.Variables.GetFsmVector3("NavPoint").Value = Vector3.zero;
    }

    public override void OnUpdate() {
        Vector3 position;
        if (stateMachineCallbacks.GetNextWaypoint(out position) && Vector3.Distance(position, target.Value.transform.position) <= distance.Value) {
            // StartHidingReward falls back to this value when the last waypoint position is zero.
            Fsm.Variables.GetFsmVector3("NavPoint").Value = position;
            stateMachineCallbacks.StepInWaypointList();
            // This second lookup checks the waypoint after the one just passed, so at most one
            // waypoint is consumed per frame.
            if (!stateMachineCallbacks.GetNextWaypoint(out position)) {
                stateMachineCallbacks.OnPathFinished();
                Fsm.Event(stopWalkingEvent);
            }
        }
    }
}
