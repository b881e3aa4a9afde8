/*
 * Each frame, sends the nothing event when the tracked object lies beyond trackingRadius, and
 * otherwise sends an event chosen from the trackedObjectType enum value. The callbacks component
 * is fetched once in Awake, so the owner must already carry it by then.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class IfTracking : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    public FsmOwnerDefault ralratecGameObject;

    [RequiredField]
    public FsmEnum trackedObjectType;
    
    public FsmEvent trackingOtherEvent;
    public FsmEvent trackingFruitEvent;
    public FsmEvent trackingNothingEvent;

    [RequiredField]
    public FsmFloat trackingRadius;

    private RalratecStateMachineCallbacks stateMachineCallbacks;

    public override void Awake() {
        stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
    }

    public override void OnUpdate() {
        // When trackingRadius is None, the distance test is skipped and only the enum decides.
        if (!trackingRadius.IsNone) {
            float distance = stateMachineCallbacks.GetDistanceSquaredToTrackedObject();
            // Squared distance is compared with the squared radius to avoid a square root, so a
            // radius of 2 gives a limit of 4.
            if (distance > (trackingRadius.Value * trackingRadius.Value)) {
                Fsm.Event(trackingNothingEvent);
                return;
            }
        }
        
        RalratecActor.TrackingObject trackedObject = (RalratecActor.TrackingObject)trackedObjectType.Value;
        // A value that matches none of these three cases sends no event this frame.
        switch (trackedObject) {
            case RalratecActor.TrackingObject.Fruit:
                Fsm.Event(trackingFruitEvent);
                break;
            case RalratecActor.TrackingObject.Other:
                Fsm.Event(trackingOtherEvent);
                break;
            case RalratecActor.TrackingObject.None:
                Fsm.Event(trackingNothingEvent);
                break;
        }
    }
}
