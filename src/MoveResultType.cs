/// <summary>
/// Kept as a byte; NONE is 0.
/// </summary>
public enum MoveResultType
{
    NONE = 0,
    ARRIVED = 1,
    STOP = 2,
    MOVE_FAIL = 3,
}
