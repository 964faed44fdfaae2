/*
 * Tracks the fame change of the quest's camp against a target parsed from the success parameter,
 * optionally adding fame still pending from happening items. Progress checks add the pending fame
 * only when CommonMethods.IsNeedToIncludeUncollected allows it, and return SUCCESS or NOT_YET.
 * JudgeResult always adds the pending fame and turns a shortfall into FAILED. No check string is
 * overridden here; quick load just re-runs Init, and the camp's delta is read fresh on every
 * evaluation. RefreshAboutUncollected re-reads the delta and clears the pending amount after
 * settlement.
 */
using System;

public class QCondition_IncFame : QuestCondition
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
                // Example: a delta of 5 with 3 pending against a target of 10 shows as 5(+3)/10; a
                // negative pending amount keeps its own minus sign.
                textForRef = string.Format("{0}(+{1})/{2}", _curVariate, _uncollected, _criterion);
            }
            else if (_uncollected < 0)
            {
                textForRef = string.Format("{0}({1})/{2}", _curVariate, _uncollected, _criterion);
            }
            else
            {
                textForRef = string.Format("{0}/{1}", _curVariate, _criterion);
            }

            return textForRef;
        }
    }

    private int _criterion;
    private int _curVariate;
    private int _uncollected;


    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;
        // A non-numeric parameter leaves the target at 0, which any non-negative delta meets.
        Int32.TryParse(_orgParam_success, out _criterion);

        _curVariate = CurFameDelta;
        _uncollected = UncollectedValue;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        _curVariate = CurFameDelta;
        _uncollected = UncollectedValue;

        // Example: with a delta of 7, 4 pending and a target of 10, including the pending fame
        // gives 11 and SUCCESS; leaving it out gives 7 and NOT_YET.
        if ((_curVariate + (CommonMethods.IsNeedToIncludeUncollected ? _uncollected : 0)) >= _criterion)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }
    }

    public override bool RefreshAboutUncollected()
    {
        // NOTE : 변동(미수금) 반영. FM 정산 때 호출하기만 하므로 해당 명령문 그대로 넣어주면 됨
        _curVariate = CurFameDelta;
        // The pending fame is treated as already applied to the delta once settlement has run.
        _uncollected = 0;

        UnityEngine.Debug.Log(String.Format("[Quest-Check] {0} {1}:{2} 변화량{3} 미수금{4}", PhaseManager.Instance.CurrentType, _refQuest.L10N_Title, this.GetType(), _curVariate, _uncollected));
        return true;
    }

    /// <summary>
    /// curDoneType is ignored; both values are recomputed and pending fame is always included.
    /// </summary>
    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        _curVariate = CurFameDelta;
        _uncollected = UncollectedValue;

        if ((_curVariate + _uncollected) >= _criterion)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }


    private int CurFameDelta
    {
        get
        {
            // Only MOUNTAIN and SEASIDE have a fame delta; any other camp logs an error and yields
            // 0, which fails any positive target.
            switch (_refQuest.Camp)
            {
                case CampType.MOUNTAIN:
                    return InnManagerOnStage.Instance.CampStat_Mou.DeltaFame;

                case CampType.SEASIDE:
                    return InnManagerOnStage.Instance.CampStat_Sea.DeltaFame;
                    
                default:
                    UnityEngine.Debug.Log("ERROR - Must MOU or SEA");
                    return 0;
            }
        }
    }

    private int UncollectedValue
    {
        get
        {
            int additionSumBoth = 0;
            if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult != null)
            {
                if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.Exists(x => x.HasHpnEffect_FameType))
                {
                    foreach (HappeningItem item in HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.FindAll(x => x.HasHpnEffect_FameType))
                    {
                        if (item.HpnEffects != null)
                        {
                            // Only the first FAME effect of each item is counted; if none is found
                            // the string is null and TryParse adds 0.
                            HappeningEffect finedEffForFame = Array.Find(item.HpnEffects, x => x?.Type == HpnEffectType.FAME);
                            Int32.TryParse(finedEffForFame?.HpnEffectResultParam(true), out int iFame);
                            additionSumBoth += iFame;
                        }
                    }
                }
            }
            // Pending items are not filtered by the quest's camp, so fame headed for either camp
            // is included.
            return additionSumBoth;
        }
    }
}
