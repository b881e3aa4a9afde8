// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of listeners that Invoke calls
// in order. Listeners added from code are not serialized, so an Instantiate'd copy starts without
// them: they live in a table keyed by the event, not in its fields. Calls set up in a prefab (the
// editor's persistent calls) are serialized: m_PersistentCalls, each a target, a public method name
// and an optional fixed argument (without one the method gets the event's arguments, or none if it
// takes none); they run before the listeners added from code.
// In a prefab: "onClick": {"m_PersistentCalls": [{"target": {"$ref": "", "$component": "SplashDialog"}, "method": "OnPlayClick"}]}
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    /// <summary>A call set up in the editor: target.method(), target.method(argument) with the argument converted
    /// to the parameter's type, or, without an argument, target.method(the event's arguments).</summary>
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(object[] eventArgs)
        {
            if (!Object.Alive(target) || string.IsNullOrEmpty(method)) return;
            int count = argument != null ? 1 : eventArgs.Length;
            MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public);
            // Without an argument, a method taking none is called without the event's arguments.
            if (argument == null && count > 0 && !Array.Exists(methods, m => m.Name == method && m.GetParameters().Length == count))
            {
                count = 0;
                eventArgs = new object[0];
            }
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length != count) continue;
                object[] args = eventArgs;
                if (argument != null)
                {
                    Type t = ps[0].ParameterType;
                    args = new object[] { t.IsEnum ? Enum.Parse(t, argument, true) : Convert.ChangeType(argument, t, System.Globalization.CultureInfo.InvariantCulture) };
                }
                // As a call made directly: the method's own exception, not the reflection wrapper.
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
            Debug.LogError("UnityEvent: " + target.GetType().Name + " has no public method " + method + " taking " + count + " argument(s)");
        }

        internal static void InvokeAll(List<PersistentCall> calls, params object[] eventArgs)
        {
            if (calls == null) return;
            foreach (PersistentCall call in calls.ToArray()) call.Invoke(eventArgs);
        }
    }

    public class UnityEvent
    {
        private static readonly ConditionalWeakTable<UnityEvent, List<UnityAction>> s_Listeners = new ConditionalWeakTable<UnityEvent, List<UnityAction>>();
        private List<UnityAction> listeners { get { return s_Listeners.GetOrCreateValue(this); } }

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // A copy is walked, so a listener may add or remove listeners while the event runs.
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void Invoke()
        {
            PersistentCall.InvokeAll(m_PersistentCalls);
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

        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void Invoke(T0 arg0)
        {
            PersistentCall.InvokeAll(m_PersistentCalls, arg0);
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

        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void Invoke(T0 arg0, T1 arg1)
        {
            PersistentCall.InvokeAll(m_PersistentCalls, arg0, arg1);
            foreach (var call in listeners.ToArray()) call(arg0, arg1);
        }
    }
}
