/*
 * Bowl HUD that shows the total fruit count and a callout with one FruitCounter per mood.
 * EnsureInitialized wires up picking and Ralratec-return events once. After that, each gain plays
 * a sound, refreshes the totals and runs the base world-space gain effect. UpdateCount pushes the
 * refresh on to every counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FruitBowlUI : ResourceUI {
	[SerializeField] private Text _fruitCount;
	[SerializeField] private HideableElement _callOut;
	[SerializeField] private Transform _callOutContainer;
	[SerializeField] private FruitCounter _fruitCounterPrefab;

	private List<FruitCounter> _counters = new List<FruitCounter>();
	private bool _initialized;

	public void EnsureInitialized()
	{
		// This guard stops repeat calls from subscribing the handlers again or spawning a second
		// set of counters.
		if (!_initialized)
		{
			GameContext.Instance.ViewBus.OnPickedFruit.Subscribe((fruit) => {
				OnFruitGained();
			}
			);
			_viewBus.OnRalratecReturnedFruit.Subscribe((actor, model) => {
				OnFruitGained();
			}
			);
			// This runs before any counter exists; each counter fills its own count when SetColor
			// is called below.
			UpdateCount();
			_viewBus.OnPickedFruit.Subscribe(ShowFruitGain);
			_viewBus.OnRalratecReturnedFruit.Subscribe(ShowFruitGain);
			_initialized = true;
			
			foreach (var moodColorPair in MoodColors.MoodColorPairs)
			{
				// MixyMarvellous gets no counter in the callout.
				if (moodColorPair.mood == Mood.MixyMarvellous)
				continue;
				
				var fruitCounter = Object.Instantiate(_fruitCounterPrefab);
				fruitCounter.SetColor(moodColorPair);
				fruitCounter.transform.SetParent(_callOutContainer, false);
				_counters.Add(fruitCounter);
			}
		}
	}

	private void OnFruitGained() {
		SFXManager.Instance.Play("TrayGainedItem", "UI", 0.5f);
		UpdateCount();
	}

	public void UpdateCount()
	{
		_fruitCount.text = GameContext.Instance.WorldModel.FruitInventory.Inventory.Count.ToString();

		foreach (var counter in _counters)
		{
			counter.UpdateCount();
		}
	}

	private void ShowFruitGain(Tile sourceTile)
	{
		OnGainedResourceInWorldSpace(sourceTile.transform);
	}

	/// <summary>
	/// Matches the Ralratec-return event's signature and forwards to the actor overload.
	/// </summary>
	private void ShowFruitGain(RalratecActor actor, FruitModel model)
	{
		ShowFruitGain(actor);
	}

	private void ShowFruitGain(RalratecActor sourceTile)
	{
		OnGainedResourceInWorldSpace(sourceTile.transform);
	}

	public void ToggleCallout()
	{
		// Flips from the callout's current target state, and the prompt sound plays only when
		// opening.
		var show = !_callOut.ShouldShow;
		SetCalloutShowing(show);
		if (show)
		{
			SFXManager.Instance.Play("Prompt", "UI");
		}
	}

	public void SetCalloutShowing(bool showing)
	{
		_callOut.SetShowing(showing, GameConstants.Instance.HUDTransitionTime);
	}
}
