/*
 * Publishes the chicken plant fire-token event on the global event bus.
 */
using UnityEngine;

public class ChickenPlantBrokenEggAnimationEvents : MonoBehaviour
{
    public void FireOffEpicToken()
    {
		GameContext.Instance.EventBus.OnChickenPlantFireToken.Publish();
    }
}
