/*
 * Turns player input events into world changes. Taps and mood selection are re-published on the
 * world event bus. Tiles are moved onto ground, and trees are grown from treasures.
 */
using UnityEngine;
using System;

public class WorldController : PureController
{
    public WorldController(GameContext context) : base(context)
    {
        _inputBus.OnTapRalratec.Subscribe(TapRalratec);
        _inputBus.OnPlaceTileOnGround.Subscribe(PlaceTileOnGround);
        _inputBus.OnGrowTreeFromTreasure.Subscribe(GrowTreeFromTreasure);
        _inputBus.OnLittleDreamerTapped.Subscribe(TapLittleDreamer);
        _inputBus.OnSelectMood.Subscribe(SelectMood);
    }

    void TapRalratec(RalratecModel ralratec)
    {
        _eventBus.OnRalratecTapped.Publish(ralratec);
    }

    void TapLittleDreamer()
    {
        _eventBus.OnLittleDreamerTapped.Publish();
    }

    /// <summary>
    /// The tile's current parent must be non-null. The tile is detached from its old parent before
    /// it is linked to the new ground.
    /// </summary>
    void PlaceTileOnGround(TileModel tile, GroundModel ground)
    {
        tile.IsHeld = false;
        tile.Parent.RemoveChild(tile, _eventBus);
        tile.Parent = ground;
        ground.Child = tile;
        _eventBus.OnPlacedTileOnGround.Publish(tile);
    }

    void GrowTreeFromTreasure(TreeModel tree, TreasureModel treasure)
    {
        // The level is capped at MaxTreeLevel, but the event still fires and the world is still
        // saved at the cap. The treasure is therefore still consumed by TreasureController.
        if (tree.Level < GameConstants.Instance.MaxTreeLevel)
            tree.Level++;
        _eventBus.OnGrewTreeFromTreasure.Publish(tree, treasure);
        SaveController.SaveWorldBackup();
    }

    void SelectMood(Mood mood)
    {
        _worldModel.SelectedMood = mood;
        _eventBus.OnMoodSelected.Publish(mood);
    }
}
