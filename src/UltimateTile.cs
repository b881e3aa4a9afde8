/*
 * Shows an ultimate tile as either its unlocked prefab or a locked marker with a translucent icon,
 * according to the UltimateModel. The tile copies that object's camera framing into its own
 * properties. Selecting it locks the camera and switches the HUD, and mood-level events call
 * EpicUnlock once tokens and level meet the prefab's requirements.
 */
using UnityEngine;

public class UltimateTile : Tile, Selectable
{
	[SerializeField]
	private ParticleSystem _unlockEffect;

	[SerializeField]
	private ParticleSystem _collectEffect;

	private UltimateInfo _prefab;
	private GameObject _currentObject;
	
	
	/// <summary>
	/// Copied from the spawned object in UpdateView, so these stay unset until the view is built.
	/// </summary>
	public Transform FocusTarget { get; private set; }
	public float CameraDistance { get; private set; }
	public float CameraAngle { get; private set; }

	public UltimateModel UltimateModel { get { return TileModel as UltimateModel; } }
	public UltimateInfo UltimateInfo { get { return _prefab; } }
	
	
	protected override void Awake()
	{
		base.Awake();
		// Subscribed here and removed in OnDestroy, so the bus stops calling a destroyed tile.
		HZPureEventBus.Instance.OnAdvanceMoodLevel.Subscribe(OnNewMoodLevel);
	}

	private void OnDestroy()
	{
		HZPureEventBus.Instance.OnAdvanceMoodLevel.Unsubscribe(OnNewMoodLevel);
	}

	public override void UpdateView()
	{
		if (UltimateModel == null) {
			return;
		}

		if (_prefab == null) {
			// The prefab is loaded once from Resources/Ultimates/<name> and reused on later
			// rebuilds.
			_prefab = Resources.Load<UltimateInfo>("Ultimates/" + UltimateModel.UltimateName);
		}

		if (_currentObject != null) {
			Destroy(_currentObject);
		}
		
		GameContext.Instance.WorldModel.AddUltimateTile(this);

		if (UltimateModel.IsUnlocked) {
			UltimateInfo instance = Instantiate(_prefab);
			_currentObject = instance.gameObject;
			FocusTarget = instance.FocusTarget;
			CameraDistance = instance.CameraDistance;
			CameraAngle = instance.CameraAngle;
		}
		else {
			UltimateMarker marker = Instantiate(_prefab.MarkerPrefab);
			if (_prefab.IconPrefab != null) {
				GameObject icon = Instantiate(_prefab.IconPrefab);
				icon.transform.SetParent(marker.ModelContainer, false);
				
				// set the material transparency
				MeshRenderer[] renderers = icon.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer renderer in renderers)
				{
					// Locked icons are drawn at 0.7 opacity.
					renderer.material.SetFloat("_Opacity", 0.7f);
				}
			}
			_currentObject = marker.gameObject;
			FocusTarget = marker.FocusTarget;
			CameraDistance = marker.CameraDistance;
			CameraAngle = marker.CameraAngle;
		}
		
		_currentObject.transform.SetParent(transform, false);
	}
	
	public void EpicUnlock()
	{
		_unlockEffect.Play();
		UltimateModel.TokensRemaining = 0;
		// The model is marked unlocked before UpdateView, so the rebuild spawns the unlocked
		// prefab instead of the marker.
		UltimateModel.IsUnlocked = true;
		UpdateView();
		LocalyticsManager.TagEpicUnlock(UltimateInfo);
		SFXManager.Instance.Play("UltimateUnlock", "Ultimates");
		SaveController.SaveWorldBackup();
	}

	public void CollectToken()
	{
		_collectEffect.Play();
		SFXManager.Instance.Play("UltimateProgress", "Ultimates");
	}

	public void MarkAsSelected()
	{
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0.0f, true);
		float time = CameraManager.Instance.LockOn(this);
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.UltimatePlot, time - GameContext.Instance.Constants.HUDTransitionTime, true);
	}

	public void MarkAsNotSelected()
	{
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0.0f, true);
		float time = CameraManager.Instance.UnlockCamera();
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.Game, time - GameContext.Instance.Constants.HUDTransitionTime, true);
	}
	
	private void OnNewMoodLevel(int level)
	{
		// Needs enough tokens and RequiredLevel <= level + 1. With RequiredLevel 3, level 2
		// qualifies and level 1 does not. Already-unlocked tiles are skipped.
		if (UltimateModel != null && !UltimateModel.IsUnlocked && UltimateModel.TokensCollected >= UltimateInfo.RequiredTokens && UltimateInfo.RequiredLevel <= level + 1) {
			EpicUnlock();
		}		
	}
}
