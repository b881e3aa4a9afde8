using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Big Bad (it comes when due, sits over a grown tree, is fought with taps on that tree and
    /// leaves loot), the creep a growing tree spreads, and rainbow goo (puddles tapped into the
    /// bucket, new puddles over time, the bucket poured on a garden).
    /// </summary>
    public class BigBadTests
    {
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        static string Current { get { return DialogManager.Current == null ? null : DialogManager.Current.Name; } }

        /// <summary>
        /// An onboarded player who has just picked a mood after the onboarding (which sets the Big
        /// Bad's first visit five minutes ahead), with a grown CheeriePie tree, pressing Play.
        /// </summary>
        static void StartOnboardedGame(bool hadBigBad = false, params Mood[] trees)
        {
            TestGame.Start(frames: 30);
            Model.HasBracelet = false;
            Model.HasBeenOnboarded = true;
            Model.SelectedMood = Mood.CheeriePie;
            Model.HasThirdTreasure = true;
            Model.HasHadBigBad = hadBigBad;
            BigBadController.Instance.SetBigBadTime(5f);
            foreach (Mood mood in trees.Length == 0 ? new[] { Mood.CheeriePie } : trees)
                GrowTree(mood);
            Button play = DialogManager.Current.Dialog.GetComponentsInChildren<Button>().First(b => b.onClick.m_PersistentCalls.Exists(c => c.method == "OnPlayClick"));
            EventSystem.current.Click(play.gameObject);
            // The camera of a returning player is still up in the sky of the splash screen.
            CameraManager.Instance.ReturnFromSky(0.5f);
            TestGame.Seconds(3f);
        }

        /// <summary>As dropping a treasure of its mood on the tree does.</summary>
        static void GrowTree(Mood mood)
        {
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(Model.GetMoodGarden(mood).Tree, new TreasureModel { Id = mood + "-treasure", Mood = mood }));
        }

        static TreeTile TreeOf(Mood mood)
        {
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(Model.GetMoodGarden(mood).Tree, out TreeTile tree));
            return tree;
        }

        /// <summary>The player turns the world until the tile is in front of them.</summary>
        static void LookAt(Tile tile)
        {
            CameraManager.Instance.ZoomIn(tile);
            TestGame.Seconds(3f);
        }

        /// <summary>Taps the screen where the point, in the tile's own space, shows, once nothing walks in front of it.</summary>
        static void Tap(Tile tile, float height)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(tile.transform.TransformPoint(new Vector3(0f, height, 0f)));
            for (int i = 0; i < 10 && !(Physics.Raycast(Camera.main.ScreenPointToRay(screen), out RaycastHit hit) && hit.transform.GetComponentInParent<Tile>() == tile); i++)
                TestGame.Seconds(1f);
            EventSystem.current.Tap(new Vector2(screen.x, screen.y));
            TestGame.Seconds(0.5f);
        }

        [Fact]
        public void TheFirstBigBadComesWhenDueAndTapsOnItsTreeDriveItOff()
        {
            StartOnboardedGame();
            TreeTile tree = TreeOf(Mood.CheeriePie);
            Assert.Empty(Model.BigBads);

            // Five minutes later it is due and comes to the only garden with a grown tree.
            Model.LastBigBad -= TimeSpan.FromMinutes(5);
            TestGame.Seconds(2f);
            BigBadModel bigBad = Assert.Single(Model.BigBads);
            Assert.Equal(Mood.CheeriePie, bigBad.TargetMoodGarden.Mood);
            Assert.Equal("OnboardingBigBad", Current);
            Assert.Equal(HeadsUpDisplay.Mode.FindBigBad, HeadsUpDisplay.Instance.CurrentMode);
            BigBadActor actor = UnityEngine.Object.FindObjectOfType<BigBadActor>();
            Assert.Equal(1f, Vector3.Distance(actor.transform.position, tree.transform.position), 3);
            TestGame.Seconds(GameContext.Instance.Constants.BigBadTimeToMaterialize);
            Assert.Equal(Vector3.one, actor.transform.localScale);

            // The first tap locks on the tree, each further tap hits the Big Bad; the first one is easy.
            LookAt(tree);
            Tap(tree, 0.5f);
            TestGame.Seconds(2f);
            Assert.Equal(tree, CameraManager.Instance.LockedOnObject);
            BigBadMeter meter = UnityEngine.Object.FindObjectOfType<BigBadMeter>();
            for (int i = 0; i < 5; i++) Tap(tree, 0.5f);
            Assert.Equal(5, bigBad.HitPoints);
            Assert.InRange(((RectTransform)meter.meterContainer.GetChild(0)).sizeDelta.x, 700f, 750f);
            Tap(tree, 0.5f);

            Assert.Empty(Model.BigBads);
            Assert.Equal(1, Model.TotalBigBadsKilled);
            TestGame.Seconds(1f);
            Assert.Equal(Vector3.zero, actor.transform.localScale);
            LootBoxModel loot = Assert.Single(Model.UnopenedLootBoxes);
            Assert.InRange(loot.Fruits.Count, 2, 4);
            Assert.All(loot.Fruits, m => Assert.Equal(Mood.CheeriePie, m));
            Assert.InRange(loot.Goo, 3, 5);
            Assert.True(Model.HasHadBigBad);

            // The guide's closing line, tapped away, hands back to the game.
            Assert.Equal("onboarding_bigbad_3", OnboardingManager.Instance.CurrentText);
            EventSystem.current.Click(OnboardingManager.Instance.transform.Find("LeftTextBox").gameObject);
            TestGame.Seconds(1f);
            Assert.Equal("Game", Current);
        }

        [Fact]
        public void AFirstBigBadDrivenOffByTheBraceletEndsItsGuideForTheNextOne()
        {
            BluetoothLEHardwareInterface.DeInitialize(null);
            StartOnboardedGame(false, Mood.CheeriePie, Mood.SadScoops);
            Model.LastBigBad -= TimeSpan.FromMinutes(5);
            TestGame.Seconds(2f);
            BigBadModel first = Assert.Single(Model.BigBads);
            Assert.Equal("OnboardingBigBad", Current);
            // The attacked garden's treasure is on the bracelet's reader (pink 0B, blue 08).
            string file = System.IO.Path.Combine(TestGame.SaveDir, "bracelet.txt");
            System.IO.File.WriteAllLines(file, new[] { first.TargetMoodGarden.Mood == Mood.CheeriePie ? "0B 00 00 AA" : "08 00 00 AA" });
            Environment.SetEnvironmentVariable(BluetoothLEHardwareInterface.NotificationsFileVariable, file);
            try
            {
                // Menu, Settings, bracelet: the bracelet connects and its treasure drives the Big Bad off.
                Transform menu = UnityEngine.Object.FindObjectOfType<MenuButton>().transform;
                EventSystem.current.Click(menu.gameObject);
                TestGame.Seconds(1f);
                EventSystem.current.Click(menu.Find("Callout/SettingsButton").gameObject);
                TestGame.Seconds(2f);
                EventSystem.current.Click(UnityEngine.Object.FindObjectOfType<SettingsDialog>().BraceletButton.gameObject);
                TestGame.Seconds(2f);
                Assert.Equal("ConnectBracelet", Current);
                TestGame.Frames(120);
                Assert.Empty(Model.BigBads);
                Assert.Equal(1, Model.TotalBigBadsKilled);
                EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find("ContinueButton").gameObject);
                TestGame.Seconds(2f);
            }
            finally
            {
                Environment.SetEnvironmentVariable(BluetoothLEHardwareInterface.NotificationsFileVariable, null);
            }

            // The next Big Bad comes with no guide and flees at its run-away hit points.
            Model.LastBigBad -= TimeSpan.FromMinutes(GameContext.Instance.Constants.BigBadMinutesBetweenSpawn);
            TestGame.Seconds(2f);
            BigBadModel next = Assert.Single(Model.BigBads);
            Assert.Equal("Game", Current);
            MoodGardenModel attacked = next.TargetMoodGarden;
            int runAway = next.RunAwayHitPoints;
            next.HitPoints = runAway + 1;
            TreeTile tree = TreeOf(attacked.Mood);
            LookAt(tree);
            Tap(tree, 0.5f);
            TestGame.Seconds(2f);
            Tap(tree, 0.5f);
            Assert.Equal(runAway, next.HitPoints);
            Assert.NotEqual(attacked, next.TargetMoodGarden);
        }

        [Fact]
        public void ALaterBigBadFleesToAnotherGardenAndIsKilledWhenNoneIsLeft()
        {
            StartOnboardedGame(true, Mood.CheeriePie, Mood.SadScoops, Mood.GlimmerGlam);
            // A wilted tree is no target.
            Model.GetMoodGarden(Mood.GlimmerGlam).Tree.HitPoints = 0f;
            Model.LastBigBad -= TimeSpan.FromMinutes(5);
            TestGame.Seconds(2f);
            BigBadModel bigBad = Assert.Single(Model.BigBads);
            MoodGardenModel first = bigBad.TargetMoodGarden;
            Assert.Equal(20, bigBad.RunAwayHitPoints);
            BigBadActor actor = UnityEngine.Object.FindObjectOfType<BigBadActor>();

            // One hit a tap once the player has had a Big Bad; at 20 it flees to the other garden.
            for (int i = 0; i < 10; i++) GameContext.Instance.InputBus.OnDefendAgainstBigBad.PublishIfValid(bigBad);
            TestGame.Seconds(3f);
            Assert.NotEqual(first, bigBad.TargetMoodGarden);
            Assert.NotEqual(Mood.GlimmerGlam, bigBad.TargetMoodGarden.Mood);
            Assert.Equal(10, bigBad.RunAwayHitPoints);
            Assert.Equal(1f, Vector3.Distance(actor.transform.position, TreeOf(bigBad.TargetMoodGarden.Mood).transform.position), 3);
            Assert.Equal(0, Model.TotalBigBadsKilled);

            // At 10 there is nowhere left to flee: it is gone and counted as killed.
            for (int i = 0; i < 10; i++) GameContext.Instance.InputBus.OnDefendAgainstBigBad.PublishIfValid(bigBad);
            TestGame.Seconds(1f);
            Assert.Empty(Model.BigBads);
            Assert.Equal(1, Model.TotalBigBadsKilled);
            Assert.Single(Model.UnopenedLootBoxes);
        }

        [Fact]
        public void ADueBigBadWithoutAGrownTreeWaitsAnotherFullInterval()
        {
            StartOnboardedGame(true);
            Model.GetMoodGarden(Mood.CheeriePie).Tree.HitPoints = 0f;
            Model.LastBigBad -= TimeSpan.FromMinutes(5);
            TestGame.Seconds(2f);

            Assert.Empty(Model.BigBads);
            Assert.False(BigBadController.Instance.ShouldShowBigBad);
            Assert.InRange(BigBadController.Instance.GetTimeRemaining().TotalMinutes, GameContext.Instance.Constants.BigBadMinutesBetweenSpawn - 1, GameContext.Instance.Constants.BigBadMinutesBetweenSpawn);
        }

        [Fact]
        public void ABigBadStillThereWhenThePlayerLeftIsBackOnTheNextStart()
        {
            StartOnboardedGame();
            Model.LastBigBad -= TimeSpan.FromMinutes(5);
            TestGame.Seconds(2f);
            Model.BigBads[0].HitPoints = 20;
            Engine.Quit();

            TestGame.Start(TestGame.SaveDir, 30);
            BigBadModel bigBad = Assert.Single(Model.BigBads);
            Assert.Equal(20, bigBad.HitPoints);
            Assert.Same(Model.GetMoodGarden(Mood.CheeriePie), bigBad.TargetMoodGarden);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<BigBadActor>());
            // Play leads to its onboarding step again, since it was not driven off yet.
            ((HanazukiDialog)DialogManager.Current.Dialog).NavigateTo("Game");
            TestGame.Seconds(2f);
            Assert.Equal("OnboardingBigBad", Current);
        }

        [Fact]
        public void AGrowingTreeSpreadsItsCreepOverTheGround()
        {
            StartOnboardedGame();
            MoodGardenModel garden = Model.GetMoodGarden(Mood.CheeriePie);
            GroundModel treeGround = (GroundModel)garden.Tree.Parent;
            // Level 1 covers the tree's tile and its neighbours.
            Assert.Equal(treeGround.Neighbors.Count + 1, garden.Tiles.Count);
            Assert.All(garden.Tiles, g => Assert.Equal(Mood.CheeriePie, g.CreepMood));

            GrowTree(Mood.CheeriePie);
            TestGame.Seconds(1f);
            int added = Mathf.RoundToInt(GameContext.Instance.Constants.CreepPerTreeLevel.Evaluate(2));
            Assert.Equal(treeGround.Neighbors.Count + 1 + added, garden.Tiles.Count);
            foreach (GroundModel ground in garden.Tiles)
            {
                Assert.Equal(Mood.CheeriePie, ground.CreepMood);
                Assert.True(ground == treeGround || ground.Neighbors.Any(n => garden.Tiles.Contains(n) && n != ground));
                GameContext.Instance.ViewMapping.TryGetTileView(ground, out GroundTile tile);
                Assert.NotNull(tile.transform.Find("Creep").GetComponent<MeshFilter>().sharedMesh);
            }
        }

        [Fact]
        public void TappingAGooPuddleFillsTheBucketAndANewPuddleComesLater()
        {
            StartOnboardedGame();
            // The player turns to a puddle that nothing stands in front of.
            GooPuddleModel puddle = null;
            GooPuddleTile tile = null;
            foreach (GooPuddleModel candidate in Model.GroundTiles.Select(g => g.Child).OfType<GooPuddleModel>().ToList())
            {
                puddle = candidate;
                GameContext.Instance.ViewMapping.TryGetTileView(puddle, out tile);
                LookAt(tile);
                Vector3 point = tile.transform.TransformPoint(new Vector3(0f, 0.4f, 0f));
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(point)), out RaycastHit hit) && hit.transform.GetComponentInParent<Tile>() == tile) break;
            }
            int size = puddle.Size;
            int goo = Model.Goo;

            for (int i = 0; i < 8 && puddle.Size > 0; i++) Tap(tile, 0.4f);

            Assert.Equal(goo + size, Model.Goo);
            Assert.Equal((goo + size).ToString(), ItemsTray.Instance.Goo.transform.Find("Amount").GetComponent<Text>().text);
            Assert.True(tile == null);
            Assert.Equal(1, Model.TotalGoopPuddlesCollected);
            Assert.Equal(2, Model.GroundTiles.Count(g => g.Child is GooPuddleModel));

            // A new puddle is timed 1 to 3 minutes on: the game's clock is put just past it.
            IScheduledEvent next = GameContext.Instance.Scheduler.GetNextScheduled(GameContext.Instance.TimedEventBus.OnGooPuddleSpawnTimer);
            Assert.InRange((next.Time - Model.Now).TotalSeconds, GameContext.Instance.Constants.GooMinSpawnTime - 1, GameContext.Instance.Constants.GooMaxSpawnTime);
            Model.SkipAhead += next.Time - Model.Now + TimeSpan.FromSeconds(1);
            TestGame.Seconds(1f);
            Assert.Equal(3, Model.GroundTiles.Count(g => g.Child is GooPuddleModel));
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<GooPuddleTile>().Length);
        }

        [Fact]
        public void PuddlesStopAtTheWorldsMostAndTheBucketAtItsMost()
        {
            StartOnboardedGame();
            GameConstants constants = GameContext.Instance.Constants;
            Model.Goo = constants.MaxGooInBucket - 1;
            GooPuddleModel puddle = Model.GroundTiles.Select(g => g.Child).OfType<GooPuddleModel>().First();
            while (puddle.Size > 0) GameContext.Instance.InputBus.OnCollectGoo.Publish(puddle);
            Assert.Equal(constants.MaxGooInBucket, Model.Goo);

            // A long time away: puddle after puddle, up to the most the world holds, then no timer.
            Model.SkipAhead += TimeSpan.FromHours(3);
            TestGame.Seconds(1f);
            Assert.Equal(constants.MaxGooInWorld, Model.GroundTiles.Count(g => g.Child is GooPuddleModel));
            Assert.Null(GameContext.Instance.Scheduler.GetNextScheduled(GameContext.Instance.TimedEventBus.OnGooPuddleSpawnTimer));
        }

        [Fact]
        public void GooPouredOnAGardenHealsItsTreeUntilItIsWhole()
        {
            StartOnboardedGame();
            TreeModel tree = Model.GetMoodGarden(Mood.CheeriePie).Tree;
            float health = tree.HitPoints;
            int goo = Model.Goo;
            TreeTile treeTile = TreeOf(Mood.CheeriePie);
            LookAt(treeTile);
            Tap(treeTile, 0.5f);
            TestGame.Seconds(2f);
            Assert.Equal(HeadsUpDisplay.Mode.Tree, HeadsUpDisplay.Instance.CurrentMode);

            // The bucket from the tray, held over the garden, pours one goo at a time.
            HoldBucketOver(treeTile, 3f);

            Assert.Equal(0, Model.Goo);
            Assert.Equal(health + goo * GameContext.Instance.Constants.HealthPerGoo, tree.HitPoints, 3);
        }

        /// <summary>The bucket dragged from the tray over the tile and held there for the seconds.</summary>
        static void HoldBucketOver(Tile tile, float seconds)
        {
            var bucket = (RectTransform)ItemsTray.Instance.Goo.transform;
            Vector3 from = bucket.TransformPoint(bucket.rect.center);
            Vector3 over = Camera.main.WorldToScreenPoint(tile.transform.position);
            EventSystem.current.PointerDown(new Vector2(from.x, from.y));
            for (int i = 1; i <= 10; i++)
            {
                EventSystem.current.PointerMove(Vector2.Lerp(new Vector2(from.x, from.y), new Vector2(over.x - 100f, over.y + 50f), i / 10f));
                TestGame.Frames(1);
            }
            TestGame.Seconds(seconds);
            EventSystem.current.PointerUp(new Vector2(over.x - 100f, over.y + 50f));
        }

        [Fact]
        public void AWholeTreeTakesNoGooAsTimePassesAndTheBucketKeepsIt()
        {
            StartOnboardedGame();
            TreeModel tree = Model.GetMoodGarden(Mood.CheeriePie).Tree;
            tree.HitPoints = 0.85f;
            Model.Goo = 6;
            TreeTile treeTile = TreeOf(Mood.CheeriePie);
            LookAt(treeTile);
            Tap(treeTile, 0.5f);
            TestGame.Seconds(2f);

            // Two goo make the tree whole; held on over it, the bucket keeps the rest.
            HoldBucketOver(treeTile, 6f);

            Assert.Equal(4, Model.Goo);
            Assert.Equal(1f, tree.HitPoints);
        }

        [Fact]
        public void AMaterializedBigBadTakesLooseFoliageFromItsGardenUntilDrivenOff()
        {
            StartOnboardedGame();
            MoodGardenModel garden = Model.GetMoodGarden(Mood.CheeriePie);
            var taken = new System.Collections.Generic.List<FoliageModel>();
            GameContext.Instance.EventBus.OnBigBadDestroyedFoliage.Subscribe((bb, foliage) => taken.Add(foliage));
            Fabric.EventManager.Posted.Clear();
            Model.LastBigBad -= TimeSpan.FromMinutes(5);
            TestGame.Seconds(2f);
            BigBadModel bigBad = Assert.Single(Model.BigBads);
            Assert.Empty(taken);

            // Once materialized it attacks every tentacle's time (the game's clock is put ahead):
            // foliage off the tree's own tile goes, and the tentacles reach it.
            GameConstants constants = GameContext.Instance.Constants;
            Model.SkipAhead += TimeSpan.FromSeconds(constants.BigBadTimeToMaterialize + 4 * constants.BigBadAttackAnimationDuration + 0.5f);
            TestGame.Seconds(constants.BigBadAttackAnimationDuration + 0.5f);
            Assert.True(bigBad.IsAttacking);
            Assert.Equal(4, taken.Count);
            Assert.All(taken, f => Assert.True(garden.Tiles.Contains(f.Parent) && f.Parent != garden.Tree.Parent && !f.Parent.Foliage.Contains(f)));
            Assert.Contains(Fabric.EventManager.Posted, e => e.EventName.Contains("OnBigBadDestroyedFoliage"));

            // Driven off, it takes no more.
            for (int i = 0; i < 6; i++) GameContext.Instance.InputBus.OnDefendAgainstBigBad.PublishIfValid(bigBad);
            Model.SkipAhead += TimeSpan.FromSeconds(5);
            TestGame.Seconds(1f);
            Assert.False(bigBad.IsAttacking);
            Assert.Equal(4, taken.Count);
        }
    }
}
