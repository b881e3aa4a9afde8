// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip and its length; holds no curves.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; set; }
    }
}
