using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The dialogs as the player meets them: Splash, the onboarding of a fresh world and the tray's
    /// drag and drop, each step reached by a tap on what the step shows.
    /// </summary>
    public class DialogTests
    {
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        static string Current { get { return DialogManager.Current == null ? null : DialogManager.Current.Name; } }

        [Fact]
        public void PlayLeadsAFreshWorldThroughTheOnboardingToTheGame()
        {
            TreeTile tree = StartAndReachTreasureStep();

            DragTreasureTo(WorldPoint(tree.FocusTarget.position));
            Assert.True(((TreeModel)tree.TileModel).Level > 0);
            Assert.Equal(0, Model.TreasureInventory.CountUnplantedTreasures(tree.Mood));

            // The tree eats the treasure, the constellation panel tells its lines, the send-off its own.
            TapThroughText(5f);
            Assert.Equal("ConstellationPanel", Current);
            TapThroughText(3f);
            Assert.Equal("OnboardingSendOff", Current);
            TapThroughText(3f);

            Assert.Equal("Game", Current);
            Assert.True(Model.HasBeenOnboarded);

            // The camera is let go: the HUD is in Game mode with its menu, and a drag turns the camera.
            TestGame.Seconds(3f);
            Assert.Equal(HeadsUpDisplay.Mode.Game, HeadsUpDisplay.Instance.CurrentMode);
            Assert.True(UnityEngine.Object.FindObjectOfType<MenuButton>().gameObject.activeInHierarchy);
            Quaternion before = Camera.main.transform.rotation;
            EventSystem.current.Drag(new Vector2(300f, 1000f), new Vector2(800f, 1000f), 10);
            TestGame.Seconds(1f);
            Assert.True(Quaternion.Angle(before, Camera.main.transform.rotation) > 5f);
        }

        [Fact]
        public void ARefusedTrayDropReturnsTheTreasureToTheTray()
        {
            TreeTile tree = StartAndReachTreasureStep();
            RectTransform icon = (RectTransform)ItemsTray.Instance.Treasure.transform.Find("DragIcon");

            // Onto the empty sky in a corner of the screen: nothing takes it.
            DragTreasureTo(new Vector2(20f, Screen.height - 20f));
            TestGame.Seconds(1f);
            Assert.Equal(Vector2.zero, icon.anchoredPosition);
            Assert.Equal(1, Model.TreasureInventory.CountUnplantedTreasures(tree.Mood));
            Assert.Equal(0, ((TreeModel)tree.TileModel).Level);
            Assert.Equal("OnboardingTreasure", Current);
        }

        [Fact]
        public void NavigatingToTheDialogUnderneathGoesBackAndOtherwiseReplaces()
        {
            TestGame.Start(frames: 30);
            // As a world that has answered the bracelet question and been onboarded.
            Model.HasBracelet = false;
            Model.HasBeenOnboarded = true;
            var splash = (HanazukiDialog)DialogManager.Current.Dialog;

            splash.NavigateTo("Settings");
            TestGame.Seconds(1f);
            var settings = (HanazukiDialog)DialogManager.Current.Dialog;
            Assert.Equal("Settings", Current);
            Assert.Equal("Splash", DialogManager.Previous.Name);
            // A change while a transition runs is refused.
            settings.NavigateTo("Game");
            Assert.Throws<Exception>(() => DialogManager.PushDialog("Settings"));
            TestGame.Seconds(1f);

            // Game took Settings' place over Splash; naming Splash from Game goes back to it.
            Assert.Equal("Game", Current);
            Assert.Equal("Splash", DialogManager.Previous.Name);
            Assert.True(settings == null);
            ((HanazukiDialog)DialogManager.Current.Dialog).NavigateTo("Splash");
            TestGame.Seconds(1f);
            Assert.Equal("Splash", Current);
            Assert.Null(DialogManager.Previous);
            Assert.True(splash != null && splash.gameObject.activeSelf);
        }

        /// <summary>
        /// Starts a fresh world and plays the onboarding up to the treasure step: play, skip the
        /// bracelet, hear the Little Dreamer, pick a mood, take the treasure. Returns the tree of the
        /// chosen mood, the one the camera is locked on.
        /// </summary>
        static TreeTile StartAndReachTreasureStep()
        {
            TestGame.Start(frames: 30);
            Assert.Equal("Splash", Current);

            Press("OnPlayClick");
            TestGame.Seconds(1f);
            Assert.Equal("ConnectBracelet", Current);
            Press("OnSkipClick");
            TestGame.Seconds(1f);
            Press("OnSkipConfirm");
            TestGame.Seconds(1f);
            Assert.Equal("OnboardingIntro", Current);
            Assert.False(Model.HasBracelet.Value);

            TapThroughText(2f);
            Transform panel = DialogManager.Current.Dialog.transform.Find("MoodPanel");
            Assert.True(panel.gameObject.activeInHierarchy);
            Transform wheel = panel.Find("MoodWheel");
            for (int i = 0; i < wheel.childCount; i++)
            {
                Transform button = wheel.GetChild(i);
                if (button.GetComponent<MoodButtonHandler>() != null && button.GetComponent<Image>().color == MoodColors.GetColor(Mood.CheeriePie))
                {
                    EventSystem.current.Tap(new Vector2(button.position.x, button.position.y));
                }
            }
            TestGame.Seconds(0.5f);
            EventSystem.current.Click(panel.GetComponentInChildren<MoodConfirmButton>().gameObject);
            TestGame.Seconds(1f);
            Assert.Equal(Mood.CheeriePie, Model.SelectedMood);
            Assert.Equal("TreasureRecieved", Current);

            Press("OnTreasureClicked");
            TestGame.Seconds(3f);
            // The Little Dreamer's delivery animation lets the treasure fall at its event.
            TestGame.Seconds(0.5f);
            TestGame.Seconds(1f);
            Assert.Equal("OnboardingTreasure", Current);
            TapThroughText(3f);

            var tree = (TreeTile)CameraManager.Instance.LockedOnObject;
            Assert.Equal(Mood.CheeriePie, tree.Mood);
            Assert.True(ItemsTray.Instance.Treasure.gameObject.activeInHierarchy);
            Assert.Equal(1, Model.TreasureInventory.CountUnplantedTreasures(Mood.CheeriePie));
            return tree;
        }

        /// <summary>Clicks the active button of the current dialog wired to the handler.</summary>
        static void Press(string handler)
        {
            foreach (Button button in DialogManager.Current.Dialog.GetComponentsInChildren<Button>())
            {
                if (button.onClick.m_PersistentCalls.Exists(c => c.method == handler))
                {
                    EventSystem.current.Click(button.gameObject);
                    return;
                }
            }
            throw new Exception(Current + " shows no button for " + handler);
        }

        /// <summary>Waits for a line, then taps each onboarding line away until none comes within the wait or another dialog shows.</summary>
        static void TapThroughText(float wait)
        {
            Transform boxes = OnboardingManager.Instance.transform;
            string dialog = Current;
            for (int lines = 0; lines < 20; lines++)
            {
                for (float t = 0f; t < wait && OnboardingManager.Instance.CurrentText == null; t += 0.1f) TestGame.Seconds(0.1f);
                if (OnboardingManager.Instance.CurrentText == null || Current != dialog) return;
                GameObject box = boxes.Find("LeftTextBox").gameObject;
                if (!box.activeSelf) box = boxes.Find("CenterTextBox").gameObject;
                EventSystem.current.Click(box);
                TestGame.Seconds(0.1f);
            }
        }

        static Vector2 WorldPoint(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            return new Vector2(screen.x, screen.y);
        }

        /// <summary>Presses the tray's treasure, drags it to the point and lets go.</summary>
        static void DragTreasureTo(Vector2 to)
        {
            var item = (RectTransform)ItemsTray.Instance.Treasure.transform;
            Vector3 from = item.TransformPoint(item.rect.center);
            EventSystem.current.Drag(new Vector2(from.x, from.y), to, 10);
            TestGame.Seconds(0.1f);
        }
    }
}
