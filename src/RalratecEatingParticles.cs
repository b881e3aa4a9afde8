/*
 * Tints both particle systems' start color with the color MoodColors gives for a mood.
 */
using UnityEngine;

public class RalratecEatingParticles : MonoBehaviour
{
    public ParticleSystem LeftSystem;
    public ParticleSystem RightSystem;

    public void SetMood(Mood mood)
    {
        LeftSystem.startColor = MoodColors.GetColor(mood);
        RightSystem.startColor = MoodColors.GetColor(mood);
    }
}
