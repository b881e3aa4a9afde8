// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine): one pointer's state as
// the EventSystem tracks it from press to release.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = false; }

        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool dragging;
        public bool eligibleForClick;
    }
}
