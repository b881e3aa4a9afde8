/*
 * Builds a grid of collectible elements for the chosen category and marks each one collected or
 * not from the world model. OnEnable and OnCategoryPressed rebuild the grid: the old elements are
 * destroyed, the cell size and spacing are set from LayoutSizes, and new elements are created and
 * keyed by id. UpdateLayout then sets each element's collected state. For treasures, the first
 * element of each mood is registered as that mood's tab target, so OnMoodTabPressed can scroll the
 * grid to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ConstellationOtherUIController : ViewBehaviour {

	public enum LayoutType {
		Treasure = 0,
		Plush    = 1,
	};

	[Serializable]
	public class LayoutCellSize {
		public LayoutType Type;
		public float      Width;
		public float      Height;
		public float      SpacingWidth;
		public float      SpacingHeight;
	};

	/// <summary>
	/// Indexed by the LayoutType value, so entry 0 must describe Treasure and entry 1 Plush. The
	/// Type field is not read here.
	/// </summary>
	public LayoutCellSize[]        LayoutSizes;
	public GridLayoutGroup         ContentGrid;
	public ScrollRect              ScrollContent;
	public CategoryMoodTabController MoodTabController;
	public ConstellationOtherUIElement ElementPrefab;
	public RectTransform           LayoutContainer;
	public Material                SpriteMaterial;

	/// <summary>
	/// Keyed by item id. Init creates it, and BuildLayout and UpdateLayout do nothing until it
	/// exists.
	/// </summary>
	private Dictionary<string, ConstellationOtherUIElement> _layoutElements;
	private LayoutType _currentType;

	protected override void Init () {
		_layoutElements = new Dictionary<string, ConstellationOtherUIElement>();
	}

	void OnEnable() {
		BuildLayout(LayoutType.Treasure);
		UpdateLayout();
	}

	private void UpdateLayout() {
		if(_layoutElements == null) {
			return;
		}

		foreach(KeyValuePair<string, ConstellationOtherUIElement> element in _layoutElements) {

			bool collected = false;

			switch(_currentType) {
				case LayoutType.Treasure:
					// Treasures are checked against the treasure inventory, and every other type
					// against the general collected inventory.
					collected = _worldModel.TreasureInventory.CollectedTreasureIds.Contains(element.Key);
					break;
				default:
					collected = _worldModel.CollectedInventory.Collected.Contains(element.Key);
					break;
			}

			element.Value.UpdateElement(collected);
		}
	}

	public void SnapTo(RectTransform target) {
		RectTransform content = ContentGrid.GetComponent<RectTransform>();
		// The grid and the target scroll together, so this difference does not depend on the
		// current scroll. It measures how far the target sits from the grid origin in scroll view
		// space. Using its y as the content position moves the content by that distance, and x is
		// kept.
		Vector2 offset = ScrollContent.transform.InverseTransformPoint(ContentGrid.transform.position) - ScrollContent.transform.InverseTransformPoint(target.position);
		content.anchoredPosition = new Vector2(content.anchoredPosition.x, offset.y);
	}

	public void OnButtonWorld() {
		_viewBus.OnChangePanel.PublishIfValid("Game", false);
		_viewBus.OnSetContextualMenu.PublishIfValid(ContextualMenuType.World);
	}

	public void OnButtonConstellation() {
		_viewBus.OnChangePanel.PublishIfValid("ConstellationMapPanel", false);  
		_eventBus.OnConstellationsEnter.Publish();
	}

	public void OnCategoryPressed(int typeInt) {
		LayoutType type = (LayoutType)typeInt;
		// _currentType starts as Treasure, the same type OnEnable builds, so pressing the current
		// category never triggers a rebuild.
		if(_currentType == type) {
			return;
		}
		BuildLayout(type);
		UpdateLayout();
	}

	public void OnMoodTabPressed(int moodInt) {
		SnapTo(MoodTabController.GetMoodTabRectTransfrom(moodInt));
	}

	private void BuildLayout(LayoutType type) {
		if(_layoutElements == null) {
			return;
		}
		// Old elements are removed before the grid is resized and the new ones are built.
		_currentType = type;
		RemoveElements();
		SetGrid(type);
		switch(type) {
			case LayoutType.Treasure:
				// The mood tabs are shown only for treasures, because only that layout registers
				// tab targets.
				MoodTabController.Enter();
				BuildTreasureLayout();
				break;
			case LayoutType.Plush:
				MoodTabController.Exit();
				BuildPlushLayout();
				break;
		}
	}

	private void SetGrid(LayoutType type) {
		int index = (int)type;
		ContentGrid.cellSize = new Vector2(LayoutSizes[index].Width, LayoutSizes[index].Height);
		ContentGrid.spacing = new Vector2(LayoutSizes[index].SpacingWidth, LayoutSizes[index].SpacingHeight);
	}

	private void RemoveElements() {
		List<string> keys = new List<string>(_layoutElements.Keys);
		for(int count = 0; count < keys.Count; count++) {
			// Destroy takes effect at the end of the frame. Clear then drops the references, so
			// UpdateLayout will not touch the old elements.
			Destroy(_layoutElements[keys[count]].gameObject);
		}
		_layoutElements.Clear();
	}

	private void BuildTreasureLayout() {
		Dictionary<Mood, List<String>> treasureData = _viewAssets.MoodTreasures;
		Dictionary<string, Sprite> sprites = _viewAssets.TreasureSprites;

		foreach(KeyValuePair<Mood, List<String>> pair in treasureData) {
			Mood mood = pair.Key;
			List<String> treasures = pair.Value;
			for(int count = 0; count < treasures.Count; count++) {
				ConstellationOtherUIElement item = Instantiate(ElementPrefab);
				// Every treasure id must be present in TreasureSprites, and an id listed under two
				// moods would make the Add below throw.
				item.Init(sprites[treasures[count]], treasures[count], SpriteMaterial, LayoutType.Treasure, MoodColors.GetColor(mood));
				item.transform.SetParent(LayoutContainer);
				// Copies the container's scale so new elements match it after reparenting.
				item.transform.localScale = LayoutContainer.localScale;
				item.transform.localPosition = Vector3.zero;

				_layoutElements.Add(treasures[count], item);

				// The first treasure of each mood becomes the scroll target for that mood's tab.
				if(count == 0) {
					MoodTabController.SetMoodTab((int)mood, item.GetComponent<RectTransform>());
				}
			}
		}
	}

	private void BuildPlushLayout() {
		Debug.Log("TODO - Build Plush UI");
	}
}
