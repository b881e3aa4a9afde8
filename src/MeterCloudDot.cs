/*
 * Animates one cloud dot on a meter by swinging its rotation, size and radius with one shared sine
 * wave. Init sets a fixed base pose and derives speed and swing amplitude from a random size.
 * Update then advances the phase once per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeterCloudDot : MonoBehaviour
{
	public RectTransform DotContainerRect;
	public RectTransform DotRect;

	private float startRotation;
	private float startSize;
	private float startRadius;

	private float angle;

	private float currentRotation;
	private float currentSize;
	private float currentRadius;

	private float speed;
	private float magnitude;

	private const float MIN_SIZE = 60;
	private const float MAX_SIZE = 110;

	private const float MIN_SPEED = 0.03f;
	private const float MAX_SPEED = 0.06f;

	private const float MIN_MAGNITUDE = 5;
	private const float MAX_MAGNITUDE = 10;

	public void Init(float rotationPerc, float radius)
	{
		// A rotationPerc of 0 to 1 maps to 0 to -180 degrees, so the dots fan across a half
		// circle.
		startRotation = -180 * rotationPerc;
		startSize = Random.Range(MIN_SIZE, MAX_SIZE);
		startRadius = radius;

		DotContainerRect.localEulerAngles = new Vector3(0f, 0f, startRotation);
		DotRect.sizeDelta = new Vector2(startSize, startSize);
		DotRect.localPosition = new Vector3(startRadius, 0, 0);

		currentRotation = startRotation;
		currentSize = startSize;
		currentRadius = -startRadius;

		// Larger dots move faster and swing farther: size 60 gives factor 0, speed 0.03 and
		// magnitude 5, while size 110 gives factor about 0.45, speed about 0.044 and magnitude
		// about 7.3.
		float factor = (startSize - MIN_SIZE) / MAX_SIZE;
		speed = (MAX_SPEED - MIN_SPEED) * factor + MIN_SPEED;

		magnitude = (MAX_MAGNITUDE - MIN_MAGNITUDE) * factor + MIN_MAGNITUDE;

		// A random start phase keeps the dots from pulsing in step.
		angle = Random.Range(0f, Mathf.PI * 2f);

		// Update is called directly so the first pose is applied before the next frame.
		Update();
	}

	private void Update()
	{
		// The same offset is added to rotation in degrees and to size and radius in canvas units,
		// so a dot grows as it moves outward and turns.
		currentRotation = startRotation + Mathf.Sin(angle) * magnitude;
		currentSize = startSize + Mathf.Sin(angle) * magnitude;
		currentRadius = startRadius + Mathf.Sin(angle) * magnitude;

		DotContainerRect.localEulerAngles = new Vector3(0f, 0f, currentRotation);
		DotRect.sizeDelta = new Vector2(currentSize, currentSize);
		DotRect.localPosition = new Vector3(-currentRadius, 0, 0);

		// The phase advances per frame, not per second, so a speed of 0.03 gives one full cycle in
		// about 209 frames.
		angle += speed;
	}
}
