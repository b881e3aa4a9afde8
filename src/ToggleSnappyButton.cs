/*
 * Extends SnappyButton with an on/off state. Each click flips the state, swaps which object groups
 * are active, and recolours the backing and label with the matching colour and message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToggleSnappyButton : SnappyButton {

	//Important Objects.
	public Image Backing                = null;
	public GameObject[] EnabledGameObjects           = null;
	public GameObject[] DisabledGameObjects          = null;
	public Text Label                   = null;

	//Colors
	public Color EnabledColor;
	public Color DisabledColor;

	//Messages
	private string enabledMessage        = null;
	private string disabledMessage       = null;

	/// <summary>
	/// Separate from the base class's enabled flag, which controls whether input is accepted.
	/// </summary>
	private bool _isEnabled = true;
	public bool IsEnabled{
		get{
			return _isEnabled;
		}
	}

	public void InitToggleMessage(string enabledMessage, string disabledMessage){
		this.enabledMessage = enabledMessage;
		this.disabledMessage = disabledMessage;
	}

	private string GetMessage(bool enabled){
		if(enabled){
			return enabledMessage;
		}
			return disabledMessage;
	}

	public void Toggle(bool enabled){
		if(EnabledGameObjects != null && EnabledGameObjects.Length > 0){
			for(int i = 0, len = EnabledGameObjects.Length; i < len; i++){
				EnabledGameObjects[i].SetActive(enabled);
			}
		}
		
		if(DisabledGameObjects != null && DisabledGameObjects.Length > 0){
			for(int i = 0, len = DisabledGameObjects.Length; i < len; i++){
				DisabledGameObjects[i].SetActive(!enabled);
			}
		}
		
		// Backing has no null check and must be assigned.
		Backing.color = GetColor(enabled);
		if(Label != null){
			Label.color = GetColor(enabled);
			// This is null unless InitToggleMessage has been called.
			Label.text = GetMessage(enabled);
		}
		_isEnabled = enabled;
	}

	public override void OnPointerClick(PointerEventData eventData){
		// The flip happens before the base checks, so it runs even while the button is disabled or
		// within its click delay. Click listeners already see the new IsEnabled.
		Toggle(! _isEnabled);
		base.OnPointerClick(eventData);
	}

	private Color GetColor(bool enabled){
		if(enabled){
			return EnabledColor;
		}
		return DisabledColor;
	}
}
