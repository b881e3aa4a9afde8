using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transition for blocking world interaction (for in and out transition - see panelTransitionBase)
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class PanelTransitionDisableWorldInteraction : PanelTransitionBase
{
	/// <summary>
	/// Overrides without calling base, so no timing runs and TransitionComplete never fires;
	/// Panel's Update timeout ends waits on it.
	/// </summary>
	public override void PlayIn()
	{
		HZViewEventBus.Instance.OnAddInputBlocker.PublishIfValid();
	}

	public override void PlayOut()
	{
		HZViewEventBus.Instance.OnRemoveInputBlocker.PublishIfValid();
	}
}
