/*
 * Groups a tree with the ground tiles of one mood garden, and the garden's mood is read from its
 * tree. The counting methods walk the tiles. Reset clears foliage, destroys plant tiles and
 * replays goo use. GetTree finds the tree's view through GameContext's view mapping.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MoodGardenModel {
	public MoodGardenModel() {}

    public Mood Mood { get { return Tree.Mood; } }
    public List<GroundModel> Tiles { get; set; }
    public TreeModel Tree { get; set; }
    
    public int GetNumberOfPlants() {
        int numPlants = 0;
        for (int i = 0, len = Tiles.Count; i < len; i++) {
            if (Tiles[i].Child is PlantModel) { numPlants++; }
        }
        return numPlants;
    }

    public int GetReadyFruit() {
        int readyFruit = 0;
        for (int i = 0, len = Tiles.Count; i < len; i++) {
            var plantModel = Tiles[i].Child as PlantModel;
            if (plantModel != null) {
                readyFruit += plantModel.Fruits.Count;
            }
        }

        return readyFruit;
    }

    public void Reset() {
        foreach (var ground in Tiles) {
            // Loops over a copy of the foliage list, so the loop still works if destroying foliage
            // changes the list. The list is cleared afterwards.
            if (ground.Foliage.Count == 0) continue;
            foreach (var foliage in ground.Foliage.ToArray()) {
                FoliageView.Instance.DestroyFoliage(foliage);
            }
            ground.Foliage.Clear();
        }
        
        for (int i = 0; i < Tiles.Count; i++)
        {
            var tile = Tiles[i].Child;
            PlantTile plantTile;
            if (tile is PlantModel && GameContext.Instance.ViewMapping.TryGetTileView(tile, out plantTile))
            {
                // Removes the ground entry from Tiles itself, then steps i back so the entry that
                // shifted into slot i is checked next.
                Tiles.RemoveAt(i);
                Object.Destroy(plantTile.gameObject);
                i--;
            }
        }

        // Publishes OnUseGoo for every remaining tile, in two full passes over the list.
        for (int i = 0; i < 2; i++) {
            for (int j = 0; j < Tiles.Count; j++) {
                GameContext.Instance.InputBus.OnUseGoo.PublishIfValid(Tiles[j]);
            }
        }
    }

    /// <summary>
    /// Returns the tree's HitPoints as they are. TreeModel keeps that value within 0..1.
    /// </summary>
    public float GetHitpointPercent()
    {
        return Tree.HitPoints;
    }

    /// <summary>
    /// Skips a tree tile that has no mapped view and keeps looking. Returns null when no tile holds
    /// a tree with a view.
    /// </summary>
    public TreeTile GetTree() {
        for (int i = 0; i < Tiles.Count; i++)
        {
            if (Tiles[i].Child != null && Tiles[i].Child is TreeModel) {
                TreeTile treeTile = null;
                if (GameContext.Instance.ViewMapping.TryGetTileView(Tiles[i].Child, out treeTile))
                {
                    return treeTile;
                }
            }
        }
        return null;
    }
}
