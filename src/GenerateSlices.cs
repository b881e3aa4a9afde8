/*
 * On Start, fills a SliceOverlayMeshes from the three inspector mesh arrays, generates its
 * permutations and shows each resulting mesh. Each mesh goes on its own child object, spaced 2
 * units apart along x.
 */
using UnityEngine;

public class GenerateSlices : MonoBehaviour
{
	public Mesh[] splat100;
	public Mesh[] splat011;
	public Mesh[] splat111;

	void Start()
	{
		SliceOverlayMeshes overlays = new SliceOverlayMeshes();
		SplatPermutations permutations = new SplatPermutations();
		permutations.splat011 = splat011;
		permutations.splat100 = splat100;
		permutations.splat111 = splat111;
		overlays.splat = permutations;
		overlays.GeneratePermutations();

		GameObject template = new GameObject();
		int index = 0;
		foreach (Mesh mesh in overlays.meshes)
		{
			GameObject slice = Instantiate<GameObject>(template);
			slice.transform.parent = transform;
			slice.transform.localPosition = Vector3.zero;
			slice.AddComponent<MeshRenderer>();
			slice.AddComponent<MeshFilter>();
			slice.GetComponent<MeshFilter>().mesh = mesh;
			// Index 3, for example, lands at x = 6.
			slice.transform.localPosition += Vector3.right * 2 * index;
			index++;
		}
	}

	void Update()
	{
	}
}
