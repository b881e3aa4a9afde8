/*
 * Scales this object's local scale from the scale it had at the start call to a target scale, over
 * a duration shaped by an easing curve. The start scale is captured once, so the curve value maps
 * straight onto the fixed range.
 */
using UnityEngine;

public class AnimateToScale : MonoBehaviour 
{
	private Vector3 _targetScale;
	private Vector3 _startScale;
	private float _elapsed;
	private float _duration;
	
	[SerializeField] private AnimationCurve _movementCurve = AnimationCurve.EaseInOut(0,0,1,1);
	
	public void StartScaling(Vector3 targetScale, float duration)
	{
		_startScale = gameObject.transform.localScale;
		
		_targetScale = targetScale;
		_elapsed = 0;
		_duration = duration;
	}
	
	void Update () 
	{
		_elapsed += Time.deltaTime;
		
		if(_elapsed < _duration)
		{
			float t = (_elapsed / _duration);
			// Interpolation runs only while time remains, and nothing is written once the elapsed
			// time reaches the duration.
			transform.localScale = Vector3.Lerp (_startScale, _targetScale, _movementCurve.Evaluate(t));
		}
	}
}
