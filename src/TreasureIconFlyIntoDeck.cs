/*
 * Flies an icon from the treasure sprite back to its parent when the view moves from a treasure
 * panel to the game panel.
 */
using UnityEngine;

public class TreasureIconFlyIntoDeck : ViewBehaviour
{
    [SerializeField] RectTransform _treasurePageantrySprite;

    float _moveFraction;
    float _moveTarget;
    [SerializeField] float _transitionTime = 0.5f;
    [SerializeField] float _scaleMultiplier = 2f;
    protected override void Init()
    {
        _viewBus.OnPanelTransitionBegan.Subscribe((sourcePanel, targetPanel) =>
        {
            if (sourcePanel == "LootBoxOpening" || sourcePanel == "TreasureRecieved")
            {
                if (targetPanel == "Game")
                {
                    // Jumping to 1 puts the icon on the sprite at double scale. Update then eases
                    // it back at 1/_transitionTime per second, so with 0.5 it reaches the parent
                    // in half a second.
                    _moveFraction = 1;
                    _moveTarget = 0;
                }
            }
        });
    }

    private void Update()
    {
        _moveFraction = Mathf.MoveTowards(_moveFraction, _moveTarget, Time.deltaTime / _transitionTime);
        transform.position = Vector3.Lerp(transform.parent.position, _treasurePageantrySprite.position, _moveFraction);
        transform.localScale = Vector3.Lerp(Vector3.one, _scaleMultiplier * Vector3.one, _moveFraction);
    }
}
