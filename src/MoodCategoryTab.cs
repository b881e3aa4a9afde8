/*
 * Colours a category tab after a mood, sizes it through its layout element, and animates it in or
 * out as the current tab. Current starts a coroutine that scales the tab's height and the
 * highlight dot together over a quarter second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MoodCategoryTab : MonoBehaviour
{
	[SerializeField]
	private LayoutElement _layoutElement;

	[SerializeField]
	private GameObject _tab;

	[SerializeField]
	private Image _fillImage;

	[SerializeField]
	private Image _highlightDotImage;

	private Color _moodColor;

	private bool _current;

	public void Init (Mood mood, float width, float height)
	{
		_moodColor = MoodColors.GetColor(mood);

		_fillImage.color = _moodColor;
		_highlightDotImage.color = _moodColor;

		_layoutElement.preferredWidth = width;
		_layoutElement.preferredHeight = height;
	}

	public void FillAmount(float percent)
	{
		_fillImage.fillAmount = percent;
	}

	public void Current (bool isCurrent)
	{
		// Repeated calls with the same state start no new animation.
		if (isCurrent == _current)
		{
			return;
		}

		_current = isCurrent;

		if (isCurrent)
		{
			StartCoroutine(ScaleDot(0.25f, 1f, 1f));
		}
		else
		{
			StartCoroutine(ScaleDot(0.25f, 0f, 0f));
		}
	}

	/// <summary>
	/// Interpolates from whatever scale the objects have when the coroutine starts, so it can begin
	/// partway through an earlier animation. It uses unscaled real time, so it still runs while
	/// Time.timeScale is zero.
	/// </summary>
	private IEnumerator ScaleDot(float completeTime, float targetYScale, float targetScale)
	{
		Vector3 startY = _tab.transform.localScale;
		Vector3 start = _highlightDotImage.transform.localScale;

		float finalY = targetYScale - _tab.transform.localScale.y;
		float final = targetScale - _highlightDotImage.transform.localScale.x;

		float percent = 0;
		float lastTime = Time.realtimeSinceStartup;
		float currenttime = 0;

		// Waiting one frame first makes the first measured step one frame long.
		yield return null;

		while (percent < 1)
		{
			float diff = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			currenttime += diff;

			// Example: with completeTime 0.25 and 0.1 seconds elapsed, percent is 0.4, so a dot
			// going from 0 to 1 is at scale 0.4. Clamping to 1 ends on the exact target and exits
			// the loop.
			percent = currenttime/completeTime;

			if (percent > 1)
			{
				percent = 1;
			}

			Vector3 yscale = new Vector3(startY.x, startY.y, startY.z);
			yscale.y += (finalY * percent);
			_tab.transform.localScale = yscale;

			Vector3 scale = new Vector3(start.x, start.y, start.z);
			// The dot's x change is applied to all three axes, so the dot scales uniformly from
			// its start.
			scale.x += (final * percent);
			scale.y += (final * percent);
			scale.z += (final * percent);
			_highlightDotImage.transform.localScale = scale;

			yield return null;
		}
	}
}
