/// <summary>
/// The four turns of a day, MORNING to NIGHT as 0 to 3, so that they index the four-slot
/// arrays kept per period and code can step to the previous period by subtracting one. NONE,
/// before the first period, stands outside them.
/// </summary>
public enum PeriodOfDay
{
    NONE = -1,
    MORNING = 0,
    MIDDAY = 1,
    EVENING = 2,
    NIGHT = 3,
}
