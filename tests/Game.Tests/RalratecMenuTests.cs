using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The selected Ralratec's menu at the right edge of the HUD: dressing it in an unlocked outfit
    /// and the hide and seek hunt it offers once it is ready.
    /// </summary>
    public class RalratecMenuTests
    {
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        /// <summary>Taps the middle of a UI element (a raycast first puts the screen-space canvas in place); returns what the finger went down on.</summary>
        internal static GameObject TapUI(Component ui)
        {
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current), new List<RaycastResult>());
            var rect = (RectTransform)ui.transform;
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return EventSystem.current.Tap(new Vector2(p.x, p.y));
        }

        static NavigationItem MenuItem(HeadsUpDisplay.Mode mode)
        {
            return Object.FindObjectsOfType<NavigationItem>().Single(i => i.TargetMode == mode);
        }

        /// <summary>A screen point near the middle of the collider whose ray meets it first.</summary>
        internal static Vector2 Touch(SphereCollider collider)
        {
            Vector2 middle = CareTests.ScreenPoint(collider.transform.TransformPoint(collider.center));
            for (int dy = -64; dy <= 64; dy += 8)
                for (int dx = -64; dx <= 64; dx += 8)
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(middle + new Vector2(dx, dy)), out RaycastHit hit, 1000f) && hit.collider == collider)
                        return middle + new Vector2(dx, dy);
            throw new System.Exception("no touchable part of " + collider);
        }

        [Fact]
        public void AnUnlockedOutfitPickedFromTheDressingMenuIsWornAndStillWornAfterARestart()
        {
            RalratecActor ralratec = CareTests.StartWithSelectedRalratec(fruit: 0);
            // The CheeriePie constellation was completed; the MixyMarvellous one was not.
            Model.CollectedInventory.Collected.Add("Outfit_CheeriePie");

            NavigationItem dressing = MenuItem(HeadsUpDisplay.Mode.RalratecDressing);
            Assert.Same(dressing.gameObject, TapUI(dressing));
            TestGame.Seconds(1f);
            Assert.Equal(HeadsUpDisplay.Mode.RalratecDressing, HeadsUpDisplay.Instance.CurrentMode);
            OutfitComponentItem[] items = Object.FindObjectsOfType<OutfitComponentItem>();
            OutfitComponentItem locked = items.Single(i => i.OutfitID == "Outfit_MixyMarvellous");
            OutfitComponentItem unlocked = items.Single(i => i.OutfitID == "Outfit_CheeriePie");
            Assert.False(locked.Unlocked);

            Assert.Same(locked.gameObject, TapUI(locked));
            TestGame.Seconds(1f);
            Assert.True(string.IsNullOrEmpty(ralratec.OutfitID));
            Assert.Same(unlocked.gameObject, TapUI(unlocked));
            TestGame.Seconds(1f);
            Assert.Equal("Outfit_CheeriePie", ralratec.OutfitID);
            Assert.True(unlocked.Equppied);
            Assert.Contains(ralratec.GetComponentsInChildren<Transform>(), t => t.name == "Outfit");

            Engine.Quit();
            TestGame.Start(TestGame.SaveDir, 30);
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.CheeriePie, out ralratec));
            Assert.Equal("Outfit_CheeriePie", ralratec.OutfitID);
            Assert.Contains(ralratec.GetComponentsInChildren<Transform>(), t => t.name == "Outfit");
        }

        /// <summary>
        /// A hunt after the first, its Ralratec fed full earlier today as one of the day's hunters: the hunt's menu item
        /// is tapped, then the prompt's button, which shows the hunt's panel while the Ralratec runs off and hides.
        /// </summary>
        static RalratecActor StartALaterHunt()
        {
            RalratecActor ralratec = CareTests.StartWithSelectedRalratec(fruit: 0, () =>
            {
                Model.HasTreasureHunted = true;
                ResetController.RalratecReady(true, Mood.CheeriePie);
            });
            NavigationItem hunt = MenuItem(HeadsUpDisplay.Mode.HideSeek);
            Assert.Same(hunt.gameObject, TapUI(hunt));
            Assert.Equal(HeadsUpDisplay.Mode.HideSeek, HeadsUpDisplay.Instance.CurrentMode);

            HideAndSeekHud hud = Object.FindObjectOfType<HideAndSeekHud>();
            TestGame.Seconds(2.5f);
            Assert.True(hud.Prompt.IsOpen);
            TapUI(hud.Prompt.transform.Find("FindButton"));
            Assert.True(hud.HuntPanel.IsOpen);
            for (int i = 0; i < 1200 && Model.HideSeekRalratecModel == null; i++) TestGame.Frames(1);
            Assert.NotNull(Model.HideSeekRalratecModel);
            return ralratec;
        }

        [Fact]
        public void TheHuntStartedFromTheMenuFindsTheRalratecOnlyOnItsOwnTileAndGivesItsGems()
        {
            StartALaterHunt();
            HideSeekModel hidden = Model.HideSeekRalratecModel;
            var tile = (HideSeekRalratecTile)hidden.HideSeekTile;
            TestGame.Seconds(2f);
            int gems = Model.Gems;

            // A tap on another tile finds nothing.
            GroundTile other = Object.FindObjectsOfType<GroundTile>().First(g => g.Ground.Child == null && g.Ground != hidden.Parent
                && Physics.Raycast(Camera.main.ScreenPointToRay(CareTests.ScreenPoint(g.transform.position)), out RaycastHit hit, 1000f) && hit.transform.GetComponentInParent<GroundTile>() == g);
            EventSystem.current.Tap(CareTests.ScreenPoint(other.transform.position));
            TestGame.Seconds(2f);
            Assert.Equal(HeadsUpDisplay.Mode.HideSeek, HeadsUpDisplay.Instance.CurrentMode);
            Assert.Empty(Object.FindObjectsOfType<GemToken>());

            // Over its tile (as a drag of the world brings the camera), a tap finds it: five gems come up, each taken by a tap.
            CameraManager.Instance.ZoomIn(tile.transform);
            TestGame.Seconds(2.5f);
            EventSystem.current.Tap(Touch(tile.GetComponent<SphereCollider>()));
            Assert.Equal(HeadsUpDisplay.Mode.Gems, HeadsUpDisplay.Instance.CurrentMode);
            TestGame.Seconds(3f);
            GemToken[] shown = Object.FindObjectsOfType<GemToken>();
            Assert.Equal(5, shown.Length);
            foreach (GemToken gem in shown)
            {
                EventSystem.current.Tap(CareTests.ScreenPoint(gem.transform.position));
                TestGame.Frames(1);
            }
            TestGame.Seconds(2f);
            Assert.Equal(gems + 5, Model.Gems);
            Assert.True(tile == null);
        }

        [Fact]
        public void TheBackButtonLeavesALaterHuntAndTheRalratecPlaysOn()
        {
            RalratecActor ralratec = StartALaterHunt();
            var tile = (HideSeekRalratecTile)Model.HideSeekRalratecModel.HideSeekTile;
            TestGame.Seconds(2f);
            GameObject back = HeadsUpDisplay.Instance.transform.Find("BackButton(Clone)").gameObject;
            Assert.Same(back, TapUI(back.transform));
            TestGame.Seconds(3f);

            Assert.Equal(HeadsUpDisplay.Mode.Game, HeadsUpDisplay.Instance.CurrentMode);
            Assert.Null(CameraManager.Instance.LockedOnObject);
            Assert.True(tile == null);
            Assert.False(back.activeSelf);
            // It comes out of hiding where its run ended and, with the world turned there, is tapped again as before.
            CameraManager.Instance.ZoomIn(ralratec.transform.parent);
            TestGame.Seconds(5f);
            EventSystem.current.Tap(CareTests.Touch(ralratec));
            TestGame.Seconds(3f);
            Assert.Same(ralratec, CameraManager.Instance.LockedOnObject);
            Assert.Equal(HeadsUpDisplay.Mode.RalratecFeeding, HeadsUpDisplay.Instance.CurrentMode);
        }
    }
}
