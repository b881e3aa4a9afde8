/*
 * Builds the list of mood items for the current mood, one per constellation that the view assets
 * give for that mood, and keeps their selected and collected markers in step. Setting CurrentMood
 * replaces the list, and setting CurrentIndex marks the matching item as selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoodItemUIController : MonoBehaviour
{
	public GameObject MoodItemPrefab;

	public RectTransform MoodItemContainer;
	
	private List<MoodItem> moodItems;

	private Mood _currentMood;

	private int _currentIndex;

	public Mood CurrentMood
	{
		get
		{
			return _currentMood;
		}

		set
		{
			// The guard only skips when the list exists, so the first assignment builds items even
			// if the value equals the default mood.
			if (_currentMood == value && moodItems != null)
			{
				return;
			}

			_currentMood = value;

			ClearMoodItems();

			// Mood.Other leaves an empty but non-null list, so later CurrentIndex sets do not
			// build one.
			if (_currentMood != Mood.Other)
			{
				BuildMoodItems();
			}
		}
	}

	public int CurrentIndex
	{
		get
		{
			return _currentIndex;
		}

		set
		{
			_currentIndex = value;

			// Builds lazily, so an index can be set before any mood has been assigned; the items
			// then use the current mood.
			if (moodItems == null)
			{
				BuildMoodItems();
			}

			for (int i = 0; i < moodItems.Count; i++)
			{
				MoodItem item = moodItems[i];

				if (item.Index == _currentIndex)
				{
					item.Selected = true;
				}
				else
				{
					item.Selected = false;
				}
			}
		}
	}

	public int ItemCount {
		get {
			if (moodItems == null) {
				return 0;
			}

			return moodItems.Count;
		}
	}


	private void ClearMoodItems()
	{
		if (moodItems == null)
		{
			return;
		}

		for (int i = 0; i < moodItems.Count; i++)
		{
			// Destroy takes effect at the end of the frame, while the list is cleared at once.
			Destroy(moodItems[i].gameObject);
		}

		moodItems.Clear();
	}

	private void BuildMoodItems()
	{
		moodItems = new List<MoodItem>();

		List<CollectionConstellation> constellations = GameContext.Instance.ViewAssets.ConstellationsFromMood(CurrentMood);

		for (int i = 0; i < constellations.Count; i++)
		{
			GameObject moodItemObj = Instantiate(MoodItemPrefab);
			MoodItem item = moodItemObj.GetComponent<MoodItem>();

			item.gameObject.transform.SetParent(MoodItemContainer, false);
			
			// MixyMarvellous items start from the GlimmerGlam colour and are flagged so that their
			// hue keeps shifting.
			if (CurrentMood == Mood.MixyMarvellous) {
				item.Init(i, GameContext.Instance.ViewBus, MoodColors.GetColor(Mood.GlimmerGlam), true);
			} else {
				item.Init(i, GameContext.Instance.ViewBus, MoodColors.GetColor(CurrentMood));
			}

			CollectionConstellation constellation = constellations[i];
			// Marks an item as collected when its constellation id is already in the collected
			// inventory.
			item.Collected = GameContext.Instance.WorldModel.CollectedInventory.Collected.Contains(constellation.id);

			moodItems.Add(item);
		}
	}
}
