/*
 * Places foliage objects on ground tiles and fades their material saturation. Foliage present when
 * all tiles are ready is placed at a fixed 0.6 scale without animation. Later growth events place
 * the foliage, publish it on the view bus and play the bounce animation. Every placed model is
 * recorded in _foliageModels, which the saturation fades and DestroyFoliage read. When a big bad
 * spawns, all foliage fades to 0.5 saturation, and it returns to 1 when the big bad is defeated; a
 * sickness change does the same for one mood.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FoliageView : ViewBehaviour
{
    [SerializeField] private AnimationCurve _foliageBounce;
    [SerializeField, Range(-1, 1), Tooltip("How much to scale foliage position by when not next to an immediate neighbor")] private float _noNeighborFoliagePositionScaling = -0.5f;
    [SerializeField, Range(-1, 1), Tooltip("How much to scale foliage position by when next to an immediate neighbor")] private float _nextToNeighborFoliagePositionScaling = 0.5f;
    
    /// <summary>
    /// Maps each model to its spawned transform; Dictionary.Add throws if a model is rendered
    /// twice.
    /// </summary>
    private Dictionary<FoliageModel, Transform> _foliageModels = new Dictionary<FoliageModel, Transform>();
    /// <summary>
    /// True until the initial pass finishes; chooses between the fixed scale and the grow
    /// animation.
    /// </summary>
    private bool firstRender = true;
    public static FoliageView Instance { get; private set; }

    protected override void Init()
    {
        _viewBus.OnAllTilesSpawnedAndViewsInited.Subscribe(RenderAllFoliage);
        _eventBus.OnFoliageGrew.Subscribe(RenderFoliageOnGroundTile);
        _viewBus.OnBigBadSpawned.Subscribe(EnterBigBad);
        _viewBus.OnBigBadDefeated.Subscribe(ExitBigBad);
        _viewBus.OnFoliageSickChange.Subscribe(ChangeSaturationOnFoliage);

        Instance = this;
    }

    private void EnterBigBad(BigBadActor bb)
    {
        if (_foliageModels.Count == 0)
        {
            return;
        }
        foreach (var foliage in _foliageModels)
        {
            // Renderer.material gives this renderer its own material instance, so each fade
            // affects only this foliage.
            Material mat = foliage.Value.GetComponent<MeshRenderer>().material;
            if (mat == null) continue;
            StartCoroutine(FadeToSaturation(mat, 0.5f, 1f));
        }
    }
    
    private void ExitBigBad(BigBadActor bb)
    {
        if (_foliageModels.Count == 0)
        {
            return;
        }
        foreach (var foliage in _foliageModels)
        {
            Material mat = foliage.Value.GetComponent<MeshRenderer>().material;
            if (mat == null) continue;
            StartCoroutine(FadeToSaturation(mat, 1, 1f));
        }
    }
    
    private void ChangeSaturationOnFoliage(Mood mood, bool sick)
    {
        var saturation = 1f;
        if (sick)
        {
            saturation = 0.5f;
        }
        foreach (var foliage in _foliageModels)
        {
            if (foliage.Key.FoliageMood != mood) continue;
            Material mat = foliage.Value.GetComponent<MeshRenderer>().material;
            if (mat == null) continue;
            StartCoroutine(FadeToSaturation(mat, saturation, 1f));
        }
    }

    /// <summary>
    /// Linear fade driven by real time, so it ignores the time scale; fading from 1 to 0.5 over 1
    /// second gives 0.8 at 0.4 s, and the final step writes the target exactly.
    /// </summary>
    IEnumerator FadeToSaturation(Material material, float to, float time)
    {
        float start = material.GetFloat("_Saturation");
        float diff = to - start;
        
        if (Mathf.Approximately(0, diff))
            yield break;
        
        float startTime = Time.realtimeSinceStartup;
        float percent = 0;

        while (percent < 1)
        {
            percent = (Time.realtimeSinceStartup - startTime) / time;
            if (percent > 1)
                percent = 1;
            
            float current = start + (diff * percent);
            
            material.SetFloat("_Saturation", current);
            yield return null;
        }
    }
    
    private void RenderAllFoliage()
    {
        foreach (var kvp in _viewMapping.GroundTiles)
        {
            foreach (var foliage in kvp.Key.Foliage)
            {
                RenderFoliageOnGroundTile(kvp.Value, foliage);
            }
        }
        firstRender = false;
    }

    private void RenderFoliageOnGroundTile(FoliageModel foliage)
    {
        if (!_viewMapping.TryGetTileView(foliage.Parent, out GroundTile tile))
        {
            return;
        }

        RenderFoliageOnGroundTile(tile, foliage);
    }
    
    private void RenderFoliageOnGroundTile(GroundTile ground, FoliageModel foliage)
    {
        var foliagePrefab = _viewAssets.FoliageAssets.GetFoliagePrefab(foliage);
        var foliageGO = Instantiate(foliagePrefab);

        GroundModel groundModel = ground.Ground;

        // True when a neighbour of another creep mood lies within 200 / neighbour-count degrees of
        // the foliage's direction around the tile normal: 33.3° for six neighbours.
        bool tooCloseToNeighborWithSomeOtherMood = groundModel.Neighbors.Exists(n => n.CreepMood != groundModel.CreepMood
                                                                                     && Vector3.Angle(n.Normal - ground.Ground.Normal, foliage.Position - ground.Ground.Normal) < (200f / groundModel.Neighbors.Count));

        // True selects _noNeighborFoliagePositionScaling; false selects
        // _nextToNeighborFoliagePositionScaling.
        float foliagePositionScaling = tooCloseToNeighborWithSomeOtherMood ? _noNeighborFoliagePositionScaling : _nextToNeighborFoliagePositionScaling;
        
        // Scales the foliage's offset from the tile normal: -0.5 lands halfway between position
        // and normal, while 0.5 pushes it 50% further out.
        Vector3 fromTo = (foliage.Position + (foliage.Position - ground.Ground.Normal) * foliagePositionScaling).normalized;
        Quaternion fromToRot = Quaternion.FromToRotation(ground.Ground.Normal, fromTo);

        var go = ground.GetObjectAnchor();
        foliageGO.transform.parent = go;
        // Rotates the anchor's world position about the origin onto the new direction, then adds a
        // random yaw.
        foliageGO.transform.position = fromToRot * go.transform.position;
        foliageGO.transform.localRotation = fromToRot * Quaternion.AngleAxis(Random.value * 360, Vector3.up);
        FoliageGrowSFX.Instance.Play(foliageGO.gameObject);

        _foliageModels.Add(foliage, foliageGO.transform);
        // Only growth after the initial pass is announced and animated.
        if (!firstRender)
        {
            _viewBus.OnFoliageGrew.Publish(foliageGO.transform);
            StartCoroutine(AnimateFoliageGrowth(foliageGO.transform));
        }
        else
        {
            foliageGO.transform.localScale = Vector3.one * 0.6f;
        }
    }

    private IEnumerator AnimateFoliageGrowth(Transform foliageTransform)
    {
        var foliageBounceKeys = _foliageBounce.keys;
        if (foliageBounceKeys.Length == 0)
        {
            yield break;
        }

        // The animation lasts until the time of the curve's last key.
        var runTime = foliageBounceKeys[foliageBounceKeys.Length - 1].time;
        var t = 0f;
        while (t < runTime)
        {
            t += Time.deltaTime;
            // Stops if the foliage was destroyed mid-animation.
            if (foliageTransform == null)
            {
                yield break;
            }
            foliageTransform.localScale = Vector3.one * 0.6f * _foliageBounce.Evaluate(t);
            yield return null;
        }
    }
    
    public void DestroyFoliage(FoliageModel foliage)
    {
        if (!_foliageModels.ContainsKey(foliage))
        {
            return;
        }
        Transform trans = _foliageModels[foliage];
        Destroy(trans.gameObject);
        _foliageModels.Remove(foliage);
        // Unity's Destroy takes effect at the end of the frame, so listeners still receive a live
        // transform.
        _viewBus.OnFoliageDestroyed.Publish(trans);
    }
}
