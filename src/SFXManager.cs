/*
 * Loads SFXTrack prefabs from Resources under "Audio/SFX/<category>/<name>", instantiates them as
 * children of a lazily created singleton manager object, and starts them playing. One-shot tracks
 * go into a list and leave it through their complete callback, which also destroys them if they
 * were flagged for it. Loops are kept in a dictionary under a generated ID that the caller passes
 * back to StopLoop. Each frame, Update copies the manager's Volume and Mute onto every one-shot
 * and loop it holds, so any settings made on a single track are overwritten.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SFXManager : MonoBehaviour
{
    #region Static Fields

    static SFXManager _instance = null;
    /// <summary>
    /// Set when the manager is destroyed; nothing shown resets it.
    /// </summary>
    static bool applicationIsQuitting;

    #endregion
    #region Public Properties

    public static SFXManager Instance
    {
        get
        {
            // After destruction Instance returns null rather than building a new manager during
            // teardown, so callers must null-check it.
            if (applicationIsQuitting)
            {
                return null;
            }

            // The first access creates a GameObject and adds the manager to it, so no scene setup
            // is needed.
            if (_instance == null)
            {
                GameObject sfxmngobj = new GameObject("SFXManager");
                _instance = sfxmngobj.AddComponent<SFXManager>();
            }

            return _instance;
        }
    }
    #endregion
    private const string SFX_DIRECTORY = "Audio/SFX/";

    /// <summary>
    /// Created on first use by PlayLoop; keys are the IDs returned to callers.
    /// </summary>
    Dictionary<string, SFXTrack> currentLoops;
    List<SFXTrack> playingTracks;

    /// <summary>
    /// Any destruction of the manager, not only application quit, turns Instance off.
    /// </summary>
    void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Play a SFX.
    /// </summary>
    /// <param name="trackName">Track name.</param>
    /// <param name="trackCategory">Track category.</param>
    /// <param name="delay">Start delay.</param>
    /// <param name="source">Source.</param>
    /// <param name="destroyByManager">Whether to destroy the track once it has been player (ignored for loops).</param>
    public SFXTrack Play(string trackName, string trackCategory, float delay = 0f, GameObject source = null, bool destroyByManager = true)
    {
        if (playingTracks == null)
            playingTracks = new List<SFXTrack>();

        // For example, trackName "Click" with category "UI" loads "Audio/SFX/UI/Click".
        string trackPath = SFX_DIRECTORY + trackCategory + "/" + trackName;

        UnityEngine.Object resource = Resources.Load(trackPath);

        var trackGo = Instantiate(resource, transform) as GameObject;

        trackGo.name = trackName;
        var track = trackGo.GetComponent<SFXTrack>();

        track.Play(delay, source, destroyByManager);
        playingTracks.Add(track);


        // The listener removes the track from playingTracks on completion, which stops Update from
        // adjusting it.
        track.AddCompleteListener(OnTrackComplete);

        return track;
    }

    /// <summary>
    /// Plays a specific track.
    /// </summary>
    /// <param name="trackPrefab">A prefab created by converting an AudioClip to SFXTrack.</param>
    /// <param name="delay">Start delay.</param>
    /// <param name="source">Source.</param>
    /// <param name="destroyByManager">Whether to destroy the track once it has been player (ignored for loops).</param>
    public void Play(GameObject trackPrefab, float delay = 0f, GameObject source = null, bool destroyByManager = true)
    {
        if (playingTracks == null)
            playingTracks = new List<SFXTrack>();

        var track = Instantiate(trackPrefab, transform);
        track.name = trackPrefab.name;

        var trackbase = track.GetComponent<SFXTrack>();

        trackbase.Play(delay, source, destroyByManager);
        playingTracks.Add(trackbase);

        trackbase.AddCompleteListener(OnTrackComplete);
    }

    public string PlayLoop(string trackName, string trackCategory, GameObject source = null)
    {
        // The ID is the track name followed by a generated six-character suffix in parentheses, so
        // repeated calls for the same sound get distinct IDs.
        string randomString = trackName + "(" + RandomString.Generate(6) + ")";

        if (currentLoops == null)
            currentLoops = new Dictionary<string, SFXTrack>();

        string trackPath = SFX_DIRECTORY + trackCategory + "/" + trackName;

        SFXTrack track = null;
        currentLoops.TryGetValue(trackPath, out track);

        if (track == null)
        {
            UnityEngine.Object resource = Resources.Load(trackPath);

            GameObject trackGo = Instantiate(resource, transform) as GameObject;

            // The instance is named after its ID so that each copy can be told apart in the
            // hierarchy.
            trackGo.name = randomString;

            var trackbase = trackGo.GetComponent<SFXTrack>();

            // Once a loop completes, its object is destroyed whatever the DestroyByManager flag
            // says.
            trackbase.AddCompleteListener(OnLoopComplete);
            trackbase.PlayLoop(source);

            currentLoops.Add(randomString, trackbase);
        }
        else
        {
            track.PlayLoop(source);
        }

        // The caller must keep this ID; it is the only handle StopLoop accepts.
        return randomString;
    }

    /// <summary>
    /// An unknown ID does nothing; a known one is stopped and dropped, after which Update no longer
    /// sets its volume.
    /// </summary>
    public void StopLoop(string trackID)
    {
        if (currentLoops == null)
            return;

        SFXTrack loopTrack = null;
        currentLoops.TryGetValue(trackID, out loopTrack);
        if (loopTrack != null)
        {
            loopTrack.StopLoop();
        }

        currentLoops.Remove(trackID);
    }

    #region Private Methods

    private void OnTrackComplete(SFXTrack track)
    {
        playingTracks.Remove(track);
        // When DestroyByManager is false the GameObject stays alive and is left for the caller to
        // dispose of.
        if (track.DestroyByManager)
        {
            Destroy(track.gameObject);
        }
    }

    private void OnLoopComplete(SFXTrack loop)
    {
        Destroy(loop.gameObject);
    }

    #endregion

    float _volume = 1f;
    bool _mute;

    public float Volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;
        }
    }

    public bool Mute
    {
        get
        {
            return _mute;
        }

        set
        {
            // Unmuting always restores Volume to 1, dropping any earlier value: Volume 0.5, Mute
            // true gives 0, then Mute false gives 1.
            if (value)
                Volume = 0;
            else Volume = 1f;

            _mute = value;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (playingTracks != null)
        {
            for (int i = 0; i < playingTracks.Count; i++)
            {
                playingTracks[i].Volume = Volume;
                playingTracks[i].Mute = Mute;
            }
        }

        if (currentLoops == null)
            return;

        var loops = currentLoops.Values;
        foreach( var v in loops)
        {
            v.Mute = Mute;
            v.Volume = Volume;
        }
    }

}
