/*
 * Fades every CanvasRenderer under this object between 0 and 1. PlayIn sets all of them to 0 and
 * raises them; PlayOut sets all of them to 1 and lowers them. It always restarts from the fixed
 * end value, not the current alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTransitionCanvasRendererAlphaFade : PanelTransitionBase
{
	CanvasRenderer[] graphic;

	float targetValue = 1;
	float lerpValue;
	float initialValue;

	protected override void Initialize()
	{
		// Collects renderers on this object and all descendants present now; renderers added later
		// are not faded.
		graphic = GetComponentsInChildren<CanvasRenderer>();

		if (!isInitialized)
		{
			for (int i = 0; i < graphic.Length; i++)
			{
				// initialValue is still 0 on the first call, so every renderer starts transparent.
				graphic[i].SetAlpha(initialValue);
			}
		}

		base.Initialize();
	}

	public override void PlayIn()
	{
		targetValue = 1f;
		initialValue = 0f;

		// Covers a play that arrives before Initialize has run.
		if (graphic == null) Initialize();

		for (int i = 0; i < graphic.Length; i++)
		{
			graphic[i].SetAlpha(initialValue);
		}

		base.PlayIn();
	}

	public override void PlayOut()
	{
		targetValue = 0f;
		initialValue = 1f;

		if (graphic == null) Initialize();

		for (int i = 0; i < graphic.Length; i++)
		{
			graphic[i].SetAlpha(1);
		}

		base.PlayOut();
	}

	protected override bool Transition()
	{
		lerpValue = (curTime - initTime) / (endTime - initTime);

		for (int i = 0; i < graphic.Length; i++)
		{
			graphic[i].SetAlpha(Mathf.Lerp(initialValue, targetValue, lerpValue));
		}

		return base.Transition();
	}

	public override bool OnComplete()
	{
		if (graphic == null) return base.OnComplete();
		for (int i = 0; i < graphic.Length; i++)
		{
			// Mathf.Lerp clamps progress, and the last frame's progress is at least 1, so this
			// lands on targetValue.
			graphic[i].SetAlpha(Mathf.Lerp(initialValue, targetValue, lerpValue));
		}

		return base.OnComplete();
	}
}
