/*
 * Keeps a lazily created singleton holding lists of SFXTrack grouped by track name and category;
 * PlayLimited ensures a list exists for the given pair.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cache for tracks played
/// </summary>
public class SFXTrackLimiter
{
    /// <summary>
    /// Keys join name then category with "/", e.g. "Click/UI", the reverse of the order used in
    /// resource paths.
    /// </summary>
    Dictionary<string, List<SFXTrack>> trackDictionary;

    static SFXTrackLimiter _instance;

    /// <summary>
    /// A plain class, not a component, so it is built with new on first access.
    /// </summary>
    public static SFXTrackLimiter Instance
    {
        get
        {
            if( _instance == null ) {
                _instance = new SFXTrackLimiter();
            }
            return _instance;
        }
    }

    public void PlayLimited( string trackName, string trackCategory, GameObject source = null )
    {
        if( trackDictionary == null )
            trackDictionary = new Dictionary<string, List<SFXTrack>>();

        List<SFXTrack> trackList;
        trackDictionary.TryGetValue( trackName + "/" + trackCategory, out trackList );

        if( trackList == null ) {
            trackList = new List<SFXTrack>();
            trackDictionary.Add( trackName + "/" + trackCategory, trackList );
        }
    }
}
