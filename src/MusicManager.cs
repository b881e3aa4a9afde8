/*
 * Singleton that plays one music track at a time, created on first access, loading track prefabs
 * from Resources by name and parenting them under itself. Play stops the old track, which fades
 * and destroys itself, and remembers that track's id, so PlaySingleShot can return to it when the
 * single-shot track dispatches "complete". Volume setters change only a target; Update eases the
 * current value toward it and pushes it to the playing track.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class MusicManager : MonoBehaviour
{
	const string MUSIC_DIRECTORY = "Audio/Music/";

	#region Singleton

	private static MusicManager _instance;
	public static MusicManager Instance
	{
		get 
		{
			// First access creates a GameObject named MusicManager carrying this component.
			if(_instance == null)
			{
				GameObject go = new GameObject("MusicManager");
				_instance = go.AddComponent<MusicManager>();
			}

			return _instance;
		}
	}

	#endregion Singleton

	#region Properties

	MusicTrack currentTrack;

	float currentVolume = 0.6f;
	float targetVolume = 0.6f;

    private string prevTrackID = null;

	/// <summary>
	/// While muted, any set forces the target to 0; get returns the smoothed current value, not the
	/// target.
	/// </summary>
	public float Volume
	{
		set 
		{
			if (Mute)
            {
                targetVolume = 0f;
            }
            else
            {
                targetVolume = value;
            }
		}

        get
        {
            return currentVolume;
        }
	}

    private bool _mute = false;
    public bool Mute
    {
        set
        {
            // _mute is stored before Volume is set so the Volume setter sees the new state;
            // unmuting restores 0.6, not the volume in use before muting.
            _mute = value;

            if (value)
                Volume = 0f;
            else
                Volume = 0.6f;
        }

        get
        {
            return _mute;
        }
    }

    public string CurrentTrackId
    {
        get
        {
            if (currentTrack != null)
            {
                return currentTrack.Id;
            }
            return string.Empty;
        }
    }

    #endregion Properties

    public void Play(string trackName)
	{
		if (string.IsNullOrEmpty(trackName))
        {
            return;
        }

		if (currentTrack != null)
		{
			// Asking for the track already playing does nothing, so it is not restarted.
			if (currentTrack.Id == trackName)
            {
                return;
            }

            currentTrack.Stop();
            prevTrackID = currentTrack.Id;
        }

		// The name must match a prefab under Resources/Audio/Music with a MusicTrack component.
		UnityEngine.Object asset = Resources.Load (MUSIC_DIRECTORY + trackName);
		GameObject object_ = Instantiate (asset, transform) as GameObject;

		object_.name = trackName;

		currentTrack = object_.GetComponent<MusicTrack> ();

		currentTrack.Play (); 
	}

	public void PlaySingleShot(string trackId)
	{
		Play (trackId);
		// The listener is added after Play so it attaches to the new track; if Play returned early
		// (empty or already playing), it goes on the existing track.
		currentTrack.Dispatch.AddEventListener("complete", OnSingleShotComplete);
	}

	void OnSingleShotComplete()
	{
		Play (prevTrackID);
	}

	public void Update()
	{
        if (currentTrack != null && currentTrack.IsPlaying)
        {
            // The manager's smoothed volume becomes the track's target, which the track smooths
            // again.
            currentTrack.Volume = Volume;
        }

		// Each frame closes 20% of the gap, e.g. from 0.6 toward 0: 0.48, 0.384, approaching 0
		// without reaching it.
		currentVolume += (targetVolume - currentVolume) * 0.2f;
	}
}
