using UnityEngine;

public class SetWorldInputBlockerOnStateChange : ViewBehaviour
{
    [SerializeField]
    string _panelName;
    private bool hasBlocked;

    void Awake()
    {
        // The panel starts blocked so input stays off until a transition into it.
        _viewBus.OnAddInputBlocker.PublishIfValid();
        hasBlocked = true;
    }

    protected override void Init()
    {
        _viewBus.OnPanelTransitionBegan.Subscribe((_, target) => {
            // if we're entering this panel, release the input block
            bool isTargetPanel = target == _panelName;
            if (isTargetPanel && hasBlocked) {
                hasBlocked = false;
                _viewBus.OnRemoveInputBlocker.PublishIfValid();
            }
            // if we're exiting this panel, block the input
            else if (!isTargetPanel && !hasBlocked) {
                hasBlocked = true;
                _viewBus.OnAddInputBlocker.PublishIfValid();
            }
        });
    }
}
