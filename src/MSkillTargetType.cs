/// <summary>
/// Values start at 1: the zero value names no type, and code handles it like Area.
/// </summary>
public enum MSkillTargetType
{
    TARGET = 1,
    ROW = 2,
    GLOBAL = 3,
    CITY = 4,
    CROSSROAD = 5,
    COPYCAT = 6,
    Area = 7,
    Circle = 8,
}
