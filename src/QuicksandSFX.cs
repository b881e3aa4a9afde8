/*
 * Starts the QuicksandLoop ambience while enabled and keeps its id so that disabling stops that
 * loop.
 */
using UnityEngine;

public class QuicksandSFX : MonoBehaviour {
    private string sfxID = string.Empty;

    public void OnEnable() {
        sfxID = SFXManager.Instance.PlayLoop("QuicksandLoop", "Ambience", gameObject);
    }

    public void OnDisable() {
        if (sfxID != string.Empty) {
            SFXManager.Instance.StopLoop(sfxID);
        }
    }
}
