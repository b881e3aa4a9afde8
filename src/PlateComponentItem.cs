/*
 * Shows a sprite with a count label. When no Image is assigned, it looks one up among its
 * children, in Awake or on the first SetImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlateComponentItem : MonoBehaviour
{
	[SerializeField]
	private Image _image;
	[SerializeField]
	private Text _textCount;

	/// <summary>
	/// Count returns this value; SetCount also writes it to the label.
	/// </summary>
	private int _count;

	public RectTransform ImageRectTransform
	{
		get
		{
			return _image.GetComponent<RectTransform>();
		}
	}

	public Sprite SpriteImage
	{
		get
		{
			return _image.sprite;
		}
	}

	public int Count
	{
		get
		{
			return _count;
		}
	}

	private void Awake()
	{
		if (_image == null)
		{
			GetImage();
		}
	}

	public void Setup(Sprite image, int count)
	{
		SetImage(image);
		SetCount(count);
	}

	public void SetImage(Sprite sprite)
	{
		if (_image == null)
		{
			GetImage();
		}
		_image.sprite = sprite;
	}

	public void SetCount(int count)
	{
		_count = count;
		// _textCount has no fallback lookup, so it must be assigned in the inspector.
		_textCount.text = count.ToString();
	}

	private void GetImage()
	{
		_image = GetComponentInChildren<Image>();
	}
}
