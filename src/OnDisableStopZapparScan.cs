/*
 * Asks by event for the zapcode camera to stop whenever this component is disabled.
 */
using UnityEngine;

public class OnDisableStopZapparScan : MonoBehaviour
{

	void OnDisable()
	{
		HZViewEventBus.Instance.OnZapcodeCameraStop.Publish();
	}

}
