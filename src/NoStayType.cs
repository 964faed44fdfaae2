/// <summary>
/// STAY is 0: a visitor stays unless marked otherwise.
/// </summary>
public enum NoStayType
{
    STAY = 0,
    JUST_NOSTAY = 1,
    WANNA_BUY_AE = 2,
}
