// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an Animator's controller asset; holds no state graph.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
