using UnityEngine;

public class DeviceBackButton
{
	// Return true if the escape key is pressed and no dialog is transitioning
    public static bool Pressed
    {
        // Escape also reports Android's back button. The press is ignored while a dialog
        // transition is running, because dialog changes would throw then.
        get { return !DialogManager.Transitioning && Input.GetKeyDown(KeyCode.Escape); }
    }
}
