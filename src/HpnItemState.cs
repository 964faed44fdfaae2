/// <summary>
/// Saved as a number with the happening item; NOT_DRAW is 0.
/// </summary>
public enum HpnItemState
{
    NOT_DRAW = 0,
    NORMAL = 1,
    RESERVED = 2,
    IN_PROGRESS = 3,
    RESULT = 4,
    DONE = 5,
    CLOSED = 6,
}
