using UnityEngine;

/// <summary>
/// The Little Dreamer shown on the mood screen while it hands over a treasure: it hovers where it
/// was placed, bobbing up and down.
/// </summary>
public class MoodScreenLittleDreamer : MonoBehaviour
{
	[SerializeField]
	private float _bobHeight = 0.1f;
	/// <summary>
	/// Bobs per second.
	/// </summary>
	[SerializeField]
	private float _bobSpeed = 0.5f;

	private Vector3 _restPosition;
	private float _phase;

	void Start()
	{
		_restPosition = transform.localPosition;
	}

	void Update()
	{
		// The phase wraps at one, so it stays small however long the screen is open.
		_phase = (_phase + Time.deltaTime * _bobSpeed) % 1f;
		transform.localPosition = _restPosition + Vector3.up * (Mathf.Sin(_phase * 2f * Mathf.PI) * _bobHeight);
	}
}
