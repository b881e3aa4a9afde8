/*
 * Shows the bracelet connection state as a tinted icon, and starts or stops the connection as the
 * UI moves into and out of the ConnectBracelet panel. Update reads BraceletManager.Instance each
 * frame and takes its colors from the shared BraceletStatusIconColors asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class BraceletStatusIcon : MonoBehaviour
{
    enum IconState {
        BlueToothOff,
        BlueToothOnAndIdle,
        Scanning,
        Connecting,
        Connected,
        RecentlyDisconnected
    }

    [SerializeField]
    private BraceletInterface _braceletInterface;

    [SerializeField]
    private Image _image;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private BraceletStatusIconColors _colors;

    private IconState _iconState;
    private float _stateChangeTime;

    // Use this for initialization
    void Awake() {
        _button.onClick.AddListener(HandleClick);
        HZViewEventBus.Instance.OnPanelTransitionBegan.Subscribe(OnPanelChange);
    }

    void OnPanelChange(string previousPanel, string targetPanel) {
        // Entering the panel starts a scan. Leaving it drops any attempt that has not reached
        // Connected, while a live connection is kept.
        if (targetPanel == "ConnectBracelet") {
            BraceletManager.Instance.StartScan();
        } else if (previousPanel == "ConnectBracelet" && BraceletManager.Instance.CurrentState != BraceletManager.State.Connected) {
            BraceletManager.Instance.Disconnect();
        }
    }

    void HandleClick() {
    }

    void Update() {
        // Seconds since _stateChangeTime, which drives both the pulse and the fade.
        var elapsedTime = Time.time - _stateChangeTime;

        switch (BraceletManager.Instance.CurrentState) {
            case BraceletManager.State.None:
                _image.color = _colors.blueToothOff;
                break;
            case BraceletManager.State.Initializing:
                _image.color = _colors.blueToothOnAndIdle;
                break;
            case BraceletManager.State.Scanning:
                // PingPong over a length of 1 swings the blend 0 to 1 and back every 2 seconds.
                _image.color = Color.Lerp(_colors.blueToothScanning1, _colors.blueToothScanning2, 
                    Mathf.PingPong(elapsedTime, 1f));
                break;
            case BraceletManager.State.Connecting:
            case BraceletManager.State.Subscribing:
                _image.color = Color.Lerp(_colors.blueToothConnecting1, _colors.blueToothConnecting2,
                    Mathf.PingPong(elapsedTime, 1f));
                break;
            case BraceletManager.State.Connected:
                var color = _colors.blueToothConnected;
                // Alpha stays at 1 until 9 s, then falls to 0.25 by 9.75 s; for example 9.5 s
                // gives 0.5. Failed has no case, so the icon keeps its last color.
                color.a = Mathf.Clamp(10f - elapsedTime, 0.25f, 1f);
                _image.color = color;
                break;
        }
    }
}
