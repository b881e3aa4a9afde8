/*
 * Spawns ralratec actors beside their initial ground tile and forwards view-bus events to them.
 * Once tiles are ready, each ralratec whose mood garden has a tree above level 0 is spawned and
 * dropped in place. Spawning parents the actor to the neighbouring tile lying furthest along the
 * initial tile's forward direction. That ground is added to a set handed to every ralratec's
 * pathfinding, and the first hitpoint-decrease event is scheduled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class RalratecView : ViewBehaviour
{
    [SerializeField] private RalratecActor _ralratecPrefab;
    /// <summary>
    /// Grounds taken by spawned ralratecs; the same set goes to each actor's pathfinding setup and
    /// is drawn as gizmos.
    /// </summary>
    private HashSet<GroundModel> _groundOccupiedByHemkas = new HashSet<GroundModel>();
    
    public static RalratecView Instance { get; private set; }
    
    protected override void Init()
    {
        Instance = this;
        
        _viewBus.OnRalratecTapped.Subscribe(ralratec =>
        {
            if (ralratec != null)
                ralratec.OnTap();
        });
        
        // render init Hemkas
        GameContext.Instance.ViewBus.OnAllTilesSpawnedAndViewsInited.Subscribe(SpawnHemkas);
        GameContext.Instance.ViewBus.OnFedFruitToRalratec.Subscribe(PlayRalratecFruitMoodAnimation);
        GameContext.Instance.ViewBus.OnRalratecHappyness.Subscribe(AddRalratecHappyness);
    }

    private void AddRalratecHappyness(RalratecActor ralratecActor, int points)
    {
        ralratecActor.GiveHappyness(points);
    }

    private void PlayRalratecFruitMoodAnimation(FruitModel fruit, RalratecActor ralratecTile)
    {
        ralratecTile.OnFeedRalratec(fruit);
    }

    public RalratecActor SpawnRalratec(RalratecModel ralratecModel, bool preDrop)
    {
        RalratecActor ralratec = GameObject.Instantiate(_ralratecPrefab);
        ralratec.RalratecModel = ralratecModel;
        ralratec.SetContextAndInit(_context);
        ralratec.SetupPathfinding(_groundOccupiedByHemkas);
        if (ralratec.Meter)
        {
            ralratec.Meter.SetModel(ralratecModel);
        }

        /// make list of all the neighbor tiles
        HashSet<GroundTile> ralratecTiles = new HashSet<GroundTile>();

        // A ralratec whose initial ground has no view cannot be placed, so spawning throws.
        if (!_viewMapping.TryGetTileView(ralratecModel.InitialGround, out GroundTile tile))
        {
            throw new Exception("Unable to find ground tile for ralratec!");
        }
        
        foreach (GroundTile groundTile in tile.Neighbors)
        {
            ralratecTiles.Add(groundTile);
        }

        // find the tile that is closest to front of the pool
        Vector3 forward = tile.transform.TransformDirection(Vector3.forward);
        // Starting at the lowest value lets any neighbour be chosen, even when none lies in front
        // of the forward direction.
        float largestCos = float.MinValue;
        GroundTile closestTile = null;
        foreach (var t in ralratecTiles)
        {
            // Dots forward with the neighbour's offset from this tile.
            float cos = Vector3.Dot(forward, t.transform.position - tile.transform.position);
            // The offset is not normalised, so the score mixes direction with distance; the strict
            // > keeps the first of equal scores.
            if (cos > largestCos)
            {
                largestCos = cos;
                closestTile = t;
            }
        }

        // Passing false keeps the prefab's local pose relative to the anchor instead of its world
        // pose.
        ralratec.transform.SetParent(closestTile.GetObjectAnchor(), false);
        // Marks the tile as taken in the set shared with every ralratec's pathfinding.
        _groundOccupiedByHemkas.Add(closestTile.Ground);
        ralratec.name = _ralratecPrefab.name + "_" + ralratecModel.Mood.ToString();
        
        // Start chance to decrease hitpoint timer
        GameContext.Instance.Scheduler.Schedule<RalratecModel>(Now.AddMinutes(GameContext.Instance.Constants.RalratecDecreaseChanceInterval), GameContext.Instance.TimedEventBus.OnRalratecHitpointsDecrease, ralratec.RalratecModel);

        // Published before Rebind and the optional drop.
        _viewBus.OnSpawnedRalratec.Publish(ralratec);
        ralratec.Rebind();
        // Start-up spawns pass preDrop, so those actors call Drop(false) right away.
        if (preDrop)
        {
            ralratec.Drop(false);
        }
        return ralratec;
    }

    private void SpawnHemkas()
    {
        foreach (RalratecModel ralratecModel in _context.WorldModel.Hemkas)
        {
            // Only moods whose garden's tree has grown past level 0 get an actor.
            if (_context.WorldModel.TryGetMoodGarden(ralratecModel.Mood, out MoodGardenModel garden)
                && garden.Tree.Level > 0)
            {
                SpawnRalratec(ralratecModel, preDrop: true);
            }
        }
    }

    /// <summary>
    /// Editor gizmo: a half-unit translucent white cube on each occupied ground that still has a
    /// view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
        foreach (var gizmoSpot in _groundOccupiedByHemkas)
        {
            if (_viewMapping.TryGetTileView(gizmoSpot, out var view))
            {
                Gizmos.DrawCube(view.transform.position, new Vector3(0.5f, 0.5f, 0.5f));    
            }
        }
    }
}
