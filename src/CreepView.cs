/*
 * Builds and repaints the creep mesh that lies over each ground tile, and drives a super-charge
 * effect on one mood's material. Events add tiles to _tilesToUpdate, and Update rebuilds every
 * queued tile and then empties the set. Mesh generation creates one material per Mood the first
 * time it runs, and the super-charge logic waits until that has happened. Each frame Update takes
 * the selected mood when forced or when the bracelet is connected. When that mood changes, it
 * restores the previous mood's material and tree and charges the new one; while a mood is charged,
 * it scrolls that mood's gradient.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreepView : ViewBehaviour
{
    #region Member Fields

    [SerializeField] private Material _creepMaterialSource;

    /// <summary>
    /// One material copy per Mood value, built by GenerateMoodMats on the first mesh build; null
    /// until then.
    /// </summary>
    private Dictionary<Mood, Material> _moodMats;
    /// <summary>
    /// Mood whose material currently holds the super-charge settings; compared with
    /// _currentSuperMood to detect a change.
    /// </summary>
    private Mood? _lastSuperMood = null;
    private Mood? _currentSuperMood = null;
    
    /// <summary>
    /// Extra weight CenterVertex gives tiles of the target mood: 0.3 makes them weigh 1.3 against
    /// 1.
    /// </summary>
    [SerializeField, Range(0, 5)] private float _creepPull = 0.3f;
    /// <summary>
    /// Heights scale positions away from the world origin, so 0.03 lifts the tile centre by 3% of
    /// its distance from it.
    /// </summary>
    [SerializeField, Range(0, 0.1f)] private float _tileCenterHeight = 0.03f;
    [SerializeField, Range(0, 0.1f)] private float _midVertexHeight = 0.02f;
    [SerializeField, Range(0, 0.1f)] private float _centerVertexHeight = 0.01f;

    /// <summary>
    /// Skirt vertices move outward by this fraction of their offset from the centre, and drop along
    /// the centre direction by _skirtDown.
    /// </summary>
    [SerializeField, Range(0, 1)] private float _skirtExtrude = 0.1f;
    [SerializeField, Range(0, 1)] private float _skirtDown = 0.5f;

    /// <summary>
    /// Fraction of the centre-to-rim height difference added to each subdivision vertex along the
    /// centre direction.
    /// </summary>
    [SerializeField, Range(0, 1)] private float _subDivisionDisplacement = 0.5f;

    /// <summary>
    /// When set, the super-charge follows the selected mood even with no connected bracelet.
    /// </summary>
    public static bool ForceSuperCharge = false;
    [SerializeField] private float _scrollingScale = 1f;
    private float _scroller = 0f;

    /// <summary>
    /// A set, so a tile queued by several events in one frame is rebuilt only once.
    /// </summary>
    HashSet<GroundTile> _tilesToUpdate = new HashSet<GroundTile>();

    #endregion

    #region Unity Lifecycle

    protected override void Init()
    {
        _viewBus.OnAllTilesSpawnedAndViewsInited.Subscribe(QueueRepaintAll);
        _viewBus.OnGroundCoveredInCreep.Subscribe(QueueRepaintOfTileAndNeighbors);
    }
    
    private void Update()
    {
        if (_tilesToUpdate.Count > 0)
        {
            foreach (GroundTile tile in _tilesToUpdate)
            {
                GenerateCreepMesh(tile);
            }
            _tilesToUpdate.Clear();
        }

        // Materials exist only after the first mesh build, so the super-charge steps below cannot
        // run before it.
        if (_moodMats == null)
            return;
        
        if(GameContext.Instance == null)
            return;

        if (ForceSuperCharge)
        {
            _currentSuperMood = GameContext.Instance.WorldModel.SelectedMood;
        }
        else if (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected)
        {
            _currentSuperMood = GameContext.Instance.WorldModel.SelectedMood;
        }
        else
        {
            _currentSuperMood = null;
        }
        // Moods past the boundary (white) have no garden, so no tree to super-charge.
        if (_currentSuperMood >= Mood.InvalidColorMoodPickerMoodBoundary)
            _currentSuperMood = null;
        
        // The old mood is reset from the source material's ramp first, and the new one is set up
        // afterwards; _lastSuperMood must be updated between the two, as both blocks read it.
        if (_currentSuperMood != _lastSuperMood)
        {
            if (_lastSuperMood != null)
            {
                GameContext.Instance.WorldModel.GetTree((Mood)_lastSuperMood).SetSuperCharged(false);

                int shaderMoodIndex = (int)_lastSuperMood;
                // Same mapping as GenerateMoodMats: mood values above 4 shift up by one, so mood 5
                // is written as 6.
                if (shaderMoodIndex > 4) shaderMoodIndex++;
                _moodMats[(Mood)_lastSuperMood].SetInt("_MoodIndex", shaderMoodIndex);
                _moodMats[(Mood)_lastSuperMood].SetTexture("_GradientRamp", _creepMaterialSource.GetTexture("_GradientRamp"));
                _moodMats[(Mood)_lastSuperMood].SetTextureOffset("_GradientRamp", _creepMaterialSource.GetTextureOffset("_GradientRamp"));
                _moodMats[(Mood)_lastSuperMood].SetTextureScale("_GradientRamp", _creepMaterialSource.GetTextureScale("_GradientRamp"));
            }
            _lastSuperMood = _currentSuperMood;

            if (_currentSuperMood != null)
            {
                // _lastSuperMood already equals _currentSuperMood here, so this charges the new
                // mood's tree.
                GameContext.Instance.WorldModel.GetTree((Mood)_lastSuperMood).SetSuperCharged(true);

                Mood currentSuper = (Mood)_currentSuperMood;
                // While charged, the material uses index 0 and the mood's creep texture, tiled
                // five times vertically, with the offset reset.
                _moodMats[currentSuper].SetInt("_MoodIndex", 0);
                _moodMats[currentSuper].SetTexture("_GradientRamp", MoodColors.GetCreepTexture(currentSuper));
                _moodMats[currentSuper].SetTextureScale("_GradientRamp", new Vector2(1, 5));
                _moodMats[currentSuper].SetTextureOffset("_GradientRamp", new Vector2(0, 0));
            }
        }

        if (_currentSuperMood != null)
        {
            // * and % group left to right, so each frame adds (deltaTime × _scrollingScale) mod 1
            // to the vertical offset.
            _scroller += Time.deltaTime * _scrollingScale % 1;
            _moodMats[(Mood)_currentSuperMood].SetTextureOffset("_GradientRamp", new Vector2(0, _scroller));
        }
    }
    #endregion

    private void QueueRepaintOfTileAndNeighbors(GroundTile tile)
    {
        _tilesToUpdate.Add(tile);
        foreach (var neighbor in tile.Neighbors)
        {
            // Neighbours without creep are skipped; GenerateCreepMesh would return early for them
            // anyway.
            if (neighbor.Ground.CreepMood == null) continue;
            _tilesToUpdate.Add(neighbor);
        }
    }

    private void QueueRepaintAll()
    {
        // Every tile view is queued; tiles without creep are skipped when rebuilt.
        _tilesToUpdate.UnionWith(_viewMapping.GroundTiles.Values);
    }

    #region Mesh Generation

    private void GenerateCreepMesh(GroundTile ground)
    {
        // No creep mood means no mesh is built for this tile.
        if (ground.Ground.CreepMood == null)
            return;

        if (_moodMats == null)
        {
            GenerateMoodMats();
        }

        // One rim corner per neighbour, each followed by an edge midpoint, so the rim has twice as
        // many vertices as there are neighbours.
        int nEdgeVertices = ground.Neighbors.Count;
        int nSubDVertices = nEdgeVertices * 2;

        // A neighbour of a different creep mood marks a border and adds a skirt ring below the
        // rim; Find gives null when all neighbours share the mood.
        var oppositeTile = ground.Neighbors.Find(g => g.Ground.CreepMood != ground.Ground.CreepMood);

        // Find vert offsets
        int centerVertIndex = 0;
        // Layout for six neighbours: centre 0, subdivision ring 1–12, rim 13–24, skirt 25–36, so
        // 37 vertices with a skirt and 25 without.
        int subDStartIndex = centerVertIndex + 1;
        int midPointStartIndex = subDStartIndex + nSubDVertices;
        int nNormalVertices = midPointStartIndex + nSubDVertices;

        Vector3[] verts = new Vector3[nSubDVertices * (oppositeTile ? 3 : 2) + 1];
        Color[] colors = new Color[verts.Length];

        // Lifts the centre by scaling its world position away from the origin.
        verts[centerVertIndex] = ground.transform.position * (1 + _tileCenterHeight);
        
        // Mid point vertices
        for (int i = 0; i < nEdgeVertices; i++)
        {
            // Even rim slots are corners shared by this tile and neighbours i and i+1.
            verts[midPointStartIndex + (i * 2)] = CenterVertex(ground.Ground.CreepMood, ground, ground.Neighbors[i], ground.Neighbors[(i + 1) % nEdgeVertices]);
        }
        
        // Normal vertices
        for (int i = 0; i < nEdgeVertices; i++)
        {
            // Odd rim slots lie between corners i and i+1, on the edge facing neighbour i+1.
            verts[midPointStartIndex + (i * 2) + 1] = MidVertex(ground, ground.Neighbors[i], ground.Neighbors[(i + 1) % nEdgeVertices], ground.Neighbors[(i + 2) % nEdgeVertices]);
        }

        for (int i = 0; i < nSubDVertices; i++)
        {
            // Each subdivision vertex starts halfway between the centre and its rim vertex, then
            // rises along the centre direction; with centre radius 10.3, rim radius 10.1 and
            // displacement 0.5, it rises by 0.1.
            Vector3 subDMid = 0.5f * (verts[midPointStartIndex + i] + verts[centerVertIndex]);
            Vector3 displacement = (verts[centerVertIndex].magnitude - verts[midPointStartIndex + i].magnitude) * verts[centerVertIndex].normalized * _subDivisionDisplacement;
            verts[subDStartIndex + i] = subDMid + displacement;
        }
        
        // Bottom skirt vertices
        if (oppositeTile)
        {
            int skirtStartIndex = nNormalVertices;
            for (int i = 0; i < nSubDVertices; i++)
            {
                verts[skirtStartIndex + i] = verts[midPointStartIndex + i] + (verts[midPointStartIndex + i] - verts[centerVertIndex]) * _skirtExtrude - verts[centerVertIndex].normalized * _skirtDown;
            }
        }

        // The sign shows which way the rim runs around the centre when seen from outside; if it is
        // negative, every triangle swaps its first two indices to keep the winding consistent.
        bool flip = Vector3.Dot(verts[midPointStartIndex], Vector3.Cross(verts[midPointStartIndex + 1] - verts[centerVertIndex], verts[centerVertIndex])) < 0;

        // Three indices per fan triangle, plus 6 per rim step for the band and 6 more for the
        // skirt: six neighbours give 36 + 72 + 72 = 180, or 108 without a skirt.
        int[] tris = new int[nSubDVertices * 3 * (oppositeTile ? 5 : 3)];

        int trisFlip = flip ? 1 : 0;

        for (int i = 0; i < nSubDVertices; i++)
        {
            int nextSubDVertIndex = (i + 1) % nSubDVertices;

            tris[(i * 3) + trisFlip] = subDStartIndex + i;
            tris[(i * 3) + (1 - trisFlip)] = subDStartIndex + nextSubDVertIndex;
            tris[(i * 3) + 2] = centerVertIndex;
        }

        // The band from the subdivision ring to the rim starts right after the 3 × nSubDVertices
        // fan indices.
        AddTrianglesSet(tris, 3 * nSubDVertices, nSubDVertices, subDStartIndex, midPointStartIndex, flip);
        if (oppositeTile)
        {
            // The skirt band joins the rim to the skirt ring, after the fan (3n) and band (6n)
            // indices, at 9n.
            AddTrianglesSet(tris, 3 * 3 * nSubDVertices, nSubDVertices, midPointStartIndex, nNormalVertices, flip);
        }
        
        
        Mesh mesh = new Mesh();
        // Vertices must be set before the triangles that index them; later they are replaced by
        // local-space copies of the same count.
        mesh.vertices = verts;
        mesh.triangles = tris;

        // Rim normals come from the direction of each rim vertex, converted to the tile's local
        // space, and replace the recalculated normals below.
        Vector3[] normals = new Vector3[nSubDVertices];

        for (int i = 0; i < nSubDVertices; i++)
        {
            normals[i] = Vector3.Normalize(ground.transform.InverseTransformVector(verts[midPointStartIndex + i]));
        }

        float distOffset = 7.5f;

        for (int i = 0; i < verts.Length; i++)
        {
            // Red is the distance past 7.5 from the origin, measured before conversion to local
            // space: radius 7.5 or less gives 0, 8.0 gives 0.5, and 8.5 or more gives 1.
            float creepAmount = Mathf.Clamp01(Vector3.Distance(verts[i], Vector3.zero) - distOffset);
            colors[i] = new Color(creepAmount, 0, 0);
            verts[i] = ToLocalSpace(ground.transform, verts[i]);
        }
        
        mesh.vertices = verts;
        mesh.RecalculateNormals();

        var normalList = mesh.normals;
        for (int i = 0; i < nSubDVertices; i++)
        {
            normalList[midPointStartIndex + i] = normals[i];
        }

        for (int i = 0; i < normalList.Length; i++)
        {
            float y = Mathf.Abs(normalList[i].y);

            // Blue records how vertical the final local normal is: 0 when sideways, 1 when
            // straight up or down.
            colors[i].b = y;
        }

        mesh.normals = normalList;

        mesh.colors = colors;

        mesh.RecalculateBounds();

        // verts[0] is in local space by now, so the anchor offset is the lifted centre relative to
        // the tile.
        ground.SetCreepMeshAndAnchorOffset(mesh, _moodMats[ground.Ground.CreepMood.Value], verts[centerVertIndex]);
    }

    /// <summary>
    /// Writes 6 × nEdgeVertices indices from startIndex: two triangles per step, joining vertices i
    /// and i+1 of the upper ring to the same positions on the lower ring, with the last step
    /// wrapping to 0.
    /// </summary>
    void AddTrianglesSet(int[] tris, int startIndex, int nEdgeVertices, int upperVertsIndex, int lowerVertsIndex, bool reverseTriangleFaces)
    {
        int flipMode = reverseTriangleFaces ? 1 : 0;

        int offsetA = flipMode;
        int offsetB = 1 - flipMode;

        for (int i = 0; i < nEdgeVertices; i++)
        {
            int nextPoint = (i + 1) % nEdgeVertices;

            tris[startIndex + (i * 6) + offsetA] = upperVertsIndex + nextPoint;
            tris[startIndex + (i * 6) + offsetB] = upperVertsIndex + i;
            tris[startIndex + (i * 6) + 2] = lowerVertsIndex + nextPoint;

            tris[startIndex + (i * 6) + 3 + offsetA] = lowerVertsIndex + nextPoint;
            tris[startIndex + (i * 6) + 3 + offsetB] = upperVertsIndex + i;
            tris[startIndex + (i * 6) + 3 + 2] = lowerVertsIndex + i;
        }
    }

    #endregion

    private static Vector3 ToLocalSpace(Transform transform, Vector3 worldPosition)
    {
        return transform.InverseTransformPoint(worldPosition);
    }

    #region Utility

    /// <summary>
    /// Weighted mean of three tile positions, with tiles of targetMood weighing 1 + _creepPull,
    /// raised by _centerVertexHeight; with pull 0.3 and two matching tiles, the weights 1.3, 1.3
    /// and 1 sum to 3.6, pulling the point toward those two.
    /// </summary>
    private Vector3 CenterVertex(Mood? targetMood, GroundTile a, GroundTile b, GroundTile c)
    {
        float weightA = a.Ground.CreepMood == targetMood ? 1 + _creepPull : 1;
        float weightB = b.Ground.CreepMood == targetMood ? 1 + _creepPull : 1;
        float weightC = c.Ground.CreepMood == targetMood ? 1 + _creepPull : 1;
        return ((a.transform.position * weightA) + (b.transform.position * weightB) + (c.transform.position * weightC)) / (weightA + weightB + weightC) * (1 + _centerVertexHeight);
    }

    private Vector3 MidVertex(GroundTile tileCenter, GroundTile sideA, GroundTile edge, GroundTile sideB)
    {
        Vector3 midA = CenterVertex(tileCenter.Ground.CreepMood, tileCenter, sideA, edge);
        Vector3 midB = CenterVertex(tileCenter.Ground.CreepMood, tileCenter, sideB, edge);

        // Same mood across the edge: the midpoint of the two corners, raised by _midVertexHeight,
        // i.e. (midA + midB) / 2 × (1 + h).
        if (edge.Ground.CreepMood == tileCenter.Ground.CreepMood)
        {
            return (midA + midB) * (0.5f + (_midVertexHeight * 0.5f));
        }

        bool sideAIsWithinMood = sideA.Ground.CreepMood == tileCenter.Ground.CreepMood;
        bool sideBIsWithinMood = sideB.Ground.CreepMood == tileCenter.Ground.CreepMood;

        // Otherwise the midpoint moves by 5% of the offset from this tile to the edge tile: inward
        // when both side tiles share this mood, outward when either doesn't.
        Vector3 cornerDiff = edge.transform.position - tileCenter.transform.position;
        
        return sideAIsWithinMood && sideBIsWithinMood 
            ? (midA + midB) * 0.5f - cornerDiff * 0.05f
            : (midA + midB) * 0.5f + cornerDiff * 0.05f;
    }

    /// <summary>
    /// Copies the source material once per Mood value and sets its shader index; GenerateCreepMesh
    /// calls it on first use.
    /// </summary>
    private void GenerateMoodMats()
    {
        _moodMats = new Dictionary<Mood, Material>();
        foreach (Mood mood in Enum.GetValues(typeof(Mood)))
        {
            int shaderMoodIndex = (int)mood;
            if (shaderMoodIndex > 4) shaderMoodIndex++;
            _moodMats[mood] = new Material(_creepMaterialSource);
            _moodMats[mood].SetInt("_MoodIndex", shaderMoodIndex);
        }
    }
    
    #endregion
}
