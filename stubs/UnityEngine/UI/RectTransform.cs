// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with a rectangle placed by
// anchors, pivot and size relative to its parent's rectangle. anchoredPosition is the pivot's
// offset from the anchor point and is kept in the local position; when a rectangle's size or
// place on its parent changes, the rectangles under it keep their anchoredPosition.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { var l = SaveLayout(this); m_SizeDelta = value; RestoreLayout(l); } }

        // Changing anchors or pivot keeps anchoredPosition, as the engine does.
        public Vector2 anchorMin { get { return m_AnchorMin; } set { var p = anchoredPosition; var l = SaveLayout(this); m_AnchorMin = value; anchoredPosition = p; RestoreLayout(l); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { var p = anchoredPosition; var l = SaveLayout(this); m_AnchorMax = value; anchoredPosition = p; RestoreLayout(l); } }
        public Vector2 pivot { get { return m_Pivot; } set { var p = anchoredPosition; var l = SaveLayout(this); m_Pivot = value; anchoredPosition = p; RestoreLayout(l); } }

        // The anchoredPosition of every rectangle under t, to be put back once t's rectangle has changed.
        internal static List<KeyValuePair<RectTransform, Vector3>> SaveLayout(Transform t)
        {
            List<KeyValuePair<RectTransform, Vector3>> saved = null;
            foreach (Transform child in t.m_Children)
            {
                if (child is RectTransform r) (saved ??= new List<KeyValuePair<RectTransform, Vector3>>()).Add(new KeyValuePair<RectTransform, Vector3>(r, r.anchoredPosition3D));
                var below = SaveLayout(child);
                if (below != null) (saved ??= new List<KeyValuePair<RectTransform, Vector3>>()).AddRange(below);
            }
            return saved;
        }

        internal static void RestoreLayout(List<KeyValuePair<RectTransform, Vector3>> saved)
        {
            if (saved == null) return;
            foreach (KeyValuePair<RectTransform, Vector3> pair in saved) pair.Key.anchoredPosition3D = pair.Value;
        }

        // A root screen-space canvas covers the screen; anything else stretches between its
        // anchors on the parent's rectangle and adds sizeDelta.
        public Rect rect
        {
            get
            {
                Vector2 size;
                var canvas = GetComponent<Canvas>();
                if (canvas != null && canvas.renderMode != RenderMode.WorldSpace && Canvas.RootOf(this) == canvas)
                {
                    size = new Vector2(Screen.width / canvas.scaleFactor, Screen.height / canvas.scaleFactor);
                }
                else
                {
                    var parentRect = parent as RectTransform;
                    Vector2 parentSize = parentRect != null ? parentRect.rect.size : Vector2.zero;
                    size = new Vector2(parentSize.x * (m_AnchorMax.x - m_AnchorMin.x) + sizeDelta.x,
                        parentSize.y * (m_AnchorMax.y - m_AnchorMin.y) + sizeDelta.y);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 AnchorPoint()
        {
            var parentRect = parent as RectTransform;
            if (parentRect == null) return Vector2.zero;
            Rect r = parentRect.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 local = localPosition; Vector2 a = AnchorPoint(); return new Vector2(local.x - a.x, local.y - a.y); }
            set { Vector2 a = AnchorPoint(); localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, localPosition.z); }
            set { Vector2 a = AnchorPoint(); localPosition = new Vector3(a.x + value.x, a.y + value.y, value.z); }
        }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
