// Stand-in for UnityEngine.AnimatorOverrideController (Unity engine): a controller whose clips replace another's; holds no clips.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }
}
