/*
 * Base for HUD pieces that show or hide by HUD mode. Awake copies the serialized supported modes
 * into a set. HandleMode checks set membership, runs it through the virtual OnModeChange hook,
 * where subclasses can override the result or add side effects, and passes the answer to the
 * HideableElement with the HUD transition time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(HideableElement))]
public class HudElement : MonoBehaviour
{
	[SerializeField]
	private HeadsUpDisplay.Mode[] _supportedModes;

	protected HideableElement _hideable;
	protected HashSet<HeadsUpDisplay.Mode> _modeSet = new HashSet<HeadsUpDisplay.Mode>();

	protected virtual void Awake()
	{
		_hideable = GetComponent<HideableElement>();

		// If the array is not set, the set stays empty and the element is hidden in every mode
		// unless a subclass returns true.
		if (_supportedModes != null) {
			foreach (HeadsUpDisplay.Mode m in _supportedModes) {
				_modeSet.Add(m);
			}
		}
	}

	public void HandleMode(HeadsUpDisplay.Mode mode)
	{
		bool isSupportedMode = _modeSet.Contains(mode);
		_hideable.SetShowing(OnModeChange(mode, isSupportedMode), GameContext.Instance.Constants.HUDTransitionTime, null);
	}

	protected virtual bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
	{
		return showing;
	}

	public void SetMode(HeadsUpDisplay.Mode mode)
	{
	}

	public void CloseDialog()
	{
		DialogManager.GoBack();
	}

	public void NavigateToDialog(string dialogName)
	{
		DialogManager.PushDialog(dialogName, null);
	}

	public void ReplaceWithDialog(string dialogName)
	{
		DialogManager.ReplaceDialog(dialogName, null);
	}
}
