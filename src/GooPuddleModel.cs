/// <summary>
/// Tile model for a goo puddle that adds a size to the base mood and parent.
/// </summary>
public class GooPuddleModel : TileModel
{
	public GooPuddleModel()
	{
	
	}

	public GooPuddleModel(Mood mood, IParent parent, int size) : base(mood, parent)
	{
		Size = size;
	}
	
	public int Size { get; set; } 
}
