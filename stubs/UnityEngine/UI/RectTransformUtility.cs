// Stand-in for UnityEngine.RectTransformUtility (Unity engine): maps screen points onto UI rectangles.
// Under a screen-space canvas a screen point is the line along world z at its x,y (see Canvas);
// elsewhere it is the camera's ray through the point, or that same z line when there is no camera.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin, direction;
            bool isRay = Canvas.ScreenSpaceRootOf(rect) == null && cam != null;
            if (isRay)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            else
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
            }
            Vector3 normal = rect.rotation * Vector3.forward;
            float denom = Vector3.Dot(normal, direction);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(normal, rect.position - origin) / denom;
            if (isRay && t < 0f) return false;
            worldPoint = origin + direction * t;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            // A rectangle scaled to nothing covers no point.
            Vector3 scale = rect.lossyScale;
            if (scale.x == 0f || scale.y == 0f) return false;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 screen = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screen.x, screen.y);
        }
    }
}
