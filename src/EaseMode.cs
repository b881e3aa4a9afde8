/// <summary>
/// Which end of an AnimationExtensions animation is eased: the start, the end or both.
/// </summary>
public enum EaseMode
{
	In,
	Out,
	InOut
}
