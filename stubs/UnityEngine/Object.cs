// Stand-in for UnityEngine.Object (Unity engine): names, instance ids, Destroy, Instantiate, FindObjectOfType, and Unity's "== null" for destroyed objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        internal string m_Name = "";
        internal int m_InstanceId = ++s_NextId;
        // Set when the object is really gone (end of frame after Destroy, or DestroyImmediate).
        internal bool m_Destroyed;
        // Set by Destroy until the end of the frame.
        internal bool m_DestroyPending;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public int GetInstanceID() { return m_InstanceId; }

        internal void NewInstanceId() { m_InstanceId = ++s_NextId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return m_InstanceId; }

        internal static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = Alive(a), bAlive = Alive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        /// <summary>Destroys the object at the end of the current frame (Engine.Step), as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj) || obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            Engine.QueueDestroy(obj);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj)) return;
            Engine.DestroyNow(obj);
        }

        /// <summary>Keeps the object when another scene loads; the game runs in one scene, so there is nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        /// <summary>The first component (or GameObject) of the type on an active object of the scene.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type).ToArray(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = Engine.FindAll(typeof(T));
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
            return result;
        }
    }
}
