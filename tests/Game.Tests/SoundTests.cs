/*
 * These tests start the game through TestGame and check its audio managers. The checks cover: a
 * sound-off setting saved and applied at the next start, the settings toggle turning sound back
 * on, the first events posted to Fabric's EventManager, and the music crossfade between mood
 * tracks. They also check a looping effect that lasts as long as its object is active and the cap
 * on simultaneous foliage growth sounds. Effect looks up effect AudioSources by name prefix under
 * SFXManager, inactive ones included. FabricOn reports whether all of the Fabric components'
 * objects are active.
 */
using System.Linq;
using Fabric;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class SoundTests
    {
        static AudioSource Effect(string name)
        {
            // Returns null when no source name starts with the prefix, which the loop test relies
            // on once its track is gone.
            return SFXManager.Instance.GetComponentsInChildren<AudioSource>(true).FirstOrDefault(a => a.name.StartsWith(name));
        }

        static bool FabricOn()
        {
            // All is also true when FabricManager has no components.
            return FabricManager.Instance.GetComponents().All(c => c.gameObject.activeSelf);
        }

        /// <summary>A player past onboarding turns sound off and leaves (the game saves).</summary>
        static void SaveSoundOff()
        {
            TestGame.Start();
            GameContext.Instance.WorldModel.HasBeenOnboarded = true;
            GameContext.Instance.WorldModel.SelectedMood = Mood.CheeriePie;
            GameContext.Instance.WorldModel.SFXEnabled = false;
            Engine.Quit();
        }

        [Fact]
        public void SoundOffSavedMutesMusicEffectsAndFabricAtStart()
        {
            SaveSoundOff();

            // The restart reuses the saved folder and runs 200 frames.
            TestGame.Start(TestGame.SaveDir, 200);

            Assert.True(MusicManager.Instance.Mute);
            Assert.True(SFXManager.Instance.Mute);
            Assert.False(FabricOn());
            AudioSource music = MusicManager.Instance.GetComponentInChildren<AudioSource>();
            // The music is muted by volume rather than stopped: its source still plays, but at a
            // volume below 0.01.
            Assert.True(music.isPlaying);
            Assert.True(music.volume < 0.01f);
            AudioSource wind = Effect("Wind(");
            Assert.True(wind.isPlaying);
            // The wind effect also keeps playing, at a volume of exactly 0.
            Assert.Equal(0f, wind.volume);
        }

        [Fact]
        public void SettingsSoundToggleSwitchesSoundBackOn()
        {
            SaveSoundOff();
            TestGame.Start(TestGame.SaveDir, 200);

            EventSystem.current.Click(Object.FindObjectOfType<SplashDialog>().SettingsButton);
            TestGame.Frames(60);
            SettingsDialog settings = Object.FindObjectOfType<SettingsDialog>();
            // The toggle reflects the saved off state before it is tapped.
            Assert.False(settings.SFXButton.IsEnabled);
            EventSystem.current.Click(settings.SFXButton.gameObject);
            TestGame.Frames(30);

            Assert.True(GameContext.Instance.WorldModel.SFXEnabled.Value);
            Assert.False(MusicManager.Instance.Mute);
            Assert.False(SFXManager.Instance.Mute);
            Assert.True(FabricOn());
            // After the toggle, the wind effect is back at full volume 1, and the music volume is
            // above 0.2.
            Assert.Equal(1f, Effect("Wind(").volume);
            Assert.True(MusicManager.Instance.GetComponentInChildren<AudioSource>().volume > 0.2f);
        }

        [Fact]
        public void GameStartAndBridgedChannelsArePostedToFabric()
        {
            // Posted is cleared before the start, so the first two entries checked come from this
            // start.
            EventManager.Posted.Clear();
            // A null save folder makes TestGame use a new empty folder.
            TestGame.Start(null, 60);

            Assert.Equal(new[] { "OnGameStarted", "OnSplashStarted" }, EventManager.Posted.Select(e => e.EventName).Take(2));
        }

        [Fact]
        public void ReturningPlayersPlayAndMoodPanelDismissPostTheSavedMoodsMusic()
        {
            TestGame.Start();
            GameContext.Instance.WorldModel.HasBeenOnboarded = true;
            GameContext.Instance.WorldModel.HasBracelet = false;
            GameContext.Instance.WorldModel.SelectedMood = Mood.CheeriePie;
            Engine.Quit();
            TestGame.Start(TestGame.SaveDir, 30);

            EventSystem.current.Click(Object.FindObjectOfType<SplashDialog>().PlayButton);
            TestGame.Frames(60);
            // Posted is cleared after Play, so only events from the dismissal are checked.
            EventManager.Posted.Clear();
            EventSystem.current.Click(Object.FindObjectOfType<DismissMoodPanelOnClick>().gameObject);
            TestGame.Frames(5);

            Assert.Contains("Music/CheeriePie", EventManager.Posted.Select(e => e.EventName));
            // The saved mood's track must be posted rather than the neutral one.
            Assert.DoesNotContain("Music/Neutral", EventManager.Posted.Select(e => e.EventName));
        }

        [Fact]
        public void MoodChangeFadesOldTrackOutAndNewTrackIn()
        {
            TestGame.Start();
            MusicManager.Instance.Play("FeistyFury");
            TestGame.Frames(40);
            // The second Play comes 40 frames after the first; three frames later both tracks are
            // fading.
            MusicManager.Instance.Play("CheeriePie");
            TestGame.Frames(3);

            AudioSource[] playing = MusicManager.Instance.GetComponentsInChildren<AudioSource>();
            // Both sources exist during the crossfade: the outgoing FeistyFury track and the
            // incoming CheeriePie one.
            Assert.Equal(2, playing.Length);
            // After 40 more frames, the old source has been removed and only the looping
            // CheeriePie track remains.
            TestGame.Frames(40);

            AudioSource track = MusicManager.Instance.GetComponentInChildren<AudioSource>();
            Assert.Equal("CheeriePie", MusicManager.Instance.CurrentTrackId);
            Assert.Single(MusicManager.Instance.GetComponentsInChildren<AudioSource>());
            Assert.True(track.isPlaying && track.loop);
            Assert.True(MusicManager.Instance.Volume > 0.2f);
            // The track's volume matches the manager's volume to within 0.01.
            Assert.Equal(MusicManager.Instance.Volume, track.volume, 0.01f);
        }

        [Fact]
        public void LoopKeepsPlayingUntilItsObjectIsDisabled()
        {
            TestGame.Start();
            GameObject quicksand = new GameObject("Quicksand");
            // Adding the component creates its loop track as the newest, last child of SFXManager.
            quicksand.AddComponent<QuicksandSFX>();
            Transform tracks = SFXManager.Instance.transform;
            string loop = tracks.GetChild(tracks.childCount - 1).name;
            Assert.StartsWith("QuicksandLoop(", loop);
            TestGame.Frames(100);
            Assert.True(Effect(loop).isPlaying);

            quicksand.SetActive(false);
            TestGame.Frames(15);
            // Fifteen frames after the object is disabled, the track has been removed, so Effect
            // finds nothing.
            Assert.Null(Effect(loop));
        }

        [Fact]
        public void FoliageGrowthDropsSoundsBeyondItsLimitUntilOnesFinish()
        {
            TestGame.Start();
            GameObject foliage = new GameObject("Foliage");
            // Of 15 requests in one frame, only 10 tracks are created; the other 5 are dropped.
            for (int i = 0; i < 15; i++) FoliageGrowSFX.Instance.Play(foliage);
            Assert.Equal(10, SFXManager.Instance.GetComponentsInChildren<SFXTrack>().Count(t => t.name == "FoliageGrow"));

            TestGame.Frames(3);
            FoliageGrowSFX.Instance.Play(foliage);
            // Three frames later the earlier ten have finished and been removed, so a new play is
            // allowed and is the only one present.
            Assert.Single(SFXManager.Instance.GetComponentsInChildren<SFXTrack>(), t => t.name == "FoliageGrow");
        }
    }
}
