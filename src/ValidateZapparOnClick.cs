/*
 * Starts the zapcode camera on click and sends the user to a success or failure panel depending on
 * whether the camera starts or permission is denied.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ValidateZapparOnClick : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private ZapparScanController zapparScanPanel;
    [SerializeField] private Panel validationSuccessTargetPanel;
    [SerializeField] private Panel validationFailureTargetPanel;
    
    private bool subscribed = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The flag stops repeated clicks from adding duplicate handlers before a result arrives.
        if (subscribed == false)
        {
            subscribed = true;

            HZViewEventBus.Instance.OnZapcodeCameraStarted.Subscribe(OnValidationSuccess);
            HZViewEventBus.Instance.OnZapcodeCameraPermissionDenied.Subscribe(OnValidationFailure);
        }
        HZViewEventBus.Instance.OnZapcodeCameraStart.Publish();
        // The camera is sent to the sky each click, whether or not the camera later starts.
        CameraManager.Instance.GoToSky(1f, null);
    }

    private void OnValidationSuccess()
    {
        // The handlers are removed and the flag reset only when the panel change is accepted;
        // otherwise both stay subscribed for the next result.
        if (HZViewEventBus.Instance.OnChangePanel.PublishIfValid(validationSuccessTargetPanel.name, true))
        {
            // Adding this to fix wrong contextual menu at start
            HZViewEventBus.Instance.OnSetContextualMenu.PublishIfValid(ContextualMenuType.Constellation);
            HZViewEventBus.Instance.OnZapcodeCameraStarted.Unsubscribe(OnValidationSuccess);
            HZViewEventBus.Instance.OnZapcodeCameraPermissionDenied.Unsubscribe(OnValidationFailure);
            subscribed = false;
        }
    }

    private void OnValidationFailure()
    {
        // Same rule as success: both handlers are dropped together so the next click subscribes
        // them afresh.
        if (HZViewEventBus.Instance.OnChangePanel.PublishIfValid(validationFailureTargetPanel.name, true))
        {
            HZViewEventBus.Instance.OnZapcodeCameraStarted.Unsubscribe(OnValidationSuccess);
            HZViewEventBus.Instance.OnZapcodeCameraPermissionDenied.Unsubscribe(OnValidationFailure);
            subscribed = false;
        }
    }
}
