/*
 * Publishes the chicken plant drop-egg event on the global event bus.
 */
using UnityEngine;

public class ChickenPlantAnimationEvents : MonoBehaviour
{
    public void DropEgg()
    {
        GameContext.Instance.EventBus.OnChickenPlantDropEgg.Publish();
    }
}
