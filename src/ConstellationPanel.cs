/*
 * Runs the constellation dialog. A row of treasure meters, one per mood plus a collections meter,
 * shows the current mood, and that mood decides whether the collectibles panel is open.
 * Constellation swaps arrive through the event bus, and OnConstellationChange keeps CurrentMood
 * and the mood item index in step. Pointer events from ScrollPane are passed on to
 * ConstellationModel. Before onboarding is done, the dialog runs a chain of onboarding texts, each
 * one's callback showing the next, and the close button stays closed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConstellationPanel : HanazukiDialog { 

	public Camera                        UICamera;
	public GameObject 			         TreasureMeterPrefab;
	public RectTransform		         TreasureMeterContainer;
	public MoodItemUIController	         MoodItemUI;
	public ScrollPane                    ScrollPane;
	public ConstellationCollectiblesPanel CollectiblesPanel;

	public SlidePanel CloseButton;
	public SlidePanel ScanButton;
	public GameObject ScanArrow;

	/// <summary>
	/// Guards the subscriptions and meter building, so calling Initialize again adds no duplicate
	/// listeners or meters.
	/// </summary>
	private bool _initialized = false;
	private string mMessage = string.Empty;

	private Mood _currentMood;
	private string _mode = string.Empty;
	
	private List<TreasureMeterController> mTreasureMeters;
	
	public override void Initialize () {

		base.Initialize();

		if(!_initialized) {

			GameContext.Instance.ViewBus.OnMoodItemSelection.Subscribe(MoodItemSelected);

			GameContext.Instance.EventBus.OnTreasureMeterClick.Subscribe(OnTreasureMeterClick);
			GameContext.Instance.EventBus.OnTreasureCollected.Subscribe(OnTreasureCollected);
			GameContext.Instance.EventBus.OnSwapToConstellation.Subscribe(OnConstellationChange);

			int index = 0;
			foreach(MoodColorPair mcp in MoodColors.MoodColorPairs) {
				BuildTreasureMeter(mcp, index);
				index ++;
			}
			// A null pair builds the extra collections meter for Mood.Other, placed after all the
			// mood meters.
			BuildTreasureMeter(null, index);
			CollectiblesPanel.Init();

			ScrollPane.Dispatch.AddEventListener("pointerDown", OnPanelDown);
			ScrollPane.Dispatch.AddEventListener("pointerUp", OnPanelUp);
			ScrollPane.Dispatch.AddEventListener("drag", OnPanelDrag);
			ScrollPane.Dispatch.AddEventListener("swipeLeft", OnPanelSwipeLeft);
			ScrollPane.Dispatch.AddEventListener("swipeRight", OnPanelSwipeRight);

			_initialized = true;
		}

	}

	public override void Show (object message) {
		ScanArrow.SetActive(false);
		CloseButton.ForceClose();
		ScanButton.ForceClose();
		// A null message leaves mMessage unchanged, so a later show without a message re-enters
		// from the last treasure id.
		if(message != null) {
			mMessage = message.ToString();
		}
		base.Show (message);
	}

	protected override void DelayedShow() {

		if(!GameContext.Instance.WorldModel.HasBeenOnboarded) {
			OnboardingManager.Instance.DisableInput();
			StartCoroutine(LittleDreamer12());
		}

		// The meters stay hidden during onboarding.
		TreasureMeterContainer.gameObject.SetActive(GameContext.Instance.WorldModel.HasBeenOnboarded);

		// An empty message enters on the world model's selected mood; otherwise the message is
		// treated as a treasure scan code.
		if(mMessage == string.Empty) {
			EnterDefault();
		} else {
			OnConstellationEnterFromTreasure(mMessage);
		}

		if(GameContext.Instance.WorldModel.HasBeenOnboarded) {
			CloseButton.Open(0.5f);
			ScanButton.Open(0.5f);
		}
	}

	public void EnterDefault() { 
		UpdateFillAmounts();
		// The CurrentMood setter also refreshes the meter selection and opens or closes the
		// collectibles panel.
		CurrentMood = GameContext.Instance.WorldModel.SelectedMood.Value;
		MoodItemUI.CurrentMood = CurrentMood;
		MoodItemUI.CurrentIndex = 0;
	}

	public void OnConstellationEnterFromTreasure(string treasureID) {
		UpdateFillAmounts();
		CollectionConstellation constellation = GameContext.Instance.ViewAssets.ConstellationFromScanCode(treasureID);
		CurrentMood = constellation.mood;
		MoodItemUI.CurrentMood = CurrentMood;
	}

	public void OnCloseButtonClick() {
		OnButtonPressWorld();
	}

	public void OnScanButtonClick() {
		DialogManager.ReplaceDialog("ScanZapCode");
		GameContext.Instance.EventBus.OnRemoveConstellations.Publish();  
	}

	private IEnumerator LittleDreamer12() {
		
		// The first onboarding text appears 4 seconds after the dialog shows.
		yield return new WaitForSeconds(4.0f);
		
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_12", OnboardingManager.Placement.Left, Constellations1);
	}

	private void Constellations1() {
		OnboardingManager.Instance.ShowText("onboarding_constellations_1", OnboardingManager.Placement.Left, Constellations2);
	}

	private void Constellations2() {
		OnboardingManager.Instance.ShowText("onboarding_constellations_2", OnboardingManager.Placement.Left, Constellations3);
	}

	private void Constellations3() {
		// Constellations4 is a coroutine, so the callback has to start it rather than call it.
		OnboardingManager.Instance.ShowText("onboarding_constellations_3", OnboardingManager.Placement.Left,	() => {			StartCoroutine(Constellations4());		});
	}

	private IEnumerator Constellations4() {
		OnboardingManager.Instance.ShowText("onboarding_constellations_4", OnboardingManager.Placement.Left, Constellations5);
		ScanButton.Open(0.5f);
		// The arrow appears once the scan button's 0.5 s open has had time to play.
		yield return new WaitForSeconds(0.5f);
		ScanArrow.SetActive(true);
		SFXManager.Instance.Play("OnboardingArrowShow", "UI", 0.25f);
	}

	private void Constellations5() {
		ScanArrow.SetActive(false);
		OnboardingManager.Instance.ShowText("onboarding_constellations_5", OnboardingManager.Placement.Left, ShowOnboardingBack);
	}

	private void ShowOnboardingBack() {
		OnButtonPressWorld();
		OnboardingManager.Instance.HideAllText();
	}

	private void UpdateTreasureMeters() {
		foreach(TreasureMeterController meter in mTreasureMeters) {
			if(meter.Mood == CurrentMood) {
				meter.Selected = true;
			} else {
				meter.Selected = false;
			}
		}
	}

	/// <summary>
	/// The order matters: the meters are updated first, then Mode switches the collectibles panel,
	/// with Mood.Other meaning collectibles.
	/// </summary>
	public Mood CurrentMood {
		get {
			return _currentMood;
		}
		set {
			_currentMood = value;
			UpdateTreasureMeters();   
			Mode = value == Mood.Other ? ConstellationModel.MODE_COLLECTIBLES : ConstellationModel.MODE_CONSTELLATIONS;
		}
	}

	string Mode {
		set {
			// _mode starts empty, so the first mood assignment always opens or closes the panel.
			// After that, the panel is touched only when the mode actually changes.
			if(_mode == value) {
				return;
			}
			_mode = value;
			if(_mode == ConstellationModel.MODE_COLLECTIBLES) {
				CollectiblesPanel.Open();
			} else {
				CollectiblesPanel.Close();
			}
		}
		get {
			return _mode;
		}
	}

	void BuildTreasureMeter(MoodColorPair moodColorPair, int index) {

		if(mTreasureMeters == null) {
			mTreasureMeters = new List<TreasureMeterController>();
		}

		var newMeter = Instantiate(TreasureMeterPrefab);
		newMeter.transform.SetParent(TreasureMeterContainer);
		newMeter.transform.localScale = TreasureMeterContainer.transform.localScale;
		newMeter.transform.localPosition = new Vector3(0,0,0);

		TreasureMeterController controller = newMeter.GetComponent<TreasureMeterController>();

		if(moodColorPair != null) {
			newMeter.name = moodColorPair.name;
			controller.Init(moodColorPair.mood, index);
		} else {
			newMeter.name = "Collections Button";
			controller.Init(Mood.Other, index);
		}

		mTreasureMeters.Add(controller);
	}

	/// <summary>
	/// The other moods publish their first constellation, and OnConstellationChange, subscribed to
	/// that event, applies the mood and index.
	/// </summary>
	void OnTreasureMeterClick(Mood mood) {

		// The collections meter has no constellation: it shows the collectibles.
		if(mood == Mood.Other) {
			CurrentMood = mood;
			MoodItemUI.CurrentMood = mood;
			return;
		}
		GameContext.Instance.EventBus.OnSwapToConstellation.Publish(
			GameContext.Instance.ViewAssets.ConstellationsFromMood(mood)[0].id,
			mood
		);
	}

	/// <summary>
	/// The index must fall within the current mood's constellation list.
	/// </summary>
	public void MoodItemSelected(int index) {
		MoodItemUI.CurrentIndex = index;
		GameContext.Instance.EventBus.OnSwapToConstellation.Publish(
			GameContext.Instance.ViewAssets.ConstellationsFromMood(CurrentMood)[MoodItemUI.CurrentIndex].id, 
			CurrentMood
		);
	}

	public void OnButtonPressWorld() {
		// Until onboarding is finished, leaving goes to the send-off dialog instead of the game.
		// Constellations are removed in both cases.
		if(!GameContext.Instance.WorldModel.HasBeenOnboarded) {
			DialogManager.ReplaceDialog("OnboardingSendOff");
		} else {
			SelectableController.Instance.Deselect();
			NavigateTo("Game");
		}
		GameContext.Instance.EventBus.OnRemoveConstellations.Publish();    
	}

	public void OnCollectionsClick() {
		GameContext.Instance.EventBus.OnConstellationsEnter.Publish();
	}

	void OnTreasureCollected() {
		UpdateFillAmounts();
	}

	void UpdateFillAmounts() {
		HashSet<string> collectedTreasures = GameContext.Instance.WorldModel.TreasureInventory.CollectedTreasureIds;
		Dictionary<Mood, List<String>> moodTreasureMap = GameContext.Instance.ViewAssets.MoodTreasures;
		foreach(KeyValuePair<Mood, List<String>> pair in moodTreasureMap) {
			// Skips Other, Count and empty lists, so the division below never has a zero total.
			if(pair.Key == Mood.Other || pair.Key == Mood.Count || pair.Value.Count == 0) { continue; }
			int collected = 0;
			int total = pair.Value.Count;
			for(int count = 0; count < pair.Value.Count; count++) {
				if(collectedTreasures.Contains(pair.Value[count])) {
					collected++;
				}
			}
			foreach(TreasureMeterController controller in mTreasureMeters) {
				if(controller.Mood == pair.Key) {
					// For example, 3 of 8 treasures collected gives a fill of 0.375.
					controller.SetFill((float)collected / (float)total);
				}
			}
		}
	}

	/// <summary>
	/// Called by the collectibles panel after a quick swipe past its left end. The swap event sets
	/// CurrentMood through OnConstellationChange, which closes the collectibles panel.
	/// </summary>
	public void OnSwipedAwayFromCollectibles() {
		// make sure we switch to a treasure
		// and not a plush or a sticker...

		// setup convenience variables here
		List<CollectionConstellation> allConsts = GameContext.Instance.ViewAssets.ConstellationsFromMood(Mood.WackyShocks);
		string firstTreasure = allConsts[allConsts.Count-1].id;


		// now show the treasure panel
		GameContext.Instance.EventBus.OnSwapToConstellation.Publish(
			firstTreasure, 
			Mood.WackyShocks
		);
	}

	/// <summary>
	/// If no id matches, the index is left unchanged; if ids repeat, the last match wins.
	/// </summary>
	void OnConstellationChange(string OutfitID, Mood mood) {
		if(CurrentMood != mood) {
			CurrentMood = mood;
			MoodItemUI.CurrentMood = CurrentMood;
		}
		List<CollectionConstellation> collections = GameContext.Instance.ViewAssets.ConstellationsFromMood(CurrentMood);
		for(int count = 0; count < collections.Count; count ++) {
			if( collections[count].id == OutfitID) {
				MoodItemUI.CurrentIndex = count;
			}
		}
	}

	public void OnPanelDown() {
		ConstellationModel.Instance.OnPointerDown();
	}

	public void OnPanelUp() {
		// ThrowSpeed is set first so it is already current when OnPointerUp runs.
		ConstellationModel.Instance.ThrowSpeed = ScrollPane.ThrowSpeedX;
		ConstellationModel.Instance.OnPointerUp();
	}

	public void OnPanelDrag() {
		ConstellationModel.Instance.Drag = ScrollPane.PointerChangeX;
	}

	public void OnPanelSwipeLeft() {
		ConstellationModel.Instance.OnSwipeLeft();
	}

	public void OnPanelSwipeRight() {
		ConstellationModel.Instance.OnSwipeRight();
	}

	public void Update() {
		// The back button works only while both buttons are open. It returns to the scan dialog
		// when that was the previous dialog, and closes to the game otherwise.
		if(CloseButton.IsOpen && ScanButton.IsOpen && DeviceBackButton.Pressed) {
			if(DialogManager.Previous.Name == "ScanZapCode") {
				OnScanButtonClick();
			} else {
				OnCloseButtonClick();
			}
		}
	}

}
