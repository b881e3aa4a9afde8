/*
 * A contextual item that swaps its menu image for the sprite a RalratecTableList holds for a given
 * mood.
 */
using UnityEngine;
using UnityEngine.UI;

public class RalratecContextualItem : ContextualItem
{
	[SerializeField] private RalratecTableList RalratecMenuList;
	[SerializeField] private Image RalratecMenu;
	[SerializeField] private Image RalratecBar;

	public void SetRalratecMenu(Mood type)
	{
		Debug.Log("Setting Ralratec: " + type.ToString());
		// If the table has no entry for the mood, GetRalratec returns null and the image sprite is
		// set to null.
		RalratecMenu.sprite = RalratecMenuList.GetRalratec(type);
	}
}
