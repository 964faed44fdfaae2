/*
 * Raises visitor spawning at a mountain or seaside camp by attaching that camp's spawn support
 * effect under a new chart ID. Other camps, a missing table entry, or a parameter that does not
 * have exactly four parts make it do nothing.
 */
using UnityEngine;

// Type - INC_VISITOR
// Param1 - key1, key2, duration, key3 (duration을 제외한 값들로 genKey를 만든다)
public class HpnEffect_IncVisitor : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        string supEffdUName;
        if (_parentHpnItem.CampType == CampType.MOUNTAIN)
        {
            supEffdUName = "sup_InnSpawnVisitor_Mou";
        }
        else if (_parentHpnItem.CampType == CampType.SEASIDE)
        {
            supEffdUName = "sup_InnSpawnVisitor_Sea";
        }
        else
        {
            return;
        }
        SupportEffectData supEffData = TableDataManager.Instance.FindSupportEffectData(supEffdUName);
        if (supEffData == null)
        {
            return;
        }

        string suppChartID = MakeGenID();
        string[] paramArgs = _param1.Split(DIConstants.SeparatorChar);
        if (paramArgs.Length != 4)
        {
            return;
        }
        int.TryParse(paramArgs[2], out int duration);
        // The third part is the duration and is left out of the key: parts a, b, 3, c give key a,
        // b, c joined by the separator and a 3-turn duration.
        string genKeyArg = string.Concat(paramArgs[0], DIConstants.SeparatorChar, paramArgs[1], DIConstants.SeparatorChar, paramArgs[3]);

        InnManagerOnStage.Instance.AttachSupEffect(supEffData, suppChartID, duration, genKeyArg);
    }
}
