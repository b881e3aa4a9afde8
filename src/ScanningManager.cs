/*
 * Singleton that, in Awake, loads every Scannable from the Resources folder Scannable, indexes
 * each by its code, and sorts plush and collectible ones into two lists. HasBeenCollected looks a
 * code up and checks either the treasure inventory or the scanned-collected inventory. Instance is
 * assigned only after loading finishes, so reading it before this Awake runs yields null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScanningManager : MonoBehaviour {
    public static ScanningManager Instance {
        get;
        private set;
    }

    Dictionary<string, Scannable> _scannableMap = new Dictionary<string, Scannable>();

    List<Scannable> _plushes = new List<Scannable>();
    List<Scannable> _collectibles = new List<Scannable>();

    void Awake() {
        Scannable[] scannables = Resources.LoadAll<Scannable>("Scannable");
        for (int i = 0; i < scannables.Length; ++i) {
            Scannable scbl = scannables[i];
            // Assets sharing a code overwrite one another in the map, with the last loaded
            // winning, yet each is still added to its category list.
            _scannableMap[scbl.GetZapparCode()] = scbl;

            if (scbl.category == ScannableCategory.Plush) {
                _plushes.Add(scbl);
            } else if (scbl.category == ScannableCategory.Collectible) {
                _collectibles.Add(scbl);
            }
        }
        Instance = this;
    }

    public List<Scannable> Plushes {
        get { return _plushes; }
    }

    public List<Scannable> Collectibles {
        get { return _collectibles; }
    }

    public bool HasBeenCollected(string code) {
        Scannable scbl;
        // Unknown codes return false without touching any inventory.
        if (!_scannableMap.TryGetValue(code, out scbl)) {
            return false;
        }

        // Treasure scannables are checked against collected treasure ids, and every other kind
        // against the scanned-collected set.
        if (scbl is ScannableTreasure) {
            return GameContext.Instance.WorldModel.TreasureInventory.CollectedTreasureIds.Contains(code);
        }

        return GameContext.Instance.WorldModel.CollectedInventory.ScannedCollected.Contains(code);
    }
}
