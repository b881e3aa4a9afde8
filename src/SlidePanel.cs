using UnityEngine;

/// <summary>
/// A UI piece that slides between its laid-out place (open) and a place offset from it (closed,
/// usually off screen). Open and Close may be called every frame: a call toward the state already
/// targeted does nothing. The optional argument delays the start of the slide.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class SlidePanel : MonoBehaviour
{
	[SerializeField]
	private Vector2 _closedOffset = new Vector2(0f, -300f);
	[SerializeField]
	private float _slideTime = 0.35f;

	private RectTransform _rect;
	private Vector2 _openPosition;
	private bool _initialized;

	private bool _targetOpen;
	private float _delay;
	private float _time;
	private bool _sliding;
	private Vector2 _from;

	/// <summary>
	/// True once an open has finished sliding in.
	/// </summary>
	public bool IsOpen
	{
		get { return _targetOpen && !_sliding; }
	}

	/// <summary>
	/// The open place is the one the panel was laid out at, read on first use.
	/// </summary>
	void EnsureInitialized()
	{
		if (!_initialized)
		{
			_rect = GetComponent<RectTransform>();
			_openPosition = _rect.anchoredPosition;
			_initialized = true;
		}
	}

	public void Open(float delay = 0f)
	{
		EnsureInitialized();
		if (_targetOpen)
		{
			return;
		}
		_targetOpen = true;
		StartSlide(delay);
	}

	public void Close(float delay = 0f)
	{
		EnsureInitialized();
		if (!_targetOpen && !_sliding)
		{
			return;
		}
		_targetOpen = false;
		StartSlide(delay);
	}

	/// <summary>
	/// Closed at once, without sliding.
	/// </summary>
	public void ForceClose()
	{
		EnsureInitialized();
		_targetOpen = false;
		_sliding = false;
		_rect.anchoredPosition = _openPosition + _closedOffset;
	}

	void StartSlide(float delay)
	{
		_delay = delay;
		_time = 0f;
		_sliding = true;
		_from = _rect.anchoredPosition;
	}

	void Update()
	{
		if (!_sliding)
		{
			return;
		}

		if (_delay > 0f)
		{
			_delay -= Time.deltaTime;
			if (_delay > 0f)
			{
				return;
			}
			// The slide starts from wherever the panel is once the delay is over.
			_from = _rect.anchoredPosition;
		}

		_time += Time.deltaTime;
		Vector2 to = _targetOpen ? _openPosition : _openPosition + _closedOffset;
		if (_time >= _slideTime)
		{
			_rect.anchoredPosition = to;
			_sliding = false;
			return;
		}

		float t = _targetOpen
			? Ease.BackEaseOut(_time, 0f, 1f, _slideTime)
			: Ease.QuadEaseIn(_time, 0f, 1f, _slideTime);
		_rect.anchoredPosition = Vector2.LerpUnclamped(_from, to, t);
	}
}
