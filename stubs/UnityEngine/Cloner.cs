// Stand-in for Unity's Object.Instantiate (Unity engine): copies an object tree or an asset, pointing references inside the tree at the copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject's tree (also when given one of its components) or, for any other object,
    /// an asset. Unlike Unity, where the active scripts of a copy get Awake and OnEnable before
    /// Instantiate returns, a copy made while BuildScene runs is woken only once the build has
    /// returned, and one made while s_BuildingTemplate is set is not put in the scene here at all.
    /// </summary>
    internal static class Cloner
    {
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldPose, Vector3 position, Quaternion rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component component) source = component.m_GameObject;
            if ((object)source == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool building = GameObject.s_BuildingTemplate;
            GameObject root;
            GameObject.s_BuildingTemplate = true;
            try
            {
                root = CloneTree(source, map);
                Func<Object, Object> remap = o => map.TryGetValue(o, out Object copy) ? copy : o;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (!(pair.Key is Component from)) continue;
                    if (from is Behaviour b) ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                    SerializedData.CopyFields(from, pair.Value, remap);
                }
                root.m_Name = source.m_Name + "(Clone)";
                if ((object)parent != null) root.m_Transform.SetParent(parent, false);
                if (worldPose)
                {
                    root.m_Transform.position = position;
                    root.m_Transform.rotation = rotation;
                }
            }
            finally
            {
                GameObject.s_BuildingTemplate = building;
            }
            if (!building && Engine.HoldingScene) Engine.Hold(root);
            else if (!building && ((object)parent == null || parent.m_GameObject.m_InScene)) Engine.AddToScene(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.m_Name);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            Transform from = source.m_Transform;
            if (from.GetType() != typeof(Transform)) Engine.ReplaceTransform(copy, from.GetType());
            Transform to = copy.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            map[from] = to;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component cc = (Component)SerializedData.Create(c.GetType());
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = to;
                to.m_Children.Add(childCopy.m_Transform);
            }
            return copy;
        }

        // ScriptableObjects of the game get Unity's copy of their serialized fields; other assets (materials, ...) a plain copy.
        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject && !SerializedData.IsStandIn(original.GetType()))
            {
                copy = (Object)SerializedData.Create(original.GetType());
                SerializedData.CopyFields(original, copy, o => o);
            }
            else
            {
                copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.NewInstanceId();
                copy.m_Destroyed = false;
                copy.m_DestroyPending = false;
            }
            copy.m_Name = original.m_Name + "(Clone)";
            if (copy is ScriptableObject so) Engine.ScriptableObjectCreated(so);
            return copy;
        }
    }
}
