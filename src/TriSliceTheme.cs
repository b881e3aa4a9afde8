using UnityEngine;

/// <summary>
/// One mesh for each count of raised corners, from none to three.
/// </summary>
[CreateAssetMenu( fileName = "TriSliceTheme", menuName = "Hanazuki/TriSliceTheme" )]
public class TriSliceTheme : ScriptableObject
{
	public Mesh lowered;
	public Mesh oneRaised;
	public Mesh twoRaised;
	public Mesh threeRaised;
}
