/*
 * Plays the particle system on this object, or else the first one found among its children, then
 * destroys the whole GameObject once one system duration has elapsed. Only the system's duration
 * is timed, so particles still alive at that point vanish with the object.
 */
using UnityEngine;

public class RemoveParticleAfterPlay : MonoBehaviour
{
    private ParticleSystem _pSystem;
    private float _totalTime;
    private float _time;

    void Start()
    {
        if (_pSystem == null)
        {
            _pSystem = GetComponent<ParticleSystem>();
            if (_pSystem == null)
            {
                _pSystem = GetComponentInChildren<ParticleSystem>();
                if (_pSystem == null)
                {
                    Debug.LogWarning("Warning: Unable to find particle system - " + gameObject.name);
                    // With no system found, _totalTime stays 0, so Update destroys the object on
                    // the first frame with positive deltaTime.
                    return;
                }
            }
        }

        _time = 0;
        _totalTime = _pSystem.duration;
        _pSystem.Play();
    }

    void Update()
    {
        _time += Time.deltaTime;
        if (_time > _totalTime)
        {
            Destroy(gameObject);
        }
    }
}
