/*
 * Builds a moon surface from a height map. A barycentric mesh builder is given random per-vertex
 * splat layers and rotated theme and overlay meshes. It then builds chunks over the reference
 * mesh, split along 26 directions and parented to this transform. With autoGen set, Awake does
 * this with a random height map.
 */
using UnityEngine;

[System.Serializable]
public class SplatInfo
{
	public SplatPermutations permutation;
	
	[Range(0,1)]
	public float density = 0.33f;
}

public class Moon : MonoBehaviour
{
	[SerializeField]
	Mesh referenceMesh;

	[SerializeField]
	Mesh subDivisionMesh;

	[SerializeField]
	Material groundMaterial;
	
	[SerializeField]
	Material splatMaterial;

	[SerializeField]
	TriSliceTheme[] groundThemes;

	[SerializeField]
	SplatInfo[] splatInfo;

	public bool autoGen;

	void Awake()
	{
		if (autoGen) 
		{
			// Integer Random.Range excludes the maximum, so each of the 162 entries is 0 or 1.
			int[] hmap = new int[162];
			for (int i = 0; i < 162; i++)
			{
				hmap[i] = Random.Range(0, 2);
			}
			Generate(hmap);
		}
	}

	public void Generate(int[] heightMap)
	{
		BarycentricMoonMeshBuilder moonMeshBuilder = new BarycentricMoonMeshBuilder(heightMap);
		RandomizeSplatMaps(moonMeshBuilder);
		BuildSliceMeshPermutations(moonMeshBuilder);
		
		moonMeshBuilder.BuildChunks(referenceMesh, GetSplitAreas(), groundMaterial, splatMaterial, transform);
	}
	
	Vector3[] GetSplitAreas()
	{
		// Six axis directions, twelve edge diagonals and eight corner diagonals, each of unit
		// length.
		return new Vector3[]
		{
			Vector3.up,
			Vector3.down,
			Vector3.left,
			Vector3.right,
			Vector3.forward,
			Vector3.back,
			(Vector3.up + Vector3.right).normalized,
			(Vector3.up + Vector3.left).normalized,
			(Vector3.up + Vector3.forward).normalized,
			(Vector3.up + Vector3.back).normalized,
			(Vector3.down + Vector3.right).normalized,
			(Vector3.down + Vector3.left).normalized,
			(Vector3.down + Vector3.forward).normalized,
			(Vector3.down + Vector3.back).normalized,
			(Vector3.right + Vector3.forward).normalized,
			(Vector3.right + Vector3.back).normalized,
			(Vector3.left + Vector3.forward).normalized,
			(Vector3.left + Vector3.back).normalized,
			(Vector3.up + Vector3.forward + Vector3.left).normalized,
			(Vector3.up + Vector3.forward + Vector3.right).normalized,
			(Vector3.up + Vector3.back + Vector3.left).normalized,
			(Vector3.up + Vector3.back + Vector3.right).normalized,
			(Vector3.down + Vector3.forward + Vector3.left).normalized,
			(Vector3.down + Vector3.forward + Vector3.right).normalized,
			(Vector3.down + Vector3.back + Vector3.left).normalized,
			(Vector3.down + Vector3.back + Vector3.right).normalized,
		};
	}

	void RandomizeSplatMaps(BarycentricMoonMeshBuilder moonMeshBuilder)
	{
		moonMeshBuilder.splat = new int[splatInfo.Length][];
		for (int i = 0; i < moonMeshBuilder.splat.Length; ++i)
		{
			moonMeshBuilder.splat[i] = new int[referenceMesh.vertexCount];
		}
		
		// There is one roll per vertex, and the first layer whose density exceeds it wins, so
		// layers never stack and densities act as cumulative thresholds. With 0.33 and 0.5, layer
		// 0 takes rolls below 0.33 and layer 1 only rolls from 0.33 to 0.5.
		for (int i = 0; i < referenceMesh.vertexCount; ++i)
		{
			float r = Random.value;
			for (int layer = 0; layer < splatInfo.Length; ++layer)
			{
				if (r < splatInfo[layer].density)
				{
					moonMeshBuilder.splat[layer][i] = 1;
					break;
				}
			}
		}
	}

	void BuildSliceMeshPermutations(BarycentricMoonMeshBuilder moonMeshBuilder)
	{
		moonMeshBuilder.meshThemes = BuildThemeMeshes(groundThemes);
		
		moonMeshBuilder.splatOverlays = new SliceOverlayMeshes[splatInfo.Length];
		for (int i = 0; i < moonMeshBuilder.splatOverlays.Length; ++i)
		{
			moonMeshBuilder.splatOverlays[i] = new SliceOverlayMeshes();
			moonMeshBuilder.splatOverlays[i].splat = splatInfo[i].permutation;
			moonMeshBuilder.splatOverlays[i].GeneratePermutations();
		}
	}
	
	Mesh[,] BuildThemeMeshes(TriSliceTheme[] themes)
	{
		// Eight rows per theme. Row 0 uses lowered and 7 uses threeRaised. Rows with one bit set
		// (1, 2, 4) use oneRaised, and rows with two bits (3, 5, 6) use twoRaised, each rotated by
		// 0, 120 or 240 degrees to match its bits.
		Mesh[,] combinations = new Mesh[8, themes.Length];
		for (int i = 0; i < themes.Length; ++i)
		{
			TriSliceTheme theme = themes[i];
			combinations[0, i] = MeshCopier.RotatedCopy(theme.lowered, 0f);
			
			combinations[1, i] = MeshCopier.RotatedCopy(theme.oneRaised, 240f);
			combinations[2, i] = MeshCopier.RotatedCopy(theme.oneRaised, 120f);
			
			combinations[3, i] = MeshCopier.RotatedCopy(theme.twoRaised, 0f);
			combinations[4, i] = MeshCopier.RotatedCopy(theme.oneRaised, 0f);
			combinations[5, i] = MeshCopier.RotatedCopy(theme.twoRaised, 120f);
			combinations[6, i] = MeshCopier.RotatedCopy(theme.twoRaised, 240f);

			combinations[7, i] = MeshCopier.RotatedCopy(theme.threeRaised, 0f);

			for (int j = 0; j < 8; ++j)
			{
				Mesh mesh = combinations[j, i];
				// Colors are computed from each result's own vertices, so they follow the
				// rotation.
				mesh.colors = BarycentricCoordinate.ToBaryColors(mesh.vertices);
			}
		}
		
		return combinations;
	}
}
