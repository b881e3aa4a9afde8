/*
 * Moves one UI image so that it drifts and pulses around a start point inside a parent rect. The
 * constructor creates the GameObject, sizes it to its sprite, and picks random phases, amplitudes
 * and speeds within the constant ranges. Each Update call then places the image using sine waves
 * on X, Y and scale, and adds a steady spin. Blot is a plain class, not a MonoBehaviour, so Unity
 * never calls its Update itself. The owner must call it once per frame, and the speed of the
 * motion is tied to that call rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blot
{
		private GameObject blot;
		private float startX;
		private float startY;

		/// <summary>
		/// Angles are radians fed to Mathf.Sin. Ranges are peak offsets in local units. Speeds are
		/// radians added on each Update call.
		/// </summary>
		private float yAngle;
		private float yRange;
		private float ySpeed;

		private const float MIN_Y_RANGE = 5;
		private const float MAX_Y_RANGE = 15;

		private const float MIN_Y_SPEED = 0.15f;
		private const float MAX_Y_SPEED = 0.25f;

		private float xAngle;
		private float xRange;
		private float xSpeed;

		private const float MIN_X_RANGE = 50;
		private const float MAX_X_RANGE = 125;

		private const float MIN_X_SPEED = 0.02f;
		private const float MAX_X_SPEED = 0.05f;

		private float scaleAngle;
		private float scaleRange;
		private float scaleSpeed;

		private const float MIN_SCALE_RANGE = 0.05f;
		private const float MAX_SCALE_RANGE = 0.15f;

		private const float MIN_SCALE_SPEED = 0.05f;
		private const float MAX_SCALE_SPEED = 0.1f;

		/// <summary>
		/// Degrees added to the Z rotation on each Update call. The constructor picks a value from
		/// -5 to 5, so the blot may spin either way.
		/// </summary>
		private float rotSpeed;
		private float blotRot;
		private const float MAX_ROT_SPEED = 5f;

		public Blot(Sprite sprite, RectTransform areaRect, RectTransform parent)
		{
				blot = new GameObject("BB_Blot");
				// SetParent keeps the world transform by default, which can leave a non-unit local
				// scale under a scaled parent. The next line resets it.
				blot.transform.SetParent(parent);
				blot.transform.localScale = new Vector3(1, 1, 1);

				Image blotImage = blot.AddComponent<Image>();
				blotImage.sprite = sprite;
				blotImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.size.x, sprite.rect.size.y);

				startX = Random.Range(-areaRect.sizeDelta.x / 2, areaRect.sizeDelta.x / 2);
				startY = Random.Range(-areaRect.sizeDelta.y / 4, areaRect.sizeDelta.y / 5);

				startX = 0;
				blot.transform.localPosition = new Vector3(startX, startY, 0);

				yAngle = Random.Range(0, 1f);
				yRange = Random.Range(MIN_Y_RANGE, MAX_Y_RANGE);
				ySpeed = Random.Range(MIN_Y_SPEED, MAX_Y_SPEED);

				xAngle = Random.Range(0, 1f);
				xRange = Random.Range(MIN_X_RANGE, MAX_X_RANGE);
				xSpeed = Random.Range(MIN_X_SPEED, MAX_X_SPEED);

				scaleAngle = Random.Range(0, 1f);
				scaleRange = Random.Range(MIN_SCALE_RANGE, MAX_SCALE_RANGE);
				scaleSpeed = Random.Range(MIN_SCALE_SPEED, MAX_SCALE_SPEED);

				rotSpeed = Random.Range(-MAX_ROT_SPEED, MAX_ROT_SPEED);
		}

		public void Update()
		{
				float newY = startY + Mathf.Sin(yAngle) * yRange;
				float newX = startX + Mathf.Sin(xAngle) * xRange;
				// Scale swings between 1 - scaleRange and 1 + scaleRange. With scaleRange 0.1 the
				// blot breathes from 0.9 to 1.1.
				float newScaleOffset = Mathf.Sin(scaleAngle) * scaleRange;
				float newScale = 1 + newScaleOffset;

				blotRot += rotSpeed;

				blot.transform.localPosition = new Vector3(newX, newY, 0);
				blot.transform.localScale = new Vector3(newScale, newScale, 1);
				blot.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, blotRot));

				yAngle += ySpeed;
				xAngle += xSpeed;
				scaleAngle += scaleSpeed;

		}
}
