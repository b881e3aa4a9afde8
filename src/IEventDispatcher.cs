using UnityEngine.Events;

/// <summary>
/// Keyed string events: listeners are added and removed by event name, and dispatching a name
/// runs its listeners.
/// </summary>
public interface IEventDispatcher
{
    void AddEventListener(string eventName, UnityAction listener);

    void RemoveEventListener(string eventName, UnityAction listener);

    void DispatchEvent(string eventName);
}
