/// <summary>
/// What a loot table entry puts in the box.
/// </summary>
public enum LootTableItemType
{
    Fruit,
    Goo,
    Treasure,
}
