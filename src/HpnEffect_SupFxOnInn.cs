/*
 * Adds or removes support effects on the inn, depending on the effect type. CLOSE_INN attaches the
 * inn-closing effect for a turn count read from the parameter. SUPFX_ADD_INN reads an effect name
 * and duration split by a slash and attaches that effect under a new chart ID, keyed by its name.
 * Any other type removes the effect named by the parameter.
 */
using UnityEngine;

// Type - SUPFX_ADD_INN,  SUPFX_RM_INN,  CLOSE_INN
// Param1
//           - (ADD_INN) SupFxUName/duration
//           - (RM_INN) SupFxUName
//           - (CLOSE_INN) duration
// (사용 예시) SUPFX_ADD_INN | boss_def/4
public class HpnEffect_SupFxOnInn : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        if (_type == HpnEffectType.CLOSE_INN)
        {
            // CLOSE_INN returns before the generic log line because its own method logs the
            // duration and effect name.
            ExecuteHpnEffectForClosedInn();
            return;
        }

        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        if (_type == HpnEffectType.SUPFX_ADD_INN)
        {
            string[] paramArr = _param1.Split(DIConstants.SeperatorForSlash);
            string supFxUName = paramArr[0];
            // An unparsable duration becomes 0. For example, boss_def/4 attaches boss_def for 4
            // turns.
            int.TryParse(paramArr[1], out int duration);

            SupportEffectData supEffdata = TableDataManager.Instance.FindSupportEffectData(supFxUName);
            if (supEffdata == null)
            {
                return;
            }


            string suppChartID = MakeGenID();

            InnManagerOnStage.Instance.AttachSupEffect(supEffdata, suppChartID, duration, supFxUName);
        }
        else // SUPFX_RM_INN
        {
            //SupportEffect의 키가 될 supFxUName
            string supFxUName = _param1;

            InnManagerOnStage.Instance.RemoveSupEffectByUname(supFxUName);
        }
    }

    private void ExecuteHpnEffectForClosedInn()
    {
        int duration = CommonMethods.ConvertStrTurnInfoToInt(_param1);
        //SupportEffect의 키가 될 supFxUName
        string supFxUName = "sup_Inn_CloseInn";

        SupportEffectData supEffdata = TableDataManager.Instance.FindSupportEffectData(supFxUName);
        if (supEffdata == null)
        {
            return;
        }

        string suppChartID = MakeGenID();

        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기 - duration {duration}, supFx {supFxUName} ");

        InnManagerOnStage.Instance.AttachSupEffect(supEffdata, suppChartID, duration, supFxUName);
    }
}
