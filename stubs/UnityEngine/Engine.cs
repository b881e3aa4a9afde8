// Stand-in for the Unity player loop (Unity engine): the host's part. Keeps the one scene and runs its frames:
// Awake/OnEnable on creation or activation, Start before the first Update, Update, Invokes, coroutines,
// LateUpdate, end-of-frame coroutines, deferred Destroy (OnDisable/OnDestroy); pause and quit messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene's frames and script messages in one process. Unlike Unity's player loop, a
    /// frame here has no FixedUpdate, physics, rendering or OnGUI step.
    /// </summary>
    public static class Engine
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        // Everything in the scene, in creation order; destroyed entries are swept at the end of each frame.
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static bool s_QuitRequested;

        /// <summary>Seconds each Step advances the clock by (before Time.timeScale). Default 1/30 s.</summary>
        public static float FrameDeltaTime { get; set; } = 1f / 30f;

        /// <summary>True once Quit has run (after Application.Quit, at the end of that frame); Step then does nothing.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>The last exception a message, Invoke or coroutine threw (Unity logs these and goes on).</summary>
        public static Exception LastException { get; private set; }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (HasQuit) return;
            // The clock moves by the fixed FrameDeltaTime whatever wall time has passed, unlike
            // Unity, where Time.deltaTime measures the real length of the last frame.
            Time.Advance(FrameDeltaTime);

            // Scripts enabled by another's Start (appended to the list) start in the same pass.
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (!mb.m_OnEnableCalled || mb.m_Started || mb.m_Destroyed) continue;
                mb.m_Started = true;
                MethodInfo start = Message(mb.GetType(), "Start", 0);
                if (start == null) continue;
                object result = Call(mb, start, null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            RunPhase("Update");
            // Animators update right after Update, before Invokes run and coroutines resume,
            // whereas Unity's internal animation update comes after coroutines waiting on null or
            // WaitForSeconds have resumed.
            Animator.UpdateAll();
            RunInvokes();
            RunCoroutines(false);
            RunPhase("LateUpdate");
            ProcessDestroyQueue();
            RunCoroutines(true);
            ProcessDestroyQueue();
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            Input.EndFrame();
            if (s_QuitRequested) Quit();
        }

        /// <summary>Runs frames until the count is reached or the game quits.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !HasQuit; i++) Step();
        }

        /// <summary>The application goes to (true) or comes back from (false) the background: OnApplicationPause(paused).</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.m_WasLive)
                    Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>Ends the game: OnApplicationQuit on every script, then the scene is destroyed (OnDisable/OnDestroy).</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            s_QuitRequested = false;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.m_WasLive)
                    Send(mb, "OnApplicationQuit", null);
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            HasQuit = true;
        }

        /// <summary>For tests: drops the scene without messages, and resets the clock, input, loaded resources and PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_QuitRequested = false;
            HasQuit = false;
            LastException = null;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        /// <summary>For the host: builds the scene. Objects made by build (and their components) wait, as a loading scene's
        /// objects do, until build has returned and set their fields; then all are put in the scene and woken
        /// (Awake/OnEnable), each object in the order it was made. Start comes with the next Step.</summary>
        public static void BuildScene(Action build)
        {
            List<GameObject> created = new List<GameObject>();
            s_Held = created;
            try { build(); }
            finally { s_Held = null; }
            List<GameObject> tops = new List<GameObject>();
            foreach (GameObject go in created)
            {
                if (go.m_Destroyed || go.m_InScene) continue;
                GameObject top = go;
                while ((object)top.m_Transform.m_Parent != null && !top.m_Transform.m_Parent.m_GameObject.m_InScene)
                    top = top.m_Transform.m_Parent.m_GameObject;
                if (tops.Contains(top)) continue;
                tops.Add(top);
                Register(top);
            }
            foreach (GameObject top in tops) RefreshLive(top);
        }

        // Non-null while BuildScene runs: the objects it has made so far.
        static List<GameObject> s_Held;

        internal static bool HoldingScene { get { return s_Held != null; } }

        internal static void Hold(GameObject go) { s_Held.Add(go); }

        internal static void RequestQuit() { s_QuitRequested = true; }

        // ---- scene bookkeeping ----

        internal static void AddRoot(GameObject go)
        {
            s_Objects.Add(go);
            go.m_WasLive = go.IsLive;
        }

        /// <summary>Puts a template-built tree (an Instantiate copy) into the scene and wakes what is active.</summary>
        internal static void AddToScene(GameObject root)
        {
            Register(root);
            RefreshLive(root);
        }

        static void Register(GameObject go)
        {
            go.m_InScene = true;
            go.m_WasLive = false;
            s_Objects.Add(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            foreach (Transform child in go.m_Transform.m_Children) Register(child.m_GameObject);
        }

        internal static IEnumerable<GameObject> AllLive()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy) yield return go;
        }

        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in AllLive())
            {
                if (type.IsInstanceOfType(go)) { found.Add(go); continue; }
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            if (!go.m_InScene || !(c is MonoBehaviour mb)) return;
            s_Behaviours.Add(mb);
            if (go.m_WasLive) Wake(mb);
        }

        /// <summary>Swaps the GameObject's Transform for one of a subclass (RectTransform), keeping parent, children and pose.</summary>
        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform;
            Transform t = (Transform)SerializedData.Create(type);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if ((object)t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            t.m_Children = old.m_Children;
            foreach (Transform child in t.m_Children) child.m_Parent = t;
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            go.m_Transform = t;
            old.m_Parent = null;
            old.m_Children = new List<Transform>();
            old.m_Destroyed = true;
            return t;
        }

        // ---- lifecycle ----

        /// <summary>Brings the object and its children up to date after a change of active state or parent:
        /// Awake/OnEnable on what became live, OnDisable (and its coroutines stopped) on what stopped being live.</summary>
        internal static void RefreshLive(GameObject go)
        {
            if ((object)go == null || go.m_Destroyed) return;
            bool live = go.IsLive;
            if (live == go.m_WasLive) return;
            go.m_WasLive = live;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (live)
                {
                    if (go.m_WasLive) Wake(mb);
                }
                else
                {
                    StopCoroutines(mb, null, null);
                    if (mb.m_OnEnableCalled)
                    {
                        mb.m_OnEnableCalled = false;
                        Send(mb, "OnDisable", null);
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshLive(child.m_GameObject);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.m_WasLive)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.m_WasLive) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable", null);
            }
            else if (!mb.m_Enabled && mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Send(mb, "OnDisable", null);
            }
        }

        internal static void ScriptableObjectCreated(ScriptableObject so)
        {
            Send(so, "Awake", null);
            Send(so, "OnEnable", null);
        }

        static void RunPhase(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_OnEnableCalled || !mb.m_Started || mb.m_Destroyed) continue;
                MethodInfo m = Message(mb.GetType(), message, 0);
                if (m != null) Call(mb, m, null);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj) { s_DestroyQueue.Add(obj); }

        static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) if (!o.m_Destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // A ScriptableObject or other asset that reaches the last branch is only marked
            // destroyed, with no OnDisable or OnDestroy, unlike Unity, which sends both to a
            // ScriptableObject it destroys.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t && (object)t.m_GameObject != null)
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                go.m_DestroyPending = true;
                bool wasLive = go.m_WasLive;
                go.m_WasLive = false;
                if (!wasLive) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_OnEnableCalled)
                    {
                        mb.m_OnEnableCalled = false;
                        Send(mb, "OnDisable", null);
                    }
            }
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy", null);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) StopCoroutines(mb, null, null);
                }
                go.m_Destroyed = true;
            }
            Transform t = root.m_Transform;
            if ((object)t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            if (go.m_Destroyed) return;
            tree.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, tree);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null, null);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Send(mb, "OnDisable", null);
                }
                if (mb.m_Awoken) Send(mb, "OnDestroy", null);
            }
            c.m_Destroyed = true;
            if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (!ReferenceEquals(co.m_Owner, owner)) continue;
                if (routine != null && !ReferenceEquals(co.m_Routine, routine)) continue;
                if (coroutine != null && !ReferenceEquals(co, coroutine)) continue;
                co.m_Done = true;
            }
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                object yielded = null;
                try
                {
                    more = top.MoveNext();
                    if (more) yielded = top.Current;
                    if (more && yielded is CustomYieldInstruction custom && !custom.keepWaiting) continue;
                    if (more && yielded is Coroutine finished && finished.m_Done) continue;
                }
                catch (Exception e)
                {
                    Report(e);
                    co.m_Done = true;
                    break;
                }
                if (co.m_Done) break;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count > 0) continue;
                    co.m_Done = true;
                    // Whatever waits for this coroutine goes on at once.
                    foreach (Coroutine waiting in s_Coroutines.ToArray())
                        if (ReferenceEquals(waiting.m_Wait, co) && !waiting.m_Done) Advance(waiting);
                    break;
                }
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = yielded;
                co.m_WaitFrame = Time.frameCount;
                if (yielded is WaitForSeconds wait) co.m_WaitUntil = Time.time + wait.m_Seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                object wait = co.m_Wait;
                bool ready;
                if (wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (wait is WaitForSeconds) ready = Time.frameCount > co.m_WaitFrame && Time.time >= co.m_WaitUntil;
                else if (wait is Coroutine other) ready = other.m_Done;
                else if (wait is CustomYieldInstruction custom)
                {
                    try { ready = !custom.keepWaiting; }
                    catch (Exception e) { Report(e); co.m_Done = true; continue; }
                }
                else ready = Time.frameCount > co.m_WaitFrame;
                if (ready) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (Time.time < e.At) continue;
                s_Invokes.Remove(e);
                MethodInfo m = Message(e.Owner.GetType(), e.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                else Call(e.Owner, m, null);
            }
        }

        // ---- messages ----

        static void Send(Object target, string message, object arg)
        {
            MethodInfo m = Message(target.GetType(), message, arg == null ? 0 : 1);
            if (m != null) Call(target, m, arg == null ? null : new[] { arg });
        }

        /// <summary>The script's method of that name (public or not, declared on it or a base script), or null.</summary>
        static MethodInfo Message(Type type, string name, int parameterCount)
        {
            if (s_Messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_Messages[(type, name)] = found;
            return found;
        }

        internal static object Call(Object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            LastException = e;
            Debug.LogException(e);
        }
    }
}
