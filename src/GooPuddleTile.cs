using UnityEngine;

/// <summary>
/// A puddle of rainbow goo on a ground tile; it plays its pickup animation each time goo is taken
/// from it.
/// </summary>
public class GooPuddleTile : Tile
{
	/// <summary>
	/// Uses the animator found on the tile in Awake; a puddle without one stays still.
	/// </summary>
	public void PlayPickupAnimation()
	{
		if (stateAnimator != null)
		{
			stateAnimator.SetTrigger("Pickup");
		}
	}
}
