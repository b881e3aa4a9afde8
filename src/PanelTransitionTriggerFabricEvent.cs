/*
 * Posts a Fabric audio event when a play finishes: the in name after PlayIn, the out name after
 * PlayOut.
 */
using Fabric;
using UnityEngine;

public class PanelTransitionTriggerFabricEvent : PanelTransitionBase
{
	public string audioInFabricEventName;
	public string audioOutFabricEventName;

	string fabricEventName = string.Empty;

	public override void PlayIn()
	{
		fabricEventName = audioInFabricEventName;
		base.PlayIn();
	}

	public override void PlayOut()
	{
		fabricEventName = audioOutFabricEventName;
		base.PlayOut();
	}

	protected override bool Transition()
	{
		return base.Transition();
	}

	public override bool OnComplete()
	{
		// Posts whichever name the most recent PlayIn or PlayOut selected.
		EventManager.Instance.PostEvent(fabricEventName);
		return base.OnComplete();
	}
}
