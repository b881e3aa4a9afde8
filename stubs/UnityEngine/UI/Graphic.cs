// Stand-in for UnityEngine.UI.Graphic (Unity engine): the base of the UI elements that draw; it
// keeps colour and material, and its raycastTarget makes the EventSystem hit its rectangle.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }
}
