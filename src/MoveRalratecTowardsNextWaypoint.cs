/*
 * While a next waypoint exists, turns the owner toward it and moves it there at fixed rates per
 * second. When there is none, it levels the local rotation by keeping only the yaw. The
 * orientation follows the LookAtCamera scheme: forward out from the world origin, an up hint from
 * the waypoint to the owner, then a 90-degree tilt about local x.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Hanazuki")]
public class MoveRalratecTowardsNextWaypoint : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    [Tooltip("The Ralratec gameobject")]
    public FsmOwnerDefault ralratecGameObject;

    private RalratecStateMachineCallbacks stateMachineCallbacks;

    public FsmFloat speed;
    public FsmFloat rotationSpeed;

    public override void Reset()
    {
        // Defaults are 3 units per second of travel and 800 degrees per second of turning.
        speed = 3f;
        rotationSpeed = 800f;
    }

    public override void Awake() {
        stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
    }

    public override void OnUpdate() {
        Vector3 position;
        if (stateMachineCallbacks.GetNextWaypoint(out position)) {
            Quaternion lookTowardsCamera = Quaternion.LookRotation((ralratecGameObject.GameObject.Value.transform.position - Vector3.zero), (ralratecGameObject.GameObject.Value.transform.position - position));
            lookTowardsCamera *= Quaternion.AngleAxis(90, Vector3.right);
            ralratecGameObject.GameObject.Value.transform.rotation = Quaternion.RotateTowards(ralratecGameObject.GameObject.Value.transform.rotation, lookTowardsCamera, rotationSpeed.Value * Time.deltaTime);

            // MoveTowards never overshoots; at speed 3 and 0.02 s per frame each step is at most
            // 0.06 units, and movement ends exactly on the waypoint.
            ralratecGameObject.GameObject.Value.transform.position = Vector3.MoveTowards(ralratecGameObject.GameObject.Value.transform.position, position, speed.Value * Time.deltaTime);
        }
        else {
            // Zeroing the x and z Euler angles keeps only the y rotation, so (30, 90, 10) becomes
            // (0, 90, 0).
            Vector3 rotationEulers = ralratecGameObject.GameObject.Value.transform.localRotation.eulerAngles;
            rotationEulers.x = 0;
            rotationEulers.z = 0;
            ralratecGameObject.GameObject.Value.transform.localRotation = Quaternion.Euler(rotationEulers);
        }
    }
}
