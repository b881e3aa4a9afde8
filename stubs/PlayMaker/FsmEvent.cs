// Stand-in for PlayMaker's FsmEvent and FsmEventTarget (HutongGames.PlayMaker): events are known by name in one shared registry; FINISHED is sent when every action of a state has finished.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> _events = new Dictionary<string, FsmEvent>();

        /// <summary>Name of the event a state sends itself when all its actions have finished.</summary>
        public const string FinishedName = "FINISHED";

        private FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The one event of that name, made on first use.</summary>
        public static FsmEvent GetFsmEvent(string name)
        {
            lock (_events)
            {
                FsmEvent fsmEvent;
                if (!_events.TryGetValue(name, out fsmEvent))
                {
                    fsmEvent = new FsmEvent(name);
                    _events.Add(name, fsmEvent);
                }
                return fsmEvent;
            }
        }

        public static FsmEvent Finished
        {
            get { return GetFsmEvent(FinishedName); }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Where an event goes: this FSM (the default, also when the target is null), every FSM on a GameObject, or the FSM of a given name on it.</summary>
    public class FsmEventTarget
    {
        public enum EventTarget
        {
            Self,
            GameObject,
            GameObjectFSM
        }

        public EventTarget target;

        public FsmOwnerDefault gameObject;

        public FsmString fsmName;
    }
}
