using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the "green check + purple bracelet" UI that appears on the UI Pod Terminal,
/// letting players know whether they have placed their wristband on the UI Pod or not.
/// </summary>
public class RalratecHuntMoodUI : MonoBehaviour {

	/// <summary>
	/// Image that backs the vertical stack element of UI.
	/// </summary>
	public Image Backing;
	/// <summary>
	/// Image that has the green check sprite on it. This stack element is only present when the bracelet is on the UI Pod.
	/// </summary>
	public Image CheckIcon;
	/// <summary>
	/// Image that has the purple bracelet sprite on it.
	/// </summary>
	public Image BraceletIcon;
	/// <summary>
	/// Color set for <see cref="BraceletIcon"/> when the bracelet is on the UI Pod.
	/// </summary>
	public Color ConnectedColor;
	/// <summary>
	/// Color set for <see cref="Backing"/> when the bracelet is NOT on the UI Pod.
	/// </summary>
	public Color DisconnectedBackingColor;
	/// <summary>
	/// Color set for <see cref="BraceletIcon"/> when the bracelet is NOT on the UI Pod.
	/// </summary>
	public Color DisconnectedIconColor;

	/// <summary>
	/// Whether the bracelet is currently on the UI Pod.
	/// </summary>
	bool isBraceletConnected;
	/// <summary>
	/// Whether <see cref="SetBraceletConnected(bool)"/> has already executed at least once.
	/// </summary>
	bool hasSetUI;

	public void Open() {
		gameObject.SetActive(true);
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs only while the panel is active, so a state change made while closed is applied on the
	/// first frame after Open.
	/// </summary>
	public void Update() {
		// This was easier and less buggy than trying to proc this based on a NetworkScene or OnDestroy method.
		if (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected) {
			SetBraceletConnected(true);
		} else {
			SetBraceletConnected(false);
		}
	}

	/// <summary>
	/// Updates this UI to show that the bracelet is, or isn't, connected to the UI Pod.
	/// </summary>
	/// <param name="isConnected">
	/// Pass "true" to show that the bracelet *IS* connected.
	/// <para>
	/// Pass "false" to show that the bracelet *IS NOT* connected.
	/// </para>
	/// </param>
	private void SetBraceletConnected(bool isConnected) {
		// This if statement prevents it from constantly resetting the UI values.
		if (hasSetUI && isBraceletConnected == isConnected) {
			// Without hasSetUI, a first call with false would match the default false and return,
			// leaving the inspector colours unapplied.
			return;
		}

		isBraceletConnected = isConnected;
		hasSetUI = true;

		// Toggle enabled off/on to cause it to recalculate the stack layout properly.
		gameObject.SetActive(false);
		// Only Update calls this, and Update only runs on active objects, so this toggle never
		// reopens a closed panel.
		gameObject.SetActive(true);

		if (isBraceletConnected) {
			// The connected backing is always plain white rather than a serialized colour.
			Backing.color = Color.white;
			BraceletIcon.color = ConnectedColor;
			// Showing or hiding the check changes the stack's contents, which is why the layout is
			// rebuilt above.
			CheckIcon.gameObject.SetActive(true);
		} else {
			Backing.color = DisconnectedBackingColor;
			BraceletIcon.color = DisconnectedIconColor;
			CheckIcon.gameObject.SetActive(false);
		}
	}
}
