using UnityEngine;

using System;

/// <summary>
/// Fruit controller.
/// </summary>
public class FruitController : PureController
{
	/// <summary>
	/// Fruit reaches the inventory both when picked and when a Ralratec returns it.
	/// </summary>
	public FruitController(GameContext context) : base(context)
	{
		_eventBus.OnPickedFruit.Subscribe(AddFruitToInventory);
		_eventBus.OnRalratecReturnedFruit.Subscribe((RalratecModel _, FruitModel fruit) => AddFruitToInventory(fruit));
		// Giving fruit to a Ralratec counts as consumption; RalratecController subscribes to the same
		// input.
		_inputBus.OnGiveFruitToRalratec.Subscribe((FruitModel fruit, RalratecModel ralratec) => ConsumeFruit(fruit));
		_eventBus.OnHarvestFruit.Subscribe(PickUpFruit);
		_eventBus.OnFruitDestroyed.Subscribe(DestroyFruit);

		Instance = this;
    }

	public static FruitController Instance
	{
		get; private set;
	}

	void ConsumeFruit(FruitModel fruit)
	{
		_eventBus.OnFruitConsumed.Publish(fruit);
		_worldModel.RegisterRalratecFed();
	}

	private void PickUpFruit(FruitModel fruit)
	{
        // Deleted from its parent before being published as picked, which then adds it to the
        // inventory.
        fruit.Delete(_eventBus);
		_worldModel.RegisterFruitPicked();
		_eventBus.OnPickedFruit.Publish(fruit);    
    }

	private void AddFruitToInventory(FruitModel fruit)
	{
		_worldModel.FruitInventory.Inventory.Add(fruit);
		_eventBus.OnFruitObtained.Publish(fruit);
	}


	public void SpawnFruitOnPlant(PlantModel plant)
	{
        // A full plant silently gets no fruit.
        if (!plant.CanHoldMoreFruits) return;

        FruitModel newFruit = new FruitModel(plant.Mood, plant);
		plant.Fruits.Add(newFruit);
		_eventBus.OnPlantGrewFruit.Publish(plant, newFruit);
	}

    private void DestroyFruit(FruitModel fruit)
    {
        fruit.Delete(_eventBus);
    }
}
