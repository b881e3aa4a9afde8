using Fabric;
using UnityEngine;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The scene's Fabric object: its manager and event manager, the bridge that posts bus
        /// channels as Fabric events, the mood music event on leaving the mood panel, and the
        /// music switch with one sound per mood (the components the mute setting switches off).
        /// MusicManager and SFXManager are not placed: each makes itself on first use.
        /// </summary>
        static void BuildAudio()
        {
            GameObject fabric = new GameObject("Fabric");
            fabric.AddComponent<FabricManager>();
            fabric.AddComponent<EventManager>();
            fabric.AddComponent<FabricEventBridge>();
            fabric.AddComponent<ViewContextInjecter>();

            // Back to the last chosen mood's music when the mood panel is dismissed.
            SetLastMoodMusic lastMoodMusic = new GameObject("LastMoodMusic").AddComponent<SetLastMoodMusic>();
            lastMoodMusic.transform.SetParent(fabric.transform);
            SetField(lastMoodMusic, "_moodEventNamePrefix", "Music/");
            SetField(lastMoodMusic, "_noMoodSetEventName", "Music/Neutral");

            GameObject music = new GameObject("Music");
            music.transform.SetParent(fabric.transform);
            for (Mood mood = Mood.FeistyFury; mood <= Mood.BigBad; mood++)
            {
                GameObject song = new GameObject(mood.ToString());
                song.transform.SetParent(music.transform);
                song.AddComponent<AudioComponent>();
            }
            music.AddComponent<FabricMusicController>().MusicSwitch = music.AddComponent<SwitchComponent>();
        }
    }
}
