// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of listeners that Invoke calls
// in order. Listeners added from code are not serialized, so an Instantiate'd copy starts without
// them: they live in a table keyed by the event, not in its fields.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private static readonly ConditionalWeakTable<UnityEvent, List<UnityAction>> s_Listeners = new ConditionalWeakTable<UnityEvent, List<UnityAction>>();
        private List<UnityAction> listeners { get { return s_Listeners.GetOrCreateValue(this); } }

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // A copy is walked, so a listener may add or remove listeners while the event runs.
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private static readonly ConditionalWeakTable<UnityEvent<T0>, List<UnityAction<T0>>> s_Listeners = new ConditionalWeakTable<UnityEvent<T0>, List<UnityAction<T0>>>();
        private List<UnityAction<T0>> listeners { get { return s_Listeners.GetOrCreateValue(this); } }

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) call(arg0);
        }
    }

    public class UnityEvent<T0, T1>
    {
        private static readonly ConditionalWeakTable<UnityEvent<T0, T1>, List<UnityAction<T0, T1>>> s_Listeners = new ConditionalWeakTable<UnityEvent<T0, T1>, List<UnityAction<T0, T1>>>();
        private List<UnityAction<T0, T1>> listeners { get { return s_Listeners.GetOrCreateValue(this); } }

        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var call in listeners.ToArray()) call(arg0, arg1);
        }
    }
}
