/// <summary>
/// NONE is 0 and the four turns of a day follow from 1, so code can step to the previous period
/// by subtracting one and loop periods from 1 to the count of values.
/// </summary>
public enum PeriodOfDay
{
    NONE = 0,
    MORNING = 1,
    MIDDAY = 2,
    EVENING = 3,
    NIGHT = 4,
}
