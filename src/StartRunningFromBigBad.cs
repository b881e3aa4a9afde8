/*
 * While walkingEnabled is set, sends startRunningAwayEvent as soon as a next waypoint exists.
 * Until then, on each frame the angle to the mood tree is below minAngleToTree, it requests a path
 * to the other side again.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class StartRunningFromBigBad : FsmStateAction
{
    [RequiredField]
    public FsmGameObject target;
    [RequiredField]
    public FsmEvent startRunningAwayEvent;
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;
    public FsmBool walkingEnabled;
    [RequiredField]
    public FsmFloat minAngleToTree;

    RalratecStateMachineCallbacks _ralratecCallbacks;

    public override void OnEnter()
    {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
    }

    public override void OnUpdate()
    {
        if (walkingEnabled.Value)
        {
            Vector3 position;
            if (_ralratecCallbacks.GetNextWaypoint(out position))
            {
                Fsm.Event(startRunningAwayEvent);
            }
            else if (_ralratecCallbacks.GetAngleToMoodTree() < minAngleToTree.Value)
            {
                _ralratecCallbacks.StartFindingPathToOtherSide();
            }
        }
    }
}
