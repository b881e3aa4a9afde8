/*
 * Builds one effect pool per prefab on Awake and routes start and cancel requests to it. Pools are
 * created first from the explicit pool configs, using their maximum sizes, then for any prefab
 * referenced by an event that has no pool yet, using the default size. Trigger sends START actions
 * to Dispatch and any other action to Cancel. Both look up the pool by prefab and ask it for an
 * effect keyed by the target transform's instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectDispatcher : MonoBehaviour
{
    [SerializeField]
    private EffectConfigs _effectMap;

    private Dictionary<Effect, EffectPool> _effectPoolDictionary;

    private void Awake()
    {
        CreatePools();
    }

    void CreatePools()
    {
        _effectPoolDictionary = new Dictionary<Effect, EffectPool>();

        var eventPoolConfigs = _effectMap.PoolConfigs;

        for (int i = 0; i < eventPoolConfigs.Count; i++)
        {
            var eventPoolConfig = eventPoolConfigs[i];
            var prefabEvent = eventPoolConfig.Prefab;

            // The first config for a prefab sets its size and later duplicates are ignored;
            // without this check, Dictionary.Add would throw on the repeated key.
            if (!_effectPoolDictionary.ContainsKey(prefabEvent))
            {
                CreatePool(prefabEvent, eventPoolConfig.MaximumPoolSize);
            }
        }

        // This pass only adds pools for event prefabs missing from the configs, and logs each
        // default pool it creates.
        var events = _effectMap.Events;
        for (int i = 0; i < events.Count; i++)
        {
            var prefabEvent = events[i].Prefab;

            if (!_effectPoolDictionary.ContainsKey(prefabEvent))
            {
                CreatePool(prefabEvent, _effectMap.DefaultPoolSize);
                Debug.Log($"Creating default pool for {prefabEvent}");
            }
        }
    }

    void CreatePool(Effect prefab, int poolSize)
    {
        // The dispatcher's transform becomes the parent of every instance this pool spawns.
        _effectPoolDictionary.Add(prefab, new EffectPool(transform, prefab, poolSize));
    }

    public void Trigger(EffectConfig effectEvent, Transform targetTransform)
    {
        if (effectEvent.Action == EffectConfig.EventAction.START)
        {
            Dispatch(effectEvent.Prefab, targetTransform);
        }
        else
        {
            Cancel(effectEvent.Prefab, targetTransform);
        }
    }

    public void Dispatch(Effect prefab, Transform target)
    {
        if (_effectPoolDictionary.TryGetValue(prefab, out EffectPool pool))
        {
            // The effect is played only when the pool reports true.
            if (pool.TryGetEffect(target.GetInstanceID(), out var effect))
            {
                effect.Play(target.position, target.rotation);
            }
        }
        else
        {
            Debug.LogWarning($"No pool found for: {prefab}");
        }
    }

    public void Cancel(Effect prefab, Transform target)
    {
        if (_effectPoolDictionary.TryGetValue(prefab, out EffectPool pool))
        {
            // This uses the same keyed lookup as Dispatch, so for a mutable pool it stops the
            // instance tied to this target.
            if (pool.TryGetEffect(target.GetInstanceID(), out var effect))
            {
                effect.Stop();
            }
        }
        else
        {
            Debug.LogWarning($"No pool found for: {prefab}");
        }
    }
}
