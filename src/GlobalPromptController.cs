/*
 * Shows a one-button global prompt. The prompt event sets the message, clears the HUD mode and
 * opens the panel. The button closes the panel and then runs the stored callback, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;


public class GlobalPromptController : ViewBehaviour {

	public Text MessageText;

	private string treasureID;

	private System.Action mOnDismissCallback;

	protected override void Init() {
		_eventBus.OnGlobalPrompt.Subscribe(OnGlobalPrompt);
	}

	private void OnGlobalPrompt(string message, System.Action callback)
	{
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.None);
		MessageText.text = message;
		// Replaces any earlier pending callback.
		mOnDismissCallback = callback;
		_viewBus.OnChangePanel.PublishIfValid("GlobalPrompt", true);
		SFXManager.Instance.Play("Prompt", "UI");
	}

	public void OnButtonClick()
	{
		GetComponent<Panel>().Deactivate();

		if (mOnDismissCallback != null) 
		{
			mOnDismissCallback.Invoke();
		}
	}

}
