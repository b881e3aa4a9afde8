/*
 * Scannable that refers to a Little Dreamer outfit.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Hanazuki/ScannableLittleDreamer", order = 1 )]
public class ScannableLittleDreamer : Scannable {
	public LittleDreamerOutfit outfit;
}
