// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine): the data every event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public bool used { get; private set; }
        public void Use() { used = true; }
        public void Reset() { used = false; }
    }
}
