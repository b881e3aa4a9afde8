/*
 * Moves a RectTransform away from its starting anchored position by a curve-weighted offset as the
 * transition value advances.
 */
using UnityEngine;

public class ContextualMenuTransitionAnimateOffset : ContextualMenuTransitionBase
{
	public Vector2 offset;

	/// <summary>
	/// With the default curve, the full offset is applied at the start and none at the end.
	/// </summary>
	public AnimationCurve curve = AnimationCurve.Linear(0, 1, 1, 0);

	private RectTransform rectTransform;
	private Vector2 initialPosition;
	private float _transitionValue;

	public override bool IsFullyHidden { get { return _transitionValue <= 0; } }
	public override bool IsFullyVisible { get { return _transitionValue >= Duration; } }

	protected override void Initialize()
	{
		rectTransform = (RectTransform)transform;
		initialPosition = rectTransform.anchoredPosition;

		// The element starts out displaced by the full offset, as a curve value of 1 gives.
		rectTransform.anchoredPosition = initialPosition + offset;

		base.Initialize();
	}

	public override void UpdateTransition(float deltaTime)
	{
		// A negative deltaTime runs the transition backwards. For example, with Duration 0.5 and a
		// value of 0.25, the default curve gives 0.5, so half the offset is applied.
		_transitionValue = Mathf.Clamp(_transitionValue + deltaTime, 0, Duration);

		rectTransform.anchoredPosition = initialPosition + curve.Evaluate(_transitionValue / Duration) * offset;
	}
}
