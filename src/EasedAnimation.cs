using UnityEngine;

/// <summary>
/// Plays an eased animation from start to end over time seconds after delay, with the easeType
/// curve eased at the easeMode end; subclasses apply the value. Set up right after AddComponent:
/// with playOnEnable it plays once the fields are in (at Start) and again each time it is enabled,
/// and with initializeToStart it sits at start during the delay.
/// </summary>
public abstract class EasedAnimation : MonoBehaviour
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
			Apply(start);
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
			Apply(end);
			_playing = false;
			Finished();
			return;
		}

		Apply(Vector3.LerpUnclamped(start, end, _ease(_elapsed, 0f, 1f, time)));
	}

	protected abstract void Apply(Vector3 value);

	/// <summary>
	/// Runs each time the animation reaches the end.
	/// </summary>
	protected virtual void Finished()
	{
	}
}
