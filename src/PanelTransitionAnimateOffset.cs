/*
 * Slides a RectTransform away from the anchored position it had at Awake by a curve-weighted
 * offset, timed by PanelTransitionBase. PlayIn and PlayOut pick the offset and curve and snap to
 * the curve's value at progress 0. The base Update then calls Transition each frame, which sets
 * position = initialPosition + curve(progress) × offset. OnComplete evaluates the curve at the
 * clamped progress, so it lands exactly on the curve's end value.
 */
using UnityEngine;

/// <summary>
/// Transformer value script for sliding X-wise on the Unity UI screen.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class PanelTransitionAnimateOffset : PanelTransitionBase
{
	public Vector2 inOffset;
	public Vector2 outOffset;

	/// <summary>
	/// With the default in curve (1 at time 0, 0 at time 1), the rect starts a full inOffset away
	/// and ends at rest. The default out curve runs the other way.
	/// </summary>
	[SerializeField]
	public AnimationCurve inCurve = AnimationCurve.Linear(0, 1, 1, 0);
	[SerializeField]
	public AnimationCurve outCurve = AnimationCurve.Linear(0, 0, 1, 1);

	Vector2 offset;
	AnimationCurve curve;

	RectTransform rectTransform;
	/// <summary>
	/// Every offset is measured from this value, which is captured once in Awake.
	/// </summary>
	Vector2 initialPosition;

	float lerpValue;
	/// <summary>
	/// initialValue stays 0 and targetValue stays 1, so Mathf.Lerp here just returns lerpValue
	/// clamped to 0..1.
	/// </summary>
	float initialValue;
	float targetValue = 1;

	void Awake()
	{
		rectTransform = (RectTransform)transform;
		initialPosition = rectTransform.anchoredPosition;
	}

	public override void PlayIn()
	{
		offset = inOffset;
		curve = inCurve;
		lerpValue = 0;

		if (rectTransform != null)
			rectTransform.anchoredPosition = initialPosition + curve.Evaluate(Mathf.Lerp(initialValue, targetValue, lerpValue)) * offset;
		base.PlayIn();
	}

	public override void PlayOut()
	{
		offset = outOffset;
		curve = outCurve;
		lerpValue = 0;

		if (rectTransform != null)
			rectTransform.anchoredPosition = initialPosition + curve.Evaluate(Mathf.Lerp(initialValue, targetValue, lerpValue)) * offset;
		base.PlayOut();
	}

	protected override bool Transition()
	{
		// Progress is elapsed time over duration. For example, initTime 10, endTime 10.5 and
		// curTime 10.25 give 0.5. It is not clamped, so the last frame can pass 1.
		lerpValue = (curTime - initTime) / (endTime - initTime);

		rectTransform.anchoredPosition = initialPosition + curve.Evaluate(lerpValue) * offset;

		return base.Transition();
	}

	public override bool OnComplete()
	{
		rectTransform.anchoredPosition = initialPosition + curve.Evaluate(Mathf.Lerp(initialValue, targetValue, lerpValue)) * offset;
		return base.OnComplete();
	}
}
