/// <summary>
/// Which contextual menu the HUD shows: the world's, or the one for what is selected or in view.
/// </summary>
public enum ContextualMenuType
{
    World,
    Tree,
    BigBad,
    Ralratec,
    Constellation,
    Overview
}
