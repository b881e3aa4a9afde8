/*
 * Moves this object's world position toward a target over a set duration, with the eased amount
 * taken from an animation curve. Either start call records the target and resets the clock, and
 * Update then advances the move every frame. A zero duration, which is also the value before any
 * start call, makes each frame jump straight to the stored target.
 */
using UnityEngine;

public class AnimateToPosition : MonoBehaviour 
{
	private Vector3 _targetPosition;
	private Transform _from;
	private float _elapsed;
	private float _duration;
	
	[SerializeField] private AnimationCurve _movementCurve = AnimationCurve.EaseInOut(0,0,1,1);
	
	public void StartMovementTo(Transform target, float duration)
	{
		_from = transform;
		
		_targetPosition = target.position;
		_duration = duration;
		
		_elapsed = 0;
	}
	
	public void StartMovementTo(Vector3 target, float duration)
	{
		_from = transform;
		
		_targetPosition = target;
		_duration = duration;
		
		_elapsed = 0;
	}
	
		
	void Update () 
	{
		_elapsed += Time.deltaTime;

	    if(_elapsed < _duration)
		{
			float t = (_elapsed / _duration);
			// The start point is this object's own current position, read again every frame, so
			// each frame covers the curve's fraction of the distance still left.
			transform.position = Vector3.Lerp (_from.position, _targetPosition, _movementCurve.Evaluate(t));
		}
		else
		{
			transform.position = _targetPosition;
		}
	}
}
