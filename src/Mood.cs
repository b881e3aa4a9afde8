/// <summary>
/// The moods of the world. The nine creature moods are 0 to 8, each with a tree, a garden and a
/// ralratec; MixyMarvellous (9) and Other (10) have none, and 11 is the sentinel past them.
/// Names are data (resource folders, outfit ids, music, events), so they keep their spelling.
/// </summary>
public enum Mood
{
    FeistyFury,
    CheeriePie,
    RiskyRascal,
    SadScoops,
    GlimmerGlam,
    MellonOut,
    ScaredySocks,
    FunnySunbeam,
    WackyShocks,
    MixyMarvellous,
    Other,
    BigBad,

    // The names below share a value declared above, so a loop over Enum.GetValues meets those
    // values again (once per name) and skips them with MixyMarvellous, Other and Count.
    // ToString gives the first name declared for a value, so Neutral reads "Other" and Count
    // reads "BigBad".
    Count = BigBad,
    NUM_MOODS = Count,
    InvalidColorMoodPickerMoodBoundary = MixyMarvellous,
    Neutral = Other,
}
