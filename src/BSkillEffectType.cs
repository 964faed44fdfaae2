/// <summary>
/// Names four effect kinds, SUP_UNIT_BATTLE 0 through TAKEPART 3, consecutively.
/// </summary>
public enum BSkillEffectType
{
    SUP_UNIT_BATTLE = 0,
    SUP_UNIT_BODY = 1,
    POLYMORPH = 2,
    TAKEPART = 3,
}
