/// <summary>
/// Anything a tile model can sit on, such as ground or a plant holding fruit.
/// </summary>
public interface IParent
{
    /// <summary>
    /// Detaches the child if this parent holds it, and reports whether it did.
    /// </summary>
    bool RemoveChild(TileModel child, HZPureEventBus eventBus);
}
