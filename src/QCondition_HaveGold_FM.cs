/*
 * Free-mode goal that succeeds when current gold plus gold still expected before the result
 * reaches a target scaled by the week number. Init derives the target as a percentage of a
 * week-based base value, rounded down to a multiple of 100. Quick load instead restores the target
 * and gold from the saved "target, separator, gold" string. Progress checks never decide anything;
 * JudgeResult re-reads gold and pending income and returns SUCCESS or FAILED.
 * RefreshAboutUncollected re-reads gold and clears the pending amount after settlement. Outside
 * free mode both init paths stop after the base setup.
 */
using System;

public class QCondition_HaveGold_FM : QuestCondition
{
    private string _paramSforDesc = "";
    public override string ParamSforDesc { get { return _paramSforDesc; } }
    public override bool HasUncollected { get { return true; } }

    public override string RefProgressInfo
    {
        get
        {
            string textForRef;
            // A finished, successful quest shows the target as reached instead of live numbers.
            if (_refQuest.State == QuestState.DONE && _refQuest.QDoneType == QuestDoneType.SUCCESS)
            {
                textForRef = string.Format("{0}+/{1}", _criterion, _criterion);
            }
            else if (_uncollected > 0)
            {
                // A positive pending amount gets an explicit plus sign, for example
                // 3000(+500)/4000. A negative one keeps its own minus sign, as in 3000(-200)/4000.
                textForRef = string.Format("{0}(+{1})/{2}", _curGold, _uncollected, _criterion);
            }
            else if (_uncollected < 0)
            {
                textForRef = string.Format("{0}({1})/{2}", _curGold, _uncollected, _criterion);
            }
            else
            {
                textForRef = string.Format("{0}/{1}", _curGold, _criterion);
            }

            // Reading IsSatisfiedGoal re-queries the managers and overwrites _curGold and
            // _uncollected as a side effect.
            if (IsSatisfiedGoal)
            {
                textForRef += " " + Localization.Get("STRSYS_UI_MGOAL_LOG_SUCCESS_SOON", true);
            }

            return textForRef;
        }
    }

    /// <summary>
    /// The order is target first, then gold; InitAtQuickLoad splits on the same separator and reads
    /// the parts back by index.
    /// </summary>
    public override string ParamForCheck { get { return string.Format("{0}{1}{2}", _criterion, DIConstants.SeparatorChar, _curGold); } }

    private int _criterion;
    private int _curGold;
    private int _uncollected;


    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        // Outside free mode the target, gold and pending values keep their defaults.
        if (!StageView.Instance.IsFreeMode)
        {
            UnityEngine.Debug.Log("Only for FreeMode");
            return;
        }

        Int32.TryParse(_orgParam_success, out int criterionPercent);

        // 100 = 인분위수당 가격  500*sqrt(x)+100 (천원 단위 반올림); x = 주차
        double calculatedCriterion = (500 * Math.Sqrt(FM_StageManager.Instance.CurWeek) + 100) * criterionPercent * 0.01;
        // Example: in week 4 with a parameter of 150, the base is 500*2+100 = 1100, and 1100 * 1.5
        // = 1650. The remainder by 100 is 50, so the target becomes 1600. A non-numeric parameter
        // gives 0 percent and a target of 0.
        int remainder;
        Math.DivRem((int)calculatedCriterion, 100, out remainder);
        // The double is truncated to int before the remainder is taken; subtracting the remainder
        // then rounds a positive value down to the hundred.
        _criterion = (int)calculatedCriterion - remainder;

        _paramSforDesc = _criterion.ToString();

        // 현재 골드, 미수금
        _curGold = CalculateCurGold;
        _uncollected = CalculateUncollectedValue;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        // Calls base.Init rather than Init, so the target is taken from the save instead of being
        // recomputed from the current week.
        base.Init(refQuest);

        if (!StageView.Instance.IsFreeMode)
        {
            UnityEngine.Debug.Log("Only for FreeMode");
            return;
        }

        // any change (_criterion, _curGold), but 100 와 같은 Base는 ref_boardQ_pack 의존할 수 있으므로 별도로 저장 안 함.
        string[] checkInSvInfo = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);

        Int32.TryParse(checkInSvInfo[0], out _criterion);
        _paramSforDesc = _criterion.ToString();

        Int32.TryParse(checkInSvInfo[1], out _curGold);

        // The pending amount is not saved; it is recomputed from the managers' current state.
        _uncollected = CalculateUncollectedValue;
    }

    /// <summary>
    /// Always NOT_YET; the outcome is decided only in JudgeResult when the week closes.
    /// </summary>
    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // 종료되는 턴(주차) 중간에 확인하는 것인데,
        // 판정은 직접 주 마감할 때 확인한다.
        return QuestDoneType.NOT_YET;
    }

    public override bool RefreshAboutUncollected()
    {
        // NOTE : 변동(미수금) 반영
        _curGold = CalculateCurGold;
        // After settlement the pending amount is treated as already inside the freshly read gold,
        // so it is zeroed rather than recomputed.
        _uncollected = 0;
        return true;
    }

    /// <summary>
    /// curDoneType is ignored; the result depends only on the current gold and pending totals.
    /// </summary>
    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // 해당 조건 모두 완료 실패
        if (IsSatisfiedGoal)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }

    private bool IsSatisfiedGoal
    {
        get
        {
            _curGold = CalculateCurGold;
            _uncollected = CalculateUncollectedValue;

            // Example: gold 1200 plus pending 450 against a target of 1600 gives 1650 >= 1600, so
            // the goal counts as met.
            if ((_curGold + _uncollected) >= _criterion)
            {
                return true;
            }

            return false;
        }
    }

    // 2 캠프 합 (플레이어 보유금 + pool 이벤트)
    private int CalculateCurGold { get { return InnManagerOnStage.Instance.FM_curGold; } }

    private int CalculateUncollectedValue
    {
        get
        {
            // Starts from the day's uncollected lodging income for both lodges, then adds the gold
            // results of happening items still waiting to run.
            int defaultIncome = InnManagerOnStage.Instance.UncollectedIncomeOnDayAtBothLodge;
            int additionSum = 0;
            if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult != null)
            {
                if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.Exists(x => x.HasHpnEffect_GoldType))
                {
                    foreach (HappeningItem item in HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.FindAll(x => x.HasHpnEffect_GoldType))
                    {
                        if (item.HpnEffects != null)
                        {
                            // Only the first GOLD effect of each item is counted; null entries in
                            // the effect array are skipped by the null-conditional.
                            HappeningEffect finedEffForGold = Array.Find(item.HpnEffects, x => x?.Type == HpnEffectType.GOLD);
                            // When no GOLD effect exists, the string is null, TryParse fails and
                            // iGold stays 0.
                            Int32.TryParse(finedEffForGold?.HpnEffectResultParam(true), out int iGold);
                            additionSum += iGold;
                        }
                    }
                }
            }

            return defaultIncome + additionSum;
        }
    }
}
