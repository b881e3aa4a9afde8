// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip with its length, looping and
// animation events; holds no curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds one play of the clip takes.</summary>
        public float length = 1f;
        public bool loop;
        public List<AnimationEvent> events;
    }

    /// <summary>A method the clip calls, by name, on the scripts of the Animator's GameObject at a time in the clip.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }
}
