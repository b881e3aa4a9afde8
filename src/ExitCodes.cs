/// <summary>
/// How the background save thread ended.
/// </summary>
public enum ExitCodes
{
    Success,
    Failure,
    Aborted,
    Error,
}
