/*
 * Shakes the transform by a fresh random offset every frame, scaled by a curve over the duration,
 * then returns it to its local origin; starting a new shake cancels the running one.
 */
using UnityEngine;
using System.Collections;

public class CameraShaker : MonoBehaviour {

	public void ShakeCamera(AnimationCurve shakeCurve, float duration, float scaleModifier)
	{
		StopAllCoroutines();
		transform.localPosition = Vector3.zero;
		StartCoroutine(ShakeRoutine(shakeCurve, duration, scaleModifier));
	}

	IEnumerator ShakeRoutine(AnimationCurve shakeCurve, float duration, float scaleModifier)
	{
		float lerpValue = 0;

		while(lerpValue < 1)
		{
			// Progress is normalized, so the last frame can evaluate the curve slightly past 1.
			lerpValue += Time.deltaTime / duration;

			Vector3 pos = Random.onUnitSphere * scaleModifier * shakeCurve.Evaluate(lerpValue);

			transform.localPosition = pos;

			yield return null;
		}

		transform.localPosition = Vector3.zero;
	}

}
