/*
 * Tab-style button whose Selected setter swaps colors: selected fills the backing with
 * HighlightColor and whitens icon and label, and unselected inverts that.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectiblesUIButton : MonoBehaviour{

	public Image Backing;
	public Image Icon;
	public Text Label;
	public Color HighlightColor;

	private bool _selected;
	public bool Selected
	{
		get{ return _selected; }
		set
		{
			_selected = value;
			if (_selected) {
				Backing.color = HighlightColor;
				Icon.color = Color.white;
				Label.color = Color.white;
			} else {
				Backing.color = Color.white;
				Icon.color = HighlightColor;
				Label.color = HighlightColor;
			}
		}
	}

}
