/*
 * Builds the row of mood meter buttons in the constellation map and keeps it in step with the
 * model. Init creates one button per mood value below NUM_MOODS: a plain "More" button for
 * Mood.Other and a meter for every other mood. It also listens for model changes. Enabling the
 * view refreshes each meter's fill from the treasure inventory. Clicking a meter selects it and
 * writes its mood into ConstellationMapModel, and model changes reselect the matching button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ConstellationUIController : ViewBehaviour
{
	public RectTransform meterContainer;
	public GameObject constellationMeterPrefab;
	public GameObject constellationOtherButtonPrefab;
	public ConstellationManager constellationManager;
		
	private List<CollectionConstellation> constellationInfoList;
	private List<ConstellationMeterButton> buttonList;
	private ConstellationMapModel model;

	protected override void Init ()
	{
		model = ConstellationMapModel.Instance;
		model.Dispatch.AddEventListener ("change", onModelChange);

		buttonList = new List<ConstellationMeterButton> ();
				
		for (int i = 0; i < (int)Mood.NUM_MOODS; i++) {

			Mood mood = (Mood)i;
			if (mood == Mood.Other) {
				GameObject button = Instantiate (constellationOtherButtonPrefab) as GameObject;

				button.transform.SetParent (meterContainer);

				// Copying the container's scale and zeroing the position undoes any offset left by
				// SetParent keeping world coordinates.
				button.transform.localScale = meterContainer.transform.localScale;
				button.transform.localPosition = Vector3.zero;

				// The "More" button is not added to buttonList, so selection, lookups and progress
				// updates all skip it.
				SnappyButton buttonObj = button.GetComponent<SnappyButton> ();

				buttonObj.id = "More";
				buttonObj.AddEventListener ("click", onOtherButtonClick);
			} else {

				GameObject button = Instantiate (constellationMeterPrefab) as GameObject;
				button.transform.SetParent (meterContainer);
			
				button.transform.localScale = meterContainer.transform.localScale;
				button.transform.localPosition = Vector3.zero;

				ConstellationMeterButton cmButton = button.GetComponent<ConstellationMeterButton> ();
				cmButton.Init (mood, 0, i);

				SnappyButton buttonObj = button.GetComponent<SnappyButton> ();

				buttonObj.id = cmButton.id;
				buttonObj.AddEventListener ("click", onButtonClick);

				buttonList.Add (cmButton);
			}
		}
	}

	void OnEnable ()
	{
		UpdateProgressBars ();
	}

	private void UpdateProgressBars ()
	{
		for (int i = 0; i < buttonList.Count; i++) {
			Mood mood = buttonList [i].Mood;
			// Init is called again only to refresh the fill. The mood, colour and sprite stay the
			// same.
			buttonList [i].Init (mood, CalculateMoodPercent (mood), i);
		}
	}

	private float CalculateMoodPercent (Mood mood)
	{
		List<string> ids = _viewAssets.MoodTreasures [mood];

		// A mood with no treasure ids reports 0 instead of dividing by zero.
		if (ids.Count == 0) {
			return 0;
		}

		TreasureInventoryModel treasureInventory = _worldModel.TreasureInventory;

		float collectedNum = 0;
		for (int i = 0; i < ids.Count; i++) {
			if (treasureInventory.CollectedTreasureIds.Contains (ids [i])) {
				collectedNum++;
			}
		}

		// collectedNum is a float, so the division gives a fraction: 3 of 12 collected gives 0.25.
		float val = collectedNum / ids.Count;

		Debug.Log (mood.ToString () + " " + collectedNum + "/" + ids.Count + " = " + val);

		return val;
	}

	private void onModelChange ()
	{		
		// All buttons are cleared first, so at most one stays selected. If the current mood has no
		// meter, as with Mood.Other, none is selected.
		DeselectButtons ();
		string moodString = model.CurrentMood.ToString ();

		ConstellationMeterButton button = GetButtonById (moodString);
		if (button != null) {
			button.Selected = true;
		}
	}

	private void onButtonClick (string buttonID)
	{
		DeselectButtons ();
				
		ConstellationMeterButton button = GetButtonById (buttonID);
		if (button != null) {
			button.Selected = true;

			model.CurrentMood = button.Mood;
		}
	}

	private void onOtherButtonClick (string id)
	{
		_viewBus.OnChangePanel.PublishIfValid("ConstellationOtherPanel", true);
	}

	/// <summary>
	/// Searches the list in order by the mood-name id and returns null when no meter matches.
	/// </summary>
	private ConstellationMeterButton GetButtonById (string id)
	{
		foreach (ConstellationMeterButton b in buttonList) {
			if (b.id == id) {
				return b;
			}
		}
		return null;
	}

	private void DeselectButtons ()
	{
		foreach (ConstellationMeterButton b in buttonList) {
			b.Selected = false;
		}
	}
}
