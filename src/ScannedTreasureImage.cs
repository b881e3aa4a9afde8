/*
 * Shows the treasure sprite matching a steady zapcode, keyed by the code's decimal string.
 */
using UnityEngine.UI;

public class ScannedTreasureImage : ViewBehaviour
{
    protected override void Init()
    {
        _viewBus.OnZapcodeDetectedSteady.Subscribe(OnZapcodeDetectedSteady);
    }

    private void OnDestroy()
    {
        _viewBus.OnZapcodeDetectedSteady.Unsubscribe(OnZapcodeDetectedSteady);
    }

    private void OnZapcodeDetectedSteady(ulong zapCode)
    {
        // The image is enabled only when a sprite is found; otherwise the sprite is set to null
        // and hidden.
        GetComponent<Image>().enabled = _viewAssets.TreasureSprites.TryGetValue(zapCode.ToString(), out var newSprit);
        GetComponent<Image>().sprite = newSprit;
    }
}
