/*
 * Publishes OnMoodPanelShown on the event bus whenever an in or out play finishes, then raises
 * completion.
 */
using UnityEngine;

public class PanelTransitionSendMoodPanelShowingEvent : PanelTransitionBase
{
	public override bool OnComplete()
	{
		HZViewEventBus.Instance.OnMoodPanelShown.Publish();
		return base.OnComplete();
	}
}
