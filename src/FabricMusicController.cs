/*
 * Plays a named music track: Awake indexes every child AudioComponent by its GameObject name, and
 * ChangeMusic looks a name up and asks MusicSwitch to play that component's GameObject, so Awake
 * must run before any ChangeMusic call.
 */
using System.Collections.Generic;
using UnityEngine;

using Fabric;

using UnityEngine.SceneManagement;

public class FabricMusicController : MonoBehaviour {
    // Singleton
    private static FabricMusicController _instance;
    public static FabricMusicController Instance {
        get {
            // Searches the scene only while no instance is cached.
            if (_instance == null) {
                _instance = FindObjectOfType<FabricMusicController>();
            }
            return _instance;
        }
    }

    // | Fields
    public SwitchComponent MusicSwitch;
    private Dictionary<string,AudioComponent> musicDictionary;

    // | Methods
    public void Awake() {
        AudioComponent[] listOfAudioComponents = gameObject.GetComponentsInChildren<AudioComponent>();

        musicDictionary = new Dictionary<string, AudioComponent>();

        for (int i = 0; i < listOfAudioComponents.Length; i++) {
            // Two children with the same name make Add throw.
            musicDictionary.Add(listOfAudioComponents[i].gameObject.name, listOfAudioComponents[i]);
        }
	}

    public void ChangeMusic(string mood) {
        // An unknown mood throws KeyNotFoundException.
        AudioComponent song = musicDictionary[mood.ToString()];

        // Caution, AudioComponents are often not activated! Play() on that AudioComponent's Switch!
        MusicSwitch.Play(song.gameObject);
    }

}
