/*
 * A one-button prompt that shows a message's text, runs the message's callback on the first click,
 * then shrinks and fades its container.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PromptDialog : HanazukiDialog {

	public GameObject PromptContainer;
	public Text MessageText;
	private Action mOnDismissCallback;
	private bool hasClicked = false;

	public class Message {
		public string text;
		public Action callback;
	}

	public override void Show(System.Object messageObject)
	{	
		// Messages of any other type leave the previous text and callback in place.
		if (messageObject is Message) {
			Message message = messageObject as Message;

			MessageText.text = message.text;			
			mOnDismissCallback = message.callback;
		} 

		// Reset on every Show so that each showing accepts exactly one click.
		hasClicked = false;

		base.Show(messageObject);
	}

	public void OnButtonClick(){
		// Later clicks are ignored until the next Show, so the callback runs at most once per
		// showing.
		if (hasClicked) {
			return;
		}

		if (mOnDismissCallback != null) {
			mOnDismissCallback.Invoke ();
		}

		AnimationExtensions.AnimateScaleTo (PromptContainer.gameObject, new Vector3(0.3f, 0.3f, 1), 0.35f,
			EaseMode.In, EaseType.OverAndBack);
		AnimationExtensions.AnimateAlphaTo (PromptContainer.gameObject, 0f, 0.01f,
			EaseMode.In, EaseType.None, null, 0.35f);

		hasClicked = true;
	}
}
