/*
 * Confirms the mood picked on the mood panel. It grows in and becomes clickable when the panel
 * selects a mood, and on click it either awards a treasure or grants the mood reward and returns
 * to the game. SetGivesTreasure chooses the branch; its flag defaults to false, which picks the
 * reward branch. Onboarding checks in OnConfirm can stop a click before anything is published.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MoodConfirmButton : ViewBehaviour
{
	Button _button;

	Vector3 _targetScale = Vector3.zero;

	/// <summary>
	/// Last mood received from the panel; OnConfirm acts on this value.
	/// </summary>
	Mood _lastMood;

	bool _givesTreasure;

	[SerializeField]
	float _scaleSpeed = 10f;

	[SerializeField]
	int _whiteTreasureChance = 5;
	
	protected override void Init ()
	{
		_button = GetComponent<Button>();
		_button.onClick.AddListener(OnConfirm);
		_button.interactable = false;

		_viewBus.OnMoodPanelMoodSelected.Subscribe(SetMood);
		_viewBus.OnMoodPanelMoodUnselected.Subscribe(UnsetMood);
	}

	public void SetGivesTreasure(bool givesTreasure)
	{
		_givesTreasure = givesTreasure;
	}
	
	void OnEnable ()
	{
		_targetScale = Vector3.zero;
		transform.localScale = Vector3.zero;
	}

	void Update ()
	{
		transform.localScale = Vector3.MoveTowards(transform.localScale, _targetScale, Time.deltaTime * _scaleSpeed);
	}

	void UnsetMood ()
	{
		// Returns early until Init has fetched the button.
		if (_button == null)
		{
			return;
		}

		_targetScale = Vector3.zero;
		_button.interactable = false;
	}

	void SetMood (Mood mood)
	{
		_targetScale = Vector3.one;
		_button.interactable = true;

		_lastMood = mood;
	}

	void OnConfirm ()
	{
		// Before onboarding, confirming FunnySunbeam shows feedback text and does nothing else.
		if (!GameContext.Instance.WorldModel.HasBeenOnboarded && _lastMood == Mood.FunnySunbeam)
		{
			OnboardingManager.Instance.ShowText("onboarding_littledreamer_6_feedback", OnboardingManager.Placement.Center, OnboardingManager.Instance.HideAllText);
			return;
		}

		// Until the third treasure is earned, a mood that already has a tree is refused with the
		// same feedback.
		if (!GameContext.Instance.WorldModel.HasThirdTreasure && GameContext.Instance.WorldModel.GetTree(_lastMood).HasTree)
		{
			OnboardingManager.Instance.ShowText("onboarding_littledreamer_6_feedback", OnboardingManager.Placement.Center, OnboardingManager.Instance.HideAllText);
			return;
		}

		// The first confirm after onboarding that passes the checks sets the third-treasure flag
		// and calls SetBigBadTime with 5.
		if (GameContext.Instance.WorldModel.HasBeenOnboarded && !GameContext.Instance.WorldModel.HasThirdTreasure)
		{
			GameContext.Instance.WorldModel.HasThirdTreasure = true;
			BigBadController.Instance.SetBigBadTime(5f);
		}

		_inputBus.OnSelectMood.Publish(_lastMood);

		if(_givesTreasure)
		{
			// Determine treasure type (white) to award
			TreeTile tree = GameContext.Instance.WorldModel.GetTree(GameContext.Instance.WorldModel.SelectedMood.Value);
			Mood moodToCreate;
			// Random.value lies between 0 and 1, so the default of 5 gives about a 5% chance.
			if (tree.HasTree && Random.value <= (float)_whiteTreasureChance / 100)
			{
				moodToCreate = Mood.MixyMarvellous;
			}
			else
			{
				moodToCreate = GameContext.Instance.WorldModel.SelectedMood.Value;
			}

			// Determine treasure type to award
			List<string> treasureOfType = GameContext.Instance.ViewAssets.MoodTreasures[moodToCreate];

			// Prefers treasures not yet collected; once all are collected, the full list is used
			// again.
			treasureOfType = GameContext.Instance.WorldModel.TreasureInventory.RemoveCollectedTreasures(treasureOfType);

			if (treasureOfType.Count == 0)
			{
				Debug.Log("Ran out of treasure for " + moodToCreate + " to collect - repeating");
				treasureOfType = GameContext.Instance.ViewAssets.MoodTreasures[moodToCreate];
			}

			// Random.Range with ints excludes the upper bound, so the index stays valid for a
			// non-empty list.
			string newTreasure = treasureOfType[Random.Range(0, treasureOfType.Count)];
			Debug.Log("Treasure ID ---- " + newTreasure);
			GameContext.Instance.LastTreasure = new TreasureModel() { Id=newTreasure, Mood=GameContext.Instance.ViewAssets.TreasureMoods[newTreasure] };
			GameContext.Instance.ScanType = GameContext.ScanReward.NONE;

			GameContext.Instance.WorldModel.TreasureInventory.UnplantedTreasures.Add(GameContext.Instance.LastTreasure);

			LocalyticsManager.TagMoodSelect(GameContext.Instance.WorldModel.SelectedMood.Value);
			LocalyticsManager.TagLittleDreamerTreasure(newTreasure);

			GameContext.Instance.WorldModel.RegisterTreasureFromLittleDreamer();
			GameContext.Instance.WorldModel.ResetLittleDreamerTimer();

			// Show menu panel
			DialogManager.ReplaceDialog("TreasureRecieved", GameContext.Instance.LastTreasure.Id);
		}
		else
		{
			// The mood reward is granted only while the reset model's flag is false.
			if (!ResetController.GetModel()._MoodChangeDailyReward) RewardController.Instance.RewardSelectingMood(_lastMood);
			MoodBurstManager.Instance.Burst(3f);
			DialogManager.ReplaceDialog("Game", null);
        }
	}
}
