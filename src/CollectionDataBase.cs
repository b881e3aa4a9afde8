/*
 * Loads constellation assets from Unity Resources and indexes them in three ways: by the scan code
 * of each entry in a constellation's collection array, by the asset's id, and by its mood, with a
 * flat list of them all as well. The constructor only creates empty tables, so Init must run
 * before any lookup. Lookups return false or null on a miss rather than throwing.
 * GetFullConstellationList and GetConstellationListFromMood hand out the internal lists
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionDataBase
{
	private Dictionary<string, Collection>					_scancodeCollection;	// ScanCode -> Collection
	private Dictionary<string, Collection>					_nameToCollection;      // Name -> Collection
	private Dictionary<Mood, List<CollectionConstellation>>	_moodToConstellations;	// Mood -> Lists of Constellations
	private List<CollectionConstellation>					_constellationList;		// List of all Constellations

	const string _resourceBasePath = "Collections/";
	
	public CollectionDataBase ()
	{
		_scancodeCollection			= new Dictionary<string, Collection>();
		_nameToCollection			= new Dictionary<string, Collection>();
		_moodToConstellations		= new Dictionary<Mood, List<CollectionConstellation>>();
		_constellationList			= new List<CollectionConstellation>();
	}

	public void Init()
	{
		ReadData();
	}

	public bool TryGetCollectionFromScanCode(string code, out Collection collection)
	{
		collection = null;
		
		if(_scancodeCollection.TryGetValue(code, out collection))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Succeeds only when the code is known and its collection is a T. A code that maps to another
	/// subclass gives false, with collection set to null.
	/// </summary>
	public bool TryGetCollectionFromScanCode<T>(string code, out T collection) where T : Collection
	{
		collection = null;
		
		Collection tmpCollection;
		if(!TryGetCollectionFromScanCode(code, out tmpCollection))
		{
			return false;
		}
		
		collection = tmpCollection as T;
		if(collection == null)
		{
			return false;
		}
		
		return true;
	}

	public bool TryGetCollectionFromName(string name, out Collection collection)
	{
		collection = null;
		
		if(!_nameToCollection.TryGetValue(name, out collection))
		{
			return false;
		}
		
		return true;
	}

	public List<CollectionConstellation> GetFullConstellationList()
	{
		return _constellationList;
	}

	/// <summary>
	/// Gives null, not an empty list, for a mood with no loaded constellations.
	/// </summary>
	public List<CollectionConstellation> GetConstellationListFromMood (Mood mood)
	{
		if (!_moodToConstellations.ContainsKey(mood))
			return null;

		return _moodToConstellations[mood];
	}

	public CollectionConstellation ConstellationFromName (string name)
	{
		Collection collection;
		if(!_nameToCollection.TryGetValue(name, out collection))
		{
			return null;
		}
		
		return collection as CollectionConstellation;
	}

	public int ConstellationCount()
	{
		return _constellationList.Count;
	}

	/// <summary>
	/// True only when the code maps to a CollectionConstellation, through the generic lookup.
	/// </summary>
	public bool ConstellationContainsScanCode (string code)
	{
		CollectionConstellation data;
		if(!TryGetCollectionFromScanCode(code, out data))
		{
			return false;
		}
		return true;
	}
	
	private void ReadData()
	{
		ReadConstellationData();
	}

	private void ReadConstellationData()
	{
		string path = _resourceBasePath + "Constellations/";

		// Casts each value from 0 to 10 to Mood and loads every constellation in the subfolder
		// named after that mood's ToString().
		for (int moodIt = 0; moodIt < 11; moodIt++)
		{
			Mood mood = (Mood)moodIt;

            CollectionConstellation[] loadedConstellations = Resources.LoadAll<CollectionConstellation>(path + mood.ToString() + "/");

			for (int it = 0; it < loadedConstellations.Length; it++)
			{
				_constellationList.Add(loadedConstellations[it]);

				// Keyed by the asset's own mood field, not by the folder it came from, so an asset
				// tagged with another mood goes into that mood's list.
				if (!_moodToConstellations.ContainsKey(loadedConstellations[it].mood))
					_moodToConstellations.Add(loadedConstellations[it].mood, new List<CollectionConstellation>());

				_moodToConstellations[loadedConstellations[it].mood].Add(loadedConstellations[it]);

				for (int collectionIt = 0; collectionIt < loadedConstellations[it].collection.Length; collectionIt++)
				{
					// Dictionary.Add throws on a key already present, so two entries with the same
					// scan code, or a second Init call, ends loading with an exception.
					_scancodeCollection.Add(loadedConstellations[it].collection[collectionIt].GetZapparCode(), loadedConstellations[it]);
				}

				// Added name info
				_nameToCollection.Add(loadedConstellations[it].id, loadedConstellations[it]);
			}
		}
	}
}
