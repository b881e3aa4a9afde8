/*
 * On entry, chooses where to hide a reward: the last waypoint position first, then the FSM's
 * NavPoint variable. If both are zero, it reports a failed hide-and-seek path instead.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class StartHidingReward : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    RalratecStateMachineCallbacks _ralratecCallbacks;

    public override void OnEnter()
    {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        Vector3 lastKnownPosition = _ralratecCallbacks.LastPositionInWaypoints();
        // Vector3.zero serves as the no-position marker for both sources, so a point exactly at
        // the world origin also counts as missing.
        if (lastKnownPosition == Vector3.zero)
        {
            Debug.Log("Last waypoint was zero");
            lastKnownPosition = Fsm.Variables.GetFsmVector3("NavPoint").Value;
        }
        if (lastKnownPosition != Vector3.zero)
        {
            Debug.Log("Hiding reward @ " + lastKnownPosition);
            _ralratecCallbacks.HideReward(lastKnownPosition);
        }
        else
        {
            Debug.Log("Failed at getting a position for placing reward, retrying");
            _ralratecCallbacks.FailedHideSeekPath();
        }
    }
}
