// Stand-in for UnityEngine.CanvasGroup (Unity engine): keeps alpha; blocksRaycasts=false hides its
// subtree from the EventSystem and interactable=false disables the controls under it.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                }
            }
            return true;
        }
    }
}
