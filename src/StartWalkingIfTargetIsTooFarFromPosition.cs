/*
 * Waits a random interval, drawn once per entry between the minimum and maximum times, and then
 * checks if walking is enabled. If a next waypoint lies farther than distance from target, it
 * sends startWalkingEvent; with no waypoint, it requests a random path instead. The timer restarts
 * after each check and is held back while the callbacks say the owner cannot walk away.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class StartWalkingIfTargetIsTooFarFromPosition : FsmStateAction
{
    [RequiredField]
    public FsmGameObject target;
    [RequiredField]
    public FsmFloat distance;
    
    [RequiredField]
    public FsmFloat minTimeBetweenWalks;
    [RequiredField]
    public FsmFloat maxTimeBetweenWalks;

    [RequiredField]
    public FsmEvent startWalkingEvent;

    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    public FsmBool walkingEnabled;

    float _lastWalkTime;
    float _timeBetweenWalks;
    RalratecStateMachineCallbacks _ralratecCallbacks;

    public override void OnEnter()
    {
        _ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        _lastWalkTime = Time.time;
        _timeBetweenWalks = Random.Range(minTimeBetweenWalks.Value, maxTimeBetweenWalks.Value);
    }

    public override void OnUpdate()
    {
        // Refreshing the time here makes the full interval count again from the moment walking
        // becomes possible.
        if (!_ralratecCallbacks.CanWalkAway())
        {
            _lastWalkTime = Time.time;
            return;
        }

        // With entry at 10 s and a 4 s interval, the first check runs on the first frame after 14
        // s, and if no event fires the next waits until after about 18 s.
        if (walkingEnabled.Value && Time.time > _lastWalkTime + _timeBetweenWalks) {
            Vector3 position;
            if (_ralratecCallbacks.GetNextWaypoint(out position)) {
                if (Vector3.Distance(position, target.Value.transform.position) > distance.Value) {
                    Fsm.Event(startWalkingEvent);
                }
            }
            else
            {
                // A freshly requested path is only inspected at the next check, one interval
                // later.
                _ralratecCallbacks.StartFindingRandomPath();
            }
            _lastWalkTime = Time.time;
            
        }
    }
}
