/*
 * Each frame, rotates the owner toward an orientation built from its position relative to the
 * world origin and to the main camera, turning at most lookSpeed degrees per second. The camera is
 * read once in Awake from the callbacks component.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class LookAtCamera : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    public FsmFloat lookSpeed;
    public FsmEnum trackedObject;

    private RalratecStateMachineCallbacks stateMachineCallbacks;
    private Camera camera;

    public FsmBool onlyIfTrackingFinger = false;

    public override void Reset() {
        // Defaults to 600 degrees per second.
        lookSpeed = 600;
    }

    public override void Awake() {
        stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
        camera = stateMachineCallbacks.GetMainCamera();
    }

    public override void OnUpdate() {
        // With onlyIfTrackingFinger set, frames where trackedObject is None leave the rotation
        // untouched.
        if (onlyIfTrackingFinger.Value && (RalratecActor.TrackingObject)trackedObject.Value == RalratecActor.TrackingObject.None) {
            return;
        }

        // Forward points from the world origin out through the owner, and the up hint points from
        // the camera to the owner; the result is then turned 90 degrees about local x.
        Quaternion lookTowardsCamera = Quaternion.LookRotation((ralratecGameObject.GameObject.Value.transform.position - Vector3.zero), (ralratecGameObject.GameObject.Value.transform.position - camera.transform.position));
        lookTowardsCamera *= Quaternion.AngleAxis(90, Vector3.right);
        // RotateTowards caps each step at lookSpeed times deltaTime, so at 600 and 60 fps the
        // owner turns at most 10 degrees per frame.
        ralratecGameObject.GameObject.Value.transform.rotation = Quaternion.RotateTowards(ralratecGameObject.GameObject.Value.transform.rotation, lookTowardsCamera, lookSpeed.Value * Time.deltaTime);
    }
}
