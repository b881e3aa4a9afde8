/*
 * Shows either a dismiss button or a back button on a panel, depending on whether the HUD was last
 * in game mode. It keeps both buttons from taking input while the panel animates in or out.
 */
using UnityEngine;

public class ConditionalBackAndDismiss : PanelTransitionBase
{
	[SerializeField]
	private CanvasGroup _backButton;
	[SerializeField]
	private CanvasGroup _dismissButton;

	private bool _showDismiss = false;
	private Panel _panel;

	void OnEnable()
	{
		// Only alpha is set here. Which button receives input waits for OnComplete, which uses the
		// stored _showDismiss.
		if (HeadsUpDisplay.Instance.PreviousMode == HeadsUpDisplay.Mode.Game)
		{
			_showDismiss = true;
			HideCanvasGroup(_backButton);
			ShowCanvasGroup(_dismissButton);
		}
		else
		{
			_showDismiss = false;
			HideCanvasGroup(_dismissButton);
			ShowCanvasGroup(_backButton);
		}
	}

	private void HideCanvasGroup(CanvasGroup canvasGroup)
	{
		canvasGroup.alpha = 0f;
	}

	private void ShowCanvasGroup(CanvasGroup canvasGroup)
	{
		canvasGroup.alpha = 1f;
	}

	protected override void Initialize()
	{
		_panel = gameObject.GetComponent<Panel>();

		base.Initialize();
	}

	protected override bool Transition()
	{
		return base.Transition();
	}

	public override void PlayIn()
	{
		// Both buttons ignore raycasts during the transition, so neither can be tapped
		// mid-animation.
		_backButton.blocksRaycasts = false;
		_dismissButton.blocksRaycasts = false;

		base.PlayIn();
	}

	public override void PlayOut()
	{
		_backButton.blocksRaycasts = false;
		_dismissButton.blocksRaycasts = false;

		base.PlayOut();
	}

	public override bool OnComplete()
	{
		// Once the panel has settled, exactly one button takes input: dismiss when coming from
		// game mode, back otherwise.
		_backButton.blocksRaycasts = !_showDismiss;
		_dismissButton.blocksRaycasts = _showDismiss;
		return base.OnComplete();
	}
}
