using UnityEngine;
using System;

/// <summary>
/// One row of a RalratecTableList: the menu picture shown for a Ralratec of this mood.
/// </summary>
[Serializable]
public class RalratecMenuItem
{
	public Mood Type;

	public Sprite Content;
}
