/*
 * Gives views one access point to asset references and to the scannable, collection and Little
 * Dreamer outfit databases. The Collectibles, FoliageAssets and TileMap references are set on the
 * asset and read directly. Every other public member first calls Init, then passes the request
 * straight to the matching database. Init builds each database lazily the first time its field is
 * found null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "New ViewAssets", menuName = "Hanazuki/ViewAssets" )]
public class ViewAssets : ScriptableObject {
    public Collectibles Collectibles;
    public FoliageAssetMap FoliageAssets;
    public TileMap TileMap;

    /// <summary>
    /// Unity does not save private fields without SerializeField, so these start null and are
    /// filled only by Init.
    /// </summary>
    CollectionDataBase _collectionDataBase;
    ScannableDataBase _scannableDataBase;
    LittleDreamerOutfitDataBase _ldOutfits;

    public List< ScannablePlush > GetScannablePlushiesFromMood( Mood mood )
    {
        Init();
        return _scannableDataBase.GetScannablePlushiesFromMood( mood );
    }

    public List< Scannable > GetScannablesFromCategory( ScannableCategory category )
    {
        Init();
        return _scannableDataBase.GetScannablesFromCategory( category );
    }

    public ScannableModel GetScannableModelFromModelName( string name )
    {
        Init();
        return _scannableDataBase.GetScannableModelFromModelName( name );
    }

    public Dictionary< string , Sprite > TreasureSprites
    {
        get
        {
            Init();
            return _scannableDataBase.GetTreasureToSpriteDic();
        }
    }

    public Dictionary< string, Mood > TreasureMoods
    {
        get
        {
            Init();
            return _scannableDataBase.GetTreasureToMoodDic();
        }
    }

    public Dictionary< Mood, List< string > > MoodTreasures
    {
        get
        {
            Init();
            return _scannableDataBase.GetMoodToTreasureDic();
        }
    }

    public Mood GetTreasureMood( string id )
    {
        Init();
        return _scannableDataBase.GetTreasureMood( id );
    }

    /// <summary>
    /// The lookup's success flag is ignored, and the out value is returned however the database
    /// left it.
    /// </summary>
    public Scannable ScannableFromCode( string code )
    {
        Init();
        Scannable scannable;
        _scannableDataBase.TryGetScannableFromCode( code, out scannable );
        return scannable;
    }

    public List< CollectionConstellation > ConstellationsFromMood( Mood mood )
    {
        Init();
        return _collectionDataBase.GetConstellationListFromMood( mood );
    }

    /// <summary>
    /// Returns null whenever the lookup reports failure, rather than relying on the out value.
    /// </summary>
    public CollectionConstellation ConstellationFromScanCode( string code )
    {
        Init();
        CollectionConstellation constellation;
        if ( !_collectionDataBase.TryGetCollectionFromScanCode( code, out constellation ) ) {
            return null;
        }
        return constellation;
    }

    public int ConstellationCount()
    {
        Init();
        return _collectionDataBase.ConstellationCount();
    }

    public bool ConstellationContainsScanCode( string code )
    {
        Init();
        return _collectionDataBase.ConstellationContainsScanCode( code );
    }

    public CollectionConstellation ConstellationFromName( string name )
    {
        Init();
        return _collectionDataBase.ConstellationFromName( name );
    }

    /// <summary>
    /// Uses the same scan-code lookup as the constellations but with an LDCollection out variable.
    /// It returns null on failure.
    /// </summary>
    public LDCollection LittleDreamerCollectionFromCode( string code )
    {
        Init();
        LDCollection ldCollection = null;
        if (!_collectionDataBase.TryGetCollectionFromScanCode( code, out ldCollection)){
            return null;
        }

        return ldCollection;
    }

    public LittleDreamerOutfit[] AllUnlockedLittleDreamerOutfits()
    {
        Init();
        return _ldOutfits.GetUnlockedOutfits();
    }

    /// <summary>
    /// Logs a warning naming the ID and returns null when the outfit is not found.
    /// </summary>
    public LittleDreamerOutfit GetLittleDreamerOutfit( string id )
    {
        Init();
        LittleDreamerOutfit outfit;

        if ( !_ldOutfits.TryGetOutfit( id, out outfit ) ) {
            Debug.LogWarning( "Warning: Unable to get LD outfit " + id );
            return null;
        }

        return outfit;
    }

    public bool IsLittleDreamerOutfitUnlocked( string id )
    {
        Init();
        return _ldOutfits.IsUnlocked( id );
    }

    /// <summary>
    /// Each field is assigned before its Init runs, and Init runs only while the field is null. So
    /// each database is initialized at most once per instance, in this order.
    /// </summary>
    private void Init()
    {
        if ( _collectionDataBase == null ) {
            _collectionDataBase = new CollectionDataBase();
            _collectionDataBase.Init();
        }

        if ( _scannableDataBase == null ) {
            _scannableDataBase = new ScannableDataBase();
            _scannableDataBase.Init();
        }

        if ( _ldOutfits == null )
        {
            _ldOutfits = new LittleDreamerOutfitDataBase();
            _ldOutfits.Init();
        }
    }
}
