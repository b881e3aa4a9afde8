/*
 * Exposes this object's Canvas as the static MainCanvas, set in Start and again on each
 * treasure-instantiation request. With several instances, whichever set it last wins.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class UICanvasView : MonoBehaviour
{
    public static Canvas MainCanvas { get; private set; }
    
    private void Awake()
    {
        HZViewEventBus.Instance.OnTreasureInstantiatedRequest.Subscribe(BroadcastCanvas);
    }

    private void OnDestroy()
    {
        HZViewEventBus.Instance.OnTreasureInstantiatedRequest.Unsubscribe(BroadcastCanvas);
    }

    private void Start()
    {
        MainCanvas = GetComponent<Canvas>();
    }

    private void BroadcastCanvas()
    {
        MainCanvas = GetComponent<Canvas>();
    }
}
