using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The camera scanner and the mood bracelet, on their stand-ins: codes put before the
    /// zapcodescan camera while the scan dialog is open, and the bracelet's four-byte
    /// notifications.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>The zapcodescan stand-in's setting: the file of codes before the camera.</summary>
        [DllImport("zapcodescan")]
        static extern void zs_setCameraFile(string path);

        static void PutBeforeCamera(params string[] codes)
        {
            string file = Path.Combine(TestGame.SaveDir, "camera.txt");
            File.WriteAllLines(file, codes);
            zs_setCameraFile(file);
        }

        /// <summary>Nothing is left before the camera for the tests that follow.</summary>
        public void Dispose()
        {
            zs_setCameraFile(null);
        }

        /// <summary>Starts the game and opens the scan dialog, as the constellation panel's scan button does.</summary>
        static WorldModel StartScanning(params string[] codes)
        {
            TestGame.Start(frames: 30);
            PutBeforeCamera(codes);
            DialogManager.PushDialog("ScanZapCode");
            return GameContext.Instance.WorldModel;
        }

        [Fact]
        public void ACodeBeforeTheCameraWhileScanningGivesItsTreasure()
        {
            WorldModel world = StartScanning("1000003");
            TestGame.Frames(150);

            Assert.Contains("1000003", world.TreasureInventory.ScannedTreasureIds);
            Assert.Contains(world.TreasureInventory.UnplantedTreasures, t => t.Id == "1000003" && t.Mood == Mood.SadScoops);
            Assert.Equal(GameContext.ScanReward.TREASURE, GameContext.Instance.ScanType);
            Assert.Equal("TreasureRecieved", DialogManager.Current.Name);
            // The dialog shows the treasure scanned.
            Transform shown = DialogManager.Current.Dialog.transform.Find("TreasureSprite/Icon/Image");
            Assert.True(shown.gameObject.activeInHierarchy);
            Assert.Same(GameContext.Instance.ViewAssets.TreasureSprites["1000003"], shown.GetComponent<UnityEngine.UI.Image>().sprite);
        }

        [Fact]
        public void ATapWhileTheTreasureShowsInIsLoggedAndPlayGoesOn()
        {
            StartScanning("1000003");
            for (int i = 0; i < 300 && DialogManager.Current.Name != "TreasureRecieved"; i++) TestGame.Frames(1);
            Assert.True(DialogManager.Transitioning);

            Vector2 middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
            EventSystem.current.Tap(middle);
            Assert.Contains("while transitioning", Engine.LastException.Message);
            Assert.Equal("TreasureRecieved", DialogManager.Current.Name);

            TestGame.Seconds(1f);
            EventSystem.current.Tap(middle);
            TestGame.Seconds(1f);
            Assert.Equal("OnboardingTreasure", DialogManager.Current.Name);
        }

        [Fact]
        public void ACodeIsRewardedOnlyOnceItHasBeenSteadyForTheThreshold()
        {
            // The scan controller's threshold is 2 s; the dialog asks for the camera 0.6 s after it opens.
            WorldModel world = StartScanning("4000001");
            TestGame.Frames(60);
            Assert.DoesNotContain("4000001", world.CollectedInventory.ScannedCollected);

            TestGame.Frames(30);
            Assert.Contains("4000001", world.CollectedInventory.ScannedCollected);
            Assert.Contains("MoonRock", world.CollectedInventory.Collected);
        }

        [Fact]
        public void ACodeThatLeavesTheCameraStartsItsTimingAgain()
        {
            WorldModel world = StartScanning("2000001");
            TestGame.Frames(60);
            PutBeforeCamera();
            TestGame.Frames(15);
            PutBeforeCamera("2000001");
            TestGame.Frames(45);
            Assert.DoesNotContain("2000001", world.CollectedInventory.ScannedCollected);

            TestGame.Frames(45);
            Assert.Contains("GlimmerGlamPlush", world.CollectedInventory.Collected);
        }

        [Fact]
        public void AnUnknownCodeShowsTheScanErrorAndAKnownCodeIsThenRewarded()
        {
            WorldModel world = StartScanning("999");
            int unplanted = world.TreasureInventory.UnplantedTreasures.Count;
            TestGame.Frames(150);

            Assert.Null(Engine.LastException);
            Assert.Null(GameContext.Instance.LastScan);
            Assert.Empty(world.TreasureInventory.ScannedTreasureIds);
            Assert.Empty(world.CollectedInventory.ScannedCollected);
            Assert.Equal(unplanted, world.TreasureInventory.UnplantedTreasures.Count);
            Assert.Equal("ScanZapCode", DialogManager.Current.Name);
            PromptDialog error = DialogManager.Current.Dialog.GetComponentInChildren<PromptDialog>();
            Assert.Equal("Scanning Error", error.MessageText.text);

            // The player holds a known code up instead and dismisses the error.
            PutBeforeCamera("1000003");
            EventSystem.current.Tap(ScreenPoint(error.transform.Find("PromptContainer/OkButton")));
            TestGame.Frames(150);

            Assert.Contains("1000003", world.TreasureInventory.ScannedTreasureIds);
            Assert.Equal("TreasureRecieved", DialogManager.Current.Name);
            // The scanner is left: its loop sound, started again at the error's dismiss, is not left playing.
            TestGame.Seconds(1f);
            Assert.DoesNotContain(SFXManager.Instance.GetComponentsInChildren<AudioSource>(true), a => a.name.StartsWith("ScanLoop(") && a.isPlaying);
        }

        [Fact]
        public void ACodeAlreadyScannedIsNotRewardedAgain()
        {
            WorldModel world = StartScanning("3000001");
            world.CollectedInventory.ScannedCollected.Add("3000001");
            TestGame.Frames(150);

            Assert.Equal(GameContext.ScanReward.ERROR, GameContext.Instance.ScanType);
            Assert.DoesNotContain("ld_outfit_starry", world.CollectedInventory.Collected);
        }

        [Fact]
        public void AVisitorOutfitScannedFromTheMenuIsWornWhenTheVisitorNextShows()
        {
            VisitorTests.StartInGame();
            WorldModel world = GameContext.Instance.WorldModel;
            world.HasThirdTreasure = true;
            PutBeforeCamera("3000001");

            // Menu, constellations, scan: the camera sees the visitor-outfit code.
            Transform menu = UnityEngine.Object.FindObjectOfType<MenuButton>().transform;
            EventSystem.current.Click(menu.gameObject);
            TestGame.Seconds(1f);
            EventSystem.current.Click(menu.Find("Callout/ConstellationsButton").gameObject);
            TestGame.Seconds(2f);
            Tap("ScanButton");
            TestGame.Frames(150);
            Assert.Contains("ld_outfit_starry", world.CollectedInventory.Collected);
            Transform head = LittleDreamerView.Instance.LittleDreamerInstance.transform.Find("Head");
            Assert.DoesNotContain(head.GetComponentsInChildren<Transform>(), t => t.name == "ld_outfit_starry_head(Clone)");
            // The outfit shown spinning is tapped away.
            Assert.Equal("TreasureRecieved", DialogManager.Current.Name);
            Tap("Background");
            TestGame.Seconds(2f);

            // The visitor's timer runs out: it flies in wearing the scanned outfit.
            world.LittleDreamerWait = 10f;
            world.LastLittleDreamerAppearance = DateTime.UtcNow.AddMinutes(-11);
            TestGame.Seconds(1f);
            Assert.True(LittleDreamerView.Instance.Showing);
            Assert.Equal("ld_outfit_starry_head(Clone)", Assert.Single(head.GetComponentsInChildren<Transform>(), t => t.parent == head).name);
        }

        /// <summary>The middle of a UI element on the screen (a raycast first puts the screen-space canvas in place).</summary>
        static Vector2 ScreenPoint(Transform ui)
        {
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current), new System.Collections.Generic.List<RaycastResult>());
            var rect = (RectTransform)ui;
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return new Vector2(p.x, p.y);
        }

        static void Tap(string path)
        {
            EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find(path).gameObject);
        }

        /// <summary>
        /// Starts the game and connects the bracelet as a new player does: Play on the title
        /// leads to the bracelet dialog (no answer yet), where Connect finds and joins it.
        /// </summary>
        static void ConnectBracelet()
        {
            BluetoothLEHardwareInterface.DeInitialize(null);
            TestGame.Start(frames: 30);
            Tap("Buttons/PlayButton");
            TestGame.Frames(60);
            Assert.Equal("ConnectBracelet", DialogManager.Current.Name);
            Tap("IntroPanel/ConnectButton");
            TestGame.Frames(120);
            Assert.Equal(BraceletManager.State.Connected, BraceletManager.Instance.CurrentState);
        }

        [Fact]
        public void ATreasureAttachedToTheBraceletSelectsItsMood()
        {
            ConnectBracelet();
            Mood? selected = null;
            GameContext.Instance.EventBus.OnMoodSelected.Subscribe(m => selected = m);

            // Colour 8 (blue) on the first reader.
            Assert.True(BluetoothLEHardwareInterface.SimulateNotification(new byte[] { 8, 0, 0, 0xAA }));
            TestGame.Frames(2);

            Assert.Equal(Mood.SadScoops, selected);
            Assert.Equal(Mood.SadScoops, GameContext.Instance.WorldModel.SelectedMood);
            Assert.Equal(Mood.SadScoops, BraceletManager.Instance.Treasure1.Mood);
        }

        [Fact]
        public void TheWhiteColourAndThenAnotherLeaveTheCreepWithoutError()
        {
            ConnectBracelet();
            WorldModel world = GameContext.Instance.WorldModel;
            // A grown tree has creep to super-charge.
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(world.GetMoodGarden(Mood.SadScoops).Tree, new TreasureModel { Id = "sadscoops-treasure", Mood = Mood.SadScoops }));
            TestGame.Frames(2);

            // White (13) has no garden of its own; blue (8) follows it on the same reader.
            BluetoothLEHardwareInterface.SimulateNotification(new byte[] { 13, 0, 0, 0xAA });
            TestGame.Frames(2);
            Assert.Equal(Mood.MixyMarvellous, world.SelectedMood);
            BluetoothLEHardwareInterface.SimulateNotification(new byte[] { 8, 0, 0, 0xAA });
            TestGame.Frames(2);

            Assert.Equal(Mood.SadScoops, world.SelectedMood);
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void ATreasureRemovedFromTheBraceletSelectsNoMood()
        {
            ConnectBracelet();
            BraceletManager.LED? detached = null;
            HZViewEventBus.Instance.OnTreasureDetached.Subscribe(led => detached = led);
            BluetoothLEHardwareInterface.SimulateNotification(new byte[] { 11, 0, 0, 0xBB });
            TestGame.Frames(2);
            Mood? before = GameContext.Instance.WorldModel.SelectedMood;

            // Colour 0 ("None") on the second reader: the treasure came off.
            BluetoothLEHardwareInterface.SimulateNotification(new byte[] { 0, 0, 0, 0xBB });
            TestGame.Frames(2);

            Assert.Equal(BraceletManager.LED.LED2, detached);
            Assert.Equal(before, GameContext.Instance.WorldModel.SelectedMood);
            Assert.Equal(Mood.Other, BraceletManager.Instance.Treasure2.Mood);
        }
    }
}
