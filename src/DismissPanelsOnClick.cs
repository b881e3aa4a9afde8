/*
 * On click, asks the view bus for the dismissal-point panel and sets the contextual menu chosen in
 * the inspector.
 */
using Selrivia.Input;
using UnityEngine;
using UnityEngine.EventSystems;

public class DismissPanelsOnClick : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private ContextualMenuType MenuType;

    public void OnPointerClick(PointerEventData eventData)
    {
        HZViewEventBus.Instance.OnGoToDismissalPointPanel.PublishIfValid();
        HZViewEventBus.Instance.OnSetContextualMenu.PublishIfValid(MenuType);
    }
}
