// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity engine): keeps its cell size and spacing; lays nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }
}
