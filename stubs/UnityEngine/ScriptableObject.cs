// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset object; created with CreateInstance or loaded by Resources from a .asset file.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)SerializedData.Create(type);
            so.m_Name = "";
            Engine.ScriptableObjectCreated(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
