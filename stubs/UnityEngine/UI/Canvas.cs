// Stand-in for UnityEngine.Canvas (Unity engine): draws nothing. A root canvas in a screen-space
// mode is placed like the engine places an overlay canvas: centred on the screen and scaled by
// scaleFactor, so the world x,y of the elements under it are screen pixels.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }

        // The outermost canvas above t (t included), or null when t is on no canvas.
        internal static Canvas RootOf(Transform t)
        {
            Canvas root = null;
            for (; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null) root = canvas;
            }
            return root;
        }

        // The root screen-space canvas above t, placed on the screen; null for world-space or no canvas.
        internal static Canvas ScreenSpaceRootOf(Transform t)
        {
            var canvas = RootOf(t);
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace) return null;
            canvas.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            canvas.transform.rotation = Quaternion.identity;
            canvas.transform.localScale = new Vector3(canvas.scaleFactor, canvas.scaleFactor, canvas.scaleFactor);
            return canvas;
        }
    }
}
