using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's dialogs. Show makes the dialog visible, fades it in, sets the HUD to the
/// dialog's mode and schedules DelayedShow, where subclasses start their entry animations. Hide
/// cancels a pending DelayedShow and fades the dialog out. NavigateTo and Close move through
/// DialogManager's stack.
/// </summary>
public class HanazukiDialog : Dialog
{
	[SerializeField]
	private bool _cachePrefab = true;
	[SerializeField]
	private bool _keepInMemory = false;
	[SerializeField]
	private float _showTransitionTime = 0.5f;
	[SerializeField]
	private float _hideTransitionTime = 0.5f;
	/// <summary>
	/// Seconds between Show and DelayedShow.
	/// </summary>
	[SerializeField]
	private float _showDelay = 0.1f;
	/// <summary>
	/// When true the whole dialog fades in on Show and out on Hide over the transition times.
	/// </summary>
	[SerializeField]
	private bool _fadeTransitions = false;

	private Coroutine _delayedShow;

	public override bool CachePrefab { get { return _cachePrefab; } }
	public override bool KeepInMemory { get { return _keepInMemory; } }
	public override float ShowTransitionTime { get { return _showTransitionTime; } }
	public override float HideTransitionTime { get { return _hideTransitionTime; } }

	/// <summary>
	/// Hands the game context to the views inside the dialog, since dialogs are created after the
	/// scene's views were injected.
	/// </summary>
	public override void Initialize()
	{
		foreach (var view in GetComponentsInChildren<ViewBehaviour>(true))
		{
			view.SetContextAndInit(GameContext.Instance);
		}
	}

	/// <summary>
	/// A hibernated dialog is off the canvas; it is switched off until shown again.
	/// </summary>
	public override void Hibernate()
	{
		StopDelayedShow();
		gameObject.SetActive(false);
	}

	public override void Show(object message)
	{
		gameObject.SetActive(true);

		if (_fadeTransitions)
		{
			gameObject.AnimateAlphaTo(1f, ShowTransitionTime, EaseMode.Out, EaseType.Quadratic, 0f);
		}

		if (HeadsUpDisplay.Instance != null)
		{
			HeadsUpDisplay.Instance.SetMode(GetTargetMode());
		}

		StopDelayedShow();
		_delayedShow = StartCoroutine(WaitAndDelayedShow());
	}

	public override void Hide()
	{
		StopDelayedShow();

		if (_fadeTransitions)
		{
			gameObject.AnimateAlphaTo(0f, HideTransitionTime, EaseMode.In, EaseType.Quadratic);
		}
	}

	IEnumerator WaitAndDelayedShow()
	{
		yield return new WaitForSeconds(_showDelay);
		_delayedShow = null;
		DelayedShow();
	}

	void StopDelayedShow()
	{
		if (_delayedShow != null)
		{
			StopCoroutine(_delayedShow);
			_delayedShow = null;
		}
	}

	/// <summary>
	/// Runs once the show delay has passed after Show.
	/// </summary>
	protected virtual void DelayedShow()
	{
	}

	/// <summary>
	/// The HUD mode set while this dialog shows; dialogs hide the HUD unless they say otherwise.
	/// </summary>
	protected virtual HeadsUpDisplay.Mode GetTargetMode()
	{
		return HeadsUpDisplay.Mode.None;
	}

	/// <summary>
	/// Goes back when the named dialog is the one under this one. Otherwise the named dialog
	/// takes this one's place, except over the first dialog (the title), which stays under it to
	/// come back to.
	/// </summary>
	public void NavigateTo(string dialogName)
	{
		if (DialogManager.Previous == null)
		{
			DialogManager.PushDialog(dialogName);
		}
		else if (DialogManager.Previous.Name == dialogName)
		{
			DialogManager.GoBack();
		}
		else
		{
			DialogManager.ReplaceDialog(dialogName);
		}
	}

	/// <summary>
	/// Returns to the dialog under this one.
	/// </summary>
	public void Close()
	{
		DialogManager.GoBack();
	}
}
