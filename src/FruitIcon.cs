/*
 * Puts a fruit mesh and material on the icon and shifts the icon so the mesh's bounds center sits
 * at its vertical origin.
 */
using UnityEngine;

public class FruitIcon : MonoBehaviour
{
	[SerializeField] private MeshFilter		_meshFilter;
	[SerializeField] private MeshRenderer   _meshRenderer;


	public void SetMeshAndMaterial(Mesh mesh, Material material)
	{
		// A null argument or a missing component logs a warning and leaves the icon unchanged.
		if(  mesh == null || material == null)
		{
			Debug.LogWarning("Warning: Mesh or material is null in setMeshandMaterial function");
			return;
		}

		if(_meshFilter == null || _meshRenderer == null)
		{
			Debug.LogWarning("Warning: MeshFilter or meshRenderer is null in setMeshandMaterial function");
			return;
		}

		_meshFilter.mesh = mesh;
		_meshRenderer.material = material;

		// Offset the fruit by its scaled bounds center, so it's centered vertically in the icon
		var position = transform.localPosition;
		// For example, a bounds center y of 0.5 at local scale y 2 gives localPosition.y = -1.
		position.y = -mesh.bounds.center.y * transform.localScale.y;
		transform.localPosition = position;
	}
}
