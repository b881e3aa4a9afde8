// Stand-in for Fabric's EventManager (Fabric audio middleware): records posted events, plays nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    /// <summary>What an event asks of the sounds it names.</summary>
    public enum EventAction
    {
        PlaySound,
        StopSound,
        PauseSound,
        UnpauseSound,
        StopAll,
        SetVolume,
        SetPitch,
        SetSwitch,
        SetParameter
    }

    /// <summary>One posted event, as the game asked for it.</summary>
    public class PostedEvent
    {
        public string EventName;
        public EventAction Action;
        /// <summary>The value posted with it (a float for SetPitch/SetVolume), or null.</summary>
        public object Parameter;
        /// <summary>The GameObject the sound would play from, or null.</summary>
        public GameObject Target;

        public override string ToString()
        {
            return EventName + " " + Action + (Parameter == null ? "" : " " + Parameter) + (Target == null ? "" : " @" + Target.name);
        }
    }

    /// <summary>
    /// The scene's EventManager, or one made on first use. Every PostEvent is appended to the
    /// static Posted list (a test may read or clear it).
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        private static EventManager _instance;

        /// <summary>Every event posted so far, oldest first.</summary>
        public static readonly List<PostedEvent> Posted = new List<PostedEvent>();

        public static EventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<EventManager>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("EventManager").AddComponent<EventManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>Always ready: the manager is made on demand.</summary>
        public static bool IsInitialised()
        {
            return Instance != null;
        }

        public bool PostEvent(string eventName)
        {
            return Record(eventName, EventAction.PlaySound, null, null);
        }

        public bool PostEvent(string eventName, GameObject parentGameObject)
        {
            return Record(eventName, EventAction.PlaySound, null, parentGameObject);
        }

        public bool PostEvent(string eventName, EventAction eventAction)
        {
            return Record(eventName, eventAction, null, null);
        }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter)
        {
            return Record(eventName, eventAction, parameter, null);
        }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
        {
            return Record(eventName, eventAction, parameter, parentGameObject);
        }

        private static bool Record(string eventName, EventAction eventAction, object parameter, GameObject target)
        {
            lock (Posted)
            {
                Posted.Add(new PostedEvent { EventName = eventName, Action = eventAction, Parameter = parameter, Target = target });
            }
            return true;
        }
    }
}
