/*
 * Plays a StarTwinkle ambience sound whenever the countdown drops below zero, then restarts the
 * countdown at a random delay between DelayMin and DelayMax.
 */
using UnityEngine;

public class StarsSFX : MonoBehaviour {
    public float DelayMin;
    public float DelayMax = 2.5f;
    private float currentDelay;

    public void Update() {
        // currentDelay starts at 0, so the first twinkle comes on the second frame.
        if (currentDelay < 0.0f) {
            SFXManager.Instance.Play("StarTwinkle", "Ambience", 0.0f, gameObject, true);
            currentDelay = UnityEngine.Random.Range(DelayMin, DelayMax);
        }
        else {
            currentDelay -= Time.deltaTime;
        }
    }
}
