/*
 * Builds and shows a numbered list of Bluetooth troubleshooting tips, then slides the headline and
 * panel into view once the list has a measured size. Show creates one content item per tip and
 * parks the headline and panel far below the screen. From then on, Update calls PositionContent
 * every frame until the items report a height. That call stacks the items, sizes the container and
 * panel, and works out where the headline and panel should stop. The opening animation runs once,
 * after DelayedShow has set _show and the content has been positioned.
 */
using System.Collections.Generic;
using UnityEngine;

public class BluetoothHelpDialog : HanazukiDialog
{
	///////////////////////////////////////////////
	// Serialized Fields, Wiring and Constants
	///////////////////////////////////////////////
	
	// Wiring
	public RectTransform ContentContainer;
	public RectTransform PanelRectTransform;
	public GameObject BackButton;
	public GameObject BluetoothHelpContentPrefab;

	public RectTransform HeadlineRectTransform;

	// constants
	const float CONTENT_BUFFER = 80;


	///////////////////////////////////////////////
	// Members
	///////////////////////////////////////////////
	List<string> helpList;
	/// <summary>
	/// Holds the spawned items in tip order, so PositionContent can stack them top to bottom.
	/// </summary>
	List<BluetoothHelpContent> helpContentList;

	bool _show;
	bool _hasOpened;
	/// <summary>
	/// Stays false while the first item's Height is still 0, which makes Update try PositionContent
	/// again on the next frame.
	/// </summary>
	bool hasPositionedContent;
	float targetHeadlineY;
	float targetPanelY;


	public override void Show(object message)
	{
		// Set texts
		helpList = new List<string>();
		helpList.Add("Make sure that your bracelet is powered on and close to your device.");
		helpList.Add("Make sure that the isn’t another active bracelet within 50 feet of your device.");
		helpList.Add("Try disabling other devices trying to connect to your device via Bluetooth.");
		helpList.Add("Check you are running the newest version of the Hanzuki Full of Treasures app.");
		helpList.Add("Try turning the Bluetooth on your device off and on again.");
		helpList.Add("Try turning your bracelet off and on again.");
		helpList.Add("Check that your device is supported, You can view a list of supported devices on the app store.");
		helpList.Add("Try charging the bracelet.");
		helpList.Add("Try contacting our consumer care team.");

		helpContentList = new List<BluetoothHelpContent>();
		for (int i = 0; i < helpList.Count; i++)
		{
			var content = Instantiate(BluetoothHelpContentPrefab);
			content.transform.SetParent(ContentContainer);
			content.transform.localScale = new Vector3(1,1,1);
			content.transform.localPosition = new Vector3(0,0,0);

			var bscript = content.GetComponent<BluetoothHelpContent>();
			// The number passed to each item is 1-based, so the first tip is numbered 1.
			bscript.Init(helpList[i], i+1);

			helpContentList.Add(bscript);
		}

		// Both elements start 2000 units below their place, and the back button stays hidden until
		// Update starts the opening animation.
		PanelRectTransform.anchoredPosition = new Vector2(0, -2000);
		HeadlineRectTransform.anchoredPosition = new Vector2(0, -2000);
		BackButton.SetActive(false);

base.Show(message);
	}


	protected override void DelayedShow()
	{
		_show = true;
		_hasOpened = false;
	}

	public void Update()
	{
		// Wait for height to be calculated
		if (!hasPositionedContent && helpContentList != null)
		{
			PositionContent();
		}
		
		if (_show && hasPositionedContent && !_hasOpened)
		{
			BackButton.SetActive(true);

			// The headline and panel get the same animation apart from their targets and the last
			// argument, which is 0.1 for the headline and 0.2 for the panel.
			HeadlineRectTransform.gameObject.AnimateUIPositionTo(new Vector2(0, -targetHeadlineY), 0.75f, EaseMode.Out, EaseType.Exponential, new Vector2(0, -targetHeadlineY-1000), 0.1f);
			HeadlineRectTransform.gameObject.AnimateAlphaTo(1f, 0.01f, EaseMode.Out, EaseType.Exponential, 0, 0.1f);
			
			PanelRectTransform.gameObject.AnimateUIPositionTo(new Vector2(0, -targetPanelY), 0.75f, EaseMode.Out, EaseType.Exponential, new Vector2(0, -targetPanelY - 1000), 0.2f);
			PanelRectTransform.gameObject.AnimateAlphaTo(1f, 0.01f, EaseMode.Out, EaseType.Exponential, 0, 0.2f);

			_hasOpened = true;
		}

	}

	void PositionContent()
	{
		// The first item's height stands for all of them: until it is non-zero, nothing is laid
		// out.
		if (helpContentList[0].Height == 0)
		{
		    return;
		}

		float offset = 0;
		var countDown = 30f;
		for(int i=0; i<helpContentList.Count; i++)
		{
			helpContentList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -offset);
			// Each item sits 30 units below the bottom of the one above it. For example, three
			// items of height 100 are placed at 0, -130 and -260, and offset ends at 390.
			offset += helpContentList[i].Height + countDown;
		}
		// The gap after the last item is removed, so the example total is 360.
		offset = offset - countDown;

		ContentContainer.sizeDelta = new Vector2(ContentContainer.sizeDelta.x, offset);
		ContentContainer.anchoredPosition = new Vector2(0, -CONTENT_BUFFER);

		// Set background height
		PanelRectTransform.sizeDelta = new Vector2(PanelRectTransform.sizeDelta.x, ContentContainer.sizeDelta.y+(180-20));

		// Content Transition Calculations
		var panelPosition = 185+PanelRectTransform.sizeDelta.y;
		var height = GetComponent<RectTransform>().rect.height;
		// The headline target centres the block on this dialog's height. For example, a 360-high
		// container gives a panel height of 520 and panelPosition 705, and on a 1105-high rect
		// targetHeadlineY is 200 and targetPanelY is 385.
		targetHeadlineY = (height-panelPosition)/2;
		targetPanelY = targetHeadlineY + 185;

		hasPositionedContent = true;
	}
}
