// Stand-in for UnityEngine.UI.Button (Unity engine): a click from the EventSystem invokes onClick
// while the button is active, interactable and not inside a non-interactable CanvasGroup.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public bool interactable { get; set; } = true;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable && CanvasGroup.AllowsInteraction(transform)) onClick.Invoke();
        }
    }
}
