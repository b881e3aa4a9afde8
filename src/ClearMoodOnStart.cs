/*
 * Publishes the mood panel's unselect event from Start, when the object first runs.
 */
using UnityEngine;

public class ClearMoodOnStart : MonoBehaviour
{
    private bool _hasPushedClear  = false;

    public ClearMoodOnStart()
    {
    }

    void Start()
    {
        if (!_hasPushedClear)
        {
            HZViewEventBus.Instance.OnMoodPanelMoodUnselected.Publish();
        }
    }
}
