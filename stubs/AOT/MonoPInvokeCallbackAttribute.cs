// Stand-in for AOT.MonoPInvokeCallbackAttribute (Unity/Mono AOT support): marks a static method that native code calls back; nothing needs it on .NET.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
            Type = type;
        }

        /// <summary>The delegate type native code calls through.</summary>
        public Type Type { get; }
    }
}
