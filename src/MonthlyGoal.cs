using UnityEngine;

/// <summary>
/// One goal of the month (a week of the free mode): its table row, its condition object that
/// counts progress, and its state. The state, the condition's verdict and the running value are
/// saved with the month (see ES3UserType_MonthlyGoal), the rest comes back from the table by uid.
/// </summary>
public class MonthlyGoal
{
    // Saved (ES3UserType_MonthlyGoal)
    private int _uid;
    private MgState _state;
    private MgCondState _mgCondState;
    private string _curValueForCheck_Sum;

    // Table
    private string _uName;
    private int _groupIndex;
    private string _strDesc;
    private string _strCondition;
    private byte _openWeek;
    private MgCondType _conditionType;
    private byte _rewardNum;

    private MgCondition _checkAction;

    private const string KeywordCond = "[DI_TPart_MonGoalCond]";
    private const string KeywordProgress = "[DI_TPart_MonGoalProgress]";

    public int UID => _uid;
    public MgState State => _state;
    public MgCondState MgCondState => _mgCondState;
    /// <summary>
    /// The condition's value summed over the stages already played this month, as text.
    /// </summary>
    public string CurValueForCheck_Sum => _curValueForCheck_Sum;
    /// <summary>
    /// The condition's value counted so far, this stage included.
    /// </summary>
    public string CurValueForCheck_Stage => _checkAction?.CurValue_Stage ?? "";
    public MgCondType ConditionType => _conditionType;
    /// <summary>
    /// Goals of the same OR group share a nonzero index.
    /// </summary>
    public int GroupIndex => _groupIndex;
    public byte RewardNum => _rewardNum;
    public MgCondition CheckAction => _checkAction;

    /// <summary>
    /// A goal stays secret until the week it opens.
    /// </summary>
    public bool IsHidden => _openWeek > CurWeekNum;

    private int CurWeekNum
    {
        get
        {
            if (ViewLoader.Instance.CurrentViewType == ViewType.FM_ResultView
                || (ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode))
            {
                return FM_StageManager.Instance.CurWeek;
            }
            return RecordDataManager.Instance.CurThemeInfo.WeeklyNum;
        }
    }

    public string L10N_Desc => ReplaceKeywords(Localization.Get(_strDesc));
    public string L10N_DescCondition => ReplaceKeywords(Localization.Get(_strCondition));

    private string ReplaceKeywords(string text)
    {
        if (string.IsNullOrEmpty(text) || _checkAction == null) return text;
        return text.Replace(KeywordCond, _checkAction.ParamStrForCond)
                   .Replace(KeywordProgress, _checkAction.RefStrForProgressInfo);
    }

    /// <summary>
    /// How the goal shows on the UI: settled or about to be, on the way, or secret.
    /// </summary>
    public UIMgState CurUImGoalState
    {
        get
        {
            bool isSettled = _state != MgState.IN_PROGRESS;
            switch (_mgCondState)
            {
                case MgCondState.SUCCESS:
                    return (isSettled || (_checkAction?.IsDirectlySuccess ?? false)) ? UIMgState.SUCCESSED : UIMgState.SUCCESS_SOON;
                case MgCondState.FAILED:
                    return (isSettled || (_checkAction?.IsDirectlyFailed ?? false)) ? UIMgState.FAILED : UIMgState.FAIL_SOON;
                case MgCondState.NOT_YET:
                    if (IsHidden) return UIMgState.SECRET;
                    // A goal that only fails on the way is on track until then.
                    return (_checkAction?.IsDirectlyFailed ?? false) ? UIMgState.SUCCESS_ING : UIMgState.ALWAYS;
                default:
                    return UIMgState.HIDE;
            }
        }
    }

    //----------------------------------------------------------- init
    /// <summary>
    /// A new goal from its table row, or, for a load, the table row of a goal whose saved fields
    /// were read back (state, verdict and running value are then kept).
    /// </summary>
    public void Init(int uid, bool isForLoad)
    {
        MonthlyGoalData baseData = TableDataManager.Instance.FindMonthlyGoalData(uid);
        if (baseData == null)
        {
            Debug.Log($"Error - Not Found MonthlyGoalData : {uid}");
            return;
        }

        _uid = uid;
        if (!isForLoad)
        {
            _state = MgState.IN_PROGRESS;
            _mgCondState = MgCondState.NOT_YET;
            _curValueForCheck_Sum = "";
        }

        CommonInit(baseData, isForLoad);
    }

    /// <summary>
    /// Back to the state saved at the start of a day of this stage.
    /// </summary>
    public void InitByQuickLoad(SaveInfo_MonthlyGoal saveInfo)
    {
        _state = (MgState)saveInfo.mgState;
        _mgCondState = (MgCondState)saveInfo.mgCondState;
        _curValueForCheck_Sum = saveInfo.mgCond_curValue;
        _checkAction?.ReInitByQuickLoad(saveInfo.mgCond_curValue);
    }

    private void CommonInit(MonthlyGoalData baseData, bool isForLoad)
    {
        _uName = baseData.uName;
        _groupIndex = baseData.groupIndex;
        _strDesc = baseData.strDesc;
        _strCondition = baseData.strCondition;
        _openWeek = baseData.openWeek;
        _conditionType = baseData.conditionType;
        _rewardNum = baseData.rewardNum;

        _checkAction = CreateCondition(_conditionType);
        if (_checkAction == null)
        {
            Debug.Log($"Error - No condition for monthly goal {_uName} ({_conditionType})");
            return;
        }
        _checkAction.Init(this, isForLoad);
    }

    private static MgCondition CreateCondition(MgCondType conditionType)
    {
        switch (conditionType)
        {
            case MgCondType.VISIT:
            case MgCondType.VISIT_RAREPLUS:
                return new MgCondition_Visit();
            case MgCondType.VISIT_GAP_LESS:
                return new MgCondition_VisitGap();
            case MgCondType.FULLBOOKING_SAME:
                return new MgCondition_FullBooking();
            case MgCondType.NOTMISSED_ALL_LESS:
                return new MgCondition_NotMissedFbLess();
            case MgCondType.DOUBT_KEEP:
                return new MgCondition_DoubtKeep();
            case MgCondType.SKILL_MORE:
            case MgCondType.SKILL_LESS:
                return new MgCondition_SkillCount();
            case MgCondType.BT_MORE:
            case MgCondType.BT_LESS:
                return new MgCondition_BtCount();
            case MgCondType.QUEST_SUCCESS:
            case MgCondType.QUEST_FAILED:
                return new MgCondition_QuestDone();
            case MgCondType.EARN_GOLD:
                return new MgCondition_EarnGold();
            case MgCondType.FAME_BOTH:
                return new MgCondition_FameBoth();
            case MgCondType.FAME_MORE:
                return new MgCondition_FameMore();
            case MgCondType.INNTILE_LEVEL:
                return new MgCondition_InnTileLevel();
            case MgCondType.QUEST_GROUP_ALL:
                return new MgCondition_QuestGroupAll();
            case MgCondType.SUBQUEST_MORE:
                return new MgCondition_SubQueMore();
            case MgCondType.ANISE_CB:
                return new MgCondition_AniseCB();
            case MgCondType.CLEAR_CHAP:
                return new MgCondition_ClearChap();
            case MgCondType.VISIT_SUITE:
                return new MgCondition_VisitSuite();
            case MgCondType.STAFF_COUNT:
                return new MgCondition_StaffCount();
            default:
                return null;
        }
    }

    //----------------------------------------------------------- progress
    /// <summary>
    /// Passes a game event to the condition while the goal is open; the value counted so far is
    /// kept as the running value that is saved.
    /// </summary>
    public void CheckGoal(object refObjParam, string extraStrParam)
    {
        if (_state != MgState.IN_PROGRESS || _checkAction == null) return;
        _mgCondState = _checkAction.CheckMonthlyGoalProgressState(refObjParam, extraStrParam);
        _curValueForCheck_Sum = _checkAction.CurValue_Stage;
    }

    /// <summary>
    /// The difficulty changed: the criterion is read again and the verdict recomputed.
    /// </summary>
    public void ReloadByChangeDifficulty(DifficultyType toBe)
    {
        if (_checkAction == null) return;
        _checkAction.ReloadByChangeDifficulty(toBe);
        if (_state == MgState.IN_PROGRESS)
        {
            _mgCondState = _checkAction.ReloadMonthlyGoalProgressState();
        }
    }

    /// <summary>
    /// At the month's end (or an early settlement) a pending verdict is decided and the goal is
    /// done.
    /// </summary>
    public void FinalJudge()
    {
        if (_state == MgState.DONE) return;
        if (_checkAction != null)
        {
            _mgCondState = _checkAction.FinalJudge(_mgCondState);
        }
        _state = MgState.DONE;
    }
}
