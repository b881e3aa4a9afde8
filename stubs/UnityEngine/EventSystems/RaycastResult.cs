// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): what a pointer hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }
}
