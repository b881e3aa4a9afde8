/*
 * Builds a table of 64 overlay meshes, one for each combination of three height bits and three
 * splat bits, from randomly chosen variants of three splat shapes. GeneratePermutations fills the
 * table and must run before GetMesh, which otherwise returns null. Each entry is empty, a copy
 * made by MeshCopier.RotatedOffsetCopy, or a join of two such copies, and vertex colors are set on
 * every entry at the end. ConvertMapToObjectHeight separately maps a 0 or 1 map height to an
 * object height.
 */
using UnityEngine;

public class SliceOverlayMeshes {
    /// <summary>
    /// Mesh heights are passed as offsets to the copies; the Object heights are only returned by
    /// ConvertMapToObjectHeight.
    /// </summary>
    const float MeshRaisedHeight = 0.2f;
    const float MeshLoweredHeight = 0.0f;
    const float ObjectRaisedHeight = 0.4f;
    const float ObjectLoweredHeight = 0.0f;
    /// <summary>
    /// 2^3 patterns of three bits.
    /// </summary>
    const int HeightPermutations = 8;
    const int SplatPermutations = 8;

    public SplatPermutations splat;

    /// <summary>
    /// Indexed [P(heights), P(splats)] by both GeneratePermutations and GetMesh; every slot is null
    /// until GeneratePermutations runs.
    /// </summary>
    public Mesh[,] meshes = new Mesh[SplatPermutations, HeightPermutations];

    /// <summary>
    /// Each read picks a fresh random variant, so table slots with the same shape may get different
    /// variants.
    /// </summary>
    Mesh splat100 { get { return splat.splat100[Random.Range(0,splat.splat100.Length)]; } }
    Mesh splat011 { get { return splat.splat011[Random.Range(0,splat.splat011.Length)]; } }
    Mesh splat111 { get { return splat.splat111[Random.Range(0,splat.splat111.Length)]; } }

    static Mesh Empty() {
        Mesh mesh = new Mesh();
        mesh.name = "Empty";
        return mesh;
    }

    // Populatte meshes array with all 64 mesh permutations
    public void GeneratePermutations() {
        // Bit c0 maps to angle 0, c1 to 120 and c2 to 240. One splat bit uses splat100 at its
        // angle, two bits use splat011 at the angle of the missing bit, all three use splat111,
        // and a splat pattern of 000 is always empty.
        meshes[P(0, 0, 0), P(0, 0, 0)] = Empty();
        meshes[P(0, 0, 0), P(0, 0, 1)] = Copy(splat100, 240, MeshLoweredHeight);
        meshes[P(0, 0, 0), P(0, 1, 0)] = Copy(splat100, 120, MeshLoweredHeight);
        meshes[P(0, 0, 0), P(0, 1, 1)] = Copy(splat011, 000, MeshLoweredHeight);
        meshes[P(0, 0, 0), P(1, 0, 0)] = Copy(splat100, 000, MeshLoweredHeight);
        meshes[P(0, 0, 0), P(1, 0, 1)] = Copy(splat011, 120, MeshLoweredHeight);
        meshes[P(0, 0, 0), P(1, 1, 0)] = Copy(splat011, 240, MeshLoweredHeight);
        meshes[P(0, 0, 0), P(1, 1, 1)] = Copy(splat111, 000, MeshLoweredHeight);

        meshes[P(0, 0, 1), P(0, 0, 0)] = Empty();
        // Each covered section takes the height of its own bit in the first index. When covered
        // sections differ in height, same-height sections share one copy and the odd one is joined
        // on: heights 001 with splats 111 join splat011 at 240 lowered and splat100 at 240 raised.
        meshes[P(0, 0, 1), P(0, 0, 1)] = Copy(splat100, 240, MeshRaisedHeight);
        meshes[P(0, 0, 1), P(0, 1, 0)] = Copy(splat100, 120, MeshLoweredHeight);
        meshes[P(0, 0, 1), P(0, 1, 1)] = Join(Copy(splat100, 120, MeshLoweredHeight), Copy(splat100, 240, MeshRaisedHeight));
        meshes[P(0, 0, 1), P(1, 0, 0)] = Copy(splat100, 000, MeshLoweredHeight);
        meshes[P(0, 0, 1), P(1, 0, 1)] = Join(Copy(splat100, 000, MeshLoweredHeight), Copy(splat100, 240, MeshRaisedHeight));
        meshes[P(0, 0, 1), P(1, 1, 0)] = Copy(splat011, 240, MeshLoweredHeight);
        meshes[P(0, 0, 1), P(1, 1, 1)] = Join(Copy(splat011, 240, MeshLoweredHeight), Copy(splat100, 240, MeshRaisedHeight));

        meshes[P(0, 1, 0), P(0, 0, 0)] = Empty();
        meshes[P(0, 1, 0), P(0, 0, 1)] = Copy(splat100, 240, MeshLoweredHeight);
        meshes[P(0, 1, 0), P(0, 1, 0)] = Copy(splat100, 120, MeshRaisedHeight);
        meshes[P(0, 1, 0), P(0, 1, 1)] = Join(Copy(splat100, 120, MeshRaisedHeight), Copy(splat100, 240, MeshLoweredHeight));
        meshes[P(0, 1, 0), P(1, 0, 0)] = Copy(splat100, 000, MeshLoweredHeight);
        meshes[P(0, 1, 0), P(1, 0, 1)] = Copy(splat011, 120, MeshLoweredHeight);
        meshes[P(0, 1, 0), P(1, 1, 0)] = Join(Copy(splat100, 120, MeshRaisedHeight), Copy(splat100, 000, MeshLoweredHeight));
        meshes[P(0, 1, 0), P(1, 1, 1)] = Join(Copy(splat011, 120, MeshLoweredHeight), Copy(splat100, 120, MeshRaisedHeight));
        
        meshes[P(0, 1, 1), P(0, 0, 0)] = Empty();
        meshes[P(0, 1, 1), P(0, 0, 1)] = Copy(splat100, 240, MeshRaisedHeight);
        meshes[P(0, 1, 1), P(0, 1, 0)] = Copy(splat100, 120, MeshRaisedHeight);
        meshes[P(0, 1, 1), P(0, 1, 1)] = Copy(splat011, 000, MeshRaisedHeight);
        meshes[P(0, 1, 1), P(1, 0, 0)] = Copy(splat100, 000, MeshLoweredHeight);
        meshes[P(0, 1, 1), P(1, 0, 1)] = Join(Copy(splat100, 000, MeshLoweredHeight), Copy(splat100, 240, MeshRaisedHeight));
        meshes[P(0, 1, 1), P(1, 1, 0)] = Join(Copy(splat100, 000, MeshLoweredHeight), Copy(splat100, 120, MeshRaisedHeight));
        meshes[P(0, 1, 1), P(1, 1, 1)] = Join(Copy(splat011, 000, MeshRaisedHeight), Copy(splat100, 000, MeshLoweredHeight));

        meshes[P(1, 0, 0), P(0, 0, 0)] = Empty();
        meshes[P(1, 0, 0), P(0, 0, 1)] = Copy(splat100, 240, MeshLoweredHeight);
        meshes[P(1, 0, 0), P(0, 1, 0)] = Copy(splat100, 120, MeshLoweredHeight);
        meshes[P(1, 0, 0), P(0, 1, 1)] = Copy(splat011, 000, MeshLoweredHeight);
        meshes[P(1, 0, 0), P(1, 0, 0)] = Copy(splat100, 000, MeshRaisedHeight);
        meshes[P(1, 0, 0), P(1, 0, 1)] = Join(Copy(splat100, 000, MeshRaisedHeight), Copy(splat100, 240, MeshLoweredHeight));
        meshes[P(1, 0, 0), P(1, 1, 0)] = Join(Copy(splat100, 000, MeshRaisedHeight), Copy(splat100, 120, MeshLoweredHeight));
        meshes[P(1, 0, 0), P(1, 1, 1)] = Join(Copy(splat011, 000, MeshLoweredHeight), Copy(splat100, 000, MeshRaisedHeight));

        meshes[P(1, 0, 1), P(0, 0, 0)] = Empty();
        meshes[P(1, 0, 1), P(0, 0, 1)] = Copy(splat100, 240, MeshRaisedHeight);
        meshes[P(1, 0, 1), P(0, 1, 0)] = Copy(splat100, 120, MeshLoweredHeight);
        meshes[P(1, 0, 1), P(0, 1, 1)] = Join(Copy(splat100, 120, MeshLoweredHeight), Copy(splat100, 240, MeshRaisedHeight));
        meshes[P(1, 0, 1), P(1, 0, 0)] = Copy(splat100, 000, MeshRaisedHeight);
        meshes[P(1, 0, 1), P(1, 0, 1)] = Copy(splat011, 120, MeshRaisedHeight);
        meshes[P(1, 0, 1), P(1, 1, 0)] = Join(Copy(splat100, 120, MeshLoweredHeight), Copy(splat100, 000, MeshRaisedHeight));
        meshes[P(1, 0, 1), P(1, 1, 1)] = Join(Copy(splat011, 120, MeshRaisedHeight), Copy(splat100, 120, MeshLoweredHeight));

        meshes[P(1, 1, 0), P(0, 0, 0)] = Empty();
        meshes[P(1, 1, 0), P(0, 0, 1)] = Copy(splat100, 240, MeshLoweredHeight);
        meshes[P(1, 1, 0), P(0, 1, 0)] = Copy(splat100, 120, MeshRaisedHeight);
        meshes[P(1, 1, 0), P(0, 1, 1)] = Join(Copy(splat100, 120, MeshRaisedHeight), Copy(splat100, 240, MeshLoweredHeight));
        meshes[P(1, 1, 0), P(1, 0, 0)] = Copy(splat100, 000, MeshRaisedHeight);
        meshes[P(1, 1, 0), P(1, 0, 1)] = Join(Copy(splat100, 000, MeshRaisedHeight), Copy(splat100, 240, MeshLoweredHeight));
        meshes[P(1, 1, 0), P(1, 1, 0)] = Copy(splat011, 240, MeshRaisedHeight);
        meshes[P(1, 1, 0), P(1, 1, 1)] = Join(Copy(splat011, 240, MeshRaisedHeight), Copy(splat100, 240, MeshLoweredHeight));

        meshes[P(1, 1, 1), P(0, 0, 0)] = Empty();
        meshes[P(1, 1, 1), P(0, 0, 1)] = Copy(splat100, 240, MeshRaisedHeight);
        meshes[P(1, 1, 1), P(0, 1, 0)] = Copy(splat100, 120, MeshRaisedHeight);
        meshes[P(1, 1, 1), P(0, 1, 1)] = Copy(splat011, 000, MeshRaisedHeight);
        meshes[P(1, 1, 1), P(1, 0, 0)] = Copy(splat100, 000, MeshRaisedHeight);
        meshes[P(1, 1, 1), P(1, 0, 1)] = Copy(splat011, 120, MeshRaisedHeight);
        meshes[P(1, 1, 1), P(1, 1, 0)] = Copy(splat011, 240, MeshRaisedHeight);
        meshes[P(1, 1, 1), P(1, 1, 1)] = Copy(splat111, 000, MeshRaisedHeight);

        // Every slot must be filled above, or this loop hits a null mesh.
        for(int h=0; h<HeightPermutations; h++) {
            for(int s=0; s<SplatPermutations; s++) {
                // Empty meshes get colors as well, computed by BarycentricCoordinate.ToBaryColors
                // from their vertices.
                Mesh mesh = meshes[s,h];
                mesh.colors = BarycentricCoordinate.ToBaryColors(mesh.vertices);
            }
        }
    }

    /// <summary>
    /// Expects 0 or 1 in each argument, because larger values overlap bits in P; for example,
    /// P(0,2,0) equals P(1,0,0).
    /// </summary>
    public Mesh GetMesh(int h0, int h1, int h2, int s0, int s1, int s2) {
        return meshes[P(h0,h1,h2),P(s0,s1,s2)];
    }

    public static float ConvertMapToObjectHeight(int mapHeight) {
        if(mapHeight > 1) {
            Debug.LogError("Heights greater than 1 is not supported");
        }
        if(mapHeight < 0) {
            Debug.LogError("Heights lesser than 0 is not supported");
        }
        // Out-of-range input is only logged: 0 gives 0.0, and every other value, including 2 or
        // -1, gives 0.4.
        return mapHeight == 0 ? ObjectLoweredHeight : ObjectRaisedHeight;
    }

    static Mesh Join(Mesh m1, Mesh m2) {
        return MeshCombiner.Combine(m1, m2);
    }

    static Mesh Copy(Mesh mesh, float angle, float offset) {
        // A null variant yields an empty mesh instead of passing null on.
        if(mesh == null) { return Empty(); }
        return MeshCopier.RotatedOffsetCopy(mesh, angle, offset);
    }

    // Index from 3 bits to 8 permutations
    static int P(int c0, int c1, int c2) {
        // c0 is the high bit, so P(1,0,1) = 4 + 0 + 1 = 5.
        return c0 << 2 | c1 << 1 | c2 << 0;
    }
}
