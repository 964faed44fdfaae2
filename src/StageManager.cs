/*
 * Sets up and tracks one stage of 20 turns, four per day over five days. A new stage or a
 * continued save sets the week data first, then turn counters, event tables, daily flock events
 * and the other managers in a fixed order, ending with the background prefab; a quick load
 * rebuilds the same state for a chosen day from saved records. During play it advances turns and
 * times of day, keeps which inn events have fired and which skills are locked, controls the
 * entrance signs from registered obstacles, and spawns Spine characters for a few weeks' events.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using static DIConstants;

public class StageManager : MonoBehaviour
{
    public TileMap      tileMap;
    public SkillTileMap skillTileMap;
    public WeatherEffect weatherEffect;

    public InnCapacityInfo[] signCapacityInfo;


    [SerializeField]
    private StageBackgroundDataAsset _stageBackgroundDataAsset = null;

    [SerializeField]
    private Transform _backgroundTrans = null;


    /// <summary>
    /// Anchor points for event characters, indexed like the four slots in CreateObjectsForEvent.
    /// </summary>
    [SerializeField]
    private Transform[] _transForEventChars = null;

    private static StageManager _instance;
    /// <summary>
    /// Found once by a scene search on first access and then cached; if none is found it returns
    /// null and searches again on the next access.
    /// </summary>
    public static StageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StageManager>();
            }
            return _instance;
        }
    }

    #region Members

    /// <summary>
    /// Total turns in a stage, set to 20 in InitStageBasicInfo; turns run from 1 to this value.
    /// </summary>
    private int _wholeTurnLength;
    private int _spawnTurnLength;
    private int _curTurn;
    private PeriodOfDay _curPeriodOfDay;
    /// <summary>
    /// Names of things blocking the entrance; each name is held once, and any entry keeps both
    /// entrance signs unavailable.
    /// </summary>
    private List<string> _obstaclesToEntry = new List<string>();

    private WeekInitData _curWeekInitData;
    private bool _needsTutorial;

    /// <summary>
    /// One entry per turn, slot 0 for turn 1, holding dialogue event names joined by SeparatorChar,
    /// or null or empty when that turn has none.
    /// </summary>
    private string[] _specNoticeEventTimeTable;

    /// <summary>
    /// Inn events fired during this stage, mapped to their result; recreated at each stage start
    /// and refilled from saves on quick load.
    /// </summary>
    private Dictionary<string, bool>        _innEventFlagsOnStage;
    private List<string>                    _lockedMoveSkillUNames;
    private List<string>                    _lockedBattleSkillUNames;

    /// <summary>
    /// Flock event for each of the five days, indexed by DayCount - 1.
    /// </summary>
    private DailyEvent[] _dailyEvents;

    /// <summary>
    /// Spine characters created for events, keyed by character name so each is created once and
    /// then reused.
    /// </summary>
    private Dictionary<string, SkeletonAnimation> _skelsForEvent = new Dictionary<string, SkeletonAnimation>();

    #endregion

    #region Properties

    public int WholeTurnLength { get { return _wholeTurnLength; } }
    public int SpawnTurnLength { get { return _spawnTurnLength; } }
    public int TurnCount { get { return _curTurn; } }
    /// <summary>
    /// Four turns make a day: turns 1 to 4 give day 1, turn 5 gives (4 * 0.25) + 1 = 2, and turn 20
    /// gives 4 + 1 = 5.
    /// </summary>
    public int DayCount { get { return (int)((_curTurn - 1) * 0.25f) + 1; } }
    public PeriodOfDay CurPeriodOfDay { get { return _curPeriodOfDay; } }
    public List<string> ObstaclesToEntry { get { return _obstaclesToEntry; } }

    public bool HasObstacleToEntry
    {
        get
        {
            if (_obstaclesToEntry.Count > 0) return true;
            return false;
        }
    }

    /// <summary>
    /// True for every turn before the last; IsLastTurn covers turn 20 itself.
    /// </summary>
    public bool IsNormalTurn
    {
        get
        {
            if (_curTurn < _wholeTurnLength) return true;
            return false;
        }
    }
    public bool IsLastTurn
    {
        get
        {
            if (_curTurn == _wholeTurnLength) return true;
            return false;
        }
    }

    public WeekInitData CurWeekInitData { get { return _curWeekInitData; } }
    public bool NeedsTutorial { get { return _needsTutorial; } }
    public string[] SpecDiagEventTimeTable { get { return _specNoticeEventTimeTable; } }
    public Dictionary<string, bool> InnEventFlagsOnStage     { get { return _innEventFlagsOnStage; } }
    public List<string> LockedMoveSkillUNames
    {
        get
        {
            return _lockedMoveSkillUNames;
        }
    }
    public List<string> LockedBattleSkillUNames
    {
        get
        {
            return _lockedBattleSkillUNames;
        }
    }
    #endregion
    public DailyEvent[] DailyEvents { get { return _dailyEvents; } }
    #region Functions

    /// <summary>
    /// 새 게임을 시작할 때 호출된다
    /// </summary>
    public void InitForNewStage()
    {
        // Stage records are reset before the shared setup, which reads the current week from
        // RecordDataManager.
        RecordDataManager.Instance.InitStageRecordData();

        InitForDefaultState();
    }

    /// <summary>
    /// 스테이지를 이어서 시작할 때 호출된다
    /// </summary>
    /// <returns>정상이면 dayIndex 저장된 dayIndex를 반환합니다</returns>
    public int InitForContinueingStage()
    {
        string filePath = SaveFilePath;
        string slotName = $"{SaveKeyPrefix_stageData}{OnlyStageSaveSlotNumber:D2}";

        // With no save under this slot key, the stage falls back to a fresh setup and -1 tells the
        // caller there is no day to resume.
        if (ES3.KeyExists(slotName, filePath) == false)
        {
            Debug.Log("ERROR - NOT VALID SAVEKEY");
            InitForDefaultState();
            return -1;
        }

        SetFreeModeFlagOnManagers();
        // 이어서 시작하는 경우 (Load)
        StageSaveData saveData = ES3.Load<StageSaveData>(slotName, filePath);
        RecordDataManager.Instance.InitStageRecordDataWhenContinue(saveData.dailyRecordData);

        // Week data must be set before InitStageBasicInfo, since the turn table and the daily
        // flock events read it.
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        InitStageBasicInfo();

        CheckFlagForTutorial();

        skillTileMap.InitSkillTiles(_curWeekInitData);

        // 여러 번 저장한 기록과 함께 현재와 맞이할 날짜의 이벤트 등장을 위한 타임테이블 정보를 보고 그에 해당하는 캐릭터 DB정보를 만든다
        SpawnManager.Instance.InitSpawnTiemTableAndSpawnDataListOnContinue(saveData.allSpawnDatas, saveData.curDay);

        // 각 이벤트의 발생 시점이 정해져 있지 않은 돌발 이벤트
        HappeningCaseManager.Instance.InitNewHpnCaseDrawnTable();

        // 이전 기록을 기초로 해서 현재 지형 위에 마련된 퀘스트 아이템이 호출된다.
        // 이전 기록을 기초로 다시 퀘스트의 드로우에 관련된 이력을 만든다
        QuestManager.Instance.InitForNewStage(true);

        WeatherManager.Instance.Init();

        // dailyRecordData is indexed by day, so the saved day's quest draws come from entry curDay
        // - 1.
        SpawnManager.Instance.InitCharSpawnData_AddQuestMarkingForContinue(
            saveData.allSpawnDatas, saveData.dailyRecordData[saveData.curDay-1].questDrawIds);

        SetUpInnSkills();

        SetUpWispWorker();

        SetUpStaffWorker();

        SetSomeStageViewUI_AffectedByEvent();

        LoadStageBackground(_curWeekInitData.stageNumber);

        // 11일에서 저장했던 경우, 10을 반환하면, 게임매니저에서는 StartStageOperationForIndex(10)을 호출한다
        return saveData.curDay - 1;
    }

    /// <summary>
    /// 스테이지를 새로 시작할 때와 이어서 시작할 때 공통으로 호출된다
    /// </summary>
    private void InitForDefaultState()
    {
        // Unlike the continue path, this places initial characters and builds a fresh spawn table
        // instead of restoring them from a save.
        SetFreeModeFlagOnManagers();

        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        InitStageBasicInfo();

        CheckFlagForTutorial();

        skillTileMap.InitSkillTiles(_curWeekInitData);

        // Only weeks flagged with useInitPos place characters on table-given start tiles.
        if (_curWeekInitData.useInitPos)
        {
            SetStageInitialPosition();
        }

        // 스테이지 초반에 다수 등장할 캐릭터 DB정보 정리
        SpawnManager.Instance.InitSpawnTimeTable();

        // 각 이벤트의 발생 시점이 정해져 있지 않은 돌발 이벤트
        HappeningCaseManager.Instance.InitNewHpnCaseDrawnTable();

        // 스테이지 초기화가 완료되면 퀘스트 아이템을 드로우해서 등록
        // 이 시점에서 드로우한 퀘스트 아이템을 기록한다
        QuestManager.Instance.InitForNewStage(false);

        WeatherManager.Instance.Init();

        SetUpInnSkills();

        SetUpWispWorker();

        SetUpStaffWorker();

        SetSomeStageViewUI_AffectedByEvent();

        LoadStageBackground(_curWeekInitData.stageNumber);
    }

    private void SetFreeModeFlagOnManagers()
    {
        InnTileManager.Instance.SetFreeModeFlag(false);
        KnowhowBonusManager.Instance.SetFreeModeFlag(false);
        SpawnManager.Instance.SetFreeModeFlag(false);
        HappeningCaseManager.Instance.SetFreeModeFlag(false);
    }

    private void SetSomeStageViewUI_AffectedByEvent()
    {
        // Shown when TestWeek is above 2 or the named event has fired; IsOccuredEvent needs the
        // event dictionary made by InitStageBasicInfo, so this must run after it.
        bool isTraditionParty = RecordDataManager.Instance.TestWeek > 2
            || IsOccuredEvent("w02_stage_t1g");
        StageView.Instance.SetDoubtGaugesActive(isTraditionParty);

        // Same rule, with TestWeek above 5 or the other event.
        bool isMayorShowUp = RecordDataManager.Instance.TestWeek > 5
                || IsOccuredEvent("w05_stage_t1");
        StageView.Instance.SetStaffUIActive(isMayorShowUp);
    }

    public void InitWhenQuickLoad(int dayIndex, bool isForContinue = true)
    {
        // Characters, visit info, skill tiles and the timeline are cleared first so the rebuild
        // below starts from nothing.
        ClearObjectsForQuickLoad();

        // First turn of the chosen day: dayIndex 0 gives turn 1 and dayIndex 2 gives turn 9, the
        // morning of day 3.
        _curTurn = dayIndex * 4 + 1;
        // 현재 턴을 바꿈과 동시에 아침 period of day로 고정
        _curPeriodOfDay = PeriodOfDay.MORNING;

        // Clears and refills the existing event dictionary and turn table, so a normal stage init
        // must have created them beforehand.
        InitInnEventListsAndSpecTimeTableForQuickLoad(dayIndex);

        InnManagerOnStage.Instance.InitByQuickLoad(dayIndex);

        // Likewise refills the locked skill lists that SetUpInnSkills created.
        InitLockedSkills(dayIndex);

        // 타임라인 상태인 InnManagerOnStage의 Inn DB들을 현재 타임라인 턴을 초기화해서 옳은 타이밍으로 옮겨줌
        StageView.Instance.uiTimelineTable.ResetTimelineToTargetTurn(_curTurn);

        // 캐릭터매니저에는 캐릭터스폰매니저에 의해 만들어진 DB정보만 있음
        CharacterManager.Instance.SetCharacterInfosForUpdateDBWhenQuickLoad(dayIndex);

        // SpawnPerTurnList, SpawnScheduleList 두 DB를 완전히 초기화하고 현재 타임라인 턴으로 옮김
        SpawnManager.Instance.InitSpawnTimeTableOnQuickLoad(dayIndex);

        // 특수한 조건에 의해 등장하는 캐릭터에 대한 DB는 각 ScriptableObject가 보관중인 발동 조건 등록 방식을 그대로 유지
        // =>재설정하지 않음

        HappeningCaseManager.Instance.InitHpnCaseDrawnTableOnQuickLoad(dayIndex);

        QuestManager.Instance.InitQuestItemDrawnTableOnQuickLoad(dayIndex);

        SkillManager.Instance.InitForQuickLoad(dayIndex, isForContinue);

        WorkerManager.Instance.Init(dayIndex);

        skillTileMap.InitSkillTilesWhenQuickLoad(dayIndex);

        SpawnManager.Instance.CreateCharactersWhenQuickLoad(dayIndex);

        // 화면 보여주는 Timeline
        StageView.Instance.uiTimelineTable.SetTimelineDrawnEventWhenQuickLoad(_curTurn);

        RecordDataManager.Instance.CurThemeInfo.InitMonthlyGoalsForQuickLoad(dayIndex);
        SetSomeStageViewUI_AffectedByEvent();
    }

    private void ClearObjectsForQuickLoad()
    {
        CharacterManager.Instance.DestroyAllCharacters();
        InnTileManager.Instance.ClearVisitInfosForQuickLoad();
        skillTileMap.ClearAllSkillTiles();
        tileMap.ResetCharactersOnTiles();
        StageView.Instance.uiTimelineTable.ClearTimelineDatas();
    }

    private void InitStageBasicInfo()
    {
        // 20 turns at four per day gives the five days that _dailyEvents and DayCount expect.
        _wholeTurnLength = 20;
        _spawnTurnLength = _wholeTurnLength - 3;
        _curTurn = 1;
        _curPeriodOfDay = PeriodOfDay.MORNING;

        // Needs _wholeTurnLength set above, since the turn table is sized from it.
        InitSpecDiagEventTimeTable();

        // 스테이지 이벤트는 한 스테이지 시작 시점에서 한 번만 초기화 해야 함
        InitInnEventList();

        InnTileManager.Instance.InitOnEnterStage();

        KnowhowBonusManager.Instance.InitOnEnterStage();

        InnManagerOnStage.Instance.Init();

        SpawnManager.Instance.MakeAllSpawnPools();

        InitDailyEvent();
    }

    private void InitDailyEvent()
    {
        _dailyEvents = new DailyEvent[5];

        byte[] flockDaysMou = new byte[2];
        byte[] flockDaysSea = new byte[2];

        // flockDayMou packs up to two days as digits: 25 gives tens 2.5 truncated to 2 and ones 5,
        // so days 2 and 5. A single digit such as 3 gives 0 and 3, and 0 leaves both bytes at 0;
        // day numbers start at 1, so a 0 matches no day.
        if (_curWeekInitData.flockDayMou > 0)
        {
            flockDaysMou[0] = (byte)(_curWeekInitData.flockDayMou * 0.1f);
            flockDaysMou[1] = (byte)(_curWeekInitData.flockDayMou % 10);
        }
        if (_curWeekInitData.flockDaySea > 0)
        {
            flockDaysSea[0] = (byte)(_curWeekInitData.flockDaySea * 0.1f);
            flockDaysSea[1] = (byte)(_curWeekInitData.flockDaySea % 10);
        }

        bool isMouTurn, isSeaTurn;
        for (int i = 0; i < _dailyEvents.Length; ++i)
        {
            isMouTurn = System.Array.Exists(flockDaysMou, x => x == (byte)(i + 1));
            isSeaTurn = System.Array.Exists(flockDaysSea, x => x == (byte)(i + 1));
            // A day in both lists gets FLOCK_ALL, a day in neither gets NONE, otherwise it gets
            // the one it matched.
            if (isMouTurn && isSeaTurn)
            {
                _dailyEvents[i] = DailyEvent.FLOCK_ALL;
            }
            else if(!isMouTurn && !isSeaTurn)
            {
                _dailyEvents[i] = DailyEvent.NONE; 
            }
            else
            {
                _dailyEvents[i] = isMouTurn ? DailyEvent.FLOCK_MOU : DailyEvent.FLOCK_SEA;
            }
        }
    }

    public  void SetUpDailyEventOnSetupTurn()
    {
        // Flock effects are attached only on a morning turn; NONE matches no case and attaches
        // nothing.
        if (_curPeriodOfDay != PeriodOfDay.MORNING) return;

        // DayCount - 1 maps the turn to its day slot, so turn 9 reads slot 2.
        switch (_dailyEvents[DayCount - 1])
        {
            case DailyEvent.FLOCK_ALL:
                InnManagerOnStage.Instance.AttachSupEffectByMSE("mse_noSkill_flock_mou_inn");
                InnManagerOnStage.Instance.AttachSupEffectByMSE("mse_noSkill_flock_sea_inn");
                break;
            case DailyEvent.FLOCK_MOU:
                InnManagerOnStage.Instance.AttachSupEffectByMSE("mse_noSkill_flock_mou_inn");
                break;
            case DailyEvent.FLOCK_SEA:
                InnManagerOnStage.Instance.AttachSupEffectByMSE("mse_noSkill_flock_sea_inn");
                break;
        }
    }

    private void SetUpInnSkills()
    {
        // Record skill lists are prepared first, then copied into this manager's locked lists, and
        // only then is SkillManager initialised.
        RecordDataManager.Instance.RecordData.InitSkillListsBeforeStartStage();
        InitLockedSkills();
        SkillManager.Instance.Init();
    }

    private void SetUpWispWorker()
    {
        // Wisp count is the saved number plus the bonus workers granted by inn tile space.
        int curWispNum = RecordDataManager.Instance.RecordData.wispNum + InnTileManager.Instance.GetSumOfTileSpaceIncludedBonusWorker((int)WorkerType.WISPIE);
        WorkerManager.Instance.CreateWispiesOnStage(curWispNum);
    }

    private void SetUpStaffWorker()
    {
        WorkerManager.Instance.CreateStaffsOnStage();
    }

    public void RegistObstacleToEntry(string name)
    {
        // A name already present is not added again, but both signs are still set unavailable.
        if (_obstaclesToEntry.Find(x => x == name) == null)
        {
            _obstaclesToEntry.Add(name);
        }
        // Index 0 is the seaside sign and 1 the mountain sign, as in UpdateSignObjStateAtEntrance.
        signCapacityInfo[0].SetStateAvailable(false);
        signCapacityInfo[1].SetStateAvailable(false);
    }
    public void RemoveObstacleToEntry(string name)
    {
        if (_obstaclesToEntry.Find(x => x == name) != null)
        {
            _obstaclesToEntry.Remove(name);
        }
        // Signs reopen only when no obstacle remains, and then each one follows whether its inn is
        // closed this turn.
        if (HasObstacleToEntry)
        {
            signCapacityInfo[0].SetStateAvailable(false);
            signCapacityInfo[1].SetStateAvailable(false);
        }
        else
        {
            UpdateSignObjStateAtEntrance();
        }
    }

    public  void OnEndTurn()
    {
        _curTurn++;
        // Period steps to the next enum value and wraps from NIGHT back to MORNING, in step with
        // the four-turns-per-day count.
        _curPeriodOfDay = _curPeriodOfDay == PeriodOfDay.NIGHT ? PeriodOfDay.MORNING : _curPeriodOfDay + 1;
    }

    /// <summary>
    /// 특수 이벤트(Inn이벤트 주더라도 Dialogue 이벤트로만 간주하는 것)를 턴마다 할당하는 시간표 초기화
    /// </summary>
    private void InitSpecDiagEventTimeTable()
    {
        // Sized to the turn count, and left all null when the week uses no special events.
        _specNoticeEventTimeTable = new string[_wholeTurnLength];

        if (_curWeekInitData.useSpecEvent == false) return;

        List<StageSpecEventData> specEventDatas = TableDataManager.Instance.FindStageSpecEventDatas(_curWeekInitData.uName);

        for (int i = 0; i < specEventDatas.Count ; i++)
        {
            // 스테이지 이벤트 중 '인게임 이벤트 목록중에서 가져온 것들'은 타임테이블의 기본값이 ""이기 때문에 건너뜀
            // 이벤트 별도 처리
            if (specEventDatas[i].eventType == StageEventType.ONLY_DIALOGUE 
                && !string.IsNullOrEmpty(specEventDatas[i].objNames) 
                && TableDataManager.Instance.FindInnEventData(specEventDatas[i].objNames) != null)
            {
                // TargetTurn is 1-based, so turn 1 lands in slot 0 and the value must lie within 1
                // to 20. Only dialogue-only entries whose objNames name an existing inn event are
                // placed here.
                int index = specEventDatas[i].TargetTurn - 1;
                _specNoticeEventTimeTable[index] = specEventDatas[i].objNames;
            }
        }
    }

    /// <summary>
    /// 시스템이 강제로 대사 이벤트를 발생시킬 때 호출
    /// </summary>
    public void PushSpecDiagEventToTimeTable(string diagName, int targetTurnCount)
    {
        int index = targetTurnCount - 1;
        // Names for the same turn are joined: a slot holding a, given b, becomes a, SeparatorChar,
        // b; an empty or null slot takes the name alone.
        if (!string.IsNullOrEmpty(_specNoticeEventTimeTable[index]))
        {
            diagName = $"{SeparatorChar}{diagName}";
        }
        _specNoticeEventTimeTable[index] += diagName;
    }

    /// <summary>
    /// 초기 캐릭터 등장 위치. 초기 세팅해줘서 시작.
    /// </summary>
    private void SetStageInitialPosition()
    {
        var initPosDatas = TableDataManager.Instance.FindStageInitPosDatas(_curWeekInitData.uName);
        for (int i = 0; i < initPosDatas.Count; i++)
        {
            StageObjType posType = initPosDatas[i].objectType;
            if (posType == StageObjType.UNIT)
            {
                Tile tile = CalculateInitialTilePos(initPosDatas[i]);
                SpawnManager.Instance.PlaceInitialCharacterOnTile(initPosDatas[i], tile);
            }
        }
    }
    private Tile CalculateInitialTilePos(StageInitPosData baseInitData)
    {
        // rowScope and laneScope each hold two integers split by SeparatorChar, in either order; a
        // value that is not an integer makes int.Parse throw.
        string[] separatedRowScope = baseInitData.rowScope.Split(SeparatorChar);
        int[] rowScope = new int[]{ int.Parse(separatedRowScope[0]), int.Parse(separatedRowScope[1]) };
        // Integer Random.Range excludes its max, so the +1 makes the range inclusive: bounds 3 and
        // 1 give Range(1, 4), a row from 1 to 3.
        int row = Random.Range(System.Math.Min(rowScope[0], rowScope[1]), System.Math.Max(rowScope[0], rowScope[1])+1);

        string[] separatedLaneScope = baseInitData.laneScope.Split(SeparatorChar);
        int[] laneScope = new int[] { int.Parse(separatedLaneScope[0]), int.Parse(separatedLaneScope[1]) };
        int lane = Random.Range(System.Math.Min(laneScope[0], laneScope[1]), System.Math.Max(laneScope[0], laneScope[1])+1);
        // The tile is looked up by the entry's camp type with the drawn row and lane.
        Tile tile = Instance.tileMap.GetTile(baseInitData.campType, row, lane);

        return tile;
    }

    public void UpdateSignObjStateAtEntrance()
    {
        signCapacityInfo[0].SetStateAvailable(!InnManagerOnStage.Instance.CheckClosedOnThisTurn(CampType.SEASIDE));
        signCapacityInfo[1].SetStateAvailable(!InnManagerOnStage.Instance.CheckClosedOnThisTurn(CampType.MOUNTAIN));
    }

    public (bool, bool) TryToUpgradeFameTier()
    {
        // Each camp tries its upgrade on its own; the tuple reports mountain first, then seaside.
        bool isMouUpgraded = InnManagerOnStage.Instance.CampStat_Mou.FameInfos.TryToUpgradeFameTier();
        bool isSeaUpgraded = InnManagerOnStage.Instance.CampStat_Sea.FameInfos.TryToUpgradeFameTier();
        return (isMouUpgraded, isSeaUpgraded);
    }

    public void PlayWeatherEffect(WeatherType weatherType)
    {
        weatherEffect.PlayWeatherEffect(weatherType);
    }

    private void CheckFlagForTutorial()
    {
        _needsTutorial = _curWeekInitData.needsTutorial;
    }

    private void InitInnEventList()
    {
        // A fresh dictionary at each stage start, so events from an earlier stage no longer count
        // here.
        _innEventFlagsOnStage= new Dictionary<string, bool>();
    }

    private void InitInnEventListsAndSpecTimeTableForQuickLoad(int dayIndex)
    {
        InitInnEventList(dayIndex);
        InitSpecEventTimeTableWhenQuickLoad(dayIndex);
    }

    private void InitSpecEventTimeTableWhenQuickLoad(int dayIndex)
    {
        SaveInfo_SpecEventIdsPerTurn specEventids
            = RecordDataManager.Instance.QuickLoadStageData_specEventDrawIds(dayIndex);

        // The saved array must have at least one entry per turn, since it is read for every slot.
        for (int i=0; i < _specNoticeEventTimeTable.Length; ++i)
        {
            _specNoticeEventTimeTable[i] = specEventids.specEventsUName[i];
        }
    }

    private void InitInnEventList(int dayIndex)
    {
        _innEventFlagsOnStage.Clear();
        SaveInfo_InnEvents[] innEvents = RecordDataManager.Instance.QuickLoadStageData_innEventFlags(dayIndex);

        // No saved events leaves the dictionary empty.
        if (innEvents == null) return;

        for (int i = 0; i < innEvents.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so each saved event name must be distinct.
            _innEventFlagsOnStage.Add(innEvents[i].innEventUName, innEvents[i].eventResult);
        }
    }

    /// <summary>
    /// 해당 이벤트가 이번 주에 이미 발생했는 지 확인하는 용도. 
    /// </summary>
    /// <param name="innEventUName">EventDB의 uName</param>
    public bool IsOccuredEvent(string innEventUName)
    {
        // 이번 주에 이미 발생한 이벤트라면 이벤트 중복 불가.
        if (RecordDataManager.Instance.IsOccuredEvent(innEventUName))
        {
            // Events recorded by RecordDataManager count first, and in both places only the name's
            // presence matters, not the stored result.
            return true;
        }

        // 지난 주에는 발생하지 않았지만 이번주에 발생했다면
        if (_innEventFlagsOnStage.ContainsKey(innEventUName))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 인게임 이벤트는 해당 플래그가 On이 된 것을 체크해 내부에서 다르게 처리되는 부분이 존재하는 데이터 관련 이벤트이다.
    /// TurnOn의 의미는 "이 이벤트가 발생했다"를 의미하는 것이라고 해석할 수 있다.
    /// </summary>
    /// <param name="innEventUName">EventDB의 uName</param>
    /// <param name="eventResult">이벤트 결과값. 이벤트 결과를 참고해 데이터를 다르게 적용할 수 있다.</param>
    public bool TurnOnInnEventFlag(string innEventUName, bool eventResult)
    {
        // An event already recorded anywhere is rejected with false, which also keeps the Add
        // below from meeting a duplicate key.
        if (IsOccuredEvent(innEventUName))
        {
            return false;
        }
        _innEventFlagsOnStage.Add(innEventUName, eventResult);
        return true;
    }

    /// <summary>
    /// 이벤트 플래그 리셋.
    /// </summary>
    public bool ResetEventFlag(string innEventUName)
    {
        // Only this stage's flag is removed; an event held by RecordDataManager still counts in
        // IsOccuredEvent.
        if (!_innEventFlagsOnStage.ContainsKey(innEventUName))
        {
            return false;
        }
        _innEventFlagsOnStage.Remove(innEventUName);
        return true;
    }

    /// <summary>
    /// 스테이지 에디터에서 해금되지 않은 스킬들 빼둠
    /// </summary>
    private void InitLockedSkills()
    {
        // New lists copy the record's names, so later changes here leave RecordDataManager's lists
        // as they are.
        _lockedMoveSkillUNames = new List<string>(RecordDataManager.Instance.LockedMoveSkillUNames);
        _lockedBattleSkillUNames = new List<string>(RecordDataManager.Instance.LockedBattleSkillUNames);
    }

    private void InitLockedSkills(int dayIndex)
    {
        // Lists are cleared before the null check, so a day with no saved names ends with no
        // locked skills.
        string[] savedSkills = RecordDataManager.Instance.QuickLoadStageData_lockedSkillUNames(dayIndex);
        _lockedMoveSkillUNames.Clear();
        _lockedBattleSkillUNames.Clear();

        if (savedSkills == null) return;
        for (int i=0; i < savedSkills.Length; ++i)
        {
            // Move skills are checked first; a name found in neither table is dropped.
            if (TableDataManager.Instance.FindMoveSkillData(savedSkills[i]) != null)
            {
                _lockedMoveSkillUNames.Add(savedSkills[i]);
            }
            else if (TableDataManager.Instance.FindBattleSkillData(savedSkills[i]) != null)
            {
                _lockedBattleSkillUNames.Add(savedSkills[i]);
            }
        }
    }

    public void RemoveFromLockedSkillUNames(string uName)
    {
        // Same lookup order as InitLockedSkills; a name in neither table changes nothing.
        if (TableDataManager.Instance.FindMoveSkillData(uName) != null)
        {
            _lockedMoveSkillUNames.Remove(uName);
        }
        else if (TableDataManager.Instance.FindBattleSkillData(uName) != null)
        {
            _lockedBattleSkillUNames.Remove(uName);
        }
    }

    public void AddToLockedSkillUNames(string uName)
    {
        if (TableDataManager.Instance.FindMoveSkillData(uName) != null)
        {
            _lockedMoveSkillUNames.Add(uName);
        }
        else if (TableDataManager.Instance.FindBattleSkillData(uName) != null)
        {
            _lockedBattleSkillUNames.Add(uName);
        }
    }

    public string[] GetSpecEventDrawIDsPerTurn()
    {
        // Returns a copy, so callers cannot change the timetable through it.
        string[] specEventIDs = new string[_specNoticeEventTimeTable.Length];

        for (int i=0;  i < _specNoticeEventTimeTable.Length; ++i)
        {
            specEventIDs[i] = _specNoticeEventTimeTable[i];
        }

        return specEventIDs;
    }

    private void LoadStageBackground(int stageNum)
    {
        int stageIndex = 0;
        // stageNum is 1-based; a number past the prefab count falls back to the first prefab, so
        // with three prefabs stage 5 uses index 0.
        if(stageNum - 1 < _stageBackgroundDataAsset.StageBackgroundPrefab.Length)
        {
            stageIndex = stageNum - 1;
        }

        GameObject stagePrefab = Instantiate(_stageBackgroundDataAsset.StageBackgroundPrefab[stageIndex]);
        stagePrefab.transform.SetParent(_backgroundTrans);

        // Reset to the parent's origin and unit scale after parenting.
        stagePrefab.transform.localPosition = Vector3.zero;
        stagePrefab.transform.localScale = Vector3.one;
    }

    public bool CreateObjectsForEvent(int weekNum)
    {
        // Four slots matching _transForEventChars; an empty slot creates nothing.
        string[] charNames = new string[] {"", "", "", ""};
        string idleAnimName = "";

        // Only weeks 18, 19 and 36 have event characters; any other week creates none but still
        // shows those already made.
        switch (weekNum)
        {
            case 18:
                {
                    charNames[0] = "chestnutU01_Chap";
                    idleAnimName = "investigate";
                } break;
            case 19:
                {
                    charNames[0] = "chestnutR02_Chap";
                    idleAnimName = "investigate";
                } break;
            case 36:
                {
                    charNames[0] = "humanWarriorR01";
                    charNames[2] = "lizardR02";
                    idleAnimName = "idle_front";
                } break;
        }

        bool hasCharToCreate = false;
        for(int i=0;  i<charNames.Length; i++)
        {
            // Characters already cached are skipped, so repeat calls reuse them.
            if (!string.IsNullOrEmpty(charNames[i]) && _skelsForEvent.ContainsKey(charNames[i]) == false)
            {
                SkeletonAnimation skelAnim = CreateSpineForEvent(charNames[i]);
                skelAnim.transform.SetParent(_transForEventChars[i]);
                skelAnim.transform.localPosition = Vector3.zero;
                skelAnim.transform.localScale = Vector3.one * 0.32f;

                MeshRenderer meshRen = skelAnim.GetComponent<MeshRenderer>();
                if (meshRen != null) meshRen.sortingOrder = 9;

                // The idle animation loops on track 1.
                skelAnim.state.SetAnimation(1, idleAnimName, true);
                _skelsForEvent.TryAdd(charNames[i], skelAnim);
                hasCharToCreate = true;
            }
        }

        // Every cached character is activated, whether new or made earlier.
        SetSpinesForEvent(true);
        // True only if at least one new character was created in this call.
        return hasCharToCreate;
    }

    public void SetSpinesForEvent(bool isActive)
    {
        if (_skelsForEvent.Count == 0) return;

        foreach (var skeleton in _skelsForEvent)
        {
            skeleton.Value.gameObject.SetActive(isActive);
        }
    }

    private SkeletonAnimation CreateSpineForEvent(string UName)
    {
        // Returns null for an empty name or when no object is spawned.
        if (string.IsNullOrEmpty(UName)) return null;
        CharacterData characterData = TableDataManager.Instance.FindCharacterData(UName);
        GameObject go = CharacterResourceLoader.Instance.SpawnByResourceName(characterData.spineName);
        if (go == null) return null;
        SkeletonAnimation skeletonAnim = go.GetComponent<SkeletonAnimation>();
        return skeletonAnim;
    }
    #endregion
}
