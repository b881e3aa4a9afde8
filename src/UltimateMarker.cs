/*
 * Idle motion for a locked ultimate's marker: it spins and bobs the model container and exposes
 * its camera framing to UltimateTile.
 */
using UnityEngine;

public class UltimateMarker : MonoBehaviour
{
	[SerializeField]
	private Transform _focus;

	[SerializeField]
	private Transform _modelContainer;
	
	[SerializeField]
	private float _cameraDistance = 5f;
	
	[SerializeField]
	private float _cameraAngle = 5f;
	
	private float _time;
	
	public Transform FocusTarget { get { return _focus; } }
	public float CameraDistance { get { return _cameraDistance; } }
	public float CameraAngle { get { return _cameraAngle; } }
	public Transform ModelContainer { get { return _modelContainer; } }
	
	private void Update()
	{
		// _time wraps within [0,1) every 1/0.6 ≈ 1.67 s, giving one ±0.02 sine bob per cycle. The
		// spin of 60 degrees per second makes a full turn every 6 s.
		_time = (_time + Time.deltaTime * 0.6f) % 1.0f;
		
		_modelContainer.Rotate(Vector3.up, 60f * Time.deltaTime);
		_modelContainer.transform.localPosition = new Vector3(
			0f, Mathf.Sin(_time * 2.0f * Mathf.PI) * 0.02f, 0f
		);
	}
}
