/*
 * Connects view-bus camera start and stop events to the ZapcodeManager on the same object and sets
 * up steady zapcode detection.
 */
using UnityEngine;

[RequireComponent(typeof(ZapcodeManager))]
public class ZapparScanController : MonoBehaviour
{
    private ZapcodeManager _zapcodeManager;
    
    [SerializeField]
    private float _detectionThreshold = 2f;
    
    void Awake()
    {
        // RequireComponent guarantees this component exists.
        _zapcodeManager = GetComponent<ZapcodeManager>();
        
        // The threshold is read once here; changing _detectionThreshold after Awake does not
        // affect the detector.
        SteadyZapcodeDetector scd = new SteadyZapcodeDetector(_detectionThreshold, HZViewEventBus.Instance);
        // Logs every steady code the bus publishes.
        HZViewEventBus.Instance.OnZapcodeDetectedSteady.Subscribe((ulong code) => { Debug.Log("Got zapcode: "+code); });
        
        HZViewEventBus.Instance.OnZapcodeCameraStart.Subscribe(StartCamera);
        HZViewEventBus.Instance.OnZapcodeCameraStop.Subscribe(StopCamera);
    }
    
    void OnDestroy()
    {
        // Removes the start and stop handlers so the bus does not call into a destroyed manager.
        HZViewEventBus.Instance.OnZapcodeCameraStart.Unsubscribe(StartCamera);
        HZViewEventBus.Instance.OnZapcodeCameraStop.Unsubscribe(StopCamera);
    }
    
    void StartCamera()
    {
        _zapcodeManager.StartCamera();
    }
    
    void StopCamera()
    {
        _zapcodeManager.StopCamera();
    }
}
