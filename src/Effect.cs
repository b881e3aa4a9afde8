/*
 * Plays a set of particle systems as one effect on a pooled object that switches itself off when
 * finished. Play activates the object and starts every assigned particle system. Update then polls
 * each frame while the effect is in use, and calls Stop once no assigned system is playing. Stop
 * clears the in-use flag, which marks the instance as free to reuse, and deactivates the object.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _particleSystems;

    [SerializeField]
    private bool _mutable;

    public bool IsInUse { get; private set; }
    public bool Mutable
    {
        get
        {
            return _mutable;
        }
        private set
        {
            _mutable = value;
        }
    }

    /// <summary>
    /// The pool sets this to the instance ID of the target transform the effect was spawned for,
    /// and mutable pools find instances again by it.
    /// </summary>
    [HideInInspector]
    public int Id;

    void Update()
    {
        if (IsInUse)
        {
            bool isAnyParticlesAlive = false;

            // Null entries are skipped and the scan stops at the first playing system; with an
            // empty array or only nulls, the effect stops on its first Update after Play.
            for (int i = 0; i < _particleSystems.Length; i++)
            {
                if (_particleSystems[i] != null)
                {
                    if (_particleSystems[i].isPlaying)
                    {
                        isAnyParticlesAlive = true;
                        break;
                    }
                }
            }

            if (!isAnyParticlesAlive)
            {
                Stop();
            }
        }
    }

    public void Play()
    {
        gameObject.SetActive(true);
        IsInUse = true;

        for (int i = 0; i < _particleSystems.Length; i++)
        {
            if (_particleSystems[i] != null)
            {
                _particleSystems[i].Play();
            }
        }
    }

    public void Play(Vector3 position, Quaternion rotation)
    {
        // The pose is applied before the systems start, so particles begin at the target rather
        // than at the last position.
        transform.rotation = rotation;
        transform.position = position;
        Play();
    }

    public void Stop()
    {
        IsInUse = false;

        for (int i = 0; i < _particleSystems.Length; i++)
        {
            if (_particleSystems[i] != null)
            {
                _particleSystems[i].Stop();
            }
        }

        // Deactivating also halts Update, so polling stays off until Play reactivates the object.
        gameObject.SetActive(false);
    }
}
