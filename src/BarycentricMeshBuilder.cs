/*
 * Places template triangles between three matrices and turns them into renderable chunk
 * GameObjects. Each AddMesh call appends three unshared vertices and normals per triangle to the
 * shared lists, plus UVs when the template supplies them. BuildChunks later slices those lists
 * into meshes of at most MAX_VERTICES vertices. It gives each mesh its own child GameObject under
 * the given parent.
 */
using UnityEngine;
using System.Collections.Generic;

class BarycentricMeshBuilder 
{
	/// <summary>
	/// A multiple of three (3 × 21666), so a chunk boundary never splits a triangle, and below the
	/// 65535 vertices a 16-bit index buffer can address.
	/// </summary>
	const int MAX_VERTICES = 64998;

	List<Vector3> builtVertices = new List<Vector3>();
	List<Vector2> builtUVs = new List<Vector2>();
	List<Vector3> builtNormals = new List<Vector3>();

	public BarycentricMeshBuilder() { 
		
	}

	public void BuildChunks(Material material, Transform parent) 
	{
		for (int i = 0; i < GetChunkCount(); i++) 
		{
			int offset = i*MAX_VERTICES;
			Mesh chunkMesh = ToMesh(offset, GetChunkVertexCount(offset));
			BuildChunkGameObject(chunkMesh, material, parent);
		}
	}

	int GetChunkCount() 
	{
		// Ceiling division: 64998 vertices give 1 chunk, 64999 give 2; with no vertices the result
		// is still 1, so an empty builder yields one empty mesh.
		return (builtVertices.Count - 1) / MAX_VERTICES + 1;
	}

	int GetChunkVertexCount(int offset) 
	{
		int remaining = builtVertices.Count - offset;
		return Mathf.Min (remaining, MAX_VERTICES);
	}

	Mesh ToMesh(int offset, int count) 
	{
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[count];
		Vector3[] normals = new Vector3[count];
		Vector2[] uv = 
			builtUVs.Count == 0 
			? null 
			: new Vector2[count];
		// Vertices are never shared, so indices simply run 0..count-1.
		int[] triangles = new int[count];
		for (int i = 0; i < count; i++) 
		{
			vertices[i] = builtVertices[i + offset];
			normals[i] = builtNormals[i + offset];

			if (uv != null)
				uv[i] = builtUVs[i + offset];
			triangles[i] = i;
		}
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds ();
		return mesh;
	}

	void BuildChunkGameObject(Mesh mesh, Material material, Transform parent) 
	{
		GameObject meshObject = new GameObject("Barycentric Mesh (Generated)");
		meshObject.transform.SetParent(parent, false);
		MeshFilter filter = meshObject.AddComponent<MeshFilter> ();
		MeshRenderer renderer = meshObject.AddComponent<MeshRenderer> ();
		filter.sharedMesh = mesh;
		renderer.sharedMaterial = material;
		renderer.receiveShadows = false;
		renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
	}

	public void AddMesh(Mesh mesh, Matrix4x4 m0, Matrix4x4 m1, Matrix4x4 m2) 
	{
		Vector3[] vs = mesh.vertices;
		Vector3[] ns = mesh.normals;
		Vector2[] uvs = mesh.uv;
		Color[] colors = mesh.colors;
		int[] triangles = mesh.triangles;

		// Only each matrix's translation is used for positions; a template vertex's colour
		// channels weight these three points, e.g. colour (0.5, 0.5, 0) lands midway between base0
		// and base1.
		Vector3 base0 = m0.MultiplyPoint(Vector3.zero);
		Vector3 base1 = m1.MultiplyPoint(Vector3.zero);
		Vector3 base2 = m2.MultiplyPoint(Vector3.zero);

		// for each triangle
		for (int ti = 0; ti < triangles.Length; ti += 3) 
		{
			int t0 = triangles[ti + 0];
			int t1 = triangles[ti + 1];
			int t2 = triangles[ti + 2];
			// Every indexed vertex needs a colour, since the weights come from mesh.colors.
			Color c0 = colors[t0];
			Color c1 = colors[t1];
			Color c2 = colors[t2];
			Vector3 v0 = vs[t0];
			Vector3 v1 = vs[t1];
			Vector3 v2 = vs[t2];
			// After blending, template y acts as height: each point moves away from the origin
			// along its own direction by twice its y, so y = 0.5 pushes it 1 unit out.
			Vector3 newV0 = base0*c0.r + base1*c0.g + base2*c0.b;
			Vector3 newV1 = base0*c1.r + base1*c1.g + base2*c1.b;
			Vector3 newV2 = base0*c2.r + base1*c2.g + base2*c2.b;

			// extrude the points outward toward the normal
			newV0 += Vector3.Normalize(newV0)*v0.y*2;
			newV1 += Vector3.Normalize(newV1)*v1.y*2;
			newV2 += Vector3.Normalize(newV2)*v2.y*2;

			builtVertices.Add(newV0);
			builtVertices.Add(newV1);
			builtVertices.Add(newV2);

			// Normals use only each matrix's rotation, blended with the same weights and
			// renormalised.
			Vector3 ns0 = m0.MultiplyVector(ns[t0])*c0.r + m1.MultiplyVector(ns[t0])*c0.g + m2.MultiplyVector(ns[t0])*c0.b;
			Vector3 ns1 = m0.MultiplyVector(ns[t1])*c1.r + m1.MultiplyVector(ns[t1])*c1.g + m2.MultiplyVector(ns[t1])*c1.b;
			Vector3 ns2 = m0.MultiplyVector(ns[t2])*c2.r + m1.MultiplyVector(ns[t2])*c2.g + m2.MultiplyVector(ns[t2])*c2.b;

			builtNormals.Add(ns0.normalized);
			builtNormals.Add(ns1.normalized);
			builtNormals.Add(ns2.normalized);

			// UVs are added only when the template has one per vertex.
			if (uvs.Length == vs.Length) 
			{
				builtUVs.Add(uvs[t0]);
				builtUVs.Add(uvs[t1]);
				builtUVs.Add(uvs[t2]);
			}
		}
	}
}
