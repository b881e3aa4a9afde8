// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): dragging moves content with the pointer
// along the enabled axes; normalizedPosition is where the content's hidden part stands, 0..1
// (0 = left/bottom edge showing). No inertia or elastic movement is simulated.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool m_Dragging;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;

        private RectTransform viewRect { get { return transform as RectTransform; } }

        /// <summary>
        /// Any pointer button starts a drag here, while Unity's ScrollRect starts one only for the
        /// left button. A drag here also adds the pointer's delta to the content as it is, and
        /// nothing keeps the content inside the view.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { m_Dragging = IsActive(); }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || content == null) return;
            var delta = new Vector3(eventData.delta.x, eventData.delta.y, 0f);
            if (content.parent != null) delta = content.parent.InverseTransformVector(delta);
            Vector2 p = content.anchoredPosition;
            if (horizontal) p.x += delta.x;
            if (vertical) p.y += delta.y;
            content.anchoredPosition = p;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        // Min corner and size of the view and of the content, in the view's local space, on one axis.
        private void Measure(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect view = viewRect.rect;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector3 min = viewRect.InverseTransformPoint(corners[0]);
            Vector3 max = viewRect.InverseTransformPoint(corners[2]);
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            contentMin = axis == 0 ? Mathf.Min(min.x, max.x) : Mathf.Min(min.y, max.y);
            contentSize = axis == 0 ? Mathf.Abs(max.x - min.x) : Mathf.Abs(max.y - min.y);
        }

        private float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            float viewMin, viewSize, contentMin, contentSize;
            Measure(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float hidden = contentSize - viewSize;
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            float viewMin, viewSize, contentMin, contentSize;
            Measure(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float offset = (viewMin - value * (contentSize - viewSize)) - contentMin;
            Vector3 shift = viewRect.TransformVector(axis == 0 ? new Vector3(offset, 0f, 0f) : new Vector3(0f, offset, 0f));
            if (content.parent != null) shift = content.parent.InverseTransformVector(shift);
            content.anchoredPosition = content.anchoredPosition + new Vector2(shift.x, shift.y);
        }
    }
}
