/// <summary>
/// When a state machine action does its work: as its state is entered or as it is left.
/// </summary>
public enum StatePhase
{
    OnEntry,
    OnExit
}
