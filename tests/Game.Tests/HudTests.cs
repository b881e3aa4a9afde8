/*
 * Drives the HUD as a player would and checks what it shows. Each test starts the game, sets the
 * shared world model from GameContext.Instance directly, then taps or drags at screen points taken
 * from world or UI positions through the event system. It waits set frames or seconds for
 * animations and camera moves to finish. Only then does it check the HUD mode, texts, fill amounts
 * and DialogManager.Current. LookAndTap and TapAwayPromptAndConstellation are internal so other
 * test classes can reuse the same tap-and-wait sequences.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The HUD's pieces as the player meets them: the level meter, the close button of a dialog, the
    /// hint bubbles, the bracelet icon, and the chicken plant's and ultimate plot's panels.
    /// </summary>
    public class HudTests
    {
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        static string Current { get { return DialogManager.Current == null ? null : DialogManager.Current.Name; } }

        static T Hud<T>() where T : Component
        {
            // Inactive children are searched too, so a HUD piece is found even while hidden;
            // Single throws if there is none or more than one.
            return HeadsUpDisplay.Instance.GetComponentsInChildren<T>(true).Single();
        }

        static string Text(Component root, string path)
        {
            // A wrong path makes Find return null, so the test fails with a NullReferenceException
            // rather than an assertion.
            return root.transform.Find(path).GetComponent<Text>().text;
        }

        /// <summary>An onboarded player presses Play; the camera comes down from the sky.</summary>
        static void StartPlaying(int gems = 0)
        {
            CareTests.StartPlaying();
            // Set after the start, so it replaces whatever gem count the start left in the world.
            Model.Gems = gems;
        }

        static Vector2 ScreenPoint(Vector3 world)
        {
            // Shares CareTests' conversion from world positions to screen points, so taps in both
            // test classes land alike.
            return CareTests.ScreenPoint(world);
        }

        /// <summary>The middle of a UI element on the screen (a raycast first puts the screen-space canvas in place).</summary>
        static Vector2 ScreenPoint(RectTransform rect)
        {
            // The raycast results are thrown away; only the raycast's side effect on the canvas is
            // wanted.
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current), new System.Collections.Generic.List<RaycastResult>());
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return new Vector2(p.x, p.y);
        }

        /// <summary>The player turns the world to the tile and taps the point of it where it shows.</summary>
        internal static void LookAndTap(Component tile, Vector3 at)
        {
            // The zoom runs over time, so the 2.5 s wait lets the camera reach its final pose
            // before the world point is turned into a screen point.
            CameraManager.Instance.ZoomIn(tile.transform);
            TestGame.Seconds(2.5f);
            EventSystem.current.Tap(ScreenPoint(at));
            // Gives the tapped tile time to switch the HUD into its mode before the caller checks
            // it.
            TestGame.Seconds(3f);
        }

        /// <summary>The tree's prompt is tapped away; the treasure's constellation comes and is closed.</summary>
        internal static void TapAwayPromptAndConstellation()
        {
            TestGame.Seconds(1f);
            Assert.Equal("GlobalPrompt", Current);
            EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find("PromptContainer/OkButton").gameObject);
            // Waits up to 600 frames; if the panel never comes, the loop ends quietly and
            // FindObjectOfType below fails instead.
            for (int i = 0; i < 600 && Current != "ConstellationPanel"; i++) TestGame.Frames(1);
            // Lets the panel finish its lines before its close button is pressed.
            TestGame.Seconds(5f);
            EventSystem.current.Click(UnityEngine.Object.FindObjectOfType<ConstellationPanel>().CloseButton.gameObject);
            TestGame.Seconds(2f);
        }

        static void Drag(Component from, Vector2 to)
        {
            EventSystem.current.Drag(ScreenPoint((RectTransform)from.transform), to, 10);
            // One frame lets the drop be handled before the caller reads the result.
            TestGame.Frames(1);
        }

        [Fact]
        public void TreasuresDroppedOnATreeFillTheLevelMeterUpToTheLevelGained()
        {
            StartPlaying();
            Model.TryGetMoodGarden(Mood.CheeriePie, out MoodGardenModel garden);
            Assert.True(GameContext.Instance.ViewMapping.TryGetTileView(garden.Tree, out TreeTile tree));
            // Two treasures of the mood, one for each of the two drops below.
            foreach (string id in GameContext.Instance.ViewAssets.MoodTreasures[Mood.CheeriePie].Take(2))
                Model.TreasureInventory.UnplantedTreasures.Add(new TreasureModel { Id = id, Mood = Mood.CheeriePie });
            LevelMeter meter = Hud<LevelMeter>();
            Image filler = meter.transform.Find("Filler").GetComponent<Image>();
            Assert.True(meter.gameObject.activeSelf);
            Assert.Equal("1", Text(meter, "Level"));
            Assert.Equal(0f, filler.fillAmount);
            // After one drop the meter shows the experience of one treasure over the first level's
            // requirement; for example 60 over 100 gives 0.6.
            float first = (float)GameConstants.Instance.UpgradeTreeEXP / GameConstants.Instance.LevelRequirements[0];
            // After two drops the overflow past level 1 is measured against level 2's requirement;
            // for example 2 × 60 − 100 = 20 over 200 gives 0.1. The level text checked below ("1",
            // then "2") confirms one level is crossed.
            float second = (float)(2 * GameConstants.Instance.UpgradeTreeEXP - GameConstants.Instance.LevelRequirements[0]) / GameConstants.Instance.LevelRequirements[1];

            for (int drop = 1; drop <= 2; drop++)
            {
                LookAndTap(tree, tree.FocusTarget.position);
                Assert.Equal(HeadsUpDisplay.Mode.Tree, HeadsUpDisplay.Instance.CurrentMode);
                // Kept so the check below sees the fill rise from this drop alone.
                float before = filler.fillAmount;
                Drag(ItemsTray.Instance.Treasure, ScreenPoint(tree.FocusTarget.position));
                TestGame.Frames(5);
                // The meter starts filling before the tree's prompt covers it.
                Assert.True(meter.gameObject.activeSelf);
                Assert.True(filler.fillAmount > before, "fill " + filler.fillAmount);

                TapAwayPromptAndConstellation();
                Assert.Equal("Game", Current);
                Assert.True(meter.gameObject.activeSelf);
                Assert.Equal(drop == 1 ? "1" : "2", Text(meter, "Level"));
                // Compared to three decimal places, since the fill is a float.
                Assert.Equal(drop == 1 ? first : second, filler.fillAmount, 3);
            }
        }

        [Fact]
        public void TheVideosDialogClosesByTheCloseButtonAndByTheDeviceBack()
        {
            // One frame to start, then the world is marked onboarded before the Splash is used, so
            // the Splash treats the player as onboarded.
            TestGame.Start(frames: 1);
            Model.HasBeenOnboarded = true;
            TestGame.Frames(30);
            HudElement close = HeadsUpDisplay.Instance.GetComponentsInChildren<DialogCloseBackButton>(true).Single().GetComponent<HudElement>();

            for (int way = 0; way < 2; way++)
            {
                EventSystem.current.Click(UnityEngine.Object.FindObjectOfType<SplashDialog>().VideosButton);
                // Waits up to 600 frames for the HUD to reach CloseOnly mode, which the videos
                // dialog uses.
                for (int i = 0; i < 600 && HeadsUpDisplay.Instance.CurrentMode != HeadsUpDisplay.Mode.CloseOnly; i++) TestGame.Frames(1);
                Assert.Equal("YouTube", Current);
                TestGame.Seconds(0.5f);
                Assert.True(close.gameObject.activeSelf);

                // A tap on the button at the top left, or the device's back.
                if (way == 0)
                    Assert.Same(close.gameObject, EventSystem.current.Tap(new Vector2(80f, Screen.height - 80f)));
                else
                    UnityEngine.Input.PressKey(KeyCode.Escape);
                TestGame.Seconds(2f);
                Assert.Equal("Splash", Current);
                Assert.False(close.gameObject.activeSelf);
                // The back key that closed the videos must not also raise the Splash's prompt to
                // quit the game.
                Assert.False(UnityEngine.Object.FindObjectOfType<SplashDialog>().CloseGamePrompt.activeSelf);
            }
        }

        /// <summary>The bubble showing over the anchor, if any.</summary>
        static HintUI HintAt(Transform anchor)
        {
            // Null when no bubble is over the anchor; SingleOrDefault throws if two are.
            return UnityEngine.Object.FindObjectOfType<HintUIView>().GetComponentsInChildren<HintUI>().SingleOrDefault(h => h.Anchor == anchor);
        }

        /// <summary>
        /// The Ralratec's behaviour is read from the active state of its PlayMaker state machine.
        /// </summary>
        static string State(RalratecActor ralratec) { return ralratec.GetComponent<PlayMakerFSM>().ActiveStateName; }

        [Fact]
        public void ATappedRalratecAndTheTappedChickenPlantShowWhatTheyAskFor()
        {
            StartPlaying();
            Model.TryGetMoodGarden(Mood.CheeriePie, out MoodGardenModel garden);
            // Its tree grown (as a treasure grows it), its Ralratec drops in and settles.
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));
            TestGame.Seconds(3f);
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.CheeriePie, out RalratecActor ralratec));
            // Up to 30 × 60 frames each for Walk and then Idle, so the Ralratec has landed and
            // settled before it is tapped.
            for (int i = 0; i < 30 * 60 && State(ralratec) != "Walk"; i++) TestGame.Frames(1);
            for (int i = 0; i < 30 * 60 && State(ralratec) != "Idle"; i++) TestGame.Frames(1);
            CameraManager.Instance.ZoomIn(ralratec.transform.parent);
            TestGame.Seconds(2.5f);
            // No bubble shows before the Ralratec is tapped.
            Assert.Null(HintAt(ralratec.LeftEar));
            // Its saved request: fruit.
            ralratec.RalratecModel.LogicData._currentType = HintUILogic.HintType.FRUIT;

            EventSystem.current.Tap(CareTests.Touch(ralratec));
            TestGame.Seconds(3f);
            Assert.Equal(HeadsUpDisplay.Mode.RalratecFeeding, HeadsUpDisplay.Instance.CurrentMode);
            // Over its ear: the fruit it asks for.
            HintUI hint = HintAt(ralratec.LeftEar);
            Assert.True(hint.gameObject.activeInHierarchy);
            Transform icon = hint.transform.Find("Content/FruitIcon");
            Assert.True(icon.gameObject.activeSelf);
            // The fruit's material name joins the mood and the fruit level.
            Assert.Equal("CheeriePie_Level1", icon.GetComponent<MeshRenderer>().material.name);

            // The dismiss button lets it go, its bubble shrinking away; tapped again, it asks again at full size.
            EventSystem.current.Tap(ScreenPoint((RectTransform)Hud<TreeDismissButton>().transform));
            TestGame.Seconds(3f);
            Assert.False(hint.gameObject.activeInHierarchy);
            EventSystem.current.Tap(CareTests.Touch(ralratec));
            TestGame.Seconds(3f);
            // The second tap locks the camera on the Ralratec again.
            Assert.Same(ralratec, CameraManager.Instance.LockedOnObject);
            Assert.True(hint.gameObject.activeInHierarchy);
            // Full scale shows the shrink from the dismissal was reset when the bubble came back.
            Assert.Equal(Vector3.one, hint.transform.localScale);

            // Let go again; the chicken plant tapped asks for its gem.
            EventSystem.current.Tap(ScreenPoint((RectTransform)Hud<TreeDismissButton>().transform));
            TestGame.Seconds(3f);
            ChickenPlantTile plant = UnityEngine.Object.FindObjectOfType<ChickenPlantTile>();
            // 0.9 units up in the plant's own space puts the tap on the plant's body.
            LookAndTap(plant, plant.transform.TransformPoint(new Vector3(0f, 0.9f, 0f)));
            Assert.Equal(HeadsUpDisplay.Mode.ChickenPlant, HeadsUpDisplay.Instance.CurrentMode);
            // Of all the bubbles, the one whose anchor belongs to this plant.
            HintUI gem = UnityEngine.Object.FindObjectOfType<HintUIView>().GetComponentsInChildren<HintUI>().Single(h => h.Anchor.GetComponentInParent<ChickenPlantTile>() == plant);
            Assert.Equal("Gem", gem.transform.Find("Content/Sprite").GetComponent<Image>().sprite.name);
            Assert.Equal("x1", Text(gem, "Content/Text"));
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void TheBraceletIconShowsTheBraceletConnected()
        {
            string file = Path.Combine(TestGame.NewSaveDir(), "bracelet.txt");
            File.WriteAllLines(file, new[] { "08 00 00 AA" });
            Environment.SetEnvironmentVariable(BluetoothLEHardwareInterface.NotificationsFileVariable, file);
            try
            {
                // A new player presses Play, connects the bracelet with its treasure on and goes on.
                BluetoothLEHardwareInterface.DeInitialize(null);
                TestGame.Start(frames: 30);
                // Set after the start so Play then leads past the onboarding to the bracelet
                // dialog and the game.
                Model.HasBeenOnboarded = true;
                HudBraceletButton icon = Hud<HudBraceletButton>();
                EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find("Buttons/PlayButton").gameObject);
                TestGame.Frames(60);
                Assert.Equal("ConnectBracelet", Current);
                EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find("IntroPanel/ConnectButton").gameObject);
                TestGame.Frames(120);
                EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find("ContinueButton").gameObject);
                TestGame.Seconds(2f);
                Assert.Equal("Game", Current);
                Assert.Equal(Mood.SadScoops, Model.SelectedMood);

                Assert.True(icon.gameObject.activeInHierarchy);
                Assert.True(icon.connectedIcon.activeSelf);
                Color connected = Resources.Load<BraceletStatusIconColors>("UI/Bracelet/BraceletStatusIconColors").blueToothConnected;
                Color shown = icon.GetComponent<Image>().color;
                // Only red, green and blue are compared; the icon's alpha may differ from the
                // asset's.
                Assert.Equal(new Color(connected.r, connected.g, connected.b), new Color(shown.r, shown.g, shown.b));
            }
            finally
            {
                // Cleared in finally so later tests do not connect to a bracelet reading this
                // file.
                Environment.SetEnvironmentVariable(BluetoothLEHardwareInterface.NotificationsFileVariable, null);
            }
        }

        [Fact]
        public void AGemFedToTheChickenPlantGivesATokenThatCountsDownItsUltimatePlotToTheUnlock()
        {
            StartPlaying(gems: 1);
            // First throws if the world has no CircleRock plot.
            UltimateTile rock = Model._ultimateTiles.First(t => t.UltimateModel.UltimateName == "CircleRock");
            int required = rock.UltimateInfo.RequiredTokens;
            // Two tokens short, one of them already held; the egg is to hold this plot's token.
            rock.UltimateModel.TokensCollected = required - 2;
            // One token held beforehand; the egg's token should make two.
            Model.EpicTokenInventory.AddToken("CircleRockToken");
            // Forces the plant's egg to hold this plot's token.
            Model.ChickenPlant.OverrideUltimate = "CircleRock";

            ChickenPlantTile plant = UnityEngine.Object.FindObjectOfType<ChickenPlantTile>();
            LookAndTap(plant, plant.transform.TransformPoint(new Vector3(0f, 0.9f, 0f)));
            Assert.Equal(HeadsUpDisplay.Mode.ChickenPlant, HeadsUpDisplay.Instance.CurrentMode);
            ChickenPlantPanel panel = Hud<ChickenPlantPanel>();
            Assert.True(panel.gameObject.activeInHierarchy);
            // The panel shows two fruit slots.
            Assert.Equal(2, panel.GetComponentsInChildren<FruitUI>().Length);

            // The gem onto the plant: it lays its egg, which breaks into the token, and the camera goes to the plot.
            Drag(UnityEngine.Object.FindObjectOfType<GemUI>(), ScreenPoint(plant.transform.TransformPoint(new Vector3(0f, 0.9f, 0f))));
            TestGame.Seconds(6f);
            // One held plus one from the egg gives 2.
            Assert.Equal(2, Model.EpicTokenInventory.TokenInventory["CircleRockToken"]);
            Assert.Same(rock, CameraManager.Instance.LockedOnObject);

            // The device's back leaves the plant; the player taps the plot: it shows how many tokens it still
            // needs, and each token dropped on it counts down.
            UnityEngine.Input.PressKey(KeyCode.Escape);
            TestGame.Seconds(3f);
            // The back key unlocks the camera from the plant, so the plot can be tapped on its
            // own.
            Assert.Null(CameraManager.Instance.LockedOnObject);
            EventSystem.current.Tap(ScreenPoint(rock.transform.position + rock.transform.up * 0.5f));
            TestGame.Seconds(3f);
            Assert.Equal(HeadsUpDisplay.Mode.UltimatePlot, HeadsUpDisplay.Instance.CurrentMode);
            UltimatePlotBubbleHud bubble = Hud<UltimatePlotBubbleHud>();
            Assert.True(bubble.gameObject.activeInHierarchy);
            // Required minus collected, that is required − (required − 2), gives the "x2" still
            // needed.
            Assert.Equal("x2", Text(bubble.GetComponentInChildren<TokenContent>(), "Count"));
            Assert.False(panel.gameObject.activeSelf);

            Vector2 plot = ScreenPoint(rock.transform.position + rock.transform.up * 0.5f);
            Drag(ItemsTray.Instance.transform.Find("Inner/EpicTokens"), plot);
            TestGame.Seconds(0.5f);
            // One token dropped leaves one needed, so the plot stays locked.
            Assert.Equal("x1", Text(bubble.GetComponentInChildren<TokenContent>(), "Count"));
            Assert.False(rock.UltimateModel.IsUnlocked);

            Drag(ItemsTray.Instance.transform.Find("Inner/EpicTokens"), plot);
            TestGame.Seconds(0.5f);
            Assert.True(rock.UltimateModel.IsUnlocked);
            // Once the plot is unlocked, the bubble no longer shows a token count.
            Assert.Null(bubble.GetComponentInChildren<TokenContent>());
            // No exception was logged anywhere along the feeding and unlock.
            Assert.Null(Engine.LastException);
        }
    }
}
