/*
 * Shows and hides a speech bubble by animating every HideableElement under it. The elements are
 * activated before showing and deactivated once the hide time has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : MonoBehaviour
{
	[SerializeField] private Text _text;
	private HideableElement[] _hideableElements;
	private bool _showing = false;

	[SerializeField]
	private float _showTime = 0.35f;
	[SerializeField]
	private float _hideTime = 0.35f;

	private void Awake()
	{
		// Passing true also finds elements that start inactive, and all of them begin hidden.
		_hideableElements = GetComponentsInChildren<HideableElement>(true);

		foreach (var element in _hideableElements)
		{
			element.gameObject.SetActive(false);
		}
	}

	public void Toggle()
	{
		if (!_showing)
		{
			// Re-shows the bubble with whatever text the field already holds.
			Show(_text.text);
		}
		else
		{
			Hide();
		}
	}

	public void Show(string text)
	{
		_text.text = text;

		// Calling Show while already showing only replaces the text, with no animation or sound.
		if (!_showing)
		{
			foreach (var element in _hideableElements)
			{
				element.gameObject.SetActive(true);
				element.SetShowing(true, _showTime);
			}

			_showing = true;
			SFXManager.Instance.Play("SpeechBubble", "UI");
		}
	}

	public void Hide()
	{
		if (_showing)
		{
			foreach (var element in _hideableElements)
			{
				element.SetShowing(false, _hideTime);
			}

			_showing = false;

			StartCoroutine(DelayedDisable());
		}
	}

	/// <summary>
	/// If Show runs again before this wait ends, the elements are left active once it
	/// finishes.
	/// </summary>
	public IEnumerator DelayedDisable()
	{
		yield return new WaitForSeconds(_hideTime);
		if (_showing)
		{
			yield break;
		}
		foreach (var element in _hideableElements)
		{
			element.gameObject.SetActive(false);
		}
	}
}
