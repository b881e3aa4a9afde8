using UnityEngine;

/// <summary>
/// Animates the anchored position of its RectTransform from start to end over time seconds after delay, with the
/// easeType curve eased at the easeMode end. Set up right after AddComponent: with playOnEnable
/// it plays once the fields are in (at Start) and again each time it is enabled, and with
/// initializeToStart it sits at start during the delay.
/// </summary>
public class AnimateAnchoredPosition : MonoBehaviour
{
	public float delay;
	public float time;
	public EaseMode easeMode;
	public EaseType easeType;
	public Vector3 start;
	public Vector3 end;
	public bool initializeToStart;
	public bool playOnEnable;
	/// <summary>
	/// Runs each time the animation reaches the end, given this animation.
	/// </summary>
	public System.Action<MonoBehaviour> doneAction;

	private RectTransform _rect;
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
		_rect = GetComponent<RectTransform>();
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
			if (doneAction != null)
			{
				doneAction(this);
			}
			return;
		}

		Apply(_ease(_elapsed, 0f, 1f, time));
	}

	void Apply(float t)
	{
		_rect.anchoredPosition = Vector3.LerpUnclamped(start, end, t);
	}
}
