/*
 * Drives the bracelet connection screen as a small state machine keyed by the string constants
 * none, intro, connect, skip and help. Setting State switches the panels and slide buttons on or
 * off for that state, and entering connect starts a bracelet scan. Show resets to none.
 * DelayedShow then picks intro or connect depending on whether HasBracelet has ever been set, and
 * the click handlers and back button move between states. Each frame, Update eases the bracelet
 * panel toward the position and scale chosen by the current state. Hide disconnects a bracelet
 * that is not connected and returns to none.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScanningDialog : HanazukiDialog 
{
    [SerializeField]
    private GameObject _introPanel;

    [SerializeField]
    private RectTransform _braceletPanel;

    [SerializeField]
    private GameObject _stepsPanel;

    [SerializeField]
    private GameObject _skipPanel;

    [SerializeField]
    private Image _braceletGlow;

    [SerializeField]
    private ConnectBraceletBluetoothPanel _bluetoothPanel;

    [SerializeField]
    private BluetoothHelpPanel _bluetoothHelpPanel;

    [SerializeField]
    private SlidePanel _backButton;

    [SerializeField]
    private SlidePanel _helpButton;

    Vector2 introBraceletPosition = new Vector2(0f, 0f);

    Vector2 connectBraceletPosition = new Vector2(-650f, 0f);

    /// <summary>
    /// Target position and scale that Update eases the bracelet panel toward; only the intro and
    /// connect states change them.
    /// </summary>
    Vector2 targetBraceletPosition;
    float targetBraceletScale;

    const float INTRO_BRACELET_SCALE = 0.75f;

    /// <summary>
    /// Set when the dialog opened straight into connect, so pressing back from connect leaves the
    /// dialog instead of going to intro.
    /// </summary>
    bool introSkipped = false;

    const string STATE_NONE = "none";
    const string STATE_INTRO = "intro";
    const string STATE_CONNECT = "connect";
    const string STATE_HELP = "help";
    const string STATE_SKIP = "skip";

    /// <summary>
    /// Starts empty, so the first assignment, to none in Show, is not skipped by the same-value
    /// check in the setter.
    /// </summary>
    string currentState = string.Empty;

    string State
    {
        get { return currentState; }
        set
        {
            // Assigning the current state again does nothing, so side effects such as StartScan
            // run once per entry into a state, not on repeats.
            if(currentState == value)
            {
                return;
            }
            currentState = value;

            switch(currentState)
            {
                case STATE_NONE:
                    _braceletPanel.gameObject.SetActive(false);
                    _introPanel.SetActive(false);
                    _stepsPanel.SetActive(false);
                    _skipPanel.SetActive(false);
                    _backButton.Close(0);
                    _bluetoothPanel.Close();
                    _helpButton.Close(0);
                    _bluetoothHelpPanel.Close();
                    break;

                case STATE_INTRO:
                    targetBraceletPosition = introBraceletPosition;
                    targetBraceletScale = INTRO_BRACELET_SCALE;
                    _braceletPanel.gameObject.SetActive(true);
                    _introPanel.SetActive(true);
                    _stepsPanel.SetActive(false);
                    _skipPanel.SetActive(false);
                    _backButton.Close(0);
                    _bluetoothPanel.Close();
                    _helpButton.Close(0);
                    _bluetoothHelpPanel.Close();
                    break;

                case STATE_CONNECT:
                    // Every entry into connect starts a new scan, including a return from help.
                    BraceletManager.Instance.StartScan();
                    targetBraceletPosition = connectBraceletPosition;
                    targetBraceletScale = 1f;
                    _braceletPanel.gameObject.SetActive(true);
                    _introPanel.SetActive(false);
                    _stepsPanel.SetActive(true);
                    _skipPanel.SetActive(false);
                    _bluetoothPanel.Open();
                    _backButton.Open(0.5f);
                    _helpButton.Open(0.5f);
                    _bluetoothHelpPanel.Close();
                    break;

                // Skip and help hide the bracelet panel without changing the eased targets, which
                // keep the values from the last intro or connect.
                case STATE_SKIP:
                    _skipPanel.SetActive(true);
                    _braceletPanel.gameObject.SetActive(false);
                    _bluetoothPanel.Close();
                    _introPanel.SetActive(false);
                    _stepsPanel.SetActive(false);
                    _backButton.Open(0);
                    _helpButton.Close(0);
                    _bluetoothHelpPanel.Close();
                    break;

                case STATE_HELP:
                    _braceletPanel.gameObject.SetActive(false);
                    _introPanel.SetActive(false);
                    _stepsPanel.SetActive(false);
                    _skipPanel.SetActive(false);
                    _backButton.Open(0);
                    _bluetoothPanel.Close();
                    _helpButton.Close(0);
                    _bluetoothHelpPanel.Open();
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update () 
    {
        // Each frame closes 20% of the remaining gap. Moving from intro x 0 toward connect x -650,
        // the first frame goes to -130 and the next to -234, approaching -650 without a fixed end
        // time. Because the step is per frame, the speed depends on the frame rate.
        float x = _braceletPanel.anchoredPosition.x;
        float y = _braceletPanel.anchoredPosition.y;

        x += ((targetBraceletPosition.x - x) * 0.2f);
        y += ((targetBraceletPosition.y - y) * 0.2f);

        float scale = _braceletPanel.transform.localScale.x;
        scale += ((targetBraceletScale - scale) * 0.2f);

        _braceletPanel.anchoredPosition = new Vector2(x, y);
        _braceletPanel.transform.localScale = new Vector3(scale, scale, 1);

        // The device back button goes through the same logic as the on-screen back button.
        if(DeviceBackButton.Pressed)
        {
            OnBackClick();
        }
	}

    public override void Show(object message)
    {
        // Falls back to the RiskyRascal glow colour when no mood is selected.
        Color braceletGlowColor = MoodColors.GetSecondaryBrightColor(Mood.RiskyRascal);
        if (GameContext.Instance.WorldModel.SelectedMood.HasValue)
        {
            braceletGlowColor = MoodColors.GetSecondaryBrightColor(GameContext.Instance.WorldModel.SelectedMood.Value);
        }
        _braceletGlow.color = braceletGlowColor;
        _backButton.ForceClose();
        _helpButton.ForceClose();
        _bluetoothPanel.Init(this);
        _braceletPanel.gameObject.SetActive(true);
        _bluetoothHelpPanel.Init();
        // Resets to none before base.Show; the visible state is chosen later in DelayedShow.
        State = STATE_NONE;
        base.Show(message);
    }

    protected override void DelayedShow()
    {
        // HasValue is true once the player has pressed connect or skip before, since both set
        // HasBracelet, whatever its value; such players go straight to connect.
        if(GameContext.Instance.WorldModel.HasBracelet.HasValue)
        {
            introSkipped = true;
            // Position and scale are set directly rather than eased, so the panel starts in place
            // for the chosen state.
            _braceletPanel.anchoredPosition = connectBraceletPosition;
            _braceletPanel.transform.localScale = new Vector3(1, 1, 1);
            State = STATE_CONNECT;
        }
        else
        {
            _braceletPanel.anchoredPosition = introBraceletPosition;
            _braceletPanel.transform.localScale = new Vector3(INTRO_BRACELET_SCALE, INTRO_BRACELET_SCALE, 1);
            State = STATE_INTRO;
        }
    }


    public void OnConnectClick()
    {
        // Records the choice before entering connect; on later showings DelayedShow sees
        // HasBracelet set and skips the intro.
        GameContext.Instance.WorldModel.HasBracelet = true;
        State = STATE_CONNECT;
    }

    public void OnConnectConfirmClick()
    {
        NavigateTo("Game");
    }

    public void OnSkipClick()
    {
        // Stores false rather than clearing the value, which still counts as set for DelayedShow.
        GameContext.Instance.WorldModel.HasBracelet = false;
        State = STATE_SKIP;
    }

    public void OnSkipConfirm()
    {
        NavigateTo("Game");
    }

    public void OnHelpClick()
    {
        State = STATE_HELP;
    }

    public void OnBackClick()
    {
        // Back steps one state back: help goes to connect, skip goes to intro, and connect goes to
        // intro unless the intro was skipped. Intro and none leave the dialog.
        switch(State)
        {
            case STATE_CONNECT:
                if(introSkipped)
                {
                    DialogManager.GoBack();
                }
                else
                {
                    State = STATE_INTRO;
                }
                break;

            case STATE_SKIP:
                State = STATE_INTRO;
                break;

            case STATE_HELP:
                State = STATE_CONNECT;
                break;

            default:
                DialogManager.GoBack();
                break;

        }
    }

    public override void Hide()
    {
        // A bracelet that is in any state other than Connected is disconnected when the dialog
        // hides.
        if(BraceletManager.Instance.CurrentState != BraceletManager.State.Connected)
        {
            BraceletManager.Instance.Disconnect();
        }
        // Setting none closes every panel and button, so the next Show starts from a known layout.
        State = STATE_NONE;

        base.Hide();
    }
}
