/*
 * Spins this object around a local axis at a set rate. It can also scale that rate by a curve
 * evaluated on its distance from a target object.
 */
using UnityEngine;

public class OrbitObject : MonoBehaviour 
{

	[SerializeField] private Transform 		_targetObject;
	
	[SerializeField] private bool 			_distanceRelativeTurning = false;
	[SerializeField] private AnimationCurve _distanceRelativeCurve;
	
	
	[SerializeField] private 	Vector3		 _axis = Vector3.up;
	[SerializeField] private	float 		 _degreesPerSecond = 60;

	
	void Update () 
	{
		
		if(!_distanceRelativeTurning)
		{
			transform.Rotate (_axis, _degreesPerSecond * Time.deltaTime);
		}
		else	
		{
			// The distance is taken between local positions, so it only matches the real gap when
			// both share a parent space.
			transform.Rotate(_axis, _degreesPerSecond * _distanceRelativeCurve.Evaluate((transform.localPosition - _targetObject.localPosition).magnitude) * Time.deltaTime);
		}
	}
}
