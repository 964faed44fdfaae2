using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running state of one theme (a month of four weeks in the story, or a free-mode run): its
/// week, the difficulty of each week, the income goals, the monthly goals and the quests that
/// happened. Game events are passed on to the monthly goals whose condition counts them; the
/// theme rank follows from how many goals succeed (ThemeInfoData critRankB/A/S).
/// </summary>
public class ThemeInfo
{
    #region Members (saved by ES3UserType_ThemeInfo)
    private int _uid;
    private int _themeNum;
    private WeekProgress _curWeekProgress;
    private DifficultyType[] _curDifficultyAtEachWeek;
    private (int, int) _monthlyIncomeGoals;
    private ThemeRank _themeRank = ThemeRank.NONE;
    private Dictionary<int, bool> _occuredQuestInfos;
    private List<MonthlyGoal> _curMonGoals;
    private bool _isFreeMode;
    private int[] _weekUIDs;
    private string _refParam = "";
    #endregion

    #region Properties
    public int UID => _uid;
    public int ThemeNum => _themeNum;
    public WeekProgress CurWeekProgress => _curWeekProgress;
    /// <summary>
    /// 1 to 4; a finished theme stays on its last week.
    /// </summary>
    public int WeeklyNum => _curWeekProgress == WeekProgress.DONE ? DIConstants.WeekCountPerMonth : CommonMethods.ConvertWeekProgressToNum(_curWeekProgress);
    public DifficultyType[] CurDifficultyAtEachWeek => _curDifficultyAtEachWeek;
    /// <summary>
    /// (minimum goal, challenge goal) of gold for the month.
    /// </summary>
    public (int, int) MonthlyIncomeGoals => _monthlyIncomeGoals;
    /// <summary>
    /// Quest uid and whether it succeeded, for every quest that reached a result in this theme.
    /// </summary>
    public Dictionary<int, bool> OccuredQuestInfos => _occuredQuestInfos;
    public List<MonthlyGoal> CurMonGoals => _curMonGoals;
    /// <summary>
    /// Weeks (week init uids) of a free-mode run, in order.
    /// </summary>
    public int[] GetCurWeekUIDs => _weekUIDs;
    public string RefParam => _refParam;

    public ThemeInfoData BaseData => TableDataManager.Instance.FindThemeInfoData(_uid);

    /// <summary>
    /// Successful goals needed for rank B, A and S.
    /// </summary>
    public int[] CritRanks
    {
        get
        {
            ThemeInfoData data = BaseData;
            return data == null ? new int[3] : new int[] { data.critRankB, data.critRankA, data.critRankS };
        }
    }

    /// <summary>
    /// The judged rank once the theme is settled, the rank the goals give so far before that.
    /// </summary>
    public ThemeRank ThemeRank => _themeRank != ThemeRank.NONE ? _themeRank : CalculateRank();

    /// <summary>
    /// The week init uName of the current week.
    /// </summary>
    public string CurWeekUName
    {
        get
        {
            ThemeInfoData data = BaseData;
            if (data == null) return "";

            switch (WeeklyNum)
            {
                case 2: return data.week02Name;
                case 3: return data.week03Name;
                case 4: return data.week04Name;
                default: return data.week01Name;
            }
        }
    }

    public string L10N_ThemeTitle => Localization.Get(BaseData?.strTitle ?? "");
    public string L10N_MonthName => CommonMethods.GetMonthNameL10N(BaseData?.monthNo ?? _themeNum);
    #endregion

    #region Init
    /// <summary>
    /// A story theme from its progress record; monthly goals start fresh.
    /// </summary>
    public ThemeInfo Init(ThemeProgressInfo progressInfo)
    {
        ThemeInfoData data = CommonMethods.GetThemeInfoData(progressInfo.monthNum);
        _uid = data?.uid ?? 0;
        _isFreeMode = false;
        _themeNum = progressInfo.monthNum;
        _occuredQuestInfos = new Dictionary<int, bool>();
        _themeRank = ThemeRank.NONE;
        _weekUIDs = new int[0];
        _refParam = "";
        UpdateCurThemeInfoForLoadGame(progressInfo);

        MakeMonthlyGoals(data?.monthlyGoals);
        return this;
    }

    /// <summary>
    /// A free-mode run of the given theme: its weeks come from FM_ThemeInfoData (one of the names
    /// listed for each week), its goals and income goals from ThemeInfoData of the same uid.
    /// </summary>
    public ThemeInfo InitForFM(int fmThemeUID)
    {
        ThemeInfoData data = TableDataManager.Instance.FindThemeInfoData(fmThemeUID);
        _uid = fmThemeUID;
        _isFreeMode = true;
        _themeNum = data?.themeNo ?? 0;
        _curWeekProgress = WeekProgress.WEEK1;
        _occuredQuestInfos = new Dictionary<int, bool>();
        _themeRank = ThemeRank.NONE;
        _refParam = "";

        DifficultyType difficulty = FM_StageManager.Instance.Difficulty;
        _curDifficultyAtEachWeek = new DifficultyType[] { difficulty, difficulty, difficulty, difficulty };
        _monthlyIncomeGoals = data != null ? data.MontlyIncomeGoals(difficulty) : (0, 0);

        List<int> weekUIDs = new List<int>();
        FM_ThemeInfoData fmData = TableDataManager.Instance.FindFmThemeInfoData(fmThemeUID);
        for (int week = 1; fmData != null && week <= DIConstants.FM_WEEK_MAX; week++)
        {
            string names = fmData.GetWeekNames(week);
            if (string.IsNullOrEmpty(names)) break;

            string[] candidates = names.Split(DIConstants.SeparatorChar, StringSplitOptions.RemoveEmptyEntries);
            if (candidates.Length == 0) break;

            WeekInitData weekData = TableDataManager.Instance.FindWeekInitDataForFM(candidates[UnityEngine.Random.Range(0, candidates.Length)]);
            if (weekData != null) weekUIDs.Add(weekData.uid);
        }
        _weekUIDs = weekUIDs.ToArray();

        MakeMonthlyGoals(data?.monthlyGoals);
        return this;
    }

    /// <summary>
    /// Takes week, difficulties and income goals from the theme's progress record.
    /// </summary>
    public void UpdateCurThemeInfoForLoadGame(ThemeProgressInfo progressInfo)
    {
        _curWeekProgress = progressInfo.weekProgress;
        _curDifficultyAtEachWeek = new DifficultyType[DIConstants.WeekCountPerMonth];
        if (progressInfo.diffcultiesEachWeek != null)
        {
            for (int i = 0; i < _curDifficultyAtEachWeek.Length && i < progressInfo.diffcultiesEachWeek.Length; i++)
                _curDifficultyAtEachWeek[i] = progressInfo.diffcultiesEachWeek[i];
        }
        _monthlyIncomeGoals = progressInfo.monthlyIncomeGoals;
        _occuredQuestInfos ??= new Dictionary<int, bool>();
    }
    #endregion

    #region Monthly goals
    private void MakeMonthlyGoals(string goalUNames)
    {
        _curMonGoals = new List<MonthlyGoal>();
        if (string.IsNullOrEmpty(goalUNames)) return;

        foreach (string goalUName in goalUNames.Split(DIConstants.SeparatorChar, StringSplitOptions.RemoveEmptyEntries))
        {
            MonthlyGoalData goalData = TableDataManager.Instance.FindMonthlyGoalData(goalUName.Trim());
            if (goalData == null)
            {
                Debug.Log($"Error - Not Found MonthlyGoalData : {goalUName}");
                continue;
            }

            MonthlyGoal goal = new MonthlyGoal();
            goal.Init(goalData.uid, false);
            _curMonGoals.Add(goal);
        }
    }

    /// <summary>
    /// Saves made before monthly goals existed hold none: they get this theme's goals fresh.
    /// </summary>
    public void InitMonthlyGoalsForMigrationApr25()
    {
        if (_curMonGoals != null && _curMonGoals.Count > 0) return;
        MakeMonthlyGoals(BaseData?.monthlyGoals);
    }

    /// <summary>
    /// After a load only the goals' saved values exist; their conditions are rebuilt from them.
    /// </summary>
    public void InitMonthlyGoalsForLoad()
    {
        if (_curMonGoals == null)
        {
            MakeMonthlyGoals(BaseData?.monthlyGoals);
            return;
        }

        foreach (MonthlyGoal goal in _curMonGoals)
        {
            goal.Init(goal.UID, true);
        }
    }

    /// <summary>
    /// Puts every goal back to the state of the given day's autosave (0-based day index).
    /// </summary>
    public void InitMonthlyGoalsForQuickLoad(int dayIndex)
    {
        SaveInfo_MonthlyGoal[] savedGoals = RecordDataManager.Instance.QuickLoadStageData_MonGoals(dayIndex);
        if (savedGoals == null || _curMonGoals == null) return;

        foreach (SaveInfo_MonthlyGoal savedGoal in savedGoals)
        {
            MonthlyGoal goal = _curMonGoals.Find(x => x.UID == savedGoal.uid);
            goal?.InitByQuickLoad(savedGoal);
        }
    }

    /// <summary>
    /// Passes a game event to every goal whose condition is one of the given kinds.
    /// </summary>
    private void CheckGoals(object refObjParam, string extraStrParam, params Type[] conditionTypes)
    {
        if (_curMonGoals == null) return;

        foreach (MonthlyGoal goal in _curMonGoals)
        {
            if (goal.CheckAction == null) continue;
            if (Array.IndexOf(conditionTypes, goal.CheckAction.GetType()) < 0) continue;

            goal.CheckGoal(refObjParam, extraStrParam);
        }
    }

    public void Check_RejectInnByCapacity(CharacterInStage character, string reason)
    {
        CheckGoals(character, reason, typeof(MgCondition_NotMissedFbLess));
    }

    public void CheckGoal_AfterEnterInn(CharacterInStage visitor)
    {
        CheckGoals(visitor, "", typeof(MgCondition_Visit), typeof(MgCondition_VisitSuite), typeof(MgCondition_VisitGap), typeof(MgCondition_FullBooking));
    }

    public void CheckGoal_AllTypeIncome()
    {
        CheckGoals(null, "", typeof(MgCondition_EarnGold));
    }

    public void CheckGoal_AllTypeFame()
    {
        CheckGoals(null, "", typeof(MgCondition_FameBoth), typeof(MgCondition_FameMore));
    }

    public void CheckGoal_CheckDoubt()
    {
        CheckGoals(null, "", typeof(MgCondition_DoubtKeep));
    }

    public void CheckGoal_ExpandTileSpace()
    {
        CheckGoals(null, "", typeof(MgCondition_InnTileLevel));
    }

    /// <summary>
    /// A skill put to use counts for skill goals, and its worker cost for staff goals (the spent
    /// amount goes as the text parameter).
    /// </summary>
    public void CheckGoal_FirmUpSkill(MoveSkill skill)
    {
        CheckGoals(skill, "", typeof(MgCondition_SkillCount));
        CheckGoal_SpendStaff(skill.CostType, skill.CostValue);
    }

    public void CheckGoal_FirmUpSkill(BattleSkill skill)
    {
        CheckGoals(skill, "", typeof(MgCondition_SkillCount));
        CheckGoal_SpendStaff(skill.CostType, skill.CostValue);
    }

    private void CheckGoal_SpendStaff(CostType costType, int costValue)
    {
        CheckGoals(CommonMethods.ConvertCostTypeToWorkerType(costType), costValue.ToString(), typeof(MgCondition_StaffCount));
    }

    /// <summary>
    /// One piece of contraband sold at its facility.
    /// </summary>
    public void CheckGoal_SellAnise()
    {
        CheckGoals(null, "", typeof(MgCondition_AniseCB));
    }

    /// <summary>
    /// Records the quest's result for the theme, then passes it to the quest goals.
    /// </summary>
    public void CheckGoal_QuestClearOrFail(Quest quest)
    {
        if (quest == null) return;

        bool isSuccess = quest.QDoneType == QuestDoneType.SUCCESS || quest.QDoneType == QuestDoneType.GREAT_SUCCESS;
        _occuredQuestInfos ??= new Dictionary<int, bool>();
        _occuredQuestInfos[quest.UID] = isSuccess;

        CheckGoals(quest, "", typeof(MgCondition_QuestDone), typeof(MgCondition_QuestGroupAll), typeof(MgCondition_SubQueMore));
    }

    /// <summary>
    /// Quests of this theme that reached a result: (main succeeded, main total, sub succeeded, sub
    /// total); main quests are the essential ones.
    /// </summary>
    public (int, int, int, int) GetOccuredQuestsOnThisMonth()
    {
        int mainSuccess = 0, mainTotal = 0, subSuccess = 0, subTotal = 0;
        if (_occuredQuestInfos == null) return (0, 0, 0, 0);

        foreach (var item in _occuredQuestInfos)
        {
            QuestData questData = TableDataManager.Instance.FindQuestData(item.Key);
            if (questData == null) continue;

            if (questData.questGrade == QuestGrade.ESSENTIAL)
            {
                mainTotal++;
                if (item.Value) mainSuccess++;
            }
            else
            {
                subTotal++;
                if (item.Value) subSuccess++;
            }
        }

        return (mainSuccess, mainTotal, subSuccess, subTotal);
    }

    public void CheckGoal_WrapupOnEnter()
    {
        CheckGoals(null, "", typeof(MgCondition_BtCount), typeof(MgCondition_ClearChap));
    }

    public void CheckGoal_BeforeBattle()
    {
        CheckGoals(null, "", typeof(MgCondition_BtCount));
    }
    #endregion

    #region Progress
    /// <summary>
    /// From the current week on, the weeks take the new difficulty; goals and income goals follow.
    /// </summary>
    public void ChangeThemeInfoByChangedDifficulty(DifficultyType toBe)
    {
        int fromIndex = Math.Max(WeeklyNum - 1, 0);
        for (int i = fromIndex; i < _curDifficultyAtEachWeek.Length; i++)
            _curDifficultyAtEachWeek[i] = toBe;

        ThemeInfoData data = BaseData;
        if (data != null) _monthlyIncomeGoals = data.MontlyIncomeGoals(toBe);

        if (_curMonGoals != null)
        {
            foreach (MonthlyGoal goal in _curMonGoals)
                goal.ReloadByChangeDifficulty(toBe);
        }
    }

    /// <summary>
    /// The week is cleared: the theme moves to its next week, and after the last one the goals are
    /// judged and the rank is settled.
    /// </summary>
    public void UpdateInfoWhenClearStage()
    {
        if (_curWeekProgress < WeekProgress.DONE) _curWeekProgress++;

        if (_curWeekProgress == WeekProgress.DONE)
        {
            JudgeAllGoals_EarlySettlement();
        }
    }

    public bool IsLastWeek(bool isFreeMode)
    {
        if (isFreeMode)
        {
            int weekCount = (_weekUIDs == null || _weekUIDs.Length == 0) ? DIConstants.FM_WEEK_MAX : _weekUIDs.Length;
            return FM_StageManager.Instance.CurWeek >= weekCount;
        }

        return _curWeekProgress >= WeekProgress.WEEK4;
    }

    /// <summary>
    /// Gives every goal its final verdict now and settles the rank, whether the run ends by the
    /// player's choice or by game over.
    /// </summary>
    public void JudgeAllGoals_EarlySettlement(bool isByGameOver = false)
    {
        if (_curMonGoals != null)
        {
            foreach (MonthlyGoal goal in _curMonGoals)
                goal.FinalJudge();
        }

        _themeRank = CalculateRank();
        Debug.Log($"[ThemeInfo] settled {_uid} - {_themeRank}" + (isByGameOver ? " (game over)" : ""));
    }

    private ThemeRank CalculateRank()
    {
        int successCount = _curMonGoals?.FindAll(x => x.MgCondState == MgCondState.SUCCESS).Count ?? 0;
        int[] crits = CritRanks;

        if (successCount >= crits[2]) return ThemeRank.RANK_S;
        if (successCount >= crits[1]) return ThemeRank.RANK_A;
        return ThemeRank.RANK_B;
    }

    public void SetRankSForTest()
    {
        _themeRank = ThemeRank.RANK_S;
    }

    public void SetRefParam(string refParam)
    {
        _refParam = refParam ?? "";
    }
    #endregion
}
