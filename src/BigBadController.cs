using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Controller for big bad
/// </summary>
public class BigBadController : PureController, ITimeTracking
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BigBadController"/> class.
	/// </summary>
	/// <param name="context">Context.</param>
	public BigBadController(GameContext context)
		: base(context)
	{
		/// input events
		_inputBus.OnDefendAgainstBigBad.Subscribe(DamageBigBad);
		/// Controller internal events
		_timedEventBus.OnFinishSpawningBigBad.Subscribe(_eventBus.OnBigBadFinishedSpawning.Publish);
		// Once materialized it attacks its target garden, one attack per cooldown.
		_eventBus.OnBigBadFinishedSpawning.Subscribe((BigBadModel bigBad) => { bigBad.IsAttacking = true; ScheduleNextAttack(bigBad); });
		_timedEventBus.OnBigBadNextAttackCooldownFinished.Subscribe(Attack);
		// Both handlers ignore the model argument and only switch music and HUD mode, so they fire
		// once per spawned or defeated big bad.
		_eventBus.OnBigBadStartedSpawning.Subscribe((BigBadModel _) => { OnBigBadSpawned(); });
		_eventBus.OnBigBadDefeated.Subscribe((BigBadModel _) => { OnBigBadDefeated();});
		/// set instance and register
		Instance = this;
		// Registered with the time keeper so PassTime can raise ShouldShowBigBad once the spawn
		// interval has elapsed.
		TimeKeeper.Register(this);
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static BigBadController Instance { get; private set; }

	/// <summary>
	/// If true the BigBad timer has triggered and the BigBad buddies can be spawned
	/// </summary>
	/// <value><c>true</c> if should show big bad; otherwise, <c>false</c>.</value>
	public bool ShouldShowBigBad { get; private set; }

	/// <summary>
	/// Raises the big bad spawned event.
	/// </summary>
	private void OnBigBadSpawned()
	{
		MusicManager.Instance.Play("BigBad");
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.FindBigBad);
	}

	/// <summary>
	/// Raises the big bad defeated event.
	/// </summary>
	private void OnBigBadDefeated()
	{
		// Every defeat (taps, bracelet) ends the easy first fight, whichever dialog shows.
		_worldModel.HasHadBigBad = true;
		// With no selected mood the music falls back to the neutral track.
		if (GameContext.Instance.WorldModel.SelectedMood != null)
			MusicManager.Instance.Play(GameContext.Instance.WorldModel.SelectedMood.ToString());
		else
			MusicManager.Instance.Play("Neutral");
	}

	/// <summary>
	/// Sets the big bad time. Initilises to world but moves back to trigger time BigBad
	/// </summary>
	/// <param name="minutesToNextSpawn">Minutes to next spawn.</param>
	public void SetBigBadTime(float minutesToNextSpawn)
	{
		ShouldShowBigBad = false;
		// Backdates LastBigBad so the next spawn lands minutesToNextSpawn from now; e.g. a 60
		// minute interval and 10 minutes to go puts LastBigBad 50 minutes in the past.
		_worldModel.LastBigBad = DateTime.Now.ToUniversalTime().Subtract(TimeSpan.FromMinutes((double)(_constants.BigBadMinutesBetweenSpawn - minutesToNextSpawn)));
	}

	/// <summary>
	/// Gets the possible target garden.
	/// </summary>
	/// <returns>The possible target garden.</returns>
	public MoodGardenModel GetPossibleTargetGarden()
	{
		/// gather all gardens with a tree at or over lvl1.
		List<MoodGardenModel> allsVisitedValidGardens = _worldModel.MoodGardens.FindAll((MoodGardenModel m) => { return m.Tree.Level > 0 && !_worldModel.BigBadHistory.Contains(m.Mood) && m.Tree.HitPoints > 0; });

		/// remove targeted gardens
		for (int indexbb = 0; indexbb < _worldModel.BigBads.Count; indexbb++)
		{
			// A garden already targeted by a live big bad is excluded, so two big bads never share
			// a target.
			BigBadModel bb = _worldModel.BigBads[indexbb];
			allsVisitedValidGardens.Remove(bb.TargetMoodGarden);
		}

		/// when no options left
		if (allsVisitedValidGardens.Count == 0)
		{
			// Callers treat null as "nowhere to go": spawning is skipped and a fleeing big bad is
			// removed instead.
			return null;
		}

		/// else random pick
		return allsVisitedValidGardens[UnityEngine.Random.Range(0, allsVisitedValidGardens.Count)];
	}

	/// <summary>
	/// Enables big bad, flags that big bad can be shown on controller update loop
	/// </summary>
	public void EnableBigBad()
	{
		ShouldShowBigBad = true;
	}

	/// <summary>
	/// Spawns the big bad.
	/// </summary>
	public void SpawnBigBad()
	{
		/// set last seen and reset history
		_worldModel.LastBigBad = DateTime.Now.ToUniversalTime();
		// History is cleared before the target is chosen, so every eligible garden is a candidate
		// again for a fresh spawn.
		_worldModel.BigBadHistory.Clear();

		// Cleared even when no target is found; PassTime sets it again only after another full
		// interval since the LastBigBad just written.
		ShouldShowBigBad = false;

		/// validate
		MoodGardenModel targetGarden = GetPossibleTargetGarden();
		if (targetGarden == null)
		{
			Debug.LogWarning("Warning: Unable to spawn BB no possible target gargens");
			return;
		}

		// BigBadHistory is cleared and reseeded inside, so it holds only the gardens this big bad
		// has visited.
		SpawnBigBad(targetGarden);
	}

	/// <summary>
	/// Spawns the big bad.
	/// </summary>
	/// <param name="targetGarden">Target garden.</param>
	private void SpawnBigBad(MoodGardenModel targetGarden)
	{
		// The history is reseeded with the first target so GetPossibleTargetGarden will not send
		// the big bad back to it.
		_worldModel.BigBadHistory.Clear();
		_worldModel.BigBadHistory.Add(targetGarden.Mood);

		/// Determine health, RunAwayCount and RunAwayHitPoints
		int numberOfVisitedTrees = UnityEngine.Mathf.Min(2, _worldModel.MoodGardens.FindAll(m => m.Tree.Level > 0).Count - 1);

		// RunAwayHitPoints splits health evenly per stop; e.g. 30 hit points with 2 run-aways
		// gives 30 / 3 * 2 = 20, so it flees at 20 and then again at 10.
		BigBadModel newBigBad = new BigBadModel()
		{
			HitPoints = _constants.BigBadHitPoints,
			RunAwayCount = numberOfVisitedTrees,
			RunAwayHitPoints = (int)((float)_constants.BigBadHitPoints / ((float)numberOfVisitedTrees+1)*numberOfVisitedTrees),
			TargetMoodGarden = targetGarden
		};

		_worldModel.BigBads.Add(newBigBad);

		/// start spawning
		newBigBad.IsAttacking = false;
		_eventBus.OnBigBadStartedSpawning.Publish(newBigBad);
		// The materialize delay ends on OnFinishSpawningBigBad, which the constructor relays as
		// OnBigBadFinishedSpawning.
		_scheduler.Schedule<BigBadModel>(Now.AddSeconds((double)_constants.BigBadTimeToMaterialize), _timedEventBus.OnFinishSpawningBigBad, newBigBad);
	}

	/// <summary>
	/// When big bad takes a swing it looses a defending unit
	/// </summary>
	private void DamageBigBad(BigBadModel bigBad)
	{
		// Before the first big bad has been had, each hit removes 5 clamped at 0, and the run-away
		// branch below is skipped entirely.
		if (GameContext.Instance.WorldModel.HasHadBigBad)
			bigBad.HitPoints--;
		else
			bigBad.HitPoints = UnityEngine.Mathf.Max(0, bigBad.HitPoints - 5);

		// Removal comes before the events so OnLastBigBadDefeated fires only once the list is
		// empty.
		if (bigBad.HitPoints <= 0)
		{
			/// reset big bad back to idle
			bigBad.IsAttacking = false;

			/// deselect tree selected just before
			SelectableController.Instance.Deselect();

			// Selection, camera and panel are reset before the model is removed so the view stops
			// pointing at the tree.
			CameraManager.Instance.ZoomOut();
			GameContext.Instance.ViewBus.OnChangePanel.PublishIfValid("Game", false);

			/// remove from model list
			_worldModel.BigBads.Remove(bigBad);

			/// events
			_eventBus.OnBigBadDefeated.Publish(bigBad);
			FireAttackEvents(bigBad);

			/// last one
			if (_worldModel.BigBads.Count == 0)
			{
				_worldModel.RegisterBigBadKilled();
				LocalyticsManager.TagBigBadDefeated();
				_eventBus.OnLastBigBadDefeated.Publish(bigBad);
			}

		}
		/// run away when hit points drop to the run away threshold
		else if (bigBad.HitPoints <= bigBad.RunAwayHitPoints && GameContext.Instance.WorldModel.HasHadBigBad)
		{
			SelectableController.Instance.Deselect();
			CameraManager.Instance.ZoomOut();
			GameContext.Instance.ViewBus.OnChangePanel.PublishIfValid("Game", false);


			/// find next target
			MoodGardenModel targetGarden = GetPossibleTargetGarden();

			/// only if targets left		
			if (targetGarden != null)
			{
				_worldModel.BigBadHistory.Add(targetGarden.Mood);

				/// update 
				bigBad.RunAwayCount--;
				// Threshold is recomputed from current health; e.g. at 20 hit points with
				// RunAwayCount now 1, 20 / 2 * 1 = 10.
				bigBad.RunAwayHitPoints = (int)((float)bigBad.HitPoints / ((float)bigBad.RunAwayCount+1) * bigBad.RunAwayCount);

				/// replace
				TreeModel beforeTree = bigBad.TargetMoodGarden.Tree;
				// The old tree is captured first because OnBigBadMove needs both the previous and
				// new target.
				bigBad.TargetMoodGarden = targetGarden;

				/// fire events
				_eventBus.OnBigBadMove.Publish(bigBad, beforeTree);
			}
			/// no targets left
			else
			{
				/// remove from model list
				_worldModel.BigBads.Remove(bigBad);

                /// events
				_eventBus.OnBigBadDefeated.Publish(bigBad);
				// Attack events use the garden it was on, since TargetMoodGarden is left unchanged
				// on this path.
				FireAttackEvents(bigBad);

				/// last one
				if (_worldModel.BigBads.Count == 0)
				{
					// The kill is also registered and tagged here, where the last big bad runs out
					// of gardens to flee to.
					_worldModel.RegisterBigBadKilled();
					LocalyticsManager.TagBigBadDefeated();
					_eventBus.OnLastBigBadDefeated.Publish(bigBad);
				}
			}

		}
		else
		{
			// A hit that neither kills nor crosses the threshold only reports damage and radiates
			// the tree.
			_eventBus.OnBigBadDamaged.Publish(bigBad);
			FireAttackEvents(bigBad);
		}
	}

	/// <summary>
	/// Maually move the bb to the next tree
	/// </summary>
	public void MoveToNextTree(BigBadModel bigBad)
	{
		/// find next target
		MoodGardenModel targetGarden = GetPossibleTargetGarden();

		/// target found?
		if (targetGarden != null)
		{
			_worldModel.BigBadHistory.Add(targetGarden.Mood);

			/// update 
			bigBad.RunAwayCount--;
			// Same threshold update as a hit-triggered run-away, but health is untouched; with no
			// target found nothing changes.
			bigBad.RunAwayHitPoints = (int)((float)bigBad.HitPoints / ((float)bigBad.RunAwayCount + 1) * bigBad.RunAwayCount);

			/// replace
			TreeModel beforeTree = bigBad.TargetMoodGarden.Tree;
			bigBad.TargetMoodGarden = targetGarden;

			/// fire events
			_eventBus.OnBigBadMove.Publish(bigBad, beforeTree);
		}
	}

	/// <summary>
	/// Takes a tree, gathers the local events and fires two
	/// </summary>
	private void FireAttackEvents(BigBadModel bigBad)
	{
		TreeModel tree = bigBad.TargetMoodGarden.Tree;

		/// radiate attack events
		_eventBus.OnTreeRadiatedEnergy.Publish(tree);

		// Levels 0 to 3 use the level 1 event, 4 to 7 level 2, and 8 or higher level 3.
		if (tree.Level < 4)
			_eventBus.OnTreeAttackLevel1.Publish(tree);
		else if (tree.Level < 8)
			_eventBus.OnTreeAttackLevel2.Publish(tree);
		else
			_eventBus.OnTreeAttackLevel3.Publish(tree);

		/// if any treasure matches
		BraceletManager.NamedColor namedcolor1 = BraceletManager.Instance.Treasure1;
		BraceletManager.NamedColor namedcolor2 = BraceletManager.Instance.Treasure2;
		// Either treasure colour matching the tree's mood adds the bracelet event.
		if ((namedcolor1 != null && namedcolor1.Mood == tree.Mood) || (namedcolor2 != null && namedcolor2.Mood == tree.Mood))
		{
			/// events.
			_eventBus.OnTreeAttackWithBracelet.Publish(tree);
		}
	}

	/// <summary>
	/// The next attack comes once the tentacle of this one has finished.
	/// </summary>
	private void ScheduleNextAttack(BigBadModel bigBad)
	{
		_scheduler.Schedule<BigBadModel>(Now.AddSeconds((double)_constants.BigBadAttackAnimationDuration), _timedEventBus.OnBigBadNextAttackCooldownFinished, bigBad);
	}

	/// <summary>
	/// Takes loose foliage from the target garden, or else a fruit, and schedules the next attack;
	/// stops once the big bad is gone or no longer attacking (defeated or moved on).
	/// </summary>
	private void Attack(BigBadModel bigBad)
	{
		if (!bigBad.IsAttacking || !_worldModel.BigBads.Contains(bigBad))
			return;

		FoliageModel foliage = GetAttackFoliageTarget(bigBad);
		if (foliage != null)
		{
			// Removed as MoodGardenController removes foliage; the view sends a tentacle to its tile.
			foliage.Parent.Foliage.Remove(foliage);
			FoliageView.Instance.DestroyFoliage(foliage);
			_eventBus.OnBigBadDestroyedFoliage.Publish(bigBad, foliage);
		}
		else
		{
			// The fruit is already detached, so the tentacle goes to its plant by transform: the
			// plant channel's view handler would detach another fruit.
			FruitModel fruit = GetAttackFruitTarget(bigBad);
			PlantTile plantTile;
			if (fruit != null && GameContext.Instance.ViewMapping.TryGetTileView(fruit.Parent as PlantModel, out plantTile))
				_eventBus.OnBigBadTentacleAttack.Publish(bigBad, plantTile.transform);
		}

		ScheduleNextAttack(bigBad);
	}

	/// <summary>
	/// Gets the attack foliage target.
	/// </summary>
	/// <returns>The attack foliage target.</returns>
	/// <param name="bigBad">Big bad.</param>
	private FoliageModel GetAttackFoliageTarget(BigBadModel bigBad)
	{

		/// 1. snatch foliage that is NOT on tree
		GroundModel groundExceptTree = bigBad.TargetMoodGarden.Tree.Parent as GroundModel;
		List<GroundModel> gardenTilesExceptTree = new List<GroundModel>(bigBad.TargetMoodGarden.Tiles.Count);

		for (int index = 0; index < bigBad.TargetMoodGarden.Tiles.Count; index++)
		{
			GroundModel tileModel = bigBad.TargetMoodGarden.Tiles[index];
			// The tile holding the tree and tiles without foliage are skipped, so the tree's own
			// foliage is never taken.
			if (tileModel.Foliage.Count == 0 || tileModel == groundExceptTree)
				continue;

			gardenTilesExceptTree.Add(tileModel);
		}

		/// No loose foliage!
		if (gardenTilesExceptTree.Count == 0)
			return null;

		GroundTile targetTileKill;
		GroundModel tileWithFoliage = gardenTilesExceptTree[UnityEngine.Random.Range(0, gardenTilesExceptTree.Count)];
		// A tile with no mapped view yields null even though it has foliage.
		if (!GameContext.Instance.ViewMapping.TryGetTileView(tileWithFoliage, out targetTileKill))
			return null;

		int foliageIndex = UnityEngine.Random.Range(0, tileWithFoliage.Foliage.Count);
		return tileWithFoliage.Foliage[foliageIndex];
	}

	/// <summary>
	/// Gets the attack fruit target.
	/// </summary>
	/// <returns>The attack fruit target.</returns>
	/// <param name="bigBad">Big bad.</param>
	private FruitModel GetAttackFruitTarget(BigBadModel bigBad)
	{
		for (int i = 0; i < bigBad.TargetMoodGarden.Tiles.Count; i++)
		{
			GroundModel tile = bigBad.TargetMoodGarden.Tiles[i];
			if (tile.Child is PlantModel)
			{
				PlantModel plantModel = tile.Child as PlantModel;
				if (plantModel.Fruits.Count > 0)
				{
					FruitModel tileFruit = plantModel.Fruits[0];
					// The fruit is detached from its plant here, so calling this consumes the
					// first fruit found in tile order.
					plantModel.Fruits.Remove(tileFruit);
					GameContext.Instance.ViewBus.OnFruitDestroyed.Publish(tileFruit);
					return tileFruit;
				}
			}
		}

		return null;
	}

	#region ITimeTracking implementation

	/// <summary>
	/// Gets the time remaining.
	/// </summary>
	/// <returns>The time remaining.</returns>
	public TimeSpan GetTimeRemaining()
	{
		DateTime now = DateTime.Now.ToUniversalTime();
		TimeSpan tickingTime = now - _worldModel.LastBigBad;

		// Goes negative once the interval has passed.
		return TimeSpan.FromMinutes(_constants.BigBadMinutesBetweenSpawn - tickingTime.TotalMinutes);
	}

	/// <summary>
	/// Passes the time.
	/// </summary>
	public void PassTime(TimeSpan time)
	{
		/// verify just in case the last spawning did not go as expected
		if (!ShouldShowBigBad && _worldModel.BigBads.Count == 0)
		{
			DateTime now = DateTime.Now.ToUniversalTime();
			TimeSpan tickingTime = (now - _worldModel.LastBigBad);
			// Checked only when no big bad is pending or alive, so an unspawned or failed spawn is
			// retried once the interval is exceeded.
			if (tickingTime.TotalMinutes > _constants.BigBadMinutesBetweenSpawn)
			{
				ShouldShowBigBad = true;
			}
		}
	}

	#endregion
}
