/*
 * Circles the _bubble image around its local origin with radius _maxMovement. It advances a phase
 * that wraps once per period.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatyBubble : MonoBehaviour
{
	[SerializeField] private Image _bubble;
	[SerializeField] public float _maxMovement = 5.0f;

	private const float _minPeriod = 2.0f;
	private const float _periodRange = 3.0f;

	private float _xPeriod;
	private float _yPeriod;
	private float _xTime;
	private float _yTime;

	private void Awake()
	{
		// Each instance draws a period between 2 and 5 seconds and a random starting phase, so
		// several bubbles drift out of step.
		_xPeriod = _minPeriod + Random.value * _periodRange;
		_yPeriod = _minPeriod + Random.value * _periodRange;

		_xTime = Random.value;
		_yTime = Random.value;
	}

	private void Update()
	{
		_xTime += Time.deltaTime / _xPeriod;
		// The phase stays in [0,1): for example, 0.98 plus 0.05 wraps to 0.03, which is one full
		// turn.
		_xTime %= 1.0f;
		_yTime += Time.deltaTime / _yPeriod;
		_yTime %= 1.0f;

		var xLerp = Mathf.Cos(_xTime * Mathf.PI * 2);
		var yLerp = Mathf.Sin(_xTime * Mathf.PI * 2);

		_bubble.transform.localPosition = new Vector3(xLerp, yLerp, 0) * _maxMovement;
	}
}
