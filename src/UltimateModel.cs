/// <summary>
/// An ultimate on the ground: named after its UltimateInfo, it unlocks once enough tokens are
/// collected.
/// </summary>
public class UltimateModel : TileModel
{
	public UltimateModel()
	{
	}

	public UltimateModel(Mood mood, IParent parent) : base(mood, parent)
	{
	}

	public string UltimateName { get; set; }
	public int TokensRemaining { get; set; }
	public int TokensCollected { get; set; }
	public bool IsUnlocked { get; set; }
}
