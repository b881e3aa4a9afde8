// Stand-in for UnityEngine.UI.LayoutGroup (Unity engine): once a frame, places its active children
// from its top-left corner, as the engine's layout pass does. Plain: no padding, alignment or expansion.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        void LateUpdate()
        {
            SetLayout();
        }

        internal void SetLayout()
        {
            var rect = transform as RectTransform;
            if (rect == null) return;
            var children = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i) is RectTransform r && r.gameObject.activeSelf) children.Add(r);
            for (int i = 0; i < children.Count; i++)
            {
                RectTransform child = children[i];
                child.anchorMin = child.anchorMax = child.pivot = new Vector2(0f, 1f);
                child.anchoredPosition = Place(i, child, rect.rect.size);
            }
        }

        /// <summary>The top-left corner of the i-th child, from the group's top-left corner (y down is negative).</summary>
        protected abstract Vector2 Place(int index, RectTransform child, Vector2 groupSize);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    /// <summary>Children side by side, left to right.</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        private float m_X;

        protected override Vector2 Place(int index, RectTransform child, Vector2 groupSize)
        {
            if (index == 0) m_X = 0f;
            var at = new Vector2(m_X, 0f);
            m_X += child.rect.width + spacing;
            return at;
        }
    }

    /// <summary>Children one under the other, top to bottom.</summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        private float m_Y;

        protected override Vector2 Place(int index, RectTransform child, Vector2 groupSize)
        {
            if (index == 0) m_Y = 0f;
            var at = new Vector2(0f, -m_Y);
            m_Y += child.rect.height + spacing;
            return at;
        }
    }
}
