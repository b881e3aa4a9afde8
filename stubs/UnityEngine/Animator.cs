// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters and speed. With a controller
// holding a graph (RuntimeAnimatorController, see its file) it runs the graph after each frame's Update: each
// layer starts in its default state when the object becomes live, takes transitions (consuming triggers),
// advances the state's time, fires the clip's events on the scripts of its GameObject and calls the state's
// StateMachineBehaviours. Without one it keeps the state last played on each layer, with that state's time
// running on. It animates nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Length in seconds given to every state, as there are no clips to measure.</summary>
        const float StateLength = 1f;

        Dictionary<int, object> _parameters;
        int _parametersOwner;
        Dictionary<int, PlayedState> _states;
        int _statesOwner;
        float _speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Changing the speed keeps each state's normalized time where it is.</summary>
        public float speed
        {
            get { return _speed; }
            set
            {
                if (_states != null)
                {
                    Dictionary<int, PlayedState> states = OwnedTable.Writable(this, ref _states, ref _statesOwner);
                    foreach (int layer in new List<int>(states.Keys))
                        states[layer] = states[layer].Restarted(NormalizedTime(states[layer]));
                }
                _speed = value;
            }
        }

        /// <summary>Unity's name hash: the CRC-32 of the name.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(string name)
        {
            (_triggers ?? (_triggers = new HashSet<int>())).Add(StringToHash(name));
            SetParameter(StringToHash(name), true);
        }

        public void SetBool(string name, bool value) { SetParameter(StringToHash(name), value); }
        public void SetBool(int id, bool value) { SetParameter(id, value); }
        /// <summary>Also tells whether a trigger is set, as in Unity.</summary>
        public bool GetBool(string name) { return GetParameter<bool>(StringToHash(name)); }

        public void SetInteger(string name, int value) { SetParameter(StringToHash(name), value); }
        public void SetInteger(int id, int value) { SetParameter(id, value); }
        public int GetInteger(string name) { return GetParameter<int>(StringToHash(name)); }

        /// <summary>
        /// Enters the state on the layer (-1 means the first layer) at normalizedTime; with no
        /// time given, a state already playing goes on where it is.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            if (HasGraph)
            {
                PlayInGraph(layer, dot >= 0 ? stateName.Substring(dot + 1) : stateName, normalizedTime);
                return;
            }
            int shortName = StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName);
            int fullPath = StringToHash(dot >= 0 ? stateName : "Base Layer." + stateName);
            Enter(layer, shortName, fullPath, normalizedTime);
        }

        /// <summary>As Play(string), with the state given by its short name or full path hash.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (HasGraph)
            {
                RuntimeAnimatorController.Layer graph = GraphLayer(layer < 0 ? 0 : layer);
                if (graph != null && graph.states != null)
                    foreach (RuntimeAnimatorController.State s in graph.states)
                        if (StringToHash(s.name) == stateNameHash || StringToHash(graph.name + "." + s.name) == stateNameHash)
                            PlayInGraph(layer, s.name, normalizedTime);
                return;
            }
            PlayedState current = Current(layer < 0 ? 0 : layer);
            if (stateNameHash == current.FullPathHash || stateNameHash == current.ShortNameHash)
                Enter(layer, current.ShortNameHash, current.FullPathHash, normalizedTime);
            else
                Enter(layer, stateNameHash, stateNameHash, normalizedTime);
        }

        /// <summary>Back to the start: parameters cleared, every layer in its default state.</summary>
        public void Rebind()
        {
            _parameters = null;
            _states = null;
            _plays = null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (HasGraph)
                return Info(layerIndex, layerIndex < Plays().Length ? Plays()[layerIndex] : new LayerPlay());
            PlayedState state = Current(layerIndex);
            // Without a graph the state info always reports a length of 1 second. Unity reports
            // the length of the state's clip instead.
            return new AnimatorStateInfo(state.ShortNameHash, state.FullPathHash, NormalizedTime(state), StateLength);
        }

        void Enter(int layer, int shortName, int fullPath, float normalizedTime)
        {
            if (layer < 0)
                layer = 0;
            PlayedState current = Current(layer);
            if (float.IsNegativeInfinity(normalizedTime))
                normalizedTime = current.FullPathHash == fullPath ? NormalizedTime(current) : 0f;
            // Without a graph, any state name or hash is entered as given. Unity logs a warning
            // for a state the controller lacks and leaves the layer as it was.
            OwnedTable.Writable(this, ref _states, ref _statesOwner)[layer] =
                new PlayedState { ShortNameHash = shortName, FullPathHash = fullPath }.Restarted(normalizedTime);
        }

        /// <summary>The layer's last played state; before any, a nameless one started at time 0.</summary>
        PlayedState Current(int layer)
        {
            PlayedState state;
            if (_states != null && _states.TryGetValue(layer, out state))
                return state;
            return new PlayedState { ShortNameHash = StringToHash(""), FullPathHash = StringToHash("Base Layer."), StartTime = 0f };
        }

        float NormalizedTime(PlayedState state)
        {
            // The time is worked out from Time.time, not advanced frame by frame, so it also moves
            // while the object is disabled. Example: a state started at normalized 0.2 when
            // Time.time was 3, read at Time.time 4 with speed 2, gives 0.2 + 1 × 2 / 1 = 2.2.
            return state.StartNormalizedTime + (Time.time - state.StartTime) * _speed / StateLength;
        }

        // ---- the controller's graph ----

        static readonly List<WeakReference<Animator>> s_All = new List<WeakReference<Animator>>();

        /// <summary>The state each layer of the graph plays; made anew for a copy (Instantiate) and when the object becomes live.</summary>
        LayerPlay[] _plays;
        int _playsOwner;
        bool _wasLive;

        public Animator() { s_All.Add(new WeakReference<Animator>(this)); }

        sealed class LayerPlay
        {
            public RuntimeAnimatorController.State State;
            public float NormalizedTime;
            public bool Entered;
        }

        /// <summary>Runs every live Animator's graph by a frame (Time.deltaTime); the engine calls it after Update.</summary>
        internal static void UpdateAll()
        {
            s_All.RemoveAll(w => !w.TryGetTarget(out Animator a) || a.m_Destroyed);
            foreach (WeakReference<Animator> w in s_All.ToArray())
            {
                if (!w.TryGetTarget(out Animator a) || a.m_Destroyed || !a.HasGraph) continue;
                a.Plays();
                if (a._wasLive) a.Evaluate(Time.deltaTime);
            }
        }

        /// <summary>Whether the controller has a state graph (an override controller or an empty one has none: the Animator then works as without one).</summary>
        bool HasGraph
        {
            get { return runtimeAnimatorController != null && runtimeAnimatorController.layers != null && runtimeAnimatorController.layers.Count > 0; }
        }

        RuntimeAnimatorController.Layer GraphLayer(int layer)
        {
            List<RuntimeAnimatorController.Layer> layers = runtimeAnimatorController.layers;
            return layers != null && layer < layers.Count ? layers[layer] : null;
        }

        LayerPlay[] Plays()
        {
            bool live = m_GameObject.IsLive && m_Enabled;
            if (live && !_wasLive) _plays = null; // enabled again: back to the default states
            _wasLive = live;
            if (_plays != null && _playsOwner == RuntimeHelpers.GetHashCode(this)) return _plays;
            int count = runtimeAnimatorController.layers == null ? 0 : runtimeAnimatorController.layers.Count;
            _plays = new LayerPlay[Math.Max(count, 1)];
            _playsOwner = RuntimeHelpers.GetHashCode(this);
            for (int i = 0; i < _plays.Length; i++)
            {
                RuntimeAnimatorController.Layer graph = GraphLayer(i);
                _plays[i] = new LayerPlay { State = graph == null ? null : graph.Find(graph.defaultState) ?? (graph.states != null && graph.states.Count > 0 ? graph.states[0] : null) };
            }
            return _plays;
        }

        AnimatorStateInfo Info(int layer, LayerPlay play)
        {
            string layerName = GraphLayer(layer) != null ? GraphLayer(layer).name : "Base Layer";
            string name = play.State != null ? play.State.name : "";
            return new AnimatorStateInfo(StringToHash(name), StringToHash(layerName + "." + name), play.NormalizedTime, Length(play.State));
        }

        static float Length(RuntimeAnimatorController.State state)
        {
            return state != null && state.clip != null && state.clip.length > 0f ? state.clip.length : StateLength;
        }

        void PlayInGraph(int layer, string stateName, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            RuntimeAnimatorController.Layer graph = GraphLayer(layer);
            RuntimeAnimatorController.State state = graph == null ? null : graph.Find(stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator " + name + ": no state '" + stateName + "'");
                return;
            }
            LayerPlay play = Plays()[layer];
            if (play.State == state && play.Entered && float.IsNegativeInfinity(normalizedTime)) return;
            Switch(layer, play, state, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        void Switch(int layer, LayerPlay play, RuntimeAnimatorController.State state, float normalizedTime)
        {
            if (play.Entered) Behaviours(play, layer, (b, info) => b.OnStateExit(this, info, layer));
            play.State = state;
            play.NormalizedTime = normalizedTime;
            play.Entered = true;
            Behaviours(play, layer, (b, info) => b.OnStateEnter(this, info, layer));
        }

        void Behaviours(LayerPlay play, int layer, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (play.State == null || play.State.behaviours == null) return;
            foreach (StateMachineBehaviour b in play.State.behaviours.ToArray())
            {
                if (b == null) continue;
                try { call(b, Info(layer, play)); }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        void Evaluate(float deltaTime)
        {
            LayerPlay[] plays = Plays();
            for (int layer = 0; layer < plays.Length; layer++)
            {
                LayerPlay play = plays[layer];
                if (play.State == null) continue;
                if (!play.Entered) Switch(layer, play, play.State, 0f);

                RuntimeAnimatorController.State state = play.State;
                float from = play.NormalizedTime;
                // Layer weights, blend trees and the clip's own speed curve play no part. Only the
                // Animator speed, the state speed and the clip length scale the time.
                play.NormalizedTime += deltaTime * _speed * state.speed / Length(state);
                FireEvents(state, from, play.NormalizedTime);
                if (play.State != state || !m_GameObject.IsLive) continue; // an event changed the state or hid the object
                Behaviours(play, layer, (b, info) => b.OnStateUpdate(this, info, layer));

                RuntimeAnimatorController.Transition taken = Ready(GraphLayer(layer).anyState, play) ?? Ready(state.transitions, play);
                RuntimeAnimatorController.State next = taken == null ? null : GraphLayer(layer).Find(taken.to);
                if (next == null) continue;
                if (taken.conditions != null)
                    foreach (RuntimeAnimatorController.Condition c in taken.conditions)
                        if (c.mode == "If" && GetParameter<bool>(StringToHash(c.parameter)) && IsTrigger(c.parameter)) ResetTrigger(c.parameter);
                // The switch happens at once, with no crossfade over the transition's duration. In
                // Unity, during a transition, GetCurrentAnimatorStateInfo still reports the source
                // state until the blend ends.
                Switch(layer, play, next, 0f);
            }
        }

        RuntimeAnimatorController.Transition Ready(List<RuntimeAnimatorController.Transition> transitions, LayerPlay play)
        {
            if (transitions == null) return null;
            foreach (RuntimeAnimatorController.Transition t in transitions)
            {
                if (t.hasExitTime && play.NormalizedTime < t.exitTime) continue;
                if (!t.hasExitTime && (t.conditions == null || t.conditions.Count == 0)) continue;
                if (t.conditions == null || t.conditions.TrueForAll(Holds)) return t;
            }
            return null;
        }

        bool Holds(RuntimeAnimatorController.Condition c)
        {
            int id = StringToHash(c.parameter);
            switch (c.mode)
            {
                case "If": return GetParameter<bool>(id);
                case "IfNot": return !GetParameter<bool>(id);
                case "Equals": return GetParameter<int>(id) == (int)c.threshold;
                case "NotEqual": return GetParameter<int>(id) != (int)c.threshold;
                case "Greater": return GetParameter<int>(id) > c.threshold;
                case "Less": return GetParameter<int>(id) < c.threshold;
            }
            Debug.LogWarning("Animator " + name + ": unknown condition mode '" + c.mode + "'");
            return false;
        }

        /// <summary>Fires the clip events whose time lies in (from, to] of normalized time; a looping clip's on every loop.</summary>
        void FireEvents(RuntimeAnimatorController.State state, float from, float to)
        {
            AnimationClip clip = state.clip;
            if (clip == null || clip.events == null || to <= from) return;
            float length = Length(state);
            int lastLoop = clip.loop ? (int)Math.Floor(to) : 0;
            for (int loop = clip.loop ? Math.Max(0, (int)Math.Floor(from)) : 0; loop <= lastLoop; loop++)
                foreach (AnimationEvent e in clip.events.ToArray())
                {
                    float at = loop + e.time / length;
                    if (at > from && at <= to && m_GameObject.IsLive) SendEvent(e);
                }
        }

        /// <summary>Calls the event's method on each script of the GameObject that has it (public or not), as Unity's SendMessage.</summary>
        void SendEvent(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = null;
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == e.functionName && candidate.GetParameters().Length <= 1) { m = candidate; break; }
                    if (m == null) continue;
                    received = true;
                    Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { Argument(e, m.GetParameters()[0].ParameterType) });
                    break;
                }
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on " + name + " has no receiver");
        }

        static object Argument(AnimationEvent e, Type type)
        {
            if (type == typeof(string)) return e.stringParameter;
            if (type == typeof(float)) return e.floatParameter;
            if (type == typeof(int)) return e.intParameter;
            if (type.IsEnum) return Enum.ToObject(type, e.intParameter);
            if (type == typeof(AnimationEvent)) return e;
            return type.IsInstanceOfType(e.objectReferenceParameter) ? e.objectReferenceParameter : null;
        }

        bool IsTrigger(string parameter) { return _triggers != null && _triggers.Contains(StringToHash(parameter)); }

        /// <summary>Names set by SetTrigger, so that a transition consumes them (and not bools).</summary>
        HashSet<int> _triggers;

        public void ResetTrigger(string name)
        {
            SetParameter(StringToHash(name), false);
        }

        void SetParameter(int id, object value)
        {
            // Any id is stored, since there is no list of declared parameters. Unity logs a
            // warning for a parameter the controller does not declare and ignores the call.
            OwnedTable.Writable(this, ref _parameters, ref _parametersOwner)[id] = value;
        }

        T GetParameter<T>(int id)
        {
            object value;
            if (_parameters != null && _parameters.TryGetValue(id, out value) && value is T)
                return (T)value;
            // A missing parameter, or one of another type, silently gives the type's default.
            // Unity logs a warning in both cases.
            return default(T);
        }

        struct PlayedState
        {
            public int ShortNameHash;
            public int FullPathHash;
            public float StartNormalizedTime;
            public float StartTime;

            public PlayedState Restarted(float normalizedTime)
            {
                PlayedState state = this;
                state.StartNormalizedTime = normalizedTime;
                state.StartTime = Time.time;
                return state;
            }
        }
    }
}
