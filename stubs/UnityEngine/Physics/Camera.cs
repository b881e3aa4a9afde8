// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera whose projection maps
// between world, viewport and screen (Screen.width x Screen.height) points; it draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // The first active and enabled camera tagged MainCamera, else the first active and enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.isActiveAndEnabled) continue;
                    if (camera.CompareTag("MainCamera")) return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        private float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Viewport x,y run 0..1 across the view; z is the distance along the camera's forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight * local.z;
            float w = h * aspect;
            if (Mathf.Approximately(local.z, 0f)) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight * position.z;
            float w = h * aspect;
            var local = new Vector3((position.x * 2f - 1f) * w, (position.y * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        // Starts on the near plane and points away from the camera through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, (far - near).normalized);
        }
    }
}
