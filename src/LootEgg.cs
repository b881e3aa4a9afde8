/*
 * Shows a loot egg that changes sprite on each tap and explodes after the last one. Show resets it
 * to the first sprite, and LevelUpEgg publishes a tapped event or, on the final tap, an opened
 * event on the view bus.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootEgg : ViewBehaviour
{
    [SerializeField] private Sprite[] _eggSprites;
    [SerializeField] private Image _eggImage;
    [SerializeField] private Animator _animator;

    private int currentLevel;

    protected override void Init()
    {

    }

    public void Show()
    {
        currentLevel = 0;
        UpdateEggImage();
        _animator.SetTrigger("Show");
    }

    public void Hide()
    {
        _animator.SetTrigger("Hide");
    }
        
    public void LevelUpEgg()
    {
        // With 3 sprites, the first two taps show sprites 1 and 2 and the third tap reaches level
        // 3, which opens the egg instead of indexing past the array.
        currentLevel++;

        if (currentLevel >= _eggSprites.Length)
        {
            _viewBus.OnLootEggOpened.Publish();
            _animator.SetTrigger("Explode");
        }
        else
        {
            _viewBus.OnLootEggTapped.Publish();
            UpdateEggImage();
            _animator.SetTrigger("Tap");
        }
    }

    private void UpdateEggImage()
    {
        _eggImage.sprite = _eggSprites[currentLevel];
    }
}
