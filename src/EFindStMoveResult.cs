/// <summary>
/// Kept as a byte; NONE is 0.
/// </summary>
public enum EFindStMoveResult
{
    NONE = 0,
    F_DEST = 1,
    T_MOVE = 2,
    T_GOAWAY = 3,
    T_ENTER = 4,
}
