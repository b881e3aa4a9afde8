using System;

/// <summary>
/// Something that changes as time passes; it registers with TimeKeeper to be handed the time.
/// </summary>
public interface ITimeTracking
{
    void PassTime(TimeSpan time);
}
