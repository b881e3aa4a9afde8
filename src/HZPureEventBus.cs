/*
 * Defines one shared event bus for the game: a subclass of EventBus whose public fields are named
 * channels, grouped by feature, each created when the bus is constructed. Code reaches the bus
 * through the static Instance property, which builds it on first read and returns that same object
 * on later reads, so all callers going through Instance see the same channel objects. Each
 * channel's generic arguments fix the payload types sent with that event, from none up to two
 * values. The bus holds no other state, and the only order it needs is reading Instance before
 * using a channel.
 */
using UnityEngine;
using Selrivia.Events;

/// <summary>
/// The channel fields are public and not readonly, so assigning a new Channel to one replaces it
/// for every later reader of that field.
/// </summary>
public class HZPureEventBus : EventBus {
    /// <summary>
    /// Static backing field for Instance, null until Instance is first read and then shared by all
    /// code that reads the property.
    /// </summary>
    private static HZPureEventBus _instance;
	
    public static HZPureEventBus Instance{
		get{
			// Lazy creation means the bus, and with it every channel field initializer, runs only
			// when Instance is first read, not when the class loads.
			if (_instance == null){
				_instance = new HZPureEventBus();
			}
			return _instance;
		}
	}
	// General
	public Channel OnSplashStarted = new Channel();
	public Channel OnSplashEnded = new Channel();
	public Channel OnOnboardingIntroStart = new Channel();
	public Channel OnOnboardingIntroComplete = new Channel();
	/// <summary>
	/// Fields with the same payload type are still separate Channel objects, one per field
	/// initializer.
	/// </summary>
	public Channel<TileModel> OnTileTapped = new Channel<TileModel>();
	public Channel<TileModel> OnTileDoubleTapped = new Channel<TileModel>();
	public Channel<TileModel> OnPlacedTileOnGround = new Channel<TileModel>();
	public Channel<PlantModel> OnPlantTapped = new Channel<PlantModel>();
	/// <summary>
	/// The payload pairs a string with a System.Action, so the sender passes a callback along with
	/// the text.
	/// </summary>
	public Channel<string,System.Action> OnGlobalPrompt = new Channel<string,System.Action>();
	public Channel OnDontShowHUDElement = new Channel();
	public Channel<bool> OnShowTreeSelect = new Channel<bool>();
	public Channel<HeadsUpDisplay.Mode> OnTargetRalratecMode = new Channel<HeadsUpDisplay.Mode>();
	
	
	// RalraTec Events
	public Channel<RalratecModel> OnRalratecTapped = new Channel<RalratecModel>();
	public Channel<RalratecModel> OnPlacedRalratecOnGround = new Channel<RalratecModel>();
	/// <summary>
	/// These two Mood channels differ only in the second argument: an int here and a bool on the
	/// next line.
	/// </summary>
	public Channel<Mood,int> OnRalratecMeterChange = new Channel<Mood,int>();
	public Channel<Mood,bool> OnRalratecSetHideSeek = new Channel<Mood,bool>();
	public Channel OnRalratecNewRequest = new Channel();
	public Channel<Mood> OnRalratecDailyReward = new Channel<Mood>();
	//Treasure Events
	public Channel<TreasureModel> OnShowTreasure = new Channel<TreasureModel>();	
	public Channel<TreasureModel> OnTreasureObtained = new Channel<TreasureModel>();
	public Channel<TreasureModel> OnTreasureConsumed = new Channel<TreasureModel>();
	/// <summary>
	/// Carries both the TreeModel and the TreasureModel, tree first.
	/// </summary>
	public Channel<TreeModel,TreasureModel> OnGrewTreeFromTreasure = new Channel<TreeModel,TreasureModel>();

	// Fruit Events
	public Channel<PlantModel,FruitModel> OnPlantGrewFruit = new Channel<PlantModel,FruitModel>();
	public Channel<FruitModel> OnHarvestFruit = new Channel<FruitModel>();
	public Channel<FruitModel> OnPickedFruit = new Channel<FruitModel>();
	public Channel<FruitModel> OnFruitObtained = new Channel<FruitModel>();
	public Channel<FruitModel> OnFruitConsumed = new Channel<FruitModel>();
	public Channel<FruitModel> OnFruitDestroyed = new Channel<FruitModel>();
	/// <summary>
	/// The argument order differs between this channel and the next: FruitModel comes first here,
	/// and RalratecModel comes first on the next line. Handlers and senders must follow each
	/// signature.
	/// </summary>
	public Channel<FruitModel,RalratecModel> OnFedFruitToRalratec = new Channel<FruitModel,RalratecModel>();
	public Channel<RalratecModel,FruitModel> OnRalratecReturnedFruit = new Channel<RalratecModel,FruitModel>();
	public Channel<PlantModel> OnPlantSpawned = new Channel<PlantModel>();
	public Channel<PlantModel> OnFruitRemovedFromPlant = new Channel<PlantModel>();

	/// Mood Events
	public Channel<Mood> OnMoodSelected = new Channel<Mood>();
	public Channel<Mood> OnMoodFocused = new Channel<Mood>();
	public Channel OnMoodHighlighted = new Channel();
	public Channel<Mood> OnTreeDailyReward = new Channel<Mood>();

	// Foliage Events
	public Channel<GroundModel> OnGroundCoveredInCreep = new Channel<GroundModel>();
	public Channel<TreeModel> OnCreepEffect = new Channel<TreeModel>();
	public Channel<FoliageModel> OnFoliageGrew = new Channel<FoliageModel>();
	public Channel<Mood> OnFoliageChange = new Channel<Mood>();
	public Channel<GroundModel> OnUseGooOnMoodGarden = new Channel<GroundModel>();	

	// Goo Events
	public Channel<FruitModel> OnAppliedGooToUnripeFruit = new Channel<FruitModel>();
	public Channel<GooPuddleModel> OnPickedGooFromPuddle = new Channel<GooPuddleModel>();
	/// <summary>
	/// Both goo channels carry two ints. The types alone do not say what each int holds, so senders
	/// and handlers must agree on the order.
	/// </summary>
	public Channel<int,int> OnGainedGoo= new Channel<int,int>();
	public Channel<int,int> OnSpentGoo = new Channel<int,int>();
	public Channel<int> OnAddGooToBucket  = new Channel<int>();
	public Channel<GooPuddleModel> OnGooPuddleSpawned = new Channel<GooPuddleModel>();
	public Channel<GooPuddleModel> OnGooPuddleDepleted = new Channel<GooPuddleModel>();

	// Token
	public Channel OnGemCollected = new Channel();
	/// <summary>
	/// The singular gem channels carry no payload, while the plural ones carry an int.
	/// </summary>
	public Channel<int> OnGemsCollected = new Channel<int>();
	public Channel OnGemConsumed = new Channel();
	public Channel<int> OnGemsConsumed = new Channel<int>();

	public Channel<string> OnShowEpicToken = new Channel<string>();
	public Channel<string> OnEpicTokenCollected = new Channel<string>();
	public Channel<string> OnEpicTokenConsumed = new Channel<string>();
	/// <summary>
	/// Takes a string together with an int, in that order.
	/// </summary>
	public Channel<string,int> OnEpicTokensRemaning = new Channel<string,int>();
	public Channel<int> OnAdvanceMoodLevel = new Channel<int>();

	// Hide and Seek Minigame
	public Channel OnHideAndSeekStart = new Channel();
	public Channel OnHideAndSeekReady = new Channel();
	public Channel OnHideAndSeekPrize = new Channel();

	// Big Bad
	public Channel<BigBadModel> OnBigBadStartedSpawning = new Channel<BigBadModel>();
	public Channel<BigBadModel> OnBigBadFinishedSpawning = new Channel<BigBadModel>();
	public Channel<BigBadModel,FoliageModel> OnBigBadDestroyedFoliage = new Channel<BigBadModel,FoliageModel>();
	/// <summary>
	/// Carries a Unity Transform rather than a model as its second argument.
	/// </summary>
	public Channel<BigBadModel,Transform> OnBigBadTentacleAttack = new Channel<BigBadModel,Transform>();
	public Channel<BigBadModel,PlantModel> OnBigBadTentacleAttackOnPlant = new Channel<BigBadModel,PlantModel>();
	public Channel<BigBadModel> OnBigBadDamaged = new Channel<BigBadModel>();
	public Channel<BigBadModel> OnBigBadDefeated = new Channel<BigBadModel>();
	/// <summary>
	/// This is a separate channel from OnBigBadDefeated above, so raising one does not raise the
	/// other.
	/// </summary>
	public Channel<BigBadModel> OnLastBigBadDefeated = new Channel<BigBadModel>();
	public Channel<BigBadModel,TreeModel> OnBigBadMove = new Channel<BigBadModel,TreeModel>();
	public Channel<BigBadModel> OnBigBadNextTree = new Channel<BigBadModel>();
	/// <summary>
	/// Carries only a Vector3 position, with no model attached.
	/// </summary>
	public Channel<Vector3> OnBigBadPlayPlantEatingEffect = new Channel<Vector3>();
	//  Tree Events
	public Channel<TreeModel> OnTreeRadiatedEnergy = new Channel<TreeModel>();
	public Channel<TreeModel> OnTreeAttackLevel1 = new Channel<TreeModel>();
	public Channel<TreeModel> OnTreeAttackLevel2 = new Channel<TreeModel>();
	public Channel<TreeModel> OnTreeAttackLevel3 = new Channel<TreeModel>();
	public Channel<TreeModel> OnTreeAttackWithBracelet = new Channel<TreeModel>();

	//***  LOOT BOX  ***//	
	public Channel<LootBoxModel> OnLootBoxReceived = new Channel<LootBoxModel>();
	public Channel<LootBoxModel> OnLootBoxOpened = new Channel<LootBoxModel>();
	// DEBUG //
	public Channel OnDebugSpawnLootBox = new Channel();
	public Channel OnDebugClearInventory = new Channel();


	//***   Treasure Pan   ***//	
	public Channel OnTreasureScanned = new Channel();

	//***   Little Dreamer   ***//	
	public Channel OnLittleDreamerTapped = new Channel();
	public Channel OnLittleDreamerAppeared = new Channel();
	public Channel OnLittleDreamerDisappeared = new Channel();
	/// <summary>
	/// Unlocking passes a LittleDreamerOutfit object, while the channel on the next line passes
	/// only a string.
	/// </summary>
	public Channel<LittleDreamerOutfit>	OnLittleDreamerUnlockOutfit  = new Channel<LittleDreamerOutfit>();
	public Channel<string>   OnLittleDreamerSetOutfit        = new Channel<string>();
	public Channel           OnUpdateLittleDreamerTimer		= new Channel();


	//***  CHICKEN PLANT  ***/
	public Channel OnChickenPlantDropEgg     = new Channel();
	public Channel OnChickenPlantBreakEgg    = new Channel();
	public Channel OnChickenPlantFireToken   = new Channel();

	//***  CONSTELLATIONS  ***/
	public Channel<string>                     OnConstellationFromTreasure    = new Channel<string>();
    public Channel<string>                     OnConstellationSelect          = new Channel<string>();
    public Channel                             OnRemoveConstellations         = new Channel();
    public Channel                             OnRalratecPressDown               = new Channel();
    /// <summary>
    /// Carries two floats. Their meaning is not fixed by the types.
    /// </summary>
    public Channel<float, float>               OnRotateRalratec                  = new Channel<float, float>();
    public Channel                             OnRalratecPressRelease            = new Channel();
    public Channel                             OnConstellationsEnter          = new Channel();
    public Channel                             OnTreasureCollected            = new Channel();
    public Channel<Mood>                       OnTreasureMeterClick           = new Channel<Mood>();
    public Channel                             OnRandomConstellationPoint     = new Channel();
    /// <summary>
    /// Touch, drag and release each carry one Vector2, so one handler signature fits all three.
    /// </summary>
    public Channel<Vector2>                    OnConstellationScreenTouch     = new Channel<Vector2>();
    public Channel<Vector2>                    OnConstellationScreenDrag      = new Channel<Vector2>();
    public Channel<Vector2>                    OnConstellationScreenRelease   = new Channel<Vector2>();
    public Channel<string>                     OnOutfitUnlocked               = new Channel<string>();
    /// <summary>
    /// Pairs a string with a Mood, string first.
    /// </summary>
    public Channel<string,Mood>                OnSwapToConstellation          = new Channel<string,Mood>();
    /// <summary>
    /// The last channel takes no payload, like the other plain Channel fields.
    /// </summary>
    public Channel                             OnConstellationToWorld          = new Channel();
}
