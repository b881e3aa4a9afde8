/*
 * Drives the view of a mood-keyed tree tile. Each UpdateView rebuilds either a tree mesh or an
 * empty plot from the TreeModel, and the tile also reacts to selection, growth, treasure feeding,
 * daily rewards and creep events. UpdateView sets mGarden, which Start, ShowEatTreasure and
 * GiveDailyReward read, so UpdateView must run before them. The event-bus handlers ignore events
 * whose mood or model is not this tile's. Camera framing picks level-specific values from
 * GameContext constants, and the hint logic built in Start is refreshed every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TreeTile : Tile, Selectable
{
    [SerializeField]
    private GameObject _eatTreasureEffect;

    [SerializeField]
    private TreeConfigs _treeConfigs;
	
	[SerializeField]
	private Transform _treeCloneRoot;

	[SerializeField]
	private Transform _treePlotRoot;
	
	[SerializeField]
	private MeshRenderer[] _baseRenderers;
	
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private TreeRenderer _treeRenderer;

	[SerializeField]
	private GameObject[] _levelColliders;

	[SerializeField]
	private MoodTreeMeter _meter;
	
	[SerializeField]
	private Transform _focusEmpty;
	
	[SerializeField]
	private Transform _focusLevel1;
	
	[SerializeField]
	private Transform _focusLevel2;
	
	[SerializeField]
	private Transform _focusLevel3;
	
	[SerializeField]
	private GameObject _emptyPlotPrefab;
	
	[SerializeField]
	private RalratecActorLite _ralratecActorLitePrefab;

	[SerializeField]
	private GameObject _superCharge;

	[SerializeField]
	private GameObject _dailyRewardCharge;

	[SerializeField]
	private Transform _hintAnchor;

	private HintUITreeLogic _hintLogic;

	/// <summary>
	/// Garden for this tile's mood, looked up in UpdateView; it stays null until UpdateView has
	/// run.
	/// </summary>
	private MoodGardenModel mGarden;
    private bool mBeingAttacked;

    /// <summary>
    /// Whether the Ralratec spawn for this tree has already been handled. The first UpdateView
    /// seeds it from the model level, so a tree that is already grown never spawns them.
    /// </summary>
    private bool _hadRalratec;
	/// <summary>
	/// Garden tree level last seen, which ShowEatTreasure uses to tell a level-up apart from a feed
	/// that left the level unchanged.
	/// </summary>
	private int mCurrentLevel;
	private bool hasUpdated;
	private GameObject _currentViewModel;
	private SkinnedMeshRenderer treeRenderer;
	
	/// <summary>
	/// Pool of fruit anchors under _treeCloneRoot. The pool only grows, and UpdateAttachmentPoints
	/// re-poses its first entries for the current config.
	/// </summary>
	private List<Transform> _attachmentPoints = new List<Transform>();
	
	private int sickBoolHash = Animator.StringToHash("IsSick");
	/// <summary>
	/// Handle of the quicksand ambience loop on the empty plot; it is stopped before each rebuild.
	/// </summary>
	private string quicksandSFXID = string.Empty;
	
    public bool BeingAttacked
    {
        set { mBeingAttacked = value; }
    }

	/// <summary>
	/// Config levels 1 and 2 have their own focus, and any other level falls back to the level 3
	/// focus. An empty plot (model level 0) uses _focusEmpty.
	/// </summary>
	public Transform FocusTarget {
		get {
			
			if (!HasTree) { return _focusEmpty; }

			switch (_treeConfigs.GetModelLevel(TileModel as TreeModel)) {
			case 1: return _focusLevel1;
			case 2: return _focusLevel2;
			default: return _focusLevel3;
			}
		}
	}

	public bool HasTree {
		get {
			// Level 0 is the empty plot; any level above zero counts as a tree.
			return (TileModel as TreeModel).Level > 0;
		}
	}
	
	public float CameraDistance {
		get {
			
			if (!HasTree) { return GameContext.Instance.Constants.EmptyTreeDistance; }
			
			switch(_treeConfigs.GetModelLevel(TileModel as TreeModel)) {
			case 1: return GameContext.Instance.Constants.Level1TreeDistance;
			case 2: return GameContext.Instance.Constants.Level2TreeDistance;
			default: return GameContext.Instance.Constants.Level3TreeDistance;
			}
		}
	}
	
	public float CameraAngle {
		get { 
			
			if (!HasTree) { return GameContext.Instance.Constants.EmptyTreeAngle; }
			
			switch(_treeConfigs.GetModelLevel(TileModel as TreeModel)) {
			case 1: return GameContext.Instance.Constants.Level1TreeAngle;
			case 2: return GameContext.Instance.Constants.Level2TreeAngle;
			default: return GameContext.Instance.Constants.Level3TreeAngle;
			}
		}
	}

	public void Start()
	{
		// Reads mGarden, so UpdateView must already have run when Start is called.
		mCurrentLevel = mGarden.Tree.Level;
		GameContext.Instance.EventBus.OnFoliageChange.Subscribe(OnFoliageChange);
		// The hint logic snapshots health and HasTree here; OnFoliageChange and ShowEatTreasure
		// push later changes to it.
		_hintLogic = new HintUITreeLogic(GameContext.Instance.ViewBus, _hintAnchor, Mood, _meter.Health, HasTree);
		HZPureEventBus.Instance.OnCreepEffect.Subscribe(CreateCreepEffect);
		HZPureEventBus.Instance.OnTreeDailyReward.Subscribe(GiveDailyReward);
	}

	public void Update()
	{
		// Only update the hint if this tree is selected, or when the camera is not locked on
		if (CameraManager.Instance.CurrentMode == CameraManager.Mode.LockedOn)
		{
			if (SelectableController.Instance.Is<TreeTile>() && SelectableController.Instance.GetSelected<TreeTile>() == this)
				_hintLogic.Update();
		}
		else
		{
			_hintLogic.Update();
		}
	}
	
	private void OnFoliageChange(Mood mood)
	{
		if (mood != Mood)
		{
			return;
		}
		
		_hintLogic.UpdateHealth(_meter.Health);
	}

	/// <summary>
	/// Depth-first recursion, so every descendant ends up on the given layer.
	/// </summary>
	private void SetLayerRecursively(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		for(int i=0; i<t.childCount; i++)
		{
			SetLayerRecursively(t.GetChild (i), layer);
		}
	}

    public void SetSuperCharged(bool charged)
    {
        _superCharge.SetActive(charged);
    }

    public override void UpdateView()
    {
        base.UpdateView();

		// update model
		if (_currentViewModel == null) {
			// The level seeds _hadRalratec only on the first rebuild, while no view model exists
			// yet.
			_hadRalratec = (TileModel as TreeModel).Level > 0;
		}
		// DestroyImmediate removes the previous mesh or plot at once, not at frame end, before the
		// replacement is built.
		DestroyImmediate(_currentViewModel);
		// The loop is stopped because its emitter, the old plot, has just been destroyed.
		if (quicksandSFXID != string.Empty)
		{
			SFXManager.Instance.StopLoop(quicksandSFXID);
		}

		for (int i = 0; i < _baseRenderers.Length; i++)
        {
            // Reading .material gives each base renderer its own material instance before the
            // _MoonColor tint is set.
            _baseRenderers[i].material.SetColor("_MoonColor", MoodColors.GetColor(TileModel.Mood));
        }
		
		// All level colliders are switched off here, and one is switched back on near the end.
		for (int i = 0; i < _levelColliders.Length; i++) {
			_levelColliders[i].SetActive(false);
		}
		
		TreeModel treeModel = TileModel as TreeModel;
		GameContext.Instance.WorldModel.TryGetMoodGarden(treeModel.Mood, out mGarden);

		if (treeModel.Level > 0) {
            TreeConfig treeConfig = _treeConfigs.GetTreeConfig(treeModel);
			
			// Without a config the method returns early, leaving no view model, every collider off
			// and the meter not updated.
			if (treeConfig == null) {
				Debug.LogError("Could not find config matching tree model", this);
				return;
			}

			_currentViewModel = Instantiate(treeConfig.TreeMeshPrefab);
			_currentViewModel.transform.SetParent(_treeCloneRoot, false);
			
			UpdateAttachmentPoints(treeConfig);
			// On the first growth out of the empty plot, each Ralratec of the tree's mood adjusts
			// the tree's hit points by 0.5 and is spawned; after onboarding it drops following a
			// delay. Setting _hadRalratec afterwards stops later rebuilds from repeating this.
			if (!_hadRalratec) {
				foreach(RalratecModel ralratecModel in GameContext.Instance.WorldModel.Hemkas)
				{
					if (ralratecModel.Mood == treeModel.Mood) {
                        treeModel.AdjustHitPoints(0.5f);
						RalratecActor actor = RalratecView.Instance.SpawnRalratec(ralratecModel, false);
						if (GameContext.Instance.WorldModel.HasBeenOnboarded)
						{
							StartCoroutine(DelayedRalratecDrop(actor));
						}
					}
				}
				_hadRalratec = true;
			}
		}

		else {
			_currentViewModel = Instantiate(_emptyPlotPrefab);
			_currentViewModel.transform.SetParent(_treePlotRoot, false);

			// The returned ID lets the next UpdateView stop this loop.
			quicksandSFXID = SFXManager.Instance.PlayLoop("QuicksandLoop", "Ambience", _currentViewModel.gameObject);

			// The empty plot shows a lightweight Ralratec with a fresh model of the tree's mood,
			// then moves it onto the tile's layer.
			RalratecActorLite ralratecActorLite = Instantiate(_ralratecActorLitePrefab);
			ralratecActorLite.transform.SetParent(_currentViewModel.transform, false);
			ralratecActorLite.transform.localRotation = Quaternion.identity;
			ralratecActorLite.RalratecModel = new RalratecModel(treeModel.Mood, null);
			ralratecActorLite.SetMood(treeModel.Mood);
			ralratecActorLite.Rebind();
			ralratecActorLite.PlayIdleAnimation();
			SetLayerRecursively(ralratecActorLite.transform, gameObject.layer);
		}
			
		_currentViewModel.transform.localRotation = Quaternion.identity;
		_currentViewModel.transform.localPosition = Vector3.zero;

		// Enable the collider for the tree level
		int level = _treeConfigs.GetModelLevel(treeModel);
		// Converts the config level to a zero-based index clamped to the array. With three
		// colliders, level 1 enables index 0 and levels 3 or 5 both enable index 2.
		_levelColliders[Mathf.Clamp(level - 1, 0, _levelColliders.Length-1)].SetActive(true);
		
		// Update animator
		_treeRenderer.UpdateRenderer();
		_animator.SetBool(sickBoolHash, false);

		// update meter model
		_meter.SetModel(treeModel);
		// The meter sits at the tree's rendered height, so the renderer must be updated first.
		_meter.transform.localPosition = new Vector3(0f, _treeRenderer.GetHeight(), 0f);

        if (CameraManager.Instance.LockedOnObject == this && GameContext.Instance.WorldModel.HasBeenOnboarded)
        {
			OpenMeter();
        }

		hasUpdated = true;
	}


	public void OpenMeter()
	{
		_meter.Open();
	}

	public void CloseMeter()
	{
		_meter.Close();
	}
	
	/// <summary>
	/// Turns the actor toward the camera, waits one second, then drops it.
	/// </summary>
	private IEnumerator DelayedRalratecDrop(RalratecActor actor)
	{
		actor.FaceCamera();
		yield return new WaitForSeconds(1.0f);
		actor.Drop(true);
	}

	public void ShowGrowth()
	{
		UpdateView();
		
		if(!GameContext.Instance.WorldModel.HasBeenOnboarded)
		{
			SFXManager.Instance.Play("TreeGrow", "UI");
		}
		
		_animator.SetTrigger("Grow");
		SelectableController.Instance.Deselect();
	}
	
	/// <summary>
	/// Blocks deselection until the three-second callback in OnPromptDismiss clears it. If the
	/// garden level did not change, the dismissal runs at once. Otherwise, after onboarding, a
	/// new-tree or level-up prompt appears and its callback runs the dismissal.
	/// </summary>
	public void ShowEatTreasure(string treasureID)
	{
		UpdateView();
		
         Selrivia.Input.WorldInput.Instance.PreventDeselect = true;

        if(GameContext.Instance.WorldModel.HasBeenOnboarded)
		{
			SFXManager.Instance.Play("TreeGrow", "UI");
		}
		_animator.SetTrigger("Grow");
		_hintLogic.UpdateHasTree(HasTree);
		GameContext.Instance.ViewBus.OnGainExperience.Publish(null, GameConstants.Instance.UpgradeTreeEXP);
		
		if (mCurrentLevel != mGarden.Tree.Level) {
			mCurrentLevel = mGarden.Tree.Level;
		}
		else {
			OnPromptDismiss(treasureID);
			ItemsTray.Instance.HideArrow();
			return;
		}
		
		string message = string.Empty;
		// Level 1 means the tree was just planted; any higher level is a level-up.
		if (mGarden.Tree.Level == 1) {
			message = Translator.Instance.GetCopy("prompt_new_tree");
		}
		else {
			message = Translator.Instance.GetCopy("prompt_tree_level_up");
		}
	
		if (GameContext.Instance.WorldModel.HasBeenOnboarded)
		{
			DialogManager.PushDialog(
				"GlobalPrompt",
				new PromptDialog.Message{
					text = message,
					callback = () => {
						OnPromptDismiss(treasureID);
					}
				}
			);
		}
		else
		{
			OnPromptDismiss(treasureID);
		}
	}
	
	private void GiveDailyReward(Mood mood) {
		if (Mood != mood) {
			return;
		}
		ResetController.TreeDailyReward(true, mood);
		
		if (_meter.IsOpen) {
			_meter.PlayMeterFilledFX();
		}
		
		// Each plant gets one fruit, then random plants get more until MinFruitReward is reached.
		// For example, 2 plants with a minimum of 5 give 2 fruit plus 3 on random plants. With no
		// plants, no fruit spawns.
		int count = 0;
		List<PlantModel> plants = new List<PlantModel>();
		for (int i = 0; i < mGarden.Tiles.Count; ++i) {
			if (mGarden.Tiles[i].Child is PlantModel) {
				plants.Add(mGarden.Tiles[i].Child as PlantModel);
			}
		}
		
		if (plants.Count > 0) {
			foreach (PlantModel plant in plants) {
				FruitController.Instance.SpawnFruitOnPlant(plant);
				count++;
			}
			for (; count < GameConstants.Instance.MinFruitReward; ++count) {
				FruitController.Instance.SpawnFruitOnPlant(plants[Random.Range(0, plants.Count)]);
			}
		}
		
		_dailyRewardCharge.SetActive(true);
		StartCoroutine(DailyRewardEffect());
	}

	private IEnumerator DailyRewardEffect()
	{
		yield return new WaitForSeconds(2.5f);
		_dailyRewardCharge.SetActive(false);
	}

    private void CreateCreepEffect(TreeModel model)
    {
        //See if this is the right tree
        if (TileModel != model)
        {
            return;
        }
        GameObject effect = Resources.Load<GameObject>("Effects/CreepGrowing_FX");
		effect = (GameObject)Instantiate(effect);
		effect.transform.SetParent(transform, false);
    }

    /// <summary>
    /// After 3 seconds, deselection is allowed again and the treasure is published as eaten. After
    /// 6 seconds, the effect is destroyed.
    /// </summary>
    private void OnPromptDismiss(string treasureID)
    {
		
		SFXManager.Instance.Play("TreeLevelUp", "UI");
		
		// Show secondary effect 
		Mood moodOfTreasure = GameContext.Instance.ViewAssets.GetTreasureMood(treasureID);
		GameObject effect = (GameObject)Instantiate(_eatTreasureEffect);
		effect.name = "EatTreasureEffect";
		effect.transform.SetParent(transform, false);
		effect.transform.rotation = transform.rotation;
		
		WaitFor.Wait(3.0f, () => {
			Selrivia.Input.WorldInput.Instance.PreventDeselect = false;
			
			// let views know the treasures was eaten
			GameContext.Instance.EventBus.OnConstellationFromTreasure.Publish(treasureID);
		});
		WaitFor.Wait(6.0f, () => {
			Destroy(effect);
		});
    }
    
    /// <summary>
    /// First grows the pool to the placement count, then poses each anchor; anchors beyond that
    /// count keep their old pose. For example, a pool of 4 with 6 placements creates anchors 4 and
    /// 5, then poses all six.
    /// </summary>
    private void UpdateAttachmentPoints(TreeConfig config)
    {
		for(int i = _attachmentPoints.Count; i < config.FruitPlacements.Count; i++)
		{
			GameObject obj = new GameObject("Fruit attachment point " + i);
			obj.transform.parent = _treeCloneRoot;
			_attachmentPoints.Add(obj.transform);
		}
		
		for(int i = 0; i < config.FruitPlacements.Count; i++)
		{
			TreeConfig.FruitPlacement placement = config.FruitPlacements[i];
			_attachmentPoints[i].localPosition = placement.Position;
			_attachmentPoints[i].localRotation = placement.Rotation;
		}
    }

	/// <summary>
	/// Returns the first anchor with no children, or null when every anchor is occupied or the pool
	/// is empty.
	/// </summary>
	public Transform GetFirstFruitAttachment()
	{
		return _attachmentPoints.Find(a => a.childCount == 0);
	}



	public void OnTapped()
	{
		_animator.SetTrigger("Grow");
	}

	public void SetSick(bool isSick)
	{
		_animator.SetBool(sickBoolHash, isSick);
	}

	/// <summary>
	/// The meter opens when the lock-on finishes, but only if there is a tree and no attack is
	/// flagged. The HUD switches one transition time before the lock-on ends. An empty plot with no
	/// unplanted treasures shows a 5-second help hint.
	/// </summary>
	public void MarkAsSelected()
	{
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0.0f, true);
		float time = CameraManager.Instance.LockOn(this, () => {
			if (!mBeingAttacked && HasTree) {
				OpenMeter();
			}
		});

		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.Tree, time - GameContext.Instance.Constants.HUDTransitionTime, true);

		TreeModel model = TileModel as TreeModel;
		if (model.Level == 0 && GameContext.Instance.WorldModel.TreasureInventory.UnplantedTreasures.Count < 1) {
			SingleHintRequest request = new SingleHintRequest(_hintAnchor, HintUILogic.HintType.HELP, model.Mood, 5.0f, 0, false);
			GameContext.Instance.ViewBus.OnSingleHintRequest.Publish(request);
		}
	}

	/// <summary>
	/// The camera is unlocked only after onboarding. An empty plot also hides its help hint.
	/// </summary>
	public void MarkAsNotSelected()
	{
		_meter.Close();
		if (GameContext.Instance.WorldModel.HasBeenOnboarded) {
			HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0.0f, true);
			float time = CameraManager.Instance.UnlockCamera();
			HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.Game, time - GameContext.Instance.Constants.HUDTransitionTime, true);
		}
		
		TreeModel model = TileModel as TreeModel;
		if (model.Level == 0) {
			GameContext.Instance.ViewBus.OnHideHintUI.Publish(_hintAnchor);
		}
	}
}
