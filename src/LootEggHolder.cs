/*
 * Spawns one egg or treasure object at a time for the last entry in the world model's unopened
 * loot box list. An egg is shown when the opening panel opens and again after all loot icons are
 * picked. When an egg is opened, it is destroyed and the box is sent to the input bus to be
 * opened. When no boxes remain, the view bus is asked to go to the dismissal panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootEggHolder : ViewBehaviour
{
    [SerializeField] private LootEgg _lootEggPrefab;
    [SerializeField] private LootEgg _lootTreasurePrefab;
    [SerializeField] private Panel _lootBoxOpeningPanel;

    private LootEgg _lootEgg;

    protected override void Init()
    {
        _viewBus.OnChangePanel.Subscribe(OnPanelOpened);
        _viewBus.OnAllLootPicked.Subscribe(ShowNextEgg);
        _viewBus.OnLootEggOpened.Subscribe(HideOpenedEgg);
    }

    private void OnPanelOpened(string panelName, bool saveToHistory)
    {
        if (panelName == _lootBoxOpeningPanel.name)
        {
            ShowNextEgg();
        }
    }

    private void ShowNextEgg()
    {
        // An egg still on screen blocks a new one, so repeated panel or all-picked events don't
        // stack eggs.
        if (_lootEgg == null)
        {
            if (_worldModel.UnopenedLootBoxes.Count > 0)
            {
                ShowEgg();
            }
                else
            {
                _viewBus.OnGoToDismissalPointPanel.PublishIfValid();
            }
        }
    }

    private void ShowEgg()
    {
        // The last entry in the list is the box being opened next, and its type picks which prefab
        // is spawned.
        if (_worldModel.UnopenedLootBoxes[_worldModel.UnopenedLootBoxes.Count-1].LootBoxType == LootBoxType.EGG)
        {
            _lootEgg = Instantiate(_lootEggPrefab);
        }
        if (_worldModel.UnopenedLootBoxes[_worldModel.UnopenedLootBoxes.Count - 1].LootBoxType == LootBoxType.TREASURE)
        {
            _lootEgg = Instantiate(_lootTreasurePrefab);
        }
        // The false argument keeps the prefab's local layout rather than its world position when
        // it is parented here.
        _lootEgg.transform.SetParent(transform, false);
        _lootEgg.Show();
        _viewBus.OnLootEggShown.Publish();
    }

    private void HideEgg()
    {
        if (_lootEgg != null)
        {
            Destroy(_lootEgg.gameObject);
            _lootEgg = null;
        }
    }

    private void HideOpenedEgg()
    {
        HideEgg();
        // The egg reference is cleared first, so the ShowNextEgg that follows picking the loot can
        // spawn the next one.
        var lootBox = _worldModel.UnopenedLootBoxes[_worldModel.UnopenedLootBoxes.Count - 1];
        _inputBus.OnOpenLootBox.PublishIfValid(lootBox);
    }
}
