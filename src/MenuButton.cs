/*
 * Toggles a HUD menu callout and swaps the menu and close icons to match its state. Every HUD mode
 * change hides the callout and returns the requested visibility unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(HideableElement))]
public class MenuButton : HudElement
{
    [SerializeField] private HideableElement _callout;
    [SerializeField] private GameObject _menuImage;
    [SerializeField] private GameObject _closeImage;
    [SerializeField] private GameObject _videosButton;

    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        _callout.SetShowing(false, 0.2f);
        UpdateButtons();
        return showing;
    }

    public void ToggleCallout()
    {
        _callout.ToggleShowing(0.2f);
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        // Exactly one of the two icons is active: the menu icon while the callout is hidden, the
        // close icon while it shows.
        _menuImage.SetActive(!_callout.ShouldShow);
        _closeImage.SetActive(_callout.ShouldShow);
        // While the world model has no value for VideosEnabled, the videos button keeps its
        // current state.
        if (GameContext.Instance.WorldModel.VideosEnabled.HasValue)
            _videosButton.SetActive(GameContext.Instance.WorldModel.VideosEnabled.Value);
    }
}
