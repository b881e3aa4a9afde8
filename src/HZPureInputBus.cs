/*
 * Declares input-side channels of an EventBus, one public Channel field per player action, typed
 * by the models it carries. For example, OnPlaceTileOnGround carries a tile and the ground it goes
 * on.
 */
using Selrivia.Events;

public class HZPureInputBus : EventBus
{
    public Channel<TileModel, GroundModel> OnPlaceTileOnGround;

    public Channel<GooPuddleModel> OnCollectGoo;
        
    public Channel<FruitModel> OnHarvestFruit;

    public Channel<PlantModel> OnPlantTapped;
    public Channel<HideSeekModel> OnHideSeekTapped;
    /// <summary>
    /// A plain Channel carries no argument.
    /// </summary>
    public Channel           OnChickenPlantTapped;
        
    public Channel<RalratecModel> OnTapRalratec;

    public Channel<TreeModel, TreasureModel> OnGrowTreeFromTreasure;

    public Channel<FruitModel, RalratecModel> OnGiveFruitToRalratec;
    
    public Channel<GroundModel> OnUseGoo;

    public Channel<Mood> OnSelectSingleMood;

    public Channel<Mood, Mood> OnSelectDualMood;

    public Channel<BigBadModel> OnDefendAgainstBigBad;

    public Channel OnLittleDreamerTapped;

    public Channel<Mood> OnSelectMood;

    public Channel<LootBoxModel> OnOpenLootBox;
}
