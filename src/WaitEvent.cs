/*
 * Holds a callback with an end time, stamping the start from the real-time clock, which ignores
 * Time.timeScale.
 */
using System;
using UnityEngine;

public class WaitEvent
{
    public Action _onComplete;
    public float _endTime;
    public float _startTime;

    public WaitEvent(float end, Action onComplete)
    {
        _onComplete = onComplete;

        _endTime = end;
        _startTime = Time.realtimeSinceStartup;
    }
}
