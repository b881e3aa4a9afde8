/*
 * Shows a speech-bubble hint on a UI canvas that tracks a world-space anchor, holding either a
 * flat sprite or a 3D fruit icon, with optional text underneath. Init must run first, because it
 * caches the RectTransform and base scale that Show and the hide animation depend on. Each
 * ShowSprite or ShowIcon call fills in the content, records the anchor and calls Show. Show
 * restores the scale and stamps the start time. LateUpdate then repositions the bubble every frame
 * and calls Hide once the timeout passes. Hide runs a shrink animation and then deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HintUI : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _smallBurst;
	[SerializeField]
	private ParticleSystem _largeBurst;
	[SerializeField]
	private FruitIcon _fruitIcon;
	[SerializeField]
	private Image _spriteImage;
	[SerializeField]
	private Text _hintText;
	[SerializeField]
	private RectTransform _cloudRect;
	[SerializeField]
	private RectTransform _hintContentRect;

	/// <summary>
	/// A value of -1 turns off auto-hide. At its default of 0, any elapsed real time exceeds it, so
	/// the bubble hides on the next LateUpdate after Show.
	/// </summary>
	private float _timeOut;
	private RectTransform _rectTrans;
	private RectTransform _canvasRect;
	private Transform _hintAnchor;
	private float _time;
	private bool _active;
	/// <summary>
	/// This is captured once in Init and reapplied by Show, because the hide animation shrinks the
	/// local scale.
	/// </summary>
	private Vector3 _baseScale;

	public Transform Anchor { get { return _hintAnchor; } }

	public float Timeout { set { _timeOut = value; } }

	/// <summary>
	/// With flipX the cloud is mirrored by negating its x scale, and the content moves to the
	/// mirrored x offset. Calling this twice with flipX flips it back.
	/// </summary>
	public void Init(RectTransform canvasRect, bool flipX = false)
	{
		_rectTrans = GetComponent<RectTransform>();
		_baseScale = _rectTrans.localScale;
		_canvasRect = canvasRect;
		if(flipX)
		{
			_cloudRect.localScale = new Vector3(_cloudRect.localScale.x * -1, _cloudRect.localScale.y, _cloudRect.localScale.z);
			_hintContentRect.anchoredPosition = new Vector2(_hintContentRect.anchoredPosition.x * -1, _hintContentRect.anchoredPosition.y);
		}
		_active = false;
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the anchor's position is read after it has moved for
	/// the frame.
	/// </summary>
	void LateUpdate()
	{
		if(_hintAnchor != null)
		{
			Vector2 newpos = Selrivia.UI.CoordConverter.WorldPositionToCanvas(Camera.main, _canvasRect, _hintAnchor.position);
			(transform as RectTransform).anchoredPosition = newpos;
		}
		// Real time is used, so the timeout ignores Time.timeScale. For example, with Timeout 3
		// and Show at 10.0, Hide fires on the first frame after 13.0.
		if(_active && _timeOut != -1.0f && Time.realtimeSinceStartup - _time > _timeOut)
		{
			Hide();
		}
	}

	public void ShowSprite(Transform anchor, Sprite sprite, Color color, string hintText = "" )
	{
		_fruitIcon.gameObject.SetActive(false);
		_spriteImage.sprite = sprite;
		_spriteImage.color = color;

		var oldtext = _hintText.text;
		_hintText.text = hintText;

		// The text and image objects are toggled off and on only when the text actually changes,
		// so their enable handling re-runs. Showing the same text leaves them alone.
		if(oldtext != _hintText.text)
		{
			_hintText.gameObject.SetActive(false);
			_hintText.gameObject.SetActive(true);
			_spriteImage.gameObject.SetActive(false);
			_spriteImage.gameObject.SetActive(true);
		}

		_hintAnchor = anchor;
		RectTransform spriteRect = _spriteImage.GetComponent<RectTransform>();
		// The sprite keeps its x position and sits at y 20 with no text, or at y 50 when text is
		// shown.
		if(hintText == string.Empty)
			spriteRect.anchoredPosition = new Vector2(spriteRect.anchoredPosition.x, 20);
		else
			spriteRect.anchoredPosition = new Vector2(spriteRect.anchoredPosition.x, 50);
		Show();
	}

	/// <summary>
	/// The sprite is blanked with a null sprite and a fully transparent colour rather than being
	/// deactivated, because Show reactivates the image object.
	/// </summary>
	public void ShowIcon(Transform anchor, Mesh mesh, Material material, Mood mood, string hintText = "")
	{
		_spriteImage.sprite = null;
		_spriteImage.color = new Color(0,0,0,0);
		_fruitIcon.gameObject.SetActive(true);
		_fruitIcon.SetMeshAndMaterial(mesh, material);
		_fruitIcon.transform.localScale = GetIconScale(mood);

		var oldtext = _hintText.text;
		_hintText.text = hintText;
		if(oldtext != _hintText.text)
		{
			_hintText.gameObject.SetActive(false);
			_hintText.gameObject.SetActive(true);
			_spriteImage.gameObject.SetActive(false);
			_spriteImage.gameObject.SetActive(true);
		}
		_hintAnchor = anchor;
		RectTransform spriteRect = _spriteImage.GetComponent<RectTransform>();
		if(hintText == string.Empty)
			spriteRect.anchoredPosition = new Vector2(spriteRect.anchoredPosition.x, 20);
		else
			spriteRect.anchoredPosition = new Vector2(spriteRect.anchoredPosition.x, 50);
		Show();
	}

	/// <summary>
	/// FeistyFury and RiskyRascal get 350, ScaredySocks and WackyShocks get 400, and every other
	/// mood gets 450.
	/// </summary>
	private Vector3 GetIconScale(Mood mood)
	{
		switch(mood)
		{
		case Mood.FeistyFury:
			return new Vector3(350,350,350);
		case Mood.ScaredySocks:
			return new Vector3(400,400,400);
		case Mood.RiskyRascal:
			return new Vector3(350,350,350);
		case Mood.WackyShocks:
			return new Vector3(400,400,400);
		default:
			return new Vector3(450,450,450);
		}
	}

	/// <summary>
	/// The text becomes "x" plus the value, so 3 shows "x3". This does not call Show, so the
	/// timeout clock is not reset.
	/// </summary>
	public void UpdateRequestCount(int value)
	{
		_spriteImage.gameObject.SetActive(false);
		_hintText.gameObject.SetActive(false);
		_hintText.text = "x" + value.ToString();
		_hintText.gameObject.SetActive(true);
		_spriteImage.gameObject.SetActive(true);
	}

	public void EnableView(bool value)
	{
		if(value)
		{
			_cloudRect.gameObject.SetActive(true);
			_hintContentRect.gameObject.SetActive(true);
		}
		else
		{
			_cloudRect.gameObject.SetActive(false);
			_hintContentRect.gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		// The sound plays only when going from inactive to active, so refreshing a visible bubble
		// is silent.
		if(!_active)
			SFXManager.Instance.Play("SpeechBubble", "UI", 0.5f, null, true);

		// Stopping coroutines cancels a running AnimateHide, which would otherwise deactivate the
		// object after this Show.
		StopAllCoroutines();
		_rectTrans.localScale = _baseScale;
		_spriteImage.gameObject.SetActive(true);
		_hintText.gameObject.SetActive(true);
		_time = Time.realtimeSinceStartup;
		_active = true;
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		// Coroutines cannot start on an inactive object. When the object is inactive, _active
		// stays true and nothing animates.
		if(_active && this.gameObject.activeInHierarchy)
		{
			_active = false;
			StartCoroutine(AnimateHide(0.35f));
		}
	}

	public void SmallBurst()
	{
		_smallBurst.Play();
	}

	public void LargeBurst()
	{
		_largeBurst.Play();
	}

	/// <summary>
	/// The end value is -startScale, so the scale equals startScale times (1 - eased) and reaches
	/// zero at percent 1. The cubic ease-in shrinks slowly at first and fastest at the end. Unlike
	/// the timeout, this uses deltaTime, so it follows Time.timeScale.
	/// </summary>
	private IEnumerator AnimateHide(float totalTime)
	{
		float time = 0;
		float percent = 0;
		Vector3 startScale = _rectTrans.localScale;
		Vector3 end = -startScale;
		while(percent < 1)
		{
			time += Time.deltaTime;
			percent = time / totalTime;
			if(percent >= 1)
				percent = 1;
			
			float value = Ease.CubicEaseIn(percent, 0.0f, 1.0f, 1.0f);
			_rectTrans.localScale = startScale + (end * value);

			yield return null;
		}
		
		// The scale is not restored here; localScale stays at zero until Show restores it.
		gameObject.SetActive(false);
	}
}
