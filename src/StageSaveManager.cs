/*
 * Keeps five daily autosave slots in memory and fills them from the live stage managers.
 * AutosaveData builds empty slots the first time it is read. LoadStageData reads a StageSaveData
 * from the save file through Easy Save 3 and copies its daily records into the slots, falling back
 * to empty slots. SaveStageData takes a snapshot of the current stage into one day's slot. That
 * covers skills, skill tiles, inn and camp stats, units on the field, spawn ids, and
 * RecordDataManager's worker, happening and quest records. The QuickLoad methods return single
 * parts of one slot by 0-based day index.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Free mode's daily stage autosave: one slot per day of the week, filled at each day's save and
/// read back by the quick load. The slots are written to the save file with the free-mode stage
/// data (CommonMethods.SaveGameForFreeMode) and read back from it here.
/// </summary>
public class StageSaveManager
{
    #region Singleton
    /// <summary>
    /// Created on first access to Instance; it holds no slots until AutosaveData is read or an Init
    /// or Load method runs.
    /// </summary>
    private static StageSaveManager _instance;
    public static StageSaveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StageSaveManager();
            }

            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// One slot per day of the stage, as in the story mode autosave.
    /// </summary>
    public const int DayCountOfSlots = 5;

    /// <summary>
    /// Null until AutosaveData is first read or any Init or Load method runs.
    /// </summary>
    private StageDailyRecordData[] _autosaveData;
    /// <summary>
    /// Empty slots are made on first use.
    /// </summary>
    public StageDailyRecordData[] AutosaveData
    {
        get
        {
            if (_autosaveData == null) InitStageRecordData();
            return _autosaveData;
        }
    }

    /// <summary>
    /// The prefix is followed by the free-mode slot number padded to two digits, so slot 3 adds
    /// "03".
    /// </summary>
    private static string StageDataKey => $"{DIConstants.SaveKeyPrefix_stageDataFM}{DIConstants.FreemodeSlotNumber:D2}";

    #region Init / Load
    /// <summary>
    /// Empty slots for a fresh stage.
    /// </summary>
    public void InitStageRecordData()
    {
        // Replaces the whole array, so every earlier slot, saved or not, is dropped.
        _autosaveData = new StageDailyRecordData[DayCountOfSlots];
        for (int i = 0; i < _autosaveData.Length; i++)
        {
            // Every part of a new slot gets an empty array or a new object, and isSaved false
            // marks the slot as never saved.
            _autosaveData[i] = new StageDailyRecordData
            {
                isSaved = false,
                mSkillInfos = new SaveInfo_mSkill[0],
                bSkillInfos = new SaveInfo_bSkill[0],
                innStatInfo = new SaveInfo_InnStat(),
                campStatInfo_Mou = new SaveInfo_CampStat(),
                campStatInfo_Sea = new SaveInfo_CampStat(),
                curUnitStatsOnField = new SaveInfo_UnitStat[0],
                spawnIds_forest = new SaveInfo_SpawnIdsPerTurn { spawnIds = new string[0] },
                spawnIds_seaside = new SaveInfo_SpawnIdsPerTurn { spawnIds = new string[0] },
                workerInfos = RecordDataManager.InitSaveInfo_Wisps(),
                hpnDrawIds = RecordDataManager.InitSaveInfo_HpnIds(),
                questDrawIds = RecordDataManager.InitSaveInfo_QuestIds(),
            };
        }
    }

    /// <summary>
    /// Takes the slots of a loaded stage. Missing slots stay empty.
    /// </summary>
    public void InitStageRecordDataWhenContinue(StageDailyRecordData[] savedDataOnFile)
    {
        // Resets first. A saved array of 3 fills slots 0 to 2 and leaves 3 and 4 empty, while
        // entries past index 4 are ignored.
        InitStageRecordData();
        if (savedDataOnFile == null) return;

        for (int i = 0; i < _autosaveData.Length && i < savedDataOnFile.Length; i++)
        {
            _autosaveData[i] = savedDataOnFile[i];
        }
    }

    /// <summary>
    /// Reads the free-mode stage data from the save file and takes its daily slots. Returns false,
    /// with empty slots, when the file holds no free-mode stage.
    /// </summary>
    public bool LoadStageData(out StageSaveData stageSaveData)
    {
        // Assigned first because the out parameter must be set on the false path too.
        stageSaveData = default;
        // The key is checked first, so Load runs only for a key that exists.
        if (!ES3.KeyExists(StageDataKey, DIConstants.SaveFilePath))
        {
            InitStageRecordData();
            return false;
        }

        stageSaveData = ES3.Load<StageSaveData>(StageDataKey, DIConstants.SaveFilePath);
        // A null dailyRecordData leaves all five slots empty.
        InitStageRecordDataWhenContinue(stageSaveData.dailyRecordData);
        return true;
    }
    #endregion

    #region Save
    /// <summary>
    /// dayCount is 1-based and maps to slot dayCount - 1; the QuickLoad getters take the 0-based
    /// index.
    /// </summary>
    public void SaveStageData(int dayCount, bool isFreeMode)
    {
        // Example: dayCount 1 writes slot 0 and dayCount 5 writes slot 4. A value outside 1 to 5
        // throws IndexOutOfRangeException at the first index.
        int slot = dayCount - 1;
        // Going through AutosaveData builds empty slots if none exist yet, so saving before any
        // load still works.
        StageDailyRecordData[] slots = AutosaveData;

        slots[slot].isSaved = true;
        // RecordDataManager writes the worker records straight into the slot through the ref.
        RecordDataManager.SetSaveInfo_Wisps(ref slots[slot]);
        slots[slot].mSkillInfos = MakeSaveInfo_MSkills();
        slots[slot].bSkillInfos = MakeSaveInfo_BSkills();
        slots[slot].skillTileInfos = MakeSaveInfo_SkillTiles();
        // isFreeMode decides whether the free-mode gold, token and battle totals are written as
        // well.
        slots[slot].innStatInfo = MakeSaveInfo_InnStat(isFreeMode);
        slots[slot].campStatInfo_Mou = MakeSaveInfo_CampStat(InnManagerOnStage.Instance.CampStat_Mou);
        slots[slot].campStatInfo_Sea = MakeSaveInfo_CampStat(InnManagerOnStage.Instance.CampStat_Sea);
        slots[slot].curUnitStatsOnField = MakeSaveInfo_UnitStats();
        // The spawn id arrays are copied, so later changes to the arrays SpawnManager returns
        // leave this slot unchanged.
        slots[slot].spawnIds_forest = new SaveInfo_SpawnIdsPerTurn { spawnIds = CopyOf(SpawnManager.Instance.GetSpawnIDsPerTurn(CampType.MOUNTAIN)) };
        slots[slot].spawnIds_seaside = new SaveInfo_SpawnIdsPerTurn { spawnIds = CopyOf(SpawnManager.Instance.GetSpawnIDsPerTurn(CampType.SEASIDE)) };
        // The week's happenings and quests, by the story's own day save.
        RecordDataManager.SetSaveInfo_DrawnReactHpnIds(ref slots[slot]);
        RecordDataManager.SetSaveInfo_HpnDrawInfos(ref slots[slot]);
        RecordDataManager.SetSaveInfo_HpnCaseAndItemInfos(ref slots[slot]);
        RecordDataManager.SetSaveInfo_QuestDrawInfos(ref slots[slot]);
        RecordDataManager.SetSaveInfo_QuestInfos(ref slots[slot]);
        // The local time of the save.
        slots[slot].savedTime = DateTime.Now;
    }

    private static string[] CopyOf(string[] source)
    {
        // A null source gives an empty array, so the slot never holds null spawn ids from here.
        if (source == null) return new string[0];
        string[] copy = new string[source.Length];
        Array.Copy(source, copy, source.Length);
        return copy;
    }

    /// <summary>
    /// One entry per move skill, in SkillManager's list order, with the state stored as its int
    /// value.
    /// </summary>
    private SaveInfo_mSkill[] MakeSaveInfo_MSkills()
    {
        List<MoveSkill> refMSkills = SkillManager.Instance.MoveSkills;
        SaveInfo_mSkill[] infos = new SaveInfo_mSkill[refMSkills.Count];
        for (int i = 0; i < refMSkills.Count; ++i)
        {
            infos[i].uName = refMSkills[i].UName;
            infos[i].skillState = (int)refMSkills[i].State;
            infos[i].curRemainedTurnForCooldown = refMSkills[i].RemainedTurnForCooldown;
            infos[i].curRemainedTurnForArea = refMSkills[i].RemainedTurnForArea;
            infos[i].curRemainedNumOfUse = refMSkills[i].RemainedNumOfUse;
            infos[i].uTag = refMSkills[i].UTag;
        }
        return infos;
    }

    /// <summary>
    /// Same layout as the move skills; RemainedTurnForCost is stored in curRemainedTurnForUsing.
    /// </summary>
    private SaveInfo_bSkill[] MakeSaveInfo_BSkills()
    {
        List<BattleSkill> refBSkills = SkillManager.Instance.BattleSkills;
        SaveInfo_bSkill[] infos = new SaveInfo_bSkill[refBSkills.Count];
        for (int i = 0; i < refBSkills.Count; ++i)
        {
            infos[i].uName = refBSkills[i].UName;
            infos[i].skillState = (int)refBSkills[i].State;
            infos[i].curRemainedTurnForCooldown = refBSkills[i].RemainedTurnForCooldown;
            infos[i].curRemainedTurnForUsing = refBSkills[i].RemainedTurnForCost;
            infos[i].curRemainedNumOfUse = refBSkills[i].RemainedNumOfUse;
        }
        return infos;
    }

    /// <summary>
    /// Only tiles holding a skill; adventurer tiles first.
    /// </summary>
    private SaveInfo_SkillTile[] MakeSaveInfo_SkillTiles()
    {
        // Adding before filtering keeps the relative order. Example: three AdvSkillTiles with one
        // empty and two full PilSkillTiles give four entries.
        List<SkillTile> tiles = new List<SkillTile>();
        tiles.AddRange(StageManager.Instance.skillTileMap.AdvSkillTiles);
        tiles.AddRange(StageManager.Instance.skillTileMap.PilSkillTiles);
        tiles.RemoveAll(x => x.RefSkillOnTile == null);

        SaveInfo_SkillTile[] infos = new SaveInfo_SkillTile[tiles.Count];
        for (int i = 0; i < tiles.Count; ++i)
        {
            // Camp and Index together identify the tile on the board, and the skill is stored by
            // its UName.
            infos[i].campType = (int)tiles[i].Camp;
            infos[i].index = tiles[i].Index;
            infos[i].mSkillUName = tiles[i].RefSkillOnTile.UName;
            infos[i].supFXsOnTile = MakeSaveInfo_SupEffects(tiles[i].SupFXsOnTile);
        }
        return infos;
    }

    /// <summary>
    /// Free-mode fields are set only when isFreeMode is true; otherwise they keep their default
    /// values.
    /// </summary>
    private SaveInfo_InnStat MakeSaveInfo_InnStat(bool isFreeMode)
    {
        InnManagerOnStage inn = InnManagerOnStage.Instance;
        SaveInfo_InnStat info = new SaveInfo_InnStat
        {
            isError = false,
            curGold = inn.CurGold,
            curAbilityOperExps = inn.CurAbilityOperExpSum,
            curAbilityServExps = inn.CurAbilityServExpSum,
            curAbilityFoodExps = inn.CurAbilityFoodExpSum,
            curTokenAll = inn.CurTokenAll,
            curTokenMou = inn.CurTokenMou,
            curTokenSea = inn.CurTokenSea,
            supFxInfosOnInn = MakeSaveInfo_SupEffects(inn.SupFXsOnInn),
            curSeTickCount = inn.SimpleEventCon.CurTickCount,
            curDeTickCount = inn.BlackMarketEventCon.CurTickCount,
            curDeDeathCountM = inn.BlackMarketEventCon.DeadAdvsCount_Mou,
            curDeDeathCountS = inn.BlackMarketEventCon.DeadAdvsCount_Sea,
            curReBtCountM = inn.RumorEventCon.BtCount_MOU,
            curReBtCountS = inn.RumorEventCon.BtCount_SEA,
            curLeInitCount = inn.LocalEventCon.RefCountForInit,
            curLeCurCount = inn.LocalEventCon.CurUseWeekCount,
            curAeStockCount = inn.AniseEventCon.AeCount_CbStock,
            curAeFacilType = inn.AniseEventCon.AeFacilType,
            didVolunteer = inn.DidVolunteer,
        };

        // These four values are read only when isFreeMode is true.
        if (isFreeMode)
        {
            info.curGold_FM = inn.FM_curGold;
            info.curGoldSum_FM = inn.FM_curGoldSum;
            info.curToken_FM = inn.FM_curToken;
            info.curBattleNumSum_FM = inn.FM_curBattleSum;
        }

        return info;
    }

    private SaveInfo_CampStat MakeSaveInfo_CampStat(CampStatOnStage campStat)
    {
        // The per-grade visit counts are copied, so visits after the save do not change the stored
        // numbers.
        int[] visitsOfEachGrade = new int[campStat.TotalVisitOfEachGrade.Length];
        Array.Copy(campStat.TotalVisitOfEachGrade, visitsOfEachGrade, visitsOfEachGrade.Length);

        return new SaveInfo_CampStat
        {
            isError = false,
            curDoubt = campStat.CurDoubt,
            curFame = campStat.CurFameValue,
            curFameTier = (sbyte)campStat.CurFameTier,
            deltaFame = campStat.DeltaFame,
            totalVisit = campStat.TotalVisit,
            totalDeath = campStat.TotalDeath,
            totalBreakAway = campStat.TotalBreakAway,
            sumIncomeOnDay = campStat.SumAllIncome,
            sumDirectIncome = campStat.SumDirectIncome,
            totalVisitOfEachGrade = visitsOfEachGrade,
        };
    }

    /// <summary>
    /// One entry per character in CharacterManager's list, with the tile position split into row
    /// and lane.
    /// </summary>
    private SaveInfo_UnitStat[] MakeSaveInfo_UnitStats()
    {
        List<CharacterInStage> refCharacters = CharacterManager.Instance.Characters;
        SaveInfo_UnitStat[] infos = new SaveInfo_UnitStat[refCharacters.Count];
        for (int i = 0; i < refCharacters.Count; ++i)
        {
            infos[i].spawnID = refCharacters[i].SpawnID;
            infos[i].uName = refCharacters[i].UName;
            infos[i].skinName = refCharacters[i].SkinName;
            infos[i].strName = refCharacters[i].StrName;
            infos[i].strTitle = refCharacters[i].StrTitle;
            infos[i].curTilePosRow = refCharacters[i].TilePosition.row;
            infos[i].curTilePosLane = refCharacters[i].TilePosition.lane;
            infos[i].curState = (int)refCharacters[i].State;
            infos[i].curDoubtInstant = refCharacters[i].CurDoubt;
            infos[i].attrScore = refCharacters[i].AttrScore;
            infos[i].favorScore = refCharacters[i].FavorScore;
            infos[i].facilityIDToWant = refCharacters[i].FacilityIDToWant;
            infos[i].supFxInfosOnMe = MakeSaveInfo_SupEffects(refCharacters[i].ActionController.SupFXsOnUnit);
            infos[i].markedQuestsUNameOnMe = refCharacters[i].ActionController.MarkedQuestsUNames;
            infos[i].stuckLen = refCharacters[i].StuckLen;
        }
        return infos;
    }

    /// <summary>
    /// Always returns a new list; a null input gives an empty one.
    /// </summary>
    private static List<SaveInfo_SupEffect> MakeSaveInfo_SupEffects(List<SupportEffect> refSupEffects)
    {
        List<SaveInfo_SupEffect> resultFXs = new();
        if (refSupEffects == null) return resultFXs;

        for (int i = 0; i < refSupEffects.Count; ++i)
        {
            resultFXs.Add(new SaveInfo_SupEffect
            {
                uName = refSupEffects[i].UName,
                supEffectState = (int)refSupEffects[i].State,
                curRemainedTurn = refSupEffects[i].RemainedTurn,
                duration = refSupEffects[i].Duration,
                genID = refSupEffects[i].GenID,
                param = refSupEffects[i].Param,
                strSupComments = refSupEffects[i].StrSupComments,
            });
        }
        return resultFXs;
    }
    #endregion

    #region Quick load (dayIndex is 0-based)
    /// <summary>
    /// Reading any QuickLoad getter builds empty slots if none exist yet; a dayIndex outside 0 to 4
    /// throws.
    /// </summary>
    public SaveInfo_mSkill[] QuickLoadStageData_mSkill(int dayIndex) => AutosaveData[dayIndex].mSkillInfos;

    public SaveInfo_bSkill[] QuickLoadStageData_bSkill(int dayIndex) => AutosaveData[dayIndex].bSkillInfos;

    public SaveInfo_SkillTile[] QuickLoadStageData_skillTiles(int dayIndex) => AutosaveData[dayIndex].skillTileInfos;

    public SaveInfo_InnStat QuickLoadStageData_innStat(int dayIndex) => AutosaveData[dayIndex].innStatInfo;

    /// <summary>
    /// Any camp other than MOUNTAIN returns the seaside stats.
    /// </summary>
    public SaveInfo_CampStat QuickLoadStageData_campStat(int dayIndex, CampType camp)
    {
        return camp == CampType.MOUNTAIN ? AutosaveData[dayIndex].campStatInfo_Mou : AutosaveData[dayIndex].campStatInfo_Sea;
    }

    public SaveInfo_UnitStat[] QuickLoadUnitStats(int dayIndex) => AutosaveData[dayIndex].curUnitStatsOnField;

    /// <summary>
    /// Any camp other than MOUNTAIN returns the seaside ids.
    /// </summary>
    public SaveInfo_SpawnIdsPerTurn QuickLoadStageData_spawnIds(int dayIndex, CampType camp)
    {
        return camp == CampType.MOUNTAIN ? AutosaveData[dayIndex].spawnIds_forest : AutosaveData[dayIndex].spawnIds_seaside;
    }
    #endregion
}
