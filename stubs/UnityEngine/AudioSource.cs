// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its clip, volume and playing state; plays nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool _playing;
        float _playStart;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>
        /// True from Play until Stop, or until the clip's length has passed when it has a length and
        /// does not loop.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing)
                    return false;
                if (loop || clip == null || clip.length <= 0f)
                    return true;
                return Time.time - _playStart < clip.length;
            }
        }

        public void Play()
        {
            _playing = true;
            _playStart = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
