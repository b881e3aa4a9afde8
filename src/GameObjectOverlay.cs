/*
 * Keeps a UI element over a world target and fades it in or out. Each frame, SetPosition maps the
 * target from the game camera's viewport into the UI camera's world space. HandleCanvasGroup then
 * decides visibility from the target's facing and the camera zoom, and eases the CanvasGroup
 * alpha. Input is enabled only once the element is fully shown.
 */
using UnityEngine;

public class GameObjectOverlay : MonoBehaviour {
    [System.NonSerialized] public GameObject target;
    public Camera uiCamera;
    public Camera gameCamera;

    /// <summary>
    /// If the dot product of the target's up vector and the camera's backward vector is greater than this value,
    /// and the camera is zoomed in, then this overlay will be visible.
    /// </summary>
    public float fadeThreshold = 0.25f;
    public float fadeSpeed = 3.0f;

    public bool IsVisible { get; private set; }

	/// <summary>
	/// Holds the last value passed to SetInteractable; it is applied only when the group was
	/// interactable at Awake.
	/// </summary>
	private bool currentlyInteractable = true;
	private CanvasGroup canvasGroup;
	private bool initiallyInteractable;

    void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();

        if (canvasGroup != null) {
            canvasGroup.alpha = 0;
			
			// Remembers whether the group started interactable, then switches input off because it
			// starts invisible.
			initiallyInteractable = (canvasGroup.blocksRaycasts && canvasGroup.interactable);

			if (initiallyInteractable) {
				canvasGroup.blocksRaycasts = false;
				canvasGroup.interactable = false;
			}
        }
    }

    void Update() {
        SetPosition();
        HandleCanvasGroup();
    }

    public void SetPosition() {
        if (!target) {
            return;
        }

        var position = gameCamera.WorldToViewportPoint(target.transform.position);
        var worldPosition = uiCamera.ViewportToWorldPoint(position);
        worldPosition.z = 1.0f;
        transform.position = worldPosition;
    }

    void HandleCanvasGroup() {
        if (canvasGroup == null) {
            // Without a CanvasGroup the overlay always counts as visible and is never faded.
            IsVisible = true;
            return;
        }

        IsVisible = false;
        if (target != null) {
            // only show when the target's Y looks toward the camera
			 float dot = Vector3.Dot(target.transform.up, -gameCamera.transform.forward);
            // For example, a target tilted 60° from facing the camera gives a dot of 0.5 and
            // shows; at 80° the dot is about 0.17 and it hides.
            IsVisible = dot > fadeThreshold && CameraDollyView.Instance.CameraZoom == CameraZoomType.DEFAULT_ZOOMEDIN;
        }

        var alpha = IsVisible ? 1 : 0;
        if (canvasGroup.alpha != alpha) {
            // At fadeSpeed 3, a full fade takes about a third of a second.
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, alpha, fadeSpeed * Time.deltaTime);
			
			if (initiallyInteractable)
			{
				// Input comes back only on the frame the alpha reaches 1; while fading or hidden
				// it stays off.
				if (IsVisible && (canvasGroup.alpha == alpha))
				{
					canvasGroup.blocksRaycasts = currentlyInteractable;
					canvasGroup.interactable = currentlyInteractable;
				}
				else
				{
					canvasGroup.blocksRaycasts = false;
					canvasGroup.interactable = false;
				}
			}
        }
    }

    public void SetInteractable(bool interactable) {
		currentlyInteractable = interactable;
		// Needs a CanvasGroup; input turns on only if the group started interactable.
		canvasGroup.blocksRaycasts = (currentlyInteractable && initiallyInteractable);
        canvasGroup.interactable = (currentlyInteractable && initiallyInteractable);
    }
}
