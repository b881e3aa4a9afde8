// Stand-in for UnityEngine.UI.LayoutElement (Unity engine): keeps its preferred size (-1 = unset).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }
}
