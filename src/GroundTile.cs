/*
 * Shows a creep mesh on a ground tile. The first mesh assigned grows in from the average position
 * of the neighbours that share this tile's creep mood. Each later mesh morphs vertex by vertex
 * from the current one. Awake hides the mesh at zero scale until a mesh arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroundTile : Tile {
    [SerializeField] private Transform _creepMeshTransform;
    [SerializeField] private SphereCollider _collider;

    public List<GroundTile> Neighbors;

    public GroundModel Ground { get; set; }

    protected override void Awake() {
        base.Awake();
        _creepMeshTransform.localScale = Vector3.zero;
    }

    public void SetCreepMeshAndAnchorOffset(Mesh mesh, Material mat, Vector3 offset) {
        var meshFilter = _creepMeshTransform.GetComponent<MeshFilter>();

        // A null mesh marks the first call, so the anchor and collider offsets are applied only
        // once.
        if (meshFilter.sharedMesh == null) {
            // First time growing the mesh in this tile
            meshFilter.sharedMesh = mesh;
            _creepMeshTransform.GetComponent<MeshRenderer>().sharedMaterial = mat;

            // update the offset
            GetObjectAnchor().localPosition = offset;
            _collider.center += offset;
            
            StartCoroutine(Grow());
        } else {
            // Interpolate from one mesh to another
            StopAllCoroutines();
            // Stops a running Grow and snaps to the grown pose, so the blend never competes with
            // it.
            _creepMeshTransform.localPosition = Vector3.zero;
            _creepMeshTransform.localScale = Vector3.one;
            StartCoroutine(BlendMeshes(meshFilter.sharedMesh, mesh, meshFilter));
        }
    }

    IEnumerator Grow() {
        Vector3 targetposition = _creepMeshTransform.position;
        Vector3 sourcePosition = _creepMeshTransform.position;

        // Starts at 1 because this tile's own position is already in the sum, so two matching
        // neighbours give three positions divided by 3.
        int nCoveredNeighbors = 1;

        for (int i=0; i<Neighbors.Count; ++i) {
            var neighbor = Neighbors[i];
            if(neighbor.Ground.CreepMood == Ground.CreepMood) {
                sourcePosition += neighbor.transform.position;
                ++nCoveredNeighbors;
            }
        }
        sourcePosition /= nCoveredNeighbors;

        float t = 0;
        while(t < 1) {
            t += Time.deltaTime;
            // Lerp clamps t, so a final step past 1 still lands exactly on full scale and the
            // target position.
            _creepMeshTransform.localScale = Vector3.Lerp(0.5f * Vector3.one, Vector3.one, t);
            _creepMeshTransform.position = Vector3.Lerp(sourcePosition, targetposition, t);
            yield return null;
        }
    }

    IEnumerator BlendMeshes(Mesh source, Mesh target, MeshFilter meshFilter) {
        var sourceVerts = source.vertices;
        var targetVerts = target.vertices;
        Vector3[] verts = new Vector3[Mathf.Max(sourceVerts.Length, targetVerts.Length)];

        for (int i=0; i<sourceVerts.Length; ++i)
            verts[i] = sourceVerts[i];
        // Vertices beyond the shorter mesh are copied unblended.
        for (int i=sourceVerts.Length; i<targetVerts.Length; ++i)
            verts[i] = targetVerts[i];

        float t = 0;

        while(!Mathf.Approximately(t, 1)) {
            // MoveTowards reaches exactly 1, which ends the loop after about one second.
            t = Mathf.MoveTowards(t, 1, Time.deltaTime);
            for (int i=0; i<Mathf.Min(sourceVerts.Length,targetVerts.Length); ++i) {
                verts[i] = Vector3.Lerp(sourceVerts[i], targetVerts[i], t);
            }
            meshFilter.sharedMesh.vertices = verts;
            yield return new WaitForEndOfFrame();
        }

        meshFilter.sharedMesh = target;
    }
}
