// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass (Unity's Android JNI bridge): there is no Java VM here, so objects are inert: calls do nothing and return empty objects or defaults.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A Java object reference that refers to nothing. Its callers run without a platform check and
    /// without catching, so nothing here throws: a call that returns a Java object returns another
    /// inert one (so chained calls go on), any other call returns the type's default.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        /// <summary>The Java class named at creation.</summary>
        public string ClassName { get; }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Inert<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Inert<T>(fieldName);
        }

        public void Dispose()
        {
        }

        private static T Inert<T>(string name)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
            {
                return (T)(object)new AndroidJavaObject(name);
            }
            return default(T);
        }
    }

    /// <summary>A Java class reference; its static members are reached with GetStatic.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
