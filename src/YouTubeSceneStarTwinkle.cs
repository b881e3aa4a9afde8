/*
 * Animates one pooled star. Play randomizes color, scales, speed, rotation and show time. Update
 * grows and fades it in, starts a 0.5 second fade-out from its current alpha once showTime runs
 * out, and on completion clears isRunning and deactivates itself, which lets the controller return
 * it to the pool. Rotation advances a fixed step each running frame.
 */
using UnityEngine;

public class YouTubeSceneStarTwinkle : MonoBehaviour 
{
	public bool isRunning = false;

	float rotationSpeed;
	float showTime;
	float currentRotation;

	CanvasGroup starAlpha;
	RectTransform starRect;
	UnityEngine.UI.Image starImage;

	bool isShowing = false;
	bool isHiding = false;

	BasicTween fadeTween;
	BasicTween scaleTween;

	public void Init()
	{
		starImage = GetComponent<UnityEngine.UI.Image> ();
		starAlpha = GetComponent<CanvasGroup>();
		starRect = GetComponent<RectTransform>();
	}

	public void Play( Color color )
	{
		this.gameObject.SetActive (true);

		starAlpha.alpha = 0;
		starImage.color = color;

		float startScale = Random.Range (0.1f, 0.3f);
		float endScale = Random.Range (0.6f, 1.1f);

		float showSpeed = Random.Range (0.5f, 1.5f);

		//Start position and rotation
		currentRotation = Random.Range (0f, 360f);

		rotationSpeed = Random.Range (1f, 5f);
		// Half the twinkles spin the other way.
		if (Random.Range (0f, 1f) > 0.5f) {
			rotationSpeed *= -1;
		}

		// Show time always exceeds the grow tween by at least 0.3 s: showSpeed 1 gives 1.3 to 3
		// seconds.
		showTime = Random.Range (showSpeed + 0.3f, showSpeed + 2f);

		starRect.localScale = new Vector3 (startScale, startScale, startScale);
		starRect.localEulerAngles = new Vector3 (0, 0, currentRotation);

		scaleTween = new BasicTween (startScale, endScale, showSpeed, Ease.QuadEaseOut, 0f);
		fadeTween = new BasicTween (0f, 1f, showSpeed, Ease.QuadEaseOut, 0f);

		isRunning = true;
		isShowing = true;
		isHiding = false;
	}

	public void Update()
	{
		if (isShowing) 
		{
			starRect.localScale = new Vector3 (scaleTween.value, scaleTween.value);

			starAlpha.alpha = fadeTween.value;

			scaleTween.Update ();
			fadeTween.Update ();

			showTime -= Time.deltaTime;
			if (showTime <= 0) {
				isShowing = false;
			}
		} 
		else if(!isHiding)
		{
			// The fade-out starts from whatever alpha was reached, so the star does not jump in
			// brightness.
			fadeTween = new BasicTween (starAlpha.alpha, 0f, 0.5f, Ease.QuartEaseOut, 0f);
			isHiding = true;
		}
		else
		{
			starAlpha.alpha = fadeTween.value;
			fadeTween.Update ();
			if (fadeTween.IsComplete) {
				isRunning = false;
				this.gameObject.SetActive (false);
			}
		}

		if (isRunning) {
			starRect.localEulerAngles = new Vector3 (0, 0, currentRotation);
			currentRotation += rotationSpeed;
		}
	}
}
