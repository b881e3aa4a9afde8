/*
 * A ScriptableObject asset, made from the editor's Create menu, that maps moods to menu sprites.
 * GetRalratec looks them up in a list of RalratecMenuItem entries.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New RalratecTableMenuList", menuName = "Hanazuki/RalratecTableMenuList")]
public class RalratecTableList : ScriptableObject
{
	public RalratecMenuItem[] RalratecMenuItems;

	public Sprite GetRalratec(Mood type)
	{
		// Searches in order, and the first entry with a matching Type wins. With no match it logs
		// a warning and returns null.
		for (int i = 0; i < RalratecMenuItems.Length; i++)
		{
			if (RalratecMenuItems[i].Type == type)
			{
				return RalratecMenuItems[i].Content;
			}
		}

		Debug.LogWarning("Warning: Not ralratec menu of type " + type.ToString());
		return null;
	}
}
