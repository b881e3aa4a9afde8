/*
 * Holds outfit prefabs and offers two ways to read them by mood. The first Read finds a mood
 * inside each prefab name in _outfitList and builds three lookups keyed by generated outfit IDs.
 * The second Read puts the per-mood OutfitInfo arrays, which pair a prefab with treasure IDs, into
 * one dictionary. Collectibles calls the second form and caches its result. Each call builds new
 * dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "New OutfitTable", menuName = "Hanazuki/OutfitTable" )]
public class OutfitAssetsTable : ScriptableObject {
	[SerializeField]
	private GameObject[] _outfitList;

    /// <summary>
    /// Each per-mood array is stored under its matching Mood key by the dictionary form of Read;
    /// _unused goes under Mood.Other.
    /// </summary>
    [SerializeField]
	private OutfitInfo[] _feistyFury;
	
	[SerializeField]
	private OutfitInfo[] _cheeriePie;

	[SerializeField]
	private OutfitInfo[] _riskyRascal;

	[SerializeField]
	private OutfitInfo[] _sadScoops;

	[SerializeField]
	private OutfitInfo[] _glimmerGlam;
	
	[SerializeField]
	private OutfitInfo[] _mixyMarvellous;

	[SerializeField]
	private OutfitInfo[] _mellonOut;

	[SerializeField]
	private OutfitInfo[] _scaredySocks;

	[SerializeField]
	private OutfitInfo[] _funnySunbeam;

	[SerializeField]
	private OutfitInfo[] _wackyShocks;

	[SerializeField]
	private OutfitInfo[] _unused;

	private Dictionary<Mood, OutfitInfo[]> _moodOutfitDictionary;

	public GameObject[] GetOutfitList()
	{
		return _outfitList;
	}

	/// <summary>
	/// Gives each prefab in _outfitList a mood taken from its name and an ID unique within the
	/// call. It then fills three lookups: mood to its IDs in list order, ID to prefab, and ID to
	/// mood.
	/// </summary>
	public void Read(
			out Dictionary< Mood, List< string > > moodToOutfitID,
			out Dictionary< string, GameObject > idToPrefab,
			out Dictionary< string, Mood > idToMood )
	{
		moodToOutfitID = new Dictionary<Mood, List<string> >();
		idToPrefab = new Dictionary< string, GameObject >();
		idToMood = new Dictionary< string, Mood >();

		for ( int i = 0; i < _outfitList.Length; i++ ) {
			string lowerName = _outfitList[ i ].name.ToLower();
			// Moods are tested in this fixed order and the first hit wins, so a name holding two
			// mood names takes the earlier one. Both sides are lowercased, so case is ignored; a
			// name with no mood name falls to Mood.Other.
			Mood mood = Mood.Other;

			if ( lowerName.Contains( Mood.FeistyFury.ToString().ToLower() ) ) {
				mood = Mood.FeistyFury;
			
			} else	if ( lowerName.Contains( Mood.CheeriePie.ToString().ToLower() ) ) {
				mood = Mood.CheeriePie;
			
			} else	if ( lowerName.Contains( Mood.RiskyRascal.ToString().ToLower() ) ) {
				mood = Mood.RiskyRascal;
				
			} else	if ( lowerName.Contains( Mood.SadScoops.ToString().ToLower() ) ) {
				mood = Mood.SadScoops;

			} else	if ( lowerName.Contains( Mood.GlimmerGlam.ToString().ToLower() ) ) {
				mood = Mood.GlimmerGlam;

			} else	if ( lowerName.Contains( Mood.MixyMarvellous.ToString().ToLower() ) ) {
				mood = Mood.MixyMarvellous;
				
			} else	if ( lowerName.Contains( Mood.MellonOut.ToString().ToLower() ) ) {
				mood = Mood.MellonOut;

			} else	if ( lowerName.Contains( Mood.ScaredySocks.ToString().ToLower() ) ) {
				mood = Mood.ScaredySocks;
				
			} else	if ( lowerName.Contains( Mood.FunnySunbeam.ToString().ToLower() ) ) {
				mood = Mood.FunnySunbeam;

			} else	if ( lowerName.Contains( Mood.WackyShocks.ToString().ToLower() ) ) {
				mood = Mood.WackyShocks;

			} else {
				mood = Mood.Other;
			}

			if ( !moodToOutfitID.ContainsKey( mood ) ) {
				moodToOutfitID.Add( mood, new List< string >() );
			}

			// The suffix counts the IDs this mood already has, so it runs 0, 1, 2 within each
			// mood. The third prefab matched to SadScoops becomes "outfit_sadscoops_2". Suffixes
			// never repeat within a mood, so the Add calls below never meet a duplicate key.
			int count = moodToOutfitID[ mood ].Count;

			string outfitId = "outfit_" + mood.ToString().ToLower() + "_" + count;

			moodToOutfitID[ mood ].Add( outfitId );
			idToPrefab.Add( outfitId, _outfitList[ i ] );
			idToMood.Add( outfitId, mood );
		}
	}

	/// <summary>
	/// Stores the serialized arrays themselves rather than copies, so changes made through the
	/// dictionary reach this asset's arrays.
	/// </summary>
	public void Read( out Dictionary< Mood, OutfitInfo[] > moodOutfitDictionary )
	{
		moodOutfitDictionary = new Dictionary< Mood, OutfitInfo[] >();

		moodOutfitDictionary.Add( Mood.FeistyFury, _feistyFury );
		moodOutfitDictionary.Add( Mood.CheeriePie, _cheeriePie );
		moodOutfitDictionary.Add( Mood.RiskyRascal, _riskyRascal );
		moodOutfitDictionary.Add( Mood.SadScoops, _sadScoops );
		moodOutfitDictionary.Add( Mood.GlimmerGlam, _glimmerGlam );
		moodOutfitDictionary.Add( Mood.MellonOut, _mellonOut );
		moodOutfitDictionary.Add( Mood.ScaredySocks, _scaredySocks );
		moodOutfitDictionary.Add( Mood.FunnySunbeam, _funnySunbeam );
		moodOutfitDictionary.Add( Mood.WackyShocks, _wackyShocks );
		moodOutfitDictionary.Add( Mood.MixyMarvellous, _mixyMarvellous );
		moodOutfitDictionary.Add( Mood.Other, _unused );
	}
}

/// <summary>
/// One outfit prefab with the treasure IDs that Collectibles matches when looking up the outfit or
/// its mood.
/// </summary>
[System.Serializable]
public class OutfitInfo {
	public GameObject Prefab;
	public string[] TreasureIDs;

	public OutfitInfo( GameObject obj, string[] ids )
	{
		Prefab = obj;
		TreasureIDs = ids;
	}
}
