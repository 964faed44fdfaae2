/// <summary>
/// Compared with battle skills' group ids, so GUARD, ENGAGE and CLEAN carry SkillGroup's
/// B_I_GUARD, B_L_ENGAGE and B_L_CLEAN numbers; ENV is the shared 0 group.
/// </summary>
public enum BattleSkillCategory
{
    ENV = 0,
    GUARD = 1,
    ENGAGE = 2,
    CLEAN = 3,
}
