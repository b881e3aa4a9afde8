/*
 * Counts how often its state is entered within a time window, firing theEvent once the count
 * reaches the threshold and otherwise the optional otherEvent. The count and window start are kept
 * on the action instance, so they persist across entries.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Hanazuki")]
public class IfStateFrequency : FsmStateAction
{
    [RequiredField]
    public FsmInt timesExecutedBetweenEvents;
    [RequiredField]
    public FsmFloat duringSeconds;
    [RequiredField]
    public FsmEvent theEvent;
    public FsmEvent otherEvent;

    private int nbrEnters;
    private float firstEventTime;

    public override void OnEnter() {
        // reset the count once the time window has passed
        float time = Time.time;
        if (time > firstEventTime + duringSeconds.Value) {
            nbrEnters = 0;
        }

        //start timer
        if (nbrEnters == 0) {
            firstEventTime = Time.time;
        }

        nbrEnters++;
        // With a threshold of 3 and a 2-second window, entries at 0.5, 1.0 and 1.5 s fire theEvent
        // on the third, while an entry at 3.0 s restarts counting at 1.
        if (nbrEnters >= timesExecutedBetweenEvents.Value)
        {
            Fsm.Event(theEvent);
            nbrEnters = 0;
        }
        else if (otherEvent != null)
        {
            Fsm.Event(otherEvent);
        }
    }
}
