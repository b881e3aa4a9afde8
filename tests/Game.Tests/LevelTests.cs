/*
 * These tests drive a started game and check the level system, the daily mood tune's loot box and
 * the ultimate plots. They act either by publishing on the input bus, by editing the world model
 * directly or by simulated taps, clicks and drags through the event system, then assert on the
 * world model and the scene. Each test first starts a game, through StartOnboarded or
 * VisitorTests.StartInTheWorld, because every helper reads the model and assets through
 * GameContext.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The moonflower's levels, the mood tune's loot box and the ultimate plots in the started game.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// The model is read from the current GameContext on each access, so after a game is
        /// started it returns that game's world model.
        /// </summary>
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        static void StartOnboarded()
        {
            // The flags are set after the 30 start frames, so each test begins as an onboarded
            // player who holds the third treasure and no bracelet, set on the model rather than
            // played through.
            TestGame.Start(frames: 30);
            Model.HasBeenOnboarded = true;
            Model.HasThirdTreasure = true;
            Model.HasBracelet = false;
        }

        /// <summary>Feeds the mood's tree the n-th treasure of its constellation, as dropping it from the tray does.</summary>
        static void FeedTree(Mood mood, int n)
        {
            // The treasure id is the n-th entry of the mood's list, so n must be within that
            // list's range.
            string treasure = GameContext.Instance.ViewAssets.MoodTreasures[mood][n];
            // The bool result is ignored; if the mood has no garden, garden stays null and the
            // next line throws.
            Model.TryGetMoodGarden(mood, out MoodGardenModel garden);
            // PublishIfValid returns whether the event was accepted, so the assertion fails if the
            // tree refuses this treasure.
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = treasure, Mood = mood }));
            // The one-second wait lets the tree's growth and the experience award play out before
            // the caller asserts.
            TestGame.Seconds(1f);
        }

        static UltimateTile Ultimate(string name)
        {
            // First throws if no tile carries that name, which fails the test.
            return Model._ultimateTiles.First(t => t.UltimateModel.UltimateName == name);
        }

        [Fact]
        public void FeedingTreesGainsExperienceUpToALevelThatUnlocksAFullUltimate()
        {
            StartOnboarded();
            UltimateTile arch = Ultimate("StarArch");
            // Filling the tokens to the required count leaves the level as the only thing the arch
            // waits on.
            arch.UltimateModel.TokensCollected = arch.UltimateInfo.RequiredTokens;
            int exp = GameConstants.Instance.UpgradeTreeEXP;
            int first = GameConstants.Instance.LevelRequirements[0];

            // The first feed gives exp points at level 0; the second makes 2*exp, which must reach
            // the first requirement, so for exp 60 and a first requirement of 100 the level
            // becomes 1 with 20 left over.
            FeedTree(Mood.CheeriePie, 0);
            Assert.Equal(0, Model.ExperienceSystem.Level);
            Assert.Equal(exp, Model.ExperienceSystem.Progess);
            Assert.False(arch.UltimateModel.IsUnlocked);

            FeedTree(Mood.CheeriePie, 1);
            Assert.Equal(1, Model.ExperienceSystem.Level);
            Assert.Equal(2 * exp - first, Model.ExperienceSystem.Progess);
            Assert.True(arch.UltimateModel.IsUnlocked);
            Assert.Equal(0, arch.UltimateModel.TokensRemaining);
        }

        [Fact]
        public void OneLevelIsGainedPerAwardAndTheLastLevelClampsProgress()
        {
            StartOnboarded();
            var levels = new LevelSystem();
            // Requirements of 10 and 20 are used so the arithmetic is easy to trace below.
            levels.Init(Model._ultimateTiles, new List<int> { 10, 20 });

            // 45 passes level 0's 10, which gives level 1 with 35, and no second level is gained
            // in the same award even though 35 exceeds 20.
            levels.AddExperience(45);
            Assert.Equal(1, levels.Level);
            Assert.Equal(35, levels.Progess);
            // Adding 5 would make 40, but level 1 is the last one here, so progress is clamped to
            // its requirement of 20.
            levels.AddExperience(5);
            Assert.Equal(1, levels.Level);
            Assert.Equal(20, levels.Progess);
        }

        [Fact]
        public void TheDailyMoodTuneGivesALootBoxWhoseFruitAndGooReachTheInventories()
        {
            StartOnboarded();
            ((HanazukiDialog)DialogManager.Current.Dialog).NavigateTo("Game");
            TestGame.Seconds(1f);
            // The Little Dreamer is tapped in the sky: its mood panel opens.
            GameContext.Instance.InputBus.OnLittleDreamerTapped.Publish();
            // Five seconds give the mood panel's dialog time to open.
            TestGame.Seconds(5f);
            Assert.Equal("LittleDreamerIntro", DialogManager.Current.Name);

            ConfirmMood(Mood.CheeriePie);
            Assert.Equal(Mood.CheeriePie, Model.SelectedMood);
            // Single fails unless exactly one unopened box exists.
            LootBoxModel box = Assert.Single(Model.UnopenedLootBoxes);
            Assert.Equal(LootBoxType.EGG, box.LootBoxType);
            Assert.NotEmpty(box.Fruits);
            Assert.All(box.Fruits, m => Assert.Equal(Mood.CheeriePie, m));
            // After four seconds the intro dialog has handed back to the Game dialog.
            TestGame.Seconds(4f);
            Assert.Equal("Game", DialogManager.Current.Name);
            Assert.True(ResetController.GetModel()._MoodChangeDailyReward);
            // The mood burst's experience sparkle flies to the level meter and adds its point.
            TestGame.Seconds(2f);
            // Progress is 1 here, the sparkle's single point.
            Assert.Equal(1, Model.ExperienceSystem.Progess);

            // The HUD's loot box button shows the egg; three taps break it open into the inventories.
            int fruit = Model.FruitInventory.Inventory.Count;
            LootBoxButton button = Object.FindObjectOfType<LootBoxButton>();
            Assert.True(button.gameObject.activeInHierarchy);
            // Tap returns the object the pointer went down on, so Same proves that nothing covers
            // the button; the rect's local centre becomes world space, then screen space through
            // UIScreenPoint.
            Assert.Same(button.gameObject, EventSystem.current.Tap(UIScreenPoint(button.transform, button.transform.TransformPoint(((RectTransform)button.transform).rect.center))));
            TestGame.Frames(1);
            // The egg is looked up again on each of the three clicks, with a frame after each for
            // the click to be handled.
            for (int tap = 0; tap < 3; tap++)
            {
                EventSystem.current.Click(Object.FindObjectOfType<LootEgg>().gameObject);
                TestGame.Frames(1);
            }
            Assert.Empty(Model.UnopenedLootBoxes);
            // The fruit inventory grows by exactly the box's fruit count.
            Assert.Equal(fruit + box.Fruits.Count, Model.FruitInventory.Inventory.Count);
            Assert.Null(Object.FindObjectOfType<LootEgg>());
            Assert.False(button.gameObject.activeSelf);
            // A second open of the same box is refused by the bus.
            Assert.False(GameContext.Instance.InputBus.OnOpenLootBox.PublishIfValid(box));
        }

        [Fact]
        public void ATreasureDroppedOnATreeWhileTheMoodBurstsSparkleFliesAddsItsOwnExperienceBesideTheSparklesPoint()
        {
            // A player in the world, with a treasure for CheeriePie's tree, tunes the visitor's mood panel.
            VisitorTests.StartInTheWorld();
            Model.HasThirdTreasure = true;
            // A single unplanted treasure gives the tray something to drag.
            Model.TreasureInventory.UnplantedTreasures.Add(new TreasureModel { Id = GameContext.Instance.ViewAssets.MoodTreasures[Mood.CheeriePie][0], Mood = Mood.CheeriePie });
            VisitorTests.TapTheDueVisitor();
            ConfirmMood(Mood.CheeriePie);
            Assert.Equal("Game", DialogManager.Current.Name);

            // The mood panel let go, a tap zooms to the tree's ground and one more locks on the tree.
            Model.TryGetMoodGarden(Mood.CheeriePie, out MoodGardenModel garden);
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(garden.Tree, out TreeTile tree));
            // The point is recomputed on every call because the camera keeps moving while zooming.
            Vector2 AtTree() { return CareTests.ScreenPoint(tree.FocusTarget.position); }
            EventSystem.current.Click(Object.FindObjectOfType<DismissMoodPanelOnClick>().gameObject);
            Physics.Raycast(Camera.main.ScreenPointToRay(AtTree()), out RaycastHit ground);
            // The wait loops below are capped so that a stuck camera cannot hang the test; the
            // assertion after them catches a failure.
            for (int i = 0; i < 60 && !TestGame.Reaches(AtTree(), ground.transform); i++) TestGame.Frames(1);
            EventSystem.current.Tap(AtTree());
            for (int i = 0; i < 90 && (CameraManager.Instance.CurrentMode != CameraManager.Mode.ZoomedIn || CameraManager.Instance.Transitioning); i++) TestGame.Frames(1);
            EventSystem.current.Tap(AtTree());
            for (int i = 0; i < 90 && HeadsUpDisplay.Instance.CurrentMode != HeadsUpDisplay.Mode.Tree; i++) TestGame.Frames(1);
            Assert.Same(tree, CameraManager.Instance.LockedOnObject);

            // The burst's sparkle flies to the level meter; the treasure is dropped on the tree before it lands.
            for (int i = 0; i < 90 && Object.FindObjectOfType<TinkerbellEffect>() == null; i++) TestGame.Frames(1);
            Assert.NotNull(Object.FindObjectOfType<TinkerbellEffect>());
            var item = (RectTransform)ItemsTray.Instance.Treasure.transform;
            // The drag runs in 10 steps from the middle of the tray's treasure to the tree.
            EventSystem.current.Drag(UIScreenPoint(item, item.TransformPoint(item.rect.center)), AtTree(), 10);
            TestGame.Frames(1);
            Assert.Equal(1, garden.Tree.Level);
            Assert.NotNull(Object.FindObjectOfType<TinkerbellEffect>());
            for (int i = 0; i < 90 && Object.FindObjectOfType<TinkerbellEffect>() != null; i++) TestGame.Frames(1);
            // The total shows the sparkle's 1 point plus UpgradeTreeEXP from the tree, with the
            // level still at 0.
            Assert.Equal(1 + GameConstants.Instance.UpgradeTreeEXP, Model.ExperienceSystem.Progess);
            Assert.Equal(0, Model.ExperienceSystem.Level);
        }

        [Fact]
        public void EpicTokensDroppedOnTheirPlotCountDownAndUnlockTheUltimate()
        {
            StartOnboarded();
            ((HanazukiDialog)DialogManager.Current.Dialog).NavigateTo("Game");
            TestGame.Seconds(1f);
            UltimateTile rock = Ultimate("CircleRock");
            UltimateTile arch = Ultimate("StarArch");
            int required = rock.UltimateInfo.RequiredTokens;
            for (int i = 0; i < required; i++)
                Model.EpicTokenInventory.AddToken("CircleRockToken");
            // One StarArch token is added, so a wrong match would show as a collected arch token.
            Model.EpicTokenInventory.AddToken("StarArchToken");

            SelectableController.Instance.SelectObject(rock);
            TestGame.Seconds(2f);
            // Each drag adds one token and lowers the remainder by one, and the unlock happens
            // only on the final drag.
            for (int i = 1; i <= required; i++)
            {
                DragTokenTo(rock);
                Assert.Equal(i, rock.UltimateModel.TokensCollected);
                Assert.Equal(required - i, rock.UltimateModel.TokensRemaining);
                Assert.Equal(i == required, rock.UltimateModel.IsUnlocked);
            }
            Assert.Equal(0, Model.EpicTokenInventory.TokenInventory["CircleRockToken"]);

            // A token is taken only by its own plot.
            DragTokenTo(arch);
            // The arch keeps zero collected after the drag.
            Assert.Equal(0, arch.UltimateModel.TokensCollected);
        }

        /// <summary>Drags the tray's epic token onto the tile as seen on the screen and lets go.</summary>
        static void DragTokenTo(Tile tile)
        {
            var item = (RectTransform)ItemsTray.Instance.transform.Find("Inner/EpicTokens");
            Vector2 from = UIScreenPoint(item, item.TransformPoint(item.rect.center));
            // The target is half a unit along the tile's up axis from its origin, projected to the
            // screen.
            Vector3 to = Camera.main.WorldToScreenPoint(tile.transform.position + tile.transform.up * 0.5f);
            EventSystem.current.Drag(from, new Vector2(to.x, to.y), 10);
            TestGame.Seconds(0.5f);
        }

        /// <summary>The screen point of a point on a UI element: its screen-space canvas sits on the screen's centre (the engine places it there when a pointer first reaches it).</summary>
        static Vector2 UIScreenPoint(Transform ui, Vector3 world)
        {
            // The canvas root is taken to sit on the screen's centre, so a point at the root's
            // position maps to (960, 540) on a 1920x1080 screen.
            Vector3 p = world - ui.root.position;
            return new Vector2(p.x + Screen.width * 0.5f, p.y + Screen.height * 0.5f);
        }

        /// <summary>Taps the mood's button on the current dialog's wheel, then its confirm button.</summary>
        static void ConfirmMood(Mood mood)
        {
            TestGame.Seconds(2f);
            Transform panel = DialogManager.Current.Dialog.transform.Find("MoodPanel");
            foreach (MoodButtonHandler button in panel.GetComponentsInChildren<MoodButtonHandler>())
            {
                // A button is matched by its image colour; if none matches, nothing is tapped but
                // confirm is still clicked, and if several match, each one is tapped.
                if (button.GetComponent<Image>().color == MoodColors.GetColor(mood))
                {
                    EventSystem.current.Tap(UIScreenPoint(button.transform, button.transform.position));
                }
            }
            TestGame.Seconds(0.5f);
            // The half-second wait above lets the selection settle before confirm is clicked.
            EventSystem.current.Click(panel.GetComponentInChildren<MoodConfirmButton>().gameObject);
            TestGame.Frames(1);
        }
    }
}
