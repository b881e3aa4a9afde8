/*
 * Announces this object's Camera on OnWorldCameraAvailable in Start and again whenever a
 * treasure-instantiation request arrives. It subscribes in Awake and unsubscribes in OnDestroy, so
 * a destroyed camera stops answering.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class WorldCameraView : MonoBehaviour
{
    private void Awake()
    {
        HZViewEventBus.Instance.OnTreasureInstantiatedRequest.Subscribe(BroadcastWorldCamera);
    }

    private void OnDestroy()
    {
        HZViewEventBus.Instance.OnTreasureInstantiatedRequest.Unsubscribe(BroadcastWorldCamera);
    }

    private void Start()
    {
        HZViewEventBus.Instance.OnWorldCameraAvailable.PublishIfValid(GetComponent<Camera>());
    }

    private void BroadcastWorldCamera()
    {
        HZViewEventBus.Instance.OnWorldCameraAvailable.PublishIfValid(GetComponent<Camera>());
    }
}
