/*
 * Slides a collectibles panel vertically by copying a tween's value into its anchored y every
 * frame. Init must run first to select the plushies tab and park the panel at HIDDEN_Y. Show and
 * Hide each replace the tween, starting from the current y.
 */
using UnityEngine;

public class CollectiblesUIController : MonoBehaviour {
	
	public CollectiblesUIButton PlushiesButton;
	public CollectiblesUIButton CollectiblesButton;

	private RectTransform mRectTransform;
	private BasicTween panelTween;

	#region constants
	private const float HIDDEN_Y = -280f;
	#endregion

	public void Init()
	{
		PlushiesButton.Selected = true;
		CollectiblesButton.Selected = false;

		mRectTransform = gameObject.GetComponent<RectTransform> ().GetComponent<RectTransform>();
		mRectTransform.anchoredPosition = new Vector2(0, HIDDEN_Y);
	}


	public void Show()
	{
		this.panelTween = new BasicTween
		(
			this.mRectTransform.anchoredPosition.y,
			0f,
			0.5f,
			Ease.ExpoEaseOut,
			0.5f
		);
	}

	public void Hide()
	{
		this.panelTween = new BasicTween
		(
			this.mRectTransform.anchoredPosition.y,
			HIDDEN_Y,
			0.5f,
			Ease.ExpoEaseOut,
			0f
		);
	}

	public void Update()
	{
		if( this.panelTween != null )
		{
			// The value is written before Update advances the tween.
			this.mRectTransform.anchoredPosition = new Vector2(0f, panelTween.value);

			// The tween is never cleared, so its last value keeps being written after it ends.
			this.panelTween.Update();
		}
	}
}
