/*
 * Reads every rule table from a JSON text asset under Resources on the first access to Instance
 * and keeps each table as a list of rows. LoadTableDatas fills all the lists and then builds the
 * playable move and battle skill lists from the skill tables just read. The Find methods search
 * linearly with List.Find and return the first matching row, or null. The FindAll-based methods
 * return new lists, which may be empty. The public list properties hand out the live lists, so
 * changes made through them affect every later lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

/// <summary>
/// Loads the game's rule tables (one JSON array of rows per table, under Resources/TableData) and
/// serves them by uid, uName or other keys. Look-ups return null when no row matches.
/// </summary>
public class TableDataManager
{
    #region Singleton
    /// <summary>
    /// Built and loaded inside the Instance getter, so the first read of Instance pays for parsing
    /// every table.
    /// </summary>
    private static TableDataManager _instance;
    public static TableDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TableDataManager();
                // Loading runs right after construction, so no caller ever sees the tables
                // unloaded.
                _instance.LoadTableDatas();
            }

            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Folder under Resources that holds one file per table, named after the row class.
    /// </summary>
    public const string TableDataFolder = "TableData/";
    /// <summary>
    /// NormalPoolData.group of the rows that hold name pools; title pools use the other group.
    /// </summary>
    public const string NormalPoolGroup_Name = "name";
    /// <summary>
    /// Groups are compared with ==, so the text in the data must match these values exactly,
    /// including case.
    /// </summary>
    public const string NormalPoolGroup_Title = "title";

    #region Tables
    /// <summary>
    /// Every table starts as an empty list, and LoadTableDatas replaces each list as a whole.
    /// </summary>
    private List<AchievementData> _achievementDatas = new();
    private List<AtticDiagData> _atticDiagDatas = new();
    private List<BattleSkillData> _battleSkillDatas = new();
    private List<BattleSkillEffectData> _battleSkillEffectDatas = new();
    private List<CharacterData> _characterDatas = new();
    private List<CollectionGalleryData> _colGalleryDatas = new();
    private List<CollectionVideoData> _colVideoDatas = new();
    private List<DialogueData> _diagDatas = new();
    private List<FacilityHpns> _facilityHpns = new();
    private List<FacilTileData> _facilTileDatas = new();
    private List<FameTierInfoData> _fameTierInfoDatas = new();
    private List<FM_ThemeInfoData> _fmThemeInfoDatas = new();
    private List<FM_WeeklyRewardData> _fmWeeklyRewardDatas = new();
    private List<HappeningCaseData> _hpnCaseDatas = new();
    private List<HappeningEffectData> _hpnEffectDatas = new();
    private List<HappeningItemData> _hpnItemDatas = new();
    private List<InnAtticData> _innAtticDatas = new();
    private List<InnEventData> _innEventDatas = new();
    private List<KnowhowBonusData> _knowhowBonusDatas = new();
    private List<MementoData> _mementoDatas = new();
    private List<MonthlyGoalData> _monthlyGoalDatas = new();
    private List<MoveSkillData> _moveSkillDatas = new();
    private List<MoveSkillEffectData> _moveSkillEffectDatas = new();
    private List<NormalPoolData> _normalPoolDatas = new();
    private List<QuestData> _questDatas = new();
    private List<QuestRewardData> _questRewardDatas = new();
    private List<RoomTileData> _roomTileDatas = new();
    private List<SimpleEventItemData> _simpleEventItemDatas = new();
    private List<StageInitPosData> _stageInitPosDatas = new();
    private List<StageSpecEventData> _stageSpecEventDatas = new();
    private List<SupportEffectData> _supportEffectDatas = new();
    private List<ThemeInfoData> _themeInfoDatas = new();
    private List<TileSpaceData> _tileSpaceDatas = new();
    private List<TutorialData> _tutorialDatas = new();
    private List<UnitHpnListData> _unitHpnListDatas = new();
    private List<WeatherData> _weatherDatas = new();
    private List<WeekInitData> _weekInitDatas = new();
    /// <summary>
    /// Free-mode weeks share the WeekInitData row type but come from their own file and are
    /// searched only by the ForFM lookups.
    /// </summary>
    private List<WeekInitData> _weekInitDatasFM = new();

    /// <summary>
    /// Subsets of the two skill tables, rebuilt at the end of every LoadTableDatas call.
    /// </summary>
    private List<MoveSkillData> _allPlayableMoveSkillDatas = new();
    private List<BattleSkillData> _allPlayableBattleSkillDatas = new();
    #endregion

    #region Lists
    /// <summary>
    /// These properties return the live lists, so adding or removing rows through them changes what
    /// later Find calls see.
    /// </summary>
    public List<CharacterData> CharacterDatas => _characterDatas;
    public List<MoveSkillData> AllPlayableMoveSkillDatas => _allPlayableMoveSkillDatas;
    public List<BattleSkillData> AllPlayableBattleSkillDatas => _allPlayableBattleSkillDatas;
    public List<KnowhowBonusData> AllKnowhowBonusDatas => _knowhowBonusDatas;
    public List<QuestData> AllQuestDatas => _questDatas;
    public List<TileSpaceData> AllTileSpaceDatas => _tileSpaceDatas;
    public List<MementoData> MementoDatas => _mementoDatas;
    public List<DialogueData> DiagDatas => _diagDatas;
    public List<CollectionGalleryData> ColGalleryDatas => _colGalleryDatas;
    public List<CollectionVideoData> ColVideoDatas => _colVideoDatas;
    public List<InnAtticData> InnAtticDatas => _innAtticDatas;
    public List<InnEventData> InnEventDatas => _innEventDatas;
    public List<FM_WeeklyRewardData> FmWeeklyRewardDatas => _fmWeeklyRewardDatas;
    public List<TutorialData> TutorialDatas => _tutorialDatas;
    public List<AchievementData> AchievementDatas => _achievementDatas;
    public List<HappeningCaseData> HpnCaseData => _hpnCaseDatas;

    /// <summary>
    /// Chapter (theme) trophies in use: every valid memento that is not an adventurer gift.
    /// </summary>
    public List<MementoData> GetValidTrophyDatas => _mementoDatas.FindAll(x => !x.isNotUse && x.mementoType != MementoType.ADV);
    /// <summary>
    /// Adventurer gifts in use.
    /// </summary>
    public List<MementoData> GetValidGiftDatas => _mementoDatas.FindAll(x => !x.isNotUse && x.mementoType == MementoType.ADV);
    #endregion

    #region Load
    /// <summary>
    /// (Re)reads every table from its data file. A missing file gives an empty table.
    /// </summary>
    public void LoadTableDatas()
    {
        // Each line replaces its field with a new list, so lists taken earlier through the
        // properties keep their old rows.
        _achievementDatas = LoadTable<AchievementData>("AchievementData");
        _atticDiagDatas = LoadTable<AtticDiagData>("AtticDiagData");
        _battleSkillDatas = LoadTable<BattleSkillData>("BattleSkillData");
        _battleSkillEffectDatas = LoadTable<BattleSkillEffectData>("BattleSkillEffectData");
        _characterDatas = LoadTable<CharacterData>("CharacterData");
        _colGalleryDatas = LoadTable<CollectionGalleryData>("CollectionGalleryData");
        _colVideoDatas = LoadTable<CollectionVideoData>("CollectionVideoData");
        _diagDatas = LoadTable<DialogueData>("DialogueData");
        _facilityHpns = LoadTable<FacilityHpns>("FacilityHpns");
        _facilTileDatas = LoadTable<FacilTileData>("FacilTileData");
        _fameTierInfoDatas = LoadTable<FameTierInfoData>("FameTierInfoData");
        _fmThemeInfoDatas = LoadTable<FM_ThemeInfoData>("FM_ThemeInfoData");
        _fmWeeklyRewardDatas = LoadTable<FM_WeeklyRewardData>("FM_WeeklyRewardData");
        _hpnCaseDatas = LoadTable<HappeningCaseData>("HappeningCaseData");
        _hpnEffectDatas = LoadTable<HappeningEffectData>("HappeningEffectData");
        _hpnItemDatas = LoadTable<HappeningItemData>("HappeningItemData");
        _innAtticDatas = LoadTable<InnAtticData>("InnAtticData");
        _innEventDatas = LoadTable<InnEventData>("InnEventData");
        _knowhowBonusDatas = LoadTable<KnowhowBonusData>("KnowhowBonusData");
        _mementoDatas = LoadTable<MementoData>("MementoData");
        _monthlyGoalDatas = LoadTable<MonthlyGoalData>("MonthlyGoalData");
        _moveSkillDatas = LoadTable<MoveSkillData>("MoveSkillData");
        _moveSkillEffectDatas = LoadTable<MoveSkillEffectData>("MoveSkillEffectData");
        _normalPoolDatas = LoadTable<NormalPoolData>("NormalPoolData");
        _questDatas = LoadTable<QuestData>("QuestData");
        _questRewardDatas = LoadTable<QuestRewardData>("QuestRewardData");
        _roomTileDatas = LoadTable<RoomTileData>("RoomTileData");
        _simpleEventItemDatas = LoadTable<SimpleEventItemData>("SimpleEventItemData");
        _stageInitPosDatas = LoadTable<StageInitPosData>("StageInitPosData");
        _stageSpecEventDatas = LoadTable<StageSpecEventData>("StageSpecEventData");
        _supportEffectDatas = LoadTable<SupportEffectData>("SupportEffectData");
        _themeInfoDatas = LoadTable<ThemeInfoData>("ThemeInfoData");
        _tileSpaceDatas = LoadTable<TileSpaceData>("TileSpaceData");
        _tutorialDatas = LoadTable<TutorialData>("TutorialData");
        _unitHpnListDatas = LoadTable<UnitHpnListData>("UnitHpnListData");
        _weatherDatas = LoadTable<WeatherData>("WeatherData");
        _weekInitDatas = LoadTable<WeekInitData>("WeekInitData");
        // Same row type as the story weeks, read from a separate file.
        _weekInitDatasFM = LoadTable<WeekInitData>("WeekInitData_FM");

        // Skills the player can own: those made by the inn or by a leader, not the ones that
        // happenings or weather put on the board.
        _allPlayableMoveSkillDatas = _moveSkillDatas.FindAll(x => IsPlayable(x.generatorType));
        // Both filters read the skill tables loaded above, so they must stay after those loads.
        _allPlayableBattleSkillDatas = _battleSkillDatas.FindAll(x => IsPlayable(x.generatorType));
    }

    private static bool IsPlayable(SkillGeneratorType generatorType)
    {
        // Only Inn and Leader count; every other generator type is left out.
        return generatorType == SkillGeneratorType.Inn || generatorType == SkillGeneratorType.Leader;
    }

    private static List<T> LoadTable<T>(string tableName)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(TableDataFolder + tableName);
        // A missing asset or an empty file logs a warning and gives an empty table instead of
        // stopping the other loads.
        if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
        {
            Debug.LogWarning("TableData not found - " + tableName);
            return new List<T>();
        }

        // Enum columns may hold either the member name or its number.
        List<T> rows = JsonConvert.DeserializeObject<List<T>>(textAsset.text, new StringEnumConverter());
        // A file holding the JSON literal null gives an empty table. Malformed JSON throws out of
        // LoadTableDatas, since nothing here catches it.
        return rows ?? new List<T>();
    }
    #endregion

    #region Find - Character
    /// <summary>
    /// Linear search: with duplicate keys the first row in file order wins, and null is returned
    /// when nothing matches. The same holds for the other single-row lookups.
    /// </summary>
    public CharacterData FindCharacterData(int uid) => _characterDatas.Find(x => x.uid == uid);
    public CharacterData FindCharacterData(string uName) => _characterDatas.Find(x => x.uName == uName);

    public string FindNormalNamePool(NamePoolType namePool)
    {
        // A row must match both the name group and the pool; its stringPool is returned as is, or
        // null when no row matches.
        return _normalPoolDatas.Find(x => x.group == NormalPoolGroup_Name && x.namePool == namePool)?.stringPool;
    }

    public string FindNormalTitlePool(TitlePoolType titlePool)
    {
        // Same as the name pool lookup, but restricted to the title group.
        return _normalPoolDatas.Find(x => x.group == NormalPoolGroup_Title && x.titlePool == titlePool)?.stringPool;
    }

    public UnitHpnListData FindUnitHpnListData(string uName) => _unitHpnListDatas.Find(x => x.uName == uName);
    #endregion

    #region Find - Skill
    public MoveSkillData FindMoveSkillData(int uid) => _moveSkillDatas.Find(x => x.uid == uid);
    public MoveSkillData FindMoveSkillData(string uName) => _moveSkillDatas.Find(x => x.uName == uName);

    public MoveSkillEffectData FindMoveSkillEffectData(int uid) => _moveSkillEffectDatas.Find(x => x.uid == uid);
    public MoveSkillEffectData FindMoveSkillEffectData(string uName) => _moveSkillEffectDatas.Find(x => x.uName == uName);

    public BattleSkillData FindBattleSkillData(int uid) => _battleSkillDatas.Find(x => x.uid == uid);
    public BattleSkillData FindBattleSkillData(string uName) => _battleSkillDatas.Find(x => x.uName == uName);

    public BattleSkillEffectData FindBattleSkillEffectData(int uid) => _battleSkillEffectDatas.Find(x => x.uid == uid);
    public BattleSkillEffectData FindBattleSkillEffectData(string uName) => _battleSkillEffectDatas.Find(x => x.uName == uName);

    public SupportEffectData FindSupportEffectData(int uid) => _supportEffectDatas.Find(x => x.uid == uid);
    public SupportEffectData FindSupportEffectData(string uName) => _supportEffectDatas.Find(x => x.uName == uName);
    #endregion

    #region Find - Tile
    public FacilTileData FindFacilTileData(int uid) => _facilTileDatas.Find(x => x.uid == uid);
    public FacilTileData FindFacilTileData(string uName) => _facilTileDatas.Find(x => x.uName == uName);
    /// <summary>
    /// The first facility tile (lowest tier in table order) of the given sub type.
    /// </summary>
    public FacilTileData FindFacilTileData(FacilitySubType subType) => _facilTileDatas.Find(x => x.tileSubType == subType);

    public RoomTileData FindRoomTileData(int uid) => _roomTileDatas.Find(x => x.uid == uid);
    public RoomTileData FindRoomTileData(string uName) => _roomTileDatas.Find(x => x.uName == uName);

    public TileSpaceData FindTileSpaceData(int uid) => _tileSpaceDatas.Find(x => x.uid == uid);
    public TileSpaceData FindTileSpaceData(string uName) => _tileSpaceDatas.Find(x => x.uName == uName);

    public FacilityHpns FindFacilityHpn(string facilHpnKey) => _facilityHpns.Find(x => x.facilHpnKey == facilHpnKey);

    public FameTierInfoData FindFameTierInfoData(FameTier fameTier, CampType camp)
    {
        // Both tier and camp must match, so a tier with no row for that camp returns null.
        return _fameTierInfoDatas.Find(x => x.fTier == fameTier && x.camp == camp);
    }

    public KnowhowBonusData FindKnowhowBonusData(int uid) => _knowhowBonusDatas.Find(x => x.uid == uid);
    #endregion

    #region Find - Happening
    public HappeningCaseData FindHappeningCaseData(int uid) => _hpnCaseDatas.Find(x => x.uid == uid);
    public HappeningCaseData FindHappeningCaseData(string uName) => _hpnCaseDatas.Find(x => x.uName == uName);

    public HappeningItemData FindHappeningItemData(int uid) => _hpnItemDatas.Find(x => x.uid == uid);
    public HappeningItemData FindHappeningItemData(string uName) => _hpnItemDatas.Find(x => x.uName == uName);

    public HappeningEffectData FindHappeningEffectData(int uid) => _hpnEffectDatas.Find(x => x.uid == uid);
    public HappeningEffectData FindHappeningEffectData(string uName) => _hpnEffectDatas.Find(x => x.uName == uName);

    /// <summary>
    /// A new list holding the whole simple event table, so callers may filter it freely.
    /// </summary>
    public List<SimpleEventItemData> GetAllSimpleEventCaseDatas() => new List<SimpleEventItemData>(_simpleEventItemDatas);
    #endregion

    #region Find - Quest
    public QuestData FindQuestData(int uid) => _questDatas.Find(x => x.uid == uid);
    public QuestData FindQuestData(string uName) => _questDatas.Find(x => x.uName == uName);

    public QuestRewardData FindQuestRewardData(int uid) => _questRewardDatas.Find(x => x.uid == uid);
    public QuestRewardData FindQuestRewardData(string uName) => _questRewardDatas.Find(x => x.uName == uName);

    public MonthlyGoalData FindMonthlyGoalData(int uid) => _monthlyGoalDatas.Find(x => x.uid == uid);
    public MonthlyGoalData FindMonthlyGoalData(string uName) => _monthlyGoalDatas.Find(x => x.uName == uName);
    #endregion

    #region Find - Stage / Week
    /// <summary>
    /// Searches only the story week table; free-mode weeks need FindWeekInitDataForFM.
    /// </summary>
    public WeekInitData FindWeekInitData(string uName) => _weekInitDatas.Find(x => x.uName == uName);

    /// <summary>
    /// By stage number (the week counted over all themes, 1 to 48) when byStageNumber, else by uid.
    /// </summary>
    public WeekInitData FindWeekInitData(int refNum, bool byStageNumber = false)
    {
        // Example: FindWeekInitData(5) matches uid 5, while FindWeekInitData(5, true) matches
        // stageNumber 5.
        return byStageNumber ? _weekInitDatas.Find(x => x.stageNumber == refNum) : _weekInitDatas.Find(x => x.uid == refNum);
    }

    public WeekInitData FindWeekInitDataForFM(int uid) => _weekInitDatasFM.Find(x => x.uid == uid);
    public WeekInitData FindWeekInitDataForFM(string uName) => _weekInitDatasFM.Find(x => x.uName == uName);

    /// <summary>
    /// Every row with this stage code, in file order; an unknown code gives an empty list.
    /// </summary>
    public List<StageSpecEventData> FindStageSpecEventDatas(string stageCode) => _stageSpecEventDatas.FindAll(x => x.stageCode == stageCode);

    /// <summary>
    /// Every row with this stage code, in file order, or an empty list.
    /// </summary>
    public List<StageInitPosData> FindStageInitPosDatas(string stageCode) => _stageInitPosDatas.FindAll(x => x.stageCode == stageCode);

    public WeatherData FindWeatherData(int uid) => _weatherDatas.Find(x => x.uid == uid);
    public WeatherData FindWeatherData(string uName) => _weatherDatas.Find(x => x.uName == uName);

    public ThemeInfoData FindThemeInfoData(int uid) => _themeInfoDatas.Find(x => x.uid == uid);
    public ThemeInfoData FindThemeInfoData(string uName) => _themeInfoDatas.Find(x => x.uName == uName);

    /// <summary>
    /// Localization key of the chapter (theme) title; empty when the chapter has no row.
    /// </summary>
    public string GetStrKey_Chapter(int chapterNo)
    {
        // Uses the first row whose themeNo matches; a missing row and a null strTitle both give an
        // empty string.
        return _themeInfoDatas.Find(x => x.themeNo == chapterNo)?.strTitle ?? "";
    }

    public TutorialData FindTutorialData(string uName) => _tutorialDatas.Find(x => x.uName == uName);
    #endregion

    #region Find - Free mode
    public FM_ThemeInfoData FindFmThemeInfoData(int uid) => _fmThemeInfoDatas.Find(x => x.uid == uid);

    public FM_WeeklyRewardData FindFmWrData(int uid) => _fmWeeklyRewardDatas.Find(x => x.uid == uid);

    /// <summary>
    /// The reward one step below the given one: same reward type and target (wrParam1), step
    /// (wrParam2) one less; sameCamp also asks for the same camp.
    /// </summary>
    public FM_WeeklyRewardData FindFmWrDataForPrevStep(FM_WeeklyRewardData curStep, bool sameCamp)
    {
        // A null step has no previous step.
        if (curStep == null) return null;

        // Example: a step with wrParam2 3 finds the row with the same type and wrParam1 and
        // wrParam2 2. A step with wrParam2 1 looks for wrParam2 0 and returns null if there is
        // none. With sameCamp false any camp qualifies, and the first match in file order wins.
        return _fmWeeklyRewardDatas.Find(x => x.wrType == curStep.wrType
                                           && x.wrParam1 == curStep.wrParam1
                                           && x.wrParam2 == curStep.wrParam2 - 1
                                           && (!sameCamp || x.camp == curStep.camp));
    }

    /// <summary>
    /// An unknown uid gives WrCompoType.ERROR rather than null.
    /// </summary>
    public WrCompoType GetWrCompoType(int uid) => FindFmWrData(uid)?.wrType ?? WrCompoType.ERROR;
    #endregion

    #region Find - Event / Collection
    public InnEventData FindInnEventData(int uid) => _innEventDatas.Find(x => x.uid == uid);
    public InnEventData FindInnEventData(string uName) => _innEventDatas.Find(x => x.uName == uName);

    /// <summary>
    /// Collection events of one theme, in their collection order.
    /// </summary>
    public List<InnEventData> GetAllInnEventDataForCollection(int themeNo)
    {
        // OrderBy is a stable sort, so rows with equal index keep their file order.
        return _innEventDatas.FindAll(x => x.isCollection && x.themeNum == themeNo).OrderBy(x => x.index).ToList();
    }

    /// <summary>
    /// The attic dialogue nodes of one scene, in node order.
    /// </summary>
    public List<AtticDiagData> FindAtticDiagData(string sceneName)
    {
        // A stable sort on nodeIndex; an unknown scene name gives an empty list.
        return _atticDiagDatas.FindAll(x => x.atticDiagSceneName == sceneName).OrderBy(x => x.nodeIndex).ToList();
    }

    public MementoData FindMementoData(int uid) => _mementoDatas.Find(x => x.uid == uid);

    public CollectionGalleryData FindCGData(int uid) => _colGalleryDatas.Find(x => x.uid == uid);

    public CollectionVideoData FindCVData(int uid) => _colVideoDatas.Find(x => x.uid == uid);

    public bool IsValidData_Col_Memento(int uid)
    {
        MementoData data = FindMementoData(uid);
        // False for an unknown uid and for a row flagged isNotUse.
        return data != null && !data.isNotUse;
    }

    public bool IsValidData_Col_Gallery(int uid)
    {
        CollectionGalleryData data = FindCGData(uid);
        // Same rule as the memento check, applied to gallery rows.
        return data != null && !data.isNotUse;
    }
    #endregion
}
