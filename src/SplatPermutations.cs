/*
 * Inspector-serializable holder for the three splat mesh arrays GenerateSlices passes on.
 */
using UnityEngine;

[System.Serializable]
public class SplatPermutations
{
	public Mesh[] splat011;
	public Mesh[] splat100;
	public Mesh[] splat111;
}
