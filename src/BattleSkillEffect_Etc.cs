/// <summary>
/// Defines an effect whose attach and detach steps do nothing.
/// </summary>
public class BattleSkillEffect_Etc : BattleSkillEffect
{
    #region Overrides
    public override void AttachWhenReserved()
    {
    }

    public override void DetachWhenCanceldReserving()
    {
    }
    #endregion
}
