using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour
{
	public string[] availableLanguages
	{
		get; private set;
	}

	// translation database
	private Dictionary<string, Dictionary<string, string>> languageData = new Dictionary<string, Dictionary<string, string>>();

	private string currentLanguage;
	
	public string CurrentLanguage { get { return currentLanguage; } }

	public string localizationFileName = "Localization.csv";
	public static LocalizationManager instance;
	

	private void Awake()
	{
		// Only the first instance survives, and later duplicates destroy themselves before loading
		// data.
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;

		StartCoroutine(CSVUtility.ReadCSVRoutine(localizationFileName, InitializeLanguageData));
	}

	private void OnDestroy()
	{
		// This may be destroyed in other scenes due to multiple instances
		// created in the editor loader.
		if(instance != this)
		{
			return;
		}

		instance = null;
	}

	/// <summary>
	/// Row 0 is the header, with the key column followed by language names. Each later row is a key
	/// followed by one translation per language column.
	/// </summary>
	private void InitializeLanguageData(string[][] cells)
	{
		FillAvailableLanguages(cells[0]);
		CreateLanguageDictionaries();
		
		for(int i = 1; i < cells.Length; i ++)
		{
			AddStringToLanguageDictionaries(cells[i]);
		}
		
		SetLanguage(GetInitialLanguage());
	}
	
	private void FillAvailableLanguages(string[] languageRow)
	{
		// stores available languages from the first row of the localization data
		availableLanguages = new string[languageRow.Length - 1];
		
		for(int i = 0; i < availableLanguages.Length; i ++)
		{
			availableLanguages[i] = languageRow[i + 1];
		}
	}
	
	private void CreateLanguageDictionaries()
	{
		// create a dictionary for key-value of each language
		for(int i = 0; i < availableLanguages.Length; i ++)
		{
			languageData.Add(availableLanguages[i], new Dictionary<string, string>());
		}
	}

	private void AddStringToLanguageDictionaries(string[] stringRow)
	{
		// stores localization from raw string into languageData database
		for(int i = 1; i < stringRow.Length; i ++)
		{
			// A duplicate key throws from Dictionary.Add. Rows shorter than the header simply
			// leave those languages without the key.
			languageData[availableLanguages[i - 1]].Add(stringRow[0], stringRow[i]);
		}
	}
	
	private string GetInitialLanguage()
	{
		// get the initial language based on whether a PlayerPrefsn exists or what the system language is
		string initialLanguage = PlayerPrefs.GetString("Language");
		
		if(string.IsNullOrEmpty(initialLanguage))
		{
			switch(Application.systemLanguage)
			{
				case SystemLanguage.Japanese:	initialLanguage = "Japanese";	break;
				case SystemLanguage.Spanish:	initialLanguage = "Spanish";	break;
				case SystemLanguage.German:		initialLanguage = "German";		break;
				case SystemLanguage.French:		initialLanguage = "French";		break;
				default:						initialLanguage = "English";	break;
			}
		}
		
		return initialLanguage;
	}
	
	public void SetLanguage(string language)
	{
		// An unknown name is ignored and leaves the current language and saved preference
		// unchanged.
		if(!languageData.ContainsKey(language))
		{
			Debug.LogWarning("Language missing " + language);
			return;
		}
		
		currentLanguage = language;
		
		PlayerPrefs.SetString("Language", language);
		
		HZViewEventBus.Instance.OnLanguageSet.Publish();
	}
	
	public string GetLocalizedString(string id)
	{
		// Before loading finishes, the key itself is returned as the text.
		if(string.IsNullOrEmpty(currentLanguage))
		{
			// NOTE: We have to just return the value here if the language isn't set yet. 
			Debug.LogWarning("Language not yet set: " + id);
			return id;
		}

		if(!languageData[currentLanguage].ContainsKey(id))
		{
			Debug.LogWarning("Localized string  (" + id + ") is missing from language " + currentLanguage);
			return id;
		}
				
		return languageData[currentLanguage][id];	
	}
}
