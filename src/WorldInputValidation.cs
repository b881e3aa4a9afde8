/*
 * Attaches validation rules to input channels for placing tiles, giving fruit to a Ralratec, and
 * growing trees from treasures.
 */
using UnityEngine;

public class WorldInputValidation : PureController
{
    public WorldInputValidation(GameContext context) : base(context)
    {
        _inputBus.OnPlaceTileOnGround.ValidationFunction = CanPlaceTileOnGround;
        _inputBus.OnGiveFruitToRalratec.ValidationFunction = CanGiveFruitToRalratec;
        _inputBus.OnGrowTreeFromTreasure.ValidationFunction = CanGrowTreeFromTreasure;
    }

    bool CanPlaceTileOnGround(TileModel tile, GroundModel ground) { return !ground.HasChild; }
    /// <summary>
    /// Fruit can be given only while no big bads exist, and only when the fruit's mood matches the
    /// Ralratec's.
    /// </summary>
    public bool CanGiveFruitToRalratec(FruitModel fruit, RalratecModel ralratec) { return _worldModel.BigBads.Count == 0 && fruit.Mood == ralratec.Mood; }
    public bool CanGrowTreeFromTreasure(TreeModel tree, TreasureModel treasure) {
        if (_worldModel.BigBads.Exists(bb => bb.TargetMoodGarden.Tree == tree))
            return false;
        // The non-short-circuit | gives the same result as || here. A MixyMarvellous treasure fits
        // any tree whose garden is not under attack.
        return tree.Mood == treasure.Mood | treasure.Mood == Mood.MixyMarvellous;
    }
}
