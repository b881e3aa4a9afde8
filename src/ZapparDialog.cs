/*
 * Runs the code-scanning screen. Show resets the visuals, hands the camera image to the scanner
 * singleton and subscribes to scanner events; DelayedShow asks the camera to start; Hide stops the
 * loop sound and unsubscribes. Once the camera starts, the feed and overlays fade in. A steady
 * detection locks on, and Update waits SUCCESS_DELAY seconds before replacing this dialog with the
 * reward dialog, once per success. Already-scanned, permission and error events show prompts, and
 * acknowledging the error prompt replays the camera-started setup.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ZapparDialog : HanazukiDialog
{
    [SerializeField]
    private RawImage                _cameraOutput;
    [SerializeField]
    private GameObject              _vignette;
    [SerializeField]
    private GameObject              _rays;
    [SerializeField]
    private GameObject              _crossHairs;
    [SerializeField]
    private GameObject              _lockedOn;
    [SerializeField]
    private SlidePanel              _backbutton;
    [SerializeField]
    private GameObject              _cameraAccessPrompt;
    [SerializeField]
    private GameObject              _alreadyScannedPrompt;

    private WebCamTexture editorCamTexture;

    /// <summary>
    /// zapSuccess blocks further detections; screenChangeFlag keeps the dialog swap to once per
    /// success.
    /// </summary>
    private bool zapSuccess = false;
    private float successDelay = 0;
    private const float SUCCESS_DELAY = 1.0f;
    private bool screenChangeFlag;
    private bool isHiding;
    /// <summary>
    /// Id of the running scan loop sound, or empty when none has been started.
    /// </summary>
    private string loopSFXID = string.Empty;

    public override void Show(object message)
    {
        successDelay = SUCCESS_DELAY;
        zapSuccess = false;
        _lockedOn.SetActive(false);
        screenChangeFlag = false;

        _backbutton.ForceClose();
        _cameraOutput.gameObject.SetAlpha(0);
        _vignette.gameObject.SetAlpha(0);
        _rays.gameObject.SetAlpha(0);
        _crossHairs.SetActive(false);

        ZapcodeManager.Instance.cameraImage = _cameraOutput;

        HZViewEventBus.Instance.OnZapcodeCameraStarted.Subscribe(OnCameraStarted);
        HZViewEventBus.Instance.OnZapcodeCameraPermissionDenied.Subscribe(OnPermissionDenied);
        HZViewEventBus.Instance.OnZapcodeDetectedSteady.Subscribe(OnItemZapped);
        HZViewEventBus.Instance.OnZapcodeCameraAlreadyScanned.Subscribe(OnItemAlreadyZapped);
        HZViewEventBus.Instance.OnZapcodeError.Subscribe(OnZapperError);
        base.Show(message);
    }

    protected override void DelayedShow()
    {
        HZViewEventBus.Instance.OnZapcodeCameraStart.Publish();
    }

    public void Update()
    {
        if (zapSuccess)
        {
            // Counts down in scaled time, so 1.0 is about one second at normal time scale.
            if (successDelay > 0.0f)
            {
                successDelay -= Time.deltaTime;
            }
            else if (screenChangeFlag == false)
            {
                Debug.Log("change screen!!!");
                // Skips the swap when there is no scan result or it is an error, but the flag is
                // still set so the swap is not retried.
                if (GameContext.Instance.LastScan != null  && GameContext.Instance.ScanType != GameContext.ScanReward.ERROR)
                {
                    DialogManager.ReplaceDialog("TreasureRecieved", GameContext.Instance.LastScan);
                }
                screenChangeFlag = true;
            }
        }

        // The device back button follows the same path as the on-screen back button.
        if(DeviceBackButton.Pressed)
        {
            OnBackClick();
        }
    }

    public void OnBackClick()
    {
        // When the previous dialog is the constellation panel, the scan returns there through the
        // constellation manager instead of closing.
        if(DialogManager.Previous.Name == "ConstellationPanel")
        {
            ConstellationManager.Instance.ScanToConstellation();
        }
        else
        {
            Close();
        }
    }

    private void OnCameraStarted()
    {
        SFXManager.Instance.Play("ScanOpen", "Scan", 0.5f, null, true);
        // Stops any loop left from an earlier start, so a restart after the error prompt keeps
        // only one loop running.
        if (loopSFXID != string.Empty)
        {
            SFXManager.Instance.StopLoop(loopSFXID);
        }
        loopSFXID = SFXManager.Instance.PlayLoop("ScanLoop", "Scan", null);
        Debug.Log("CAMERA STARTED");
        _lockedOn.SetActive(false);
        zapSuccess = false;

        _cameraOutput.gameObject.AnimateAlphaTo(0.9f, 2.0f, EaseMode.Out, EaseType.Quartic, null, 1.5f);
        _vignette.gameObject.AnimateAlphaTo(1.0f, 2.0f, EaseMode.Out, EaseType.Quartic, null, 0.5f);
        _rays.gameObject.AnimateAlphaTo(0.25f, 2.0f, EaseMode.Out, EaseType.Quartic, null, 0.6f);
        _crossHairs.SetActive(true);
        _backbutton.Open(0.5f);
    }

    private void OnPermissionDenied()
    {
        Debug.Log("PERMISSION DENIED");
        _cameraAccessPrompt.gameObject.SetActive(true);
    }

    public void OnPromptCancel()
    {
        OnBackClick();
    }

    public void OnPromptConfirm()
    {
    }

    /// <summary>
    /// Clearing zapSuccess lets the next detection be accepted.
    /// </summary>
    public void OnAlreadyScannedPromptDismiss()
    {
        _lockedOn.SetActive(false);
        zapSuccess = false;
        _alreadyScannedPrompt.SetActive(false);
    }

    public override void Hide()
    {
        isHiding = true;

        if (loopSFXID != string.Empty)
        {
            SFXManager.Instance.StopLoop(loopSFXID);
        }
        SFXManager.Instance.Play("ScanExit", "Scan", 0, null, true);
        HZViewEventBus.Instance.OnZapcodeCameraStarted.Unsubscribe(OnCameraStarted);
        HZViewEventBus.Instance.OnZapcodeCameraPermissionDenied.Unsubscribe(OnPermissionDenied);
        HZViewEventBus.Instance.OnZapcodeDetectedSteady.Unsubscribe(OnItemZapped);
        HZViewEventBus.Instance.OnZapcodeCameraAlreadyScanned.Unsubscribe(OnItemAlreadyZapped);
        HZViewEventBus.Instance.OnZapcodeError.Unsubscribe(OnZapperError);
        base.Hide();
    }

    private void OnItemZapped(ulong zapcode)
    {
        // Ignores repeat detections until the already-scanned prompt is dismissed or the camera
        // restarts.
        if (zapSuccess)
        {
            return;
        }

        screenChangeFlag = false;
        successDelay = SUCCESS_DELAY;
        zapSuccess = true;
        _lockedOn.SetActive(true);
        SFXManager.Instance.Play("ScanSuccess", "Scan", 0, null, true);
        // Hides the back button at once while the dialog swap is pending.
        _backbutton.Close(0);
    }

    private void OnItemAlreadyZapped()
    {
        _backbutton.Open(0.5f);
        _alreadyScannedPrompt.SetActive(true);
    }

    /// <summary>
    /// Creates a new prompt as a child of this dialog. Its callback replays the camera-started
    /// setup, then destroys the prompt.
    /// </summary>
    private void OnZapperError(string message)
    {
        _backbutton.Open(0.5f);
        PromptDialog dialog = DialogManager.GetDialogPrefab<PromptDialog>("GlobalPrompt");
        dialog = Instantiate<PromptDialog>(dialog);
        dialog.transform.SetParent(transform, false);
        dialog.Show(new PromptDialog.Message() { text = message, callback = 
            () => 
            {
                OnCameraStarted();
                Destroy(dialog.gameObject);
            } });
    }
}
