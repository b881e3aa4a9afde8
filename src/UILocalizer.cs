/*
 * Shows the translation for key from LocalizationManager in this object's Text. It updates in
 * Start and again on each OnLanguageSet event, subscribed in Awake and released in OnDestroy.
 */
using UnityEngine;

public class UILocalizer : MonoBehaviour
{
	public bool required = true;
	public bool hideIfEmpty = false;
	public Font alternateFont = null;
	public bool capitalizeText;
	public string key = string.Empty;
	
	private void Awake()
	{
		HZViewEventBus.Instance.OnLanguageSet.Subscribe(UpdateLocalization);
	}
	
	private void Start()
	{		
		UpdateLocalization();
	}

	private void OnDestroy()
	{
		HZViewEventBus.Instance.OnLanguageSet.Unsubscribe(UpdateLocalization);
	}

	public void UpdateLocalization()
	{
		string localizedString = LocalizationManager.instance.GetLocalizedString(key);
		
		// GetLocalizedString returns the key itself when no language is set or the key is missing,
		// so a match means no translation. A required localizer then keeps its current text; an
		// optional one shows the key or empty text and, with hideIfEmpty, disables its graphics.
		if(localizedString == key || string.IsNullOrEmpty(localizedString))
		{
			if(required)
			{
				return;
			}
			
			if(hideIfEmpty)
			{
				var childComponents = GetComponentsInChildren<UnityEngine.UI.Graphic>(true);
                    
				foreach(var child in childComponents)
				{
					child.enabled = false;
				}
			}
		}
		else
		{
			if(hideIfEmpty)
			{
				var childComponents = GetComponentsInChildren<UnityEngine.UI.Graphic>(true);
                    
				foreach(var child in childComponents)
				{
					child.enabled = true;
				}
			
			}
		}
		
		var uiText = GetComponent<UnityEngine.UI.Text>();

		if(uiText != null)
		{		
			uiText.text = localizedString;
			
			if(alternateFont != null)
			{
				changeFont();
			}
			
			if(capitalizeText)
			{
				// Upper-casing runs last, so it applies to the newly set text whichever font is
				// used.
				uiText.text = uiText.text.ToUpper();
			}
		}
	}
	public void changeFont(){
		UnityEngine.UI.Text uiText = GetComponent<UnityEngine.UI.Text>();
		uiText.font = alternateFont;
	}
}
