// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps its settings and whether it plays,
// with a one-shot system finishing once its duration and its particles' lifetime have passed; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing;
        float _playStart;

        /// <summary>Seconds one cycle of emission lasts.</summary>
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        /// <summary>Seconds each particle lives.</summary>
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;

        /// <summary>Playing since Play, until Stop or, when not looping, until duration plus lifetime has passed.</summary>
        public bool isPlaying
        {
            get { return _playing && (loop || Time.time - _playStart < duration + startLifetime); }
        }

        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }

        /// <summary>Starts from the beginning; withChildren also plays the systems below this one.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._playing = true;
                system._playStart = Time.time;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system._playing = false;
        }

        /// <summary>Would remove the live particles; the stand-in has none.</summary>
        public void Clear()
        {
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }
}
