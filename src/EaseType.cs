/// <summary>
/// The curve of an AnimationExtensions animation. None is linear; OverAndBack overshoots (Back).
/// </summary>
public enum EaseType
{
	None,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic,
	Exponential,
	OverAndBack
}
