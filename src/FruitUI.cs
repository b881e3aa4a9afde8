/*
 * Draggable fruit slot in the resource tray that shows the current fruit's mesh and count and
 * swaps to newly obtained fruit. Drag phases are published on the view bus together with the
 * active fruit. A drop on a Ralratec, or on a chicken plant that wants that mood, removes one
 * fruit of that mood from the inventory. The shadow fades out while dragging and back in when the
 * item returns or the fruit changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FruitUI : ResourceUI {
	[SerializeField] private RectTransform _fruitIconRoot;
	[SerializeField] private Decorations _decorationMap;
	[SerializeField] private MoodMaterialMap _fruitMaterialMap;
	[SerializeField] private FruitIcon _fruitIcon;
	[SerializeField] private GameObject _shadow;

	private FruitModel _activeFruit;

	protected override void Init()
	{
		// Base Init runs before these subscriptions, and OnDestroy removes them again.
		base.Init();

		_viewBus.OnPickedFruit.Subscribe(ShowFruitGain);
		_viewBus.OnRalratecReturnedFruit.Subscribe(ShowFruitGain);

		_eventBus.OnFruitObtained.Subscribe(ShowFruit);
		_eventBus.OnFruitConsumed.Subscribe(HandleFruitConsumed);
	}
	protected void OnDestroy()
	{
		_viewBus.OnPickedFruit.Unsubscribe(ShowFruitGain);
		_viewBus.OnRalratecReturnedFruit.Unsubscribe(ShowFruitGain);

		_eventBus.OnFruitObtained.Unsubscribe(ShowFruit);
		_eventBus.OnFruitConsumed.Unsubscribe(HandleFruitConsumed);
	}

	private void OnEnable() {
		
	}

	protected override void HandleEnabled() {
		// Re-reads the count on enable, since it may have changed while the slot was hidden; with
		// no fruit the count shows 0.
		if (_activeFruit != null) {
			OnResourceAmountChanged(0, _worldModel.FruitInventory.FruitCount(_activeFruit.Mood));
		} else {
			OnResourceAmountChanged(0, 0);
		}

		if (_activeFruit != null) {
			ShowFruit(_activeFruit);
		}

		// This is published even when no fruit is active, in which case it carries null.
		_viewBus.OnResourceUIFruitVisible.Publish(_activeFruit);

	}

	protected override void HandleDisabled() {
		_viewBus.OnResourceUIFruitHidden.Publish();
	}

	protected override bool HandleUpOnRalratec(RalratecActor hitRalratec) {
		// A full meter or a Ralratec that cannot chew rejects the drop before any fruit is removed.
		if (hitRalratec.Meter.Full || !hitRalratec.CanChew()) return false;

		// Removes fruit of the dragged fruit's mood, and only when the give is valid.
		if (!_inputBus.OnGiveFruitToRalratec.IsValid(_activeFruit, hitRalratec.RalratecModel)) return false;
		_worldModel.FruitInventory.RemoveFruit(_activeFruit.Mood);
		return _inputBus.OnGiveFruitToRalratec.PublishIfValid(_activeFruit, hitRalratec.RalratecModel);
	}

	protected override bool HandleUpOnChickenPlant(ChickenPlantTile chickenPlant)
	{
		// The plant decides by mood. On a match it consumes the item, the inventory loses one
		// fruit, and the shown count is refreshed before the feed is recorded.
		if (chickenPlant.WantsFruit(_activeFruit.Mood)) {
			chickenPlant.ConsumeItem(HintUILogic.HintType.FRUIT);
			_worldModel.FruitInventory.RemoveFruit(_activeFruit.Mood);
			OnResourceAmountChanged(0, _worldModel.FruitInventory.FruitCount(_activeFruit.Mood));
			_worldModel.RegisterChickenPlantFedFruit();
			return true;
		}
		return false;
	}

	protected override void HandlePointerDown() {
		SFXManager.Instance.Play("ItemPickup", "UI");
		_viewBus.OnResourceUIFruitPointerDown.Publish(_activeFruit);
		// The shadow hides while the fruit is held and comes back in OnItemReturning or when a
		// fruit is shown.
		ShowShadow(false);
	}

	protected override void OnItemReturning() {
		ShowShadow(true);
	}	

	protected override void HandlePointerUp() {
		_viewBus.OnResourceUIFruitPointerUp.Publish(_activeFruit);
	}

	protected override void HandleDrag(Vector2 pointerPosition, Vector2 delta) {
		_viewBus.OnResourceUIFruitDrag.Publish(pointerPosition);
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

	private void HandleFruitConsumed(FruitModel pickedFruit) {
		// Only consumption of the fruit this slot shows restores the shadow and refreshes its
		// count; any other fruit is ignored.
		if (pickedFruit == null || _activeFruit == null || pickedFruit != _activeFruit) {
			return;
		}
		ShowShadow(true);
		OnResourceAmountChanged(0, _worldModel.FruitInventory.FruitCount(pickedFruit.Mood));
	}

	public void Setup(FruitModel model)
	{
		// Binds the game context first, because the count lookup below reads _worldModel.
		SetContextAndInit(GameContext.Instance);

		_activeFruit = model;
		// A null model hides the icon and shows a count of 0.
		if (_activeFruit != null) {
			_fruitIconRoot.gameObject.SetActive(true);
			_fruitIconRoot.anchoredPosition = Vector2.zero;

			Material foodMat;
			if (_fruitMaterialMap.TryGetMaterial(model.Mood, 1, out foodMat)) {
				_fruitIcon.SetMeshAndMaterial(_decorationMap.GetFruitmodel(_activeFruit.Mood).GetComponent<MeshFilter>().sharedMesh, foodMat);
			}
		} else {
			_fruitIconRoot.gameObject.SetActive(false);
		}

		ShowShadow(true);
		
		OnResourceAmountChanged(0, model != null ? _worldModel.FruitInventory.FruitCount(model.Mood) : 0);
	}

	private void ShowNextAvailableFruit()
	{
		ShowFruit(_worldModel.FruitInventory.NextFruit);
	}

	private void ShowFruit(FruitModel t)
	{
		// While a fruit is being dragged, incoming fruit does not replace it, so the drop still
		// uses the fruit that was picked up.
		if (_activeFruit != null && _isTrackingPointer) return;

		_activeFruit = t;


		if (_activeFruit != null) {
			if (_fruitIconRoot != null) {
				_fruitIconRoot.gameObject.SetActive(true);
				_fruitIconRoot.anchoredPosition = Vector2.zero;
			}

			Material foodMat;
			if (_fruitMaterialMap.TryGetMaterial(t.Mood, 1, out foodMat)) {
				_fruitIcon.SetMeshAndMaterial(_decorationMap.GetFruitmodel(_activeFruit.Mood).GetComponent<MeshFilter>().sharedMesh, foodMat);
			}
		} else
			if (_fruitIconRoot) {
				_fruitIconRoot.gameObject.SetActive(false);
			}

		ShowShadow(true);
		// Listeners receive the new fruit, or null.
		_viewBus.OnResourceUIFruitChanged.Publish(_activeFruit);

		OnResourceAmountChanged(0, t != null ? _worldModel.FruitInventory.FruitCount(t.Mood) : 0);
	}

	private void ShowShadow(bool doShow)
	{

		// Fades take 0.1 s; if no shadow is assigned, nothing happens.
		if (_shadow != null)
		{
			if (doShow)
				_shadow.FadeIn(.1f, EaseMode.In);
			else
				_shadow.FadeOut(.1f, EaseMode.Out);
		}
	}
}
