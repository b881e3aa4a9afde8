/*
 * Slides an arrow container horizontally by copying a tween's value into anchoredPosition each
 * frame, and drops the tween once it reports completion; FlipX mirrors the targets, so Show aims
 * at -100 instead of 100.
 */
using UnityEngine;

public class ConstellationArrowController : MonoBehaviour
{
	#region constants
	private const float SHOW_X = 100f;
	private const float HIDE_X = -100f;
	#endregion

	public RectTransform Container;
	public bool FlipX;

	private BasicTween tween;

	public void Show()
	{
		float showX = SHOW_X;
		if (FlipX)
		{
			showX *= -1f;
		}

		tween = new BasicTween(Container.anchoredPosition.x,
								showX,
								0.35f,
								Ease.ExpoEaseOut,
								0f);
	}

	public void Hide()
	{
		float hideX = HIDE_X;
		if (FlipX)
		{
			hideX *= -1f;
		}

		tween = new BasicTween(Container.anchoredPosition.x,
								hideX,
								0.35f,
								Ease.ExpoEaseOut,
								0f);
	}

	public void Update()
	{
		if (tween != null)
		{
			this.Container.anchoredPosition = new Vector2(tween.value, 0f);
			tween.Update();
			if (tween.IsComplete)
			{
				tween = null;
			}
		}
	}
}
