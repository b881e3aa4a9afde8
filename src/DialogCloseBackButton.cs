/*
 * Closes the HudElement on this object when the device back button is pressed.
 */
using UnityEngine;

public class DialogCloseBackButton : MonoBehaviour
{
	void Update()
	{
		if (DeviceBackButton.Pressed)
		{
			var hudElement = GetComponent<HudElement>();
			if (hudElement != null)
			{
				hudElement.CloseDialog();
			}
		}
	}
}
