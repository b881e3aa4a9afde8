/// <summary>
/// How a loot box is shown: as an egg or as a treasure chest.
/// </summary>
public enum LootBoxType
{
    EGG,
    TREASURE,
}
