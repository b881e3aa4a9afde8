using UnityEngine;

/// <summary>
/// Transformer for setting an animator trigger at end of transition - see transition base (for in and out transition):
/// </summary>
public class PanelTransitionSetAnimTrigger : PanelTransitionBase
{
	public Animator animator;
	public string inTriggerName;
	public string outTriggerName;

	string triggerName = string.Empty;

	protected override void Initialize()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}

		base.Initialize();
	}

	public override void PlayIn()
	{
		triggerName = inTriggerName;

		base.PlayIn();
	}

	public override void PlayOut()
	{
		triggerName = outTriggerName;

		base.PlayOut();
	}

	public override bool OnComplete()
	{
		// A null trigger name passes this check and reaches SetTrigger.
		if (triggerName != string.Empty)
		{
			animator.SetTrigger(triggerName);
		}

		return base.OnComplete();
	}
}
