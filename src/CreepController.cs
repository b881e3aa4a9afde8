using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Controller for creep.
/// </summary>
public class CreepController : PureController
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CreepController"/> class.
	/// </summary>
	/// <param name="context">Context.</param>
	public CreepController(GameContext context)
		: base(context)
	{
		// Creep grows only when a tree grows from treasure.
		_eventBus.OnGrewTreeFromTreasure.Subscribe((TreeModel tree, TreasureModel treasure) =>
		{
			GrowCreepAroundTree(tree);
		});
	}

	/// <summary>
	/// Grows the creep around tree.
	/// </summary>
	/// <param name="tree">Tree.</param>
	private void GrowCreepAroundTree(TreeModel tree)
	{
		// A level 0 or 1 tree covers its own tile and every neighbour outright; between that and
		// the max level a curve sets how many tiles spread.
		if (tree.Level <= 1)
		{
			GroundModel groundModel = tree.Parent as GroundModel;
			groundModel.CreepMood = tree.Mood;
			_eventBus.OnGroundCoveredInCreep.Publish(groundModel);

			for (int i = 0, count = groundModel.Neighbors.Count; i < count; i++)
			{
				var neighborTile = groundModel.Neighbors[i];
				neighborTile.CreepMood = tree.Mood;
				_eventBus.OnGroundCoveredInCreep.Publish(neighborTile);
			}
		}
		else if (tree.Level < GameConstants.Instance.MaxTreeLevel)
		{
			_eventBus.OnCreepEffect.PublishIfValid(tree);
			// Trees at MaxTreeLevel or above spread no creep.
			GrowCreep(tree.Parent as GroundModel, tree.Mood, Mathf.RoundToInt(_constants.CreepPerTreeLevel.Evaluate(tree.Level)));
		}
	}

	/// <summary>
	/// Grows the creep.
	/// </summary>
	/// <param name="targetTile">Target tile.</param>
	/// <param name="mood">Mood.</param>
	/// <param name="nCreepToAdd">N creep to add.</param>
	private void GrowCreep(GroundModel targetTile, Mood mood, int nCreepToAdd)
	{
		List<GroundModel> tilesVisited = new List<GroundModel>();
		List<GroundModel> openTiles = new List<GroundModel>();
		List<GroundModel> newTilesToCheck = new List<GroundModel>();

		tilesVisited.Add(targetTile);
		openTiles.Add(targetTile);

		// Breadth-first spread outward ring by ring until the budget runs out or no reachable
		// tiles remain.
		while (nCreepToAdd > 0 && openTiles.Count > 0)
		{
			// Tiles already holding creep use no budget but are still expanded through, as long as
			// their mood matches.
			List<GroundModel> tilesWithoutCreep = openTiles.FindAll(g => { return !g.CreepMood.HasValue; });

			/// if outnumbered remove random tiles so that we never exceed the nCreepToAdd
			while (tilesWithoutCreep.Count > nCreepToAdd)
			{
				GroundModel removableGround = tilesWithoutCreep[UnityEngine.Random.Range(0, tilesWithoutCreep.Count)];
				tilesWithoutCreep.Remove(removableGround);
				// Trimmed tiles leave the open list too, so the spread does not continue through
				// them.
				openTiles.Remove(removableGround);
			}

			/// updated tiles to the new creep
			for (int index = 0; index < tilesWithoutCreep.Count; index++)
			{
				tilesWithoutCreep[index].CreepMood = mood;
				nCreepToAdd--;
				_eventBus.OnGroundCoveredInCreep.Publish(tilesWithoutCreep[index]);
			}

			/// no remaining creep, cannot add more
			if (nCreepToAdd == 0)
				return;

			//// move all open to visited
			tilesVisited.AddRange(openTiles);

			/// run through all open tiles
			for (int indexOpen = 0, indexOpenCount = openTiles.Count; indexOpen < indexOpenCount; indexOpen++)
			{
				/// run trought neighbors
				List<GroundModel> neighborTiles = openTiles[indexOpen].Neighbors;
				for (int indexNeighbor = 0; indexNeighbor < neighborTiles.Count; indexNeighbor++)
				{
					GroundModel neighbotTile = neighborTiles[indexNeighbor];

					/// only if not visited
					if (!tilesVisited.Contains(neighbotTile) && !openTiles.Contains(neighbotTile) && !newTilesToCheck.Contains(neighbotTile))
					{
						// Creep of another mood blocks the spread; tiles with no creep or the same
						// mood are passed.
						if (neighbotTile.CreepMood.HasValue && neighbotTile.CreepMood.Value != mood)
							continue;

						newTilesToCheck.Add(neighbotTile);
					}
				}
			}

			/// new loop
			var temp = openTiles;
			openTiles = newTilesToCheck;
			newTilesToCheck = temp;
			// The lists are swapped to reuse storage; the cleared list is the old open ring,
			// already copied into tilesVisited.
			newTilesToCheck.Clear();
		}
	}

}
