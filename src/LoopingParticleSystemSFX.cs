/*
 * Restarts a particle system and plays a sound effect on this object once per particle duration. A
 * timer counts down by frame time and fires the loop once it drops below zero.
 */
using UnityEngine;

public class LoopingParticleSystemSFX : MonoBehaviour {
    public GameObject TrackSFXPrefab;

    public ParticleSystem Particle;

    private float duration;
    private float currTime;

    public LoopingParticleSystemSFX() {
    }

    public void Start()
    {
        duration = Particle.duration;
        // Because the timer starts at zero, the first loop fires on the frame after the first
        // subtraction. Every later loop comes after duration plus up to one frame.
        currTime = 0.0f;
    }

    public void Update()
    {
        if (currTime < 0.0f)
        {
            OnLoop();
        }
        else
        {
            currTime -= Time.deltaTime;
        }
    }

    public void OnLoop() {
        SFXManager.Instance.Play(TrackSFXPrefab, 0.0f, this.gameObject, true);
        currTime = duration;
        // Passing true also restarts the child particle systems.
        Particle.Play(true);
    }
}
