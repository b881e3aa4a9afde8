// Stand-in for UnityEngine.UI.Toggle (Unity engine): a click flips isOn; turning on tells its group,
// which turns the others off; every change invokes onValueChanged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : UIBehaviour, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool interactable { get; set; } = true;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null) m_Group.RegisterToggle(this);
                if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.IsOnlyOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle here, while Unity's Toggle reacts to the left button
        /// only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable && CanvasGroup.AllowsInteraction(transform)) isOn = !isOn;
        }
    }
}
