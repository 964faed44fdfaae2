/// <summary>
/// Move skill data group ids; 0 is no group.
/// </summary>
public enum MvSkillGroup
{
    R_GRP_CONTRACT = 11,
    E_GRP_WORK_PARTNER = 2,
    A_GRP_PRAGMATISM = 3,
}
