/*
 * Builds a Fabric event name from the prefix, the optional mood name and the suffix, and posts it
 * as PlaySound on the owner. playOnStatePhase decides whether this happens on state entry or on
 * exit, and the action finishes only in the phase it plays in.
 */
using Fabric;
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
[Tooltip("Construct your own event name and post it to Fabric!")]
public class SendMoodFabricPlayEvent : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault ralratecGameObject;
    
    [Tooltip("The prefix.")]
    public FsmString eventNamePrefix;

    [ObjectType(typeof(Mood))]
    [Tooltip("The mood name.")]
    public FsmEnum mood;

    [Tooltip("The suffix.")]
    public FsmString eventNameSuffix;

    [RequiredField]
    [ObjectType(typeof(StatePhase))]
    [Tooltip("The state in which to play the event.")]
    public FsmEnum playOnStatePhase;

    public override void Reset()
    {
        // Empty defaults make the name just the mood until a prefix or suffix is filled in.
        eventNamePrefix = string.Empty;
        eventNameSuffix = string.Empty;
    }

    public override void OnEnter()
    {
        if ((StatePhase) playOnStatePhase.Value == StatePhase.OnEntry)
        {
            PostMoodEvent();
            Finish();
        }
    }

    public override void OnExit()
    {
        if ((StatePhase) playOnStatePhase.Value == StatePhase.OnExit)
        {
            PostMoodEvent();
            Finish();
        }
    }

    private void PostMoodEvent() {
        string eventName = eventNamePrefix.Value;
        if (!mood.IsNone) {
            // A None mood is left out, so prefix P_, a mood named X and suffix _S give P_X_S,
            // while mood None gives P__S.
            eventName += mood.Value.ToString();
        }
        eventName += eventNameSuffix.Value;
        // When Fabric's EventManager is not initialised, nothing is posted and nothing plays.
        if (EventManager.IsInitialised())
            EventManager.Instance.PostEvent(eventName, EventAction.PlaySound, ralratecGameObject.GameObject.Value);
    }
}
