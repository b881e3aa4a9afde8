using System;
using Selrivia.Events;

/// <summary>
/// An event the Scheduler keeps in time order and publishes on its named channel when due.
/// </summary>
public interface IScheduledEvent
{
    DateTime Time { get; set; }
    string ChannelName { get; }

    void Publish(EventBus eventBus);
}
