/*
 * Plant tile model that holds up to three fruits and registers with TimeKeeper when it is built.
 * As time passes it spends stored minutes in fixed ticks, and each tick may spawn or remove a
 * fruit depending on its garden tree's hit points. RemoveChild is the IParent hook through which a
 * fruit leaves the plant.
 */
using System;
using Polenter.Serialization;
using System.Collections.Generic;

public class PlantModel : TileModel, IParent, ITimeTracking
{
    public PlantModel() {
        Fruits = new List<FruitModel>();
        TimeKeeper.Register(this);
    }

    public PlantModel(Mood mood, IParent parent, int shape) : base(mood, parent) {
        Shape = shape;
        Fruits = new List<FruitModel>();
        TimeKeeper.Register(this);
    }

    public List<FruitModel> Fruits { get; set; }
    public int Shape { get; set; }

	public bool CanHoldMoreFruits { get { return Fruits.Count < 3; } }
	public bool CanHoldMoreFruitsAfterLevelUp { get { return Fruits.Count < 3; } }

	public float StoredMinutes { get; set; }

    /// <summary>
    /// Looked up from the world's mood garden on the first PassTime and kept for later calls.
    /// </summary>
    private TreeModel _tree;
    public bool RemoveChild(TileModel child, HZPureEventBus eventBus) {
        bool removed = Fruits.Remove(child as FruitModel);
        if (removed) {
            eventBus.OnFruitRemovedFromPlant.Publish(this);
        }
        return removed;
    }

    public void PassTime(TimeSpan time) {
        if (_tree == null) {
            _tree = GameContext.Instance.WorldModel.GetMoodGarden(Mood).Tree;
        }
        float fruitTick = GameContext.Instance.Constants.FruitSpawnTick;
        StoredMinutes += (float)time.TotalMinutes;
        float sickThreshold = GameContext.Instance.Constants.TreeSickThreshold;
        float happyThreshold = GameContext.Instance.Constants.TreeHappyThreshold;
        // While the tree is above TreeSickThreshold and the plant has room, each whole
        // FruitSpawnTick may spawn a fruit. The chance grows linearly up to FruitSpawnChance at
        // TreeHappyThreshold.
        while (StoredMinutes > fruitTick) {
            float treeHp = _tree.HitPoints;
            StoredMinutes -= fruitTick;
            if (treeHp > sickThreshold) {
                if (Fruits.Count < 3) {
                    // The weight is (hp - sick) / (happy - sick), clamped to 0..1.
                    float weight = UnityEngine.Mathf.Clamp01((treeHp - sickThreshold) / (happyThreshold - sickThreshold)) * GameContext.Instance.Constants.FruitSpawnChance;
                    if (UnityEngine.Random.value < weight) {
                        FruitController.Instance.SpawnFruitOnPlant(this);
                    }
                }
            } else if (Fruits.Count > 0) {
                // At or below the sick threshold, the first fruit may be removed. The chance rises
                // from 0 at the threshold to FruitDespawnChance at 0 hit points.
                float weight = (1 - (treeHp / sickThreshold)) * GameContext.Instance.Constants.FruitDespawnChance;
                if (UnityEngine.Random.value < weight) {
                    var fruit = Fruits[0];
                    fruit.Delete(GameContext.Instance.EventBus);
                    GameContext.Instance.ViewBus.OnFruitDestroyed.Publish(fruit);
                }
            }
        }
        // The loop already leaves at most one tick stored, so this only turns an exact leftover
        // tick into 0. For example, 10 stored with a tick of 5 leaves 5, and this makes it 0.
        StoredMinutes %= fruitTick;
    }
}
