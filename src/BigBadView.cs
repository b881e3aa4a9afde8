/*
 * Turns big-bad model events into scene objects. Each BigBadModel gets one instantiated
 * BigBadActor, kept in a dictionary that later handlers look up by model. Spawning places the
 * actor just past its target tree tile. Moving, damage and defeat drive the actor, publish tree
 * VFX and camera dolly events on the view bus, and start tentacle coroutines. Tentacles are
 * short-lived prefab instances that fly from the actor to a target or a random nearby point while
 * shrinking, then are destroyed. Big bads already in the world model are loaded once all tiles and
 * views report ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigBadView : ViewBehaviour
{
    [SerializeField] private BigBadActor _bigBadPrefab;
    [SerializeField] private AnimateToPosition _tentaclePrefab;
    [SerializeField] private AnimationCurve _panOutOnDefeat;
    
    /// <summary>
    /// World units added along the line from the world origin through the tree tile, so the actor
    /// sits this far beyond the tile.
    /// </summary>
    [SerializeField] [Range(0f, 5f)] private float _bigBadDistanceToWorld = 1f;
    [SerializeField] private float _panoutSpeed = 3f;
    /// <summary>
    /// Tentacle i of a dispersion burst starts after i times this delay.
    /// </summary>
    [SerializeField] [Range(0.05f, 1f)] private float _tentacleDispersionDelay = 0.1f;
    [SerializeField] private int _dispersedTentaclesOnDamage = 3;
    [SerializeField] private int _dispersedTentaclesOnDefeat = 50;
    /// <summary>
    /// Entries are added in SpawnBigBad and not removed in this class. Events for a model that
    /// never got an actor are dropped by the TryGetValue checks, but MoveBigBad indexes the
    /// dictionary directly.
    /// </summary>
    private Dictionary<BigBadModel, BigBadActor> _bigBadDictionary = new Dictionary<BigBadModel, BigBadActor>();
    
    protected override void Init()
    {
        _eventBus.OnBigBadStartedSpawning.Subscribe(SpawnBigBad);
        _eventBus.OnBigBadMove.Subscribe(MoveBigBad);
        _eventBus.OnBigBadDamaged.Subscribe(DamageBigBad);
        _eventBus.OnBigBadDefeated.Subscribe(DespawnBigBad);

        _eventBus.OnBigBadDestroyedFoliage.Subscribe(DestroyFoliage);
        _eventBus.OnBigBadTentacleAttack.Subscribe(StartTentacleAttack);
        _eventBus.OnBigBadTentacleAttackOnPlant.Subscribe(StartTentacleAttack);
        _eventBus.OnLastBigBadDefeated.Subscribe(LastBigBadDefeated);
        _viewBus.OnAllTilesSpawnedAndViewsInited.Subscribe(LoadBigBads);
    }

    /// <summary>
    /// Runs once tiles and views exist, so TryGetTileView can find the tree tiles for big bads
    /// already in the world model.
    /// </summary>
    private void LoadBigBads()
    {
        foreach (var bigBad in _worldModel.BigBads)
        {
            SpawnBigBad(bigBad);
        }

        if (_bigBadDictionary.Count > 0)
        {
            _viewBus.OnFirstBigBadSpawned.Publish();
        }
    }

    private void SpawnBigBad(BigBadModel bigBad)
    {
        // If the target tree has no view, no actor is created, and later events for this model
        // find nothing in the dictionary.
        if (_viewMapping.TryGetTileView(bigBad.TargetMoodGarden.Tree, out TreeTile treeTile) == false) return;
        
        var bigBadActor = Instantiate(_bigBadPrefab);
        bigBadActor.BigBadModel = bigBad;
        // Dictionary.Add throws on a duplicate key, so a model must be spawned at most once.
        _bigBadDictionary.Add(bigBad, bigBadActor);

        // Subtracting Vector3.zero leaves the tile position, which is its direction from the
        // origin. A tile at (0, 10, 0) with distance 1 puts the actor at (0, 11, 0).
        var directionFromCenter = treeTile.gameObject.transform.position - Vector3.zero;
        bigBadActor.SetPositionAndRotation(directionFromCenter.normalized * _bigBadDistanceToWorld + treeTile.gameObject.transform.position, treeTile.transform.rotation);
        bigBadActor.SpawnInBigBad();
        
        _viewBus.OnBigBadSpawnedOnTree.PublishIfValid(treeTile);
        
        // Checks the world model's count, not the dictionary, so this fires when the world holds
        // exactly one big bad.
        if(_worldModel.BigBads.Count == 1)
        {
            _viewBus.OnFirstBigBadSpawned.Publish();
        }
        _viewBus.OnBigBadSpawned.Publish(bigBadActor);
    }

    /// <summary>
    /// treeModel is the tree being left: its VFX is cleared and the camera pans out there before
    /// the actor moves to the model's current target tree.
    /// </summary>
    private void MoveBigBad(BigBadModel bigBad, TreeModel treeModel)
    {
        bigBad.IsAttacking = false;
        var currentTreeExists = _viewMapping.TryGetTileView(treeModel, out TreeTile treeTile);
        if (currentTreeExists)
        {
            // First: Remove VFX at current tree
            _viewBus.OnBigBadDespawnedOnTree.PublishIfValid(treeTile);
            _viewBus.OnDollyZoom.Publish(new CameraDollyInstructions(treeTile.transform.rotation, _panoutSpeed, CameraZoomType.DEFAULT_ZOOMEDOUT, false));
        }
            
        
        // Second: Move to next tree & play VFX
        if (_viewMapping.TryGetTileView(bigBad.TargetMoodGarden.Tree, out treeTile) == false) return;
        // The indexer throws KeyNotFoundException if this model was never given an actor, so a
        // move must follow a successful spawn.
        var bigBadActor = _bigBadDictionary[bigBad];
        var directionFromCenter = treeTile.gameObject.transform.position - Vector3.zero;

        _viewBus.OnBigBadSpawnedOnTree.PublishIfValid(treeTile);
        bigBadActor.MoveToNewTree(directionFromCenter.normalized * _bigBadDistanceToWorld + treeTile.gameObject.transform.position, treeTile.transform.rotation);
    }

    private void DamageBigBad(BigBadModel bigBad)
    {
        if (_bigBadDictionary.TryGetValue(bigBad, out BigBadActor bigBadActor))
        {
            bigBadActor.ReactToAttack();
            // Starts are staggered: with 3 tentacles and a 0.1 s delay they launch at 0, 0.1 and
            // 0.2 s.
            for (int i = 0; i < _dispersedTentaclesOnDamage; i++)
            {
                StartCoroutine(TentacleDispersion(bigBad, i * _tentacleDispersionDelay));
            }
            _viewBus.OnBigBadDamaged.Publish(bigBadActor);
        }
    }

    private void DespawnBigBad(BigBadModel bigBad)
    {
        if(_bigBadDictionary.TryGetValue(bigBad, out BigBadActor bigBadActor))
        {
            //trigger effect
            var currentTreeExists = _viewMapping.TryGetTileView(bigBad.TargetMoodGarden.Tree, out TreeTile treeTile);
            if (currentTreeExists)
            {
                // First: Remove VFX at current tree
                _viewBus.OnBigBadDespawnedOnTree.PublishIfValid(treeTile);
                _viewBus.OnDollyZoom.Publish(new CameraDollyInstructions(treeTile.transform.rotation, _panoutSpeed, CameraZoomType.DEFAULT_ZOOMEDOUT, false));
            }

            // The dictionary entry stays, so the dispersion coroutines started next can still look
            // up the actor by model.
            bigBadActor.DespawnBigBad();

            // With 50 tentacles and a 0.1 s delay, the last one launches 4.9 s after defeat.
            for (int i = 0; i < _dispersedTentaclesOnDefeat; i++)
            {
                StartCoroutine(TentacleDispersion(bigBad, i * _tentacleDispersionDelay));
            }
            
            _viewBus.OnBigBadDefeated.Publish(bigBadActor);
        }
    }

    private void DestroyFoliage(BigBadModel bigBad, FoliageModel foilage)
    {
        StartCoroutine(TentacleAttack(bigBad, foilage));
    }

    private void StartTentacleAttack(BigBadModel bigBad, Transform trans)
    {
        StartCoroutine(TentacleAttack(bigBad, trans));
    }

    private void StartTentacleAttack(BigBadModel bigBad, PlantModel plantM)
    {
        StartCoroutine(TentacleAttack(bigBad, plantM));
    }

    /// <summary>
    /// Needs both the actor and the ground tile under foliage.Parent; if either is missing, nothing
    /// happens and no destroyed-foliage event is published.
    /// </summary>
    private IEnumerator TentacleAttack(BigBadModel bigBadModel, FoliageModel foliage)
    {
        if (_bigBadDictionary.TryGetValue(bigBadModel, out var bigBad) && _viewMapping.TryGetTileView(foliage.Parent, out GroundTile groundTile))
        {
            var tentacle = Instantiate(_tentaclePrefab, bigBad.transform.position, Quaternion.identity);
            tentacle.transform.SetParent(transform);

            var tentacleScaler = tentacle.GetComponent<AnimateToScale>();
            if (tentacleScaler != null)
            {
                // Scaling to zero over the same duration as the flight makes the tentacle vanish
                // as it reaches the tile.
                tentacleScaler.StartScaling(Vector3.zero, _constants.BigBadAttackAnimationDuration);
            }

            tentacle.StartMovementTo(groundTile.transform, _constants.BigBadAttackAnimationDuration);
            _viewBus.OnBigBadInitiatedAttack.Publish(tentacle.transform);
            yield return new WaitForSeconds(_constants.BigBadAttackAnimationDuration);
            
            Destroy(tentacle.gameObject);
            // Published only after the flight ends, so listeners react when the tentacle arrives.
            _viewBus.OnBigBadDestroyedFoliage.Publish(bigBad, foliage);
        }
    }

    /// <summary>
    /// If the plant tile is missing, the tentacle does not move, but a fruit is still removed and
    /// the fruit-destroyed event still fires.
    /// </summary>
    private IEnumerator TentacleAttack(BigBadModel bigBadModel, PlantModel plant)
    {
        if (_bigBadDictionary.TryGetValue(bigBadModel, out var bigBad))
        {
            var tentacle = Instantiate(_tentaclePrefab, bigBad.transform.position, Quaternion.identity);
            tentacle.transform.SetParent(transform);
            
            var tentacleScaler = tentacle.GetComponent<AnimateToScale>();
            if (tentacleScaler != null)
            {
                tentacleScaler.StartScaling(Vector3.zero, _constants.BigBadAttackAnimationDuration);
            }

            PlantTile tile = null;
            if (GameContext.Instance.ViewMapping.TryGetTileView(plant, out tile))
            {
                tentacle.StartMovementTo(tile.transform, _constants.BigBadAttackAnimationDuration);
                _viewBus.OnBigBadInitiatedAttack.Publish(tentacle.transform);
            }
            
            // Fruits[0] requires at least one fruit. The fruit is taken from the model at once,
            // before the tentacle arrives.
            var fruit = plant.Fruits[0];
            plant.Fruits.Remove(fruit);
            // The wait splits the animation: the tap reaction and fruit event happen at the
            // to-target time, and the rest of the animation runs before the tentacle is destroyed.
            yield return new WaitForSeconds(_constants.BigBadAttackToTargetDuration);
            
            if (tile != null)
            {
                tile.ReactToTap();
            }
            
            GameContext.Instance.ViewBus.OnFruitDestroyed.Publish(fruit);
            yield return new WaitForSeconds(_constants.BigBadAttackAnimationDuration - _constants.BigBadAttackToTargetDuration);
            
            Destroy(tentacle.gameObject);
        }
    }

    /// <summary>
    /// Flies to an arbitrary transform with no follow-up event; only the initiated-attack event is
    /// published.
    /// </summary>
    private IEnumerator TentacleAttack(BigBadModel bigBadModel, Transform trans)
    {
        if (_bigBadDictionary.TryGetValue(bigBadModel, out var bigBad))
        {
            var tentacle = Instantiate(_tentaclePrefab, bigBad.transform.position, Quaternion.identity);
            tentacle.transform.SetParent(transform);

            var tentacleScaler = tentacle.GetComponent<AnimateToScale>();
            if (tentacleScaler != null)
            {
                tentacleScaler.StartScaling(Vector3.zero, _constants.BigBadAttackAnimationDuration);
            }

            tentacle.StartMovementTo(trans, _constants.BigBadAttackAnimationDuration);
            _viewBus.OnBigBadInitiatedAttack.Publish(tentacle.transform);
            yield return new WaitForSeconds(_constants.BigBadAttackAnimationDuration);
            
            Destroy(tentacle.gameObject);
        }
    }
    private IEnumerator TentacleDispersion(BigBadModel bigBadModel, float initialDelay)
    {
        // The actor is captured before the delay, so a burst keeps using it even after despawn.
        if (_bigBadDictionary.TryGetValue(bigBadModel, out var bigBad))
        {
            yield return new WaitForSeconds(initialDelay);
            // A random direction in the actor's local right and forward plane. If both random
            // factors are zero, normalized gives a zero vector and only the upward part remains.
            var positionOffset = (bigBad.transform.right * Random.Range(-1f, 1f)) + (bigBad.transform.forward * Random.Range(-1f, 1f));

            var tentacle = Instantiate(_tentaclePrefab, bigBad.transform.position, Quaternion.identity);
            tentacle.transform.SetParent(transform);

            var tentacleScaler = tentacle.GetComponent<AnimateToScale>();
            if (tentacleScaler != null)
            {
                tentacleScaler.StartScaling(Vector3.zero, _constants.BigBadAttackAnimationDuration);
            }

            // Target is 5 to 7 units out along that direction plus 1 to 2 units along the actor's
            // up. Offset components of 0.5 and 0.5 normalize to about 0.707 each, which is about
            // 4.24 units per axis at distance 6.
            tentacle.StartMovementTo(bigBad.transform.position + (positionOffset.normalized * Random.Range(5f, 7f) + (bigBad.transform.up * Random.Range(1f, 2f))), _constants.BigBadAttackAnimationDuration);
            yield return new WaitForSeconds(_constants.BigBadAttackAnimationDuration);

            Destroy(tentacle.gameObject);
            // Each dispersed tentacle publishes the view-bus damaged event again when it finishes.
            _viewBus.OnBigBadDamaged.Publish(bigBad);
        }
    }

    /// <summary>
    /// Publishes OnLastBigBadDestroyed only for a model that has an actor here; BigBadAmbienceView
    /// uses it to clear its on-moon flag.
    /// </summary>
    private void LastBigBadDefeated(BigBadModel bigBad)
    {
        if(_bigBadDictionary.TryGetValue(bigBad, out BigBadActor bigBadActor))
        {
            _viewBus.OnLastBigBadDestroyed.Publish();
        }
    }
}
