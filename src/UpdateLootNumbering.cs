/*
 * Shows "current / total" while loot boxes are opened. It resets when the loot box panel opens and
 * advances on each opened egg.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateLootNumbering : ViewBehaviour
{
    [SerializeField] private Text numberingText;
    [SerializeField] private Panel _lootBoxOpeningPanel;

    private int _nbrBoxes;
    private int _currentBoxNbr;

    protected override void Init()
    {
        _viewBus.OnLootEggOpened.Subscribe(UpdateNumbering);
        _viewBus.OnLootEggShown.Subscribe(UpdateText);
        _viewBus.OnChangePanel.Subscribe(OnChangePanel);
    }

    private void UpdateNumbering()
    {
        _currentBoxNbr++;
        // Clamped at the total: with 3 boxes it reads 1, 2, 3, then stays at 3.
        if (_currentBoxNbr > _nbrBoxes)
        {
            _currentBoxNbr = _nbrBoxes;
        }
    }

    private void OnChangePanel(string panelName, bool saveToHistory)
    {
        // Matched by GameObject name, so only a change to that panel resets the counter.
        if (_lootBoxOpeningPanel.name == panelName)
        {
            _currentBoxNbr = 1;
            // With no unopened boxes this shows "1 / 0"; the next open clamps it to 0.
            _nbrBoxes = _worldModel.UnopenedLootBoxes.Count;

            UpdateText();
        }
    }

    private void UpdateText()
    {
        numberingText.text = _currentBoxNbr + " / " + _nbrBoxes;
    }
}
