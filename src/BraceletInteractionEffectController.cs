using UnityEngine;

/// <summary>
/// Lets a game interaction take over the bracelet's lights: while an override colour is set both
/// LEDs show it; clearing it gives the LEDs back the colours of the treasures on the bracelet.
/// </summary>
public static class BraceletInteractionEffectController
{
	private static Color? _overrideColor;

	public static Color? OverrideColor
	{
		get { return _overrideColor; }
		set
		{
			_overrideColor = value;

			BraceletManager bracelet = BraceletManager.Instance;
			if (bracelet == null)
			{
				return;
			}

			if (value.HasValue)
			{
				bracelet.SetColors(value.Value, value.Value);
			}
			else
			{
				// A reader with no treasure known shows black.
				Color color1 = bracelet.Treasure1 != null ? bracelet.Treasure1.Color : Color.black;
				Color color2 = bracelet.Treasure2 != null ? bracelet.Treasure2.Color : Color.black;
				bracelet.SetColors(color1, color2);
			}
		}
	}
}
