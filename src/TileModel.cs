/*
 * Base for models placed on a tile: keeps a mood, an IParent owner and a held flag. Delete
 * detaches the model from its owner, then clears the owner and the held flag even if the removal
 * fails.
 */
using UnityEngine;

public abstract class TileModel
{

	public TileModel() {}

	public TileModel(Mood mood, IParent parent) {
		Mood = mood;
		Parent = parent;
	}

	public Mood Mood { get; set; }
	public IParent Parent { get; set; }
	public bool IsHeld { get; set; }
	
	public bool IsParented { get { return Parent != null; } }
	public bool OnTree { get { return Parent is TreeModel; } }
	public bool OnGround { get { return Parent is GroundModel; } }

	public virtual void Delete(HZPureEventBus eventBus) {
		if (IsParented) {
			Parent.RemoveChild(this, eventBus);
		}
		Parent = null;
		IsHeld = false;
	}

}
