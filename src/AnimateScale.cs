using UnityEngine;

/// <summary>
/// Animates the local scale from start to end (see EasedAnimation).
/// </summary>
public class AnimateScale : EasedAnimation
{
	protected override void Apply(Vector3 value)
	{
		transform.localScale = value;
	}
}
