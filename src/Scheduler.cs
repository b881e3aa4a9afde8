/*
 * Keeps a time-ordered queue of pending events in the world model and fires them as game time
 * advances. The Schedule overloads wrap a target time, a channel name and optional parameters in a
 * ScheduledEvent and insert it in order. Update and Catchup move game time to current UTC plus
 * SkipAhead, publishing each due event on the timed event bus with world Now set to that event's
 * time. Events keep only the channel's name and resolve the channel from the bus when they fire.
 */
using Selrivia.Events;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scheduler : PureController
{

    public Scheduler(GameContext gameContext) :base(gameContext)
    {
    }

    /// <summary>
    /// The queue lives in the world model rather than in the scheduler, and it is kept sorted by
    /// Time, earliest first.
    /// </summary>
    List<IScheduledEvent> ScheduledEvents
    {
        get
        {
            return _worldModel.ScheduledEvents;
        }
    }

    public void Catchup()
    {
        // Elapsed time is real UTC plus SkipAhead minus the last game time. For example, Now at
        // 10:00, real time 12:00 and SkipAhead of 1h gives 3h. The value is only logged; Update
        // does the work.
        TimeSpan elapsedTime = System.DateTime.Now.ToUniversalTime() + _worldModel.SkipAhead - _worldModel.Now;
        Debug.Log("Running Scheduler. Time since last session: " + elapsedTime + 
            "\n_worldModel.Now/UTC: " + _worldModel.Now+ 
            "\n_worldModel.SkipAhead: " + _worldModel.SkipAhead +
            "\nSystem.DateTime.Now/UTC: " + System.DateTime.Now.ToUniversalTime() + 
            "\nSystem.DateTime.Now/Local: " + System.DateTime.Now.ToLocalTime() + "\n");
        Update();
    }

    public ScheduledEvent Schedule(TimeSpan fromNow, Channel channel)
    {
        // The offset is measured from game time (_worldModel.Now), not from the wall clock.
        return Schedule(_worldModel.Now.Add(fromNow), channel);
    }

    public ScheduledEvent<T> Schedule<T>(TimeSpan fromNow, Channel<T> channel, T parm1)
    {
        return Schedule<T>(_worldModel.Now.Add(fromNow), channel, parm1);
    }

    public ScheduledEvent Schedule(DateTime time, Channel channel)
    {
        // The creation time is the current game time; GetProgress measures from it.
        ScheduledEvent chainedEvent = new ScheduledEvent(time, channel, _worldModel.Now);
        Schedule(chainedEvent);
        return chainedEvent;
    }
    public ScheduledEvent<T> Schedule<T>(DateTime time, Channel<T> channel, T parm1)
    {
        ScheduledEvent<T> chainedEvent = new ScheduledEvent<T>(time, channel, _worldModel.Now, parm1);
        Schedule(chainedEvent);
        return chainedEvent;
    }

    public ScheduledEvent<T, U> Schedule<T, U>(DateTime time, Channel<T, U> channel, T parm1, U parm2)
    {
        ScheduledEvent<T, U> chainedEvent = new ScheduledEvent<T, U>(time, channel, _worldModel.Now, parm1, parm2); ;
        Schedule(chainedEvent);
        return chainedEvent;
    }

    public void Cancel(IScheduledEvent scheduledEvent)
    {
        ScheduledEvents.Remove(scheduledEvent);
    }

    /// <summary>
    /// Inserts before the first event that is strictly later, so events with equal times keep their
    /// insertion order. Inserting 7 into times [5,7,7,9] puts it at index 3.
    /// </summary>
    void Schedule(IScheduledEvent scheduledEvent)
    {
        int i = 0;
        for (; i < ScheduledEvents.Count; i++)
        {
            if (scheduledEvent.Time < ScheduledEvents[i].Time)
            {
                break;
            }
        }
        ScheduledEvents.Insert(i, scheduledEvent);
    }

    public void Reschedule(IScheduledEvent scheduledEvent, TimeSpan timeSpan)
    {
       // The span shifts the event from its current Time, not from now.
       Reschedule(scheduledEvent, scheduledEvent.Time.Add(timeSpan));
    }

    public void Reschedule(IScheduledEvent scheduledEvent, DateTime newTime)
    {
        // A new time in the past is clamped to Now. The event is then removed and reinserted so
        // the queue stays sorted. OriginalScheduledTime is left unchanged.
        if (newTime < Now)
            newTime = Now;
        scheduledEvent.Time = newTime;
        _worldModel.ScheduledEvents.Remove(scheduledEvent);
        Schedule(scheduledEvent);
    }

    /// <summary>
    /// Because the queue is sorted, the first match is the earliest pending event on that channel.
    /// The method returns null when there is none.
    /// </summary>
    public IScheduledEvent GetNextScheduled(IChannel timeChannel)
    {
        for (int i = 0; i < _worldModel.ScheduledEvents.Count; i++)
        {
            IScheduledEvent scheduledEvent = _worldModel.ScheduledEvents[i];
            if (scheduledEvent.ChannelName == timeChannel.Name)
            {
                return scheduledEvent;
            }
        }
        return null;
    }

    /// <summary>
    /// For a class type, == on Parm1 compares references, so only the exact target object matches.
    /// Events on the same channel with a different generic type are skipped.
    /// </summary>
    public ScheduledEvent<T> GetNextScheduled<T>(Channel<T> timeChannel, T target) where T : class
    {
        for (int i = 0; i < _worldModel.ScheduledEvents.Count; i++)
        {
            IScheduledEvent scheduledEvent = _worldModel.ScheduledEvents[i];
            if (scheduledEvent.ChannelName != timeChannel.Name)
            {
                continue;
            }

            ScheduledEvent<T> typedScheduledEvent = scheduledEvent as ScheduledEvent<T>;
            if (typedScheduledEvent == null)
            {
                continue;
            }

            if (typedScheduledEvent.Parm1 == target)
            {
                return typedScheduledEvent;
            }
        }
        return null;
    }

    public void Update()
    {
        if (_worldModel != null)
        {
            // SkipAhead is added to real UTC, so raising it moves the game clock forward.
            EvaluateScheduledEvents(System.DateTime.Now.ToUniversalTime() + _worldModel.SkipAhead);
        }
    }


    /// <summary>
    /// Due events are popped one by one from the front. Now is set to each event's time before
    /// publishing, so a handler that schedules relative to Now chains from that time. Events a
    /// handler inserts are picked up in the same pass if they are due. For example, with a target
    /// of 10:30, an event at 10:10 that schedules 15 minutes ahead also fires its 10:25 event now.
    /// Afterwards Now is set to targetTime.
    /// </summary>
    private void EvaluateScheduledEvents(DateTime targetTime)
    {
        while (ScheduledEvents.Count > 0)
        {
            IScheduledEvent scheduledEvent = ScheduledEvents[0];
            if (scheduledEvent.Time <= targetTime)
            {
                ScheduledEvents.RemoveAt(0);
                _worldModel.Now = scheduledEvent.Time;
                scheduledEvent.Publish(_context.TimedEventBus);
            }
            else
            {
                break;
            }
        }
        _worldModel.Now = targetTime;
    }

}

public class ScheduledEvent : IScheduledEvent
{
    public ScheduledEvent() { }

    public ScheduledEvent(DateTime time, Channel channel, DateTime creationTime)
    {
        CreationTime = creationTime;
        Time = time;
        // OriginalScheduledTime keeps the first target, since Reschedule changes only Time.
        OriginalScheduledTime = Time;
        ChannelName = channel.Name;
    }

    public DateTime CreationTime
    {
        get;
        set;
    }

    public DateTime OriginalScheduledTime
    {
        get;
        set;
    }

    public DateTime Time
    {
        get;
        set;
    }

    public string ChannelName
    {
        get;
        set;
    }

    public void Publish(EventBus eventBus)
    {
        IChannel channel;
        // The channel is looked up by name on the given bus. If no channel has that name, nothing
        // is published.
        if (eventBus.Channels.TryGetValue(ChannelName, out channel))
        {
            Channel typedChannel = channel as Channel;
            typedChannel.Publish();
        }
    }

    public float GetProgress(DateTime now)
    {
        // Progress is 0 at creation and 1 at Time. For example, created 10:00, due 10:10, now
        // 10:05 gives 1 - 300/600 = 0.5. Here the span uses the current Time, so after a
        // reschedule it reflects the new target.
        return 1 - (float)((Time - now).TotalSeconds / (Time - CreationTime).TotalSeconds);
    }
}

public class ScheduledEvent<T> : IScheduledEvent
{
    public ScheduledEvent() { }

    public ScheduledEvent(DateTime time, Channel<T> channel, DateTime creationTime, T parm1)
    {
        CreationTime = creationTime;
        Time = time;
        OriginalScheduledTime = Time;
        ChannelName = channel.Name;
        Parm1 = parm1;
    }

    public DateTime CreationTime
    {
        get;
        set;
    }

    public DateTime OriginalScheduledTime
    {
        get;
        set;
    }

    public DateTime Time
    {
        get;
        set;
    }

    public string ChannelName
    {
        get;
        set;
    }

    public T Parm1
    {
        get;
        set;
    }

    public void Publish(EventBus eventBus)
    {
        IChannel channel;
        if (eventBus.Channels.TryGetValue(ChannelName, out channel))
        {
            Channel<T> typedChannel = channel as Channel<T>;
            typedChannel.Publish(Parm1);
        }
    }

    public float GetProgress(DateTime now)
    {
        // This version divides by the original span. For example, created 10:00, originally due
        // 10:10, rescheduled to 10:20, now 10:05 gives 1 - 900/600 = -0.5.
        return 1 - (float)((Time - now).TotalSeconds / (OriginalScheduledTime - CreationTime).TotalSeconds);
    }
}

public class ScheduledEvent<T, U> : IScheduledEvent
{
    public ScheduledEvent() { }

    public ScheduledEvent(DateTime time, Channel<T, U> channel, DateTime creationTime, T parm1, U parm2)
    {
        CreationTime = creationTime;
        Time = time;
        OriginalScheduledTime = Time;
        ChannelName = channel.Name;
        Parm1 = parm1;
        Parm2 = parm2;
    }

    public DateTime CreationTime
    {
        get;
        set;
    }

    public DateTime OriginalScheduledTime
    {
        get;
        set;
    }

    public DateTime Time
    {
        get;
        set;
    }

    public string ChannelName
    {
        get;
        set;
    }

    public T Parm1
    {
        get;
        set;
    }

    public U Parm2
    {
        get;
        set;
    }

    public void Publish(EventBus eventBus)
    {
        IChannel channel;
        if (eventBus.Channels.TryGetValue(ChannelName, out channel))
        {
            Channel<T, U> typedChannel = channel as Channel<T, U>;
            typedChannel.Publish(Parm1, Parm2);
        }
    }

    public float GetProgress(DateTime now)
    {
        return 1 - (float)((Time - now).TotalSeconds / (OriginalScheduledTime - CreationTime).TotalSeconds);
    }
}
