/// <summary>
/// Saved as a number with the happening case.
/// </summary>
public enum HpnCaseState
{
    NORMAL = 0,
    RESERVED = 1,
    COPED = 2,
    EXPIRED = 3,
}
