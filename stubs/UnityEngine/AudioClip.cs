// Stand-in for UnityEngine.AudioClip (Unity engine): a sound's name and length, with no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>A blank clip of no length (what Resources gives for missing sound).</summary>
        public AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds: samples over frequency.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>A silent clip of lengthSamples samples per channel at frequency samples a second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }
}
