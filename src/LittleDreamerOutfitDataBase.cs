/*
 * Indexes outfit assets from the "LDOutfits/" Resources folder by id. It works out which outfits
 * are unlocked by matching those ids against the collected set in GameContext's world model. Every
 * IsUnlocked and GetUnlockedOutfits call rebuilds the unlock list from scratch, so it follows the
 * current inventory. Init must run first, or every lookup misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class LittleDreamerOutfitDataBase
{
	private Dictionary<string, LittleDreamerOutfit>		_refDic;
	private List<string>								_unlockList;
		
	public LittleDreamerOutfitDataBase()
	{
		_refDic			= new Dictionary<string, LittleDreamerOutfit>();
		_unlockList		= new List<string>();
	}

	public void Init()
	{
		ReadData();
	}

	public bool IsUnlocked(string id)
	{
		RefreshUnlocks();

		return _unlockList.Contains(id);
	}

	public bool TryGetOutfit(string id, out LittleDreamerOutfit outfit)
	{
		outfit = null;
		
		if(!_refDic.ContainsKey(id))
			return false;
		
		outfit = _refDic[id];
		
		return true;
	}

	public LittleDreamerOutfit[] GetUnlockedOutfits()
	{
		RefreshUnlocks();

		List<LittleDreamerOutfit> ret = new List<LittleDreamerOutfit>();

		for(int i = 0; i < _unlockList.Count; i++)
		{
			ret.Add(_refDic[_unlockList[i]]);
		}

		return ret.ToArray();
	}

	private void ReadData()
	{
		string debugStr = "--------- LD Outfits ---------\n";
		
		
		string path = "LDOutfits/";

        LittleDreamerOutfit[] loadedOutfits = Resources.LoadAll<LittleDreamerOutfit>(path);
		
		debugStr += "\tSize: " + loadedOutfits.Length + "\n";
		
		for(int it = 0; it < loadedOutfits.Length; it++)
		{
			debugStr += "\t\tName: " + loadedOutfits[it].id + "\n";
			// Add throws if two loaded outfits share an id.
			_refDic.Add(loadedOutfits[it].id, loadedOutfits[it]);
		}
		debugStr += "-------- End --------";
		Debug.Log(debugStr);
	}

	private void RefreshUnlocks()
	{
		_unlockList.Clear();

		HashSet<string> collected = GameContext.Instance.WorldModel.CollectedInventory.Collected;

		// The unlocked list follows the HashSet's enumeration order, which is not defined, so
		// GetUnlockedOutfits has no fixed order.
		foreach(string i in collected)
		{
			if(_refDic.ContainsKey(i))
				_unlockList.Add(i);
		}
	}
}
