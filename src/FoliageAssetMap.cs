/*
 * Maps each mood to a list of foliage prefabs and picks one for a foliage model. The map is built
 * from the serialized mood/list pairs on first access through MoodAssetMap or GetFoliagePrefab.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "New FoliageAssetMap", menuName = "Hanazuki/FoliageAssetMap")]
public class FoliageAssetMap : ScriptableObject
{
	public Dictionary<Mood, List<GameObject>> MoodAssetMap{
		get{
			if ( _moodAssetMap == null ) {
				InitMoodAssetMap();
			}
			return _moodAssetMap;
		}
	}

	[System.Serializable]
	public class MoodModelArrayTuple{
		public Mood Mood;
		public List<GameObject> Assets;
	}

	[SerializeField]
	private List<MoodModelArrayTuple> _foliageAssets;
	private Dictionary<Mood, List<GameObject>> _moodAssetMap;

	public GameObject GetFoliagePrefab( FoliageModel foliage )
	{
		if ( _moodAssetMap == null ) {
			InitMoodAssetMap();
		}
		// The mood comes from the foliage's parent, and AssetIndex wraps around the list: index 7
		// with 3 prefabs picks element 1. A missing mood or an empty list throws.
		Mood mood = foliage.Parent.CreepMood.Value;
		int assetIndex = foliage.AssetIndex;

		List<GameObject> assetList = _moodAssetMap[ mood ];
		return assetList[ assetIndex % assetList.Count ];
	}

	private void InitMoodAssetMap()
	{
		_moodAssetMap = new Dictionary< Mood, List< GameObject > >();

		foreach ( MoodModelArrayTuple tuple in _foliageAssets ) {
			// Add throws if two pairs name the same mood.
			_moodAssetMap.Add( tuple.Mood, tuple.Assets );
		}
	}
}
