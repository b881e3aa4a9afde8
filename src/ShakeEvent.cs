/*
 * Serializable settings for one camera shake: its trigger name, curve, duration and scale.
 */
using UnityEngine;

[System.Serializable]
public class ShakeEvent {
    public string _eventName;
    public AnimationCurve _shakeCurve;
    public float _duration;
    public float _scaleModifier;

    public ShakeEvent(string eventName){
        _eventName = eventName;
    }
}
