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
            WorldModel model = GameContext.Instance.WorldModel;
            model.HasBeenOnboarded = true;
            model.HasBracelet = false;
            GameContext.Instance.InputBus.OnSelectMood.Publish(Mood.FeistyFury);
            return model;
        }

        static ConstellationView Showing() { return Object.FindObjectOfType<ConstellationView>(); }

        [Fact]
        public void TreasureEatenOpensItsConstellationWithItsPointFilled()
        {
            WorldModel model = StartPlayer();

            GameContext.Instance.EventBus.OnConstellationFromTreasure.Publish("1100002");
            TestGame.Frames(30);
            Assert.Equal("ConstellationPanel", DialogManager.Current.Name);
            Assert.Equal("Outfit_FeistyFury", Showing().Info.id);
            Assert.False(Showing().GetPointAtIndex(1).Unlocked);

            TestGame.Frames(150);   // the shooting star lands after 4 s
            Assert.Null(Engine.LastException);
            Assert.True(Showing().GetPointAtIndex(1).Unlocked);
            Assert.False(Showing().GetPointAtIndex(0).Unlocked);
            Assert.Contains("1100002", model.TreasureInventory.CollectedTreasureIds);
            Assert.DoesNotContain("Outfit_FeistyFury", model.CollectedInventory.Collected);
        }

        [Fact]
        public void EnterTheConstellationsPickAMoodAndCloseBackToTheWorld()
        {
            StartPlayer();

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
            Assert.Null(Object.FindObjectOfType<ConstellationCamera>());   // switched off
        }

        [Fact]
        public void TheLastPointCompletesTheConstellationAndUnlocksItsOutfit()
        {
            WorldModel model = StartPlayer();
            model.TreasureInventory.CollectedTreasureIds.UnionWith(new[] { "1100001", "1100003", "1000001" });

            GameContext.Instance.EventBus.OnConstellationFromTreasure.Publish("1100002");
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

            Assert.Equal(10, assets.ConstellationCount());
            CollectionConstellation sad = Assert.Single(assets.ConstellationsFromMood(Mood.SadScoops));
            Assert.Equal(4, sad.collection.Length);
            Assert.Same(sad, assets.ConstellationFromScanCode("1000003"));
            Assert.Null(assets.ConstellationsFromMood(Mood.Other));
            Assert.Null(assets.ConstellationFromScanCode("nothing"));

            Assert.False(assets.IsLittleDreamerOutfitUnlocked("ld_outfit_starry"));
            GameContext.Instance.WorldModel.CollectedInventory.Collected.Add("ld_outfit_starry");
            Assert.Equal("ld_outfit_starry", Assert.Single(assets.AllUnlockedLittleDreamerOutfits()).id);
        }
    }
}
