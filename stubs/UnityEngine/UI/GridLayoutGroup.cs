// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity engine): cells of cellSize, left to right and
// then down, as many to a row as the group's width holds.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }

        protected override Vector2 Place(int index, RectTransform child, Vector2 groupSize)
        {
            child.sizeDelta = cellSize;
            int perRow = Mathf.Max(1, (int)System.Math.Floor((groupSize.x + spacing.x) / (cellSize.x + spacing.x)));
            return new Vector2(index % perRow * (cellSize.x + spacing.x), -(index / perRow) * (cellSize.y + spacing.y));
        }
    }
}
