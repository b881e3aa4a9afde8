using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clicking this area cancels hide-and-seek on the selected pet. Nothing happens unless the
/// selection is a RalratecActor, and a null conversion only logs a warning.
/// </summary>
public class HideSeekHUDController : MonoBehaviour, IPointerClickHandler {

    public void OnPointerClick(PointerEventData eventData)
    {
        if (SelectableController.Instance.Is<RalratecActor>())
        {
            RalratecActor ralratec = SelectableController.Instance.GetSelected<RalratecActor>();
            if (ralratec == null)
            {
                Debug.LogWarning("Warning: Selected object cannot be converted to ralratecActor");
                return;
            }
            ralratec.CancelHideAndSeek();
        }
    }
}
