/*
 * One foliage placement on a ground tile: asset index, optional mood and a position kept in a
 * serializable vector form.
 */
using System;
using Polenter.Serialization;
using UnityEngine;

public class FoliageModel : System.Object
{
	public GroundModel Parent { get; set; }
	public int AssetIndex { get; set; }
	public SerializableVector3 PositionSerialized { get; set; }
	public Mood? FoliageMood { get; set; }

	/// <summary>
	/// Converts to and from PositionSerialized, which is the only stored copy of the position.
	/// </summary>
	[ExcludeFromSerialization]
	public Vector3 Position {
		get { return (Vector3) PositionSerialized; }
		set { PositionSerialized = (SerializableVector3) value; }
	}




}
