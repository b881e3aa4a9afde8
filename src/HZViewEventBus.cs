/*
 * Holds one shared, lazily created set of named channels that data code uses to announce changes
 * for view code to react to, as the summary on Instance states. Each public field is a Channel
 * typed by the payload it carries, from none up to two values, and each is created once when the
 * bus object is built. Code reaches the shared channels through Instance. The class keeps no other
 * state and raises nothing itself, so which code sends or hears each channel lies outside it.
 */
using Selrivia.Events;

/// <summary>
/// Inherits from EventBus and adds only the singleton accessor and the channel fields, so any
/// behavior shared by all buses comes from the base type.
/// </summary>
public class HZViewEventBus : EventBus
{
    /// <summary>
    /// Only the Instance getter assigns this field, and nothing clears it, so after the first read
    /// the same bus, with the same channel objects, is returned for as long as the static field
    /// lives.
    /// </summary>
    private static HZViewEventBus _instance;

    /// <summary> Set event bus for data->view events </summary>
    public static HZViewEventBus Instance
    {
        get
        {
            // The null check makes creation lazy: no bus exists until some code first reads
            // Instance, and every later read skips construction. The class has an implicit public
            // constructor, so calling new HZViewEventBus() directly gives a separate bus whose
            // channels are distinct from the shared ones.
            if (_instance == null)
            {
                _instance = new HZViewEventBus();
            }
            return _instance;
        }
    }
    
    // General events
    public Channel OnLanguageSet = new Channel();
    
    // Doll House
    public Channel<GameContext> OnGameContextAvailable = new Channel<GameContext>();
    /// <summary>
    /// Channels declared as plain Channel carry no payload, so a listener learns only that the
    /// event occurred and must read any state it needs elsewhere.
    /// </summary>
    public Channel OnAllTilesSpawnedAndViewsInited = new Channel();
    /// <summary>
    /// These two hand the Unity Camera and Canvas objects themselves to listeners, rather than a
    /// model.
    /// </summary>
    public Channel<UnityEngine.Camera> OnWorldCameraAvailable = new Channel<UnityEngine.Camera>();
    public Channel<UnityEngine.Canvas> OnUICanvasAvailable = new Channel<UnityEngine.Canvas>();
    /// <summary>
    /// Spawn and delete channels for the same type come in pairs, but each is a separate object and
    /// the bus does not tie them together, so a listener that tracks live tiles or actors must hear
    /// both.
    /// </summary>
    public Channel<Tile> OnSpawnedTileViewModel = new Channel<Tile>();
    public Channel<Tile> OnDeletedTileViewModel = new Channel<Tile>();
    public Channel<RalratecActor> OnSpawnedRalratec = new Channel<RalratecActor>();
    public Channel<RalratecActor> OnDeletedRalratec = new Channel<RalratecActor>();

    public Channel<FruitTile> OnFruitGrew = new Channel<FruitTile>();
    /// <summary>
    /// Two-value channels fix their argument order by type. This one carries the fruit first and
    /// the actor second, while OnRalratecReturnedFruit below puts the actor first, so a handler
    /// written for one does not fit the other.
    /// </summary>
    public Channel<FruitModel, RalratecActor> OnFedFruitToRalratec = new Channel<FruitModel, RalratecActor>();
    /// <summary>
    /// The int travels alongside the actor, and this class puts no range on it.
    /// </summary>
    public Channel<RalratecActor, int> OnRalratecHappyness = new Channel<RalratecActor, int>();
    public Channel<FruitModel> OnFruitDestroyed = new Channel<FruitModel>();
    public Channel<RalratecActor, FruitModel> OnRalratecReturnedFruit = new Channel<RalratecActor, FruitModel>();

    /// <summary>
    /// These pass a Transform rather than a model, which gives listeners a scene object and its
    /// position instead of game data.
    /// </summary>
    public Channel<UnityEngine.Transform> OnRalratecReceivedFruit = new Channel<UnityEngine.Transform>();
    public Channel<UnityEngine.Transform> OnRalratecPlantedFruit = new Channel<UnityEngine.Transform>();

    public Channel<ContextualMenuType> OnSetContextualMenu = new Channel<ContextualMenuType>();
    /// <summary>
    /// This is a separate field from OnSetContextualMenu, and raising one does not raise the other
    /// within this class, so a listener that must react to both has to listen on each.
    /// </summary>
    public Channel<ContextualMenuType> OnSetContextualMenuImmediate = new Channel<ContextualMenuType>();
    public Channel<Selectable> OnSelectObject = new Channel<Selectable>();
    public Channel OnDeselectObject = new Channel();
    public Channel<Tile> OnFocusTile = new Channel<Tile>();
    public Channel<RalratecActor> OnFocusRalratec = new Channel<RalratecActor>();

    public Channel<UnityEngine.Transform> OnTapPosition = new Channel<UnityEngine.Transform>();

    /// <summary>
    /// The bus keeps no count of add and remove events, so any pairing or nesting of input blockers
    /// has to be tracked by whoever listens.
    /// </summary>
    public Channel OnAddInputBlocker = new Channel();
    public Channel OnRemoveInputBlocker = new Channel();

    /// <summary>
    /// This channel is unrelated to OnGainedExperience further down, which carries no data.
    /// </summary>
    public Channel<UnityEngine.Transform, int> OnGainExperience = new Channel<UnityEngine.Transform, int>();
    public Channel<string, bool> OnChangePanel = new Channel<string, bool>();
    public Channel<int> OnGoBackPanels = new Channel<int>();
    public Channel OnGoToDismissalPointPanel = new Channel();
    /// <summary>
    /// Both arguments are strings, so the compiler cannot catch a swapped order here; senders and
    /// listeners must agree on which string comes first.
    /// </summary>
    public Channel<string, string> OnPanelTransitionBegan = new Channel<string, string>();
    public Channel<string, string> OnPanelTransitionFinished = new Channel<string, string>();

    // Mood panel
    public Channel OnMoodPanelDismissed = new Channel();
    public Channel<string, Mood> OnConstellationSelection = new Channel<string, Mood>();
    public Channel<int> OnMoodItemSelection = new Channel<int>();

    public Channel<Tile> OnPlacedTileOnGround = new Channel<Tile>();
    public Channel<Tile> OnTileCameIntoFocus = new Channel<Tile>();
    public Channel<Tile> OnTileMovedOutOfFocus = new Channel<Tile>();
    public Channel<RalratecActor> OnRalratecTapped = new Channel<RalratecActor>();
    public Channel<RalratecActor> OnRalratecCameIntoFocus = new Channel<RalratecActor>();
    public Channel<RalratecActor> OnRalratecMovedOutOfFocus = new Channel<RalratecActor>();
    public Channel<RalratecActor> OnPlacedRalratecOnGround = new Channel<RalratecActor>();
    public Channel<System.TimeSpan> OnTimeSpan = new Channel<System.TimeSpan>();

    // Gameplay events
    public Channel<TreeTile, TreasureModel> OnGrewTreeFromTreasure = new Channel<TreeTile, TreasureModel>();
    public Channel<FruitTile> OnAppliedGooToUnripeFruit = new Channel<FruitTile>();
    public Channel<GooPuddleTile> OnPickedGooFromPuddle = new Channel<GooPuddleTile>();
    public Channel<GooPuddleTile> OnGooPuddleSpawned = new Channel<GooPuddleTile>();
    public Channel<GooPuddleTile> OnGooPuddleDepleted = new Channel<GooPuddleTile>();
    public Channel<FruitTile> OnPickedFruit = new Channel<FruitTile>();
    public Channel<PlantTile> OnPlantSpawned = new Channel<PlantTile>();
    public Channel<PlantTile> OnPlantTapped = new Channel<PlantTile>();
    public Channel<GroundTile> OnGroundCoveredInCreep = new Channel<GroundTile>();
    public Channel<UnityEngine.Transform> OnFoliageGrew = new Channel<UnityEngine.Transform>();
    public Channel<UnityEngine.Transform> OnFoliageDestroyed = new Channel<UnityEngine.Transform>();
    public Channel<FoliageModel> OnFoliageDied = new Channel<FoliageModel>();
    public Channel<MoodGardenModel> OnFoliageChanged = new Channel<MoodGardenModel>();
    /// <summary>
    /// A Mood is paired with a bool flag in one channel, instead of separate channels for each
    /// state.
    /// </summary>
    public Channel<Mood, bool> OnFoliageSickChange = new Channel<Mood, bool>();

    public Channel<BigBadActor> OnBigBadStartedSpawning = new Channel<BigBadActor>();
    public Channel<BigBadActor> OnBigBadFinishedSpawning = new Channel<BigBadActor>();
    public Channel<UnityEngine.Transform> OnBigBadInitiatedAttack = new Channel<UnityEngine.Transform>();
    public Channel<BigBadActor, FoliageModel> OnBigBadDestroyedFoliage = new Channel<BigBadActor, FoliageModel>();
    public Channel<BigBadActor> OnBigBadDamaged = new Channel<BigBadActor>();
    public Channel<BigBadActor> OnBigBadDefeated = new Channel<BigBadActor>();
    /// <summary>
    /// These two parameterless channels are separate from the per-actor OnBigBadSpawned and
    /// OnBigBadDefeated. Nothing in this class counts actors, so the sender has to decide what
    /// counts as first and last.
    /// </summary>
    public Channel OnFirstBigBadSpawned = new Channel();
    public Channel<BigBadActor> OnBigBadSpawned = new Channel<BigBadActor>();
    public Channel OnLastBigBadDestroyed = new Channel();

    public Channel<TreeTile> OnTreeRadiatedEnergy = new Channel<TreeTile>();
    /// <summary>
    /// Each attack level has its own channel rather than a level argument, so a listener that
    /// handles every level must listen on all three, and OnTreeAttackWithBracelet is yet another
    /// separate channel.
    /// </summary>
    public Channel<TreeTile> OnTreeAttackLevel1 = new Channel<TreeTile>();
    public Channel<TreeTile> OnTreeAttackLevel2 = new Channel<TreeTile>();
    public Channel<TreeTile> OnTreeAttackLevel3 = new Channel<TreeTile>();
    public Channel<TreeTile> OnTreeAttackWithBracelet = new Channel<TreeTile>();
    public Channel<TreeTile> OnBigBadSpawnedOnTree = new Channel<TreeTile>();
    public Channel<TreeTile> OnBigBadDespawnedOnTree = new Channel<TreeTile>();
    public Channel OnEnableBigBadAmbience = new Channel();
    public Channel OnDisableBigBadAmbience = new Channel();

    /// <summary>
    /// The camera lifecycle is split across separate parameterless channels. The bus enforces no
    /// order among start, starting, started, stop and stopped, so a listener should not assume one
    /// was raised before another unless the sender ensures it.
    /// </summary>
    public Channel OnZapcodeCameraStart = new Channel();
    public Channel OnZapcodeCameraStarting = new Channel();
    public Channel OnZapcodeCameraStarted = new Channel();
    public Channel OnZapcodeCameraStop = new Channel();
    public Channel OnZapcodeCameraStopped = new Channel();
    public Channel OnZapcodeCameraPermissionDenied = new Channel();
    public Channel OnZapcodeCameraAlreadyScanned = new Channel();
    /// <summary>
    /// Both detection channels carry a ulong, and the bus does no filtering between a per-frame
    /// detection and a steady one.
    /// </summary>
    public Channel<ulong> OnZapcodeDetectedInFrame = new Channel<ulong>();
    public Channel<ulong> OnZapcodeDetectedSteady = new Channel<ulong>();
    /// <summary>
    /// Errors arrive as a string only, with no code or exception object.
    /// </summary>
    public Channel<string> OnZapcodeError = new Channel<string>();

    // Mood panel events
    public Channel OnMoodPanelShown = new Channel();
    public Channel<Mood> OnMoodPanelMoodButtonClicked = new Channel<Mood>();
    public Channel<Mood> OnMoodPanelMoodButtonDown = new Channel<Mood>();
    public Channel<Mood> OnMoodPanelMoodSelected = new Channel<Mood>();
    public Channel<Mood> OnMoodPanelMoodHighlighted = new Channel<Mood>();
    public Channel OnMoodPanelMoodUnselected = new Channel();

    /// <summary>
    /// LED is a type nested in BraceletManager. Attaching carries the LED and a Mood, while
    /// detaching carries only the LED.
    /// </summary>
    public Channel<BraceletManager.LED, Mood> OnTreasureAttached = new Channel<BraceletManager.LED, Mood>();
    public Channel<BraceletManager.LED> OnTreasureDetached = new Channel<BraceletManager.LED>();
    public Channel OnGainedExperience = new Channel();
    public Channel OnCameraMoved = new Channel();
    public Channel<CameraDollyInstructions> OnDollyZoom = new Channel<CameraDollyInstructions>();
    public Channel<CameraZoomType> OnDollyZoomLevelChangeBegin = new Channel<CameraZoomType>();
    public Channel<CameraZoomType> OnDollyZoomLevelChangeEnd = new Channel<CameraZoomType>();
    public Channel<Mood> OnTreasureAppearedInHolder = new Channel<Mood>();
    public Channel OnTreasureInstantiatedRequest = new Channel();

    public Channel<FruitModel> OnResourceUIFruitPointerDown = new Channel<FruitModel>();
    public Channel<FruitModel> OnResourceUIFruitPointerUp = new Channel<FruitModel>();
    /// <summary>
    /// Drag channels carry a Vector2 and no model, so a listener that needs the dragged fruit must
    /// get it elsewhere, for instance from the pointer-down channel, which does carry the
    /// FruitModel.
    /// </summary>
    public Channel<UnityEngine.Vector2> OnResourceUIFruitDrag = new Channel<UnityEngine.Vector2>();
    public Channel<FruitModel> OnResourceUIFruitChanged = new Channel<FruitModel>();
    public Channel<FruitModel> OnResourceUIFruitVisible = new Channel<FruitModel>();
    public Channel OnResourceUIFruitHidden = new Channel();

    public Channel<TreasureModel> OnResourceUITreasurePointerDown = new Channel<TreasureModel>();
    public Channel<TreasureModel> OnResourceUITreasurePointerUp = new Channel<TreasureModel>();
    public Channel<TreasureModel> OnResourceUITreasureChanged = new Channel<TreasureModel>();
    public Channel<TreasureModel> OnResourceUITreasureVisible = new Channel<TreasureModel>();
    public Channel<UnityEngine.Vector2> OnResourceUITreasureDrag = new Channel<UnityEngine.Vector2>();
    public Channel OnResourceUITreasureHidden = new Channel();

    /// <summary>
    /// Goo has only a pointer-down channel here, with no drag or pointer-up counterpart.
    /// </summary>
    public Channel OnResourceUIGooPointerDown = new Channel();

    public Channel OnTriedToGrowTreeFromWrongTreasure = new Channel();

    public Channel OnResourceUIGemPointerDown = new Channel();
    public Channel<UnityEngine.Vector2> OnResourceUIGemDrag = new Channel<UnityEngine.Vector2>();
    public Channel OnResourceUIGemPointerUp = new Channel();
    public Channel<UnityEngine.Transform> OnGemCollectedInWorldSpace = new Channel<UnityEngine.Transform>();

    public Channel OnResourceUIEpicPointerDown = new Channel();
    public Channel<UnityEngine.Vector2> OnResourceUIEpicDrag = new Channel<UnityEngine.Vector2>();
    public Channel OnResourceUIEpicPointerUp = new Channel();
    /// <summary>
    /// This one carries the Transform where the token was collected plus a string, while the gem
    /// version above carries only the Transform.
    /// </summary>
    public Channel<UnityEngine.Transform, string> OnEpicTokenCollectedInWorldSpace = new Channel<UnityEngine.Transform, string>();

    public Channel<LootIcon> OnLootIconPicked = new Channel<LootIcon>();
    public Channel OnAllLootPicked = new Channel();
    public Channel OnLootEggShown = new Channel();
    public Channel OnLootEggTapped = new Channel();
    public Channel OnLootEggOpened = new Channel();

    /// <summary>
    /// Hint requests travel as SingleHintRequest or DoubleHintRequest objects on two channels, so a
    /// listener serving both kinds must listen on each.
    /// </summary>
    public Channel<SingleHintRequest> OnSingleHintRequest = new Channel<SingleHintRequest>();
    public Channel<DoubleHintRequest> OnDoubleHintRequest = new Channel<DoubleHintRequest>();
    public Channel<UnityEngine.Transform> OnShowHintUI = new Channel<UnityEngine.Transform>();
    public Channel<UnityEngine.Transform> OnHideHintUI = new Channel<UnityEngine.Transform>();
    public Channel<UnityEngine.Transform> OnSmallBurstOnHintUI = new Channel<UnityEngine.Transform>();
    public Channel<UnityEngine.Transform> OnLargeBurstOnHintUI = new Channel<UnityEngine.Transform>();
    public Channel<UnityEngine.Transform> OnChickenPlantRequestComplete = new Channel<UnityEngine.Transform>();
    public Channel OnMoodBurst = new Channel();

    /// <summary>
    /// The bool travels with the selected tile, and this class gives it no meaning of its own.
    /// </summary>
    public Channel<ChickenPlantTile, bool> OnChickenPlantSelected = new Channel<ChickenPlantTile, bool>();
    public Channel OnChickenPlantLayEgg = new Channel();

    // Hide and seek game effects
    public Channel<Mood> OnHideSeekCreateFlashEffect = new Channel<Mood>();
    public Channel OnHideSeekRemoveFlashEffect = new Channel();
    /// <summary>
    /// Carries a float. The bus does not check that OnHideSeekCreateFlashEffect was raised before
    /// an update or a removal.
    /// </summary>
    public Channel<float> OnHideSeekUpdateFlashEffect = new Channel<float>();
}
