/// <summary>
/// Seven bonus kinds, VISITOR 0 through R_DOUBT_BONUS 6, numbered consecutively.
/// </summary>
public enum KhBonusType
{
    VISITOR = 0,
    DOUBT_MAX = 1,
    BT_SUP_FX = 2,
    FACIL_BONUS = 3,
    DOUBLE_TIP = 4,
    INC_TIP_RATIO = 5,
    R_DOUBT_BONUS = 6,
}
