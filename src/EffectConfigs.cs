/*
 * Configures effects: pool sizes per prefab, named events that start or stop an effect prefab, and
 * a default pool size.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "New EffectConfigs", menuName = "Hanazuki/EffectConfigs" )]
public class EffectConfigs : ScriptableObject {
    [Header( "Custom pool configs, ONE entry per effect prefab" )]
    public List<EffectPoolConfig> PoolConfigs;

    public List<EffectConfig> Events;

    /// <summary>
    /// Range only limits the inspector field to 1–50; it does not clamp values set from code.
    /// </summary>
    [Header( "Default pool config" )]
    [Range( 1, 50 )]
    public int DefaultPoolSize = 5;
}

[System.Serializable]
public class EffectConfig
{
    public enum EventAction {START, STOP};

    public string EventName;
    public Effect Prefab;
    public EventAction Action;
}

[System.Serializable]
public class EffectPoolConfig {
    public Effect Prefab;
    [Range(1, 50)]
    public int MaximumPoolSize = 5;
}
