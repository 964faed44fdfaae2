/// <summary>
/// Skill names, read with nameof; two are also compared with a skill's uid.
/// </summary>
public enum SkillUID
{
    mSkill_Inn_Handout = 0,
    mSkill_Sara_Promote = 1,
    mSkill_May_SimplePortal = 2,
    mMon_Focused_InvestigateAttrUp = 3,
    mMon_Rally_FanAttrUp = 4,
}
