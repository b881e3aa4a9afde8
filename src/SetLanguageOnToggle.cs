using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One language button: a toggle in the language group that switches the game to its language
/// when turned on. The current language starts on.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class SetLanguageOnToggle : MonoBehaviour
{
	[SerializeField]
	private Text _label;

	private string _language;
	private Toggle _toggle;

	public void Initialize(ToggleGroup group, string language)
	{
		_language = language;
		_label.text = language;

		_toggle = GetComponent<Toggle>();
		_toggle.group = group;
		_toggle.isOn = LocalizationManager.instance.CurrentLanguage == language;
		_toggle.onValueChanged.AddListener(OnToggle);
	}

	void OnToggle(bool isOn)
	{
		if (isOn)
		{
			LocalizationManager.instance.SetLanguage(_language);
		}
	}
}
