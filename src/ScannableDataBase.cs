/*
 * Loads scannable assets from Resources and indexes them by scan code, category, mood, rarity,
 * outfit id and model name. The constructor only creates empty dictionaries, so Init must run
 * before any getter, because ReadData fills every index. Each loader pulls one asset type from its
 * own folder under the base path. It adds each item to the shared code and category indexes and to
 * its type-specific ones. Getters that use the dictionary indexer throw on an unknown key, while
 * TryGetScannableFromCode, GetScannablePlushiesFromMood and GetScannableModelFromModelName report
 * a miss with false or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScannableDataBase
{
    /// <summary>
    /// Folder prefix inside Resources; each loader appends its own subfolder.
    /// </summary>
    private const string _resourceBasePath = "Scannable/";

    /// <summary>
    /// Shared by all four loaders and filled with Add, so a code from GetZapparCode that repeats
    /// anywhere, even across asset types, throws during Init in whichever loader meets it second.
    /// </summary>
    private Dictionary<string, Scannable> _codeToScannable;
    private Dictionary<ScannableCategory, List<Scannable>> _categoryToScannables;
    private Dictionary<Mood, List<ScannableTreasure>> _moodToScannableTreasures;
    /// <summary>
    /// Keyed by the exact float rarity read from each treasure, so lookups must pass that same
    /// value.
    /// </summary>
    private Dictionary<float, List<ScannableTreasure>> _rarityToTreasureScannables;
    /// <summary>
    /// Treasure-only views keyed by scan code or mood; their getters return these live
    /// dictionaries, so callers see and can change the stored data.
    /// </summary>
    private Dictionary<string, Sprite> _treasureSprites;
    private Dictionary<string, Mood> _treasureMoods;
    private Dictionary<Mood, List<string>> _moodTreasures;
    private Dictionary<Mood, List<ScannablePlush>> _moodToScannablePlushies;
    private Dictionary<string, ScannableLittleDreamer> _outfitIdToScannableLD;
    /// <summary>
    /// Holds both plushies and collectibles, keyed by the name of their model.
    /// </summary>
    private Dictionary<string, ScannableModel> _modelNameToScannableCollectible;

    public ScannableDataBase()
    {
        _codeToScannable = new Dictionary<string, Scannable>();
        _categoryToScannables = new Dictionary<ScannableCategory, List<Scannable>>();
        _moodToScannableTreasures = new Dictionary<Mood, List<ScannableTreasure>>();
        _rarityToTreasureScannables = new Dictionary<float, List<ScannableTreasure>>();
        _moodTreasures = new Dictionary<Mood, List<string>>();
        _treasureMoods = new Dictionary<string, Mood>();
        _treasureSprites = new Dictionary<string, Sprite>();
        _moodToScannablePlushies = new Dictionary<Mood, List<ScannablePlush>>();
        _outfitIdToScannableLD = new Dictionary<string, ScannableLittleDreamer>();
        _modelNameToScannableCollectible = new Dictionary<string, ScannableModel>();
    }

    public void Init()
    {
        ReadData();
    }

    public Scannable GetScannableFromCode(string code)
    {
        return _codeToScannable[code];
    }

    /// <summary>
    /// Succeeds only when the code exists and the stored item is a T; an item of another type
    /// yields false with scannable left null.
    /// </summary>
    public bool TryGetScannableFromCode<T>(string code, out T scannable) where T : Scannable
    {
        scannable = null as T;
        Scannable scanResult;
        if (!_codeToScannable.TryGetValue(code, out scanResult))
        {
            return false;
        }

        scannable = scanResult as T;
        if (scannable == null)
        {
            return false;
        }

        return true;
    }

    public List<Scannable> GetScannablesFromCategory(ScannableCategory category)
    {
        // Throws for a category that no loaded asset used.
        return _categoryToScannables[category];
    }

    public List<ScannableTreasure> GetScannableTreasuresFromMood(Mood mood)
    {
        return _moodToScannableTreasures[mood];
    }

    public List<ScannableTreasure> GetScannableTreasuresFromRarity(float rarity)
    {
        // Throws for a rarity that no treasure has exactly.
        return _rarityToTreasureScannables[rarity];
    }

    public int MoodTreasureCount(Mood mood)
    {
        return _moodToScannableTreasures[mood].Count;
    }

    public Dictionary<string, Sprite> GetTreasureToSpriteDic()
    {
        return _treasureSprites;
    }

    public Dictionary<string, Mood> GetTreasureToMoodDic()
    {
        return _treasureMoods;
    }

    public Dictionary<Mood, List<string>> GetMoodToTreasureDic()
    {
        return _moodTreasures;
    }

    public Mood GetTreasureMood(string code)
    {
        return _treasureMoods[code];
    }

    /// <summary>
    /// Returns null, not an empty list, for a mood with no plushies.
    /// </summary>
    public List<ScannablePlush> GetScannablePlushiesFromMood(Mood mood)
    {
        List<ScannablePlush> plushies;
        if (!_moodToScannablePlushies.TryGetValue(mood, out plushies))
        {
            return null;
        }
        return plushies;
    }

    public ScannableLittleDreamer GetScannableLDFromOutfitID(string id)
    {
        return _outfitIdToScannableLD[id];
    }

    public ScannableModel GetScannableModelFromModelName(string name)
    {
        ScannableModel model;
        if (_modelNameToScannableCollectible.TryGetValue(name, out model))
        {
            return model;
        }
        else
        {
            return null;
        }
    }



    /// <summary>
    /// Order matters for the model-name index: plushies are added before collectibles, so a
    /// collectible whose model name a plush already took is only warned about and left out of that
    /// index.
    /// </summary>
    private void ReadData()
    {
        ReadTreasures();
        ReadLittleDreamers();
        ReadPlushies();
        ReadCollectibles();
    }


#region sub_data


    
    private void ReadPlushies()
    {
        string basePath = _resourceBasePath + "Plushies";
        ScannablePlush[] plushies = Resources.LoadAll<ScannablePlush>(basePath);
        Debug.Log("---- Scannable Plushies Count " + plushies.Length);
        for (int i = 0; i < plushies.Length; ++i)
        {
            _codeToScannable.Add(plushies[i].GetZapparCode(), plushies[i]);

            Mood mood = plushies[i].mood;
            if (!_moodToScannablePlushies.ContainsKey(mood))
            {
                _moodToScannablePlushies.Add(mood, new List<ScannablePlush>());
            }
            _moodToScannablePlushies[mood].Add(plushies[i]);

            if (plushies[i].model != null)
            {
                // Added without a duplicate check, so two plushies sharing a model name throw
                // here.
                _modelNameToScannableCollectible.Add(plushies[i].model.name, plushies[i]);
            }

            ScannableCategory category = plushies[i].category;
            if (!_categoryToScannables.ContainsKey(category))
            {
                _categoryToScannables.Add(category, new List<Scannable>());
            }
            _categoryToScannables[category].Add(plushies[i]);
        }
    }


    private void ReadLittleDreamers()
    {
        string basePath = _resourceBasePath + "LittleDreamer";
        ScannableLittleDreamer[] lds = Resources.LoadAll<ScannableLittleDreamer>(basePath);
        Debug.Log("---- Scannable LD Count " + lds.Length);
        for (int i = 0; i < lds.Length; ++i)
        {
            // A little dreamer without an outfit is left out of every index, including the code
            // index, so its code will not resolve.
            if (lds[i].outfit == null)
            {
                Debug.LogWarning("Warning: LD outfit is missing " + lds[i].description);
                continue;
            }
            _codeToScannable.Add(lds[i].GetZapparCode(), lds[i]);
            // Outfit ids must be unique, or Add throws.
            _outfitIdToScannableLD.Add(lds[i].outfit.id, lds[i]);

            ScannableCategory category = lds[i].category;
            if (!_categoryToScannables.ContainsKey(category))
            {
                _categoryToScannables.Add(category, new List<Scannable>());
            }
            _categoryToScannables[category].Add(lds[i]);
        }
    }

    
    private void ReadCollectibles()
    {
        string basePath = _resourceBasePath + "Collectibles";
        ScannableModel[] collectibles = Resources.LoadAll<ScannableModel>(basePath);
        Debug.Log("---- Scannable Collectibles Count " + collectibles.Length);
        for (int i = 0; i < collectibles.Length; ++i)
        {
            _codeToScannable.Add(collectibles[i].GetZapparCode(), collectibles[i]);
            if (collectibles[i].model != null)
            {
                // Collectibles tolerate a model name already in use and keep the first entry,
                // which may be a plush.
                if (_modelNameToScannableCollectible.ContainsKey(collectibles[i].model.name))
                {
                    Debug.LogWarning("Warning: model name is already in dic: " + collectibles[i].model.name);
                }
                else
                {
                    _modelNameToScannableCollectible.Add(collectibles[i].model.name, collectibles[i]);
                }
            }
            else
            {
                // A collectible without a model can still be found by code and category, but not
                // by model name.
                Debug.LogWarning("Collectible " + collectibles[i].description + " does not have a model");
            }

            ScannableCategory category = collectibles[i].category;
            if (!_categoryToScannables.ContainsKey(category))
            {
                _categoryToScannables.Add(category, new List<Scannable>());
            }
            _categoryToScannables[category].Add(collectibles[i]);
        }
    }



    private void ReadTreasures()
    {
        string basePath = _resourceBasePath + "Treasures";
        ScannableTreasure[] treasures = Resources.LoadAll<ScannableTreasure>(basePath);
        Debug.Log("---- Scannable Treasure Count " + treasures.Length);
        for (int i = 0; i < treasures.Length; ++i)
        {
            _codeToScannable.Add(treasures[i].GetZapparCode(), treasures[i]);

            Mood mood = treasures[i].mood;
            if (!_moodToScannableTreasures.ContainsKey(mood))
            {
                _moodToScannableTreasures.Add(mood, new List<ScannableTreasure>());
            }
            _moodToScannableTreasures[mood].Add(treasures[i]);

            float rarity = treasures[i].rarity;
            if (!_rarityToTreasureScannables.ContainsKey(rarity))
            {
                _rarityToTreasureScannables.Add(rarity, new List<ScannableTreasure>());
            }
            _rarityToTreasureScannables[rarity].Add(treasures[i]);

            ScannableCategory category = treasures[i].category;
            if (!_categoryToScannables.ContainsKey(category))
            {
                _categoryToScannables.Add(category, new List<Scannable>());
            }
            _categoryToScannables[category].Add(treasures[i]);

            // A repeated treasure code would already have thrown at the code index above, so these
            // keys stay unique.
            _treasureMoods.Add(treasures[i].GetZapparCode(), treasures[i].mood);
            _treasureSprites.Add(treasures[i].GetZapparCode(), treasures[i].image);

            if (!_moodTreasures.ContainsKey(mood))
            {
                _moodTreasures.Add(mood, new List<string>());
            }
            // Mirrors _moodToScannableTreasures but stores codes instead of assets, in load order.
            _moodTreasures[mood].Add(treasures[i].GetZapparCode());
        }
    }
    


    


#endregion
    
}
