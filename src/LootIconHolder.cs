/*
 * Shows up to three pickable icons for rewards: treasures, goo and fruit. Each new reward moves
 * the icons already shown into the slots of the next larger layout and adds a new icon in the last
 * slot. Picking an icon plays a tap effect, destroys the icon and posts a sound event. When none
 * remain, it publishes OnAllLootPicked, which lets the egg holder show the next egg. Opening the
 * parent panel destroys any icons left over.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootIconHolder : ViewBehaviour
{
    [SerializeField] private LootIcon _lootIconPrefab;
    [SerializeField] private Sprite _gooSprite;
    [SerializeField] private Sprite _fruitSprite;
    [SerializeField] private Effect _tapEffectPrefab;
    [SerializeField] private TreasureIconLayout[] _treasureIconLayouts;
    [SerializeField] private Panel _parentPanel;

    [SerializeField] private int _maxNbrLootIcons = 3;
    private List<LootIcon> _visibleIcons = new List<LootIcon>();
    private Effect _tapEffect;
    private const string FABRIC_EVENT_ON_PICKED_LOOT_ICON = "OnLootIconPicked";

    protected override void Init()
    {
        _eventBus.OnTreasureObtained.Subscribe(ShowTreasure);
        _eventBus.OnGainedGoo.Subscribe(ShowGoo);

        _eventBus.OnFruitObtained.Subscribe(ShowFruit);
        _viewBus.OnLootIconPicked.Subscribe(OnLootIconPicked);
        _viewBus.OnChangePanel.Subscribe(OnChangePanel);

        // One tap effect is made once and moved to each picked icon, rather than spawning an
        // effect per pick.
        _tapEffect = Instantiate(_tapEffectPrefab);
        _tapEffect.transform.SetParent(transform);
    }

    private void ShowTreasure(TreasureModel treasureModel)
    {
        ShowLootIcon(_viewAssets.TreasureSprites[treasureModel.Id]);
    }

    private void ShowGoo(int gainedGoo, int totalGoo)
    {
        ShowLootIcon(_gooSprite);
    }

    private void ShowFruit(FruitModel fruitModel)
    {
        ShowLootIcon(_fruitSprite);
    }

    private LootIcon CreateLootIcon(Transform parentTransform)
    {
        LootIcon lootIcon = Instantiate(_lootIconPrefab);
        lootIcon.transform.SetParent(parentTransform, false);
        lootIcon.transform.localPosition = Vector3.zero;

        return lootIcon;
    }

    private void PositionLootIcon(LootIcon lootIcon, Transform parentTransform)
    {
        lootIcon.transform.SetParent(parentTransform, false);
        lootIcon.transform.localPosition = Vector3.zero;
    }

    private LootIcon GetChildLootIcon(Transform parentTransform)
    {
        LootIcon lootIcon = parentTransform.GetComponentInChildren<LootIcon>();
        return lootIcon;
    }

    private void ShowLootIcon(Sprite sprite)
    {
        // A fourth reward while three icons are visible gets no icon.
        if (_visibleIcons.Count < 3)
        {
            if (_visibleIcons.Count == 0)
            {
                LootIcon lootIcon = CreateLootIcon(_treasureIconLayouts[0]._lootIconPositions[0]);
                lootIcon.SetIcon(sprite);
                _visibleIcons.Add(lootIcon);
            } else
            if (_visibleIcons.Count == 1)
            {
                // Existing icons are found by searching under their current slot transform, not
                // through _visibleIcons, and are then moved into the new layout's slots.
                LootIcon lootIconOne = GetChildLootIcon(_treasureIconLayouts[0]._lootIconPositions[0]);
                PositionLootIcon(lootIconOne, _treasureIconLayouts[1]._lootIconPositions[0]);
                LootIcon lootIconTwo = CreateLootIcon(_treasureIconLayouts[1]._lootIconPositions[1]);
                lootIconTwo.SetIcon(sprite);
                _visibleIcons.Add(lootIconTwo);

            } else
            if (_visibleIcons.Count == 2)
            {
                LootIcon lootIconOne = GetChildLootIcon(_treasureIconLayouts[1]._lootIconPositions[0]);
                PositionLootIcon(lootIconOne, _treasureIconLayouts[2]._lootIconPositions[0]);
                LootIcon lootIconTwo = GetChildLootIcon(_treasureIconLayouts[1]._lootIconPositions[1]);
                PositionLootIcon(lootIconTwo, _treasureIconLayouts[2]._lootIconPositions[1]);
                LootIcon lootIconThree = CreateLootIcon(_treasureIconLayouts[2]._lootIconPositions[2]);
                lootIconThree.SetIcon(sprite);
                _visibleIcons.Add(lootIconThree);
            }
        }
    }

    private void HideLootIcon(LootIcon lootIcon)
    {
        // The effect is placed at the icon's position before the icon is destroyed.
        _tapEffect.transform.position = lootIcon.transform.position;
        _tapEffect.Play();

        Destroy(lootIcon.gameObject);
        _visibleIcons.Remove(lootIcon);
    }

    private void OnLootIconPicked(LootIcon lootIcon)
    {
        HideLootIcon(lootIcon);
        Fabric.EventManager.Instance.PostEvent(FABRIC_EVENT_ON_PICKED_LOOT_ICON);
        if (_visibleIcons.Count == 0)
        {
            _viewBus.OnAllLootPicked.Publish();
        }
    }

    private void ResetIcons()
    {
        // The loop walks a copy because Remove shrinks _visibleIcons while it is being iterated.
        List<LootIcon> _tempIcons = new List<LootIcon>(_visibleIcons);
        for (int i=0;i<_tempIcons.Count;i++)
        {
            Destroy(_tempIcons[i].gameObject);
            _visibleIcons.Remove(_tempIcons[i]);
        }
    }

    private void OnChangePanel(string panelName, bool savedToHistory)
    {
        // Entering the parent panel clears icons left from before.
        if (panelName == _parentPanel.name)
            ResetIcons();
    }
}
