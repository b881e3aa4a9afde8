/*
 * Answers outfit lookups over the per-mood OutfitInfo arrays of an OutfitAssetsTable. Every public
 * method first builds the mood-to-array dictionary through the table's Read if it is still null.
 * Later calls reuse the same cached dictionary. Each lookup is a linear scan that returns the
 * first match, or null or Mood.Other when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu( fileName = "New Collectibles", menuName = "Hanazuki/Collectibles" )]
public class Collectibles : ScriptableObject {
	[SerializeField]
	private OutfitAssetsTable _outfitList;

	private	Dictionary< Mood, OutfitInfo[] > _outfit_MoodToList;

	public Dictionary<Mood, OutfitInfo[]> GetOutfitDictionary()
	{
		if ( _outfit_MoodToList == null ) {
			_outfitList.Read( out _outfit_MoodToList );
		}

		return _outfit_MoodToList;
	}

	/// <summary>
	/// Searches only the given mood's array. The first OutfitInfo whose TreasureIDs holds id
	/// supplies the prefab; null comes back when none does.
	/// </summary>
	public GameObject GetOutfitFromMoodID( Mood mood, string id )
	{
		if ( _outfit_MoodToList == null ) {
			_outfitList.Read( out _outfit_MoodToList );
		}

		if ( !_outfit_MoodToList.ContainsKey( mood ) ) {
			Debug.LogWarning( "Warning: Cannot find outfit list for mood: " + mood.ToString() );
			return null;
		}

		var info = _outfit_MoodToList[ mood ];

		for ( int i = 0; i < info.Length; i++ ) {
			for ( int j = 0; j < info[ i ].TreasureIDs.Length; j++ ) {
				if ( info[ i ].TreasureIDs[ j ] == id ) {
					return info[ i ].Prefab;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Matches id against prefab names, not treasure IDs, across all moods in dictionary
	/// enumeration order. Entries with no prefab log a warning and are skipped.
	/// </summary>
	public GameObject GetOutfitFromID( string id )
	{
		if ( _outfit_MoodToList == null ) {
			_outfitList.Read( out _outfit_MoodToList );
		}

		foreach ( KeyValuePair<Mood, OutfitInfo[]> entry in _outfit_MoodToList ) {
			for ( int i = 0; i < entry.Value.Length; i++ ) {
				if ( entry.Value[ i ].Prefab && entry.Value[ i ].Prefab.name == id ) {
					return entry.Value[ i ].Prefab;
				}

				if ( entry.Value[ i ].Prefab == null ) {
                    Debug.LogWarning( "Warning: Prefab for " + id + " is null" );
                }
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the mood of the first OutfitInfo listing this treasure ID, or Mood.Other when none
	/// lists it.
	/// </summary>
	public Mood GetMoodFromId( string id )
	{
		if ( _outfit_MoodToList == null ) {
			_outfitList.Read( out _outfit_MoodToList );
		}

		foreach ( KeyValuePair<Mood, OutfitInfo[]> entry in _outfit_MoodToList ) {
			for ( int i = 0; i < entry.Value.Length; i++ ) {
				for ( int j = 0; j < entry.Value[ i ].TreasureIDs.Length; j++ ) {
					if ( entry.Value[ i ].TreasureIDs[ j ] == id ) {
						return entry.Key;
					}
				}
			}
		}

		return Mood.Other;
	}
}
