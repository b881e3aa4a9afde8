/// <summary>
/// Keeps a ground tile taken, such as the tiles around an ultimate, so nothing else spawns there.
/// </summary>
public class PlaceholderModel : TileModel
{
	public PlaceholderModel()
	{
	}

	public PlaceholderModel(Mood mood, IParent parent) : base(mood, parent)
	{
	}
}
