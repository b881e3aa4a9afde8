using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs that go on through the animators' controllers (Resources/Animators): their states and the
    /// animation events their clips fire.
    /// </summary>
    public class VisitorTests
    {
        static WorldModel Model { get { return GameContext.Instance.WorldModel; } }

        static string Current { get { return DialogManager.Current == null ? null : DialogManager.Current.Name; } }

        /// <summary>Starts the game of an onboarded player, in the Game dialog.</summary>
        internal static void StartInGame(int gems = 0)
        {
            TestGame.Start(frames: 30);
            Model.Gems = gems;
            Model.SelectedMood = Mood.CheeriePie;
            Model.HasBracelet = false;
            Model.HasBeenOnboarded = true;
            ((HanazukiDialog)DialogManager.Current.Dialog).NavigateTo("Game");
            TestGame.Seconds(1f);
            Assert.Equal("Game", Current);
        }

        /// <summary>Plays in the game; the mood panel's dismiss brings the camera down from the sky to the world.</summary>
        internal static void StartInTheWorld()
        {
            StartInGame();
            EventSystem.current.Click(Object.FindObjectOfType<DismissMoodPanelOnClick>().gameObject);
            TestGame.Seconds(3f);
        }

        /// <summary>
        /// The visitor's timer has run out: it flies in, and the player taps it at its place on the
        /// screen once its flight brings it into view; it opens its mood panel.
        /// </summary>
        internal static void TapTheDueVisitor()
        {
            Model.LittleDreamerWait = 10f;
            Model.LastLittleDreamerAppearance = System.DateTime.UtcNow.AddMinutes(-11);
            TestGame.Seconds(1f);
            Assert.True(LittleDreamerView.Instance.Showing);
            Animator flying = LittleDreamerView.Instance.LittleDreamerInstance.Animator;
            Assert.True(flying.GetCurrentAnimatorStateInfo(0).IsName("Fly"));

            TestGame.Seconds(3f);
            Transform visitor = LittleDreamerView.Instance.LittleDreamerInstance.transform;
            Vector3 at = Camera.main.WorldToScreenPoint(visitor.position);
            for (int i = 0; i < 3000 && !TestGame.Reaches(at, visitor); i++)
            {
                TestGame.Frames(1);
                at = Camera.main.WorldToScreenPoint(visitor.position);
            }
            EventSystem.current.Tap(at);
            TestGame.Seconds(0.1f);
            Assert.True(flying.GetCurrentAnimatorStateInfo(0).IsName("Tap"));
            TestGame.Seconds(3f);
        }

        [Fact]
        public void TheDueLittleDreamerComesAndOnATapDeliversItsTreasureAndLeaves()
        {
            StartInTheWorld();
            Model.HasThirdTreasure = true;
            var shown = new List<TreasureModel>();
            GameContext.Instance.EventBus.OnShowTreasure.Subscribe(shown.Add);

            TapTheDueVisitor();
            Assert.Equal("LittleDreamerIntro", Current);
            Assert.False(Model.HasLittleDreamer);

            EventSystem.current.Click(DialogManager.Current.Dialog.GetComponentInChildren<GiveTreasureOnClick>().gameObject);
            TestGame.Seconds(2.5f);
            Assert.Equal("TreasureRecieved", Current);
            TreasureModel treasure = GameContext.Instance.LastTreasure;
            EventSystem.current.Click(DialogManager.Current.Dialog.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);

            // It drops in with the treasure, lets it fall at its animation's event and leaves when done.
            TestGame.Seconds(5f);
            Assert.Equal(new TreasureModel[] { null, treasure }, shown);
            Transform delivery = DeliveryLittleDreamer.Instance.transform;
            Assert.True(delivery.Find("Body").gameObject.activeSelf);
            TestGame.Seconds(4f);
            Assert.False(delivery.Find("Body").gameObject.activeSelf);
        }

        [Fact]
        public void AMoodConfirmedInTheVisitorsPanelGivesItsTreasureAndTheFirstBigBadThenComes()
        {
            StartInTheWorld();
            TapTheDueVisitor();
            Assert.Equal("LittleDreamerIntro", Current);

            // SadScoops is picked on the wheel and confirmed: its treasure comes to the tray and the
            // camera goes to its tree, where the player plants it.
            foreach (MoodButtonHandler button in DialogManager.Current.Dialog.GetComponentsInChildren<MoodButtonHandler>())
                if (button.GetComponent<UnityEngine.UI.Image>().color == MoodColors.GetColor(Mood.SadScoops))
                    EventSystem.current.Tap(new Vector2(button.transform.position.x, button.transform.position.y));
            TestGame.Seconds(0.5f);
            Vector3 confirm = DialogManager.Current.Dialog.GetComponentInChildren<MoodConfirmButton>().transform.position;
            EventSystem.current.Tap(new Vector2(confirm.x, confirm.y));
            TestGame.Seconds(2.5f);
            Assert.Equal("TreasureRecieved", Current);
            Assert.True(Model.HasThirdTreasure);
            EventSystem.current.Click(DialogManager.Current.Dialog.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            TestGame.Seconds(6f);
            Assert.Equal(1, Model.TreasureInventory.CountUnplantedTreasures(Mood.SadScoops));
            Assert.True(ItemsTray.Instance.Treasure.gameObject.activeInHierarchy);
            var tree = (TreeTile)CameraManager.Instance.LockedOnObject;
            Assert.Equal(Mood.SadScoops, tree.Mood);
            var treasure = (RectTransform)ItemsTray.Instance.Treasure.transform;
            EventSystem.current.Drag(ScreenPoint(treasure), WorldPoint(tree.FocusTarget.position), 10);
            TestGame.Seconds(1f);
            Assert.Equal(1, ((TreeModel)tree.TileModel).Level);
            // Its prompt leads to the treasure's constellation, which the player closes.
            EventSystem.current.Click(DialogManager.Current.Dialog.transform.Find("PromptContainer/OkButton").gameObject);
            for (int i = 0; i < 600 && Current != "ConstellationPanel"; i++) TestGame.Frames(1);
            TestGame.Seconds(5f);
            EventSystem.current.Click(Object.FindObjectOfType<ConstellationPanel>().CloseButton.gameObject);

            // The confirm set the first Big Bad's time (minutes away; brought to now here): back in
            // the game it comes, with its onboarding.
            BigBadController.Instance.SetBigBadTime(0f);
            TestGame.Seconds(3f);
            Assert.Single(Model.BigBads);
            Assert.Equal("OnboardingBigBad", Current);
        }

        [Fact]
        public void ANewPlayersFirstVisitorWearsOneOfItsOwnOutfits()
        {
            StartInTheWorld();
            TapTheDueVisitor();

            Transform head = LittleDreamerView.Instance.LittleDreamerInstance.transform.Find("Head");
            string[] own = { "blackheart_head(Clone)", "pinkpainter_head(Clone)", "purplestars_head(Clone)", "whitehemka_head(Clone)" };
            Assert.Contains(Assert.Single(head.GetComponentsInChildren<Transform>(), t => t.parent == head).name, own);
        }

        [Fact]
        public void ATapOnTheMiddleOfTheVisitorsPanelLeavesTheCameraWhereItWas()
        {
            StartInTheWorld();
            TapTheDueVisitor();
            Assert.Equal("LittleDreamerIntro", Current);
            Assert.Equal(CameraManager.Mode.ZoomedOut, CameraManager.Instance.CurrentMode);

            // Between the confirm button and the ring of moods: the world behind gets no tap to zoom in on.
            EventSystem.current.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f + 250f));
            TestGame.Seconds(2f);
            Assert.Equal(CameraManager.Mode.ZoomedOut, CameraManager.Instance.CurrentMode);
        }

        [Fact]
        public void TheVisitorsCountdownShowsTheTimeToItsNextVisit()
        {
            StartInGame();
            // Half of an hour's wait has passed.
            Model.SetupLittleDreamer(30f, 60f);
            TestGame.Seconds(1f);
            LittleDreamerTimer timer = Object.FindObjectOfType<LittleDreamerTimer>();
            Assert.InRange(timer.FillImage.fillAmount, 0.45f, 0.55f);

            EventSystem.current.Tap(ScreenPoint((RectTransform)timer.transform));
            TestGame.Seconds(0.5f);
            LittleDreamerTimeRemainingPanel panel = timer.GetComponentInChildren<LittleDreamerTimeRemainingPanel>();
            Assert.True(panel.IsOpen);
            Assert.Equal("30 minutes", panel.TimeCount.text + " " + panel.TimeLabel.text);
        }

        [Fact]
        public void AVisitTimeAheadOfTheClockAtTheNextStartRestartsTheFullWait()
        {
            // The player leaves; the device's clock is then put back, so the saved last visit lies
            // ahead of it by at least the whole wait.
            StartInGame();
            Model.LittleDreamerWait = 10f;
            Model.LastLittleDreamerAppearance = System.DateTime.UtcNow.AddMinutes(5);
            Engine.Quit();

            TestGame.Start(TestGame.SaveDir, 30);
            EventSystem.current.Click(Object.FindObjectOfType<SplashDialog>().PlayButton);
            TestGame.Frames(60);
            EventSystem.current.Click(Object.FindObjectOfType<DismissMoodPanelOnClick>().gameObject);
            TestGame.Seconds(3f);

            Assert.False(LittleDreamerView.Instance.Showing);
            Assert.InRange(Object.FindObjectOfType<LittleDreamerTimer>().FillImage.fillAmount, 0f, 0.05f);
        }

        [Fact]
        public void AGemFedToTheChickenPlantLaysAnEggThatBreaksIntoAnEpicToken()
        {
            StartInGame(gems: 1);
            ChickenPlantTile plant = Object.FindObjectOfType<ChickenPlantTile>();
            Assert.True(plant.WantsGem());

            // As a tap on it does (it lies beyond the horizon of the start view).
            SelectableController.Instance.SelectObject(plant);
            TestGame.Seconds(3f);
            Assert.Equal(HeadsUpDisplay.Mode.ChickenPlant, HeadsUpDisplay.Instance.CurrentMode);
            var gem = (RectTransform)Object.FindObjectOfType<GemUI>().transform;
            // Onto the top of the plant, above the tiles before it.
            EventSystem.current.Drag(ScreenPoint(gem), WorldPoint(plant.transform.TransformPoint(new Vector3(0f, 0.9f, 0f))), 10);
            Assert.Equal(0, Model.Gems);

            TestGame.Seconds(5f);
            // The egg held a token of a collectible still locked; it is now in the inventory.
            Assert.Equal(1, Assert.Single(Model.EpicTokenInventory.TokenInventory).Value);
            Assert.Equal(1, Model.TotalCubesGiven);
        }

        /// <summary>The middle of a UI element on the screen (a raycast first puts the screen-space canvas in place).</summary>
        static Vector2 ScreenPoint(RectTransform rect)
        {
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current), new List<RaycastResult>());
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return new Vector2(p.x, p.y);
        }

        static Vector2 WorldPoint(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            return new Vector2(screen.x, screen.y);
        }
    }
}
