// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): finds what is under a pointer
// and delivers pointer, click and drag events to its handlers the way the engine's input module
// does. There is no device: the host or a test drives pointers with PointerDown/PointerMove/
// PointerUp (pointer 0 also moves Input's mouse), or the shortcuts Tap, Drag and Click.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get
            {
                // Unity's current is the first EventSystem that was enabled. This stub instead
                // searches the scene for one whenever none is held.
                if (s_Current == null) s_Current = FindObjectOfType<EventSystem>();
                return s_Current;
            }
            set { s_Current = value; }
        }

        public int pixelDragThreshold { get; set; } = 10;

        private readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();

        // Topmost first: UI graphics with raycastTarget under the point (higher canvas sortingOrder,
        // then later in the hierarchy, first), then Camera.main's physics hits, nearest first.
        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            // Unity gathers hits from each active raycaster component and sorts them by sorting
            // layer, order and depth. This stub has no raycasters and tests every raycast-target
            // Graphic and Camera.main's physics itself.
            Vector2 position = eventDataCurrentPosition.position;
            var canvases = FindObjectsOfType<Canvas>().ToList();
            var ui = new List<KeyValuePair<List<int>, RaycastResult>>();
            foreach (var graphic in FindObjectsOfType<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.rectTransform == null) continue;
                var canvas = Canvas.RootOf(graphic.transform);
                if (canvas == null || !canvas.isActiveAndEnabled) continue;
                Camera eventCamera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, position, eventCamera)) continue;
                if (!Accepts(graphic.transform, position, eventCamera)) continue;
                var key = new List<int> { canvas.sortingOrder, canvases.IndexOf(canvas) };
                key.AddRange(SiblingPath(graphic.transform));
                ui.Add(new KeyValuePair<List<int>, RaycastResult>(key, new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    screenPosition = position,
                    worldPosition = graphic.transform.position
                }));
            }
            ui.Sort((a, b) => ComparePaths(b.Key, a.Key));
            raycastResults.AddRange(ui.Select(p => p.Value));

            var camera = Camera.main;
            if (camera == null) return;
            Ray ray = camera.ScreenPointToRay(position);
            foreach (var hit in Physics.RaycastAll(ray, camera.farClipPlane, camera.cullingMask).OrderBy(h => h.distance))
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = hit.collider.gameObject,
                    distance = hit.distance,
                    screenPosition = position,
                    worldPosition = hit.point
                });
            }
        }

        // Raycast filters on the object and its parents must all accept the point, and no
        // CanvasGroup above may block raycasts.
        private static bool Accepts(Transform t, Vector2 position, Camera eventCamera)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var component in t.GetComponents<Component>())
                {
                    var group = component as CanvasGroup;
                    // Unity stops climbing at a CanvasGroup with ignoreParentGroups set. This stub
                    // checks every group up to the root.
                    if (group != null && group.enabled && !group.blocksRaycasts) return false;
                    var filter = component as ICanvasRaycastFilter;
                    var behaviour = component as Behaviour;
                    if (filter != null && (behaviour == null || behaviour.isActiveAndEnabled)
                        && !filter.IsRaycastLocationValid(position, eventCamera)) return false;
                }
            }
            return true;
        }

        private static List<int> SiblingPath(Transform t)
        {
            var path = new List<int>();
            for (; t != null && t.parent != null; t = t.parent)
            {
                int index = 0;
                while (index < t.parent.childCount && t.parent.GetChild(index) != t) index++;
                path.Insert(0, index);
            }
            return path;
        }

        // A parent comes before its children, and earlier siblings before later ones.
        private static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return a.Count.CompareTo(b.Count);
        }

        private RaycastResult Raycast(PointerEventData data)
        {
            var results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.Count > 0 ? results[0] : new RaycastResult();
        }

        public void PointerDown(Vector2 screenPosition, int pointerId = 0)
        {
            var data = new PointerEventData(this) { pointerId = pointerId, position = screenPosition };
            pointers[pointerId] = data;
            if (pointerId == 0) Input.SetMouse(screenPosition, true);
            RaycastResult hit = Raycast(data);
            data.pointerCurrentRaycast = hit;
            Press(data, hit.gameObject);
        }

        public void PointerMove(Vector2 screenPosition, int pointerId = 0)
        {
            PointerEventData data;
            // In Unity a mouse sends enter and exit even with no button held. Here a pointer
            // exists only between PointerDown and PointerUp, so a move without a press does
            // nothing.
            if (!pointers.TryGetValue(pointerId, out data)) return;
            if (pointerId == 0) Input.SetMouse(screenPosition, true);
            data.delta = screenPosition - data.position;
            data.position = screenPosition;
            data.pointerCurrentRaycast = Raycast(data);
            Hover(data, data.pointerCurrentRaycast.gameObject);
            if (data.pointerDrag == null) return;
            if (!data.dragging && (screenPosition - data.pressPosition).magnitude >= pixelDragThreshold)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (!data.dragging) return;
            // A press on something other than the dragged object is released without a click.
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        public void PointerUp(Vector2 screenPosition, int pointerId = 0)
        {
            PointerEventData data;
            if (!pointers.TryGetValue(pointerId, out data)) return;
            pointers.Remove(pointerId);
            if (pointerId == 0) Input.SetMouse(screenPosition, false);
            data.delta = screenPosition - data.position;
            data.position = screenPosition;
            data.pointerCurrentRaycast = Raycast(data);
            Release(data, data.pointerCurrentRaycast.gameObject);
        }

        // Press and release at one point; returns the object the pointer went down on, or null.
        public GameObject Tap(Vector2 screenPosition, int pointerId = 0)
        {
            PointerDown(screenPosition, pointerId);
            GameObject target = pointers[pointerId].pointerPressRaycast.gameObject;
            PointerUp(screenPosition, pointerId);
            return target;
        }

        // Press at from, move in steps to to, release there.
        public void Drag(Vector2 from, Vector2 to, int steps = 5, int pointerId = 0)
        {
            PointerDown(from, pointerId);
            for (int i = 1; i <= steps; i++) PointerMove(Vector2.Lerp(from, to, (float)i / steps), pointerId);
            PointerUp(to, pointerId);
        }

        // Down, up and click delivered to target (and up its parents) as if it were under the
        // pointer, whatever covers it.
        public void Click(GameObject target)
        {
            var data = new PointerEventData(this) { position = ScreenPointOf(target) };
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = data.position, worldPosition = target.transform.position };
            Press(data, target);
            Release(data, target);
        }

        private static Vector2 ScreenPointOf(GameObject target)
        {
            var rect = target.transform as RectTransform;
            if (rect != null)
            {
                var canvas = Canvas.RootOf(rect);
                Vector3 center = rect.TransformPoint(rect.rect.center);
                if (Canvas.ScreenSpaceRootOf(rect) != null) return new Vector2(center.x, center.y);
                if (canvas != null && canvas.worldCamera != null) return RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, center);
            }
            var camera = Camera.main;
            return camera == null ? Vector2.zero : RectTransformUtility.WorldToScreenPoint(camera, target.transform.position);
        }

        private void Press(PointerEventData data, GameObject target)
        {
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            Hover(data, target);
            GameObject press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            // Unity's input module also sends initializePotentialDrag to this handler on press.
            // This stub does not.
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
        }

        // Up goes to what was pressed; click too if the release is over the same click handler.
        // A finger that lifts leaves everything it was over.
        private void Release(PointerEventData data, GameObject target)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.eligibleForClick = false;
            data.dragging = false;
            data.pointerPress = null;
            data.pointerDrag = null;
            Hover(data, null);
        }

        // Exit goes to the objects (and parents) the pointer left, enter to those it came over.
        private static void Hover(PointerEventData data, GameObject target)
        {
            if (data.pointerEnter == target) return;
            List<GameObject> left = Chain(data.pointerEnter), entered = Chain(target);
            foreach (var go in left) if (!entered.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = target;
            foreach (var go in entered) if (!left.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }
    }
}
