using UnityEngine;

/// <summary>
/// The chicken plant: a selectable tile that asks for gems and fruit of one mood. Its requests
/// live in HintUIChickenPlantLogic (kept in the world model); when one is met the plant lays an
/// egg that breaks open and fires an epic token for a locked collectible.
/// The egg steps follow the animations: laying drops the egg (ChickenPlantAnimationEvents), the
/// egg breaks (ChickenPlantEggAnimationEvents) and the broken egg fires the token
/// (ChickenPlantBrokenEggAnimationEvents).
/// </summary>
public class ChickenPlantTile : Tile, Selectable
{
	[SerializeField]
	private Transform _focusTarget;

	[SerializeField]
	private float _cameraDistance = 5f;

	[SerializeField]
	private float _cameraAngle = 5f;

	/// <summary>
	/// Where the gem request is shown.
	/// </summary>
	[SerializeField]
	private Transform _hintAnchor;

	/// <summary>
	/// Where the fruit request is shown.
	/// </summary>
	[SerializeField]
	private Transform _hintAnchor2;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private GameObject _egg;

	[SerializeField]
	private GameObject _brokenEgg;

	private HintUIChickenPlantLogic _hintLogic;

	/// <summary>
	/// The token inside the current egg, picked when the egg drops; null when there is none.
	/// </summary>
	private string _eggTokenId;

	public Transform FocusTarget {
		get { return _focusTarget != null ? _focusTarget : transform; }
	}

	public float CameraDistance {
		get { return _cameraDistance; }
	}

	public float CameraAngle {
		get { return _cameraAngle; }
	}

	/// <summary>
	/// The world model's chicken plant is set before this tile is spawned, so the request logic
	/// can read it here.
	/// </summary>
	public void Start()
	{
		_hintLogic = new HintUIChickenPlantLogic(GameContext.Instance.WorldModel, GameContext.Instance.ViewBus, _hintAnchor, _hintAnchor2);

		GameContext.Instance.ViewBus.OnChickenPlantLayEgg.Subscribe(LayEgg);
		GameContext.Instance.EventBus.OnChickenPlantDropEgg.Subscribe(DropEgg);
		GameContext.Instance.EventBus.OnChickenPlantBreakEgg.Subscribe(BreakEgg);
		GameContext.Instance.EventBus.OnChickenPlantFireToken.Subscribe(FireToken);
	}

	/// <summary>
	/// Unsubscribes before base.Remove destroys the object so the buses no longer call into it.
	/// </summary>
	public override void Remove()
	{
		GameContext.Instance.ViewBus.OnChickenPlantLayEgg.Unsubscribe(LayEgg);
		GameContext.Instance.EventBus.OnChickenPlantDropEgg.Unsubscribe(DropEgg);
		GameContext.Instance.EventBus.OnChickenPlantBreakEgg.Unsubscribe(BreakEgg);
		GameContext.Instance.EventBus.OnChickenPlantFireToken.Unsubscribe(FireToken);
		base.Remove();
	}

	public void Update()
	{
		// While the camera is locked on something, only the selected plant reminds of its request.
		if (CameraManager.Instance.CurrentMode == CameraManager.Mode.LockedOn)
		{
			if (SelectableController.Instance.Is<ChickenPlantTile>() && SelectableController.Instance.GetSelected<ChickenPlantTile>() == this)
				_hintLogic.Update();
		}
		else
		{
			_hintLogic.Update();
		}
	}

	public bool WantsGem()
	{
		return _hintLogic.Gems > 0;
	}

	public bool WantsFruit(Mood mood)
	{
		return _hintLogic.WantsFruit(mood);
	}

	/// <summary>
	/// Counts the gift against the request; the last gift of a request makes the plant lay its egg.
	/// </summary>
	public void ConsumeItem(HintUILogic.HintType type)
	{
		_animator.SetTrigger("Eat");
		_hintLogic.GiveRequest(type);
	}

	public void MarkAsSelected()
	{
		GameContext.Instance.WorldModel.HasSeenChickenPlant = true;

		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0.0f, true);
		float time = CameraManager.Instance.LockOn(this);
		// The plant's HUD starts one transition time before the camera arrives.
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.ChickenPlant, time - GameContext.Instance.Constants.HUDTransitionTime, true);

		_hintLogic.Show();
		GameContext.Instance.ViewBus.OnChickenPlantSelected.Publish(this, true);
	}

	public void MarkAsNotSelected()
	{
		_hintLogic.Hide();

		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0.0f, true);
		float time = CameraManager.Instance.UnlockCamera();
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.Game, time - GameContext.Instance.Constants.HUDTransitionTime, true);

		GameContext.Instance.ViewBus.OnChickenPlantSelected.Publish(this, false);
	}

	private void LayEgg()
	{
		_animator.SetTrigger("LayEgg");
	}

	/// <summary>
	/// The egg holds a token for one of the collectibles still locked; with none left the egg is
	/// empty.
	/// </summary>
	private void DropEgg()
	{
		UltimateInfo info;
		if (GameContext.Instance.WorldModel.ExperienceSystem.GetUltimateInfo(out info))
		{
			_eggTokenId = info.IconPrefab.name;
		}
		else
		{
			_eggTokenId = null;
		}

		_brokenEgg.SetActive(false);
		_egg.SetActive(true);
	}

	private void BreakEgg()
	{
		_egg.SetActive(false);
		_brokenEgg.SetActive(true);
	}

	/// <summary>
	/// The token flies from the plant to the tray, which adds it to the inventory.
	/// </summary>
	private void FireToken()
	{
		_brokenEgg.SetActive(false);

		if (_eggTokenId == null)
		{
			return;
		}

		string tokenId = _eggTokenId;
		_eggTokenId = null;

		GameContext.Instance.WorldModel.RegisterCubeGiven();
		LocalyticsManager.TagChickenPlantReward("Epic Token", tokenId);
		GameContext.Instance.ViewBus.OnEpicTokenCollectedInWorldSpace.Publish(_brokenEgg.transform, tokenId);
	}
}
