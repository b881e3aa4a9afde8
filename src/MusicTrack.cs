/*
 * Plays one music prefab with fades and an optional stinger that runs before the main track. Play
 * starts at volume 0 with a target of 1. Update moves from stinger to track when the stinger ends
 * and eases volume toward its target each frame. After Stop, once volume falls below 0.01, it
 * stops the sources and destroys the object. A single-shot track stops itself when the track ends
 * and dispatches "complete" once it has faded out.
 */
using UnityEngine;
using UnityEngine.Events;

public class MusicTrack : MonoBehaviour
{
	public AudioSource Stinger;
	public AudioSource Track;
	public bool HasStinger;

    public bool IsSingleShot;

    bool isPlayingStinger = false;
	bool isPlayingTrack = false;

    private float targetVolume;
    private float currentVolume;

    private bool _isPlaying = false;
    private bool _finished = false;

    private EventDispatcher _dispatch;
    /// <summary>
    /// The dispatcher is created on first access, so listeners can be added before or after Play.
    /// </summary>
    public EventDispatcher Dispatch
    {
        get
        {
            if (_dispatch == null)
            {
                _dispatch = new EventDispatcher();
            }
            return _dispatch;
        }
    }
    
    public void Play()
	{
		_isPlaying = true;
		_finished = false;
		currentVolume = 0;
		targetVolume = 1.0f;

		if (HasStinger){
			Stinger.volume = currentVolume;
		}

		Track.volume = currentVolume;
		
		if (HasStinger) {
			PlayStinger ();
		} else {
			PlayTrack ();
		}
	}

	public string Id
	{
		get{ return gameObject.name; }
	}

    public bool IsPlaying
    {
        get { return _isPlaying; }
    }

    /// <summary>
    /// Sets the fade target, not the applied volume; MusicManager writes it every frame while
    /// playing.
    /// </summary>
    public float Volume
    {
        get { return targetVolume; }
        set { targetVolume = value; }
    }

    void PlayStinger()
	{
		Stinger.Play ();

		isPlayingStinger = true;
	}

	void PlayTrack()
	{
		Track.Play ();
		isPlayingTrack = true;
	}

	public void Update()
	{
        if (isPlayingStinger && !Stinger.isPlaying)
        {
            isPlayingStinger = false;
            
            Stinger.Stop();

            PlayTrack();
        }

        // The stinger check keeps this end test from firing before the main track has started.
        if (!Track.isPlaying && !isPlayingStinger && _isPlaying && IsSingleShot)
        {
            _finished = true;
            Stop();
        }

        // 20% easing per frame, e.g. from 0 toward 1: 0.2, 0.36, 0.488.
        currentVolume += (targetVolume - currentVolume) * 0.2f;
        
		if (HasStinger) {
			Stinger.volume = currentVolume;
		}

		Track.volume = currentVolume;

        if (!_isPlaying && currentVolume < 0.01f)
        {
            currentVolume = 0;

            if (HasStinger)
            {
                Stinger.Stop();
            }

            Track.Stop();
            
            // Only a single-shot track that reached its end dispatches "complete"; one stopped
            // early by MusicManager.Play fades out without it.
            if (IsSingleShot && _finished)
            {
                Dispatch.DispatchEvent("complete");
            }

            Destroy(gameObject);
        }
	}

	/// <summary>
	/// Only starts the fade-out; the sources are stopped and the object destroyed in Update once
	/// volume falls below 0.01.
	/// </summary>
	public void Stop()
	{
        _isPlaying = false;
        targetVolume = 0f;
    }
}
