/*
 * Holds one loot icon's sprite and its show and hide animation triggers, and reports a click as a
 * pick on the view event bus.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootIcon : MonoBehaviour
{
    [SerializeField] private Image _iconImage;
    [SerializeField] private Animator _animator;

    public void SetIcon(Sprite sprite)
    {
        _iconImage.sprite = sprite;
    }

    public Sprite GetIcon()
    {
        return _iconImage.sprite;
    }

    public void OnClicked()
    {
        // LootIconHolder handles this event and removes the icon.
        HZViewEventBus.Instance.OnLootIconPicked.Publish(this);
    }

    public void Show()
    {
        _animator.SetTrigger("Show");
    }

    public void Hide()
    {
        _animator.SetTrigger("Hide");
    }
        
}

/// <summary>
/// Holds the slot transforms for one icon layout; LootIconHolder uses layout n, with n+1 slots,
/// when it shows n+1 icons.
/// </summary>
[System.Serializable]
public class TreasureIconLayout
{
    public Transform[] _lootIconPositions;
}
