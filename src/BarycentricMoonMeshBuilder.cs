using UnityEngine;
using System.Collections.Generic;

// class used to build the terrain
public class BarycentricMoonMeshBuilder : System.Object
{

	/////////////////////////
	// Terrain Themes
	/////////////////////////

	// terrain themes
	// dim0	- themes ID
	// dim1	- theme variation
	public Mesh[,] meshThemes;

	/// <summary>
	/// Holds one value per reference vertex. Each value must be 0 or 1, because the values are
	/// packed as bits in GetTerrainMeshId.
	/// </summary>
	int[] height;				// array of height values used when building terrain 
	
	// splats
	public int[][] splat;		// array of values used to determine which splat variations should be applied
	public SliceOverlayMeshes[] splatOverlays;

	// Starts the mesh builder
	public BarycentricMoonMeshBuilder(int[] heightMap) {
		height = heightMap;
	}

	/// <summary>
	/// areas must be non-empty and hold no duplicates, since Dictionary.Add throws on a repeated
	/// key. splatOverlays and splat must be set before this is called.
	/// </summary>
	public void BuildChunks(Mesh referenceMesh, Vector3[] areas, Material groundMaterial, Material splatMaterial, Transform parent) 
	{
		int[] referenceTriangles = referenceMesh.triangles;
		Vector3[] referenceNormals = referenceMesh.normals;
		Vector3[] referenceVertices = referenceMesh.vertices;

		Dictionary<Vector3,BarycentricMeshBuilder> gMeshBuilders = new Dictionary<Vector3,BarycentricMeshBuilder>();
		Dictionary<Vector3,BarycentricMeshBuilder> splatMeshBuilders = new Dictionary<Vector3,BarycentricMeshBuilder>();

		foreach (Vector3 area in areas) {
			gMeshBuilders.Add(area, new BarycentricMeshBuilder());
		}

		foreach (Vector3 area in areas) {
			splatMeshBuilders.Add(area, new BarycentricMeshBuilder());
		}

		// sort triangles by nearest matrix
		for (int ti = 0; ti < referenceTriangles.Length; ti += 3) 
		{
			// get indices for the 'tile' variants we need to complete this quad
			int t0 = referenceTriangles[ti + 0];
			int t1 = referenceTriangles[ti + 1];
			int t2 = referenceTriangles[ti + 2];

			// get all 3 'tile' variants
			Mesh terrainMesh = GetTerrainMesh(t0, t1, t2);

			// determine the position on the sphere surface
			Vector3 referenceCenter = (referenceVertices[t0] + referenceVertices[t1] + referenceVertices[t2]) / 3;

			// determine which vector from our list has the smallest angle to this sphere point
			Vector3 nearest = areas[0];
			// The largest dot product picks the area closest to the triangle centre; this is the
			// smallest angle only when areas are unit length. On a tie the earlier area wins.
			foreach (Vector3 d in areas) {
				if (Vector3.Dot(d, referenceCenter) > Vector3.Dot(nearest, referenceCenter)) {
					nearest = d;
				}
			}

			// Rotates vertices into the area's local space. areaObject.rotation at the end applies
			// the same rotation back, so world positions are unchanged.
			Matrix4x4 areaTransform = Matrix4x4.Inverse(Matrix4x4.TRS(Vector3.zero, Quaternion.FromToRotation(Vector3.up, nearest), Vector3.one));
		
			// All three corners share one tangent, running from the centre toward the first
			// corner, so their frames agree in orientation.
			Vector3 tangent = Vector3.Normalize(referenceVertices[t0] - referenceCenter);
			Matrix4x4 m0 = areaTransform * VertexSpaceMatrix(t0, referenceNormals, referenceVertices, tangent);
			Matrix4x4 m1 = areaTransform * VertexSpaceMatrix(t1, referenceNormals, referenceVertices, tangent);
			Matrix4x4 m2 = areaTransform * VertexSpaceMatrix(t2, referenceNormals, referenceVertices, tangent);

			// add to the nearest builder's triangle group
			gMeshBuilders[nearest].AddMesh(terrainMesh, m0, m1, m2);

			// add splat overlays
			for (int i = 0; i < splatOverlays.Length; i++) 
			{
				Mesh splatMesh = GetSplatMesh(i, t0, t1, t2);
				splatMeshBuilders[nearest].AddMesh(splatMesh, m0, m1, m2);
			}
		}

		foreach (Vector3 area in areas) {

			// build each area with all of it's terrain children, this fixes issues when rotating the parent object
			Transform areaObject = new GameObject("Area " + area.ToString()).transform;
			areaObject.rotation = Quaternion.FromToRotation(Vector3.up, area); 
			areaObject.SetParent(parent, false);

			// generate meshes from triangle group
			gMeshBuilders[area].BuildChunks(groundMaterial, areaObject);
			splatMeshBuilders[area].BuildChunks(splatMaterial, areaObject);
		}
	}

	Mesh GetTerrainMesh(int t0, int t1, int t2) 
	{
		int id = GetTerrainMeshId(t0, t1, t2);
		Mesh mesh = GetTerrainMesh(id);
		return mesh;
	}

	int GetTerrainMeshId(int t0, int t1, int t2) 
	{
		// Heights 1,0,1 give 4|0|1 = 5, so meshThemes needs 8 rows (0 to 7). Heights above 1 would
		// overlap bits.
		return height[t0] << 2 | height[t1] << 1 | height[t2];
	}

	Mesh GetTerrainMesh(int meshId) 
	{
		// The integer Random.Range excludes its upper bound, so any variation can be picked, and
		// each triangle picks again.
		return meshThemes[meshId, Random.Range(0,meshThemes.GetLength(1))];
	}

	Mesh GetSplatMesh(int splatIndex, int t0, int t1, int t2) 
	{
		return splatOverlays[splatIndex].GetMesh(height[t0], height[t1], height[t2], 
			splat[splatIndex][t0], splat[splatIndex][t1], splat[splatIndex][t2]);
	}

	/// <summary>
	/// Maps tile space onto a sphere vertex: x is the bitangent, y the surface normal, z the
	/// tangent, and the translation is the vertex position.
	/// </summary>
	Matrix4x4 VertexSpaceMatrix(int vertexId, Vector3[] refNormals, Vector3[] refVertices, Vector3 tangent) 
	{
		Vector3 normal = refNormals[vertexId];
		Vector3 bitangent = Vector3.Cross(normal, tangent);
		Vector3 position = refVertices[vertexId];
		
		Matrix4x4 matrix = Matrix4x4.identity;
		matrix.SetColumn(0, new Vector4(bitangent.x, bitangent.y, bitangent.z, 0));
		matrix.SetColumn(1, new Vector4(normal.x, normal.y, normal.z, 0));
		matrix.SetColumn(2, new Vector4(tangent.x, tangent.y, tangent.z, 0));
		matrix.SetColumn(3, new Vector4(position.x, position.y, position.z, 1));
		return matrix;
	}
}
