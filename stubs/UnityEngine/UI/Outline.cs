// Stand-in for UnityEngine.UI.Outline (Unity engine): keeps its outline colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
