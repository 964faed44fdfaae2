/// <summary>
/// Battle skill data group ids; 0 is no group.
/// </summary>
public enum BtSkillGroup
{
    S_GRP_INN_GUARD = 1,
}
