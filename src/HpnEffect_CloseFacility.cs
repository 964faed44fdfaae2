/*
 * Closes or reopens a facility at a mountain or seaside camp by attaching or removing that camp's
 * no-facility support effect through the inn manager. Any effect type other than CLOSE_FACILITY
 * takes the reopen path. Both paths pick the effect name from the item's camp type and return for
 * any other camp. The first parameter holds a facility key and, when closing, a turn duration,
 * joined by the separator.
 */
using UnityEngine;

public class HpnEffect_CloseFacility : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        if (_type == HpnEffectType.CLOSE_FACILITY)
        {
            AttachSupEffectForCloseFacility();
        }
        else
        {
            DetachSupEffectForOpenFacility();
        }
    }

    private void AttachSupEffectForCloseFacility()
    {
        string supEffdUName;
        if (_parentHpnItem.CampType == CampType.MOUNTAIN)
        {
            supEffdUName = "sup_Inn_NoFacil_Mou";
        }
        else if (_parentHpnItem.CampType == CampType.SEASIDE)
        {
            supEffdUName = "sup_Inn_NoFacil_Sea";
        }
        else // _parentHpnItem.CampType == CampType.INN --> 그럼 이 효과를 쓰려면 캠프 타입을 무조건 명시해야 함
        {
            return;
        }

        SupportEffectData supEffdata = TableDataManager.Instance.FindSupportEffectData(supEffdUName);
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

        int duration = CommonMethods.ConvertStrTurnInfoToInt(paramArgs[1]);
        // When this item is its case's on-draw item, the closure gets one extra turn, so a parsed
        // duration of 3 becomes 4.
        bool isWhenDrawed = _parentHpnItem.ParentHpnCase.HpnWhenDrawed == _parentHpnItem;
        if (isWhenDrawed)
            duration++;

        // InnManager 쪽에 시설 유형과 duration 정보를 넘겨줘서 SupportEffect가 attach 되도록 한다.
        InnManagerOnStage.Instance.AttachSupEffect(supEffdata, suppChartID, duration, paramArgs[0]);
    }

    private void DetachSupEffectForOpenFacility()
    {
        string supEffdUName;
        if (_parentHpnItem.CampType == CampType.MOUNTAIN)
        {
            supEffdUName = "sup_Inn_NoFacil_Mou";
        }
        else if (_parentHpnItem.CampType == CampType.SEASIDE)
        {
            supEffdUName = "sup_Inn_NoFacil_Sea";
        }
        else // _parentHpnItem.CampType == CampType.INN --> 그럼 이 효과를 쓰려면 캠프 타입을 무조건 명시해야 함
        {
            return;
        }

        // Only the facility key is read here, so a duration part is not needed to reopen.
        string[] paramArgs = _param1.Split(DIConstants.SeparatorChar);

        InnManagerOnStage.Instance.RemoveSupEffectForNoFacil(supEffdUName, paramArgs[0]);
    }
}
