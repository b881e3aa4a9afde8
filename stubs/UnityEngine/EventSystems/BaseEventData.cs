// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine): the data every event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }
}
