/*
 * Shows a cancel button that grows in when the panel selects a mood and shrinks away on unselect;
 * pressing it publishes that unselect itself. Every enable starts it fully shrunk.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoodCancelButton : MonoBehaviour
{
	public string targetPanelName = "None";

	public float scaleSpeed = 10f;

	Button button;
	Vector3 targetScale = Vector3.zero;

	void Awake ()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(OnCancel);
		button.interactable = false;
	}

	void UnsetMood ()
	{
		targetScale = Vector3.zero;
		button.interactable = false;
	}

	void SetMood (Mood mood)
	{
		targetScale = Vector3.one;
		button.interactable = true;
	}

	void Update ()
	{
		// MoveTowards moves each axis by at most scaleSpeed per second, so the default of 10 goes
		// from 0 to 1 in a tenth of a second.
		transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Time.deltaTime * scaleSpeed);
	}

	void OnEnable ()
	{
		HZViewEventBus.Instance.OnMoodPanelMoodSelected.Subscribe(SetMood);
		HZViewEventBus.Instance.OnMoodPanelMoodUnselected.Subscribe(UnsetMood);

		targetScale = Vector3.zero;
		transform.localScale = Vector3.zero;
	}

	void OnDisable ()
	{
		HZViewEventBus.Instance.OnMoodPanelMoodSelected.Unsubscribe(SetMood);
		HZViewEventBus.Instance.OnMoodPanelMoodUnselected.Unsubscribe(UnsetMood);
	}

	void OnCancel ()
	{
		HZViewEventBus.Instance.OnMoodPanelMoodUnselected.Publish();
	}
}
