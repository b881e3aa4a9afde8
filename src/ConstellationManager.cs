using UnityEngine;

/// <summary>
/// Takes the player from the world to the constellations and back. It owns the 3D constellation
/// of one collection (ConstellationView) and the map of all of them (ConstellationMapView), built
/// from the prefabs under the constellation camera, and opens the "ConstellationPanel" dialog over
/// them. Its inputs are the event bus channels: a treasure a tree just ate opens that treasure's
/// constellation, the map and a constellation are entered and selected from the panel, and the
/// views go when the constellations are removed.
/// </summary>
public class ConstellationManager : MonoBehaviour
{
	public static ConstellationManager Instance { get; private set; }

	const string PANEL = "ConstellationPanel";

	[SerializeField]
	private ConstellationView _constellationPrefab;
	[SerializeField]
	private ConstellationMapView _mapPrefab;
	[SerializeField]
	private ConstellationCamera _camera;
	/// <summary>
	/// Where the camera sits in front of a constellation.
	/// </summary>
	[SerializeField]
	private Vector3 _cameraPosition = new Vector3(0f, 0f, -10f);

	private ConstellationView _constellation;
	private ConstellationMapView _map;

	void Awake()
	{
		Instance = this;
		_camera.gameObject.SetActive(false);

		HZPureEventBus eventBus = HZPureEventBus.Instance;
		eventBus.OnConstellationFromTreasure.Subscribe(OnConstellationFromTreasure);
		eventBus.OnConstellationsEnter.Subscribe(OnConstellationsEnter);
		eventBus.OnConstellationSelect.Subscribe(OnConstellationSelect);
		eventBus.OnSwapToConstellation.Subscribe(OnSwapToConstellation);
		eventBus.OnRemoveConstellations.Subscribe(OnRemoveConstellations);
		eventBus.OnConstellationToWorld.Subscribe(OnConstellationToWorld);
	}

	void OnDestroy()
	{
		HZPureEventBus eventBus = HZPureEventBus.Instance;
		eventBus.OnConstellationFromTreasure.Unsubscribe(OnConstellationFromTreasure);
		eventBus.OnConstellationsEnter.Unsubscribe(OnConstellationsEnter);
		eventBus.OnConstellationSelect.Unsubscribe(OnConstellationSelect);
		eventBus.OnSwapToConstellation.Unsubscribe(OnSwapToConstellation);
		eventBus.OnRemoveConstellations.Unsubscribe(OnRemoveConstellations);
		eventBus.OnConstellationToWorld.Unsubscribe(OnConstellationToWorld);
	}

	/// <summary>
	/// From the world to the constellation of the selected mood.
	/// </summary>
	public void WorldToConstellation()
	{
		Mood mood = GameContext.Instance.WorldModel.SelectedMood.Value;
		ShowConstellation(GameContext.Instance.ViewAssets.ConstellationsFromMood(mood)[0], null);
		OpenPanel(null);
	}

	/// <summary>
	/// Back from the scanner to the constellation panel under it; the scan removed the views, so
	/// the selected mood's constellation is built again.
	/// </summary>
	public void ScanToConstellation()
	{
		Mood mood = GameContext.Instance.WorldModel.SelectedMood.Value;
		ShowConstellation(GameContext.Instance.ViewAssets.ConstellationsFromMood(mood)[0], null);
		DialogManager.GoBack();
	}

	/// <summary>
	/// Debug: collects every treasure of the constellation showing and records its outfit.
	/// </summary>
	public void UnlockCurrentOutfit()
	{
		_constellation.ForceUnlock();
		_constellation.EnsureUnlocked();
	}

	/// <summary>
	/// The tree has eaten the treasure: its constellation opens and a shooting star unlocks the
	/// treasure's point.
	/// </summary>
	void OnConstellationFromTreasure(string treasureID)
	{
		CollectionConstellation info = GameContext.Instance.ViewAssets.ConstellationFromScanCode(treasureID);
		ShowConstellation(info, treasureID);
		_constellation.EffectToTreasure();
		OpenPanel(treasureID);
	}

	/// <summary>
	/// The map of all constellations replaces the one showing; from the world (the HUD's button),
	/// the panel opens over it too, and its close button leads back.
	/// </summary>
	void OnConstellationsEnter()
	{
		RemoveViews();
		EnterCamera();

		_map = Instantiate(_mapPrefab);
		_map.transform.SetParent(transform, false);
		_map.Init(GameContext.Instance.WorldModel, HZPureEventBus.Instance, _camera);
		OpenPanel(null);
	}

	/// <summary>
	/// A constellation picked on the map, by asset name.
	/// </summary>
	void OnConstellationSelect(string name)
	{
		ShowConstellation(GameContext.Instance.ViewAssets.ConstellationFromName(name), null);
	}

	/// <summary>
	/// A constellation picked on the panel, by id within its mood.
	/// </summary>
	void OnSwapToConstellation(string id, Mood mood)
	{
		if (_constellation != null && _constellation.Info.id == id)
		{
			return;
		}

		foreach (CollectionConstellation info in GameContext.Instance.ViewAssets.ConstellationsFromMood(mood))
		{
			if (info.id == id)
			{
				ShowConstellation(info, null);
				return;
			}
		}
	}

	void OnRemoveConstellations()
	{
		RemoveViews();
		_camera.gameObject.SetActive(false);
	}

	void OnConstellationToWorld()
	{
		_camera.gameObject.SetActive(false);
	}

	/// <summary>
	/// Replaces whatever shows with the constellation of info; treasureID names the point still
	/// to unlock, or is null.
	/// </summary>
	void ShowConstellation(CollectionConstellation info, string treasureID)
	{
		RemoveViews();
		EnterCamera();

		_constellation = Instantiate(_constellationPrefab);
		_constellation.name = "Constellation_" + info.name;
		_constellation.transform.SetParent(transform, false);
		_constellation.Init(_camera, info, treasureID, GameContext.Instance.WorldModel, HZPureEventBus.Instance, GameContext.Instance.ViewAssets);
		_constellation.ShowConstellation(true);
		_constellation.ActiveRalratec = true;
		_constellation.Orbit(true);
		_constellation.ZoomEnter();
	}

	void EnterCamera()
	{
		_camera.gameObject.SetActive(true);
		_camera.Init(_cameraPosition);
	}

	/// <summary>
	/// The panel goes over the game; during onboarding it takes the place of the onboarding step,
	/// which then has nothing to return to.
	/// </summary>
	void OpenPanel(string message)
	{
		if (DialogManager.Current != null && DialogManager.Current.Name == PANEL)
		{
			return;
		}

		if (GameContext.Instance.WorldModel.HasBeenOnboarded)
		{
			DialogManager.PushDialog(PANEL, message);
		}
		else
		{
			DialogManager.ReplaceDialog(PANEL, message);
		}
	}

	void RemoveViews()
	{
		if (_constellation != null)
		{
			_constellation.Remove();
			Destroy(_constellation.gameObject);
			_constellation = null;
		}

		if (_map != null)
		{
			_map.Remove();
			Destroy(_map.gameObject);
			_map = null;
		}
	}
}
