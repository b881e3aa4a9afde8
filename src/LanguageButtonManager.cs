/*
 * Fills its ToggleGroup with one language toggle per entry of
 * LocalizationManager.availableLanguages.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.ToggleGroup))]
public class LanguageButtonManager : MonoBehaviour
{
	public SetLanguageOnToggle languageButtonPrefab;
	private UnityEngine.UI.ToggleGroup toggleGroup;
	
	private void Awake()
	{
		toggleGroup = GetComponent<UnityEngine.UI.ToggleGroup>();
	}

	private void Start()
	{
		// The toggles follow the language columns' order. Start needs availableLanguages to be
		// filled already.
		for(int i = 0; i < LocalizationManager.instance.availableLanguages.Length; i ++)
		{
			SetLanguageOnToggle setLanguageCommand = (Instantiate(languageButtonPrefab.gameObject) as GameObject).GetComponent<SetLanguageOnToggle>();
			// Passing false keeps the prefab's local layout values instead of its world position.
			setLanguageCommand.transform.SetParent(transform, false);
			setLanguageCommand.Initialize(toggleGroup, LocalizationManager.instance.availableLanguages[i]);
		}
	}
}
