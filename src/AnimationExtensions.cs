using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject extensions that animate alpha, scale and position over time with an EaseType curve
/// eased at the EaseMode end. Alpha goes through a CanvasGroup, which is added when missing. A new
/// animation of the same property on the same object replaces the running one. The animations run
/// on one shared hidden object, so they also start on objects that are still inactive.
/// </summary>
public static class AnimationExtensions
{
	enum Property
	{
		Alpha,
		Scale,
		Position,
		UIPosition
	}

	/// <summary>
	/// Runs the coroutines; it lives on its own object that survives scene changes.
	/// </summary>
	class Runner : MonoBehaviour
	{
	}

	static Runner _runner;
	static readonly Dictionary<KeyValuePair<GameObject, Property>, Coroutine> _running = new Dictionary<KeyValuePair<GameObject, Property>, Coroutine>();

	static Runner GetRunner()
	{
		if (_runner == null)
		{
			var go = new GameObject("AnimationExtensions");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<Runner>();
		}
		return _runner;
	}

	public static void SetAlpha(this GameObject target, float alpha)
	{
		GetCanvasGroup(target).alpha = alpha;
	}

	/// <summary>
	/// Fades from transparent to opaque.
	/// </summary>
	public static void FadeIn(this GameObject target, float duration, EaseMode mode, EaseType type = EaseType.Quadratic, float delay = 0f, Action onComplete = null)
	{
		target.AnimateAlphaTo(1f, duration, mode, type, 0f, delay, onComplete);
	}

	/// <summary>
	/// Fades from the current alpha to transparent.
	/// </summary>
	public static void FadeOut(this GameObject target, float duration, EaseMode mode, EaseType type = EaseType.Quadratic, Action onComplete = null)
	{
		target.AnimateAlphaTo(0f, duration, mode, type, null, 0f, onComplete);
	}

	/// <summary>
	/// A null from starts at the current alpha when the animation begins, after the delay. A given
	/// from is applied at once, so the object waits out the delay at that alpha.
	/// </summary>
	public static void AnimateAlphaTo(this GameObject target, float to, float duration, EaseMode mode, EaseType type, float? from = null, float delay = 0f, Action onComplete = null)
	{
		CanvasGroup group = GetCanvasGroup(target);
		if (from.HasValue)
		{
			group.alpha = from.Value;
		}
		Start(target, Property.Alpha, duration, mode, type, delay, onComplete,
			() => group.alpha,
			(a, b, t) => group.alpha = Mathf.LerpUnclamped(a, b, t),
			to);
	}

	/// <summary>
	/// Animates localScale. A null from starts at the current scale.
	/// </summary>
	public static void AnimateScaleTo(this GameObject target, Vector3 to, float duration, EaseMode mode, EaseType type, Vector3? from = null, float delay = 0f, Action onComplete = null)
	{
		Transform transform = target.transform;
		if (from.HasValue)
		{
			transform.localScale = from.Value;
		}
		Start(target, Property.Scale, duration, mode, type, delay, onComplete,
			() => transform.localScale,
			(a, b, t) => transform.localScale = Vector3.LerpUnclamped(a, b, t),
			to);
	}

	/// <summary>
	/// Animates localPosition, or position when worldSpace is true. A null from starts at the
	/// current position.
	/// </summary>
	public static void AnimatePositionTo(this GameObject target, Vector3 to, float duration, EaseMode mode, EaseType type, Vector3? from = null, float delay = 0f, bool worldSpace = false, Action onComplete = null)
	{
		Transform transform = target.transform;
		if (from.HasValue)
		{
			if (worldSpace)
			{
				transform.position = from.Value;
			}
			else
			{
				transform.localPosition = from.Value;
			}
		}
		Start(target, Property.Position, duration, mode, type, delay, onComplete,
			() => worldSpace ? transform.position : transform.localPosition,
			(a, b, t) =>
			{
				if (worldSpace)
				{
					transform.position = Vector3.LerpUnclamped(a, b, t);
				}
				else
				{
					transform.localPosition = Vector3.LerpUnclamped(a, b, t);
				}
			},
			to);
	}

	/// <summary>
	/// Animates the RectTransform's anchoredPosition. A null from starts at the current position.
	/// </summary>
	public static void AnimateUIPositionTo(this GameObject target, Vector2 to, float duration, EaseMode mode, EaseType type, Vector2? from = null, float delay = 0f, Action onComplete = null)
	{
		RectTransform rect = target.GetComponent<RectTransform>();
		if (from.HasValue)
		{
			rect.anchoredPosition = from.Value;
		}
		Start(target, Property.UIPosition, duration, mode, type, delay, onComplete,
			() => rect.anchoredPosition,
			(a, b, t) => rect.anchoredPosition = Vector2.LerpUnclamped(a, b, t),
			to);
	}

	static CanvasGroup GetCanvasGroup(GameObject target)
	{
		CanvasGroup group = target.GetComponent<CanvasGroup>();
		if (group == null)
		{
			group = target.AddComponent<CanvasGroup>();
		}
		return group;
	}

	static void Start<T>(GameObject target, Property property, float duration, EaseMode mode, EaseType type, float delay, Action onComplete,
		Func<T> getStart, Action<T, T, float> apply, T to)
	{
		var key = new KeyValuePair<GameObject, Property>(target, property);
		Runner runner = GetRunner();
		Coroutine running;
		if (_running.TryGetValue(key, out running))
		{
			runner.StopCoroutine(running);
			_running.Remove(key);
		}
		_running[key] = runner.StartCoroutine(Animate(key, duration, GetEase(mode, type), delay, onComplete, getStart, apply, to));
	}

	static IEnumerator Animate<T>(KeyValuePair<GameObject, Property> key, float duration, EaseFuntion ease, float delay, Action onComplete,
		Func<T> getStart, Action<T, T, float> apply, T to)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		// The start is read after the delay, so a chained animation begins where the last ended.
		T from = getStart();
		float elapsed = 0f;
		while (elapsed < duration)
		{
			// A destroyed object ends its animations without completing them.
			if (key.Key == null)
			{
				_running.Remove(key);
				yield break;
			}
			apply(from, to, ease(elapsed, 0f, 1f, duration));
			yield return null;
			elapsed += Time.deltaTime;
		}

		_running.Remove(key);
		if (key.Key == null)
		{
			yield break;
		}
		apply(from, to, 1f);

		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// The easing function for a curve and the end it eases.
	/// </summary>
	public static EaseFuntion GetEase(EaseMode mode, EaseType type)
	{
		switch (type)
		{
			case EaseType.Sine:
				return Pick(mode, Ease.SineEaseIn, Ease.SineEaseOut, Ease.SineEaseInOut);
			case EaseType.Quadratic:
				return Pick(mode, Ease.QuadEaseIn, Ease.QuadEaseOut, Ease.QuadEaseInOut);
			case EaseType.Cubic:
				return Pick(mode, Ease.CubicEaseIn, Ease.CubicEaseOut, Ease.CubicEaseInOut);
			case EaseType.Quartic:
				return Pick(mode, Ease.QuartEaseIn, Ease.QuartEaseOut, Ease.QuartEaseInOut);
			case EaseType.Quintic:
				return Pick(mode, Ease.QuintEaseIn, Ease.QuintEaseOut, Ease.QuintEaseInOut);
			case EaseType.Exponential:
				return Pick(mode, Ease.ExpoEaseIn, Ease.ExpoEaseOut, Ease.ExpoEaseInOut);
			case EaseType.OverAndBack:
				return Pick(mode, Ease.BackEaseIn, Ease.BackEaseOut, Ease.BackEaseInOut);
			default:
				return Ease.Linear;
		}
	}

	static EaseFuntion Pick(EaseMode mode, EaseFuntion easeIn, EaseFuntion easeOut, EaseFuntion easeInOut)
	{
		switch (mode)
		{
			case EaseMode.In:
				return easeIn;
			case EaseMode.Out:
				return easeOut;
			default:
				return easeInOut;
		}
	}
}
