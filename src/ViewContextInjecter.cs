/*
 * Waits for the game context, then hands it to every ViewBehaviour beneath this object, inactive
 * ones included, which runs their Init. If the event fires again, every Init runs again.
 */
using UnityEngine;

/// <summary>
/// Populates the ViewInterfaces with GameContext
/// </summary>
public class ViewContextInjecter : MonoBehaviour
{
    public GameContext Context { get; private set; }

    private void Awake()
    {
        HZViewEventBus.Instance.OnGameContextAvailable.Subscribe(SaveAndPropegateContext);
    }

    private void SaveAndPropegateContext(GameContext c)
    {
        Context = c;
        var viewInterfaces = transform.GetComponentsInChildren<ViewBehaviour>(true);
        foreach (var viewInterface in viewInterfaces)
        {
            viewInterface.SetContextAndInit(c);
        }
    }
}
