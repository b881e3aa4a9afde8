/*
 * Keeps collected fruit in a list and looks fruit up by mood. NextFruit is the first entry, or
 * null when the list is empty or null. The removal and lookup methods act only on the first match,
 * scanning in list order.
 */
using Polenter.Serialization;
using UnityEngine;
using System.Collections.Generic;

public class FruitInventoryModel
{
	public FruitInventoryModel ()
	{
		Inventory = new List<FruitModel> ();
	}

	public List<FruitModel> Inventory
	{
		get;
		set;
	}

	public FruitModel NextFruit
	{
		get
		{
			return (Inventory != null && Inventory.Count > 0) ? Inventory[0] : null;
		}
	}

	public void RemoveFruit(Mood mood)
	{
		for (int i = 0; i < Inventory.Count; i++) {
			if(Inventory[i].Mood == mood) {
				Inventory.RemoveAt(i);
				return;
			}
		}

		// Reached only when no fruit of that mood exists; the list is left unchanged.
		Debug.LogWarning("Unable to remove fruit: " + mood + " none in inventory");
	}

	public FruitModel FruitFromMood(Mood mood)
	{
		for(int i = 0; i < Inventory.Count; i++) {
			if(Inventory[i].Mood == mood) {
				return Inventory[i];
			}
		}
		
		return null;
	}

	public int FruitCount(Mood mood)
	{
		int count = 0;
		for(int i = 0; i < Inventory.Count; i++) {
			if(Inventory[i].Mood == mood) {
				count++;
			}
		}

		return count;
	}
}
