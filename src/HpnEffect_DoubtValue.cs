/*
 * Changes a camp's doubt by a value fixed when the effect is set up. Init picks how that value is
 * found from the effect type. DOUBT_DC_CAMP adds a base to a step times the camp's previous
 * dead-adventurer count, DOUBT_FT rewrites the parameter as a range around a fame-tier base, and
 * other types use the shared init routine. ExecuteHpnEffect passes the stored value and camp to
 * the inn manager, and the pre-execute hook defers to the base routine.
 */
using UnityEngine;

// Type - DOUBT / DOUBT_FT /  DOUBT_DC_CAMP
// Param1 - int, int(, ,)
//           - (FT) 현재 명성 등급에 따라 자동으로 정해짐
//           - (DC_CAMP) 기본값/증가값 // DC = D.Count. 현장 블랙마켓으로 인한 이전 죽은 모험가 수에 따른 의심도 증감
public class HpnEffect_DoubtValue : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;

        if (_type == HpnEffectType.DOUBT_DC_CAMP)
        {
            FixResultValueForBlackMarketReg();
        }
        else if (_type == HpnEffectType.DOUBT_FT)
        {
            ChangeParam1AndFixResultValueForVolunteerReg();
        }
        else
        {
            FixResultInnStatValueOnInit();
        }
    }

    public override void ExecuteHpnEffect()
    {
        InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(_resultValue, _parentHpnItem.CampType, true);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }


    // 현장 블랙마켓 의심도는 이전 카운트에 따른 값으로 결정
    private void FixResultValueForBlackMarketReg()
    {
        BlackMarketEventController blackMarketEventCon = InnManagerOnStage.Instance.BlackMarketEventCon;
        int deadAdvsPrevCnt;

        if (_parentHpnItem.CampType == CampType.SEASIDE)
        {
            deadAdvsPrevCnt = blackMarketEventCon.PrevDeadAdvsCount_SEA;
        }
        else if (_parentHpnItem.CampType == CampType.MOUNTAIN)
        {
            deadAdvsPrevCnt = blackMarketEventCon.PrevDeadAdvsCount_MOU;
        }
        else
        {
            Debug.Log("Error - Invalid Hpn Effect Value(BlackMarket-Doubt-CAMP)");
            // On a camp other than seaside or mountain, or a parameter without exactly two
            // slash-separated parts, this method returns without setting _resultValue.
            return;
        }


        // 블랙마켓 이벤트 bal_dc1/ bal_ds2 형식
        string[] resultArr = _param1.Split(DIConstants.SeperatorForSlash);
        if (resultArr?.Length != 2)
        {
            Debug.Log("Error - Invalid Hpn Effect Value(BlackMarket-Doubt)");
            return;
        }


        // Unparsable parts become 0. Example: base 5 and step 2 with 3 previous deaths give 5 + 2
        // × 3 = 11.
        int.TryParse(resultArr[0], out int addedBalance);
        int.TryParse(resultArr[1], out int ratio);

        // 기본값 + 이전 죽은 모험가 수에 따른 증가값
        _resultValue = addedBalance + ratio * deadAdvsPrevCnt;
    }

    // 모집 (자원봉사자) 의심도는 현재 명성등급에 따른 -10% / +10% 
    private void ChangeParam1AndFixResultValueForVolunteerReg()
    {
        FameTier fameTier;
        if (_parentHpnItem.CampType == CampType.SEASIDE)
        {
            fameTier = InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;
        }
        else if (_parentHpnItem.CampType == CampType.MOUNTAIN)
        {
            fameTier = InnManagerOnStage.Instance.CampStat_Mou.CurFameTier;
        }
        else
        {
            Debug.Log("Error - Invalid Hpn Effect Value(Volunteer-Doubt-CAMP)");
            return;
        }

        int baseValue = DIConstants.DecDoubt_VolunteerRegDoubt[(int)fameTier];

        // The tenth is truncated to an integer: base 25 gives 2.5 → 2, so the range is written as
        // 27~23, maximum first.
        int scopeMax = baseValue + (int)(0.1f * baseValue);
        int scopeMin = baseValue - (int)(0.1f * baseValue);

        _param1 = $"{scopeMax}~{scopeMin}";
        Debug.Log($"[Test#DoubtFT#] {_param1}");

        FixResultInnStatValueOnInit();
    }

}
