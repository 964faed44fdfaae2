using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the free-mode run: weeks of 20 turns (four a day, five days), the difficulty, the free
/// theme info, the weekly rewards and the wispie shop, and this run's inn event flags. Each week
/// takes its setup row from the theme info, rebuilds the spawns, happenings and quests, and keeps
/// the inn, tiles, skills and staff of the weeks before.
/// </summary>
public class FM_StageManager : MonoBehaviour
{
    public TileMap fmTileMap;
    public SkillTileMap fmSkillTileMap;
    public WeatherEffect weatherEffect;

    public InnCapacityInfo[] signCapacityInfo;

    private static FM_StageManager _instance;
    public static FM_StageManager Instance
    {
        get
        {
            // Found once in the scene and cached, as StageManager is.
            if (_instance == null)
            {
                _instance = FindObjectOfType<FM_StageManager>();
            }
            return _instance;
        }
    }

    #region Members

    // 한 주의 턴 수 (하루 4턴, 5일)
    private const int TurnsPerDay = 4;
    private const int WeekTurnLength = 20;

    private DifficultyType _difficulty;
    private ThemeInfo _curFmThemeInfo;
    private WeekInitData _curWeekInitData;

    private int _curWeek;
    private int _turnCountOnWeek;
    private int _turnCountTotal;
    private PeriodOfDay _curPeriod;

    private int _spawnNumOnWeekMou;
    private int _spawnNumOnWeekSea;
    private short _defaultQUidOnWeek;

    private string[] _specNoticeEventTimeTable = new string[WeekTurnLength];
    private Dictionary<string, bool> _innEventFlags = new Dictionary<string, bool>();

    private FM_WeeklyRewardController _weeklyRewardCon;

    #endregion

    #region Properties

    public DifficultyType Difficulty => _difficulty;
    public ThemeInfo CurFmThemeInfo => _curFmThemeInfo;
    public WeekInitData CurWeekInitData => _curWeekInitData;

    public int CurWeek => _curWeek;
    public int TurnLenOnWeek => WeekTurnLength;
    public int TurnCountOnWeek => _turnCountOnWeek;
    public int TurnCountTotal => _turnCountTotal;
    /// <summary>
    /// Turns 1–4 are day 1, 5–8 day 2, and so on.
    /// </summary>
    public int DayCountOnWeek => (_turnCountOnWeek - 1) / TurnsPerDay + 1;
    public int DayCountTotal => (_turnCountTotal - 1) / TurnsPerDay + 1;
    public PeriodOfDay CurPeriod => _curPeriod;
    public bool IsLastTurnOnWeek => _turnCountOnWeek == WeekTurnLength;

    public string[] SpecDiagEventTimeTable => _specNoticeEventTimeTable;
    public short DefaultQUidOnWeek => _defaultQUidOnWeek;

    public string WeekInfo_L10NTitle => _curWeekInitData == null ? "" : Localization.Get(_curWeekInitData.strTitle);
    /// <summary>
    /// The comment's key; the caller localizes it.
    /// </summary>
    public string WeekInfo_Comment => _curWeekInitData?.strComment;

    /// <summary>
    /// Gold to earn this week to clear it: the lower income goal of the free theme.
    /// </summary>
    public int GoldGoalOnWeek => _curFmThemeInfo.MonthlyIncomeGoals.Item1;

    /// <summary>
    /// The wispie shop opens on the first turn of every week after the first.
    /// </summary>
    public bool IsTurnToOpenWispieShop => _curWeek > 1 && _turnCountOnWeek == 1;

    // Totals of the run: last weeks' record plus this week.
    public int TotalVisitorsCount_Mou => _weeklyRewardCon.InnStatFM.GetTotalVisitorsCountOnFreeMode((int)CampType.MOUNTAIN);
    public int TotalVisitorsCount_Sea => _weeklyRewardCon.InnStatFM.GetTotalVisitorsCountOnFreeMode((int)CampType.SEASIDE);
    public int TotalBattleCount => _weeklyRewardCon.InnStatFM.GetTotalBattleNumber(false);
    public int TotalVisitCount_Mou_LastWeek => _weeklyRewardCon.InnStatFM.VisitCountTotal_Mou_lastWeek;
    public int TotalVisitCount_Sea_LastWeek => _weeklyRewardCon.InnStatFM.VisitCountTotal_Sea_lastWeek;
    public int TotalNumberOfBattles_LastWeek => _weeklyRewardCon.InnStatFM.NumberOfBattlesTotal_lastWeek;

    public int[] GetUpgradedWrUids => _weeklyRewardCon.InnStatFM.GetUpgradedWrUids;
    /// <summary>
    /// The skill waiting for its upgrade at the next day; empty when none waits.
    /// </summary>
    public int[] GetBeUpgradedSkillUID
    {
        get
        {
            int uid = _weeklyRewardCon.InnStatFM.BeUpgradedUID_everyDayInit;
            return uid == 0 ? new int[0] : new int[] { uid };
        }
    }
    public string[] GetEquipperMoveSkillUNames => SplitNames(_weeklyRewardCon.InnStatFM.EquippedMSkillNames_everyDayInit);
    public string[] GetEquipperBattleSkillUNames => SplitNames(_weeklyRewardCon.InnStatFM.EquippedBSkillNames_everyDayInit);

    // Weekly rewards
    public FmWeeeklyRewardInfos[] GetThisWeeklyRewardInfos => _weeklyRewardCon.GetThisWeeklyRewardInfos;
    public FmCurFameInfos GetCurFameInfos => _weeklyRewardCon.GetCurFameInfos;
    public int GetCurRerollCost => _weeklyRewardCon.GetCurRerollCost;
    public int GetRemainedReRollCount => _weeklyRewardCon.GetRemainedReRollCount;
    public bool IsReRollable => _weeklyRewardCon.IsReRollable;

    /// <summary>
    /// The wispie shop's four skills; a skill already unlocked is hidden.
    /// </summary>
    public FmWispieItemInfo[] GetFmWispieItemInfos
    {
        get
        {
            int[] skillUids = _weeklyRewardCon.WispieItemInfos_Skill;
            FmWispieItemInfo[] infos = new FmWispieItemInfo[skillUids.Length];
            for (int i = 0; i < skillUids.Length; i++)
            {
                infos[i] = new FmWispieItemInfo { itemUid = skillUids[i], isHidden = skillUids[i] == 0 };
            }
            return infos;
        }
    }

    #endregion

    #region Init

    /// <summary>
    /// A new free run on the difficulty of the given index (0 easy, 1 normal, 2 hard) with the
    /// free theme of the given uid.
    /// </summary>
    public void InitForNewStageFM(int difficultyIndex, int fmThemeUID)
    {
        SetFreeModeFlagOnManagers();

        _difficulty = (DifficultyType)difficultyIndex;
        _curFmThemeInfo = new ThemeInfo().InitForFM(fmThemeUID);
        _curWeek = 1;
        _turnCountTotal = 1;
        _innEventFlags.Clear();

        StageSaveManager.Instance.InitStageRecordData();

        _weeklyRewardCon = new FM_WeeklyRewardController();
        _weeklyRewardCon.Init();

        SetUpWeekInfo();
        _spawnNumOnWeekMou = DrawSpawnNum(CampType.MOUNTAIN);
        _spawnNumOnWeekSea = DrawSpawnNum(CampType.SEASIDE);

        InitManagersOnFirstWeek();
        SkillManager.Instance.Init();
        SetUpWorkers();

        InitManagersForWeek(true);
    }

    /// <summary>
    /// Continues the saved free run. Returns the saved day's index (0-based), or -1 when there is
    /// nothing to continue.
    /// </summary>
    public int InitForContinueStageFM()
    {
        string weeklyKey = $"{DIConstants.SaveKeyPrefix_weeklyDataFM}{DIConstants.FreemodeSlotNumber:D2}";
        if (!ES3.KeyExists(weeklyKey, DIConstants.SaveFilePath))
        {
            Debug.Log("ERROR - NOT VALID SAVEKEY (FM)");
            return -1;
        }
        if (!StageSaveManager.Instance.LoadStageData(out StageSaveData saveData))
        {
            Debug.Log("ERROR - NOT VALID STAGE DATA (FM)");
            return -1;
        }
        FmWeeklyRecordData weeklyData = ES3.Load<FmWeeklyRecordData>(weeklyKey, DIConstants.SaveFilePath);

        SetFreeModeFlagOnManagers();

        _difficulty = (DifficultyType)weeklyData.curDifficulty;
        _curFmThemeInfo = new ThemeInfo().InitForFM(weeklyData.curFmThemeInfoUID);
        _curWeek = weeklyData.curWeekTotal;
        _turnCountTotal = weeklyData.curTurnTotal;
        _innEventFlags.Clear();

        _weeklyRewardCon = new FM_WeeklyRewardController();
        _weeklyRewardCon.Init_Continue(weeklyData, saveData);

        SetUpWeekInfo(weeklyData.weekInitUIDs);
        // The saved total is that of the moment of the save; the quick load moves it back to the
        // saved day's first turn.
        _turnCountOnWeek = _turnCountTotal - (_curWeek - 1) * WeekTurnLength;
        // The week's spawn numbers and quest are the saved ones, not drawn again.
        _spawnNumOnWeekMou = weeklyData.spawnNumsOnWeekMou;
        _spawnNumOnWeekSea = weeklyData.spawnNumsOnWeekSea;
        _defaultQUidOnWeek = weeklyData.defaultQUidOnWeek;

        InitManagersOnFirstWeek();
        SkillManager.Instance.InitForContniueFM(weeklyData);
        SetUpWorkers();

        InitManagersForWeek(true, saveData);

        return saveData.curDay - 1;
    }

    /// <summary>
    /// Rebuilds the stage at the first turn (morning) of a saved day of this week.
    /// </summary>
    public void InitWhenQuickLoad(int dayIndex)
    {
        CharacterManager.Instance.DestroyAllCharacters();
        InnTileManager.Instance.ClearVisitInfosForQuickLoad();
        fmSkillTileMap.ClearAllSkillTiles();
        fmTileMap.ResetCharactersOnTiles();
        StageView.Instance.uiTimelineTable.ClearTimelineDatas();

        // The run's total moves with the week's turn.
        _turnCountTotal += dayIndex * TurnsPerDay + 1 - _turnCountOnWeek;
        _turnCountOnWeek = dayIndex * TurnsPerDay + 1;
        _curPeriod = PeriodOfDay.MORNING;

        InnManagerOnStage.Instance.InitByQuickLoad(dayIndex);
        StageView.Instance.uiTimelineTable.ResetTimelineToTargetTurn(_turnCountOnWeek);
        CharacterManager.Instance.SetCharacterInfosForUpdateDBWhenQuickLoad(dayIndex);
        SpawnManager.Instance.InitSpawnTimeTableOnQuickLoad(dayIndex);
        HappeningCaseManager.Instance.InitHpnCaseDrawnTableOnQuickLoad(dayIndex);
        QuestManager.Instance.InitQuestItemDrawnTableOnQuickLoad(dayIndex);
        SkillManager.Instance.InitForQuickLoad(dayIndex, true);
        WorkerManager.Instance.Init(dayIndex);
        fmSkillTileMap.InitSkillTilesWhenQuickLoad(dayIndex);
        SpawnManager.Instance.CreateCharactersWhenQuickLoad(dayIndex);
        StageView.Instance.uiTimelineTable.SetTimelineDrawnEventWhenQuickLoad(_turnCountOnWeek);
    }

    private void SetFreeModeFlagOnManagers()
    {
        InnTileManager.Instance.SetFreeModeFlag(true);
        KnowhowBonusManager.Instance.SetFreeModeFlag(true);
        SpawnManager.Instance.SetFreeModeFlag(true);
        HappeningCaseManager.Instance.SetFreeModeFlag(true);
    }

    /// <summary>
    /// Once per run: the inn's tiles and know-hows, with the rewards owned from the start (or
    /// bought before a continue) applied to them, and the inn's stats.
    /// </summary>
    private void InitManagersOnFirstWeek()
    {
        InnTileManager.Instance.InitOnEnterStageFM();
        KnowhowBonusManager.Instance.InitOnEnterStageFM();
        _weeklyRewardCon.ReflectForContinue_ExpandTile();
        _weeklyRewardCon.ReflectForContinue_AddKnowhowBonus();
        InnManagerOnStage.Instance.InitForFM();
        SpawnManager.Instance.MakeAllSpawnPoolsForFM(true);
    }

    /// <summary>
    /// Every week: spawns, skill tiles, happenings, quests and weather of the week's setup row. A
    /// continued week takes the guests it saved instead of drawing them.
    /// </summary>
    private void InitManagersForWeek(bool isAtFirstWeek, StageSaveData? savedStage = null)
    {
        if (savedStage == null) SpawnManager.Instance.InitSpawnTimeTableEveryWeek_FM(isAtFirstWeek);
        else SpawnManager.Instance.InitSpawnTiemTableAndSpawnDataListOnContinue(savedStage.Value.allSpawnDatas, savedStage.Value.curDay);
        fmSkillTileMap.InitSkillTiles(_curWeekInitData);
        HappeningCaseManager.Instance.InitNewHpnCaseDrawnTable();
        QuestManager.Instance.InitForNewStage(false);
        WeatherManager.Instance.Init();
    }

    private void SetUpWorkers()
    {
        WorkerManager.Instance.CreateWispiesOnStage(DIConstants.InitialWispNum);
        WorkerManager.Instance.CreateStaffsOnStage();
    }

    /// <summary>
    /// Takes this week's setup row from the free theme and starts the week at its first morning.
    /// </summary>
    private void SetUpWeekInfo(int[] savedWeekUIDs = null)
    {
        // A continued run takes the week rows it saved, since the theme draws its rows anew.
        int[] weekUIDs = (savedWeekUIDs != null && savedWeekUIDs.Length > 0) ? savedWeekUIDs : _curFmThemeInfo.GetCurWeekUIDs;
        _curWeekInitData = (weekUIDs == null || weekUIDs.Length == 0)
            ? null
            : TableDataManager.Instance.FindWeekInitDataForFM(weekUIDs[(_curWeek - 1) % weekUIDs.Length]);
        if (_curWeekInitData == null)
        {
            Debug.Log($"Error - Not Found WeekInitData for FM week {_curWeek}");
        }

        _turnCountOnWeek = 1;
        _curPeriod = PeriodOfDay.MORNING;
        _defaultQUidOnWeek = FindDefaultQuestUID();

        InitSpecDiagEventTimeTable();
    }

    private int DrawSpawnNum(CampType camp)
    {
        if (_curWeekInitData == null) return 0;
        return Random.Range(_curWeekInitData.SpawnMinNum(camp), _curWeekInitData.SpawnMaxNum(camp) + 1);
    }

    /// <summary>
    /// The first goal of the week's row; 0 when it has none.
    /// </summary>
    private short FindDefaultQuestUID()
    {
        if (_curWeekInitData == null || string.IsNullOrEmpty(_curWeekInitData.goals)) return 0;
        string firstGoal = _curWeekInitData.goals.Split(DIConstants.SeparatorChar)[0];
        QuestData questData = TableDataManager.Instance.FindQuestData(firstGoal);
        return (short)(questData?.uid ?? 0);
    }

    private void InitSpecDiagEventTimeTable()
    {
        _specNoticeEventTimeTable = new string[WeekTurnLength];
        if (_curWeekInitData == null || !_curWeekInitData.useSpecEvent) return;

        List<StageSpecEventData> specEventDatas = TableDataManager.Instance.FindStageSpecEventDatas(_curWeekInitData.uName);
        foreach (StageSpecEventData data in specEventDatas)
        {
            if (data.eventType == StageEventType.ONLY_DIALOGUE
                && !string.IsNullOrEmpty(data.objNames)
                && TableDataManager.Instance.FindInnEventData(data.objNames) != null
                && data.TargetTurn >= 1 && data.TargetTurn <= WeekTurnLength)
            {
                _specNoticeEventTimeTable[data.TargetTurn - 1] = data.objNames;
            }
        }
    }

    #endregion

    #region Turn / Week

    /// <summary>
    /// Moves to the next turn; the period wraps from night to morning. At a week's end the week's
    /// count starts again, while the run's total goes on.
    /// </summary>
    public void OnEndTurn(bool isWeekEnd)
    {
        _turnCountTotal++;
        _turnCountOnWeek = isWeekEnd ? 1 : _turnCountOnWeek + 1;
        _curPeriod = isWeekEnd || _curPeriod == PeriodOfDay.NIGHT ? PeriodOfDay.MORNING : _curPeriod + 1;
    }

    /// <summary>
    /// The week is cleared when this week's gold reaches its goal.
    /// </summary>
    public bool CheckClearThisWeek()
    {
        return InnManagerOnStage.Instance.FM_curGold >= GoldGoalOnWeek;
    }

    /// <summary>
    /// After the week's result: the rewards on offer for the tokens of this week.
    /// </summary>
    public void WrapUpRewardsOnThisWeek()
    {
        _weeklyRewardCon.DrawWeeklyRewardsOnThisWeek();
    }

    /// <summary>
    /// Ends the week. Returns true when the run is over (its last week done); otherwise the next
    /// week is set up and false is returned.
    /// </summary>
    public bool OnEndWeek(bool isForDevClear)
    {
        if (isForDevClear)
        {
            Debug.Log($"[FM] Week {_curWeek} cleared by dev");
        }

        if (_curWeek >= DIConstants.FM_WEEK_MAX || _curFmThemeInfo.IsLastWeek(true))
        {
            return true;
        }

        // This week's totals become last week's record before the new week starts.
        _weeklyRewardCon.InnStatFM.UpdateCountsForResultWeekly();

        _curWeek++;
        OnEndTurn(true);
        SetUpWeekInfo();
        _spawnNumOnWeekMou = DrawSpawnNum(CampType.MOUNTAIN);
        _spawnNumOnWeekSea = DrawSpawnNum(CampType.SEASIDE);

        StageSaveManager.Instance.InitStageRecordData();
        InnTileManager.Instance.RefreshTilesListFmOnNextWeek();
        KnowhowBonusManager.Instance.RefreshKnowhowsFmOnNextWeek();
        InitManagersForWeek(false);

        return false;
    }

    public int GetSpawnNumOnWeek(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN: return _spawnNumOnWeekMou;
            case CampType.SEASIDE: return _spawnNumOnWeekSea;
            default: return 0;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Events of this free run only; the story's record is not read.
    /// </summary>
    public bool IsOccuredEvent(string innEventUName)
    {
        return _innEventFlags.ContainsKey(innEventUName);
    }

    public bool TurnOnInnEventFlag(string innEventUName, bool eventResult)
    {
        if (IsOccuredEvent(innEventUName)) return false;
        _innEventFlags.Add(innEventUName, eventResult);
        return true;
    }

    #endregion

    #region Stage Objects

    public void UpdateSignObjStateAtEntrance()
    {
        // Sign 0 is the seaside camp and sign 1 the mountain camp.
        signCapacityInfo[0].SetStateAvailable(!InnManagerOnStage.Instance.CheckClosedOnThisTurn(CampType.SEASIDE));
        signCapacityInfo[1].SetStateAvailable(!InnManagerOnStage.Instance.CheckClosedOnThisTurn(CampType.MOUNTAIN));
    }

    public void PlayWeatherEffect(WeatherType weatherType)
    {
        weatherEffect.PlayWeatherEffect(weatherType);
    }

    /// <summary>
    /// Both camps try to rise a fame tier with their fame points. The order is (mountain, sea).
    /// </summary>
    public (bool, bool) TryToUpgradeFameTier()
    {
        bool m = _weeklyRewardCon.InnStatFM.TryToUpgradeFameTier(CampType.MOUNTAIN);
        bool s = _weeklyRewardCon.InnStatFM.TryToUpgradeFameTier(CampType.SEASIDE);
        return (m, s);
    }

    public void UpdateEquipSkillInfos()
    {
        _weeklyRewardCon.InnStatFM.UpdateEquipSkillInfos();
    }

    #endregion

    #region Rewards / Shop

    public bool TryToReRollRewards() => _weeklyRewardCon.ReDrawWeeklyRewards();
    public bool HasEnoughTokenToUpgrade_WeeklyReward(int index) => _weeklyRewardCon.HasEnoughTokenOnWeeklyRewards_Index(index);
    public bool TryToUpgradeByWeeklyReward(int index) => _weeklyRewardCon.TryToUpgradeByWeeklyReward(index);
    public void SetWispieShopItem() => _weeklyRewardCon.SetWispieShopItem();
    public bool TryToBuyWispieHelpItem(int itemIndex) => _weeklyRewardCon.TryToBuyWispieHelpItem(itemIndex);

    #endregion

    private static string[] SplitNames(string joinedNames)
    {
        if (string.IsNullOrEmpty(joinedNames)) return new string[0];
        return joinedNames.Split(DIConstants.SeparatorChar);
    }
}
