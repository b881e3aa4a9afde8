/*
 * Lazily created singleton that loads the localization CSV through DataParser, picks the active
 * language from the system language, and sends copy to registered ParserItems. SetLanguage
 * rebuilds the parser, resolves the language key, loads the data and refreshes every item. AddItem
 * sets an item's text when it registers, and UpdateTexts refreshes them all. GetCopy handles
 * single lookups for TextTranslator.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// Instructions:
// 1. attach parserItem.cs to any game object in the scene
// 2. fill out the key field
public class Translator
{
    /// <summary>
    /// Resources path passed to DataParser, which loads it as a TextAsset. A change takes effect at
    /// the next SetLanguage.
    /// </summary>
    public string mCSVFile = "Localization/GameCopy";

    List<ParserItem> mItems;

    DataParser mParser;

    SystemLanguage mLanguage;
    Dictionary<string, SystemLanguage> mSupportedLanguages;

    static Translator _instance = null;

    public static Translator Instance
    {
        get {
            // The first access creates the instance and applies the system language, so the first
            // Language, GetCopy or AddItem call also loads the CSV.
            if(_instance == null)
            {
                _instance = new Translator();
                _instance.SetLanguage(Application.systemLanguage);
            }
            return _instance; 
        }
    }
    
    /// <summary>
    /// Rebuilds the parser and keeps the item list, so ParserItems registered earlier are
    /// refreshed by the UpdateTexts call below.
    /// </summary>
    public void SetLanguage(SystemLanguage language)
    {
        mParser = new DataParser(mCSVFile);
        if (mItems == null)
            mItems = new List<ParserItem>();

        InitSupportedLanguages();

        // An unsupported system language, for example Japanese, falls back to English.
        if (IsLanguageSupported(language.ToString()))
        {
            mLanguage = language;
        }
        else
        {
            //english is the default lang
            mLanguage = SystemLanguage.English;
        }

        if (mLanguage == SystemLanguage.Spanish)
        {
            // A base UTC offset below -1 hour, for example -5, selects LatinAmericanSpanish, while
            // -1 or above, such as +1, selects EuropeanSpanish. These strings must match values in
            // the CSV's Language row.
            if(TimeZoneInfo.Local.BaseUtcOffset.TotalHours < -1)
            {
                mParser.Language = "LatinAmericanSpanish";
            } else { 

                mParser.Language = "EuropeanSpanish";
            }
        }
        else
        {
            // Other languages use the enum name, for example "French", as the key into the CSV's
            // Language row.
            mParser.Language = mLanguage.ToString();
        }

        LoadCSVData();
        UpdateTexts();
    }

    public string Language
    {
        get { return mParser.Language; }
    }

    void InitSupportedLanguages()
    {
        mSupportedLanguages = new Dictionary<string, SystemLanguage>();
        mSupportedLanguages.Add(SystemLanguage.English.ToString(), SystemLanguage.English);
        mSupportedLanguages.Add(SystemLanguage.French.ToString(), SystemLanguage.French);
        mSupportedLanguages.Add(SystemLanguage.Spanish.ToString(), SystemLanguage.Spanish);
        mSupportedLanguages.Add(SystemLanguage.German.ToString(), SystemLanguage.German);
        mSupportedLanguages.Add(SystemLanguage.Russian.ToString(), SystemLanguage.Russian);
        mSupportedLanguages.Add(SystemLanguage.Italian.ToString(), SystemLanguage.Italian);
        mSupportedLanguages.Add(SystemLanguage.ChineseTraditional.ToString(), SystemLanguage.ChineseTraditional);
        mSupportedLanguages.Add(SystemLanguage.Korean.ToString(), SystemLanguage.Korean);
        mSupportedLanguages.Add(SystemLanguage.Portuguese.ToString(), SystemLanguage.Portuguese);
    }

    bool IsLanguageSupported(string key)
    {
        if (mSupportedLanguages.ContainsKey(key))
            return true;
        else
            return false;
    }

    public string GetCopy(string key)
    {
        if (mParser == null) {
            return "*KEY NOT FOUND*";
        }

        return mParser.TokenFromKey(key);
    }
	
	public void UpdateTexts()
	{
		if (mItems != null)
        {
			for(int i = 0; i < mItems.Count; i++)
            {
                mItems[i].SetText(mParser.TokenFromKey(mItems[i].mKey));
            }
		}
    }

    public void AddItem(ParserItem item)
    {
        // A duplicate is not added twice, but its text is still set again on every call.
        if (!mItems.Contains(item))
            mItems.Add(item);

        item.SetText(mParser.TokenFromKey(item.mKey));
    }

    public void RemoveItem(ParserItem item)
    {
        if (mItems.Contains(item))
                mItems.Remove(item);
    }

    public void LoadCSVData()
    {
        // CSV Setup
        if (!mParser.LoadCSV())
            Debug.LogError("Parser failed CVS");
    }
}
