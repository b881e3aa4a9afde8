using UnityEngine;

/// <summary>
/// The bracelet's LED colours, one per mood, as the bracelet shows them (RGB 0 to 255 over 255).
/// They match the named colours BraceletManager writes to the bracelet.
/// </summary>
public class BraceletInterface : MonoBehaviour
{
	public static readonly Color COLOR_RED = new Color(255, 0, 0, 255) / 255f;
	public static readonly Color COLOR_ORANGE = new Color(255, 48, 0, 255) / 255f;
	public static readonly Color COLOR_YELLOW = new Color(255, 105, 0, 255) / 255f;
	public static readonly Color COLOR_APPLE = new Color(210, 255, 0, 255) / 255f;
	public static readonly Color COLOR_TEAL = new Color(0, 255, 60, 255) / 255f;
	public static readonly Color COLOR_TURQOISE = new Color(0, 255, 128, 255) / 255f;
	public static readonly Color COLOR_BLUE = new Color(0, 180, 255, 255) / 255f;
	public static readonly Color COLOR_PURPLE = new Color(115, 0, 215, 255) / 255f;
	public static readonly Color COLOR_PINK = new Color(255, 37, 117, 255) / 255f;
	public static readonly Color COLOR_WHITE = new Color(255, 255, 255, 255) / 255f;
}
