/// <summary>
/// Saved as a byte with the monthly goal; NOT_ASSIGNED is 0, the value of a goal not yet judged.
/// </summary>
public enum MgCondState
{
    NOT_ASSIGNED = 0,
    NOT_YET = 1,
    SUCCESS = 2,
    FAILED = 3,
}
