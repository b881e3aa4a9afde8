/*
 * A string-keyed dispatcher in which every event name maps to one UnityEvent that collects its
 * listeners. Adding a listener creates the UnityEvent the first time a name is used. Removing a
 * listener or dispatching under a name that was never added does nothing. The constants are shared
 * event names that callers can pass as keys.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class EventDispatcher : IEventDispatcher
{
    public const string OPEN = "open";
    public const string CLOSE = "close";
    public const string COMPLETE = "complete";
    public const string UPDATE = "update";
    public const string CHANGE = "change";
    public const string INIT = "init";
    public const string CLICK = "click";
    public const string DRAG = "drag";
    public const string POINTER_DOWN = "pointerDown";
    public const string POINTER_UP = "pointerUp";
    public const string SWIPE_LEFT = "swipeLeft";
    public const string SWIPE_RIGHT = "swipeRight";
    public const string CANCEL = "cancel";
    public const string NEXT = "next";
    public const string PREV = "prev";

    /// <summary>
    /// Created lazily by whichever method runs first, so no constructor is needed.
    /// </summary>
    private Dictionary<string, UnityEvent> eventDictionary;

    public void AddEventListener(string eventName, UnityAction listener)
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
        
        UnityEvent thisEvent = null;

        // An existing name gets another listener on its current UnityEvent.
        if(eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            eventDictionary.Add(eventName, thisEvent);
        }
    }

    public void RemoveEventListener(string eventName, UnityAction listener)
    {
        if(eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }

        UnityEvent thisEvent = null;

        // An unknown name leaves the dictionary unchanged.
        if(eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public void DispatchEvent(string eventName)
    {
        if(eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }

        UnityEvent thisEvent = null;

        // Invoking calls every listener that is registered on this name.
        if(eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
