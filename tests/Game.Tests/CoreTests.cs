/*
 * Tests the world model's saving, loading and timing without a scene. StartSession imitates a
 * fresh process: it clears the engine and the statics, points the save paths at a per-test
 * directory, and then loads the save or builds a new world before initializing GameContext. Quit
 * writes the save the way a player leaving does. The tests build state through AddGarden and the
 * controllers, quit, start again from the same directory, and compare Describe's lines for values.
 * They also use Assert.Same to check that references between loaded objects are rebuilt as shared
 * instances. Other tests cover the scheduler's catch-up of overdue events, tree decay through
 * TimeKeeper, and the choice between the main save and the backup save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's core without a scene: a world model in a GameContext with its controllers, the
    /// scheduler, passing time, and the save as a player leaving writes it and the next start reads it.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// A session as World.InitGameSession starts one, in a new process: the save read from dir,
        /// or a new world on the reference mesh, then the context and its controllers.
        /// </summary>
        static WorldModel StartSession(string dir)
        {
            // Both resets are needed so that a second StartSession in the same test starts from
            // nothing left by the first, as a new process would.
            Engine.Reset();
            TestGame.ResetGameStatics();
            Application.SetPersistentDataPath(dir);
            // SetPersistentDataPath takes no argument, so it has to follow the Application call
            // that sets dir.
            SaveController.SetPersistentDataPath();
            // The mesh is built on both paths, because the neighbour links below come from its
            // triangles.
            Mesh mesh = Icosphere.GenerateMesh(GameConstants.Instance.WorldRadius, 2);
            WorldModel world;
            if (!SaveController.TryLoadWorld(out world))
            {
                world = new WorldModel(mesh) { CreationTime = DateTime.Now.ToUniversalTime(), HasBeenOnboarded = true };
            }
            // This runs for loaded and new worlds alike.
            world.InitializeNeighborsPostInit(mesh.GetTriangles(0));
            GameContext.Instance.Initialize(world, GameConstants.Instance, null);
            return world;
        }

        /// <summary>The player leaves: the scene's SaveController saves on quit.</summary>
        static void Quit()
        {
            // The controller is added only now, and SetContextAndInit gives it the live context
            // before Engine.Quit, so that its quit handling saves this session's world.
            new GameObject("Save").AddComponent<SaveController>().SetContextAndInit(GameContext.Instance);
            Engine.Quit();
        }

        /// <summary>A tree on the ground tile and its garden of that tile and its neighbours, as World.SetupInitialWorldState makes them.</summary>
        static MoodGardenModel AddGarden(WorldModel world, Mood mood, int groundId, int level, float hitPoints)
        {
            GroundModel ground = world.GroundTiles[groundId];
            TreeModel tree = new TreeModel(mood, ground) { Level = level, HitPoints = hitPoints };
            ground.Child = tree;
            // Tiles is a new list copied from the neighbours, with the tree's own tile added last;
            // the load test checks that Tiles.Last() still holds the tree.
            MoodGardenModel garden = new MoodGardenModel { Tree = tree, Tiles = new List<GroundModel>(ground.Neighbors) };
            garden.Tiles.Add(ground);
            world.MoodGardens.Add(garden);
            return garden;
        }

        /// <summary>
        /// The "o" round-trip format ends in Z for UTC, an offset for Local and nothing for
        /// Unspecified. A kind changed by saving and loading therefore shows up as a different
        /// line.
        /// </summary>
        static string Stamp(DateTime time) { return time.ToString("o"); }

        /// <summary>The saved state that matters, one line per item; "o" stamps show the DateTime kind.</summary>
        static List<string> Describe(WorldModel w)
        {
            // There is one line per ground tile, in GroundTiles order. The child is described by
            // its type, an unknown type falls back to its type name and mood, and a tile with no
            // child ends in an empty string.
            List<string> lines = w.GroundTiles.Select(g => g.Id + " h" + g.Height + " " + g.Normal.x + "," + g.Normal.y + "," + g.Normal.z + " creep " + g.CreepMood + " " + (
                g.Child is TreeModel t ? "tree " + t.Mood + " L" + t.Level + " hp" + t.HitPoints
                : g.Child is PlantModel p ? "plant " + p.Mood + " s" + p.Shape + " fruit " + string.Join(",", p.Fruits.Select(f => f.Mood))
                : g.Child is GooPuddleModel goo ? "goo " + goo.Size
                : g.Child == null ? "" : g.Child.GetType().Name + " " + g.Child.Mood)).ToList();
            lines.AddRange(w.MoodGardens.Select(m => "garden " + m.Mood + " " + string.Join(",", m.Tiles.Select(g => g.Id))));
            // Scheduled events are listed in stored order, so the comparison also checks that the
            // order survives loading.
            lines.AddRange(w.ScheduledEvents.Select(e => e.GetType().Name + " " + e.ChannelName + " " + Stamp(e.Time)));
            lines.AddRange(w.BigBads.Select(b => "bigbad " + b.HitPoints + "/" + b.RunAwayHitPoints + "/" + b.RunAwayCount + " " + b.TargetMoodGarden.Mood));
            lines.AddRange(w.Hemkas.Select(r => "ralratec " + r.Mood + " " + r.Ground.Id + " " + r.HitPoints));
            lines.Add("fruit " + string.Join(",", w.FruitInventory.Inventory.Select(f => f.Mood)) + " goo " + w.Goo + " mood " + w.SelectedMood);
            ResetController.Model reset = w.ResetControllerModel;
            lines.Add("reset " + Stamp(reset._nextReset) + " " + string.Join(",", reset._selectedHemkas) + " " + string.Join(",", reset._RalratecDailyRewards));
            lines.Add("kept " + string.Join(",", w.CollectedInventory.Collected) + " " + string.Join(",", w.EpicTokenInventory.TokenInventory) + " " + w.HasBracelet + " " + w.SFXEnabled + " " + w.SkipAhead);
            lines.Add("times " + Stamp(w.Now) + " " + Stamp(w.LastBigBad) + " " + Stamp(w.LastPlayTime) + " " + Stamp(w.CreationTime) + " " + string.Join(",", w.BigBadHistory));
            return lines;
        }

        [Fact]
        public void SavedWorldLoadsBackAsItWas()
        {
            string dir = TestGame.NewSaveDir();
            WorldModel world = StartSession(dir);
            HZTimedEventBus timed = GameContext.Instance.TimedEventBus;
            // The two gardens sit on tiles 0 and 3.
            MoodGardenModel fury = AddGarden(world, Mood.FeistyFury, 0, 2, 0.8f);
            MoodGardenModel sad = AddGarden(world, Mood.SadScoops, 3, 1, 0.6f);
            GroundModel plantGround = fury.Tiles[0];
            plantGround.CreepMood = Mood.FeistyFury;
            PlantModel plant = new PlantModel(Mood.FeistyFury, plantGround, 2);
            plantGround.Child = plant;
            for (int i = 0; i < 3; i++) FruitController.Instance.SpawnFruitOnPlant(plant);
            // Picking a fruit puts it in the inventory and starts the plant's fruit timer.
            GameContext.Instance.EventBus.OnHarvestFruit.Publish(plant.Fruits[0]);
            timed.OnGooPuddleSpawnTimer.Publish();
            BigBadController.Instance.SpawnBigBad();
            RalratecModel ralratec = new RalratecModel(Mood.SadScoops, sad.Tiles[0]) { HitPoints = 0.5f };
            world.Hemkas.Add(ralratec);
            // The build timer carries both the ralratec and a fruit as parameters, so loading must
            // rebind both to the loaded instances.
            ralratec.CurrentBuildTimer = GameContext.Instance.Scheduler.Schedule(world.Now.AddMinutes(5), timed.OnRalratecBuildDecorationTimer, ralratec, world.FruitInventory.Inventory[0]);
            world.SelectedMood = Mood.SadScoops;
            world.HasBracelet = true;
            world.SkipAhead = TimeSpan.FromMinutes(3);
            world.CollectedInventory.Collected.Add("outfit_feistyfury_0");
            world.EpicTokenInventory.AddTokenAmount("CircleRock", 2);
            // The reset model is placed in the world first, so the check and the daily reward
            // change the model that gets saved.
            world.ResetControllerModel = ResetController.GetModel();
            ResetController.CheckReset();
            ResetController.RalratecDailyReward(true, Mood.SadScoops);
            Quit();
            // Describe runs after Quit, so these lines record the state as it was saved.
            List<string> saved = Describe(world);
            Assert.Equal(4, world.ScheduledEvents.Count);
            Assert.Single(world.BigBads);
            Assert.Contains(saved, line => line.Contains("goo "));

            // The same directory is used, so this session loads the file that Quit wrote.
            WorldModel loaded = StartSession(dir);

            Assert.NotSame(world, loaded);
            Assert.Equal(saved, Describe(loaded));
            foreach (GroundModel ground in loaded.GroundTiles.Where(g => g.Child != null))
                Assert.Same(ground, ground.Child.Parent);
            PlantModel loadedPlant = (PlantModel)loaded.GroundTiles[plantGround.Id].Child;
            Assert.All(loadedPlant.Fruits, f => Assert.Same(loadedPlant, f.Parent));
            Assert.All(loaded.MoodGardens, m => Assert.Same(m.Tiles.Last().Child, m.Tree));
            // Garden tiles must be the same objects as the world's ground tiles, not separate
            // copies.
            Assert.All(loaded.MoodGardens, m => Assert.All(m.Tiles, g => Assert.Same(loaded.GroundTiles[g.Id], g)));
            BigBadModel bigBad = loaded.BigBads[0];
            Assert.Same(loaded.MoodGardens.Single(m => m.Mood == bigBad.TargetMoodGarden.Mood), bigBad.TargetMoodGarden);
            // The scheduled event's parameter must be the loaded big bad, so that firing it acts
            // on the world's object.
            Assert.Same(bigBad, loaded.ScheduledEvents.OfType<ScheduledEvent<BigBadModel>>().Single().Parm1);
            Assert.Same(loadedPlant, loaded.ScheduledEvents.OfType<ScheduledEvent<PlantModel>>().Single().Parm1);
            RalratecModel loadedRalratec = loaded.Hemkas[0];
            Assert.Contains(loadedRalratec.CurrentBuildTimer, loaded.ScheduledEvents);
            Assert.Same(loadedRalratec, loadedRalratec.CurrentBuildTimer.Parm1);
            Assert.Same(loaded.FruitInventory.Inventory[0], loadedRalratec.CurrentBuildTimer.Parm2);
            Assert.Same(loaded.GroundTiles[ralratec.Ground.Id], loadedRalratec.Ground);
            // A loaded ralratec's initial ground is the same tile as its current ground.
            Assert.Same(loadedRalratec.Ground, loadedRalratec.InitialGround);
        }

        [Fact]
        public void CatchupFiresWhatFellDueWhileClosedInOrder()
        {
            string dir = TestGame.NewSaveDir();
            WorldModel world = StartSession(dir);
            HZTimedEventBus timed = GameContext.Instance.TimedEventBus;
            Scheduler scheduler = GameContext.Instance.Scheduler;
            MoodGardenModel fury = AddGarden(world, Mood.FeistyFury, 0, 1, 1f);
            BigBadModel bigBad = new BigBadModel { HitPoints = 30, TargetMoodGarden = fury };
            world.BigBads.Add(bigBad);
            RalratecModel ralratec = new RalratecModel(Mood.FeistyFury, fury.Tiles[0]);
            world.Hemkas.Add(ralratec);
            // The last session's clock stopped two hours ago, when it was closed.
            world.Now = DateTime.Now.ToUniversalTime().AddHours(-2);
            scheduler.Schedule(TimeSpan.FromMinutes(90), timed.OnFinishSpawningBigBad, bigBad);
            scheduler.Schedule(TimeSpan.FromHours(3), timed.OnRalratecHitpointsDecrease, ralratec);
            scheduler.Schedule(TimeSpan.FromMinutes(30), timed.OnGooPuddleSpawnTimer);
            Quit();

            world = StartSession(dir);
            // This is the loaded clock: when the last session stopped, not the present.
            DateTime closedAt = world.Now;
            List<string> fired = new List<string>();
            List<DateTime> firedAt = new List<DateTime>();
            timed = GameContext.Instance.TimedEventBus;
            // world.Now is recorded as each event fires, which shows the catch-up advancing the
            // clock to each event's due time.
            timed.OnGooPuddleSpawnTimer.Subscribe(() => { fired.Add("goo"); firedAt.Add(world.Now); });
            // The bool shows whether the event's parameter is the loaded world's big bad.
            timed.OnFinishSpawningBigBad.Subscribe(b => { fired.Add("bigbad" + (b == world.BigBads[0])); firedAt.Add(world.Now); });
            timed.OnRalratecHitpointsDecrease.Subscribe(r => fired.Add("ralratec"));
            GameContext.Instance.Scheduler.Catchup();

            // Each puddle starts the next puddle's timer from its own due time, so the world fills
            // up to MaxGooInWorld before the big bad, due later, finishes spawning.
            int maxGoo = GameConstants.Instance.MaxGooInWorld;
            // The ralratec event is absent because it is due an hour after the present.
            Assert.Equal(Enumerable.Repeat("goo", maxGoo).Append("bigbadTrue"), fired);
            Assert.Equal(maxGoo, world.GroundTiles.Count(g => g.Child is GooPuddleModel));
            Assert.Equal(closedAt.AddMinutes(30), firedAt[0]);
            Assert.Equal(closedAt.AddMinutes(90), firedAt.Last());
            Assert.Equal(firedAt.OrderBy(t => t), firedAt);
            // The materialized big bad has attacked ever since and its next attack is due soon.
            Assert.Equal(new[] { "OnBigBadNextAttackCooldownFinished", "OnRalratecHitpointsDecrease" }, world.ScheduledEvents.Select(e => e.ChannelName));
            // Catch-up ends with the clock at the present.
            Assert.InRange(world.Now, DateTime.Now.ToUniversalTime().AddMinutes(-1), DateTime.Now.ToUniversalTime());
        }

        [Fact]
        public void PassingTimeDecaysTreeHealthAsConstantsSay()
        {
            WorldModel world = StartSession(TestGame.NewSaveDir());
            TreeModel tree = new TreeModel(Mood.FeistyFury, world.GroundTiles[0]) { Level = 1, HitPoints = 0.8f };
            world.GroundTiles[0].Child = tree;
            // A garden with no ground of its own yet has no foliage to follow the tree's health.
            world.MoodGardens.Add(new MoodGardenModel { Tree = tree, Tiles = new List<GroundModel>() });

            TimeKeeper.PassTime(TimeSpan.FromMinutes(90));

            GameConstants constants = GameConstants.Instance;
            // Health decays exponentially, with the 90 minutes measured in ticks. For example,
            // with decay 0.1 and tick 30, it is 0.8·e^-0.3 ≈ 0.593, compared to four decimal
            // places.
            Assert.Equal(0.8 * Math.Exp(-constants.TreeHappinessDecay * 90 / constants.TreeHappinessTick), tree.HitPoints, 4);
        }

        [Fact]
        public void LoadTakesTheLaterSaveAndFallsBackWhenItIsBroken()
        {
            string dir = TestGame.NewSaveDir();
            WorldModel world = StartSession(dir);
            world.Goo = 7;
            // What the backup thread runs, here on this one.
            SaveController.SaveBackupInBackgroundThread(world);
            world.Goo = 3;
            Quit();
            // The backup holds 7 and the main save, written later at quit, holds 3; the later one
            // wins.
            Assert.Equal(3, StartSession(dir).Goo);

            world.Goo = 9;
            SaveController.SaveBackupInBackgroundThread(world);
            // Now the backup is the later file, so its 9 is loaded.
            Assert.Equal(9, StartSession(dir).Goo);

            // A save cut short (the app killed while writing it) leaves the other one to load.
            File.WriteAllText(SaveController.StableFilePath, "");
            // With the backup emptied, the main save's 3 is loaded instead.
            Assert.Equal(3, StartSession(dir).Goo);
            string main = File.ReadAllText(SaveController.SaveFilePath);
            File.WriteAllText(SaveController.SaveFilePath, main.Substring(0, main.Length / 2));
            WorldModel none;
            // With the main save cut to half its length as well, neither file loads.
            Assert.False(SaveController.TryLoadWorld(out none));
        }
    }
}
