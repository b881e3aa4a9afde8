/*
 * Fills one collectible entry: Init shows the sprite at its native pixel size (or keeps the
 * current sprite when it is null), sets the description, and toggles the badge and backgrounds so
 * one background shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstellationCollectible : MonoBehaviour
{
	public Text DescriptionText;
	public Image MissingBackground;
	public Image CollectedBackground;
	public GameObject CollectedBadge;
	public Image Collectible;

	private const float MAX_DESCRIPTION_WIDTH = 215f;

	public void Init(Sprite sprite, string description, bool collected)
	{
		if (sprite != null)
		{
			Collectible.sprite = sprite;
			Collectible.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}

		DescriptionText.text = description;
		CollectedBadge.SetActive(collected);
		MissingBackground.gameObject.SetActive(!collected);
		CollectedBackground.gameObject.SetActive(collected);
	}

	void Update()
	{

	}
}
