/*
 * Gem counter in the resource tray that keeps _worldModel.Gems in step with the display. Bus
 * events and world-space taps add gems and record them as given, while consumption subtracts
 * without going below zero. Drags are published on the view bus, and a drop on a chicken plant
 * that wants a gem spends one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemUI : ResourceUI {
	[SerializeField] private Transform	_IconRoot;
	[SerializeField] private GameObject _shadow;

	private const int TOTAL_GEM_SFX_COUNT = 5;
	/// <summary>
	/// Index of the next tap sound, cycling from GemTap1 through GemTap5.
	/// </summary>
	private int currentGemSFXIndex = 1;

	protected override void Init()
	{
		base.Init();

		_eventBus.OnGemCollected.Subscribe(OnGemCollect);
		_eventBus.OnGemsCollected.Subscribe(OnGemsCollect);
		_eventBus.OnGemConsumed.Subscribe(HandleGemConsumed);
		_eventBus.OnGemsConsumed.Subscribe(HandleGemsConsumed);

		_viewBus.OnGemCollectedInWorldSpace.Subscribe(OnGemCollectedInWorld);
	}

	protected override void HandleEnabled() {
		OnResourceAmountChanged(0, _worldModel.Gems);
	}

	protected override void HandleDisabled() {
		
	}

	protected override void HandlePointerDown() {
		SFXManager.Instance.Play("ItemPickup", "UI");
		_viewBus.OnResourceUIGemPointerDown.Publish();
		// The shadow vanishes at once on pick-up and fades back over 0.25 s in OnItemReturning.
		if(_shadow != null)
			_shadow.GetComponent<CanvasGroup>().alpha = 0;
	}

	protected override void HandleDrag(Vector2 pointerPosition, Vector2 delta) {
		_viewBus.OnResourceUIGemDrag.Publish(pointerPosition);
	}

	protected override void HandlePointerUp() {
		_viewBus.OnResourceUIGemPointerUp.Publish();
	}

	protected override bool HandleUpOnChickenPlant(ChickenPlantTile chickenPlant)
	{
		if (chickenPlant.WantsGem()) {
			// Spends the gem before the plant consumes it and the feed is recorded.
			HandleGemConsumed();
			chickenPlant.ConsumeItem(HintUILogic.HintType.GEM);
			_worldModel.RegisterChickenPlantFedGem();
			return true;
		}
		return false;
	}

	protected override void OnItemReturning() {
		if (_shadow != null)
			_shadow.FadeIn(.25f, EaseMode.In);
	}

	private void OnGemCollectedInWorld(Transform trans) {
		SFXManager.Instance.Play("GemTap" + currentGemSFXIndex, "UI");
		SFXManager.Instance.Play("TrayGainedItem", "UI", 0.5f);

		currentGemSFXIndex++;
		// For example, after GemTap5 the index becomes 6 and resets to 1.
		if (currentGemSFXIndex > TOTAL_GEM_SFX_COUNT) {
			currentGemSFXIndex = 1;
		}

		OnGainedResourceInWorldSpace(trans);
		// Adds exactly one gem after the flying effect starts.
		OnGemCollect();
	}

	private void OnGemCollect() {
		_worldModel.Gems++;
		_worldModel.RegisterGemGiven(1);
		OnResourceAmountChanged(0, _worldModel.Gems);
	}

	private void OnGemsCollect(int amount) {
		_worldModel.Gems += amount;
		_worldModel.RegisterGemGiven(amount);
		OnResourceAmountChanged(0, _worldModel.Gems);
	}

	private void HandleGemConsumed()
	{
		_worldModel.Gems--;

		// Clamped at zero, so 0 gems minus one stays 0.
		if (_worldModel.Gems < 0)
		{
			_worldModel.Gems = 0;
		}

		OnResourceAmountChanged(0, _worldModel.Gems);
	}

	private void HandleGemsConsumed(int amount)
	{
		_worldModel.Gems -= amount;

		// For example, 3 gems minus 5 would be -2 and is set to 0.
		if (_worldModel.Gems < 0)
		{
			_worldModel.Gems = 0;
		}

		OnResourceAmountChanged(0, _worldModel.Gems);
	}

}
