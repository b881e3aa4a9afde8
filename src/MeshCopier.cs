/*
 * Builds new meshes whose vertices, normals and tangents are rotated about the Y axis, with the
 * rest of the data copied. The source mesh is left unchanged. Both methods index normals and
 * tangents by vertex, so the mesh needs one of each per vertex.
 */
using UnityEngine;

public class MeshCopier
{
	public static Mesh RotatedCopy(Mesh mesh, float degrees)
	{
		Mesh copy = new Mesh();
		copy.name = mesh.name + " (" + degrees + " degrees)";
		Vector3[] vertices = mesh.vertices;
		Vector4[] tangents = mesh.tangents;
		Vector3[] normals = mesh.normals;
		Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(degrees, Vector3.up), Vector3.one);
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i] = rotation.MultiplyPoint(vertices[i]);
			// MultiplyVector ignores translation and returns a Vector3, so the tangent's w
			// (handedness sign) is lost and added back.
			tangents[i] = (Vector4)rotation.MultiplyVector(tangents[i]) + new Vector4(0f, 0f, 0f, tangents[i].w);
			normals[i] = rotation.MultiplyVector(normals[i]);
		}
		copy.vertices = vertices;
		copy.tangents = tangents;
		copy.normals = normals;
		copy.uv = mesh.uv;
		copy.colors = mesh.colors;
		copy.triangles = mesh.triangles;
		copy.RecalculateBounds();
		return copy;
	}

	public static Mesh RotatedOffsetCopy(Mesh mesh, float degrees, float yOffset)
	{
		Mesh copy = new Mesh();
		copy.name = mesh.name + " (" + degrees + " degrees)";
		Vector3[] vertices = mesh.vertices;
		Vector4[] tangents = mesh.tangents;
		Vector3[] normals = mesh.normals;
		Matrix4x4 transformation = Matrix4x4.TRS(Vector3.up * yOffset, Quaternion.AngleAxis(degrees, Vector3.up), Vector3.one);
		for (int i = 0; i < vertices.Length; i++)
		{
			// The y offset applies to positions only.
			vertices[i] = transformation.MultiplyPoint(vertices[i]);
			tangents[i] = (Vector4)transformation.MultiplyVector(tangents[i]) + new Vector4(0f, 0f, 0f, tangents[i].w);
			// A Vector3 converts to a Vector4 with w = 0, so the translation drops out and only
			// the rotation applies.
			normals[i] = transformation * (Vector4)normals[i];
		}
		copy.vertices = vertices;
		copy.tangents = tangents;
		copy.normals = normals;
		copy.uv = mesh.uv;
		copy.colors = mesh.colors;
		copy.triangles = mesh.triangles;
		copy.RecalculateBounds();
		return copy;
	}
}
