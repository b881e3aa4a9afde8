/*
 * These tests check what a start builds from its save folder. A first start from a new folder must
 * make a fresh world, spawn one view per ground tile, show the Splash dialog, and write a backup
 * that SaveController can load back. A second start from the same folder must resume an onboarded
 * world, but start fresh with the starting goo when the saved world was not onboarded. The last
 * test follows a returning player from Play through dismissing the mood panel, which brings the
 * camera down from the sky to the zoomed-out world.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartMakesFreshWorldSpawnsItsViewsShowsSplashAndBacksItUp()
        {
            TestGame.Start(frames: 10);
            // The background backup must finish before it is loaded below.
            TestGame.WaitForBackup();

            Assert.Null(Engine.LastException);
            WorldModel model = GameContext.Instance.WorldModel;
            Assert.Equal(162, model.ReferenceMeshVertexCount);
            var trees = model.GroundTiles.Select(g => g.Child).OfType<TreeModel>().ToList();
            // Nine distinct moods across the trees, with nine TreeTile views below, means one tree
            // for each mood.
            Assert.Equal(9, trees.Select(t => t.Mood).Distinct().Count());
            Assert.Equal(9, model.MoodGardens.Count);
            Assert.Equal(9, model.Hemkas.Count);
            Assert.Equal(2, model.GroundTiles.Count(g => g.Child is UltimateModel));
            Assert.Equal(GameConstants.Instance.StartGooInWorld, model.GroundTiles.Count(g => g.Child is GooPuddleModel));
            Assert.NotNull(model.ChickenPlant);

            // Every GroundTile model has exactly one spawned view.
            Assert.Equal(model.GroundTiles.Count, Object.FindObjectsOfType<GroundTile>().Length);
            Assert.Equal(9, Object.FindObjectsOfType<TreeTile>().Length);
            Assert.Equal(2, Object.FindObjectsOfType<UltimateTile>().Length);
            Assert.Single(Object.FindObjectsOfType<ChickenPlantTile>());
            Assert.Equal("Splash", DialogManager.Current.Name);

            // Loads the backup the first start wrote and compares it with the live world.
            Assert.True(SaveController.TryLoadWorld(out WorldModel backup));
            Assert.Equal(model.GroundTiles.Count, backup.GroundTiles.Count);
            // Both sides are sorted, so the check ignores the order in which tiles were saved.
            Assert.Equal(trees.Select(t => t.Mood).OrderBy(m => m), backup.GroundTiles.Select(g => g.Child).OfType<TreeModel>().Select(t => t.Mood).OrderBy(m => m));
        }

        [Fact]
        public void SecondStartResumesAnOnboardedWorldAndStartsFreshOtherwise()
        {
            TestGame.Start();
            WorldModel first = GameContext.Instance.WorldModel;
            // The mood is chosen through the input bus, the way a player's selection arrives.
            GameContext.Instance.InputBus.OnSelectMood.Publish(Mood.CheeriePie);
            first.HasBeenOnboarded = true;
            first.Goo = 17;
            // The tree tiles' ids are kept so that the resumed world's layout can be compared
            // against them.
            int[] treeTiles = first.GroundTiles.Where(g => g.Child is TreeModel).Select(g => g.Id).ToArray();
            TestGame.WaitForBackup();
            Engine.Quit();

            TestGame.Start(TestGame.SaveDir);
            WorldModel resumed = GameContext.Instance.WorldModel;
            Assert.Null(Engine.LastException);
            Assert.True(resumed.HasBeenOnboarded);
            Assert.Equal(17, resumed.Goo);
            Assert.Equal(Mood.CheeriePie, resumed.SelectedMood);
            // The resumed world must have the same tree tile ids in the same order.
            Assert.Equal(treeTiles, resumed.GroundTiles.Where(g => g.Child is TreeModel).Select(g => g.Id).ToArray());
            Assert.Equal(9, Object.FindObjectsOfType<TreeTile>().Length);

            // With the onboarded flag cleared and saved, the next start discards the world: the
            // goo of 17 is replaced by the starting amount.
            resumed.HasBeenOnboarded = false;
            TestGame.WaitForBackup();
            Engine.Quit();

            TestGame.Start(TestGame.SaveDir);
            Assert.Equal(GameConstants.Instance.StartingGooInBucket, GameContext.Instance.WorldModel.Goo);
        }

        [Fact]
        public void ReturningPlayerPressesPlayAndDismissingTheMoodPanelBringsTheCameraDown()
        {
            TestGame.Start(frames: 30);
            WorldModel model = GameContext.Instance.WorldModel;
            model.HasBeenOnboarded = true;
            model.HasBracelet = false;
            model.SelectedMood = Mood.CheeriePie;
            // The Play button is found by its persistent OnPlayClick listener.
            GameObject play = DialogManager.Current.Dialog.GetComponentsInChildren<UnityEngine.UI.Button>()
                .First(b => b.onClick.m_PersistentCalls.Exists(c => c.method == "OnPlayClick")).gameObject;
            UnityEngine.EventSystems.EventSystem.current.Click(play);
            TestGame.Frames(60);
            Assert.Equal("Game", DialogManager.Current.Name);
            // Play opens the Game dialog with the camera still in the sky.
            Assert.True(CameraManager.Instance.IsInSky);

            GameObject dismiss = DialogManager.Current.Dialog.GetComponentInChildren<DismissMoodPanelOnClick>().gameObject;
            UnityEngine.EventSystems.EventSystem.current.Click(dismiss);
            // Ninety frames give the camera's transition down time to finish.
            TestGame.Frames(90);

            Assert.Null(Engine.LastException);
            Assert.False(dismiss.activeInHierarchy);
            Assert.False(CameraManager.Instance.IsInSky);
            Assert.False(CameraManager.Instance.Transitioning);
            Assert.Equal(CameraManager.Mode.ZoomedOut, CameraManager.Instance.CurrentMode);
            Assert.Equal(HeadsUpDisplay.Mode.Game, HeadsUpDisplay.Instance.CurrentMode);
        }
    }
}
