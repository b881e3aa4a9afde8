/*
 * Shows a filter button's selection through colors: selected gives a white label and icon on a
 * SelectedColor backing, and unselected swaps those colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class YouTubeFilterButton : MonoBehaviour 
{
	public SnappyButton Button;
	public Text Label;
	public Image Icon;
	public Image Backing;
	public Color SelectedColor;

	bool _selected = false;

	public bool Selected
	{
		get { return _selected; }
		set { 
			_selected = value;
			if(_selected)
			{
				Label.color = Color.white;
				Icon.color = Color.white;
				Backing.color = SelectedColor;
			}
			else
			{
				Label.color = SelectedColor;
				Icon.color = SelectedColor;
				Backing.color = Color.white;
			}
		}
	}
}
