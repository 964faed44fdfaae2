/// <summary>
/// A turn's phases in the order they run.
/// </summary>
public enum PhaseType
{
    None = 0,
    PreNotice = 1,
    SetupTurn = 2,
    Move = 3,
    Battle = 4,
    EnterInn = 5,
    StayingInn = 6,
    WrapupData = 7,
    Result = 8,
}
