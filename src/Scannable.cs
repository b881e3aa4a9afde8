/*
 * Base data shared by all scannable item assets.
 */
using System;
using UnityEngine;

public enum ScannableCategory { Treasure, DreamPlushie, RalratecPlushie, Constellation, LittleDreamerOutfit, Plush, Collectible };

public abstract class Scannable : ScriptableObject {
	public string scanCode;
	public string itemNumber;
	public string description;
	public int wave;

	public ScannableCategory category;

	/// <summary>
	/// Returns the text between the first and second underscores, or the whole code when it has
	/// none: "a_b_c" gives "b".
	/// </summary>
	public string GetZapparCode()
	{
		string[] parts = scanCode.Split( '_' );
		return parts.Length > 1 ? parts[ 1 ] : parts[ 0 ];
	}
}
