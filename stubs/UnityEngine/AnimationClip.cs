// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip; holds no curves.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
