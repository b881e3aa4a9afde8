/*
 * Makes the device back button act as a click on this object's DeselectOnClick, and hides this
 * element through HeadsUpDisplay when HZPureEventBus raises OnDontShowHUDElement.
 */
using UnityEngine;
using Selrivia.Input;

public class HUDBackbutton : MonoBehaviour 
{
	private HudElement _hudElement;

	public HUDBackbutton()
	{

	}

	void Start()
	{
		_hudElement = GetComponent<HudElement>();
		HZPureEventBus.Instance.OnDontShowHUDElement.Subscribe(DontShowButton);
	}

	void OnDestroy()
	{
		HZPureEventBus.Instance.OnDontShowHUDElement.Unsubscribe(DontShowButton);
	}

	private void DontShowButton()
	{
		HeadsUpDisplay.Instance.DontShowActiveElement(_hudElement);
	}

	public void Update() 
	{
        if (DeviceBackButton.Pressed) 
        {
			var component = GetComponent<DeselectOnClick>();
            if (component != null) 
            {
				// Passes null event data, so the handler must not rely on it.
				component.OnPointerClick(null);
			}
        }
    }

}
