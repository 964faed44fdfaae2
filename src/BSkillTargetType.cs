/// <summary>
/// Three target kinds: UNIT 0, CAMP 1 and ALL 2.
/// </summary>
public enum BSkillTargetType
{
    UNIT = 0,
    CAMP = 1,
    ALL = 2,
}
