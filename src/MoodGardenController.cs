/*
 * Runs each mood garden's growth. Goo used on a creep-covered tile heals that garden's tree, may
 * spawn a plant and costs one goo; creep reaching a tile adds it to its garden; a foliage change
 * resizes the garden's foliage to match tree health; and plants get fruit through timers on the
 * timed event bus, set at spawn and again after each fruit is removed. Plant taps and harvest
 * input end in an OnHarvestFruit event.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Mood garden controller. Manages number of plants and foliage, by scheduling spawns.
/// </summary>
public class MoodGardenController : PureController
{
    public MoodGardenController(GameContext context)
        : base(context)
    {
        // Input events
        _inputBus.OnUseGoo.Subscribe(UseGooOnGarden);
        _inputBus.OnUseGoo.ValidationFunction = CanUseGoo;
        _inputBus.OnPlantTapped.Subscribe(OnPlantTapped);
        _inputBus.OnHarvestFruit.Subscribe(PickUpFruit);

        // Internal
        _eventBus.OnFoliageChange.Subscribe(UpdateFoliage);
        _eventBus.OnGroundCoveredInCreep.Subscribe(AddTileToMoodGarden);
        _eventBus.OnFruitRemovedFromPlant.Subscribe(ScheduleFruitGrowth);
    }

	#region Goo

	/// <summary>
	/// Goo is allowed only while some is left, the tile is covered in creep, and the tree of that
	/// creep's garden is below 1 hit point.
	/// </summary>
	bool CanUseGoo(GroundModel targetTile)
	{
		if (_worldModel.Goo <= 0 || targetTile.CreepMood == null)
			return false;

		MoodGardenModel moodGardenModel = _worldModel.MoodGardens.Find(g => g.Mood == targetTile.CreepMood);
		return (moodGardenModel.Tree.HitPoints < 1f);
	}

	void UseGooOnGarden(GroundModel groundModel)
	{
		MoodGardenModel moodGardenModel;

		// UseGooOnGarden reads CreepMood.Value, so the tile must be covered in creep; with no
		// garden for that mood it returns before any goo is spent.
		if (!_worldModel.TryGetMoodGarden(groundModel.CreepMood.Value, out moodGardenModel))
			return;

		moodGardenModel.Tree.AdjustHitPoints(GameContext.Instance.Constants.HealthPerGoo);

		// CheckReset runs before TreeDailyReward is asked; when that returns false for this mood
		// and the heal has just brought the tree to 1 or more, the meter fill is tagged and the
		// daily reward event goes out.
		ResetController.CheckReset();

		if (!ResetController.TreeDailyReward(moodGardenModel.Mood) && moodGardenModel.Tree.HitPoints >= 1f)
		{
			LocalyticsManager.TagTreeMeterFill(moodGardenModel.Mood);
			HZPureEventBus.Instance.OnTreeDailyReward.PublishIfValid(moodGardenModel.Mood);
		}

		/// success may grow a plant
		if (CanSpawnPlant(moodGardenModel, groundModel))
			SpawnPlant(groundModel);


		// Goo is spent only after the heal and any plant spawn; the event carries the amount
		// spent, 1, and the remaining total.
		--_worldModel.Goo;
		_eventBus.OnSpentGoo.Publish(1, _worldModel.Goo);
	}
    
	bool CanSpawnPlant(MoodGardenModel moodGardenModel, GroundModel groundTile)
	{
		// A plant may spawn only while the tree level exceeds the current plant count, e.g. level
		// 3 with 2 plants; the chance then comes from the curve at the tree's hit points, so a
		// curve value of 0.25 gives one try in four.
		if(moodGardenModel.Tree.Level > moodGardenModel.GetNumberOfPlants())
		{
			float hitPoints = moodGardenModel.Tree.HitPoints;
			float probabilityPerFoliageCoverage = _constants.PlantProbabilityPerFoliageCoverage.Evaluate(hitPoints);
			if(UnityEngine.Random.value < probabilityPerFoliageCoverage)
				return true;
		}
       
		return false;
	}

	#endregion

	#region Foliage

	public void UpdateFoliage(Mood mood)
	{
		MoodGardenModel gardenModel = _worldModel.GetMoodGarden(mood);
		if (gardenModel.Tiles.Count == 0)
			return;
        
		// Target foliage is health times tiles times the per-tile maximum, truncated: 0.5 hit
		// points, 10 tiles and 4 per tile give 20.
		int amountToHave = (int)(gardenModel.Tree.HitPoints * gardenModel.Tiles.Count * GameContext.Instance.Constants.MaxFoliagePerTile);
		int foliageOnGarden = 0;

		for (int i = 0; i < gardenModel.Tiles.Count; i++)
		{
			GroundModel ground = gardenModel.Tiles[i];
			foliageOnGarden += ground.Foliage.Count;
		}
        
		// Foliage is removed one piece at a time from the fullest tile; with strict comparison,
		// ties go to the first tile in list order.
		while (foliageOnGarden > amountToHave)
		{
			foliageOnGarden--;
            
			// Find tile with most foliage
			GroundModel groundModelToPickOneFrom = null;
			foreach (GroundModel groundModel in gardenModel.Tiles)
			{
				if (groundModelToPickOneFrom == null || groundModel.Foliage.Count > groundModelToPickOneFrom.Foliage.Count)
				{
					groundModelToPickOneFrom = groundModel;
				}
			}

			// Pick one foliage at random and remove it
			int randomIndex = UnityEngine.Random.Range(0, groundModelToPickOneFrom.Foliage.Count);
			FoliageModel fol = groundModelToPickOneFrom.Foliage[randomIndex];
			groundModelToPickOneFrom.Foliage.RemoveAt(randomIndex);
			FoliageView.Instance.DestroyFoliage(fol);
		}

		// Each new piece goes to the emptiest tile, so growth evens out across the garden.
		while (foliageOnGarden < amountToHave)
		{
			foliageOnGarden++;
            
			//Find tile with least foliage
			GroundModel groundModelToAddFoliageTo = null;
			foreach (GroundModel groundModel in gardenModel.Tiles)
			{
				if (groundModelToAddFoliageTo == null || groundModel.Foliage.Count < groundModelToAddFoliageTo.Foliage.Count)
				{
					groundModelToAddFoliageTo = groundModel;
				}
			}
			GrowFoliage(groundModelToAddFoliageTo);
		}
	}

	void GrowFoliage(GroundModel targetTile)
	{		
		// The asset index is drawn from the foliage assets for the tile's creep mood, so the tile
		// must carry a creep mood.
		int index = UnityEngine.Random.Range(0, _viewAssets.FoliageAssets.MoodAssetMap[targetTile.CreepMood.Value].Count);
		FoliageModel newFoliage = new FoliageModel
		{
			Parent = targetTile,
			Position = GenerateRandomFoliagePosition(targetTile),
			AssetIndex = index, 
			FoliageMood = targetTile.CreepMood.Value
		};

		targetTile.Foliage.Add(newFoliage);
		_eventBus.OnFoliageGrew.Publish(newFoliage);
	}

	Vector3 GenerateRandomFoliagePosition(GroundModel targetTile)
	{
		int indexA = UnityEngine.Random.Range(0, targetTile.Neighbors.Count);
		// The second index wraps to 0 after the last neighbour, giving a pair of consecutive
		// neighbours in list order.
		int indexB = (indexA + 1) % targetTile.Neighbors.Count;
        
		Vector3 normalA = targetTile.Neighbors[indexA].Normal;
		Vector3 normalB = targetTile.Neighbors[indexB].Normal;
        
		// The position leans from the tile's normal toward a random point between the two
		// neighbour normals, at most halfway.
		return Vector3.Lerp(targetTile.Normal, Vector3.Lerp(normalA, normalB, UnityEngine.Random.value), UnityEngine.Random.value * 0.5f);
	}

	#endregion

	#region  Plants
    
	void AddTileToMoodGarden(GroundModel groundModel)
	{
		MoodGardenModel moodGardenModel = _worldModel.MoodGardens.Find(g => g.Mood == groundModel.CreepMood.Value);
		// Each tile is added to a garden once, however often creep covers it.
		if (!moodGardenModel.Tiles.Contains(groundModel))
			moodGardenModel.Tiles.Add(groundModel);
	}
    
	void SpawnPlant(GroundModel ground)
	{
		MoodGardenModel gardenModel = _worldModel.MoodGardens.Find(g => g.Mood == ground.CreepMood.Value);

		/// calc life of tiles toward tree
		GroundTile groundTileTemp = _context.ViewMapping.GroundTiles[gardenModel.Tree.Parent as GroundModel];
		// Front and back axes of the tree's tile in world space; tiles whose offset projects
		// beyond 0.75 of that length are excluded.
		Vector3 directionFrontOfTree = (groundTileTemp.transform.TransformPoint(Vector3.forward) - groundTileTemp.transform.position);
		Vector3 directionBackOfTree = (groundTileTemp.transform.TransformPoint(Vector3.back) - groundTileTemp.transform.position);
		float treeHalfTileTreshold = directionFrontOfTree.magnitude * 0.75f;

		List<GroundModel> tilesWithoutPlant = new List<GroundModel>();
		for (int i = 0; i < gardenModel.Tiles.Count; i++)
		{
			GroundModel tile = gardenModel.Tiles[i];

			/// Never on top of another plant
			if ((tile.Child is PlantModel) || (tile.Child is TreeModel))
				continue;

			/// no plants next to the tree
			GroundTile groundTile = _context.ViewMapping.GroundTiles[tile];
			Vector3 resultantVector = groundTile.transform.position - groundTileTemp.transform.position;
			// Only tiles within 3 units are tested, which keeps plants out of the band directly in
			// front of and behind the tree.
			if (resultantVector.magnitude < 3.0f)
			{
				float projectionLength = Vector3.Dot(directionFrontOfTree, resultantVector);
				if (projectionLength > treeHalfTileTreshold)
					continue;

				projectionLength = Vector3.Dot(directionBackOfTree, resultantVector);
				if (projectionLength > treeHalfTileTreshold)
					continue;
			}

			/// valid target
			tilesWithoutPlant.Add(tile);
		}

		/// no valid target
		if (tilesWithoutPlant.Count == 0)
			return;

		// The passed tile only chooses the garden; the plant lands on a random valid tile of that
		// garden.
		ground = tilesWithoutPlant[UnityEngine.Random.Range(0, tilesWithoutPlant.Count)];
		
		// Create plant and attach event listeners
		PlantModel plantModel = new PlantModel(ground.CreepMood.Value, ground, UnityEngine.Random.Range(0,3));
		ground.Child = plantModel;

		_eventBus.OnPlantSpawned.Publish(plantModel);
		// The first fruit timer fires FruitSpawnTime seconds after the plant appears.
		_scheduler.Schedule<PlantModel>(Now.AddSeconds(_constants.FruitSpawnTime), _timedEventBus.OnPlantGrowFruitTimer, plantModel);
	}

	void ScheduleFruitGrowth(PlantModel plant)
	{
		// Re-arms the fruit timer each time a fruit leaves the plant.
		_scheduler.Schedule<PlantModel>(Now.AddSeconds(_constants.FruitSpawnTime), _timedEventBus.OnPlantGrowFruitTimer, plant);
	}
    
	bool ValidatePlantHasFruits(PlantModel plantModel)
	{
		if (plantModel.Fruits.Count < 1)
			return false;
		return true;
	}

	#endregion

	#region Input events
    
	void OnPlantTapped(PlantModel plantModel)
	{
		if (plantModel.Fruits.Count > 0)
		{
			// A random fruit goes out through PublishIfValid on the harvest input, which this
			// controller handles in PickUpFruit.
			_inputBus.OnHarvestFruit.PublishIfValid(plantModel.Fruits[UnityEngine.Random.Range(0, plantModel.Fruits.Count)]);
		}
		else
		{
			SFXManager.Instance.Play("PlantTapped", "UI", 0f, null, true);
		}

		_eventBus.OnPlantTapped.Publish(plantModel);
	}
    
	void PickUpFruit(FruitModel fruit)
	{
		// The plant tap event and pick sound only apply when the fruit still hangs on a plant.
		if (fruit.Parent is PlantModel)
		{
			_eventBus.OnPlantTapped.Publish(fruit.Parent as PlantModel);

			SFXManager.Instance.Play("PickedFruit", "UI", 0f, null, true);
		}
        
		_eventBus.OnHarvestFruit.Publish(fruit);
	}

	#endregion
}
