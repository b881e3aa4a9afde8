/*
 * Fades a CanvasGroup's alpha toward 1 on PlayIn or 0 on PlayOut, starting from whatever alpha it
 * has at that moment, so an interrupted fade continues from its current value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transformer for fading a canvas group (for in and out transition - see panelTransitionBase)
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class PanelTransitionCanvasGroupFade : PanelTransitionBase
{
	CanvasGroup canvasGroup;

	float targetAlpha;
	float lerpValue;
	float initialAlpha;

	protected override void Initialize()
	{
		canvasGroup = GetComponent<CanvasGroup>();

		// Runs before base.Initialize sets the flag, so alpha is forced to 0 only on the first
		// call.
		if (!isInitialized)
		{
			canvasGroup.alpha = 0f;
		}

		base.Initialize();
	}

	public override void PlayIn()
	{
		targetAlpha = 1f;

		if (canvasGroup != null)
			initialAlpha = canvasGroup.alpha;

		base.PlayIn();
	}

	public override void PlayOut()
	{
		targetAlpha = 0f;

		if (canvasGroup != null)
			initialAlpha = canvasGroup.alpha;

		base.PlayOut();
	}

	protected override bool Transition()
	{
		// With initialAlpha 0.4 fading in, progress 0.5 gives alpha 0.7.
		lerpValue = (curTime - initTime) / (endTime - initTime);
		canvasGroup.alpha = Mathf.Lerp(initialAlpha, targetAlpha, lerpValue);

		return true;
	}

	public override bool OnComplete()
	{
		// Snaps exactly to the target, since the last frame's progress rarely equals 1.
		canvasGroup.alpha = targetAlpha;
		return base.OnComplete();
	}
}
