using UnityEngine;

/// <summary>
/// Animates the local scale from start to end over time seconds after delay, with the
/// easeType curve eased at the easeMode end. Set up right after AddComponent: with playOnEnable
/// it plays once the fields are in (at Start) and again each time it is enabled, and with
/// initializeToStart it sits at start during the delay.
/// </summary>
public class AnimateScale : MonoBehaviour
{
	public float delay;
	public float time;
	public EaseMode easeMode;
	public EaseType easeType;
	public Vector3 start;
	public Vector3 end;
	public bool initializeToStart;
	public bool playOnEnable;

	private bool _started;
	private bool _playing;
	private float _elapsed;
	private EaseFuntion _ease;

	void Start()
	{
		_started = true;
		if (playOnEnable)
		{
			Play();
		}
	}

	void OnEnable()
	{
		if (_started && playOnEnable)
		{
			Play();
		}
	}

	void Play()
	{

		_ease = AnimationExtensions.GetEase(easeMode, easeType);
		_elapsed = -delay;
		_playing = true;
		if (initializeToStart)
		{
			Apply(0f);
		}
	}

	void Update()
	{
		if (!_playing)
		{
			return;
		}

		_elapsed += Time.deltaTime;
		if (_elapsed < 0f)
		{
			return;
		}

		if (_elapsed >= time)
		{
			Apply(1f);
			_playing = false;
			return;
		}

		Apply(_ease(_elapsed, 0f, 1f, time));
	}

	void Apply(float t)
	{
		transform.localScale = Vector3.LerpUnclamped(start, end, t);
	}
}
