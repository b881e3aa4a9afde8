/*
 * Tracks scanned treasure ids, collected ids and unplanted TreasureModel entries. It offers
 * lookups and counts by mood over the unplanted list, and a filter that drops ids already
 * collected or still unplanted.
 */
using System;
using System.Collections.Generic;

public class TreasureInventoryModel {
    public TreasureInventoryModel() {
        ScannedTreasureIds = new List<string>();
        UnplantedTreasures = new List<TreasureModel>();
        CollectedTreasureIds = new HashSet<string>();
    }

    public List<string> ScannedTreasureIds { get; set; }
    public List<TreasureModel> UnplantedTreasures;
    public HashSet<string> CollectedTreasureIds { get; set; } //used to remember which GameObjects we shouldn't load

    /// <summary>
    /// Takes the entry at the end of the list, while GetNextUnplantedTreasure scans from the start.
    /// </summary>
    public TreasureModel NextUnplantedTreasure { 
        get {
            if (UnplantedTreasures.Count == 0) { return null; }

            return UnplantedTreasures[UnplantedTreasures.Count - 1];
        }
    }

    public TreasureModel GetNextUnplantedTreasure(Mood mood) {
        for (int i = 0; i < UnplantedTreasures.Count; i++)
        {
            TreasureModel treasureModel = UnplantedTreasures[i];
            if(treasureModel.Mood == mood)
            {
                return treasureModel;
            }
        }
        return null;
    }

    public int CountUnplantedTreasures(Mood mood) {
        int count = 0;
        for (int i = 0; i < UnplantedTreasures.Count; i++)
        {
            TreasureModel treasureModel = UnplantedTreasures[i];
            if (treasureModel.Mood == mood)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// When no ids are collected, the input list itself is returned and the unplanted filter below
    /// is skipped. Otherwise a new list is built. For example, [a, b, c] with collected {b} and an
    /// unplanted treasure with id c gives [a].
    /// </summary>
    public List<string> RemoveCollectedTreasures(List<string> list) {
        if (CollectedTreasureIds.Count == 0) { return list; }

        List<string> filteredList = new List<string>();
        for (int i = 0; i < list.Count; i++) {
            if (!CollectedTreasureIds.Contains(list[i])) {
                filteredList.Add(list[i]);
            }
        }

        foreach (var treasure in UnplantedTreasures) {
            if (filteredList.Contains(treasure.Id)) {
                // Remove drops only the first occurrence of each unplanted id.
                filteredList.Remove(treasure.Id);
            }
        }

        return filteredList;
    }
}
