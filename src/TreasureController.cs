/*
 * Removes a treasure from the unplanted inventory once a tree has been grown from it, then
 * announces the consumption; a null treasure is ignored.
 */
using UnityEngine;
using System;

public class TreasureController : PureController
{
    public TreasureController(GameContext context) : base(context)
    {
        _eventBus.OnGrewTreeFromTreasure.Subscribe((_, treasure) =>
        {
            if (treasure != null)
                ConsumeTreasure(treasure);
        });
    }

    void ConsumeTreasure(TreasureModel treasure)
    {
        _worldModel.TreasureInventory.UnplantedTreasures.Remove(treasure);
        _eventBus.OnTreasureConsumed.Publish(treasure);
    }
}
