/// <summary>
/// Tracks whether any big bad is on the moon through the spawn and last-destroyed events. Each
/// frame it publishes the enable or disable ambience event only when that state changes, so each
/// event fires once per transition.
/// </summary>
public class BigBadAmbienceView : ViewBehaviour
{
    private bool _bigBadsOnMoon;
    private bool _inGamePanel;
    private bool _ambienceEnabled;

    protected override void Init()
    {
        _viewBus.OnBigBadSpawned.Subscribe(t => _bigBadsOnMoon = true);
        _viewBus.OnLastBigBadDestroyed.Subscribe(() =>
        {
            _bigBadsOnMoon = false;
        });
    }

    private void Update()
    {
        bool shouldBeActive = _bigBadsOnMoon;
        if (shouldBeActive && !_ambienceEnabled)
        {
            _viewBus.OnEnableBigBadAmbience.Publish();
            _ambienceEnabled = shouldBeActive;
        }
        else if(!shouldBeActive && _ambienceEnabled) {
            _viewBus.OnDisableBigBadAmbience.Publish();
            _ambienceEnabled = shouldBeActive;
        }
    }
}
