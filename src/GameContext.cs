using UnityEngine;

public class GameContext
{
	/// <summary> Singleton instance. </summary>
	private static GameContext _instance = null;

    /// <summary>
    /// Bus for raw input to Core events.
    /// </summary>
    public HZPureInputBus InputBus { get; private set; }
    /// <summary>
    /// Bus for Core/Model to Core/Model events.
    /// </summary>
    public HZPureEventBus EventBus { get; private set; }
    /// <summary>
    /// Bus for Core to View interaction.
    /// </summary>
    public HZViewEventBus ViewBus { get; private set; }
    /// <summary>
    /// Bus for time based communication.
    /// </summary>
    public HZTimedEventBus TimedEventBus { get; private set; }
    /// <summary>
    /// Register for allowing time based action events.
    /// </summary>
    public Scheduler Scheduler { get; private set; }

    /// <summary>
    /// The observable Model to this context.
    /// </summary>
    public WorldModel WorldModel { get; private set; }

    public GameConstants Constants { get; private set; }
    public ViewMapping ViewMapping { get; private set; }

    /// <summary>
    /// Access to the assets from the view.
    /// </summary>
    public ViewAssets ViewAssets { get; private set; }

    /// <summary>
    /// Reference to the last scanned object.
    /// </summary>
    public Scannable LastScan { get; set; }

    /// <summary>
    /// Reference to the last opened treasure box.
    /// </summary>
    public TreasureModel LastTreasure { get; set; }

    /// <summary>
    /// Scan reward decision.
    /// </summary>
    public enum ScanReward {
        /// <summary>
        /// NONE is the default value, so ScanType reads NONE until a scan sets it.
        /// </summary>
        NONE,
        TREASURE,
        PLUSH,
        LITTLEDREAMER,
        COLLECTIBLE,
        ERROR
    }

    /// <summary>
    /// Set after a scan, used to decide what to show.
    /// </summary>
    public ScanReward ScanType { get; set; }


    /// <summary>
    /// The context access.
    /// </summary>
    public static GameContext Instance
    {
        get {
            // Created on first access, but every bus, model and asset stays null until Initialize
            // runs.
            if (_instance == null) {
                _instance = new GameContext();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Initializes the context with the given model, constants and assets.
    /// </summary>
    /// <param name="worldModel">World model.</param>
    /// <param name="constants">Game constants.</param>
    /// <param name="viewAssets">View assets.</param>
    public void Initialize(WorldModel worldModel, GameConstants constants, ViewAssets viewAssets)
    {
        // Everything is assigned before any controller is constructed, because each controller
        // receives this context; moving these lines below them would hand controllers null
        // members.
        this.WorldModel = worldModel;
        this.Constants = constants;
        this.ViewAssets = viewAssets;

        // Input and timed buses are new on every call, while the event and view buses are shared
        // instances, so a second Initialize keeps the same event and view buses.
        this.InputBus = new HZPureInputBus();
        this.EventBus = HZPureEventBus.Instance;
        this.ViewBus = HZViewEventBus.Instance;
        this.TimedEventBus = new HZTimedEventBus();

        // Needs ViewBus assigned first.
        this.ViewMapping = new ViewMapping(this.ViewBus);
        this.Scheduler = new Scheduler(this);

        // construct core systems 
        new WorldController(this);
        new WorldInputValidation(this);
        new FruitController(this);
        new MoodGardenController(this);
        new RainbowGooController(this);
        new RewardController(this);
        new TreasureController(this);
        new RalratecController(this);
        new CreepController(this);
        new BigBadController(this);
        new LevelController(this);
        new HideSeekController(this);
    }

}
