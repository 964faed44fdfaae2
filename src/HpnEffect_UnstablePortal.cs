/*
 * Attaches the unstable-portal support effect to the inn under a new chart ID, taking the key and
 * turn duration from a two-part parameter. A missing table entry or a different part count makes
 * it do nothing.
 */
using UnityEngine;

// Type - UNSTABLE_PORTAL
// Param1 - genKey, duration
public class HpnEffect_UnstablePortal : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        SupportEffectData supEffdata = TableDataManager.Instance.FindSupportEffectData("sup_Inn_UnstablePortal");
        if (supEffdata == null)
        {
            return;
        }

        string suppChartID = MakeGenID();

        string[] paramArgs = _param1.Split(DIConstants.SeparatorChar);
        if (paramArgs.Length != 2)
        {
            return;
        }
        int.TryParse(paramArgs[1], out int duration);

        InnManagerOnStage.Instance.AttachSupEffect(supEffdata, suppChartID, duration, paramArgs[0]);
    }
}
