/*
 * Loot tables per loot box type and ID, each listing item types with an amount range and chance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "New LootTableList", menuName = "Hanazuki/LootTableList" )]
public class LootTableList : ScriptableObject {
	public List<LootTable> LootTables;
}

[Serializable]
public class LootTable {
	public LootBoxType LootBoxType;
	public string Id;

	public List<LootTableEntry> Content;
}

[Serializable]
public class LootTableEntry {
	public LootTableItemType ItemType;

	/// <summary>
	/// Chance is held to 0–1 only in the inspector.
	/// </summary>
	public int MinAmount;
	public int MaxAmount = 1;

	[Range(0,1)]
	public float Chance = 1;
}
