// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity engine): runs the layout pass of the layout
// groups under a rect at once instead of at the end of the frame.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (var group in layoutRoot.GetComponentsInChildren<LayoutGroup>())
                group.SetLayout();
        }
    }
}
