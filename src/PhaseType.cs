/// <summary>
/// A turn's phases in the order they run: the next phase is the current one plus 1, and Result
/// wraps back to SetupTurn.
/// </summary>
public enum PhaseType
{
    None = 0,
    SetupTurn = 1,
    PreNotice = 2,
    Move = 3,
    Battle = 4,
    EnterInn = 5,
    StayingInn = 6,
    WrapupData = 7,
    Result = 8,
}
