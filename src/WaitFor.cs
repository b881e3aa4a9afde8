/*
 * Holds delayed callbacks in one lazily created shared instance and runs each once enough real
 * time has passed. Wait queues an entry and Cancel drops all pending ones. Nothing fires unless
 * Instance.Update is called regularly.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WaitFor
{
    private static WaitFor _instance;

    private List<WaitEvent> _events;

    private WaitFor()
    {
        this._events = new List<WaitEvent>();
    }

    public static WaitFor Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WaitFor();
            }
            return _instance;
        }
    }

    //This method should like a static method, but it still requires Update() function.
    public static void Wait(float time, Action action)
    {
        if (_instance == null)
        {
            _instance = new WaitFor();
        }
        _instance._events.Add(new WaitEvent(time, action));
    }

    public static void Cancel()
    {
        if (_instance == null)
        {
            return;
        }
        _instance._events.Clear();
    }

    public void Update()
    {
        if (_events.Count > 0)
        {
            for (int i = 0; i < _events.Count; i++)
            {
                var eventItem = _events[i];
                // Real time ignores Time.timeScale, and _endTime is compared with elapsed seconds,
                // so it acts as a duration.
                if (Time.realtimeSinceStartup - eventItem._startTime >= eventItem._endTime)
                {
                    if (eventItem._onComplete != null)
                    {
                        // Removing before invoking, then stepping i back, keeps the index on the
                        // next entry and lets the callback call Wait or Cancel safely.
                        _events.RemoveAt(i);
                        i--;
                        eventItem._onComplete();
                    }
                }
            }
        }
    }
}
