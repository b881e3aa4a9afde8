/*
 * Plays the foliage-grow sound on a given object through one shared instance, limits how many
 * copies play at once, and removes and destroys each track when it completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoliageGrowSFX
{
    private static FoliageGrowSFX _instance;

    const int MAX_TRACK_COUNT = 9;

    List<SFXTrack> playingTracks;

    public FoliageGrowSFX()
    {
    }

    public static FoliageGrowSFX Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FoliageGrowSFX();
            }
            return _instance;
        }
    }

    public void Play(GameObject sourceObject)
    {
        if (playingTracks == null) playingTracks = new List<SFXTrack>();
        // With the limit of 9, a new track is admitted while 0 to 9 are listed, so up to 10 can
        // play together.
        if (playingTracks.Count < MAX_TRACK_COUNT+1)
        {
            SFXTrack newTrack =  SFXManager.Instance.Play("FoliageGrow", "World/Foliage", 0f, sourceObject, false);
            newTrack.AddCompleteListener(OnTrackComplete);
            playingTracks.Add(newTrack);
        }
    }

    private void OnTrackComplete(SFXTrack track)
    {
        playingTracks.Remove(track);
        Object.Destroy(track.gameObject);
    }

}
