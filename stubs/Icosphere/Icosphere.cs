// Stand-in for the icosphere mesh utility (outside code): builds real icosphere meshes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds sphere meshes by subdividing an icosahedron: every subdivision splits each triangle into
/// four, with the new corners pushed out onto the sphere. Level 0 is the icosahedron itself (12
/// vertices, 20 triangles); level n has 10 * 4^n + 2 vertices and 20 * 4^n triangles, so level 2
/// has 162 vertices. Edge midpoints are shared, so neighbouring triangles use the same vertex.
/// </summary>
public static class Icosphere
{
	public static Mesh GenerateMesh(float radius, int subdivisions)
	{
		List<Vector3> vertices = new List<Vector3>();
		Dictionary<long, int> midpoints = new Dictionary<long, int>();

		// The 12 corners of an icosahedron lie on three golden rectangles.
		float t = (1f + Mathf.Sqrt(5f)) / 2f;
		AddVertex(vertices, new Vector3(-1, t, 0));
		AddVertex(vertices, new Vector3(1, t, 0));
		AddVertex(vertices, new Vector3(-1, -t, 0));
		AddVertex(vertices, new Vector3(1, -t, 0));
		AddVertex(vertices, new Vector3(0, -1, t));
		AddVertex(vertices, new Vector3(0, 1, t));
		AddVertex(vertices, new Vector3(0, -1, -t));
		AddVertex(vertices, new Vector3(0, 1, -t));
		AddVertex(vertices, new Vector3(t, 0, -1));
		AddVertex(vertices, new Vector3(t, 0, 1));
		AddVertex(vertices, new Vector3(-t, 0, -1));
		AddVertex(vertices, new Vector3(-t, 0, 1));

		List<int> triangles = new List<int>
		{
			0, 11, 5,   0, 5, 1,    0, 1, 7,    0, 7, 10,   0, 10, 11,
			1, 5, 9,    5, 11, 4,   11, 10, 2,  10, 7, 6,   7, 1, 8,
			3, 9, 4,    3, 4, 2,    3, 2, 6,    3, 6, 8,    3, 8, 9,
			4, 9, 5,    2, 4, 11,   6, 2, 10,   8, 6, 7,    9, 8, 1
		};

		for (int level = 0; level < subdivisions; level++)
		{
			List<int> split = new List<int>(triangles.Count * 4);
			for (int i = 0; i < triangles.Count; i += 3)
			{
				int a = triangles[i];
				int b = triangles[i + 1];
				int c = triangles[i + 2];
				int ab = GetMidpoint(vertices, midpoints, a, b);
				int bc = GetMidpoint(vertices, midpoints, b, c);
				int ca = GetMidpoint(vertices, midpoints, c, a);

				split.AddRange(new[] { a, ab, ca });
				split.AddRange(new[] { b, bc, ab });
				split.AddRange(new[] { c, ca, bc });
				split.AddRange(new[] { ab, bc, ca });
			}
			triangles = split;
		}

		// Front faces wind clockwise seen from outside, so each face normal must point away from
		// the centre.
		for (int i = 0; i < triangles.Count; i += 3)
		{
			Vector3 a = vertices[triangles[i]];
			Vector3 b = vertices[triangles[i + 1]];
			Vector3 c = vertices[triangles[i + 2]];
			if (Vector3.Dot(Vector3.Cross(b - a, c - a), a + b + c) < 0f)
			{
				int swap = triangles[i + 1];
				triangles[i + 1] = triangles[i + 2];
				triangles[i + 2] = swap;
			}
		}

		Vector3[] positions = new Vector3[vertices.Count];
		Vector3[] normals = new Vector3[vertices.Count];
		for (int i = 0; i < vertices.Count; i++)
		{
			normals[i] = vertices[i];
			positions[i] = vertices[i] * radius;
		}

		Mesh mesh = new Mesh();
		mesh.name = "Icosphere";
		mesh.vertices = positions;
		mesh.normals = normals;
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds();
		return mesh;
	}

	/// <summary>
	/// Adds the point moved onto the unit sphere and returns its index.
	/// </summary>
	private static int AddVertex(List<Vector3> vertices, Vector3 point)
	{
		vertices.Add(point.normalized);
		return vertices.Count - 1;
	}

	/// <summary>
	/// The edge's midpoint on the unit sphere, made once per edge whichever way round it is asked
	/// for.
	/// </summary>
	private static int GetMidpoint(List<Vector3> vertices, Dictionary<long, int> midpoints, int a, int b)
	{
		long smaller = Mathf.Min(a, b);
		long greater = Mathf.Max(a, b);
		long key = (smaller << 32) + greater;

		int index;
		if (midpoints.TryGetValue(key, out index))
		{
			return index;
		}

		index = AddVertex(vertices, (vertices[a] + vertices[b]) * 0.5f);
		midpoints.Add(key, index);
		return index;
	}
}
