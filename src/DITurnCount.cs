/// <summary>
/// Turn numbers at which scripted skill steps happen; each value is the turn its name gives.
/// </summary>
public enum DITurnCount
{
    TURN_1_START = 1,
    TURN_1_DOUBLE_PACE = 1,
    TURN_9_ADOPT_RALLY = 9,
    TURN_13_MISS_PROMOTE = 13,
    TURN_15_REQUEST = 15,
}
