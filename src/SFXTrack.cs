using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One sound effect, made from an AudioClip as a prefab with an AudioSource. It plays once (after
/// an optional delay) or loops, follows the object that made the sound, and tells its complete
/// listeners when a single play has run the clip's length or a stopped loop has faded out.
/// SFXManager sets its volume and mute every frame.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SFXTrack : MonoBehaviour
{
	/// <summary>
	/// Seconds a stopped loop takes to fade to silence.
	/// </summary>
	[SerializeField]
	private float _loopFadeOutTime = 0.25f;

	private AudioSource _audio;
	private UnityAction<SFXTrack> _onComplete;
	private GameObject _source;

	private float _delay;
	private float _remaining;
	private bool _started;
	private bool _playing;
	private bool _looping;
	private bool _stopping;
	private float _fade = 1f;
	private float _volume = 1f;
	private bool _mute;

	public bool DestroyByManager { get; private set; }

	public float Volume
	{
		set
		{
			_volume = value;
			ApplyVolume();
		}
	}

	public bool Mute
	{
		set
		{
			_mute = value;
			ApplyVolume();
		}
	}

	AudioSource Source
	{
		get
		{
			if (_audio == null)
			{
				_audio = GetComponent<AudioSource>();
			}
			return _audio;
		}
	}

	/// <summary>
	/// Plays the clip once after delay seconds, placed at source when one is given.
	/// </summary>
	public void Play(float delay, GameObject source, bool destroyByManager)
	{
		DestroyByManager = destroyByManager;
		_source = source;
		_looping = false;
		Source.loop = false;
		Begin(delay);
	}

	/// <summary>
	/// Loops the clip until StopLoop; loops are always cleared by their complete listener.
	/// </summary>
	public void PlayLoop(GameObject source)
	{
		_source = source;
		_looping = true;
		_stopping = false;
		Source.loop = true;
		Begin(0f);
	}

	/// <summary>
	/// Fades the loop out, then stops it and completes.
	/// </summary>
	public void StopLoop()
	{
		_stopping = true;
	}

	public void AddCompleteListener(UnityAction<SFXTrack> listener)
	{
		_onComplete += listener;
	}

	void Begin(float delay)
	{
		_delay = delay;
		_started = false;
		_playing = true;
		_fade = 1f;
		ApplyVolume();
		FollowSource();
	}

	void Update()
	{
		if (!_playing)
		{
			return;
		}

		FollowSource();

		if (!_started)
		{
			_delay -= Time.deltaTime;
			if (_delay > 0f)
			{
				return;
			}
			_started = true;
			_remaining = Source.clip != null ? Source.clip.length : 0f;
			Source.Play();
			return;
		}

		if (_looping)
		{
			if (_stopping)
			{
				_fade = _loopFadeOutTime > 0f ? Mathf.MoveTowards(_fade, 0f, Time.deltaTime / _loopFadeOutTime) : 0f;
				ApplyVolume();
				if (_fade <= 0f)
				{
					Complete();
				}
			}
			return;
		}

		_remaining -= Time.deltaTime;
		if (_remaining <= 0f)
		{
			Complete();
		}
	}

	void Complete()
	{
		_playing = false;
		Source.Stop();
		if (_onComplete != null)
		{
			_onComplete(this);
		}
	}

	/// <summary>
	/// The sound stays where its source was if the source goes away.
	/// </summary>
	void FollowSource()
	{
		if (_source != null)
		{
			transform.position = _source.transform.position;
		}
	}

	void ApplyVolume()
	{
		Source.volume = _mute ? 0f : _volume * _fade;
	}
}
