/*
 * Scales a RectTransform between outScale and inScale along a curve, timed by PanelTransitionBase.
 * PlayIn starts from outScale and PlayOut starts from inScale. Each sets offset to the difference
 * to the other end, so scale = start + curve(progress) × offset. Transition makes the CanvasGroup
 * visible once the delay has passed and scales every frame. OnComplete applies the clamped last
 * progress before signalling completion.
 */
using UnityEngine;

/// <summary>
/// Transformer value script for scaling on the Unity UI screen.
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(CanvasGroup))]
public class PanelTransitionAnimateScale : PanelTransitionBase
{
	public Vector2 inScale = new Vector2(1f, 1f);
	public Vector2 outScale = new Vector2(.3f, .3f);

	[SerializeField]
	public AnimationCurve inCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	[SerializeField]
	public AnimationCurve outCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	CanvasGroup canvasGroup;
	Vector2 offset;
	AnimationCurve curve;

	RectTransform rectTransform;
	Vector2 initialScale;

	float lerpValue;
	float initialValue;
	float targetValue = 1;

	void Awake()
	{
		rectTransform = (RectTransform)transform;
		canvasGroup = GetComponent<CanvasGroup>();

		// PlayIn and PlayOut overwrite this before it is ever read.
		initialScale = outScale;
	}

	public override void PlayIn()
	{
		if (canvasGroup == null)
			canvasGroup = GetComponent<CanvasGroup>();
		// Alpha 0 hides the panel during inDelay; the first Transition after the delay sets it
		// back to 1.
		canvasGroup.alpha = 0;
		initialScale = outScale;
		// With the defaults, outScale 0.3 and inScale 1 give an offset of 0.7, so a curve value of
		// 0.5 yields scale 0.65.
		offset = inScale - initialScale;
		curve = inCurve;
		lerpValue = 0;

		if (rectTransform != null)
			rectTransform.localScale = initialScale + curve.Evaluate(Mathf.Lerp(initialValue, targetValue, lerpValue)) * offset;
		base.PlayIn();
	}

	public override void PlayOut()
	{
		initialScale = inScale;
		offset = outScale - initialScale;
		curve = outCurve;
		lerpValue = 0;

		if (rectTransform != null)
			rectTransform.localScale = initialScale + curve.Evaluate(Mathf.Lerp(initialValue, targetValue, lerpValue)) * offset;
		base.PlayOut();
	}

	protected override bool Transition()
	{
		canvasGroup.alpha = 1f;
		lerpValue = (curTime - initTime) / (endTime - initTime);

		rectTransform.localScale = initialScale + curve.Evaluate(lerpValue) * offset;
		// Returns without calling the base, so TransitionUpdate is never raised for this
		// transition.
		return true;
	}

	public override bool OnComplete()
	{
		rectTransform.localScale = initialScale + curve.Evaluate(Mathf.Lerp(initialValue, targetValue, lerpValue)) * offset;
		return base.OnComplete();
	}
}
