using System;
using System.Collections.Generic;

/// <summary>
/// Hands passing time to everything registered with it: trees, plants, ralratecs and the big bad
/// controller. Initialize passes the time spent away since the last play, then the time of play
/// itself is passed once a second. Only weak references are kept, so a model nothing else holds
/// any more (a removed tile, the models of a world that was replaced) drops out.
/// </summary>
public static class TimeKeeper
{
    /// <summary>
    /// Real seconds between two passes while the game runs.
    /// </summary>
    private const float PassInterval = 1f;

    private static List<WeakReference<ITimeTracking>> _tracked = new List<WeakReference<ITimeTracking>>();
    private static DateTime _lastPass;
    private static bool _passingPlayTime;

    /// <summary>
    /// The time play has been passed up to; a save stores it, so the part of a minute not yet
    /// passed is passed at the next start.
    /// </summary>
    public static DateTime LastPass { get { return _lastPass; } }

    public static void Register(ITimeTracking tracking)
    {
        _tracked.Add(new WeakReference<ITimeTracking>(tracking));
    }

    /// <summary>
    /// Passes the time away at once; from here on the time of play is passed by WaitFor, which the
    /// World updates every frame.
    /// </summary>
    public static void Initialize(TimeSpan timeAway)
    {
        _lastPass = DateTime.Now.ToUniversalTime();
        PassTime(timeAway);

        if (!_passingPlayTime)
        {
            _passingPlayTime = true;
            WaitFor.Wait(PassInterval, PassPlayTime);
        }
    }

    /// <summary>
    /// Every living registered object gets the same span, in the order they registered. Objects
    /// registered during the pass get time from the next one.
    /// </summary>
    public static void PassTime(TimeSpan time)
    {
        List<ITimeTracking> receivers = new List<ITimeTracking>(_tracked.Count);
        for (int i = _tracked.Count - 1; i >= 0; i--)
        {
            ITimeTracking tracking;
            if (!_tracked[i].TryGetTarget(out tracking))
            {
                _tracked.RemoveAt(i);
                continue;
            }
            receivers.Add(tracking);
        }

        for (int i = receivers.Count - 1; i >= 0; i--)
        {
            receivers[i].PassTime(time);
        }
    }

    /// <summary>
    /// The wall clock is read, so time the app spent paused in the background counts as well.
    /// Play time goes on in whole minutes, the unit the models count in, and the rest waits for a
    /// later pass: a second's decay would leave a whole tree short of full, taking goo again.
    /// </summary>
    private static void PassPlayTime()
    {
        TimeSpan elapsed = TimeSpan.FromMinutes(Math.Floor((DateTime.Now.ToUniversalTime() - _lastPass).TotalMinutes));
        _lastPass += elapsed;
        PassTime(elapsed);
        WaitFor.Wait(PassInterval, PassPlayTime);
    }
}
