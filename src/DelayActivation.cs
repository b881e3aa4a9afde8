/*
 * Panel transition that shows or hides a target object when the transition completes, not when it
 * starts. The target starts hidden. Play-in and play-out each set what the next completion
 * applies.
 */
using UnityEngine;

public class DelayActivation : PanelTransitionBase {
	[SerializeField] private GameObject target;
	public bool _showOnPlayIn = true;
	public bool _hideOnPlayOut = true;
	private bool _onComplete = true;

	public DelayActivation() {
	}

	protected override void Initialize() {
		target.SetActive(false);
		base.Initialize();
	}

	public override void PlayIn() {
		_onComplete = _showOnPlayIn;
		base.PlayIn();
	}

	public override void PlayOut() {
		// If hiding on play-out is turned off, completion sets the target active.
		_onComplete = !_hideOnPlayOut;
		base.PlayOut();
	}

	public override bool OnComplete() {
		target.SetActive(_onComplete);
		return base.OnComplete();
	}
}
