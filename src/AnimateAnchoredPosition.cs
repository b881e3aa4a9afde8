using UnityEngine;

/// <summary>
/// Animates the anchored position of its RectTransform from start to end (see EasedAnimation).
/// </summary>
public class AnimateAnchoredPosition : EasedAnimation
{
	/// <summary>
	/// Runs each time the animation reaches the end, given this animation.
	/// </summary>
	public System.Action<MonoBehaviour> doneAction;

	protected override void Apply(Vector3 value)
	{
		GetComponent<RectTransform>().anchoredPosition = value;
	}

	protected override void Finished()
	{
		if (doneAction != null)
		{
			doneAction(this);
		}
	}
}
