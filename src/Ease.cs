using UnityEngine;

/// <summary>
/// Penner-style easing functions. Each takes the elapsed time t, the start value b, the change c
/// (end minus start) and the total time d, and returns the eased value; t = 0 gives b and t = d
/// gives b + c.
/// </summary>
public static class Ease
{
	/// <summary>
	/// Overshoot used by the Back functions; about ten percent past the end.
	/// </summary>
	const float BACK_OVERSHOOT = 1.70158f;

	public static float Linear(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	public static float SineEaseIn(float t, float b, float c, float d)
	{
		return -c * Mathf.Cos(t / d * (Mathf.PI / 2f)) + c + b;
	}

	public static float SineEaseOut(float t, float b, float c, float d)
	{
		return c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
	}

	public static float SineEaseInOut(float t, float b, float c, float d)
	{
		return -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
	}

	public static float QuadEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t + b;
	}

	public static float QuadEaseOut(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2f) + b;
	}

	public static float QuadEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t + b;
		}
		t -= 1f;
		return -c / 2f * (t * (t - 2f) - 1f) + b;
	}

	public static float CubicEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * t + b;
	}

	public static float CubicEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * t + 1f) + b;
	}

	public static float CubicEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t * t + b;
		}
		t -= 2f;
		return c / 2f * (t * t * t + 2f) + b;
	}

	public static float QuartEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * t * t + b;
	}

	public static float QuartEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return -c * (t * t * t * t - 1f) + b;
	}

	public static float QuartEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t * t * t + b;
		}
		t -= 2f;
		return -c / 2f * (t * t * t * t - 2f) + b;
	}

	public static float QuintEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * t * t * t + b;
	}

	public static float QuintEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * t * t * t + 1f) + b;
	}

	public static float QuintEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t * t * t * t + b;
		}
		t -= 2f;
		return c / 2f * (t * t * t * t * t + 2f) + b;
	}

	/// <summary>
	/// The exponential curves are pinned to their end points, since 2^(-10) is not exactly zero.
	/// </summary>
	public static float ExpoEaseIn(float t, float b, float c, float d)
	{
		return t <= 0f ? b : c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
	}

	public static float ExpoEaseOut(float t, float b, float c, float d)
	{
		return t >= d ? b + c : c * (-Mathf.Pow(2f, -10f * t / d) + 1f) + b;
	}

	public static float ExpoEaseInOut(float t, float b, float c, float d)
	{
		if (t <= 0f)
		{
			return b;
		}
		if (t >= d)
		{
			return b + c;
		}
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * Mathf.Pow(2f, 10f * (t - 1f)) + b;
		}
		t -= 1f;
		return c / 2f * (-Mathf.Pow(2f, -10f * t) + 2f) + b;
	}

	/// <summary>
	/// Pulls back below the start before heading for the end.
	/// </summary>
	public static float BackEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT) + b;
	}

	/// <summary>
	/// Overshoots the end and settles back onto it.
	/// </summary>
	public static float BackEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * ((BACK_OVERSHOOT + 1f) * t + BACK_OVERSHOOT) + 1f) + b;
	}

	public static float BackEaseInOut(float t, float b, float c, float d)
	{
		float s = BACK_OVERSHOOT * 1.525f;
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * (t * t * ((s + 1f) * t - s)) + b;
		}
		t -= 2f;
		return c / 2f * (t * t * ((s + 1f) * t + s) + 2f) + b;
	}
}
