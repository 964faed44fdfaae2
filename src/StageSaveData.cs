/*
 * Defines the save layout for a stage. It has a slot summary for listing saves, and a stage record
 * holding the current day, every spawn record and an array of daily snapshots, each gathering
 * worker, skill, stat, spawn, happening, quest and goal records from the other save structs. Theme
 * progress keeps a month's rank, gold, tokens, and quest and goal outcomes.
 */
using UnityEngine;
using System.Collections.Generic;

public struct SaveSlotInfo
{
    public int      curWeek;
    public string   curWeekTitleKey;
    public string   timeInfo;
    public bool     isInterimClear;
    public bool     isFreeMode;
    public bool     isStoryEndData;
}

public struct StageDailyRecordData
{
    /// <summary>
    /// In a default entry, isSaved is false, every array is null and savedTime is
    /// DateTime.MinValue.
    /// </summary>
    public bool                         isSaved;
    public SaveInfo_Worker[]            workerInfos;
    public SaveInfo_mSkill[]            mSkillInfos;
    public SaveInfo_SkillTile[]         skillTileInfos;
    public SaveInfo_bSkill[]            bSkillInfos;
    public string[]                     lockedSkillUNames;
    public SaveInfo_InnStat             innStatInfo;
    public SaveInfo_CampStat            campStatInfo_Mou;
    public SaveInfo_CampStat            campStatInfo_Sea;
    public RefInfoDB_UnitStat[]         refInfoDB_UnitStats;
    public SaveInfo_UnitStat[]          curUnitStatsOnField;
    public SaveInfo_SpawnIdsPerTurn     spawnIds_forest;
    public SaveInfo_SpawnIdsPerTurn     spawnIds_seaside;
    public SaveInfo_InnEvents[]         innEventFlags;
    public SaveInfo_SpecEventIdsPerTurn specEventDrawIds;
    public short[]                      drawnReactHpnIds;
    public SaveInfo_HpnIdsPerTurn       hpnDrawIds;
    public SaveInfo_HpnCase[]           hpnCaseInfos;
    public SaveInfo_HpnItem[]           hpnItemInfos;
    public SaveInfo_QuestIdsPerTurn     questDrawIds;
    public SaveInfo_Quest[]             questInfos;
    public System.DateTime              savedTime;
    public SaveInfo_MonthlyGoal[]       mgInfos;
}

public struct StageSaveData
{
    /// <summary>
    /// This is a byte, so the day ranges from 0 to 255.
    /// </summary>
    public byte                     curDay;
    public SaveInfo_SpawnData[]     allSpawnDatas;
    public StageDailyRecordData[]   dailyRecordData;
}

public struct ThemeProgressInfo
{
    public int                      monthNum;
    public string                   themeUName;
    public WeekProgress             weekProgress;
    public DifficultyType[]         diffcultiesEachWeek;
    /// <summary>
    /// This is an unnamed tuple, so its parts are read as Item1 and Item2.
    /// </summary>
    public (int, int)               monthlyIncomeGoals;
    public ThemeRank                themeRank;
    public int                      earnGolds;
    public int                      saraGold;
    public short[]                  earnTokensAtStage;
    public short                    rewardTokenByEarnGold;
    public short[]                  remainTokens;
    /// <summary>
    /// Dictionaries and arrays are references, so copying this struct leaves both copies sharing
    /// the same collections.
    /// </summary>
    public Dictionary<int, bool>    quests;
    public Dictionary<int, bool>    monthlyGoals;
}
