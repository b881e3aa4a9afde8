/*
 * On entry, stops any walk, requests a path to the other side and records the real time. Each
 * frame it then either gives up once timeOut seconds have passed, or, as soon as a next waypoint
 * exists, reports the path as found and sends startWalkingEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class StartRalratecHunt : FsmStateAction
{
    [RequiredField]
    public FsmGameObject target;
    [RequiredField]
    public FsmEvent startWalkingEvent;
    [RequiredField]
    public FsmFloat timeOut;

    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    RalratecStateMachineCallbacks _ralratecCallbacks;

    float _time;

    public override void OnEnter()
    {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        _ralratecCallbacks.InterruptWalk();
        _ralratecCallbacks.StartFindingPathToOtherSide();
        // realtimeSinceStartup ignores time scale, so the timeout keeps running while the game is
        // slowed or paused.
        _time = Time.realtimeSinceStartup;
    }

    public override void OnUpdate()
    {
        // Nothing here leaves the state after timing out, so failure is reported again on each
        // later frame the state stays active.
        if (Time.realtimeSinceStartup - _time > timeOut.Value)
        {
            Debug.Log("RalratecHunt timed out trying to find path");
            _ralratecCallbacks.FailedHideSeekPath();
            return;
        }

        Vector3 pos;
        if (_ralratecCallbacks.GetNextWaypoint(out pos))
        {
            _ralratecCallbacks.FoundHideSeekPath();
            Fsm.Event(startWalkingEvent);
        }
    }
}
