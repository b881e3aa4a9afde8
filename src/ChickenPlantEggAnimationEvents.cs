using UnityEngine;

/// <summary>
/// Publishes the chicken plant break-egg event on the global event bus.
/// </summary>
public class ChickenPlantEggAnimationEvents : MonoBehaviour
{
    public void SwitchToBrokenEgg()
    {
        GameContext.Instance.EventBus.OnChickenPlantBreakEgg.Publish();
    }
}
