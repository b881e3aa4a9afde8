/*
 * Tile data for a chicken plant's request; it counts as a request when either the mood amount or
 * gem count is positive.
 */
using UnityEngine;

public class ChickenPlantModel : TileModel 
{
    public string       OverrideUltimate { get; set; }
	public Mood RequestedMood { get; set; }
	public int RequestedAmount { get; set; }
    public int RequestedGemCount { get; set; }

	public bool HasRequest()
	{
		return RequestedAmount > 0 | RequestedGemCount > 0;
	}
}
