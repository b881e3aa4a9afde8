/*
 * Shows the count of unopened loot boxes on a button that hides itself when there are none.
 * Event-bus subscriptions keep the count in step with received and opened boxes, and a received
 * box also plays a wiggle. Tapping opens the loot box opening panel through the view bus.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootBoxButton : ViewBehaviour
{
    [SerializeField] private Text _counterText;
    [SerializeField] private Animator _animator;
    [SerializeField] private Panel _lootBoxOpeningPanel;

    protected override void Init()
    {
        // Two separate handlers run on each received box: the count update and the wiggle trigger.
        _eventBus.OnLootBoxReceived.Subscribe(_ => UpdateBoxCount());
        _eventBus.OnLootBoxReceived.Subscribe(_ => Wiggle());
        _eventBus.OnLootBoxOpened.Subscribe(_ => UpdateBoxCount());

        UpdateBoxCount();
    }

    private void OnEnable()
    {
        // An animator on an inactive object is not updated, so the count is pushed again here once
        // the button reappears.
        if (_context != null)
        {
            _animator.SetInteger("Count", _worldModel.UnopenedLootBoxes.Count);
        }
    }

    private void UpdateBoxCount()
    {
        // The button's visibility follows the count: zero unopened boxes deactivates it, and any
        // box brings it back.
        gameObject.SetActive(_worldModel.UnopenedLootBoxes.Count > 0);
        if (_animator.isActiveAndEnabled) {
            _animator.SetInteger("Count", _worldModel.UnopenedLootBoxes.Count);
        }
        _counterText.text = _worldModel.UnopenedLootBoxes.Count.ToString();
    }       

    public void OpenTopBox()
    {
        // With no boxes left, the tap is ignored and the panel does not open.
        if (_worldModel.UnopenedLootBoxes.Count == 0) return;

        _viewBus.OnChangePanel.Publish(_lootBoxOpeningPanel.name, true);
    }

    private void Wiggle()
    {
        _animator.SetTrigger("LootBoxObtained");
    }
}
