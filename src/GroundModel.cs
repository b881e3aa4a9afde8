using System.Collections.Generic;
using Polenter.Serialization;
using UnityEngine;

/// <summary>
/// Serializable ground tile with an id, height, normal, creep mood, foliage and at most one child
/// tile. Normal is stored through NormalSerialized. Neighbors is excluded from serialization, so it
/// must be rebuilt after loading.
/// </summary>
public class GroundModel : IParent 
{
	public List<FoliageModel> Foliage = new List<FoliageModel>();

	public GroundModel ()
	{
	}

	public GroundModel( int id, Vector3 normal, int height, bool generated, bool isAnchorPoint)
	{
		Foliage = new List<FoliageModel>();
		Id = id;
		Height = height;
		Normal = normal;
		IsGenerated = generated;
		IsAnchorPoint = isAnchorPoint;
	}

	[ExcludeFromSerialization]
	public List<GroundModel> Neighbors { get; set; }

	public int Id { get; set; }
	public SerializableVector3 NormalSerialized { get; set; }

	[ExcludeFromSerialization]
	public Vector3 Normal
	{
		get { return (Vector3) NormalSerialized; }
		set { NormalSerialized = (SerializableVector3) value; }
	}
	public int Height { get; set; }
	public Mood? CreepMood { get; set; }
	public bool IsGenerated { get; set; }
	public TileModel Child { get; set; }
	public bool IsAnchorPoint { get; set; }
	
	public bool HasChild
	{
		get { return !(Child == null); }
	}

	public bool RemoveChild (TileModel child, HZPureEventBus eventBus)
	{
		// Casting to object forces a reference comparison, so any overloaded equality on the tile
		// types is bypassed.
		bool removed = ((object)child == (object)Child);
		if (removed)
		{
			Child = null;
		}
		// True only when the given tile was the current child; any other tile leaves Child
		// unchanged.
		return removed;
	}
}
