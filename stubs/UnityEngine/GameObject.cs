// Stand-in for UnityEngine.GameObject (Unity engine): a named, layered, activatable holder of components, the first always its Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // While a prefab is being built by Resources, new objects are templates kept outside the scene.
        [ThreadStatic] internal static bool s_BuildingTemplate;

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // False for prefab templates: they never get messages.
        internal bool m_InScene;
        // Whether the object was live (in the scene and active in hierarchy) when last looked at.
        internal bool m_WasLive;
        internal Transform m_Transform;

        /// <summary>
        /// Any value is accepted in this stub, unlike Unity, which only takes layers 0 to 31 and
        /// logs an error for any other.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set in this stub, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name ?? "";
            m_InScene = !s_BuildingTemplate && !Engine.HoldingScene;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (m_InScene) Engine.AddRoot(this);
            else if (!s_BuildingTemplate) Engine.Hold(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                return (object)p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        internal bool IsLive { get { return m_InScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshLive(this);
        }

        /// <summary>
        /// A tag that is not defined simply compares false in this stub, while Unity also logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == m_Transform.GetType()) return null;
                return Engine.ReplaceTransform(this, componentType);
            }
            foreach (Type required in SerializedData.RequiredComponents(componentType))
                if ((object)GetComponent(required) == null) AddComponent(required);
            Component c = (Component)SerializedData.Create(componentType);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        void Collect<T>(List<T> list, bool children, bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
            if (!children) return;
            foreach (Transform child in m_Transform.m_Children) child.m_GameObject.Collect(list, true, includeInactive);
        }

        /// <summary>An active object of the scene by name, or by a path "Root/Child/..." from a root.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.AllLive())
            {
                if (go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                if ((object)go.m_Transform.m_Parent != null) continue;
                Transform t = go.m_Transform.Find(parts[1]);
                if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
