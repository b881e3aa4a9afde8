/*
 * Drives a circular meter for little dreamer readiness. Each frame it reads the ratio from the
 * world model, eases the fill toward it and turns an end dot with it. When the meter is full, a
 * tap starts camera tracking and switches the HUD to LDC mode, but only while there are no
 * BigBads. When it is not full, a tap toggles the time-remaining panel. The _burst flag makes the
 * full-meter burst and sound fire once on each rise to full, and stops the burst again when it
 * falls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LittleDreamerTimer : MonoBehaviour, IPointerClickHandler
{
    public Image FillImage { get { return _fillImage; } }

    [SerializeField] private Image _fillImage;
    [SerializeField] private float _pullRate;
    [SerializeField] private GameObject _dotEnd;
    [SerializeField] private ParticleSystem _buttonBurstFX;
    [SerializeField] private ParticleSystem _tappableFX;

    [SerializeField] private Button _button;
    [SerializeField] private SetAnimTriggerOnClick _animationOnClick;
    [SerializeField] private PlayAudioOnClick _soundOnClick;
    [SerializeField] private GameObject _onboardingArrow;
    [SerializeField] private LittleDreamerTimeRemainingPanel _timeRemainingPanel;

    private const string FABRIC_EVENT_LITTLE_DREAMER_TIMER_FULL = "LittleDreamerTimerFull";
    private bool hasShownOnboardingArrow = false;

    private void Start()
    {
        EnableButton(false);
        // The time panel is forced shut without animation on start, enable and disable, so it
        // never stays open across the timer being hidden or shown.
        _timeRemainingPanel.Close(false);
        Refresh();
    }

    private void OnEnable()
    {
        _timeRemainingPanel.Close(false);
    }

    private void OnDisable()
    {
        _timeRemainingPanel.Close(false);
    }

    private float targetFill;
    private void Update()
    {
        Refresh();


        // Each frame closes 20% of the gap to the target, so from 0 toward 1 the fill goes 0.2,
        // 0.36, 0.488; the rate is per frame, not per second.
        _fillImage.fillAmount += (targetFill - _fillImage.fillAmount) * 0.2f;
        // The dot turns clockwise with the fill: a fill of 0.5 gives -180 degrees and a full meter
        // a whole turn.
        _dotEnd.transform.localEulerAngles = new Vector3(0, 0, (-360 * _fillImage.fillAmount));
    }

    private bool _burst = false;
    private bool _buttonEnabled = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        // While enabled with BigBads present, neither branch runs, so the tap does nothing.
        if ( _buttonEnabled && GameContext.Instance.WorldModel.BigBads.Count == 0 )
        {
            CameraManager.Instance.StartTracking(LittleDreamerView.Instance.LittleDreamerInstance.transform);
            HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LDC, 0);
        }
        else if (!_buttonEnabled)
        {
            if (_timeRemainingPanel.IsOpen)
                _timeRemainingPanel.Close(false);
            else
                _timeRemainingPanel.Open();
        }
    }

    private void Refresh()
    {
        // With no game context the meter drains toward empty, and the button and effects below are
        // left as they were.
        if (GameContext.Instance == null)
        {
            targetFill = 0;
            return;
        }

        if (GameContext.Instance.WorldModel.HasLittleDreamer)
        {
            targetFill = 1;
        }
        else
        {
            targetFill = GameContext.Instance.WorldModel.GetLittleDreamerRatio();
        }

        EnableButton(targetFill >= 1);
        // The arrow is set every frame, but its sound plays only the first time it appears for
        // this component.
        bool showTreasureOnboarding = targetFill >= 1 && !GameContext.Instance.WorldModel.HasThirdTreasure;
        _onboardingArrow.SetActive(showTreasureOnboarding);
        if (showTreasureOnboarding && !hasShownOnboardingArrow)
        {
            // Show Arrow SFX
            SFXManager.Instance.Play("OnboardingArrowShow", "UI", 0.25f, null, true);
            hasShownOnboardingArrow = true;
        }

        if (targetFill >= 1)
        {
            // The burst, the button and the sound fire only on the frame the meter first becomes
            // full.
            if (!_burst)
            {
                _burst = true;
                _buttonBurstFX.Play(true);
                EnableButton(true);
                SFXManager.Instance.Play(FABRIC_EVENT_LITTLE_DREAMER_TIMER_FULL, "UI", 0f, null, true);
            }

            // The looping tappable effect is restarted whenever it has stopped while full.
            if (_tappableFX.isStopped)
                _tappableFX.Play(true);
        }
        else
        {
            if (_burst)
            {
                _burst = false;
                _buttonBurstFX.Stop(true);
                EnableButton(false);
            }

            if (_tappableFX.isPlaying)
                _tappableFX.Stop();
        }
    }

    private void EnableButton(bool value)
    {
        _buttonEnabled = value;
    }
}
