/*
 * Drives the constellation screens in a running game. Each test starts from StartPlayer, then
 * reaches the panel in one of two ways: by publishing event-bus messages, or by tapping through
 * the title and the menu. ScreenPoint turns a UI transform into the screen position that a tap
 * needs. TestGame.Frames and TestGame.Seconds advance the game between actions, so that dialog
 * transitions and animations have finished before DialogManager.Current or the views are read.
 * After animated steps, the tests assert that Engine.LastException is null, which catches errors
 * thrown inside frames that no assertion would otherwise see.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The constellations: a treasure a tree ate opens its constellation and fills its point; the
    /// player goes from the world to the constellations and back; a full constellation unlocks its
    /// outfit. Data: Resources/Collections/Constellations/<Mood>/ (one constellation a mood).
    /// </summary>
    public class ConstellationTests
    {
        /// <summary>The game started and past its splash, for a player who was onboarded, chose a
        /// mood and answered the bracelet prompt.</summary>
        static WorldModel StartPlayer()
        {
            TestGame.Start(frames: 60);
            // The model is read from the context only after Start, so the flags below are set on
            // the model the running game uses.
            WorldModel model = GameContext.Instance.WorldModel;
            model.HasBeenOnboarded = true;
            model.HasBracelet = false;
            // The mood is chosen by publishing on the input bus rather than by setting a field, so
            // its subscribers react as they would to a real choice.
            GameContext.Instance.InputBus.OnSelectMood.Publish(Mood.FeistyFury);
            return model;
        }

        /// <summary>
        /// FindObjectOfType returns null when no ConstellationView exists, and several tests rely
        /// on that null to show that the panel has closed.
        /// </summary>
        static ConstellationView Showing() { return Object.FindObjectOfType<ConstellationView>(); }

        /// <summary>The middle of a UI element on the screen (a raycast first puts the screen-space canvas in place).</summary>
        static Vector2 ScreenPoint(Transform ui)
        {
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current), new System.Collections.Generic.List<RaycastResult>());
            // The cast throws for a plain Transform, so only UI elements can be passed in.
            var rect = (RectTransform)ui;
            // rect.center is in the element's local space; TransformPoint moves it into world
            // space, which on the screen-space canvas is screen pixels, and z is then dropped.
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Play on the title, then the menu's constellations button; the meters have dropped in.</summary>
        static ConstellationPanel OpenFromTheMenu()
        {
            EventSystem.current.Tap(ScreenPoint(DialogManager.Current.Dialog.transform.Find("Buttons/PlayButton")));
            TestGame.Seconds(2f);
            Assert.Equal("Game", DialogManager.Current.Name);
            // The menu button is found by its component, and the constellations button is then
            // looked up under its callout, which the first tap opens.
            Transform menu = Object.FindObjectOfType<MenuButton>().transform;
            EventSystem.current.Tap(ScreenPoint(menu));
            TestGame.Seconds(1f);
            EventSystem.current.Tap(ScreenPoint(menu.Find("Callout/ConstellationsButton")));
            // The long wait lets the meters finish dropping in, because ScreenPoint reads their
            // current position and a tap made mid-animation could miss.
            TestGame.Seconds(5f);
            Assert.Equal("ConstellationPanel", DialogManager.Current.Name);
            return Object.FindObjectOfType<ConstellationPanel>();
        }

        static TreasureMeterController Meter(Mood mood)
        {
            // Array.Find returns the first meter with that mood, or null if there is none, and the
            // caller's .transform then throws.
            return System.Array.Find(Object.FindObjectsOfType<TreasureMeterController>(), m => m.Mood == mood);
        }

        [Fact]
        public void TreasureEatenOpensItsConstellationWithItsPointFilled()
        {
            WorldModel model = StartPlayer();

            // The treasure is published straight on the event bus, as when a tree eats it. After
            // 30 frames the panel is open, but the treasure's point is still locked, because
            // filling waits for the shooting star.
            GameContext.Instance.EventBus.OnConstellationFromTreasure.Publish("1100002");
            TestGame.Frames(30);
            Assert.Equal("ConstellationPanel", DialogManager.Current.Name);
            Assert.Equal("Outfit_FeistyFury", Showing().Info.id);
            Assert.False(Showing().GetPointAtIndex(1).Unlocked);

            TestGame.Frames(150);   // the shooting star lands after 4 s
            Assert.Null(Engine.LastException);
            Assert.True(Showing().GetPointAtIndex(1).Unlocked);
            // Only the eaten treasure's point is filled; index 0 stays locked.
            Assert.False(Showing().GetPointAtIndex(0).Unlocked);
            Assert.Contains("1100002", model.TreasureInventory.CollectedTreasureIds);
            // The treasure is recorded as collected, but the outfit is not, because the
            // constellation is not yet full.
            Assert.DoesNotContain("Outfit_FeistyFury", model.CollectedInventory.Collected);
        }

        [Fact]
        public void EnterTheConstellationsPickAMoodAndCloseBackToTheWorld()
        {
            StartPlayer();

            // Entering with no treasure opens the map view instead of a single constellation, and
            // tapping a meter replaces it.
            GameContext.Instance.EventBus.OnConstellationsEnter.Publish();
            TestGame.Frames(30);
            Assert.Equal("ConstellationPanel", DialogManager.Current.Name);
            Assert.NotNull(Object.FindObjectOfType<ConstellationMapView>());

            TreasureMeterController sadMeter = System.Array.Find(
                Object.FindObjectsOfType<TreasureMeterController>(), m => m.Mood == Mood.SadScoops);
            EventSystem.current.Click(sadMeter.gameObject);
            TestGame.Frames(5);
            Assert.Null(Object.FindObjectOfType<ConstellationMapView>());
            Assert.Equal(Mood.SadScoops, Showing().Mood);

            EventSystem.current.Click(Object.FindObjectOfType<ConstellationPanel>().CloseButton.gameObject);
            TestGame.Frames(30);
            Assert.Null(Engine.LastException);
            Assert.Equal("Game", DialogManager.Current.Name);
            Assert.Null(Showing());
            // FindObjectOfType skips inactive objects, so null here means the camera's object is
            // inactive or gone.
            Assert.Null(Object.FindObjectOfType<ConstellationCamera>());   // switched off
        }

        [Fact]
        public void EachMoodsMeterOpensItsOwnConstellation()
        {
            StartPlayer();
            OpenFromTheMenu();

            // Each tap is made from the previous mood's constellation, so this checks switching
            // directly between moods for every colour pair.
            foreach (MoodColorPair pair in MoodColors.MoodColorPairs)
            {
                EventSystem.current.Tap(ScreenPoint(Meter(pair.mood).transform));
                TestGame.Frames(5);
                Assert.Equal(pair.mood, Showing().Mood);
            }
        }

        [Fact]
        public void TheCollectionsMeterShowsTheScannedPlushAndCollectible()
        {
            WorldModel model = StartPlayer();
            // As scanning the plush and the collectible left them.
            model.CollectedInventory.ScannedCollected.UnionWith(new[] { "2000001", "4000001" });
            ConstellationPanel panel = OpenFromTheMenu();

            // The Other mood's meter is the collections meter.
            EventSystem.current.Tap(ScreenPoint(Meter(Mood.Other).transform));
            TestGame.Seconds(1f);
            ConstellationCollectible[] items = panel.CollectiblesPanel.CollectiblesContainer.GetComponentsInChildren<ConstellationCollectible>();
            // Items come in container order: the plushies first, then the collectibles. The true
            // badges fall on the two scanned codes.
            Assert.Equal(new[] { "GlimmerGlamPlush", "RalratecPlush", "MoonRock", "StarCharm" }, System.Array.ConvertAll(items, i => i.DescriptionText.text));
            Assert.Equal(new[] { true, false, true, false }, System.Array.ConvertAll(items, i => i.CollectedBadge.activeSelf));

            // The collectibles tab scrolls past the plushies; a mood's meter puts the panel away.
            EventSystem.current.Tap(ScreenPoint(panel.CollectiblesPanel.UI.CollectiblesButton.transform));
            TestGame.Seconds(1f);
            Assert.True(panel.CollectiblesPanel.UI.CollectiblesButton.Selected);
            // A negative anchored x means the container has slid left, past the plushies.
            Assert.True(panel.CollectiblesPanel.CollectiblesContainer.anchoredPosition.x < 0f);
            EventSystem.current.Tap(ScreenPoint(Meter(Mood.SadScoops).transform));
            TestGame.Seconds(1f);
            Assert.Equal(Mood.SadScoops, Showing().Mood);
            // The precision of 1 compares the value to one decimal place, so the container must be
            // back at roughly 0.
            Assert.Equal(0f, panel.CollectiblesPanel.CollectiblesContainer.anchoredPosition.x, 1);
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void TheLastPointCompletesTheConstellationAndUnlocksItsOutfit()
        {
            WorldModel model = StartPlayer();
            // With the other points already collected, the published treasure is the one still
            // missing, so its landing completes the constellation.
            model.TreasureInventory.CollectedTreasureIds.UnionWith(new[] { "1100001", "1100003", "1000001" });

            GameContext.Instance.EventBus.OnConstellationFromTreasure.Publish("1100002");
            // The wait is longer than the 180 frames of the first test, so that it also covers
            // completion and the panel closing back to the world.
            TestGame.Frames(250);

            Assert.Null(Engine.LastException);
            Assert.Contains("Outfit_FeistyFury", model.CollectedInventory.Collected);
            Assert.Equal(Mood.FeistyFury, GameContext.Instance.ViewAssets.Collectibles.GetMoodFromId("Outfit_FeistyFury"));
            Assert.Equal("Game", DialogManager.Current.Name);
            Assert.Null(Showing());
        }

        [Fact]
        public void EachMoodLoadsTheConstellationsOfItsFolderAndOutfitsUnlockWhenCollected()
        {
            StartPlayer();
            ViewAssets assets = GameContext.Instance.ViewAssets;

            // Ten constellations are loaded across all the moods.
            Assert.Equal(10, assets.ConstellationCount());
            CollectionConstellation sad = Assert.Single(assets.ConstellationsFromMood(Mood.SadScoops));
            Assert.Equal(4, sad.collection.Length);
            Assert.Same(sad, assets.ConstellationFromScanCode("1000003"));
            // A mood with no folder gives null rather than an empty list.
            Assert.Null(assets.ConstellationsFromMood(Mood.Other));
            Assert.Null(assets.ConstellationFromScanCode("nothing"));

            Assert.False(assets.IsLittleDreamerOutfitUnlocked("ld_outfit_starry"));
            GameContext.Instance.WorldModel.CollectedInventory.Collected.Add("ld_outfit_starry");
            // The unlocked list reads CollectedInventory.Collected when it is called, so adding
            // the id is enough to unlock the outfit.
            Assert.Contains(assets.AllUnlockedLittleDreamerOutfits(), o => o.id == "ld_outfit_starry");
        }
    }
}
