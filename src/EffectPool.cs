/*
 * Keeps instances of one effect prefab, up to a maximum count. For a mutable prefab, TryGetEffect
 * finds the instance whose Id matches the caller's key. Otherwise it takes the first instance that
 * is not in use. On a miss below the maximum, it spawns and registers a new instance and hands it
 * out through the out parameter.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectPool
{
    Transform _parent;
    Effect _effectPrefab;
    List<Effect> _pooledEffects;

    bool _mutable;
    int _maximumSize;

    public EffectPool(Transform parent, Effect prefab, int maximumSize)
    {
        // Mutability is read from the prefab once, when the pool is built.
        _mutable = prefab.Mutable;
        _parent = parent;
        _effectPrefab = prefab;
        _pooledEffects = new List<Effect>();
        _maximumSize = maximumSize;
    }

    public bool TryGetEffect(int id, out Effect effect)
    {
        bool foundMatch;
        if (_mutable)
        {
            foundMatch = TryGetPooledEffect(id, out effect);
        }
        else
        {
            foundMatch = GetAvailableEffect(out effect);
        }

        // At maximum size, a miss leaves effect null.
        if (!foundMatch && _pooledEffects.Count < _maximumSize)
        {
            effect = SpawnPooledObject(id);
        }

        // The result reflects only a match among existing instances, so a freshly spawned instance
        // comes back alongside false.
        return foundMatch;
    }

    private bool GetAvailableEffect(out Effect effect)
    {
        foreach (var pooledEffect in _pooledEffects)
        {
            if (pooledEffect.IsInUse == false)
            {
                effect = pooledEffect;
                return true;
            }
        }

        effect = null;

        return false;
    }

    private bool TryGetPooledEffect(int id, out Effect effect)
    {
        foreach (var pooledEffect in _pooledEffects)
        {
            // The Id match ignores IsInUse, so a target gets its own instance back even while it
            // is still playing.
            if (pooledEffect.Id == id)
            {
                effect = pooledEffect;
                return true;
            }
        }

        effect = null;

        return false;
    }

    private Effect SpawnPooledObject(int id)
    {
        Effect effect = GameObject.Instantiate(_effectPrefab);
        effect.transform.SetParent(_parent);
        effect.Id = id;

        _pooledEffects.Add(effect);

        return effect;
    }
}
