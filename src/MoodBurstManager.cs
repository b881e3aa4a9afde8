/*
 * Runs a delayed mood burst and exposes the manager as a static Instance set in Init. Burst starts
 * a coroutine that waits, fires the animator trigger named after the mood and publishes the burst
 * event. While the reset model's daily flag is unset, it also awards one experience and sets the
 * flag.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MoodBurstManager : ViewBehaviour
{
    public static MoodBurstManager Instance { get; private set; }
    private Animator _animator;

    protected override void Init()
    {
        _animator = GetComponent<Animator>();
        Instance = this;
    }

    public void Burst(float delay)
    {
        // The selected mood is read now, so a change during the delay does not alter the trigger.
        StartCoroutine(DelayedBurst(delay, _context.WorldModel.SelectedMood.Value));
    }

    private IEnumerator DelayedBurst(float delay, Mood mood)
    {
        yield return new WaitForSeconds(delay);
        _animator.SetTrigger(mood.ToString());
        HZViewEventBus.Instance.OnMoodBurst.Publish();

        // Setting the flag keeps later bursts from awarding experience while it stays set.
        if (!ResetController.GetModel()._MoodChangeDailyReward)
        {
            HZViewEventBus.Instance.OnGainExperience.Publish(transform, 1);
            ResetController.GetModel()._MoodChangeDailyReward = true;
        }
    }
}
