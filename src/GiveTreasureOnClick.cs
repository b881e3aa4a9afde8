/*
 * Gives one treasure per enable. Enabling resets the click flag and spawns the dreamer object, and
 * disabling destroys it. The first tap waits 1.5 s, then picks an uncollected treasure for the
 * selected mood, or by chance MixyMarvellous. It adds the treasure to the unplanted treasures and
 * opens the received dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GiveTreasureOnClick : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private MoodScreenLittleDreamer _littleDreamer;
	private MoodScreenLittleDreamer _instance;

	private float _time;
	private bool _clicked;

	private int _whiteTreasureChance = 5; //percent

	void OnEnable()
	{
		_time = 0f;
		_clicked = false;
		// Reuses an existing instance; OnDisable clears the field, so each enable normally creates
		// a fresh one.
		_instance = _instance ?? Object.Instantiate(_littleDreamer);
	}

	void OnDisable()
	{
		Destroy(_instance.gameObject);
		_instance = null;
	}

	void Update()
	{
		_time += Time.deltaTime;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// One treasure per visit: later taps wait for the next time the screen opens.
		if (!_clicked)
		{
			_clicked = true;
			StartCoroutine(DelayedClick());
		}
	}

	public IEnumerator DelayedClick()
	{
		yield return new WaitForSeconds(1.5f);

		TreeTile tree = GameContext.Instance.WorldModel.GetTree(GameContext.Instance.WorldModel.SelectedMood.Value);

		Mood mood;
		// With a grown tree, a Random.value at or below 0.05 gives the 5% MixyMarvellous roll.
		if (tree.HasTree && Random.value <= _whiteTreasureChance/100f)
		{
			mood = Mood.MixyMarvellous;
		}
		else
		{
			mood = GameContext.Instance.WorldModel.SelectedMood.Value;
		}

		var treasureTable = GameContext.Instance.ViewAssets.MoodTreasures[mood];
		treasureTable = GameContext.Instance.WorldModel.TreasureInventory.RemoveCollectedTreasures(treasureTable);
		// Once every treasure of the mood is collected, the full table is used again, so a
		// duplicate is given rather than none.
		if (treasureTable.Count == 0)
		{
			Debug.Log("Ran out of treasure for " + mood.ToString() + " to collect - repeating");
			treasureTable = GameContext.Instance.ViewAssets.MoodTreasures[mood];
		}

		// Range with integer bounds excludes the maximum, so the index runs from 0 to Count-1.
		var treasureId = treasureTable[Random.Range(0, treasureTable.Count)];
	

		GameContext.Instance.LastTreasure = new TreasureModel { Id = treasureId, Mood = GameContext.Instance.ViewAssets.TreasureMoods[treasureId] };
		GameContext.Instance.ScanType = GameContext.ScanReward.NONE;

		GameContext.Instance.WorldModel.TreasureInventory.UnplantedTreasures.Add(GameContext.Instance.LastTreasure);

		DialogManager.ReplaceDialog("TreasureRecieved", GameContext.Instance.LastTreasure.Id);

	}
}
