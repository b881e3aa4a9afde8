// Stand-in for UnityEngine.ICanvasRaycastFilter (Unity engine): lets a UI object refuse a hit at a screen point.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
