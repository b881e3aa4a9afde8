/*
 * Turns pointer input on a UI element into named events. While the pointer is held, it tracks
 * per-frame pointer movement and dispatches "drag". On release it checks for a click, a fast swipe
 * or a tap near a screen edge. The last movement becomes a throw speed, which decays by Friction
 * on each frame while not dragging. Listeners read the movement and throw values through the
 * properties after each event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollPane : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    private float dragDistance;
    private float dragTime;
    private bool isDragging;
    private EventDispatcher _dispatch;
    private Vector2 lastPointerPosition;
    private Vector2 pointerPositionChange;
    public float Friction = 0.95f;
    private Vector2 throwSpeed;
    private bool wasDragged;

    public ScrollPane() {
    }

    public EventDispatcher Dispatch
    {
		get
		{
		    // Created on first access, so listeners can subscribe before any input arrives.
		    if (_dispatch == null)
		    {
		        _dispatch = new EventDispatcher();
		    }
		    return _dispatch;
		}
    }

    public void Update()
    {
        if (isDragging)
        {
            Vector2 currentPointerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // The delta is last minus current, so moving the pointer left gives a positive x.
            pointerPositionChange = new Vector2(lastPointerPosition.x - currentPointerPosition.x, lastPointerPosition.y - currentPointerPosition.y);

            // keep track of total drag distance and amount of time so we can do swipe gesture detection
            dragDistance += pointerPositionChange.x;
            dragTime += Time.deltaTime;

            lastPointerPosition = currentPointerPosition;

            Dispatch.DispatchEvent("drag");
        }
        else
        {
            throwSpeed.x *= Friction;
            // Decays on each frame, not by time. At 0.95, the speed drops to about 0.6 of its
            // value after 10 frames.
            throwSpeed.y *= Friction;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        wasDragged = false;
        isDragging = true;

        lastPointerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        Dispatch.DispatchEvent("pointerDown");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A press with no OnDrag callback counts as a click.
        if (!wasDragged) {
            WasClicked(eventData);
        }

        // A swipe needs under 0.15 s of drag and a horizontal distance between 50 and 500. A
        // positive distance means the pointer moved left, which raises swipeLeft.
        if (dragTime < 0.15f && Mathf.Abs(dragDistance) > 50 && Mathf.Abs(dragDistance) < 500)
        {
            if (dragDistance > 0)
            {
                Dispatch.DispatchEvent("swipeLeft");
            }
            else {
                Dispatch.DispatchEvent("swipeRight");
            }
        }


        dragTime = 0;
        dragDistance = 0;

        isDragging = false;

        Vector2 currentPointerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        pointerPositionChange = new Vector2(lastPointerPosition.x - currentPointerPosition.x, lastPointerPosition.y - currentPointerPosition.y);

        // The final frame's movement becomes the throw speed. The reported change is then zeroed
        // before the last drag event, so listeners see no extra movement.
        throwSpeed = pointerPositionChange;

        pointerPositionChange =  new Vector2(0, 0);
        Dispatch.DispatchEvent("drag");
        Dispatch.DispatchEvent("pointerUp");
    }

    public void OnDrag(PointerEventData eventData)
    {
        wasDragged = true;
    }

    public void WasClicked(PointerEventData eventData) {
        // Only the outer 20% on each side reacts. Left-side taps raise swipeRight and right-side
        // taps raise swipeLeft.
        float upperBound = Screen.width * 0.2f;
        float leftBound = Screen.width * 0.8f;
        if (eventData.position.x < upperBound) {
            SFXManager.Instance.Play("Button", "UI", 0f, null, true);
            Dispatch.DispatchEvent("swipeRight");
        }
        if (eventData.position.x > leftBound) {
            SFXManager.Instance.Play("Button", "UI", 0f, null, true);
            Dispatch.DispatchEvent("swipeLeft");
        }
    }

    public float PointerChangeX
    {
        get {
            return pointerPositionChange.x;
        }
    }

    public float PointerChangeY
    {
        get { 
            return pointerPositionChange.y;
        }
    }

    public float ThrowSpeedX
    {
        get { 
            return throwSpeed.x;
        }    
    }

    public float ThrowSpeedY
    {
        get {
            return throwSpeed.y;
        }    
    }
}
