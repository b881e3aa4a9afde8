// Stand-in for UnityEngine.UI.Slider (Unity engine): keeps its value within 0..1.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : UIBehaviour
    {
        private float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }
}
