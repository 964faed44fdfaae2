/// <summary>
/// Reserving this effect or cancelling its reservation changes nothing, since both overrides are
/// empty.
/// </summary>
public class BattleSkillEffect_SupportUnitStat : BattleSkillEffect
{
    
    public override void AttachWhenReserved()
    {
    }

    public override void DetachWhenCanceldReserving()
    { 
    }
}
