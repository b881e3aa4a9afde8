/*
 * Reacts to a treasure being attached to or removed from the bracelet. While no BigBads remain, it
 * plays the mood burst for whatever mood arrived. A real mood then becomes the selected mood, is
 * announced on the buses, plays its music and defeats the first BigBad whose target garden shares
 * that mood. The Other mood is treated as a detach for that LED.
 */
using System.Collections.Generic;
using UnityEngine;

public class BraceletMoodSelector : MonoBehaviour
{

    public Animator moodBurstAnimator;

    /// <summary>
    /// Takes the same arguments as BraceletManager.TreasureChangedEvent.
    /// </summary>
    public void HandleTreasureAttached(BraceletManager.LED led, BraceletManager.NamedColor color) {
        //the animator requires an actual mood to animate to, so the check for non 'other' has been moved quite late 
        //to make sure the animator starts its burst

        if (moodBurstAnimator != null && GameContext.Instance.WorldModel.BigBads.Count == 0) {
            moodBurstAnimator.SetTrigger(color.Mood.ToString());
            HZViewEventBus.Instance.OnMoodBurst.Publish();
        }

        if (color.Mood != Mood.Other) {
            HZViewEventBus.Instance.OnTreasureAttached.Publish(led, color.Mood);
            GameContext.Instance.WorldModel.SelectedMood = color.Mood;
            GameContext.Instance.EventBus.OnMoodSelected.Publish(color.Mood);
            GameContext.Instance.ViewBus.OnMoodPanelMoodSelected.Publish(color.Mood);

            MusicManager.Instance.Play(color.Mood.ToString());

            // At most one BigBad is defeated per call. The break right after Remove also stops the
            // foreach from stepping on over the list it has just changed.
            foreach (BigBadModel bigBad in GameContext.Instance.WorldModel.BigBads) {
                if (bigBad.TargetMoodGarden.Mood == color.Mood) {
                    bigBad.HitPoints = 0;

                    GameContext.Instance.WorldModel.BigBads.Remove(bigBad);
                    GameContext.Instance.EventBus.OnBigBadDefeated.Publish(bigBad);
                    // Only removing the last BigBad counts as a kill and publishes the
                    // final-defeat event.
                    if (GameContext.Instance.WorldModel.BigBads.Count == 0) {
                        GameContext.Instance.WorldModel.RegisterBigBadKilled();
                        LocalyticsManager.TagBigBadDefeated();
                        GameContext.Instance.EventBus.OnLastBigBadDefeated.Publish(bigBad);
                    }

                    // This burst plays even though BigBads existed when the earlier check ran.
                    if (moodBurstAnimator != null) {
                        moodBurstAnimator.SetTrigger(color.Mood.ToString());
                        HZViewEventBus.Instance.OnMoodBurst.Publish();
                    }

                    break;
                }
            }
        } else {
            HZViewEventBus.Instance.OnTreasureDetached.Publish(led);
        }
    }
}
