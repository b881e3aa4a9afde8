/*
 * Controls a HUD tray of currency and item widgets, activating whichever subset fits the current
 * HUD mode or an explicit ShowInTray request. OnModeChange picks the widgets and a target mood per
 * mode. SetActiveComponents then switches every widget on or off and configures fruit and treasure
 * widgets with that mood. An optional pointing arrow is created from a prefab, with at most one
 * alive at a time. A static Instance, set in Awake, gives global access.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(HideableElement))]
public class ItemsTray : HudElement 
{
	public enum Item
	{
		NONE,
		TREASURE,
		FRUIT,
		GOO,
		GEMS,
		TOKENS,
		FRUITBOWL
	}

	/// <summary>
	/// Each Awake overwrites this, so the most recently awakened tray wins.
	/// </summary>
	public static ItemsTray Instance { get; private set; }

	[SerializeField]
	private GameObject _arrowPrefab;
	[SerializeField]
	private HideableElement _innerHideable;
	[SerializeField]
	private TreasureUI _treasure;
	[SerializeField]
	private FruitBowlUI _fruitBowl;
	[SerializeField]
	private FruitUI _fruit;
	[SerializeField]
	private GooUI _goo;
	[SerializeField]
	private GemUI _gemUI;
	[SerializeField]
	private EpicTokenUI _epicTokenUI;
	
	private GameObject _arrow;
	private Component[] _items;
	private Mood _targetMood;
	private bool _showingArrow;

	public GooUI Goo
	{
		get { return _goo; }
	}

	public TreasureUI Treasure
	{
		get { return _treasure; }
	}

	public bool IsArrowShowing
	{
		get { return _showingArrow; }
	}
	
	protected override void Awake()
	{
		Instance = this;

		// SetActiveComponents reads gameObject on every entry, so all six serialized references
		// must be assigned.
		_items = new Component[]
		{ 
			_treasure, 
			_fruitBowl, 
			_fruit, 
			_goo, 
			_gemUI,
			_epicTokenUI
		};

		base.Awake();
	}

	/// <summary>
	/// Modes not listed leave the widgets as they were. Tree returns early, which skips the callout
	/// reset and the arrow removal, so its arrow survives.
	/// </summary>
	protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
	{
		bool useArrow = false;

		switch(mode)
		{
		case HeadsUpDisplay.Mode.None:
			SetActiveComponents(null);
			break;
		case HeadsUpDisplay.Mode.GooSpending:
			SetActiveComponents(_goo);
			break;
		case HeadsUpDisplay.Mode.FruitCollecting:
			// The mood is set before SetActiveComponents, because that call reads _targetMood to
			// set up the fruit widget.
			_targetMood = GameContext.Instance.WorldModel.SelectedMood.Value;
			SetActiveComponents(_fruit);
			useArrow = false;
			break;
		case HeadsUpDisplay.Mode.Game:
			_fruitBowl.EnsureInitialized();
			_fruitBowl.UpdateCount();
			SetActiveComponents(_fruitBowl, _goo, _gemUI);
			break;
		case HeadsUpDisplay.Mode.Tree:
			if(CameraManager.Instance.LockedOnObject is TreeTile)
			{
				_targetMood = (CameraManager.Instance.LockedOnObject as TreeTile).Mood;
			}
			
			// Unplanted MixyMarvellous treasures take priority over the locked-on tile's own mood.
			// The goo widget is shown only when neither kind is available.
			if(GameContext.Instance.WorldModel.TreasureInventory.CountUnplantedTreasures(Mood.MixyMarvellous) > 0)
			{
				_targetMood = Mood.MixyMarvellous;
				SetActiveComponents(_treasure);
				if(GameContext.Instance.WorldModel.HasBeenOnboarded)
				{
					HandleArrow(true, 3.0f);
				}
			}
			else if(GameContext.Instance.WorldModel.TreasureInventory.CountUnplantedTreasures(_targetMood) > 0)
			{
				SetActiveComponents(_treasure);
				if(GameContext.Instance.WorldModel.HasBeenOnboarded)
				{
					HandleArrow(true, 3.0f);
				}
			}
			else
			{
				SetActiveComponents(_goo);
			}

			// The tray is hidden in Tree mode whenever any BigBads exist.
			return showing && GameContext.Instance.WorldModel.BigBads.Count == 0;
		case HeadsUpDisplay.Mode.ChickenPlant:
		case HeadsUpDisplay.Mode.ChickenPlantFeeding:
			if (GameContext.Instance.WorldModel.ChickenPlant.HasRequest()) {
				if (GameContext.Instance.WorldModel.ChickenPlant.RequestedAmount > 0)
				{
					_targetMood = GameContext.Instance.WorldModel.ChickenPlant.RequestedMood;
					SetActiveComponents(_fruit, _gemUI);
				}
				else
				{
					SetActiveComponents(_gemUI);
				}
			}
			else
			{
				SetActiveComponents(null);
			}
			break;
		case HeadsUpDisplay.Mode.RalratecFeeding:
			if(CameraManager.Instance.LockedOnObject is RalratecActor)
			{
				_targetMood = (CameraManager.Instance.LockedOnObject as RalratecActor).Mood;
			}
			SetActiveComponents(_fruit);
			break;

		case HeadsUpDisplay.Mode.Gems:
			SetActiveComponents(_gemUI);
			break;

		case HeadsUpDisplay.Mode.UltimatePlot:
			ShowEpicTokens(true);
			break;

		}

		
		_fruitBowl.SetCalloutShowing(false);

		// useArrow is never true here, so every mode reaching this point destroys any existing
		// arrow.
		HandleArrow(useArrow, 0.35f);

		return showing;
	}

	public void ShowEmptyTray()
	{
		// This reuses the None-mode logic to deactivate every widget, then shows the inner
		// hideable with nothing in it.
		_innerHideable.SetShowing(OnModeChange(HeadsUpDisplay.Mode.None, true), GameConstants.Instance.HUDTransitionTime, null);
	}

	public void RemoveTray()
	{
		_innerHideable.SetShowing(false, GameConstants.Instance.HUDTransitionTime, null);
	}

	/// <summary>
	/// For example, ShowInTray(GOO, GEMS) activates the goo and gem widgets and deactivates the
	/// rest. NONE adds null, which matches nothing.
	/// </summary>
	public void ShowInTray(params Item[] items)
	{
		var components = new System.Collections.Generic.List<Component>();

		for (int i = 0; i < items.Length; ++i) {
			switch (items[i]) {
			case Item.NONE:
				components.Add (null);
				break;

			case Item.FRUIT:
				components.Add (_fruit);
				break;

			case Item.GEMS:
				components.Add (_gemUI);
				break;

			case Item.GOO:
				components.Add (_goo);
				break;

			case Item.TREASURE:
				components.Add (_treasure);
				break;

			case Item.TOKENS:
				components.Add (_epicTokenUI);
				break;

			case Item.FRUITBOWL:
				components.Add (_fruitBowl);
				break;
			}
		}

		SetActiveComponents (components.ToArray ());

		_innerHideable.SetShowing(true, GameConstants.Instance.HUDTransitionTime, null);
	}

	/// <summary>
	/// An item is active only if its reference appears in the list. A null array, as passed by
	/// SetActiveComponents(null), deactivates all of them. Each call builds a new FruitModel for an
	/// active fruit widget.
	/// </summary>
	private void SetActiveComponents(params Component[] components)
	{
		for(int x = 0; x < _items.Length; x++)
		{
			Component item = _items[x];
			bool active = false;

			if (components != null) {
				for (int i = 0; i < components.Length; ++i) {
					if (components[i] == item) {
						active = true;
						break;
					}
				}
			}

			item.gameObject.SetActive(active);
			if(active)
			{
				if(item is FruitUI)
				{
					(item as FruitUI).Setup(new FruitModel(_targetMood, null));
				}
				else if(item is TreasureUI)
				{
					(item as TreasureUI).SetMood(_targetMood);
				}
			}
		}
	}

	/// <summary>
	/// Any old arrow is destroyed immediately before a new one is made, so only one exists. The
	/// delay always applies to the sound, but it is written to the arrow's Fuse only after
	/// onboarding.
	/// </summary>
	private void HandleArrow(bool show, float delay)
	{
		_showingArrow = show;
		if(_arrow != null)
		{
			DestroyImmediate(_arrow);
			_arrow = null;
		}

		if(show)
		{
			_arrow = Instantiate(_arrowPrefab);
			_arrow.transform.SetParent(transform, false);
			_arrow.transform.localPosition = Vector3.zero;
			_arrow.SetActive(true);
			SFXManager.Instance.Play("TrayArrow","UI", delay, null, true);
			if(GameContext.Instance.WorldModel.HasBeenOnboarded)
			{
				_arrow.GetComponent<Fuse>().delay = delay;
			}
		}
	}

	public void ShowEpicTokens(bool show)
	{
		_epicTokenUI.ShowCube(show);
		SetActiveComponents(_epicTokenUI);
	}

	public void ShowArrow(float delay)
	{
		HandleArrow(true, delay);
	}

	/// <summary>
	/// This only deactivates the arrow. It is not destroyed, and IsArrowShowing still reports true.
	/// </summary>
	public void HideArrow()
	{
		if(_arrow != null)
		{
			_arrow.SetActive(false);
		}
	}
}
