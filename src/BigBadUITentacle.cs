/*
 * Builds one tentacle image under a parent rect and animates it with sine waves. Each tentacle has
 * its own random speed, range and starting phase for vertical bob, horizontal squash and tilt. The
 * owner calls Update once per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BigBadUITentacle 
{
	private GameObject tentacle;

	private RectTransform rectTrans;

	private float yAngle;
	private float yStart;
	private float ySpeed;
	private float yRange;

	private float yPos;

	private float scaleSpeed;
	private float scaleAngle;


	private float scaleRange;

	private float rotZRange;
	private float rotZ;

	private float scaleX = 1.0f;

	private const float 	MIN_Y_RANGE 	= 25;
	private const float 	MAX_Y_RANGE 	= 50;

	private const float 	MAX_SPEED 		= 0.02f;
	private const float 	MIN_SPEED 		= 0.06f;

	private const float 	MIN_SCALE_X 	= 0.05f;
	private const float 	MAX_SCALE_X 	= 0.1f;

	private const float 	MIN_ROT_Z 		= 5;
	private const float 	MAX_ROT_Z 		= 10;

	/// <summary>
	/// Creates the image object and sets its size to the sprite's pixel size. It also turns the
	/// sprite's pixel pivot into a normalized pivot; for example, a pivot of (50, 0) on a 100×200
	/// sprite gives (0.5, 0). The first pose is applied right away so the tentacle appears in
	/// place.
	/// </summary>
	public BigBadUITentacle(Sprite sprite, RectTransform parentRect, float yStart)
	{
		this.yStart = yStart;
		this.yPos = yStart;

		this.tentacle = new GameObject("BB_Tentacle");
		Image image = this.tentacle.AddComponent<Image>();
		image.sprite = sprite;
		this.tentacle.transform.SetParent(parentRect.transform);
		this.tentacle.transform.localScale = new Vector3(1,1,1);
		this.tentacle.transform.localPosition = Vector3.zero;

		this.rectTrans = this.tentacle.GetComponent<RectTransform>();
		this.rectTrans.sizeDelta = new Vector2(sprite.rect.size.x, sprite.rect.size.y);
		this.rectTrans.pivot = new Vector2(sprite.pivot.x / sprite.rect.size.x, sprite.pivot.y / sprite.rect.size.y);

		this.yRange = UnityEngine.Random.Range(MIN_Y_RANGE, MAX_Y_RANGE);
		this.ySpeed = UnityEngine.Random.Range(MIN_SPEED, MAX_SPEED);

		this.scaleSpeed = UnityEngine.Random.Range(MIN_SPEED, MAX_SPEED);
		this.scaleRange = UnityEngine.Random.Range(MIN_SCALE_X, MAX_SCALE_X);

		this.rotZRange = UnityEngine.Random.Range(MIN_ROT_Z, MAX_ROT_Z);

		this.yAngle = UnityEngine.Random.Range(0.0f, 1.0f);
		this.scaleAngle = UnityEngine.Random.Range(0.0f, 1.0f);

		this.rotZ = Mathf.Sin(this.yAngle) * rotZRange;

		this.yPos = yStart + Mathf.Sin(this.yAngle) * yRange;
		this.scaleX = 1 + Mathf.Sin(this.scaleAngle) * scaleRange;

		this.rectTrans.anchoredPosition = new Vector2(0, this.yPos);
		this.rectTrans.localScale = new Vector3(this.scaleX, 1);
		this.rectTrans.localRotation = Quaternion.Euler(new Vector3(0,0,rotZ));
	}

	public void Update()
	{
		this.yPos = yStart + Mathf.Sin(this.yAngle) * yRange;
		// Scale X oscillates between 1 - 2·scaleRange and 1. With a range of 0.1 it runs from 0.8
		// to 1.0.
		this.scaleX = 1 - scaleRange + Mathf.Sin(this.scaleAngle) * scaleRange;
		// Tilt uses the same phase as the vertical bob, so the two move in step.
		this.rotZ = Mathf.Sin(this.yAngle) * rotZRange * -1;
		this.rectTrans.anchoredPosition = new Vector2(0, this.yPos);
		this.rectTrans.localScale = new Vector3(this.scaleX,1);
		this.rectTrans.localRotation = Quaternion.Euler(new Vector3(0,0,rotZ));

		// Phases advance by a fixed amount per call, so the speed of motion follows the frame
		// rate.
		this.yAngle += this.ySpeed;
		this.scaleAngle += this.scaleSpeed;
	}

	

}
