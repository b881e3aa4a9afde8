/*
 * Runs the game session from the first frame. That Update loads the saved world or builds a fresh
 * one, fills the shared GameContext singleton, seeds a new map, spawns ground views and then their
 * child views, and restores audio and elapsed-time state. Every later frame ticks the context's
 * scheduler, and every frame updates WaitFor and counts toward an automatic backup save. The order
 * inside InitGameSession matters: neighbors are linked before the context is initialized, and the
 * context exists before seeding and spawning read it. Child views are parented to ground views, so
 * ground tiles are spawned first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The place where the game gets rolling.<br />
/// 
/// Being a MonoBehaviour it is the main entry point into execution of Time Trax!
/// </summary>
public class World : MonoBehaviour
{
    #region Editor

    /// <summary>
    /// Supplies AutoSaveRate, LevelRequirements and the goo puddle size range used below.
    /// </summary>
    [SerializeField]
    private GameConstants _gameConstants;
    [SerializeField]
    private ViewAssets _viewAssets;
    /// <summary>
    /// Vertices give the positions of non-generated ground tiles by Id, the first submesh's
    /// triangles link neighbors, and the mesh also builds a fresh WorldModel.
    /// </summary>
    [SerializeField]
    private Mesh _referenceMesh;
    [SerializeField]
    private GroundTile _groundTilePrefab;
    [SerializeField]
    private Moon _moon;
    [SerializeField]
    private Transform _tileParent;

    #endregion

    /// <summary>
    /// Seconds counted since the last backup save; reset to 0 after each save and at the end of
    /// initialization.
    /// </summary>
    private float _autoBackupTime;
    /// <summary>
    /// False until the first Update has run InitGameSession, so setup happens on that frame and the
    /// scheduler is first ticked on the next one.
    /// </summary>
    private bool _startedGame;

    #region MonoBehaviour

    /// <summary>
    /// The model is in charge of scheduling and handling those specific updates <br />
    /// thus keeping a very, very, VERY important clock cycle!!!
    /// </summary>
    void Update()
    {
        if (!_startedGame)
        {
            InitGameSession();
            _startedGame = true;
        }
        else
        {
            GameContext.Instance.Scheduler.Update();
        }

        // Runs every frame, including the frame that performed initialization.
        WaitFor.Instance.Update();

        // make a backup save
        if (_autoBackupTime > _gameConstants.AutoSaveRate)
        {
            _autoBackupTime = 0;
            SaveController.SaveWorldBackup();
        }
        else
        {
            _autoBackupTime += Time.deltaTime;
        }
    }
    #endregion

    #region Initializers

    /// <summary>
    /// Called once from the first Update; builds or restores the world model and everything that
    /// depends on it.
    /// </summary>
    private void InitGameSession()
    {                       
        WorldModel model = null;
        SaveController.SetPersistentDataPath();

        // A failed load only logs a warning; the null check below decides whether a fresh world is
        // built.
        if (!SaveController.TryLoadWorld(out model))
        {
            Debug.LogWarning("Warning: Failed to load world file");
        }

        // make sure we are onboarded before trying to load the world ( in case we force killed two minutes in, etc )
        if(model != null && !model.HasBeenOnboarded)
        {
            model = null;
        }

        // True when nothing usable was loaded, including a loaded world that was never onboarded.
        bool initializingFreshMap = (model == null);

        if (!initializingFreshMap)
        {
            Debug.Log("using LOADED world model\n" + SaveController.SaveFilePath);
        }
        else
        {
            print("using DEFAULT world model");
            model = new WorldModel(_referenceMesh);
            // Creation time is stored in UTC.
            model.CreationTime = DateTime.Now.ToUniversalTime();
            model.InitializeAnalyticsFields();
        }

        // Neighbors are linked from the reference mesh's first submesh for both loaded and fresh
        // models, before the context is initialized.
        model.InitializeNeighborsPostInit(_referenceMesh.GetTriangles(0));
        model.EnsureLittleDreamerInBounds();

        // Everything below reads the world model and constants through GameContext.Instance, so
        // this must come before seeding and spawning.
        GameContext.Instance.Initialize(model, _gameConstants, _viewAssets);
        GameContext.Instance.Scheduler.Catchup();

        model.ExperienceSystem.Init(model._ultimateTiles, _gameConstants.LevelRequirements);

        // A fresh map gets its starting trees and objects; a loaded one republishes its stored
        // mood selection instead.
        if (initializingFreshMap)
        {
            SetupInitialWorldState();
        }
        else
        {
            GameContext.Instance.InputBus.OnSelectMood.PublishIfValid(model.SelectedMood.Value);
        }

		// Ground views go first because SpawnOtherTiles parents each child view to the view of its
		// ground.
		SpawnGroundTiles ();
		SpawnOtherTiles ();
        
        // make sure the reset model and its status are initialized before 
        // we commit these tiles views will start to be updated, etc ...
        if (GameContext.Instance.WorldModel != null && GameContext.Instance.WorldModel.ResetControllerModel != null)
        {
            // A loaded reset model is handed to ResetController; otherwise ResetController's own
            // model is stored in the world model.
            ResetController.Init(GameContext.Instance.WorldModel.ResetControllerModel);
        }
        else if (GameContext.Instance.WorldModel != null)
        {
            GameContext.Instance.WorldModel.ResetControllerModel = ResetController.GetModel();
        }

        ResetController.CheckReset();

        // After both spawn passes, views are told that the context is available and then that
        // every tile has been spawned.
        GameContext.Instance.ViewBus.OnGameContextAvailable.Publish ( GameContext.Instance );
        GameContext.Instance.ViewBus.OnAllTilesSpawnedAndViewsInited.Publish();
        DialogManager.EnsureInitialized();

        Fibonacci(20);

        // Only a stored preference changes audio. One flag mutes both music and sound effects and
        // switches every Fabric component's object on or off; with no stored value, audio is left
        // untouched.
        if (GameContext.Instance.WorldModel.SFXEnabled.HasValue)
        {
            MusicManager.Instance.Mute = !GameContext.Instance.WorldModel.SFXEnabled.Value;
            SFXManager.Instance.Mute = !GameContext.Instance.WorldModel.SFXEnabled.Value;

            Component[] fabricComponents = Fabric.FabricManager.Instance.GetComponents();
            foreach (Component fabricComponent in fabricComponents)
            {
                fabricComponent.gameObject.SetActive(GameContext.Instance.WorldModel.SFXEnabled.Value);
            }
        }

        // Get the elapsed time since last gameplay
        TimeSpan elapsedTime = TimeSpan.Zero;
        DateTime currTime = DateTime.Now;
        DateTime lastPlayTime = model.LastPlayTime;
        // Elapsed time is measured only when a last play time was stored (not default(DateTime)).
        // Otherwise it stays zero, nothing is published and TimeKeeper starts with zero. Example:
        // a last play at 10:00 and now 12:30 UTC give 2.5 hours, or 150 minutes.
        if (lastPlayTime.CompareTo (default(DateTime)) != 0) {
            currTime = DateTime.Now;
            elapsedTime = currTime.ToUniversalTime().Subtract(model.LastPlayTime);
            Debug.Log ( "Time since last gameplay ---- Days:" + elapsedTime.TotalDays +
                        " Hours:" + elapsedTime.TotalHours + " Mins:" + elapsedTime.TotalMinutes + " Seconds:" + elapsedTime.TotalSeconds);
			GameContext.Instance.ViewBus.OnTimeSpan.PublishIfValid (elapsedTime);
        }

        TimeKeeper.Initialize ( elapsedTime );

        SFXManager.Instance.PlayLoop("Wind", "Ambience", gameObject);
		// Saving right away and zeroing the counter puts the next automatic backup a full
		// AutoSaveRate later.
		SaveController.SaveWorldBackup ();
        _autoBackupTime = 0;
    }

    /** Create a list of points that are approximately evenly distributed over a unit sphere using a fibonacci lattice. */
    List<Vector3> Fibonacci(int samples) {
 
        List<Vector3> points = new List<Vector3> ();
      
		int randOffest = Random.Range (0, samples);
        // With 20 samples, inc is 0.1, so y runs from -0.95 to 0.95 in even steps and each band
        // covers equal sphere area. gr is the golden angle, about 2.39996 radians.
        float inc = 2.0f / samples;
        float gr = Mathf.PI * (3.0f - Mathf.Sqrt(5.0f));
        for (int i = 0 ; i < samples ; ++i) {
            float y = i*inc - 1.0f + inc/2.0f;
            // r is the radius of the sphere's circle at height y, so (x, y, z) lies on the unit
            // sphere.
            float r = Mathf.Sqrt(1 - Mathf.Pow(y, 2));

            // The random offset shifts which golden-angle step each height gets, wrapping at
            // samples, so the lattice differs per call.
            float phi = ((i + randOffest) % samples) * gr;
            float x = Mathf.Cos(phi) * r;
            float z = Mathf.Sin(phi) * r;

            // normalized only removes floating-point drift; the points are already unit length.
            points.Add (new Vector3 (x, y, z).normalized);
        }
        return points;
    }

    /// <summary>
    /// Returns the GroundTiles index whose Normal is nearest the target by squared distance. Ties
    /// keep the earlier index, and an empty list returns 0.
    /// </summary>
    int FindClosestGround ( Vector3 target ) {
        int closestIndex = 0;
        float closestDist = float.MaxValue;
        
        for ( int i = 0; i < GameContext.Instance.WorldModel.GroundTiles.Count; i++ ) {
            GroundModel model = GameContext.Instance.WorldModel.GroundTiles [ i ];
            
            float dist = (( model.Normal ) - target).sqrMagnitude;
            if ( dist < closestDist ) {
                closestIndex = i;
                closestDist = dist;
            }
        }
        
        return closestIndex;
    }

    #region One time initializers

    /// <summary>
    /// Only how the world starts will be done here
    /// </summary>
    private void SetupInitialWorldState() {
        List<int> emptyTileIds = new List<int>();
        WorldModel worldModel = GameContext.Instance.WorldModel;
        
        // generate random points over the world surface to compute the 
        // amount of tiles that we should use to compute all 
        // the number of initial gardens (mood gardens, hemkas, etc ...)
        // use the icosphere to guess a target number of trees, then get the match closest ground tile to it
        Mesh sphereMesh = Icosphere.GenerateMesh ( 8f, 0 );
        // Adds one candidate per triangle: the centroid direction is scaled to length 8 and mapped
        // to the nearest ground, so the same ground index can appear more than once.
        for ( int i = 0; i < sphereMesh.triangles.Length; i += 3 ) {
            Vector3 t = (sphereMesh.vertices[ sphereMesh.triangles[ i ] ] + sphereMesh.vertices[ sphereMesh.triangles[ i + 1 ] ] + sphereMesh.vertices[ sphereMesh.triangles[ i + 2 ] ]).normalized * 8f;
            emptyTileIds.Add ( FindClosestGround ( t ) );
        }
        
        // start off with a super small bucket
        worldModel.Goo = GameConstants.Instance.StartingGooInBucket;
        
        // setup initial mood gardens and trees
        List<GroundModel> treeGrounds = new List<GroundModel>();

        System.Array moodValues = System.Enum.GetValues(typeof(Mood));
        // Each mood except MixyMarvellous, Other and Count gets one tree, one mood garden and one
        // Hemkas entry on a random candidate.
        foreach (Mood mood in moodValues)
        {
            if (mood == Mood.MixyMarvellous || mood == Mood.Other || mood == Mood.Count)
            {
                continue;
            }

            // Random.Range with int arguments excludes the upper bound. The candidate list must
            // hold entries for every mood, every ultimate and the chicken plant, because an empty
            // list makes index 0 fail.
            int listIndex = Random.Range ( 0, emptyTileIds.Count );
            GroundModel tile = worldModel.GroundTiles [ emptyTileIds [ listIndex ] ];
            // Removing the drawn entry keeps this candidate from being drawn again.
            emptyTileIds.RemoveAt ( listIndex );

            // create the tree							
            TreeModel treeModel = new TreeModel (mood, tile);
            tile.Child = treeModel;
            treeGrounds.Add(tile);

            // get a mood garden with that tree in it
            var neighbors = new List<GroundModel>();
            // The garden covers the tree's neighbors plus the tree tile itself.
            foreach(var neighbor in tile.Neighbors)
            {
                neighbors.Add(neighbor);
            }
            var moodGardenModel = new MoodGardenModel() {Tree = treeModel, Tiles = neighbors};
            moodGardenModel.Tiles.Add(tile);
            GameContext.Instance.WorldModel.MoodGardens.Add( moodGardenModel );

            // create ralratec
            var ralratecModel = new RalratecModel(mood, tile);
            GameContext.Instance.WorldModel.Hemkas.Add(ralratecModel);                  
        }

        // setup initial ultimates trees
        UltimateInfo[] ultimateInfos = Resources.LoadAll<UltimateInfo>("Ultimates");
        // Creates one ultimate tree per UltimateInfo asset found under Resources/Ultimates, named
        // after the asset's object and starting with its RequiredTokens.
        foreach (UltimateInfo ultimateInfo in ultimateInfos) 
        {
            int listIndex = Random.Range ( 0, emptyTileIds.Count );
            GroundModel tile = worldModel.GroundTiles [ emptyTileIds [ listIndex ] ];
            emptyTileIds.RemoveAt ( listIndex );
        
            // create the tree							
            UltimateModel treeModel = new UltimateModel ( Mood.MixyMarvellous, tile );
			treeModel.UltimateName = ultimateInfo.gameObject.name;
            treeModel.TokensRemaining = ultimateInfo.RequiredTokens;
            tile.Child = treeModel;

            // make the neighbors be Deadsies tiles
            foreach ( var neighbor in tile.Neighbors )
            {
                // Each neighbor's child is replaced by a placeholder that points back at the
                // ultimate's tile.
                neighbor.Child = new PlaceholderModel ( Mood.MixyMarvellous, tile );
            }        
        }
               
        // pick a random spot for the chickenplant
        int plantIndex = Random.Range(0, emptyTileIds.Count);
        GroundModel plantTile = worldModel.GroundTiles[emptyTileIds[plantIndex]];
        emptyTileIds.RemoveAt(plantIndex);

        // create the chicken plant
        plantTile.Child = new ChickenPlantModel
        {
            OverrideUltimate = "CircleRock",  
            RequestedMood = Mood.FunnySunbeam,
            RequestedAmount = 0,
            RequestedGemCount = 1,
        };

        // set the initial goo
        for (int i = 0; i < GameContext.Instance.Constants.StartGooInWorld; ++i)
        {
            // Goo ground is drawn from the world model's free ground, not from the candidate list.
            GroundModel gm = GameContext.Instance.WorldModel.GetRandomFreeGround(true);

            // The +1 makes the maximum inclusive: min 2 and max 5 give puddle sizes 2 to 5.
            gm.Child = new GooPuddleModel(Mood.CheeriePie, gm, Random.Range(_gameConstants.GooMinPuddleSize, _gameConstants.GooMaxPuddleSize + 1));
        }
    }
    #endregion

    #region Spawn tiles on World

    /// <summary>
    /// Creates one view per ground model, then links view neighbors only once every view exists,
    /// since a neighbor lookup needs the whole map.
    /// </summary>
    private void SpawnGroundTiles()
    {
        Dictionary<GroundModel, GroundTile> groundTileMap = new Dictionary<GroundModel, GroundTile>();

        foreach (GroundModel groundModel in GameContext.Instance.WorldModel.GroundTiles)
        {
            GroundTile groundTile = CreateTile(groundModel);
            GameContext.Instance.ViewBus.OnSpawnedTileViewModel.Publish(groundTile);
            groundTileMap.Add(groundModel, groundTile);
        }

        AddGroundTileNeighbors(groundTileMap);
    }

    private void AddGroundTileNeighbors(Dictionary<GroundModel, GroundTile> groundTileMap)
    {
        foreach (KeyValuePair<GroundModel, GroundTile> pair in groundTileMap)
        {
            GroundModel groundModelKey = pair.Key;
            GroundTile groundTileValue = pair.Value;

            // Each neighbor model must be a key in the map; ConvertAll keeps the model's neighbor
            // order.
            groundTileValue.Neighbors = groundModelKey.Neighbors.ConvertAll<GroundTile>((GroundModel neighborModel) => {
                return groundTileMap[neighborModel];
            });
        }
    }

    private void SpawnOtherTiles()
    {
        // moon
        _moon.Generate(GameContext.Instance.WorldModel.GroundTiles.ConvertAll((GroundModel g) => { return g.Height; }).ToArray());

        foreach (GroundModel groundModel in GameContext.Instance.WorldModel.GroundTiles)
        {

            GroundTile parentTile;
            GameContext.Instance.ViewMapping.TryGetTileView(groundModel, out parentTile);

            TileModel childModel = groundModel.Child;
            if ( childModel != null )
            {
                // do any setup that needs to be done in the model
				if ( childModel is ChickenPlantModel ) {				
                    GameContext.Instance.WorldModel.ChickenPlant = childModel as ChickenPlantModel;
				}
                else if ( childModel is HideSeekModel )
                {
                    continue;
                }

                // create the plant view
                Tile childTile = _viewAssets.TileMap.SpawnTile ( childModel );
                childTile.SetParentObject(parentTile);           
                childTile.TileModel = childModel;

                GameContext.Instance.ViewBus.OnSpawnedTileViewModel.Publish( childTile );
            }            
        }
    }

    private GroundTile CreateTile(GroundModel groundModel)
    {
        // Init tile
        GroundTile instance = Instantiate(_groundTilePrefab) as GroundTile;
        // With prefab name "Ground" and Id 7, the name is "Ground_007".
        instance.name = _groundTilePrefab.name + groundModel.Id.ToString("_000");
        instance.transform.parent = _tileParent;

        // Position
        Vector3 pos;
        float height = SliceOverlayMeshes.ConvertMapToObjectHeight(groundModel.Height);
        // Non-generated ground sits on the reference vertex with its Id, pushed outward by the
        // converted height.
        if (groundModel.IsGenerated == false)
        {
            pos = _referenceMesh.vertices[groundModel.Id];
            pos += height * pos.normalized;
        }
        else
        {
            pos = Vector3.zero;
            // Generated ground takes half the sum of its non-generated neighbors' vertices, which
            // is their midpoint when there are exactly two: (0,1,0) and (1,0,0) give (0.5,0.5,0).
            for ( int i = 0; i < groundModel.Neighbors.Count; i++ )
            {
                if ( groundModel.Neighbors[i].IsGenerated == false )
                {
                    pos += _referenceMesh.vertices[groundModel.Neighbors[i].Id];
                }
            }
            pos *= 0.5f;
            pos += height * pos.normalized;
        }
        instance.transform.position = pos;

        // Rotation
        instance.transform.up = pos;

        // Init visuals
        instance.Ground = groundModel;
        instance.UpdateView();

        return instance;
    }

    #endregion

    #endregion

}
