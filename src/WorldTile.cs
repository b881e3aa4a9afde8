/*
 * Graph node for one planet tile. It holds an id, a direction, a height, foliage and at most one
 * child model, and acts as that child's IParent. Neighbors is excluded from serialization and is
 * filled by WorldModel.InitializeNeighborsPostInit. Normal is excluded too and reads and writes
 * through NormalSerialized.
 */
using System.Collections.Generic;
using Polenter.Serialization;
using UnityEngine;

public class WorldTile : IParent{

	/// <summary>
	/// Leaves Foliage and Neighbors null.
	/// </summary>
	public WorldTile() {}
	public WorldTile(int id, Vector3 normal, int height, bool generated) {
		Foliage = new List<FoliageModel>();
		Id = id;
		Height = height;
		Normal = normal;
		IsGenerated = generated;
	}

    [ExcludeFromSerialization]
	public List<GroundModel> Neighbors { get; set; }
	public int Id { get; set; }
    public SerializableVector3 NormalSerialized { get; set; }
    [ExcludeFromSerialization]
    public Vector3 Normal { get { return (Vector3)NormalSerialized; } set { NormalSerialized = (SerializableVector3)value; } }
	public int Height { get; set; }
    public Mood? CreepMood { get; set; }
	public bool IsGenerated { get; set; }

	public TileModel Child { get; set; }
	public List<FoliageModel> Foliage { get; set; }

	public bool HasChild { get { return Child != null; } }
	/// <summary>
	/// Clears Child only when the given model is the current child; otherwise returns false and
	/// leaves Child unchanged.
	/// </summary>
	public bool RemoveChild(TileModel child, HZPureEventBus eventBus) {
		bool removed = child == Child;
		if (removed) {
			Child = null;
		}
		return removed;
	}
}
