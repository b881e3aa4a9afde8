/*
 * Repeatedly reverses a RotationAnimator's speed, passing elapsed time, start speed, change and
 * duration to Ease.SineEaseIn to move it from one direction to the other. The delay and the ease
 * run at the same time, so a flip happens about every ReverseDelay seconds, and an ease longer
 * than that is cut off by the next flip.
 */
using UnityEngine;

[RequireComponent(typeof(RotationAnimator))]
public class RotationReverseOscilator: MonoBehaviour
{
    public RotationAnimator RotationAnimator;

    public float ReverseDelay = 3f;
    public float ReverseDuration = 1f;

    float delay = 0;
    float begin = 0;
    float end = 0;
    float change = 0;
    float time = 0;
    bool hasInit = false;

    public void Start()
    {
        begin = this.RotationAnimator.degreesPerSecond;
        end = this.RotationAnimator.degreesPerSecond;
        // begin and end both start at the inspector speed, so change is 0 until the first
        // reversal.
        change = begin - end;

        time = ReverseDuration;
        delay = ReverseDelay;
        hasInit = true;
    }
    
    public void Update()
    {
        if (!hasInit)
            return;

        this.RotationAnimator.degreesPerSecond = Ease.SineEaseIn(time, begin, change, ReverseDuration);

        // Time is held at ReverseDuration after the ease completes, so the speed stays at its end
        // value.
        if (time < ReverseDuration)
        {
            time += Time.deltaTime;
        }
        else
        {
            time = ReverseDuration;
        }

        if (delay > 0f)
        {
            delay -= Time.deltaTime;
        }
        else
        {
            ReverseDirection();
        }
    }

    private void ReverseDirection()
    {
        begin = end;
        // e.g. 180 becomes -180 with change -360; the next flip goes from -180 back to 180.
        end = begin * -1f;
        change = end - begin;
        time = 0;
        delay = ReverseDelay;
    }
}
