/// <summary>
/// Fourteen effect kinds, SUP_UNIT 0 through WARP_LOBBY 13, numbered consecutively without gaps.
/// </summary>
public enum MSkillEffectType
{
    SUP_UNIT = 0,
    SUP_TILE = 1,
    SUP_INN = 2,
    INC_FAME = 3,
    INC_DOUBT = 4,
    DEC_DOUBT = 5,
    PAY_GOLD = 6,
    ROBBERY = 7,
    PROMOTE = 8,
    BUSKER = 9,
    LEAFLET_CHAP = 10,
    LUCKYDRAW = 11,
    DEL_SKILL = 12,
    WARP_LOBBY = 13,
}
