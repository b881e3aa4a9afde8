/*
 * Flies a particle trail from a given position to the button transform along a wobbling path, then
 * invokes onReachedButton and hides itself. Start caches the particle system and per-instance
 * noise values, then deactivates the object. TravelFrom reactivates it and runs the travel
 * coroutine, and Abort cancels it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class TreasureTrail : MonoBehaviour {
	public Transform button;
	public float speed = 1;

	void Start () {
		ps = GetComponent<ParticleSystem>();
		noiseSeedA = Random.Range(0f, 100f);
		noiseSeedB = Random.Range(0f, 100f);
		randomSpeed = Random.Range(1f, 3f);

		gameObject.SetActive(false);
	}

	public Coroutine TravelFrom (Vector3 position) {
		gameObject.SetActive(true);
		return StartCoroutine(TravelFromTo(position, button));
	}

	IEnumerator TravelFromTo (Vector3 start, Transform end) {
		transform.position = start;

		ps.Clear();
		// Existing particles are cleared before emitting from the new start point.
		yield return new WaitForSeconds(0.2f);
		ps.Play();

		float t = 0;
		while (t < 1) {
			transform.position = Lerp(start, end.position, t);
			yield return null;
			// Speed sets the trip length: speed 1 takes about one second, speed 2 about half.
			t += Time.deltaTime * speed;
		}
		// The loop exits with t past 1, so the end point is set exactly here.
		transform.position = Lerp(start, end.position, 1);
		onReachedButton.Invoke();

		ps.Stop();

		// Emission has stopped, but live particles are left a second before the object hides.
		yield return new WaitForSeconds(1);
		gameObject.SetActive(false);
	}

	Vector3 Lerp (Vector3 a, Vector3 b, float t) {

		a.z++;
		b.z++;		
		Vector3 dir = (b - a).normalized;
		// Perpendicular to the path in the XY plane.
		Vector3 normal = new Vector3(dir.y, -dir.x);

		// Both strengths are zero at t 0 and 1, so every trip begins and ends on the line. For
		// example, at t 0.5 the noise offset is at full weight while the side sway of 0.3 times
		// sin(2π) is zero.
		float abStrength = Mathf.Sin(t * Mathf.PI);
		float cStrength = Mathf.Sin(t * Mathf.PI * 4) * 0.3f;

		float time = Time.timeSinceLevelLoad;
		Vector3 c = new Vector3(
			Mathf.PerlinNoise(t * randomSpeed, time * randomSpeed + noiseSeedA) - 0.5f,
			Mathf.PerlinNoise(t * randomSpeed + 7, time * randomSpeed + noiseSeedB) - 0.5f
		);

		return 
			Vector3.Lerp(a,b,t)
			+ normal * cStrength 
			+ c * abStrength;
	}

	float noiseSeedA;
	float noiseSeedB;
	float randomSpeed;

	public UnityEvent onReachedButton;
	
	ParticleSystem ps;

	public void Abort() {		
		StopAllCoroutines();
		ps.Stop();
		gameObject.SetActive(false);
	}
}
