/// <summary>
/// Four daily event values, NONE 0 through FLOCK_SEA 3; the default is NONE.
/// </summary>
public enum DailyEvent
{
    NONE = 0,
    FLOCK_ALL = 1,
    FLOCK_MOU = 2,
    FLOCK_SEA = 3,
}
