/// <summary>
/// Saved as a byte with the monthly goal.
/// </summary>
public enum MgState
{
    IN_PROGRESS = 0,
    RESULT = 1,
    DONE = 2,
}
