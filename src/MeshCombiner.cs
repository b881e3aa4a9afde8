/*
 * Merges two meshes into one new mesh with a single submesh, ignoring any transforms.
 */
using UnityEngine;

public class MeshCombiner
{
	public static Mesh Combine(Mesh mesh1, Mesh mesh2)
	{
		Mesh combined = new Mesh();
		combined.name = mesh1.name + " " + mesh2.name;
		CombineInstance[] instances = new CombineInstance[2];
		instances[0].mesh = mesh1;
		instances[1].mesh = mesh2;
		// true merges submeshes; false skips the instances' matrices, so vertices keep their own
		// coordinates.
		combined.CombineMeshes(instances, true, false);
		return combined;
	}
}
