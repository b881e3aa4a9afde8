using UnityEngine;

/// <summary>
/// A frame-stepped tween from one value to another. The owner calls Update once per frame; value
/// holds the latest result, starting at the from value and staying at the to value once complete.
/// Duration and delay are in seconds of Time.deltaTime.
/// </summary>
public class BasicTween
{
	/// <summary>
	/// The value of the last step, read by owners that apply it before stepping again.
	/// </summary>
	public float value;

	float _from;
	float _to;
	float _duration;
	float _delay;
	float _elapsed;
	EaseFuntion _ease;

	public bool IsComplete { get; private set; }

	public BasicTween(float from, float to, float duration, EaseFuntion ease, float delay = 0f)
	{
		_from = from;
		_to = to;
		_duration = duration;
		_ease = ease;
		_delay = delay;
		value = from;
	}

	/// <summary>
	/// Advances by one frame and returns the new value. The delay is used up first; a zero
	/// duration jumps straight to the end.
	/// </summary>
	public float Update()
	{
		if (IsComplete)
		{
			return value;
		}

		float step = Time.deltaTime;
		if (_delay > 0f)
		{
			_delay -= step;
			if (_delay > 0f)
			{
				return value;
			}
			// What is left of this frame after the delay counts toward the tween.
			step = -_delay;
			_delay = 0f;
		}

		_elapsed += step;
		if (_elapsed >= _duration)
		{
			_elapsed = _duration;
			value = _to;
			IsComplete = true;
		}
		else
		{
			value = _ease(_elapsed, _from, _to - _from, _duration);
		}

		return value;
	}
}
