/*
 * These tests start the game through TestGame, drive it with UI clicks and frames, and check the
 * services behind the splash, settings and video dialogs. The checks cover localized text in the
 * device or chosen language, the playlist fetched from the LocalYouTubeServer, and the movie URL,
 * analytics event and view count from a tapped video. They also cover the privacy page URL, the
 * notifications toggle, and how localization handles quoted CSV cells and missing keys. Tests that
 * change Application.systemLanguage put English back in a finally block, because the setting is
 * static and would carry into later tests.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using LocalyticsUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using YouTubeServer;

namespace Game.Tests
{
    /// <summary>
    /// The services: text from the two copy files in the language chosen, the videos list from the
    /// local YouTube Data API replacement, analytics recorded, the privacy page, notifications.
    /// </summary>
    public class ServiceTests
    {
        // The game, onboarded, on the title screen (the videos and settings buttons show then).
        static void StartOnboarded(SystemLanguage language)
        {
            // Set before TestGame.Start so that the game is built with this language already in
            // place.
            Application.systemLanguage = language;
            // Only one frame runs before the onboarded flag is set, so the remaining 30 frames run
            // the title screen for an onboarded player.
            TestGame.Start(frames: 1);
            GameContext.Instance.WorldModel.HasBeenOnboarded = true;
            TestGame.Frames(30);
        }

        static void Tap(GameObject target)
        {
            // A target that is not active in the hierarchy fails the test, with its name as the
            // message, instead of being clicked.
            Assert.True(target.activeInHierarchy, target.name);
            EventSystem.current.Click(target);
        }

        static T Find<T>() where T : UnityEngine.Object
        {
            // Returns the first loaded object of type T, or null when there is none.
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        // Frames run faster than the local server answers, so each frame also gives it a moment.
        static void RunUntil(Func<bool> done, int maxFrames = 900)
        {
            // Stops as soon as done() is true, so no frame runs when the condition already holds;
            // otherwise it gives up after maxFrames steps, each followed by a sleep of at least 1
            // ms.
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(1);
            }
            // Fails the test if the condition never became true within the frame limit.
            Assert.True(done());
        }

        [Fact]
        public void VideosListLoadsFromLocalServerAndATappedVideoStartsAndIsTagged()
        {
            try
            {
                StartOnboarded(SystemLanguage.French);
                Tap(Find<SplashDialog>().VideosButton);

                YouTubeDialog dialog = Find<YouTubeDialog>();
                // Waits for the list to hold four entries, which is the number of videos the local
                // server's playlist yields here.
                RunUntil(() => dialog.GetComponentsInChildren<YoutubeContent>().Length == 4);

                YoutubeContent[] items = dialog.GetComponentsInChildren<YoutubeContent>();
                // The headlines must also appear in this order.
                Assert.Equal(new[] { "Ep#1 The First Treasure", "Ep#2 The Big Bad", "Ralratec Song", "Chicken Plant Surprise" },
                    items.Select(c => c.Headline.text));
                // The French device language must select the French playlist id in a request the
                // local server recorded.
                Assert.Contains(LocalYouTubeServer.EnsureRunning().Requests, r => r.Contains("playlistId=PLmoongarden_French"));
                // A 640-pixel-wide texture on the first thumbnail shows that its image was loaded.
                Assert.Equal(640, items[0].Thumb.sprite.texture.width);
                Assert.Equal("ÉPISODES", dialog.UI.EpisodesButton.Label.text);

                // The count is taken before the tap, so the search below looks only at events
                // tagged after it.
                int tags = Localytics.TaggedEvents.Count;
                // The third item is "Ralratec Song", whose video id is mg-clip1.
                EventSystem.current.Click(items[2].gameObject);
                // lastMoviePlayed stays null until a movie is played.
                RunUntil(() => Handheld.lastMoviePlayed != null && Handheld.lastMoviePlayed.Contains("mg-clip1"));

                // The movie URL is the API base from the YOUTUBE_API_BASE environment variable
                // plus the video path with quality=720.
                Assert.Equal(Environment.GetEnvironmentVariable("YOUTUBE_API_BASE") + "/videos/mg-clip1?quality=720", Handheld.lastMoviePlayed);
                // Single fails if the tap tagged no "Video View" event, or more than one.
                Localytics.TaggedEvent tag = Localytics.TaggedEvents.Skip(tags).Single(e => e.Name == "Video View");
                Assert.Equal("mg-clip1", tag.Attributes["Video ID"]);
                // In this fresh start, the one tap brings the view count to exactly one.
                Assert.Equal(1, GameContext.Instance.WorldModel.TotalVideoViews);
                Assert.Null(Engine.LastException);
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void SettingsButtonsShowTextInTheDeviceLanguage()
        {
            try
            {
                // Each language gets its own fresh start; the six expected strings are the five
                // settings buttons followed by the bracelet label, in that order.
                foreach (var (language, texts) in new[] {
                    (SystemLanguage.German, new[] { "TON", "VIDEOS", "BENACHRICHTIGUNGEN AN", "DATENSCHUTZERKLÄRUNG", "NUTZUNGSBEDINGUNGEN", "ARMBAND VERBINDEN" }),
                    (SystemLanguage.French, new[] { "SON", "VIDÉOS", "NOTIFICATIONS ACTIVÉES", "POLITIQUE DE CONFIDENTIALITÉ", "CONDITIONS D'UTILISATION", "CONNECTER LE BRACELET" }) })
                {
                    StartOnboarded(language);
                    Tap(Find<SplashDialog>().SettingsButton);
                    TestGame.Frames(30);

                    SettingsDialog settings = Find<SettingsDialog>();
                    // The button labels are read in the order of settings.Buttons, and the
                    // bracelet label is appended last.
                    Assert.Equal(texts, settings.Buttons.Select(b => b.GetComponentInChildren<Text>().text).Append(settings.BraceletButtonLabel.text));
                    // A toggle's tap keeps its label.
                    Tap(settings.SFXButton.gameObject);
                    // texts[0] is the sound button's label.
                    Assert.Equal(texts[0], settings.SFXButton.GetComponentInChildren<Text>().text);
                }
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void LanguageTappedInSettingsRelabelsTheTextsAndIsKeptForTheNextStart()
        {
            StartOnboarded(SystemLanguage.English);
            GameContext.Instance.WorldModel.SelectedMood = Mood.CheeriePie;
            Tap(Find<SplashDialog>().SettingsButton);
            TestGame.Frames(30);
            SettingsDialog settings = Find<SettingsDialog>();
            Text sound = settings.SFXButton.GetComponentInChildren<Text>();
            // The labels come in hierarchy order, which the next line fixes as English, Japanese,
            // Spanish, German, French; so index 1 is Japanese and index 2 is Spanish.
            Text[] languages = settings.GetComponentInChildren<LanguageButtonManager>().GetComponentsInChildren<Text>();
            Assert.Equal(new[] { "English", "Japanese", "Spanish", "German", "French" }, languages.Select(l => l.text));
            Assert.Equal("SOUND", sound.text);

            // Tapped at their places on screen, which the layout keeps apart.
            foreach (int i in new[] { 1, 2 })
            {
                // The label's parent RectTransform is the button that is tapped.
                RectTransform button = (RectTransform)languages[i].transform.parent;
                Vector3 at = button.TransformPoint(button.rect.center);
                // Tap returns the object it hit, and Assert.Same proves that the tap landed on
                // this button and not on a neighbouring one.
                Assert.Same(button.gameObject, EventSystem.current.Tap(new Vector2(at.x, at.y)));
                TestGame.Frames(1);
                // Index 1 (Japanese) gives サウンド; index 2 (Spanish) gives SONIDO.
                Assert.Equal(i == 1 ? "サウンド" : "SONIDO", sound.text);
            }
            // Only the Spanish toggle stays on, because the last language tapped replaces the
            // earlier one.
            Assert.Equal(new[] { false, false, true, false, false }, languages.Select(l => l.GetComponentInParent<Toggle>().isOn));

            Engine.Quit();
            // The device language is still English, so Spanish at the restart can only come from
            // the save folder reused here.
            TestGame.Start(TestGame.SaveDir, 60);
            Tap(Find<SplashDialog>().SettingsButton);
            TestGame.Frames(30);
            Assert.Equal("SONIDO", Find<SettingsDialog>().SFXButton.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void PrivacyPolicyOpensTheLanguagesPageAndNotificationsToggleIsKept()
        {
            StartOnboarded(SystemLanguage.English);
            Tap(Find<SplashDialog>().SettingsButton);
            TestGame.Frames(30);

            SettingsDialog settings = Find<SettingsDialog>();
            Tap(settings.transform.Find("Panels/PrivacyButton").gameObject);
            string url = UniWebView.LastShownUrl;
            // The English page opens because the device language is English.
            Assert.Equal("file://" + Application.streamingAssetsPath + "/PrivacyPolicy/English.html", url);
            // The file behind the URL is read to show that it exists and holds the policy heading.
            Assert.Contains("<h1>Privacy Policy</h1>", File.ReadAllText(new Uri(url).LocalPath));
            Assert.True(UniWebView.LastShown.RequestClose());

            // The current state is read first, so the test checks for a flip whichever state it
            // starts in.
            bool before = UTNotifications.Manager.Instance.NotificationsEnabled();
            Tap(settings.NotificationsButton.gameObject);
            TestGame.Frames(2);
            Assert.Equal(!before, UTNotifications.Manager.Instance.NotificationsEnabled());
            // Notifications are put back on after the check.
            UTNotifications.Manager.Instance.SetNotificationsEnabled(true);
        }

        [Fact]
        public void PlaylistRequestWithoutApiKeyEndsTheLoadWithAnError()
        {
            TestGame.Start(frames: 2);
            YoutubeManager manager = YoutubeManager.Instance;
            bool completed = false;
            manager.SetCallbacks(() => completed = true, null, null);
            // With the app id emptied, the playlist request gets no videos.
            manager._appID = string.Empty;

            manager.GetPlaylistVideos();
            // The completion callback fires even when the load ends in an error.
            RunUntil(() => completed);

            Assert.True(manager.Error);
            Assert.Equal("Video url returned no videos", manager.ErrorStr);
            Assert.Empty(manager.VideoData);
        }

        [Fact]
        public void LocalizationCsvKeepsQuotedCommasQuotesAndNewlinesInOneCell()
        {
            string file = Path.Combine(TestGame.NewSaveDir(), "quoted.csv");
            // A header row, then a row whose quoted second cell holds a comma, doubled quotes and
            // a bare newline, then a last row with no line ending.
            File.WriteAllText(file, "Key,English\r\nhello,\"Hi, \"\"you\"\"\nthere\"\r\nlast,end");
            string[][] cells = null;
            IEnumerator read = CSVUtility.ReadCSVRoutine(file, c => cells = c);
            // Calling MoveNext until it ends runs the routine to completion without frames; the
            // callback fills cells.
            while (read.MoveNext()) { }

            // Three rows: the header, hello and last. The newline inside quotes does not start a
            // new row.
            Assert.Equal(3, cells.Length);
            Assert.Equal(new[] { "hello", "Hi, \"you\"\nthere" }, cells[1]);
            Assert.Equal(new[] { "last", "end" }, cells[2]);
        }

        [Fact]
        public void MissingKeysShowThemselvesOrAMarkerAndKeepRequiredLabels()
        {
            TestGame.Start(frames: 2);
            // LocalizationManager returns the key itself for a missing key, while Translator
            // returns a marker instead.
            Assert.Equal("no_such_key", LocalizationManager.instance.GetLocalizedString("no_such_key"));
            Assert.Equal("#Missing Key#", Translator.Instance.GetCopy("no_such_key"));

            GameObject label = new GameObject("Label");
            label.AddComponent<Text>().text = "kept";
            label.AddComponent<UILocalizer>().key = "no_such_key";
            // One frame lets the UILocalizer run; because its key is missing, it leaves the
            // existing text in place.
            TestGame.Frames(1);
            Assert.Equal("kept", label.GetComponent<Text>().text);
        }
    }
}
