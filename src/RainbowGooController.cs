/*
 * Manages goo puddles and the goo bucket through event subscriptions set up in the constructor.
 * Collecting from a puddle removes a random amount, adds it to the bucket, and deletes the puddle
 * when its size reaches zero. Spawning places a new puddle on a random free ground tile. Each
 * spawn and each depletion re-checks whether another spawn timer is needed, so the timer chain
 * continues until the world holds MaxGooInWorld puddles.
 */
using UnityEngine;
using System;
using Selrivia.Events;

public class RainbowGooController : PureController
{
    public RainbowGooController(GameContext context) : base(context)
    {
        _inputBus.OnCollectGoo.Subscribe(PickUpGooPuddle);
        _timedEventBus.OnGooPuddleSpawnTimer.Subscribe(SpawnGooPuddle);
        _eventBus.OnAddGooToBucket.Subscribe((amount) => AddGooToBucket(amount));
        _eventBus.OnGooPuddleSpawned.Subscribe((_) => CheckGooPuddleSpawn());
        _eventBus.OnGooPuddleDepleted.Subscribe((_) => CheckGooPuddleSpawn());
    }

    void PickUpGooPuddle(GooPuddleModel puddle)
    {
        // Unity's integer Random.Range excludes its upper bound, so the roll runs from
        // GooMinCollectionAmount to GooMaxCollectionAmount minus one. The Min keeps Size from
        // going negative: size 3 with a roll of 5 collects 3 and leaves 0.
        int amountCollected = Mathf.Min(puddle.Size, UnityEngine.Random.Range(_constants.GooMinCollectionAmount, _constants.GooMaxCollectionAmount));
        puddle.Size -= amountCollected;

        _eventBus.OnAddGooToBucket.Publish(amountCollected);
        _eventBus.OnPickedGooFromPuddle.Publish(puddle);

        // Puddle empty
        if (puddle.Size == 0)
        {
            puddle.Delete(_eventBus);
            _worldModel.RegisterGoopPuddleCollected();
            _eventBus.OnGooPuddleDepleted.Publish(puddle);
        }
    }

    void SpawnGooPuddle()
    {
        // The +1 makes GooMaxPuddleSize itself a possible size, because the integer Range excludes
        // its upper bound.
        int size = UnityEngine.Random.Range(_constants.GooMinPuddleSize, _constants.GooMaxPuddleSize + 1);
        GroundModel ground = _worldModel.GetRandomFreeGround(true);
        if (ground == null)
            return;
        GooPuddleModel puddle = new GooPuddleModel(Mood.CheeriePie,ground, size);
        ground.Child = puddle;
        _eventBus.OnGooPuddleSpawned.Publish(puddle);
    }

    /// <summary>
    /// Runs after every spawn and depletion. If no spawn timer is pending and fewer than
    /// MaxGooInWorld puddles exist, it schedules the next spawn. The timer fires SpawnGooPuddle,
    /// whose spawn event calls this method again.
    /// </summary>
    void CheckGooPuddleSpawn()
    {
        // Spawn timer running
        if (_scheduler.GetNextScheduled(_timedEventBus.OnGooPuddleSpawnTimer) != null)
            return;
        // Too many puddles in world
        int count = 0;
        foreach (var ground in _worldModel.GroundTiles)
        {
            if((ground.Child as GooPuddleModel) != null)
            {
                count++;
                if (count >= _constants.MaxGooInWorld)
                    return;
            }
        }
         // Start timer for new puddle
        int intervalSeconds = UnityEngine.Random.Range(_constants.GooMinSpawnTime, _constants.GooMaxSpawnTime + 1);
        _scheduler.Schedule(Now.AddSeconds(intervalSeconds), _timedEventBus.OnGooPuddleSpawnTimer);
    }

    void AddGooToBucket(int amount)
    {
        int currGoo = _worldModel.Goo;
        _worldModel.Goo += amount;
        // The bucket is clamped, and the published gain is the actual change, not the requested
        // amount. With 95 goo, a cap of 100 and 10 added, the bucket ends at 100 and the event
        // reports a gain of 5.
        if (_worldModel.Goo > _constants.MaxGooInBucket)
            _worldModel.Goo = _constants.MaxGooInBucket;
        _eventBus.OnGainedGoo.Publish((_worldModel.Goo - currGoo), _worldModel.Goo);
    }
}
