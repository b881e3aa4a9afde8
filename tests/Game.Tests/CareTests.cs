using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Caring for the world as the player does on screen: feeding and petting a Ralratec, picking the
    /// fruit its garden grows, and growing its tree with a treasure.
    /// </summary>
    public class CareTests
    {
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        /// <summary>
        /// An onboarded player presses Play; the camera comes down from the sky as dismissing the
        /// mood panel brings it. Returns the CheeriePie garden.
        /// </summary>
        internal static MoodGardenModel StartPlaying()
        {
            TestGame.Start(frames: 30);
            Model.HasBeenOnboarded = true;
            Model.HasBracelet = false;
            Model.SelectedMood = Mood.CheeriePie;
            foreach (Button button in DialogManager.Current.Dialog.GetComponentsInChildren<Button>())
                if (button.onClick.m_PersistentCalls.Exists(c => c.method == "OnPlayClick")) EventSystem.current.Click(button.gameObject);
            CameraManager.Instance.ReturnFromSky(2f);
            TestGame.Seconds(2.5f);
            Assert.Equal("Game", DialogManager.Current.Name);
            Model.TryGetMoodGarden(Mood.CheeriePie, out MoodGardenModel garden);
            return garden;
        }

        /// <summary>Plays with CheeriePie's tree grown (as a treasure grows it), its Ralratec dropped in and tapped.</summary>
        internal static RalratecActor StartWithSelectedRalratec(int fruit, Action beforeTap = null)
        {
            MoodGardenModel garden = StartPlaying();
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));
            for (int i = 0; i < fruit; i++) Model.FruitInventory.Inventory.Add(new FruitModel(Mood.CheeriePie, null));
            TestGame.Seconds(3f);
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.CheeriePie, out RalratecActor ralratec));
            // It drops in facing the camera, leaning back; its first walk sets it upright.
            for (int i = 0; i < 30 * 60 && State(ralratec) != "Walk"; i++) TestGame.Frames(1);
            for (int i = 0; i < 30 * 60 && State(ralratec) != "Idle"; i++) TestGame.Frames(1);
            LookAt(ralratec.transform.parent);
            beforeTap?.Invoke();
            EventSystem.current.Tap(Touch(ralratec));
            TestGame.Seconds(3f);
            Assert.Same(ralratec, CameraManager.Instance.LockedOnObject);
            Assert.Equal(HeadsUpDisplay.Mode.RalratecFeeding, HeadsUpDisplay.Instance.CurrentMode);
            return ralratec;
        }

        /// <summary>Brings the camera over a spot of the world, as a drag of the world does.</summary>
        static void LookAt(Transform target)
        {
            CameraManager.Instance.ZoomIn(target);
            TestGame.Seconds(2.5f);
        }

        internal static Vector2 ScreenPoint(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            return new Vector2(screen.x, screen.y);
        }

        /// <summary>
        /// Where a finger touches the Ralratec: the first screen point near its middle whose ray meets
        /// its collider first, at a part of it the local height test accepts (any part when null).
        /// </summary>
        internal static Vector2 Touch(RalratecActor ralratec, Func<float, bool> height = null)
        {
            SphereCollider collider = ralratec.Collider;
            Vector2 middle = ScreenPoint(collider.transform.TransformPoint(collider.center));
            for (int dy = 0; dy <= 200; dy += 8)
                foreach (int sign in new[] { 1, -1 })
                    for (int dx = -48; dx <= 48; dx += 16)
                    {
                        Vector2 point = middle + new Vector2(dx, sign * dy);
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(point), out RaycastHit hit, 1000f) && hit.collider == collider
                            && (height == null || height(collider.transform.InverseTransformPoint(hit.point).y - collider.center.y)))
                            return point;
                    }
            throw new Exception("no touchable part of " + ralratec);
        }

        /// <summary>The first screen point near the plant whose ray meets the plant (or a fruit on it) first.</summary>
        static Vector2 TouchPlant(PlantTile plant)
        {
            Vector2 middle = ScreenPoint(plant.transform.TransformPoint(new Vector3(0f, 0.4f, 0f)));
            for (int dy = 0; dy <= 200; dy += 8)
                foreach (int sign in new[] { 1, -1 })
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(middle + new Vector2(0f, sign * dy)), out RaycastHit hit, 1000f)
                        && hit.transform.GetComponentInParent<PlantTile>() == plant)
                        return middle + new Vector2(0f, sign * dy);
            throw new Exception("no touchable part of " + plant);
        }

        static string State(RalratecActor ralratec) { return ralratec.GetComponent<PlayMakerFSM>().ActiveStateName; }

        /// <summary>Presses a tray item, drags it to the point and lets go.</summary>
        static void DragFromTray(Component item, Vector2 to)
        {
            var rect = (RectTransform)item.transform;
            Vector3 from = rect.TransformPoint(rect.rect.center);
            EventSystem.current.Drag(new Vector2(from.x, from.y), to, 10);
            TestGame.Frames(1);
        }

        static FruitUI TrayFruit { get { return ItemsTray.Instance.GetComponentInChildren<FruitUI>(); } }

        [Fact]
        public void AFruitDraggedOntoTheSelectedRalratecIsEatenAndFillsItsMeter()
        {
            RalratecActor ralratec = StartWithSelectedRalratec(fruit: 3);
            Assert.Equal("3", TrayFruit.transform.Find("Amount").GetComponent<Text>().text);
            Fabric.EventManager.Posted.Clear();

            DragFromTray(TrayFruit, Touch(ralratec));

            Assert.Contains(Fabric.EventManager.Posted, e => e.EventName == "Ralratec/Eat/CheeriePie");
            Assert.Equal(2, Model.FruitInventory.FruitCount(Mood.CheeriePie));
            Assert.Equal("2", TrayFruit.transform.Find("Amount").GetComponent<Text>().text);
            // Feed points over the maximum: 10 or, when it asked for fruit, 20 of 100.
            float hp = ralratec.RalratecModel.HitPoints;
            Assert.True(hp > 0.099f && hp <= 0.2f, "hit points " + hp);
            Assert.Equal(hp, ralratec.Meter.HappyPercent);
            Assert.False(ralratec.Meter.Full);

            // Still chewing: the next fruit goes back to the tray.
            DragFromTray(TrayFruit, Touch(ralratec));
            Assert.Equal(2, Model.FruitInventory.FruitCount(Mood.CheeriePie));
            TestGame.Seconds(1.5f);
            DragFromTray(TrayFruit, Touch(ralratec));
            Assert.Equal(1, Model.FruitInventory.FruitCount(Mood.CheeriePie));
        }

        [Fact]
        public void AFruitDraggedOntoARalratecOfAnotherMoodIsRefusedAndKept()
        {
            // The neighbouring garden's tree grown too; its Ralratec's first walk ends in view, past the selected one.
            StartWithSelectedRalratec(fruit: 1, beforeTap: () =>
                Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(Model.GetMoodGarden(Mood.FunnySunbeam).Tree, new TreasureModel { Id = "funnysunbeam-treasure", Mood = Mood.FunnySunbeam })));
            Model.FruitInventory.Inventory.Add(new FruitModel(Mood.FunnySunbeam, null));
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.FunnySunbeam, out RalratecActor other));
            for (int i = 0; i < 30 * 60 && State(other) != "Walk"; i++) TestGame.Frames(1);
            for (int i = 0; i < 30 * 60 && State(other) != "Idle"; i++) TestGame.Frames(1);

            DragFromTray(TrayFruit, Touch(other));

            Assert.Equal(1, Model.FruitInventory.FruitCount(Mood.CheeriePie));
            Assert.Equal(1, Model.FruitInventory.FruitCount(Mood.FunnySunbeam));
        }

        [Fact]
        public void AFruitThatFillsTheMeterEarnsTheDailyGem()
        {
            RalratecActor ralratec = StartWithSelectedRalratec(fruit: 3);
            Model.HasTreasureHunted = true;
            ralratec.RalratecModel.HitPoints = 0.92f;
            // Feed just after the clock's pass, so the bar settles at full before the next one.
            bool passed = false;
            Action<Mood, int> onPass = (m, a) => passed = true;
            GameContext.Instance.EventBus.OnRalratecMeterChange.Subscribe(onPass);
            for (int i = 0; i < 60 && !passed; i++) TestGame.Frames(1);
            GameContext.Instance.EventBus.OnRalratecMeterChange.Unsubscribe(onPass);
            Fabric.EventManager.Posted.Clear();

            DragFromTray(TrayFruit, Touch(ralratec));
            TestGame.Frames(20);

            Assert.Equal(1f, ralratec.RalratecModel.HitPoints, 3);
            Assert.True(ralratec.Meter.Full);
            Assert.True(ralratec.RalratecModel.DailyReward);
            // The day's reward: a gem, or the treasure hunt when it is among the day's hunters.
            if (ResetController.RalratecSelectedForHunt(Mood.CheeriePie))
            {
                Assert.True(ResetController.RalratecIsReady(Mood.CheeriePie));
                return;
            }
            Assert.Contains(Fabric.EventManager.Posted, e => e.EventName == "Ralratec/GiveGem/CheeriePie");
            TestGame.Seconds(2.5f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<GemToken>());
            Assert.Null(TrayFruit);
        }

        [Fact]
        public void AFullMeterBeforeAnyHuntStartsTheFirstHuntWhoseRalratecHidesWhereItsRunEndsAndIsFoundByATap()
        {
            // The tests' world (its first start's numbers), whose Ralratec, tapped before its first walk, runs out
            // of the locked camera's view before it reaches the first tile of its run.
            MoodGardenModel garden = StartPlaying();
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));
            Model.FruitInventory.Inventory.Add(new FruitModel(Mood.CheeriePie, null));
            TestGame.Seconds(8f);
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.CheeriePie, out RalratecActor ralratec));
            GroundModel start = ralratec.RalratecModel.Ground;
            LookAt(ralratec.transform.parent);
            EventSystem.current.Tap(Touch(ralratec));
            TestGame.Seconds(3f);
            ralratec.RalratecModel.HitPoints = 0.95f;
            DragFromTray(TrayFruit, Touch(ralratec));
            TestGame.Seconds(1f);

            // The guide's two lines, tapped away, start the hunt; the prompt's button shows its panel.
            foreach (string line in new[] { "onboarding_treasure_1", "onboarding_treasure_2" })
            {
                Assert.Equal(line, OnboardingManager.Instance.CurrentText);
                EventSystem.current.Click(OnboardingManager.Instance.transform.Find("LeftTextBox").gameObject);
            }
            Assert.Equal(HeadsUpDisplay.Mode.HideSeek, HeadsUpDisplay.Instance.CurrentMode);
            TestGame.Seconds(2.5f);
            RalratecMenuTests.TapUI(UnityEngine.Object.FindObjectOfType<HideAndSeekHud>().Prompt.transform.Find("FindButton"));
            for (int i = 0; i < 600 && Model.HideSeekRalratecModel == null; i++) TestGame.Frames(1);

            // It hides at the end of its run, on the far side of the world; over there a tap finds it, and the
            // guide's closing lines end the first hunt.
            HideSeekModel hidden = Model.HideSeekRalratecModel;
            Assert.NotNull(hidden);
            Assert.True(Vector3.Angle(start.Normal, ((GroundModel)hidden.Parent).Normal) > 90f);
            // The first hunt offers no way back.
            Assert.False(HeadsUpDisplay.Instance.transform.Find("BackButton(Clone)").gameObject.activeSelf);
            var tile = (HideSeekRalratecTile)hidden.HideSeekTile;
            LookAt(tile.transform);
            EventSystem.current.Tap(RalratecMenuTests.Touch(tile.GetComponent<SphereCollider>()));
            Assert.Equal(HeadsUpDisplay.Mode.Gems, HeadsUpDisplay.Instance.CurrentMode);
            foreach (string line in new[] { "onboarding_treasure_4", "onboarding_treasure_5" })
            {
                Assert.Equal(line, OnboardingManager.Instance.CurrentText);
                EventSystem.current.Click(OnboardingManager.Instance.transform.Find("LeftTextBox").gameObject);
            }
            Assert.True(Model.HasTreasureHunted);
        }

        [Fact]
        public void StrokingTheHeadOfTheSelectedRalratecPetsItUntilTheFingerStops()
        {
            RalratecActor ralratec = StartWithSelectedRalratec(fruit: 0);
            int pets = Model.TotalRalratecPets;
            Vector2 head = Touch(ralratec, y => y > 0.05f);

            EventSystem.current.PointerDown(head);
            for (int i = 1; i <= 75; i++)
            {
                EventSystem.current.PointerMove(head + new Vector2(i % 2 == 0 ? 15f : -15f, 0f));
                TestGame.Frames(1);
            }
            Assert.Equal("PetHead", State(ralratec));
            Assert.Equal(pets + 1, Model.TotalRalratecPets);
            // Pet points over the maximum: 5 or, when it asked to be petted, 15 of 100.
            Assert.True(ralratec.RalratecModel.HitPoints > 0.049f, "hit points " + ralratec.RalratecModel.HitPoints);

            EventSystem.current.PointerUp(head);
            TestGame.Seconds(1f);
            Assert.NotEqual("PetHead", State(ralratec));
        }

        [Fact]
        public void GooGrowsAPlantWhoseFruitThePlayerPicksAndALongNeglectedTreeDropsIt()
        {
            MoodGardenModel garden = StartPlaying();
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));
            TestGame.Seconds(3f);

            // Goo poured on the garden may grow a plant, and heals the tree up to full.
            Model.Goo = 100;
            for (int i = 0; i < 100 && garden.GetNumberOfPlants() == 0; i++)
                if (!GameContext.Instance.InputBus.OnUseGoo.PublishIfValid(garden.Tiles.First(t => t.Child == null)))
                    TimeKeeper.PassTime(TimeSpan.FromHours(3));
            PlantModel plant = garden.Tiles.Select(t => t.Child).OfType<PlantModel>().Single();
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(plant, out PlantTile plantTile));
            while (GameContext.Instance.InputBus.OnUseGoo.PublishIfValid(plant.Parent as GroundModel)) { }
            Assert.Equal(1f, garden.Tree.HitPoints);

            // A happy tree's plant grows fruit as time passes, one roll per fruit tick.
            for (int i = 0; i < 30 && plant.Fruits.Count == 0; i++)
                TimeKeeper.PassTime(TimeSpan.FromMinutes(11));
            Assert.Contains(plant.Fruits, f => GameContext.Instance.ViewMapping.TryGetTileView(f, out FruitTile _));
            int held = Model.FruitInventory.Inventory.Count;
            int onPlant = plant.Fruits.Count;

            LookAt(plantTile.transform);
            EventSystem.current.Tap(TouchPlant(plantTile));
            TestGame.Frames(1);

            Assert.Equal(onPlant - 1, plant.Fruits.Count);
            Assert.Equal(held + 1, Model.FruitInventory.Inventory.Count);
            Assert.Equal(1, Model.TotalFruitPicked);

            // Under a tree at half health it grows fruit again, more slowly: the chance runs from nothing at the sick
            // threshold to full at the happy one.
            for (int i = 0; i < 60 && plant.Fruits.Count < onPlant; i++)
            {
                garden.Tree.HitPoints = 0.5f;
                TimeKeeper.PassTime(TimeSpan.FromMinutes(11));
            }
            Assert.InRange(plant.Fruits.Count, onPlant, 3);

            // Left two days, the tree sickens and the plant drops what still hangs on it.
            FruitModel fruit = plant.Fruits.First();
            TimeKeeper.PassTime(TimeSpan.FromDays(2));
            TestGame.Frames(1);
            Assert.True(garden.Tree.HitPoints < GameContext.Instance.Constants.TreeSickThreshold);
            Assert.Empty(plant.Fruits);
            Assert.False(GameContext.Instance.ViewMapping.TryGetTileView(fruit, out FruitTile _));
        }

        [Fact]
        public void PlayTimeNotYetPassedWhenThePlayerLeavesPassesAtTheNextStart()
        {
            MoodGardenModel garden = StartPlaying();
            garden.Tree.HitPoints = 0.8f;
            // 90 s of play: the clock play was last passed at is put 90 s back, and the next pass
            // hands on the whole minute.
            var lastPass = typeof(TimeKeeper).GetField("_lastPass", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            lastPass.SetValue(null, ((DateTime)lastPass.GetValue(null)).AddSeconds(-90));
            TestGame.Seconds(1.5f);
            Engine.Quit();

            TestGame.Start(TestGame.SaveDir, 30);
            GameConstants constants = GameContext.Instance.Constants;
            Assert.Equal(0.8 * Math.Exp(-constants.TreeHappinessDecay * 1.5 / constants.TreeHappinessTick), Model.GetMoodGarden(Mood.CheeriePie).Tree.HitPoints, 1e-4);
        }

        [Fact]
        public void ATreasureDraggedOntoTheTappedTreeGrowsItOneLevelWithItsGarden()
        {
            MoodGardenModel garden = StartPlaying();
            Model.TreasureInventory.UnplantedTreasures.Add(new TreasureModel { Id = "1100011", Mood = Mood.CheeriePie });
            Model.TreasureInventory.UnplantedTreasures.Add(new TreasureModel { Id = "1100012", Mood = Mood.CheeriePie });
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(garden.Tree, out TreeTile tree));
            LookAt(tree.transform);
            EventSystem.current.Tap(ScreenPoint(tree.FocusTarget.position));
            TestGame.Seconds(3f);
            Assert.Equal(HeadsUpDisplay.Mode.Tree, HeadsUpDisplay.Instance.CurrentMode);

            DragFromTray(ItemsTray.Instance.Treasure, ScreenPoint(tree.FocusTarget.position));

            Assert.Equal(1, garden.Tree.Level);
            Assert.Equal(1, Model.TreasureInventory.CountUnplantedTreasures(Mood.CheeriePie));
            // Level 1 covers the tree's tile and its neighbours, and its Ralratec comes, making the
            // tree half happy: half the garden's foliage grows.
            Assert.Equal(7, garden.Tiles.Count);
            Assert.All(garden.Tiles, t => Assert.Equal(Mood.CheeriePie, t.CreepMood));
            Assert.Equal(0.5f, garden.Tree.HitPoints, 3);
            Assert.InRange(garden.Tiles.Sum(t => t.Foliage.Count), 13, 14);
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.CheeriePie, out RalratecActor _));

            Assert.Equal("GlobalPrompt", DialogManager.Current.Name);

            // Grown again (here by a treasure of no constellation, which needs no prompt).
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));

            // Past level 1 the creep spreads by the level's curve, with its growing effect.
            Assert.Equal(2, garden.Tree.Level);
            Assert.Equal(7 + Mathf.RoundToInt(GameContext.Instance.Constants.CreepPerTreeLevel.Evaluate(2)), garden.Tiles.Count);
            Assert.NotNull(tree.transform.Find("CreepGrowing_FX(Clone)"));
        }

        [Fact]
        public void ATreasureDroppedOnItsGardensGroundGrowsTheTreeAndAnotherMoodsTreeThenOffersItsOwn()
        {
            MoodGardenModel garden = StartPlaying();
            Model.TreasureInventory.UnplantedTreasures.Add(new TreasureModel { Id = "1100011", Mood = Mood.CheeriePie });
            string fury = GameContext.Instance.ViewAssets.MoodTreasures[Mood.FeistyFury][0];
            Model.TreasureInventory.UnplantedTreasures.Add(new TreasureModel { Id = fury, Mood = Mood.FeistyFury });
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));
            TestGame.Seconds(3f);
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(garden.Tree, out TreeTile tree));
            HudTests.LookAndTap(tree, tree.FocusTarget.position);
            Assert.Equal(HeadsUpDisplay.Mode.Tree, HeadsUpDisplay.Instance.CurrentMode);

            // Onto a ground tile of the garden beside the tree: the tree eats it and the icon is at rest at once.
            GroundModel beside = garden.Tiles.First(t => t != garden.Tree.Parent);
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(beside, out GroundTile ground));
            RectTransform icon = (RectTransform)ItemsTray.Instance.Treasure.transform.Find("DragIcon");
            DragFromTray(ItemsTray.Instance.Treasure, ScreenPoint(ground.transform.position));
            Assert.Equal(2, garden.Tree.Level);
            Assert.Equal(Vector2.zero, icon.anchoredPosition);

            // Then the FeistyFury tree is tapped.
            HudTests.TapAwayPromptAndConstellation();
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(Model.GetMoodGarden(Mood.FeistyFury).Tree, out TreeTile other));
            HudTests.LookAndTap(other, other.FocusTarget.position);
            Assert.Same(other, CameraManager.Instance.LockedOnObject);
            Assert.Equal(HeadsUpDisplay.Mode.Tree, HeadsUpDisplay.Instance.CurrentMode);
            Assert.True(ItemsTray.Instance.Treasure.treasure.gameObject.activeSelf);
        }
    }
}
