/// <summary>
/// A fruit of one mood, held by a plant, in the inventory or on a plate.
/// </summary>
public class FruitModel : TileModel
{
	public FruitModel()
	{
	}

	public FruitModel(Mood mood, IParent parent) : base(mood, parent)
	{
	}
}
