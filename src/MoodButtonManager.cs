/*
 * Lays out a ring of mood buttons from the inspector config and turns pointer presses, drags and
 * releases over that ring into mood highlight, selection and unselection events on the view bus.
 * Pointer handlers look up the raycast hit in the dictionary filled at spawn time, move the
 * indicator to the pointer, and call Hover or Click on the matching button handler. lastButton and
 * validButton carry state between press, drag and release, so a hover fires only when the pointer
 * reaches a different object and an unselect fires once when it leaves the ring.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MoodButtonManager : ViewBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	//This is where we can change the order of the mood buttons
	public MoodButtonConfig[] moodButtonConfig;

	public GameObject buttonPrefab;

	public RectTransform indicator;

	public float distanceFromCenter = 500f;

	/// <summary>
	/// Keys are the spawned button objects, so a raycast hit on anything else, including a child of
	/// a button, is ignored.
	/// </summary>
	Dictionary<GameObject, MoodButtonHandler> moodButtonDictionary = new Dictionary<GameObject, MoodButtonHandler>();
	Mood? selectedMood;
	/// <summary>
	/// Object under the pointer at the last press or drag, used to fire Hover only when the pointer
	/// moves onto a different object.
	/// </summary>
	GameObject lastButton;
	/// <summary>
	/// True while the pointer is over a button, so that leaving the ring publishes a single
	/// unselect.
	/// </summary>
	bool validButton;

	protected override void Init()
	{

	}

	// Use this for initialization
	void Start ()
	{
		SpawnMoodButtonsInCircle();

		_viewBus.OnMoodPanelMoodButtonDown.Subscribe(HandleMoodButtonHighlighted);
		_viewBus.OnMoodPanelMoodButtonClicked.Subscribe(HandleMoodButtonClicked);
		_viewBus.OnTreasureAttached.Subscribe(HandleTreasureAttached);
	}

	/// <summary>
	/// Each time the panel is shown, it starts with no selection and a hidden indicator.
	/// </summary>
	void OnEnable()
	{
		indicator.gameObject.SetActive(false);
		_viewBus.OnMoodPanelMoodUnselected.Publish();
		selectedMood = null;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		GameObject pressedButton = eventData.pointerPressRaycast.gameObject;
		MoodButtonHandler moodHandler;

		if(pressedButton != null && moodButtonDictionary.TryGetValue(pressedButton, out moodHandler))
		{
			PositionPointer(eventData.position);

			// Holding or re-pressing the same button does not repeat its hover.
			if(eventData.pointerPressRaycast.gameObject != lastButton)
			{
				moodHandler.Hover();				
			}

			validButton = true;
		}

		lastButton = eventData.pointerPressRaycast.gameObject;

		// The indicator is shown on any press, even one outside the buttons.
		if(!indicator.gameObject.activeSelf)
		{
			indicator.gameObject.SetActive(true);
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		GameObject clickedButton = eventData.pointerCurrentRaycast.gameObject;
		RaycastResult raycast = eventData.pointerCurrentRaycast;
		MoodButtonHandler moodHandler;

		// The click goes to whatever is under the pointer at release, so pressing one button and
		// releasing over another clicks the second.
		if(raycast.gameObject != null && moodButtonDictionary.TryGetValue(clickedButton, out moodHandler))
		{
			moodHandler.Click();
		}

		lastButton = null;
		validButton = false;
	}

	public void OnDrag (PointerEventData eventData)
	{
		GameObject hoveredButton = eventData.pointerCurrentRaycast.gameObject;
		MoodButtonHandler moodHandler;
		
		if(hoveredButton != null && moodButtonDictionary.TryGetValue(hoveredButton, out moodHandler))
		{
			PositionPointer(eventData.position);
			
			if(eventData.pointerCurrentRaycast.gameObject != lastButton)
			{
				moodHandler.Hover();
			}

			validButton = true;
		}
		else if(validButton)
		{
			// Dragging off the ring unselects once, and validButton stays false until the pointer
			// returns to a button.
			_viewBus.OnMoodPanelMoodUnselected.Publish();
			validButton = false;
		}
		
		lastButton = eventData.pointerCurrentRaycast.gameObject;
	}

	void HandleMoodButtonClicked (Mood mood)
	{
		selectedMood = mood;
		_viewBus.OnMoodPanelMoodSelected.Publish(mood);
	}

	void HandleTreasureAttached (BraceletManager.LED led, Mood mood)
	{
		// A treasure attachment only counts as a selection while this panel is visible.
		if(gameObject.activeInHierarchy)
		{
			selectedMood = mood;
			_viewBus.OnMoodPanelMoodSelected.Publish(mood);
		}
	}

	void HandleMoodButtonHighlighted (Mood mood)
	{
		// A new highlight cancels any committed selection before the highlight is announced.
		if(selectedMood != null)
		{
			selectedMood = null;
			_viewBus.OnMoodPanelMoodUnselected.Publish();
		}

		_viewBus.OnMoodPanelMoodHighlighted.Publish(mood);
	}

	void SpawnMoodButtonsInCircle ()
	{
		// This is integer division, so 8 entries give steps of 45 degrees; an empty array throws
		// here.
		float angle = 360/moodButtonConfig.Length;

		foreach (MoodButtonConfig config in moodButtonConfig) 
		{
			// Example with 4 entries: order 1 gives a factor of 0.25, so x = 500 and y = 0 at the
			// default distance, while order 0 sits straight above the centre.
			float factor = (float)config.order / (float)moodButtonConfig.Length;
			float x = Mathf.Sin(factor * Mathf.PI * 2) * distanceFromCenter;
			float y = Mathf.Cos(factor * Mathf.PI * 2) * distanceFromCenter;

			MoodButtonHandler button = Instantiate(buttonPrefab).GetComponent<MoodButtonHandler>();
			button.transform.SetParent(transform, false);
			button.transform.localPosition = new Vector2(x, y);
			// Rotates each button about z by its slot angle, so order 1 of 4 turns 90 degrees.
			button.transform.localEulerAngles = Vector3.forward * config.order * angle;
			// Moving the button to the top of the child list makes it render beneath the siblings
			// that come after it.
			button.transform.SetAsFirstSibling();

			button.SetMoodAndColor(config.mood);

			moodButtonDictionary.Add(button.gameObject, button);
		}
	}

	void PositionPointer (Vector2 pointerPosition)
	{
		//Translate the mouse to Canvas coordinates
		Vector2 canvasCoordinates;
		// Converts the screen point into the main canvas's local space using its camera, then into
		// world space, so the indicator can be placed whatever its own parent is.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(UICanvasView.MainCanvas.transform as RectTransform, pointerPosition, UICanvasView.MainCanvas.worldCamera, out canvasCoordinates);

		Vector3 worldCoordinates = UICanvasView.MainCanvas.transform.TransformPoint(canvasCoordinates);
		
		indicator.position = worldCoordinates;
		indicator.position = worldCoordinates;
	}
}

[System.Serializable]
public class MoodButtonConfig 
{
	public Mood mood;
	public int order;
}
