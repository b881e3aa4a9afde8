using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene overlay that speaks the onboarding lines: one text box at the left beside the guide and
/// one at the centre of the screen. A line stays until the player taps its box, which runs the
/// callback given with it; callbacks chain the next line or call HideAllText. It also blocks world
/// input for the onboarding dialogs that need it.
/// </summary>
public class OnboardingManager : MonoBehaviour
{
	public enum Placement
	{
		Left,
		Center
	}

	static OnboardingManager _instance;
	/// <summary>
	/// Found in the scene on first use, like DialogManager.
	/// </summary>
	public static OnboardingManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<OnboardingManager>();
			}
			return _instance;
		}
	}

	[SerializeField]
	private GameObject _leftTextBox;
	[SerializeField]
	private Text _leftText;
	[SerializeField]
	private GameObject _centerTextBox;
	[SerializeField]
	private Text _centerText;
	/// <summary>
	/// The guide beside the left text box.
	/// </summary>
	[SerializeField]
	private GameObject _guide;
	[SerializeField]
	private float _fadeTime = 0.25f;

	private Action _onDismiss;
	private bool _inputDisabled;

	/// <summary>
	/// The key of the line showing, or null when no line shows.
	/// </summary>
	public string CurrentText { get; private set; }

	void Awake()
	{
		_instance = this;
		_leftTextBox.SetActive(false);
		_centerTextBox.SetActive(false);
		_guide.SetActive(false);
	}

	/// <summary>
	/// Shows the translated line for key in the box of the placement, hiding the other box.
	/// onDismiss runs when the player taps the box.
	/// </summary>
	public void ShowText(string key, Placement placement, Action onDismiss)
	{
		CurrentText = key;
		_onDismiss = onDismiss;

		string copy = Translator.Instance.GetCopy(key);
		bool left = placement == Placement.Left;
		_leftText.text = left ? copy : string.Empty;
		_centerText.text = left ? string.Empty : copy;

		ShowBox(_leftTextBox, left);
		ShowBox(_centerTextBox, !left);
	}

	/// <summary>
	/// Hides both boxes and drops the pending callback. The guide stays as she is.
	/// </summary>
	public void HideAllText()
	{
		CurrentText = null;
		_onDismiss = null;
		ShowBox(_leftTextBox, false);
		ShowBox(_centerTextBox, false);
	}

	/// <summary>
	/// Wired to both text boxes. The callback is cleared before it runs, since it usually shows
	/// the next line with a callback of its own.
	/// </summary>
	public void OnTextClick()
	{
		if (CurrentText == null)
		{
			return;
		}

		Action onDismiss = _onDismiss;
		_onDismiss = null;
		if (onDismiss != null)
		{
			onDismiss();
		}
	}

	public void SetHanazukiShowing(bool showing)
	{
		ShowBox(_guide, showing);
	}

	/// <summary>
	/// Blocks world input until EnableInput. Repeated calls hold one block.
	/// </summary>
	public void DisableInput()
	{
		if (!_inputDisabled)
		{
			_inputDisabled = true;
			HZViewEventBus.Instance.OnAddInputBlocker.Publish();
		}
	}

	/// <summary>
	/// Lifts the block of DisableInput, if one is held.
	/// </summary>
	public void EnableInput()
	{
		if (_inputDisabled)
		{
			_inputDisabled = false;
			HZViewEventBus.Instance.OnRemoveInputBlocker.Publish();
		}
	}

	void ShowBox(GameObject box, bool show)
	{
		if (show == box.activeSelf)
		{
			return;
		}

		if (show)
		{
			box.SetActive(true);
			box.FadeIn(_fadeTime, EaseMode.Out);
		}
		else
		{
			box.SetActive(false);
		}
	}
}
