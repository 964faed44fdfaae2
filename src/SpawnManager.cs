/*
 * Builds per-turn spawn timetables of adventurers for the mountain (forest) and seaside camps, and
 * creates characters from them. MakeAllSpawnPools or MakeAllSpawnPoolsForFM first fill name pools
 * by camp and grade from table data. InitSpawnTimeTable or InitSpawnTimeTableEveryWeek_FM then
 * draw the week's spawn data into per-turn arrays, and rare and unique names leave the pools as
 * they are used so they are not placed twice. Quest, inn support-effect and story steps insert
 * more entries later, and SpawnCharactersOnThisTurn creates the characters listed for the current
 * turn. Each spawn data made here is appended to _allCharSpawnData, whose count feeds its spawn
 * ID; save and load methods write and rebuild the tables from per-turn ID strings, and _isFreeMode
 * switches between the free-mode and story managers throughout.
 */
using UnityEngine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Rendering.Universal;

public class SpawnManager : MonoBehaviour
{
    private static SpawnManager _instance;
    /// <summary>
    /// When no instance is held yet, the first access creates a new GameObject and adds this
    /// component to it, so the getter always returns a component.
    /// </summary>
    public static SpawnManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject tempGo = new GameObject("~SpawnManager");
                _instance = tempGo.AddComponent<SpawnManager>();
            }

            return _instance;
        }
    }
    /// <summary>
    /// Each pool holds only uName strings. The U pools are filled with UNIQUE rows, the R pools
    /// with RARE rows and the N pools with NORMAL rows, for the mountain or seaside camp. Rare and
    /// unique names are removed once drawn or placed. The normal pools are read without removal, so
    /// the same normal adventurer can be drawn more than once.
    /// </summary>
    private List<string> _strPoolU_Mou, _strPoolU_Sea;
    private List<string> _strPoolR_Mou, _strPoolR_Sea;
    private List<string> _strPoolN_Mou, _strPoolN_Sea;

    /// <summary>
    /// Set only through SetFreeModeFlag here. It picks FM_StageManager and StageSaveManager over
    /// StageManager and RecordDataManager, and it skips the story-only rules, so it must be set
    /// before pools or tables are built.
    /// </summary>
    private bool _isFreeMode = false;

    // «««   Get Spawn Adventurer ID - START   »»»
    private List<CharacterSpawnData> _allCharSpawnData;
    /// <summary>
    /// Indexed by turn number minus one, each element holds the spawn data entering on that turn.
    /// The forest array is the one used for CampType.MOUNTAIN everywhere in this class.
    /// </summary>
    private List<CharacterSpawnData>[] _spawnTimeTable_Forest;
    private List<CharacterSpawnData>[] _spawnTimeTable_Seaside;
    public List<CharacterSpawnData> AllCharSpawnData { get => _allCharSpawnData; }
    public List<CharacterSpawnData>[] SpawnTimeTable_Forest { get => _spawnTimeTable_Forest; }
    public List<CharacterSpawnData>[] SpawnTimeTable_Seaside { get => _spawnTimeTable_Seaside; }
    // «««   Get Spawn Adventurer ID - OVER   »»»
    public void MakeAllSpawnPools()
    {
        // Resetting the list also restarts spawn-ID numbering, because
        // AddCharSpawnDataListAndGetSpawnID passes the list's count into each new ID. This method
        // rebuilds all six pools from scratch and must run before InitSpawnTimeTable, which
        // removes names from them.
        _allCharSpawnData = new List<CharacterSpawnData>();

        // Only the uName of each filtered CharacterData row is kept. Later draws look the row up
        // again through TableDataManager.FindCharacterData.
        _strPoolU_Mou = MakeBaseSpawnPool(CampType.MOUNTAIN, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolU_Sea = MakeBaseSpawnPool(CampType.SEASIDE, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolR_Mou = MakeBaseSpawnPool(CampType.MOUNTAIN, CharacterGrade.RARE).Select(x => x.uName).ToList();
        _strPoolR_Sea = MakeBaseSpawnPool(CampType.SEASIDE, CharacterGrade.RARE).Select(x => x.uName).ToList();

        _strPoolN_Mou = MakeBaseSpawnPool(CampType.MOUNTAIN, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
        _strPoolN_Sea = MakeBaseSpawnPool(CampType.SEASIDE, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
    }
    /// <summary>
    /// In the first week, everything is rebuilt. In later weeks, the rare and unique pools are
    /// rebuilt and the normal pools stay as they were. Names of adventurers still on the field are
    /// then removed from the rare and unique pools. _allCharSpawnData is then cut down to entries
    /// whose UName matches an adventurer on the field, and an empty field list removes every entry.
    /// </summary>
    public void MakeAllSpawnPoolsForFM(bool isAtFirstWeek)
    {
        // In later weeks the existing list is kept, so the spawn data of adventurers still on the
        // field survive into the new week.
        if (isAtFirstWeek) _allCharSpawnData = new List<CharacterSpawnData>();

        _strPoolU_Mou = MakeBaseSpawnPool_FM(CampType.MOUNTAIN, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolU_Sea = MakeBaseSpawnPool_FM(CampType.SEASIDE, CharacterGrade.UNIQUE).Select(x => x.uName).ToList();
        _strPoolR_Mou = MakeBaseSpawnPool_FM(CampType.MOUNTAIN, CharacterGrade.RARE).Select(x => x.uName).ToList();
        _strPoolR_Sea = MakeBaseSpawnPool_FM(CampType.SEASIDE, CharacterGrade.RARE).Select(x => x.uName).ToList();

        // Normal pools are built only in the first week; the early return also skips the
        // field-based pruning below.
        if (isAtFirstWeek)
        {
            _strPoolN_Mou = MakeBaseSpawnPool_FM(CampType.MOUNTAIN, CharacterGrade.NORMAL).Select(x => x.uName).ToList();
            _strPoolN_Sea = MakeBaseSpawnPool_FM(CampType.SEASIDE, CharacterGrade.NORMAL).Select(x => x.uName).ToList();

            return;
        }

        // Adventurers still on the field must not be drawn again. RemoveAll drops every copy of
        // the name, while normal grades are left in their pools.
        var advsOnField = CharacterManager.Instance.CurCharactersOnField;
        if (advsOnField?.Count > 0)
        {
            // 등장 못 하는 건 랜덤 풀에서 지워버리기
            foreach (var adventurer in advsOnField)
            {
                if (adventurer.Camp == CampType.MOUNTAIN)
                {
                    if (adventurer.Grade == CharacterGrade.UNIQUE)
                    {
                        _strPoolU_Mou.RemoveAll(x => x == adventurer.UName);
                    } else if (adventurer.Grade == CharacterGrade.RARE)
                    {
                        _strPoolR_Mou.RemoveAll(x => x == adventurer.UName);
                    }
                }
                else if (adventurer.Camp == CampType.SEASIDE)
                {
                    if (adventurer.Grade == CharacterGrade.UNIQUE)
                    {
                        _strPoolU_Sea.RemoveAll(x => x == adventurer.UName);
                    } else if (adventurer.Grade == CharacterGrade.RARE)
                    {
                        _strPoolR_Sea.RemoveAll(x => x == adventurer.UName);
                    }
                }
            }
        }

        // 필드에 남아있지 않은 모험가의 스폰 데이터는 지우기
        _allCharSpawnData.RemoveAll(x => !advsOnField.Exists(y => y.UName == x.UName));
    }
    /// <summary>
    /// Returns null for grades outside NORMAL, RARE and UNIQUE. Otherwise it applies the story
    /// filters in turn: same grade and camp, IsSpawnableOnStory for the current theme number (cast
    /// to sbyte), the dummy spine rule, the week's spawnLimitUnits list, and the week 41 and 42
    /// speed rule.
    /// </summary>
    private List<CharacterData> MakeBaseSpawnPool(CampType camp, CharacterGrade grade)
    {
        if (grade != CharacterGrade.NORMAL && grade != CharacterGrade.RARE && grade != CharacterGrade.UNIQUE)
        {
            return null;
        }

        List<CharacterData> spawnPool = new List<CharacterData>();
        // The empty list made above is replaced by the result of FindAll.
        spawnPool = TableDataManager.Instance.CharacterDatas.FindAll(x => x.grade == grade && x.camp == camp && x.IsSpawnableOnStory((sbyte)RecordDataManager.Instance.CurThemeNum));

        // 더미 유닛은 스폰 풀에서 제외
        int spawnAtWeek = StageManager.Instance.CurWeekInitData.stageNumber;
        // Only stage numbers of 1 or more drop the "unitDummy" rows; for lower stage numbers they
        // stay in the pool.
        if (spawnAtWeek >= 1)
        {
            spawnPool.RemoveAll(x => x.spineName == "unitDummy");
        }

        // spawnLimitUnits 에 해당하는 스폰 불가 모험가 등록해놨으면 스폰 풀에서 지워버리기
        string banSpawnUNames = StageManager.Instance.CurWeekInitData.spawnLimitUnits;
        if (!string.IsNullOrEmpty(banSpawnUNames))
        {
            // spawnLimitUnits holds uNames joined by DIConstants.SeparatorChar. Each pool row
            // whose uName equals any of the parts is removed.
            var exceptUNames = banSpawnUNames.Split(DIConstants.SeparatorChar);
            spawnPool.RemoveAll(x => Array.Exists(exceptUNames, y => y == x.uName));
        }

        // 41, 42주차에서는 속도 3 미만 모험가 제외
        if (spawnAtWeek == 41 || spawnAtWeek == 42)
        {
            // For example, a row with speed 2 is dropped in these two weeks, and rows with speed 3
            // or more stay.
            spawnPool.RemoveAll(x => x.speed < 3);
        }

        return spawnPool;
    }
    /// <summary>
    /// The free-mode pool ignores week data. It keeps rows of the grade and camp that are not
    /// flagged isNotInPool and not using the "unitDummy" spine, and whose spawnChap is at most
    /// DIConstants.CurDoneChap, so the pool grows as more chapters are done.
    /// </summary>
    private List<CharacterData> MakeBaseSpawnPool_FM(CampType camp, CharacterGrade grade)
    {
        List<CharacterData> spawnPool = new List<CharacterData>();
        spawnPool = TableDataManager.Instance.CharacterDatas
                    .FindAll(x => x.grade == grade && x.camp == camp 
                    && !x.isNotInPool && x.spineName != "unitDummy" && x.spawnChap <= (int)DIConstants.CurDoneChap);

        return spawnPool;
    }

    /// <summary>
    /// Builds a pool of every grade for one camp, which the spec-event rule draws then narrow by
    /// grade and speed. It is used by MakeCharSpawnDataList and GetSpawnUNameBySpecEventSpawnRule.
    /// </summary>
    private List<CharacterData> MakeSpawnPoolForAllGrade(CampType camp)
    {
        List<CharacterData> spawnPool = new List<CharacterData>();
        spawnPool = TableDataManager.Instance.CharacterDatas
                                            .FindAll(x => x.camp == camp && !x.isNotInPool);

        // Free mode returns here, so the dummy, ban-list and speed rules below apply only in story
        // mode.
        if (_isFreeMode) return spawnPool;

        int spawnAtWeek = StageManager.Instance.CurWeekInitData.stageNumber;
        if (spawnAtWeek >= 1)
        {
            spawnPool.RemoveAll(x => x.spineName == "unitDummy");
        }

        spawnPool.RemoveAll(x => x.spineName == "unitDummy");

        // Same ban-list handling as in MakeBaseSpawnPool, using the current week's
        // spawnLimitUnits.
        string banSpawnUNames = StageManager.Instance.CurWeekInitData.spawnLimitUnits;
        if (!string.IsNullOrEmpty(banSpawnUNames))
        {
            var exceptUNames = banSpawnUNames.Split(DIConstants.SeparatorChar);
            spawnPool.RemoveAll(x => Array.Exists(exceptUNames, y => y == x.uName));
        }

        if (spawnAtWeek == 41 || spawnAtWeek == 42)
        {
            spawnPool.RemoveAll(x => x.speed < 3);
        }

        return spawnPool;
    }
    /// <summary>
    /// Call order matters. MakeBasicSpawnTimeTable creates both turn arrays, the suite-wish step
    /// picks entries from them, and the story step then marks, removes or adds entries. The pools
    /// must already be built by MakeAllSpawnPools, because the first step removes names from them.
    /// </summary>
    public void InitSpawnTimeTable()
    {
        MakeBasicSpawnTimeTable();

        AddWantSuiteOnBasicTable();

        RearrangeTimeTableForStory();
    }
    /// <summary>
    /// In the first week the pools are not rebuilt here, so MakeAllSpawnPoolsForFM(true) must have
    /// run before; later weeks rebuild them before the table is drawn.
    /// </summary>
    public void InitSpawnTimeTableEveryWeek_FM(bool isAtFirstWeek)
    {
        if (!isAtFirstWeek) MakeAllSpawnPoolsForFM(false);
        MakeSpawnTimeTableOnWeek_FM();
    }

    /// <summary>
    /// Restores state for a continued game. It recreates every saved spawn data in saved order and
    /// removes their rare and unique names from the pools, so the pools must already exist. It then
    /// rebuilds both turn arrays by splitting each saved per-turn ID string and looking every ID up
    /// in the rebuilt list. Free mode reads saved slot 0 from StageSaveManager; story mode reads
    /// day curDayCount - 1 from RecordDataManager.
    /// </summary>
    public void InitSpawnTiemTableAndSpawnDataListOnContinue(SaveInfo_SpawnData[] allSpawnDatas, int curDayCount)
    {
        Debug.Log (string.Format ("saved allSpawnDatas - {0}", allSpawnDatas.Length));
        
        _allCharSpawnData = new List<CharacterSpawnData>();

        SaveInfo_SpawnIdsPerTurn spawnIDListForest;
        SaveInfo_SpawnIdsPerTurn spawnIDListSeaside;
        int turnLength;

        for (int i = 0; i < allSpawnDatas.Length; ++i)
        {
            // Each record is rebuilt from the table row of its baseUID, and InitForContinue then
            // applies the rest of the saved record before the entry is added.
            CharacterSpawnData tempSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(allSpawnDatas[i].baseUID), _isFreeMode);
            tempSpawnData.InitForContinue(allSpawnDatas[i]);
            Debug.Log("_allCharSpawnData.Add - " + tempSpawnData.SpawnID);
            _allCharSpawnData.Add(tempSpawnData);

            // Only rare and unique names are removed, matching the rule that normal names may
            // repeat.
            switch (tempSpawnData.Grade)
            {
                case CharacterGrade.RARE:
                    {
                        if (tempSpawnData.Camp == CampType.MOUNTAIN) _strPoolR_Mou.Remove(tempSpawnData.UName);
                        else _strPoolR_Sea.Remove(tempSpawnData.UName);
                    }
                    break;
                case CharacterGrade.UNIQUE:
                    {
                        if (tempSpawnData.Camp == CampType.MOUNTAIN) _strPoolU_Mou.Remove(tempSpawnData.UName);
                        else _strPoolU_Sea.Remove(tempSpawnData.UName);
                    }
                    break;
            }
        }

        spawnIDListForest = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_spawnIds(0, CampType.MOUNTAIN) : RecordDataManager.Instance.QuickLoadStageData_spawnIds(curDayCount - 1, CampType.MOUNTAIN);
        spawnIDListSeaside = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_spawnIds(0, CampType.SEASIDE) : RecordDataManager.Instance.QuickLoadStageData_spawnIds(curDayCount - 1, CampType.SEASIDE);
        // Both arrays get CommonMethods.TurnLenOnWeek rows, and the loops read spawnIds at the
        // same indices, so each saved array needs at least that many entries.
        turnLength = CommonMethods.TurnLenOnWeek;

        _spawnTimeTable_Forest = new List<CharacterSpawnData>[turnLength];
        _spawnTimeTable_Seaside = new List<CharacterSpawnData>[turnLength];

        for (int i = 0; i < _spawnTimeTable_Forest.Length; ++i)
        {
            List<CharacterSpawnData> tempList = new List<CharacterSpawnData>();
            if (!string.IsNullOrEmpty(spawnIDListForest.spawnIds[i]))
            {
                // The per-turn string uses the same DIConstants.SeparatorChar joining that
                // GetSpawnIDsPerTurn writes.
                string[] savedSpawnIdsOnThisTurn = spawnIDListForest.spawnIds[i].Split(DIConstants.SeparatorChar);
                for (int j = 0; j < savedSpawnIdsOnThisTurn.Length; ++j)
                {
                    // Each ID is looked up by a linear search. IDs with no matching entry are
                    // logged and skipped, so the turn keeps only the entries that were found.
                    CharacterSpawnData spawnData = _allCharSpawnData.Find(x => x.SpawnID == savedSpawnIdsOnThisTurn[j]);
                    if (spawnData != null)
                    {
                        tempList.Add(spawnData);
                    }
                    else
                    {
                        Debug.Log("Target SpawnData Not Exists.");
                    }
                }
            }

            _spawnTimeTable_Forest[i] = tempList;
        }

        for (int i = 0; i < _spawnTimeTable_Seaside.Length; ++i)
        {
            List<CharacterSpawnData> tempList = new List<CharacterSpawnData>();
            if (!string.IsNullOrEmpty(spawnIDListSeaside.spawnIds[i]))
            {
                string[] savedSpawnIdsOnThisTurn = spawnIDListSeaside.spawnIds[i].Split(DIConstants.SeparatorChar);
                for (int j = 0; j < savedSpawnIdsOnThisTurn.Length; ++j)
                {
                    CharacterSpawnData spawnData = _allCharSpawnData.Find(x => x.SpawnID == savedSpawnIdsOnThisTurn[j]);
                    if (spawnData != null)
                    {
                        tempList.Add(spawnData);
                    }
                    else
                    {
                        Debug.Log("Target SpawnData Not Exists.");
                    }
                }
            }

            _spawnTimeTable_Seaside[i] = tempList;
        }
    }
    /// <summary>
    /// Pairs saved records with _allCharSpawnData by position, so it relies on both being in the
    /// same order, which the continue-load method above produces from the same array. Only
    /// positions whose spawn IDs match get their quest marks restored.
    /// </summary>
    public void InitCharSpawnData_AddQuestMarkingForContinue(SaveInfo_SpawnData[] allSpawnDatas, SaveInfo_QuestIdsPerTurn saveQuestIdsPerTern)
    {
        for (int i = 0; i < _allCharSpawnData.Count; ++i)
        {
            if (_allCharSpawnData[i].SpawnID == allSpawnDatas[i].spawnID)
            {
                _allCharSpawnData[i].InitQuestMarksForContinue(allSpawnDatas[i], saveQuestIdsPerTern);
            }
        }
    }
    /// <summary>
    /// Trims the existing turn arrays back to the IDs saved for dayIndex instead of rebuilding
    /// them. Entries added after that save are dropped, while entries missing from the current
    /// arrays are not restored. Turns whose list is null or empty are skipped.
    /// </summary>
    public void InitSpawnTimeTableOnQuickLoad(int dayIndex)
    {
        SaveInfo_SpawnIdsPerTurn spawnIDListForest = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.MOUNTAIN) : RecordDataManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.MOUNTAIN);
        SaveInfo_SpawnIdsPerTurn spawnIDListSeaside = _isFreeMode ? StageSaveManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.SEASIDE) : RecordDataManager.Instance.QuickLoadStageData_spawnIds(dayIndex, CampType.SEASIDE);

        for (int i = 0; i < _spawnTimeTable_Forest.Length; ++i)
        {
            if (_spawnTimeTable_Forest[i]?.Count > 0)
            {
                var temp = spawnIDListForest.spawnIds[i].Split(DIConstants.SeparatorChar);
                Debug.Log("savedInfo: " + spawnIDListForest.spawnIds[i] + " - InitSpawnTimeTableOnQuickLoad");
                // Walking backwards lets RemoveAt run without shifting entries that are still to
                // be checked. For example, with [A, B, C] and a saved "A", C and then B are
                // removed and A is kept.
                for (int j = _spawnTimeTable_Forest[i].Count - 1; j >= 0; --j)
                {
                    Debug.Log(string.Format("savedInfo: index[{0}] / i[{1}] / {2}", j, i, spawnIDListForest.spawnIds[i]));
                    if (temp == null || temp.Length == 0)
                    {
                        _spawnTimeTable_Forest[i].RemoveAt(j);
                    }
                    else
                    {
                        if (!Array.Exists(temp, x => x == _spawnTimeTable_Forest[i][j].SpawnID))
                        {
                            _spawnTimeTable_Forest[i].RemoveAt(j);
                        }
                    }
                }
            }
        }

        // The seaside pass repeats the forest trimming for the same dayIndex, without the logging.
        for (int i = 0; i < _spawnTimeTable_Seaside.Length; ++i)
        {
            if (_spawnTimeTable_Seaside[i]?.Count > 0)
            {
                var temp = spawnIDListSeaside.spawnIds[i].Split(DIConstants.SeparatorChar);
                for (int j = _spawnTimeTable_Seaside[i].Count - 1; j >= 0; --j)
                {
                    if (temp == null || temp.Length == 0)
                    {
                        _spawnTimeTable_Seaside[i].RemoveAt(j);
                    }
                    else
                    {
                        if (!Array.Exists(temp, x => x == _spawnTimeTable_Seaside[i][j].SpawnID))
                        {
                            _spawnTimeTable_Seaside[i].RemoveAt(j);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Before drawing, rare and unique names of spawn data already in _allCharSpawnData are removed
    /// from the pools, so that those adventurers are not drawn a second time. Such entries include
    /// initial characters placed by PlaceInitialCharacterOnTile. Both arrays are then drawn fresh.
    /// </summary>
    private void MakeBasicSpawnTimeTable()
    {
        for (int i = 0; i < _allCharSpawnData?.Count; ++i)
        {
            switch (_allCharSpawnData[i].Grade)
            {
                case CharacterGrade.RARE:
                    {
                        if (_allCharSpawnData[i].Camp == CampType.MOUNTAIN) _strPoolR_Mou.Remove(_allCharSpawnData[i].UName);
                        else _strPoolR_Sea.Remove(_allCharSpawnData[i].UName);
                    }
                    break;
                case CharacterGrade.UNIQUE:
                    {
                        if (_allCharSpawnData[i].Camp == CampType.MOUNTAIN) _strPoolU_Mou.Remove(_allCharSpawnData[i].UName);
                        else _strPoolU_Sea.Remove(_allCharSpawnData[i].UName);
                    }
                    break;
            }
        }

        _spawnTimeTable_Forest = MakeCharSpawnDataList(CampType.MOUNTAIN);
        _spawnTimeTable_Seaside = MakeCharSpawnDataList(CampType.SEASIDE);
    }
    /// <summary>
    /// No pool pruning happens here, because MakeAllSpawnPoolsForFM already removed adventurers
    /// still on the field.
    /// </summary>
    private void MakeSpawnTimeTableOnWeek_FM()
    {
        _spawnTimeTable_Forest = MakeCharSpawnDataList(CampType.MOUNTAIN);
        _spawnTimeTable_Seaside = MakeCharSpawnDataList(CampType.SEASIDE);
    }

    /// <summary>
    /// Draws one camp's week. It sets the total spawn count and spreads it over turns, then builds
    /// a shuffled list of grades. Each turn either takes the spec-event targets for that turn
    /// number, or draws numOfUnitsPerTurn[i] names from copies of the pools in grade-list order.
    /// Every new entry gets an ID through AddCharSpawnDataListAndGetSpawnID with an absolute turn
    /// number. Pool-drawn normal entries are collected for the fame-bonus step at the end.
    /// </summary>
    private List<CharacterSpawnData>[] MakeCharSpawnDataList(CampType camp)
    {
        List<CharacterSpawnData> nonSpawnList = new List<CharacterSpawnData>();

        // Free mode takes its week data from FM_StageManager; story mode uses StageManager.
        WeekInitData weekInitData = _isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        // Story turns count from 1. Free mode offsets by whole weeks: if TurnLenOnWeek were 20,
        // week 3 would start at (3 - 1) * 20 + 1 = 41, so row 0 gets IDs for turn 41.
        int startTurnCount =  _isFreeMode ? (FM_StageManager.Instance.CurWeek - 1) * FM_StageManager.Instance.TurnLenOnWeek + 1 : 1;
        // UnityEngine.Random.Range with ints excludes its upper bound, so the + 1 makes the
        // maximum reachable: min 10 and max 14 give 10 through 14.
        int totalSpawnNum = _isFreeMode ? FM_StageManager.Instance.GetSpawnNumOnWeek(camp) : UnityEngine.Random.Range(weekInitData.SpawnMinNum(camp), weekInitData.SpawnMaxNum(camp) + 1);
        // Keys are 1-based turn numbers, and each value holds the target strings, the score-range
        // string and the MSE list string; the result is null when the week has no spawn events for
        // this camp.
        Dictionary<int, (string[], string, string)> specSpawnInfos = GetSpecSpawnInfo(camp);
        // The length of this array sets how many turn rows the result has.
        int[] numOfUnitsPerTurn = SetNumOfUnitsPerTurn(weekInitData.SpawnType(camp), totalSpawnNum);    // ex. { 0, 1, 2, 4, 0, 3, 2 };
        // Free mode always uses the DEFAULT ratio; story mode takes the ratio for this camp from
        // the week data.
        SpawnUnitRatio gradeRatioInfo = _isFreeMode ? SpawnUnitRatio.DEFAULT : camp == CampType.MOUNTAIN ? weekInitData.spawnUnitRatioMou : weekInitData.spawnUnitRatioSea;
        // The list holds one grade per expected spawn, and the pool draws below take grades from
        // its front.
        var gradeDrawingOrderList = SetGradeOrderToBeDrawn(camp, gradeRatioInfo, totalSpawnNum);   // 이번 주에 스폰되는 인원들의 등급을 뽑는 순서를 담아둔 리스트

        // Spawn ID 뽑으면 먼저 등장하는 애들 2회 이상 등장하지 않도록 풀에서 지우기                
        List<string> strPoolR = camp == CampType.MOUNTAIN ? new List<string>(_strPoolR_Mou) : new List<string>(_strPoolR_Sea);
        // These are copies, so the draws below do not change the class pools. They only keep a
        // rare or unique from being picked twice in this camp's week.
        List<string> strPoolU = camp == CampType.MOUNTAIN ? new List<string>(_strPoolU_Mou) : new List<string>(_strPoolU_Sea);
        List<string> strPoolN = camp == CampType.MOUNTAIN ? new List<string>(_strPoolN_Mou) : new List<string>(_strPoolN_Sea);

        // One row per turn; every row gets a list, possibly empty, at the end of each pass.
        List<CharacterSpawnData>[] resultList = new List<CharacterSpawnData>[numOfUnitsPerTurn.Length];
        for (int i = 0; i < numOfUnitsPerTurn.Length; ++i)
        {
            List<CharacterSpawnData> spawnDataList = new List<CharacterSpawnData>();
            // A turn with spec-event data spawns only the listed targets and ignores
            // numOfUnitsPerTurn for that turn.
            if (specSpawnInfos?.Count > 0 && specSpawnInfos.TryGetValue(i + 1, out (string[], string, string) val))
            {
                // val.Item1 : UName
                // val.Item2 : attrScore
                // val.Item3 : MSE
                string[] uNamesToSpawn = val.Item1;
                // Each target string is resolved in place: the array element is overwritten with
                // the chosen uName, or with null when nothing fits.
                for (int j = 0; j < uNamesToSpawn.Length; ++j)
                {
                    if (uNamesToSpawn[j] != null)
                    {
                        // The no-spawn tag stops the rest of this turn's targets; targets listed
                        // before it are still spawned.
                        if (uNamesToSpawn[j] == DIConstants.NoSpawnTag)
                        {
                            break;
                        }

                        // A single part containing "(u)" names an adventurer directly, and
                        // Remove(0, 3) drops exactly three leading characters. The prefix must
                        // therefore sit at the start of the string.
                        string[] lowData = uNamesToSpawn[j].Split(DIConstants.SeparatorForSpawnID);
                        if (lowData.Length == 1 && lowData[0].Contains("(u)"))
                        {
                            // 스폰 대상 모험가의 uName 만 명시된 경우
                            uNamesToSpawn[j] = lowData[0].Remove(0, 3);
                            // A name with no table row becomes null and is skipped by the check
                            // further down.
                            if (TableDataManager.Instance.FindCharacterData(uNamesToSpawn[j]) == null) uNamesToSpawn[j] = null;
                        }
                        else if (lowData.Length == 1 && lowData[0].Contains("(code)"))
                        {
                            // Code 로 관리됨
                            uNamesToSpawn[j] = GetAdvUNameByHardcodeForSpecEvent(lowData[0].Remove(0, 6));
                            // Remove(0, 6) drops the six characters of the "(code)" prefix, and
                            // the remaining key is resolved by GetAdvUNameByHardcodeForSpecEvent.
                            if (TableDataManager.Instance.FindCharacterData(uNamesToSpawn[j]) == null) uNamesToSpawn[j] = null;
                        }
                        else
                        {
                            // 스폰 풀에서 랜덤으로 뽑음 (Normal / Rare / Unique / Random)
                            List<CharacterData> spawnPool = MakeSpawnPoolForAllGrade(camp);

                            // 조건식에 부합하는 애들만 남김
                            // GradeOver(g+)
                            // GradeUnder(g-)
                            // GradeSame(g=)
                            // SpeedOver(s+)
                            // SpeedUnder(s-)
                            // SpeedSame(s=)
                            for (int k = 0; k < lowData.Length; ++k)
                            {
                                // Each rule part is a letter ('g' grade, 's' speed), a comparison
                                // character and an integer, applied in sequence so every part
                                // narrows the previous result. Parts starting with any other
                                // letter are ignored, and a remainder that is not a number makes
                                // int.Parse throw.
                                if (lowData[k][0] == 'g')
                                {
                                    // Remove(0, 2) strips the letter and the comparison character,
                                    // and the integer is cast straight to CharacterGrade.
                                    CharacterGrade targetGrade = (CharacterGrade)int.Parse(lowData[k].Remove(0, 2));
                                    switch (lowData[k][1])
                                    {
                                        case '+':
                                            {
                                                // N R U L 순서라, 목표 등급이 L 이어도 최대 U 등급까지만 조사함
                                                spawnPool = spawnPool.FindAll(x => x.grade >= targetGrade && x.grade <= CharacterGrade.UNIQUE);
                                            }
                                            break;
                                        case '-':
                                            {
                                                // '-' keeps every grade from NORMAL up to and
                                                // including the target.
                                                spawnPool = spawnPool.FindAll(x => x.grade >= CharacterGrade.NORMAL && x.grade <= targetGrade);
                                            }
                                            break;
                                        case '=':
                                            {
                                                spawnPool = spawnPool.FindAll(x => x.grade == targetGrade);
                                            }
                                            break;
                                        // Any other comparison character keeps NORMAL through
                                        // UNIQUE only.
                                        default:
                                            {
                                                // 혹시 모르니 예외처리
                                                spawnPool = spawnPool.FindAll(x => x.grade >= CharacterGrade.NORMAL && x.grade <= CharacterGrade.UNIQUE);
                                            }
                                            break;
                                    }
                                }
                                else if (lowData[k][0] == 's')
                                {
                                    // Speed rules work on the same pattern. For example, "s+3"
                                    // keeps speeds 3 and 4, "s-3" keeps 2 and 3, and "s=2" keeps
                                    // only 2.
                                    int targetSpeed = int.Parse(lowData[k].Remove(0, 2));
                                    switch (lowData[k][1])
                                    {
                                        case '+':
                                            {
                                                spawnPool = spawnPool.FindAll(x => x.speed >= targetSpeed && x.speed <= 4);
                                            }
                                            break;
                                        case '-':
                                            {
                                                spawnPool = spawnPool.FindAll(x => x.speed >= 2 && x.speed <= targetSpeed);
                                            }
                                            break;
                                        case '=':
                                            {
                                                spawnPool = spawnPool.FindAll(x => x.speed == targetSpeed);
                                            }
                                            break;
                                        default:
                                            {
                                                // 혹시 모르니 예외처리
                                                spawnPool = spawnPool.FindAll(x => x.speed >= 2 && x.speed <= 4);
                                            }
                                            break;
                                    }
                                }
                            }

                            // 이미 뽑힌 희귀/고유 모험가는 풀에서 제외
                            spawnPool.RemoveAll(x => x.grade == CharacterGrade.RARE && !strPoolR.Contains(x.uName));
                            // Checked against the week's pool copies, so rares and uniques already
                            // used this week are excluded. So are those that were not in the class
                            // pools when the copies were made.
                            spawnPool.RemoveAll(x => x.grade == CharacterGrade.UNIQUE && !strPoolU.Contains(x.uName));

                            // An empty result leaves this slot empty instead of spawning something
                            // outside the rules.
                            if (spawnPool == null || spawnPool.Count == 0)
                            {
                                uNamesToSpawn[j] = null;
                            }
                            else
                            {
                                // Range(0, Count) can return any valid index, because the upper
                                // bound is excluded.
                                int draw = UnityEngine.Random.Range(0, spawnPool.Count);
                                uNamesToSpawn[j] = spawnPool[draw].uName;
                            }
                        }

                        if (uNamesToSpawn[j] != null)
                        {
                            // Resolved names get fresh spawn data whose ID carries the absolute
                            // turn number.
                            var insertSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(uNamesToSpawn[j]), _isFreeMode);
                            AddCharSpawnDataListAndGetSpawnID(insertSpawnData, i + startTurnCount);

                            // Without a range string, the score is drawn from 0 through 98.
                            // int.TryParse sets 0 on a failed parse, so an unreadable part becomes
                            // 0.
                            int min = 0, max = 99;
                            if (!string.IsNullOrEmpty(val.Item2))
                            {
                                var scoreRange = val.Item2.Split(DIConstants.SeparatorChar);
                                // The range needs two separator-split parts. A single value leaves
                                // scoreRange[1] out of range.
                                int.TryParse(scoreRange[0], out min);
                                int.TryParse(scoreRange[1], out max);
                            }

                            // The upper bound is excluded and the clamp follows. For example,
                            // "40,60" gives 40 through 59, while "10,20" gives 10 through 19,
                            // which the clamp raises to 30.
                            int passExp = UnityEngine.Random.Range(min, max);
                            passExp = passExp < 30 ? 30 : passExp > 70 ? 70 : passExp;
                            insertSpawnData.SetAttrScore(passExp);

                            // The MSE string lists MoveSkillEffect uNames joined by SeparatorChar;
                            // names with no table row are skipped.
                            if (!string.IsNullOrEmpty(val.Item3))
                            {
                                var mseUNames = val.Item3.Split(DIConstants.SeparatorChar);
                                for (int k = 0; k < mseUNames.Length; ++k)
                                {
                                    var mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseUNames[k]);
                                    if (mseData != null)
                                    {
                                        insertSpawnData.ReserveMSEDataWhenSpawn(mseData);
                                    }
                                }
                            }

                            spawnDataList.Add(insertSpawnData);

                            // Removing the name from this week's copies stops a later spec target
                            // or pool draw in the same camp from picking it again.
                            if (insertSpawnData.Grade == CharacterGrade.RARE) strPoolR.Remove(uNamesToSpawn[j]);
                            else if (insertSpawnData.Grade == CharacterGrade.UNIQUE) strPoolU.Remove(uNamesToSpawn[j]);

                            // This swaps one entry of the spawned grade for a NORMAL at the end of
                            // the list. A unique placed by a spec event therefore leaves one fewer
                            // unique for the pool draws. If the grade is not in the list, only the
                            // NORMAL is added.
                            gradeDrawingOrderList.Remove(insertSpawnData.Grade);
                            gradeDrawingOrderList.Add(CharacterGrade.NORMAL);
                        }
                    }
                }
            }
            else
            {
                // strPool 에서 랜덤 뽑기로 이루어진 부분
                for (int j = 0; j < numOfUnitsPerTurn[i]; ++j)
                {
                    string uName;
                    int draw;
                    // Grades are consumed strictly from the front, in the shuffled order that
                    // SetGradeOrderToBeDrawn produced.
                    var selectedGrade = gradeDrawingOrderList[0];
                    switch (selectedGrade)
                    {
                        case CharacterGrade.UNIQUE:
                            {
                                // Unique and rare picks are removed from the copies.
                                // SetGradeOrderToBeDrawn sized those grade counts from the class
                                // pools that the copies started from.
                                draw = UnityEngine.Random.Range(0, strPoolU.Count);
                                uName = strPoolU[draw];
                                strPoolU.RemoveAt(draw);
                            }
                            break;
                        case CharacterGrade.RARE:
                            {
                                draw = UnityEngine.Random.Range(0, strPoolR.Count);
                                uName = strPoolR[draw];
                                strPoolR.RemoveAt(draw);
                            }
                            break;
                        default:
                            {
                                // Normal picks are not removed, so the same normal adventurer can
                                // appear on several turns.
                                draw = UnityEngine.Random.Range(0, strPoolN.Count);
                                uName = strPoolN[draw];
                            }
                            break;
                    }
                    // Removing the front entry moves on to the next grade for the next slot.
                    gradeDrawingOrderList.RemoveAt(0);

                    var unitData = TableDataManager.Instance.FindCharacterData(uName);
                    var insertSpawnData = new CharacterSpawnData(unitData, _isFreeMode);
                    AddCharSpawnDataListAndGetSpawnID(insertSpawnData, i + startTurnCount);
                    spawnDataList.Add(insertSpawnData);

                    // Pool-drawn entries start as not guaranteed to visit and are listed as
                    // candidates. Spec-event entries instead got a numeric score from
                    // SetAttrScore.
                    insertSpawnData.SetAttrScore_VisitOrNot(false);
                    nonSpawnList.Add(insertSpawnData);  // 명성 보너스로 방문이 보장될 수 있는 명단
                }
            }

            resultList[i] = spawnDataList;
        }

        // Runs after every turn has been drawn, so the candidates span the whole week for this
        // camp.
        ApplyMustEnterOnNormalDrawAdvsByFameBonus(nonSpawnList, totalSpawnNum);

        #region logSpawnCharacters
        // Both logging switches are local constants that are off. A nonzero showLog prints
        // per-turn IDs, and a true showNDetailedInfo prints the grade summary.
        int showLog = 0;    // 0-noLog / 그 외-로그 출력
        bool showNDetailedInfo = false; // 이번 주 스폰 요약 통계를 보여줌
        if (showLog != 0)
        {
            for (int turn = 0; turn < numOfUnitsPerTurn.Length; ++turn)
            {
                string strID = string.Format("[SpawnTable(spaID)] {0} / {1}T / ", camp, turn + 1);
                string strUN = string.Format("[SpawnTable(uName)] {0} / {1}T / ", camp, turn + 1);

                List<string> spawnIDs = resultList[turn].Select(x => x.SpawnID).ToList();
                if (spawnIDs != null)
                {
                    for (int i = 0; i < spawnIDs.Count; ++i)
                    {
                        strID += string.Format("{0} ({1}) | ", spawnIDs[i], AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[i])?.AttrScore);
                    }
                }
                else
                {
                    strID += "(noSpawn)";
                }

                List<string> spawnUNames = resultList[turn].Select(x => x.UName).ToList();
                if (spawnUNames != null)
                {
                    for (int i = 0; i < spawnUNames.Count; ++i)
                    {
                        strUN += string.Format("{0} ({1}) | ", spawnUNames[i], AllCharSpawnData.Find(x => x.UName == spawnUNames[i])?.AttrScore);
                    }
                }
                else
                {
                    strUN += "(noSpawn)";
                }

                Debug.Log(strID);
            }
        }

        if (showNDetailedInfo)
        {
            int nor = 0, rar = 0, uni = 0, leg = 0;
            int spawned = 0;
            int pass = 0;
            string must = "(필참) ";
            for (int i = 0; i < numOfUnitsPerTurn.Length; ++i)
            {
                if (resultList[i]?.Count != 0)
                {
                    for (int j = 0; j < resultList[i].Count; ++j)
                    {
                        switch (resultList[i][j].Grade)
                        {
                            case CharacterGrade.NORMAL: nor++; break;
                            case CharacterGrade.RARE: rar++; break;
                            case CharacterGrade.UNIQUE: uni++; break;
                            case CharacterGrade.STORY: leg++; break;
                        }

                        spawned++;

                        // The summary counts any entry with AttrScore 70 or more as a pass and
                        // lists it with its running spawn number.
                        if (resultList[i][j].AttrScore >= 70)
                        {
                            pass++;
                            must += string.Format("{0}({1:D2})|", resultList[i][j].UName, spawned);
                        }
                    }
                }
            }
            // Only the first three characters of the camp name, in upper case, label the summary
            // line.
            Debug.Log (string.Format("[SpawnTable] {0} / Total {1:D2} / N{2:D2}, R{3:D2}, U{4:D2}, L{5:D2} / ({6:D2}){7}",
                                    camp.ToString().Substring(0, 3).ToUpper(), spawned, nor, rar, uni, leg, pass, must));
        }
        #endregion

        return resultList;
    }
    /// <summary>
    /// 명성(노하우) 보너스에 따라 일반 드로우로 뽑힌 모험가 중 일부가 반드시 방문하도록 설정함
    /// 1. 보너스 비율 만큼(난이도 보정 포함) 방문을 보장할 인원 수를 정함
    /// 2. 보너스 등급 제한보다 높은 등급은 대상에서 제외하고, 제한 등급이 희귀/고유라면 해당 등급 1명의 방문을 먼저 보장함
    /// 3. 남은 인원 수 만큼 무작위로 방문을 보장함
    /// </summary>
    /// <param name="objAdvs">일반 드로우로 뽑힌 모험가 리스트</param>
    /// <param name="totalSpawnNum">이번 주 스폰값(보정값 적용후)</param>
    private void ApplyMustEnterOnNormalDrawAdvsByFameBonus(List<CharacterSpawnData> objAdvs, int totalSpawnNum)
    {
        // Any list with entries may be passed in. Each entry is expected to come from one camp,
        // since only the first entry's camp is used for the bonus lookup.
        if (objAdvs?.Count == 0) return;

        CampType objCamp = objAdvs[0].Camp;

        int counts = 0;

        //보너스 수치를 확인해서 연산값을 리턴함
        (sbyte, sbyte) bonusDataAll = KnowhowBonusManager.Instance.GetBaseDataForSpawnVisitor(objCamp);

        // The first value is a percentage of the week's spawn total. The second is cast to
        // CharacterGrade and used as the highest grade that can receive a guarantee.
        sbyte bonusRatio = bonusDataAll.Item1;
        sbyte bonusLimiter = bonusDataAll.Item2;

        // Without a bonus ratio, no difficulty extra is added either.
        if (bonusRatio == 0) return;

        //totalSpawnNum : 등장 총 수, bonusRatio : 보정 비율(%)
        counts = (int)(totalSpawnNum * bonusRatio * 0.01f);

        // Example of the guaranteed count: a total of 13 with a 20 percent ratio gives 13 * 20 *
        // 0.01 = 2.6, and the int cast truncates that to 2.
        CharacterGrade retLimit = (CharacterGrade)bonusLimiter;
        DifficultyType difficulty = _isFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
        
        // NORMAL adds 0 to 2 and HARD adds 1 to 3; other difficulties add nothing. For example, a
        // base of 2 on HARD becomes 3 to 5.
        if (difficulty == DifficultyType.NORMAL) counts += UnityEngine.Random.Range(0, 3);
        else if (difficulty == DifficultyType.HARD) counts += UnityEngine.Random.Range(1, 4);

        if (counts == 0) return;

        string debugLog = string.Format("*** [SpawnTable] {0}({1}/{2}/{3}) - ", objCamp, counts, totalSpawnNum, retLimit);
        bool showLog = false;

        // The grade comparison follows enum order. This changes only the candidate list passed in,
        // which the caller does not read again.
        objAdvs.RemoveAll(x => x.Grade > retLimit);

        // With a UNIQUE limit, one unique is guaranteed first, or one rare if no unique was drawn.
        // The picked entry leaves the candidate list so the random step below cannot pick it
        // again.
        if (retLimit == CharacterGrade.UNIQUE)
        {
            var candidates = objAdvs.FindAll(x => x.Grade == CharacterGrade.UNIQUE);

            if(candidates.Count == 0) 
            {
                candidates = objAdvs.FindAll(x => x.Grade == CharacterGrade.RARE);
            }

            if(candidates.Count > 0)
            {
                //고유 등급 제한일 때는 고유(없으면 희귀) 1명의 방문을 보장함
                int rnd = UnityEngine.Random.Range(0, candidates.Count);
                candidates[rnd].SetAttrScore_VisitOrNot(true);
                objAdvs.Remove(candidates[rnd]);
                counts--;

                if(showLog)
                {
                    CharacterSpawnData picked = candidates[rnd];
                    debugLog += string.Format("{0}({1:D2}) / ", picked.SpawnID, picked.AttrScore);
                }                
            }
        }
        else if (retLimit == CharacterGrade.RARE)
        {
            // With a RARE limit, one rare is guaranteed first when any rare was drawn.
            var candidates = objAdvs.FindAll(x => x.Grade == retLimit);

            if(candidates.Count > 0)
            {
                //희귀 등급 제한일 때는 희귀 1명의 방문을 보장함
                int rnd = UnityEngine.Random.Range(0, candidates.Count);
                candidates[rnd].SetAttrScore_VisitOrNot(true);
                objAdvs.Remove(candidates[rnd]);
                counts--;

                if(showLog)
                {
                    CharacterSpawnData picked = candidates[rnd];
                    debugLog += string.Format("{0}({1:D2}) / ", picked.SpawnID, picked.AttrScore);
                }                
            }
        }

        //더이상 방문을 보장할 모험가가 없을때
        if (objAdvs?.Count == 0) return;

        // The pre-guarantee above may already have used the whole count.
        if(counts <= 0)
        { //추가 보정값이 0 이하인 경우에는 방문 보장을 하지 않음
            return;
        }

        //리스트 순서를 섞어서 counts 만큼 방문 보장
        int[] limitRnd = CommonMethods.MakeRandomNumberList(objAdvs.Count, 0);

        // limitRnd supplies the candidate indices, and its first counts entries are marked.
        for (int i = 0; i < counts; i++)
        {
            // When counts exceeds the entries in limitRnd, the loop logs and stops, so fewer
            // visits are guaranteed than counted.
            if(i >= limitRnd.Length)
            {
                Debug.Log("*** [Spawn] Not Enough Adventurers");
                return;
            }
            
            objAdvs[limitRnd[i]].SetAttrScore_VisitOrNot(true);

            if(showLog)
            {
                CharacterSpawnData picked = objAdvs[limitRnd[i]];
                debugLog += string.Format("{0}({1:D2}) / ", picked.SpawnID, picked.AttrScore);
            }
        }

        if(showLog)
        {
            Debug.Log(debugLog);
        }
    }

    /// <summary>
    /// Picks at most one suite guest per group of four turns. There are five groups: rows 0–3, 4–7,
    /// 8–11, 12–15 and 16–19, so both arrays need at least 20 rows. Story weeks up to 34 skip this.
    /// Free mode passes weekNum as -1, which runs the step without the per-week exceptions.
    /// </summary>
    private void AddWantSuiteOnBasicTable()
    {
        int weekNum = _isFreeMode ? -1 : StageManager.Instance.CurWeekInitData.stageNumber;
        if (weekNum != -1 && weekNum <= 34) return;

        int targetTurnAddValue;
        List<string> spawnIDsCanWantSuite = new List<string>();

        // INN means neither camp is excluded. Only week 47 changes this value, and it is not reset
        // between groups.
        CampType stayCamp = CampType.INN;

        // 일차마다 호화객실 희망자 한 명을 지정함
        for (int targetTurn = 0; targetTurn < 5; ++targetTurn)
        {
            // Each group starts at row targetTurn * 4; for example, group 2 covers rows 8 through
            // 11.
            targetTurnAddValue = targetTurn * 4;
            spawnIDsCanWantSuite.Clear();

            // 특정 주차의 일부 일차는 제외, 47주차는 일차마다 대상 지역을 바꿈
            if (weekNum != -1)
            {
                // The continue statements inside the switch skip the whole group. For example,
                // week 35 has no suite guest in rows 4–7.
                switch (weekNum)
                {
                    case 35: if (targetTurn == 1) continue; break;
                    case 36: if (targetTurn == 0) continue; break;
                    case 42: if (targetTurn == 0) continue; break;
                    // Week 47 alternates camps: groups 0 and 2 take seaside, and groups 1 and 3
                    // take mountain. Group 4 has no case and keeps MOUNTAIN from group 3.
                    case 47:
                        {
                            switch (targetTurn)
                            {
                                case 0:
                                case 2: stayCamp = CampType.SEASIDE; break;
                                case 1:
                                case 3: stayCamp = CampType.MOUNTAIN; break;
                            }
                        }
                        break;
                }
            }

            for (int day = 0; day < 4; ++day)
            {
                // A camp adds candidates only when its inn has a suite and the group is not
                // restricted to the other camp.
                if (InnTileManager.Instance.HasSuite(CampType.SEASIDE) && stayCamp != CampType.MOUNTAIN)
                {
                    foreach (var spawnData in _spawnTimeTable_Seaside[targetTurnAddValue + day].FindAll(x => x.IsPossibleToWantSuite)) 
                    {
                        spawnIDsCanWantSuite.Add(spawnData.SpawnID);
                    }
                }

                if (InnTileManager.Instance.HasSuite(CampType.MOUNTAIN) && stayCamp != CampType.SEASIDE)
                {                    
                    foreach (var spawnData in _spawnTimeTable_Forest[targetTurnAddValue + day].FindAll(x => x.IsPossibleToWantSuite))
                    {
                        spawnIDsCanWantSuite.Add(spawnData.SpawnID);
                    }
                }
            }

            if (spawnIDsCanWantSuite.Count > 0)
            {
                // One candidate is picked uniformly across both camps and all four turns of the
                // group.
                string targetSpawnID = spawnIDsCanWantSuite[UnityEngine.Random.Range(0, spawnIDsCanWantSuite.Count)];
                // The ID is looked up in _allCharSpawnData, which holds every entry made through
                // AddCharSpawnDataListAndGetSpawnID.
                CharacterSpawnData targetSpawnData = _allCharSpawnData.Find(x => x.SpawnID == targetSpawnID);
                MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_wantSuite");
                // The chosen entry gets the suite-wish MoveSkillEffect reserved and is marked as
                // guaranteed to visit.
                targetSpawnData.ReserveMSEDataWhenSpawn(mseData);
                targetSpawnData.SetAttrScore_VisitOrNot(true);

                Debug.Log (string.Format ("##### 호화객실 희망자: {0}일차 {1}", targetTurn + 1, targetSpawnData.UName));
            }
        }
    }

    /// <summary>
    /// Story mode only, for stage numbers above 37. For each of the five four-turn groups it takes
    /// IsPureData entries from both camps and picks one at random. That entry gets the
    /// "mse_anise_wannaBuy" effect reserved and is marked to visit.
    /// </summary>
    private void AddWannaBuyAniseForStory()
    {
        if (!_isFreeMode && StageManager.Instance.CurWeekInitData.stageNumber <= 37) return;
        else if (_isFreeMode) return;

        int targetTurnAddValue;
        List<string> spawnIDsCanWantToBuyAnise = new List<string>();

        for (int targetTurn = 0; targetTurn < 5; ++targetTurn)
        {
            targetTurnAddValue = targetTurn * 4;
            spawnIDsCanWantToBuyAnise.Clear();

            for (int day = 0; day < 4; ++day)
            {
                foreach (var spawnData in _spawnTimeTable_Seaside[targetTurnAddValue + day].FindAll(x => x.IsPureData))
                {
                    spawnIDsCanWantToBuyAnise.Add(spawnData.SpawnID);
                }
                foreach (var spawnData in _spawnTimeTable_Forest[targetTurnAddValue + day].FindAll(x => x.IsPureData))
                {
                    spawnIDsCanWantToBuyAnise.Add(spawnData.SpawnID);
                }
            }

            if (spawnIDsCanWantToBuyAnise.Count > 0)
            {
                string targetSpawnID = spawnIDsCanWantToBuyAnise[UnityEngine.Random.Range(0, spawnIDsCanWantToBuyAnise.Count)];
                CharacterSpawnData targetSpawnData = _allCharSpawnData.Find(x => x.SpawnID == targetSpawnID);
                MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData("mse_anise_wannaBuy");
                targetSpawnData.ReserveMSEDataWhenSpawn(mseData);
                targetSpawnData.SetAttrScore_VisitOrNot(true);
                Debug.Log(string.Format("##### [for AE] 단순구매 희망자: {0}일차 {1}", targetTurn + 1, targetSpawnData.UName));
            }
        }
    }
    /// <summary>
    /// Applies story-only changes by stage number: the buy wish from stage 38, all-visit marking on
    /// stage 44 only, trimming to visitors from 45, and extra promoted guests from 46. The guests
    /// are added after the trimming, so they are not removed by it.
    /// </summary>
    private void RearrangeTimeTableForStory()
    {
        if (_isFreeMode) return;

        int curStageNum = StageManager.Instance.CurWeekInitData.stageNumber;
        if (curStageNum >= 38)
        {
            AddWannaBuyAniseForStory();
        }

        if(curStageNum == 44)
        {
            AdjustClearDungeonForStory();
        }

        if (curStageNum >= 45)
        {
            RemainOnlyGuestForStory();
        }

        if(curStageNum >= 46)
        {
            AddGuestByAnisePromoteForStory();
        }        
    }

    /// <summary>
    /// Every entry from row 12 up to WholeTurnLength - 1 in both camps is marked as guaranteed to
    /// visit.
    /// </summary>
    private void AdjustClearDungeonForStory()
    {
        for (int i = 12; i < StageManager.Instance.WholeTurnLength; ++i)
        {
            if (_spawnTimeTable_Seaside[i]?.Count > 0)
            {
                foreach (var temp in _spawnTimeTable_Seaside[i])
                {
                    temp.SetAttrScore_VisitOrNot(true);
                }
            }

            if (_spawnTimeTable_Forest[i]?.Count > 0)
            {
                foreach (var temp in _spawnTimeTable_Forest[i])
                {
                    temp.SetAttrScore_VisitOrNot(true);
                }
            }
        }
    }

    /// <summary>
    /// Removes every entry whose WantToVisit is false from both camps up to WholeTurnLength. The
    /// removed entries stay in _allCharSpawnData, so ID lookups there still find them. The grade
    /// totals that remain are then logged.
    /// </summary>
    private void RemainOnlyGuestForStory()
    {
        for (int i = 0; i < StageManager.Instance.WholeTurnLength; ++i)
        {
            if (_spawnTimeTable_Seaside[i]?.Count > 0)
            {
                _spawnTimeTable_Seaside[i].RemoveAll(x => x.WantToVisit == false);
            }

            if (_spawnTimeTable_Forest[i]?.Count > 0)
            {
                _spawnTimeTable_Forest[i].RemoveAll(x => x.WantToVisit == false);
            }
        }

        // Row 0 collects seaside counts and row 1 mountain counts, with one column per grade value
        // 0 to 2.
        int[,] forLogs = new int[2, 3];
        int mouTotal = 0, seaTotal = 0;
        for (int i = 0; i < forLogs.GetLength(1); ++i)
        {
            // The grade is summed by its int value 0–2, and the log reads these as N, R, U.
            forLogs[0, i] = _spawnTimeTable_Seaside.Sum(x => x?.Count(y => (int)y.Grade == i) ?? 0);
            forLogs[1, i] = _spawnTimeTable_Forest.Sum(x => x?.Count(y => (int)y.Grade == i) ?? 0);
            seaTotal += forLogs[0, i];
            mouTotal += forLogs[1, i];
        }
        Debug.Log(string.Format("### [SpawnTable] SEA({0:D2}) - N{1:D2}R{2:D2}U{3:D2} / MOU({4:D2}) - N{5:D2}R{6:D2}U{7:D2}", seaTotal, forLogs[0, 0], forLogs[0, 1], forLogs[0, 2], mouTotal, forLogs[1, 0], forLogs[1, 1], forLogs[1, 2]));
    }

    /// <summary>
    /// Reads the flock days for each camp from the current week data and adds flock fills for the
    /// mountain and the seaside.
    /// </summary>
    private void AddFlockAdvsOnBasicTable()
    {
        WeekInitData targetInitData = _isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        AddFlockAdvsOnBasicTable(CampType.MOUNTAIN, targetInitData.flockDayMou);
        AddFlockAdvsOnBasicTable(CampType.SEASIDE, targetInitData.flockDaySea);
    }
    /// <summary>
    /// Fills the turns of up to two flock days to four entries per turn, topping up to at least one
    /// unique and four rares per day where slots allow.
    /// </summary>
    private void AddFlockAdvsOnBasicTable(CampType targetCamp, int flockDayInfo)
    {
        if (targetCamp != CampType.MOUNTAIN && targetCamp != CampType.SEASIDE)
        {
            return;
        }

        // Zero means the week has no flock for this camp.
        if (flockDayInfo == 0) return;

        // The tens digit and the units digit each name a flock day. For example, 25 gives days 2
        // and 5, while 3 gives (byte)0.3f = 0 for the tens digit and 3 for the units digit, so
        // only day 3.
        List<CharacterSpawnData>[] spawnTimeTable = targetCamp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;

        // 십의 자리, 일의 자리가 각각 무리가 등장하는 일차
        byte[] flockSpawnPerWeek = { (byte)(flockDayInfo * 0.1f), (byte)(flockDayInfo % 10) };

        int wantUniqueEA = 1;       //원하는 최소 유니크 수
        int wantRareEA = 4;         //원하는 최소 레어 수
        // The 16 slots are the four turns of a day times limitPerTurn.
        int remainSpawnSlots = 16;  //스폰 가능한 남은 슬롯 수
        int limitPerTurn = 4;       //턴별 스폰 가능 인원 수

        int index, lastRow;
        int uniqueCount = 0;
        int rareCount = 0;
        int totalEA = 0;
        int wantTotalEA = 0;        //추가로 넣을 유니크 수
        int limitRareAddEA = 0;     //추가로 넣을 레어 수
        int randomAreaEA = 0;       //일반 드로우가 되는 슬롯의 수

        for (int i = 0; i < flockSpawnPerWeek.Length; ++i)
        {
            // A zero digit means no flock day in that position.
            if (flockSpawnPerWeek[i] == 0) continue;

            // Day d covers rows (d - 1) * 4 to (d - 1) * 4 + 3; for example, day 2 covers rows 4
            // to 7.
            index = (flockSpawnPerWeek[i] - 1) * 4;
            lastRow = index + 4;

            string debuggerTestLog = string.Format("[TestFlock] BEFORE - (Day{0})", flockSpawnPerWeek[i]);
            for (int row = index; row < lastRow; row++)
            {
                List<CharacterSpawnData> table = spawnTimeTable[row];
                uniqueCount += table != null ? table.Count(x => x.Grade == CharacterGrade.UNIQUE) : 0;
                rareCount += table != null ? table.Count(x => x.Grade == CharacterGrade.RARE) : 0;
                totalEA += table?.Count ?? 0;

                if ((table?.Count ?? 0) > 0)
                {
                    debuggerTestLog += string.Format("| [{0:D2}T] ", row + 1);
                    foreach (var temp in table)
                    {
                        debuggerTestLog += temp.UName + " ";
                    }
                }
            }
            Debug.Log(debuggerTestLog);

            // Example for one day: 10 entries, no unique and 2 rares leave 6 slots. One goes to
            // the missing unique, leaving 5. The rare shortfall of 2 fits, leaving 3, so 3 slots
            // are drawn as normal. The grade list is then U, R, R, N, N, N.
            if (totalEA < remainSpawnSlots)
            {
                remainSpawnSlots -= totalEA;
                wantTotalEA = uniqueCount >= wantUniqueEA ? 0 : wantUniqueEA - uniqueCount;
                remainSpawnSlots -= wantTotalEA;

                if (remainSpawnSlots >= 1)
                {
                    limitRareAddEA = rareCount >= wantRareEA ? 0 : wantRareEA - rareCount;
                    // The rare top-up never takes more slots than are left after the unique.
                    limitRareAddEA = limitRareAddEA > remainSpawnSlots ? remainSpawnSlots : limitRareAddEA;
                    remainSpawnSlots -= limitRareAddEA;
                }

                randomAreaEA = remainSpawnSlots;

                Debug.Log(string.Format("[TestFlock] Need Adv Infos {0:D2}/U{1:D2}/R{2:D2}/N{3:D2}", totalEA, wantTotalEA, limitRareAddEA, randomAreaEA));

                // One grade per empty slot. When no row holds more than four entries, the length
                // equals the total number of free slots in the four rows.
                CharacterGrade[] advGrades = new CharacterGrade[wantTotalEA + limitRareAddEA + randomAreaEA];
                int[] drawOrder = CommonMethods.MakeRandomNumberList(advGrades.Length, 0);

                for (int j = 0; j < advGrades.Length; ++j)
                {
                    if (j < wantTotalEA) advGrades[j] = CharacterGrade.UNIQUE;
                    else if (j < wantTotalEA + limitRareAddEA) advGrades[j] = CharacterGrade.RARE;
                    else advGrades[j] = CharacterGrade.NORMAL;
                }

                //drawIndex는 셔플링된 배열의 순서값
                int drawIndex = 0;
                for (int l = index; l < lastRow; l++)
                {
                    List<CharacterSpawnData> table = spawnTimeTable[l];
                    // A row that already holds four entries gets nothing.
                    int emptySlots = limitPerTurn - (table?.Count ?? 0);

                    //넣을 수 있는 빈 자리 수만큼 드로우
                    if (emptySlots != 0)
                    {
                        for (int m = 0; m < emptySlots; m++)
                        {
                            // drawOrder maps each slot to a position in advGrades.
                            // DrawUNameInSpawnPool removes rare and unique names from the class
                            // pools and falls back to a lower grade when a pool is empty.
                            string name = DrawUNameInSpawnPool(advGrades[drawOrder[drawIndex]], targetCamp);

                            var unitData = TableDataManager.Instance.FindCharacterData(name);
                            // A drawn name with no table row is logged and the slot stays empty,
                            // but drawIndex still moves on.
                            if (unitData == null)
                            {
                                Debug.Log("ERROR - No Valid UnitData");
                            }
                            else
                            {
                                var insertSpawnData = new CharacterSpawnData(unitData, _isFreeMode);
                                // The ID takes the 1-based turn of the row being filled.
                                AddCharSpawnDataListAndGetSpawnID(insertSpawnData, l + 1);
                                table.Add(insertSpawnData);
                            }

                            drawIndex++;
                        }
                        spawnTimeTable[l] = table;
                    }
                }

                debuggerTestLog = string.Format("[TestFlock] AFTER - (Day{0})", flockSpawnPerWeek[i]);
                for (int row = index; row < lastRow; row++)
                {
                    List<CharacterSpawnData> table = spawnTimeTable[row];
                    if ((table?.Count ?? 0) > 0)
                    {
                        debuggerTestLog += string.Format("| [{0:D2}T] ", row + 1);
                        foreach (var temp in table)
                        {
                            debuggerTestLog += temp.UName + " ";
                        }
                    }
                }
                Debug.Log(debuggerTestLog);
            }
        }
    }
    /// <summary>
    /// Returns a shuffled list with one grade per spawn. The unique and rare counts come from the
    /// ratio, or from random draws for ALLRANDOM, and are limited by how many names the class pools
    /// hold.
    /// </summary>
    private List<CharacterGrade> SetGradeOrderToBeDrawn(CampType camp, SpawnUnitRatio ratioType, int totalSpawnNum)
    {
        int[] globalRatio = new int[3];
        bool randomly = false;

        // These are counts from the class pools, not from the weekly copies that
        // MakeCharSpawnDataList draws from.
        int spawnableRareAdvNum = camp == CampType.MOUNTAIN ? _strPoolR_Mou.Count : _strPoolR_Sea.Count;
        int spawnableUniqueAdvNum = camp == CampType.MOUNTAIN ? _strPoolU_Mou.Count : _strPoolU_Sea.Count;
        CharacterGrade[] spawnFirstList = new CharacterGrade[totalSpawnNum];

        List<CharacterGrade> orderToBeDrawn = new List<CharacterGrade>();

        switch (ratioType)
        {
            // Example for DEFAULT: the weights sum to 13, so a total of 30 gives 30 / 13 = 2
            // blocks. That means 2 uniques, 8 rares and 20 normals. Totals under 13 give no
            // uniques or rares, because of the integer division.
            case SpawnUnitRatio.DEFAULT: globalRatio = new int[] { 8, 4, 1 }; randomly = false; break;
            case SpawnUnitRatio.WEEK01: globalRatio = new int[] { 1, 0, 0 }; randomly = false; break;
            // WEEK02 sums to 7, so a total of 14 gives 4 rares, no uniques and 10 normals; WEEK01
            // yields only normals.
            case SpawnUnitRatio.WEEK02: globalRatio = new int[] { 5, 2, 0 }; randomly = false; break;
            case SpawnUnitRatio.ALLRANDOM:
            default: globalRatio = new int[] { 1, 1, 1 }; randomly = true; break;
        }

        // 플레이 테스트 개발 상황에서는 희귀 / 고유 중에 최대한 많은 인원이 등장하도록 신경씀
        bool specSpawn = _isFreeMode ? false : camp == CampType.SEASIDE ? RecordDataManager.Instance.NeedSpawnAllUniqueAdv_Dev.Item1 : RecordDataManager.Instance.NeedSpawnAllUniqueAdv_Dev.Item2;

        if (randomly)
        {
            for (int i = 0; i < totalSpawnNum; ++i)
            {
                // The upper bound 3 is excluded, so the draw is 0, 1 or 2 with equal chance. 1
                // asks for a rare and 2 for a unique, each falling back a grade when its count
                // runs out.
                int draw = UnityEngine.Random.Range(0, 1 + 2);
                if (draw == 1)
                {
                    // R
                    if (spawnableRareAdvNum > 0)
                    {
                        spawnFirstList[i] = CharacterGrade.RARE;
                        spawnableRareAdvNum--;
                    }
                    else
                    {
                        spawnFirstList[i] = CharacterGrade.NORMAL;
                    }
                }
                else if (draw == 2)
                {
                    // U
                    if (spawnableUniqueAdvNum > 0)
                    {
                        spawnFirstList[i] = CharacterGrade.UNIQUE;
                        spawnableUniqueAdvNum--;
                    }
                    else if (spawnableRareAdvNum > 0)
                    {
                        spawnFirstList[i] = CharacterGrade.RARE;
                        spawnableRareAdvNum--;
                    }
                    else
                    {
                        spawnFirstList[i] = CharacterGrade.NORMAL;
                    }
                }
                else
                {
                    // N
                    spawnFirstList[i] = CharacterGrade.NORMAL;
                }
            }
        }
        else
        {
            // Integer division drops the remainder, and every leftover slot becomes NORMAL in the
            // last loop.
            int sum = globalRatio.Sum();
            int spawnUniqueNum = (totalSpawnNum / sum) * globalRatio[2];
            int spawnRareNum = (totalSpawnNum / sum) * globalRatio[1];

            if (!specSpawn)
            {
                // 풀에 남은 애들 보다 스폰될 애들이 많으면 에러가 나므로 남아있는 애들만큼 뽑도록 함
                // 고유 등급이 모자라면 모자란 만큼 희귀 등급에서 뽑아냄
                if (spawnUniqueNum > spawnableUniqueAdvNum)
                {
                    // A unique shortfall moves to rares. For example, 2 uniques wanted with 1 left
                    // gives 1 unique and one extra rare before the rare cap.
                    spawnRareNum += (spawnUniqueNum - spawnableUniqueAdvNum);
                    spawnUniqueNum = spawnableUniqueAdvNum;
                }
                spawnRareNum = spawnRareNum > spawnableRareAdvNum ? spawnableRareAdvNum : spawnRareNum;
            }
            else    //스폰 보장의 경우 남아있는 고유 등급을 전부 뽑음
            {
                // With the development flag for this camp, every remaining unique is requested
                // regardless of the ratio.
                spawnUniqueNum = spawnableUniqueAdvNum;
                spawnRareNum = spawnRareNum > spawnableRareAdvNum ? spawnableRareAdvNum : spawnRareNum;

                // Limits rares to the total minus the rare count when that is smaller; for
                // example, a total of 10 with 6 rares becomes 4 rares.
                spawnRareNum = totalSpawnNum - spawnRareNum < spawnRareNum ? totalSpawnNum - spawnRareNum : spawnRareNum;

                Debug.Log(string.Format("### Spawn All Spawnable Unique Adv({0})  : U[{1:D2}] R[{2:D2}] N[{3:D2}] (ALL {4:D2}) ###",
                                        camp, spawnUniqueNum, spawnRareNum, totalSpawnNum - spawnUniqueNum - spawnRareNum, totalSpawnNum));
            }

            // The grades are laid out in blocks of uniques, then rares, then normals, and the
            // index list below reorders them.
            for (int i = 0; i < spawnUniqueNum; ++i)
            {
                spawnFirstList[i] = CharacterGrade.UNIQUE;
            }
            for (int i = spawnUniqueNum; i < spawnUniqueNum + spawnRareNum; ++i)
            {
                spawnFirstList[i] = CharacterGrade.RARE;
            }
            for (int i = spawnUniqueNum + spawnRareNum; i < totalSpawnNum; ++i)
            {
                spawnFirstList[i] = CharacterGrade.NORMAL;
            }
        }

        // Spawn 될 놈들 섞기
        int[] orderList = CommonMethods.MakeRandomNumberList(totalSpawnNum, 0);

        for (int i = 0; i < totalSpawnNum; ++i)
        {
            // orderList gives the position in spawnFirstList for each output slot.
            orderToBeDrawn.Add(spawnFirstList[orderList[i]]);
        }

        return orderToBeDrawn;
    }
    /// <summary>
    /// An inn event that needs a special rule replaces the default per-turn split entirely.
    /// </summary>
    private int[] SetNumOfUnitsPerTurn(SpawnType spawnType, int totalSpawnNum)
    {
        if (!InnEventManager.Instance.IsNeedSpecialRuleForSpawnTimeTable)
        {
            return SetNumOfUnitsPerTurn_Default(spawnType, totalSpawnNum);
        }
        else
        {
            // 특수 규칙이 필요한 이벤트에서는 별도 규칙으로 관리됨
            return InnEventManager.Instance.SetNumOfUnitsPerTurnBySpecialRule(totalSpawnNum);
        }
    }
    /// <summary>
    /// Deals totalSpawnNum out one at a time across the spawnable turns, shuffles those counts, and
    /// places them at the start of a full-week array. Later turns get zero. For example, 10 spawns
    /// over 4 turns give [3, 3, 2, 2] before shuffling.
    /// </summary>
    private int[] SetNumOfUnitsPerTurn_Default(SpawnType spawnType, int totalSpawnNum)
    {
        int turnLengthOnWeek = CommonMethods.TurnLenOnWeek, spawnTurnLength;
        // Both branches of the conditional assign spawnTurnLength; the discarded result only lets
        // the choice be written as one expression. Free mode uses the whole week.
        var _ = _isFreeMode ? spawnTurnLength = turnLengthOnWeek : spawnTurnLength = StageManager.Instance.SpawnTurnLength;

        int[] result = new int[turnLengthOnWeek];           // 결과적으로 대입되는 배열
        int[] spawnTimeTable = new int[spawnTurnLength];    // spawnType 처리용 스폰 타임 테이블

        // A total of zero skips the loop and leaves every turn at zero.
        while (totalSpawnNum > 0)
        {
            for (int i = 0; i < spawnTurnLength; ++i)
            {
                spawnTimeTable[i]++;

                totalSpawnNum--;

                // The break stops partway through a round, so the first turns of the array get the
                // extra units.
                if (totalSpawnNum == 0) break;
            }
        }

        CommonMethods.ShuffleArray(spawnTimeTable);

        for (int i = 0; i < result.Length; ++i)
        {
            // This copy relies on spawnTurnLength being no longer than the week. Turns beyond the
            // spawnable range keep zero spawns.
            if (i < spawnTimeTable.Length)
            {
                result[i] = spawnTimeTable[i];
            }
            else
            {
                result[i] = 0;
            }
        }

        return result;
    }
    private Dictionary<int, (string[], string, string)> GetSpecSpawnInfo(CampType camp)
    {
        var initWeek = _isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        // Returns null when the week has no spec events, when no event data is found, or when no
        // SPAWN event targets this camp.
        if (initWeek.useSpecEvent)
        {
            var evtInfos = TableDataManager.Instance.FindStageSpecEventDatas(initWeek.uName);
            if (evtInfos == null) return null;

            var specSpawnEvts = evtInfos.FindAll(x => x.eventType == StageEventType.SPAWN && x.campType == camp);
            if (specSpawnEvts == null || specSpawnEvts.Count == 0) return null;

            Dictionary<int, (string[], string, string)> lastRes = new Dictionary<int, (string[], string, string)>();

            for (int i = 0; i < specSpawnEvts.Count; ++i)
            {               
                // Only the first event for each turn is kept; later events for the same turn are
                // logged and skipped.
                if(lastRes.Keys.Contains(specSpawnEvts[i].TargetTurn))
                {
                    Debug.Log("Already Inculde SpawnData...");
                    continue;
                }

                //key: 턴, value: (스폰 대상, 속성 점수 범위, MSE)
                lastRes.Add(specSpawnEvts[i].TargetTurn, (specSpawnEvts[i].TargetObjNames, specSpawnEvts[i].value1, specSpawnEvts[i].value2));
            }

            return lastRes;
        }

        return null;
    }        
    /// <summary>
    /// Reserves the named MoveSkillEffect on each listed spawn data. It stops at the first ID that
    /// is not found, so entries before it keep their reservation.
    /// </summary>
    public void SetCharacterBeMustVisit(string[] spawnIDsToSpawn, int targetTurn, string mseUName = "mse_noSkill_wantsToEnter_00")
    {
        if (spawnIDsToSpawn == null)
        {
            Debug.Log("Error - Invaild Data");
            return;
        }

        for (int i = 0; i < spawnIDsToSpawn.Length; ++i)
        {
            CharacterSpawnData insertSpawnData = _allCharSpawnData.Find(x => x.SpawnID == spawnIDsToSpawn[i]);
            if (insertSpawnData == null)
            {
                Debug.Log("Error - Invaild Data");
                return;
            }

            MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseUName);
            insertSpawnData.ReserveMSEDataWhenSpawn(mseData);
        }
    }
    /// <summary>
    /// Decodes each target, then inserts it at targetTurn. Targets can be a grade keyword, which is
    /// drawn from the pools, or an explicit uName, which is removed from the rare or unique pools.
    /// Full turns push the target later. On the first name with no table row it returns null, and
    /// entries already inserted stay in the table.
    /// </summary>
    public string[] AddCharactersToSpawnTimeTableByQuest(int targetTurn, string lowDataUnit, CampType campInfoToSpawn)
    {
        string[] spawnIDList = new string[] { };

        if (lowDataUnit == null)
        {
            Debug.Log("Error - Invalid UnitInfo");
            return null;
        }
        else if (campInfoToSpawn == CampType.NONE || campInfoToSpawn == CampType.INN)
        {
            Debug.Log("Error - Invalid CampInfo");
            return null;
        }

        // Multiple targets are joined with SeparatorForSpawnID.
        var unitUNames = lowDataUnit.Split(DIConstants.SeparatorForSpawnID);

        for (int i = 0; i < unitUNames.Length; ++i)
        {
            string decodedUName = DecodeSpawnTargetStringToUName(unitUNames[i], campInfoToSpawn);
            unitUNames[i] = decodedUName;
        }

        spawnIDList = new string[unitUNames.Length];

        for (int i = 0; i < unitUNames.Length; ++i)
        {
            var baseData = TableDataManager.Instance.FindCharacterData(unitUNames[i]);
            if (baseData == null)
            {
                Debug.Log("Error - Invalid uName");
                return null;
            }

            string tempID = AddCharacterToSpawnTimeTable(targetTurn, baseData, false);
            // A target that found no free turn leaves its slot in the result null.
            if (tempID != "") spawnIDList[i] = tempID;
        }

        return spawnIDList;
    }
    /// <summary>
    /// Does the same decoding and insertion at targetTurn as the quest variant, and returns the new
    /// IDs in target order.
    /// </summary>
    public string[] AddCharactersToSpawnTimeTable(int targetTurn, string lowDataUnit, CampType campInfoToSpawn)
    {
        string[] spawnIDList = new string[] { };

        if (lowDataUnit == null)
        {
            Debug.Log("Error - Invalid UnitInfo");
            return null;
        }
        else if (campInfoToSpawn == CampType.NONE || campInfoToSpawn == CampType.INN)
        {
            Debug.Log("Error - Invalid CampInfo");
            return null;
        }

        var unitUNames = lowDataUnit.Split(DIConstants.SeparatorForSpawnID);

        for (int i = 0; i < unitUNames.Length; ++i)
        {
            string decodedUName = DecodeSpawnTargetStringToUName(unitUNames[i], campInfoToSpawn);
            unitUNames[i] = decodedUName;
        }

        spawnIDList = new string[unitUNames.Length];

        for (int i = 0; i < unitUNames.Length; ++i)
        {
            var baseData = TableDataManager.Instance.FindCharacterData(unitUNames[i]);
            if (baseData == null)
            {
                Debug.Log("Error - Invalid uName");
                return null;
            }

            string tempID = AddCharacterToSpawnTimeTable(targetTurn, baseData, false);
            if (tempID != "") spawnIDList[i] = tempID;
        }

        return spawnIDList;
    }
    /// <summary>
    /// Does the same as AddCharactersToSpawnTimeTable, and also reserves every listed
    /// MoveSkillEffect on each newly inserted entry.
    /// </summary>
    public string[] AddCharactersToSpawnTimeTableWithMSE(int targetTurn, string lowDataUnit, CampType campInfoToSpawn, string lowDataMSE)
    {
        string[] spawnIDList = new string[] { };
        string[] mseList = new string[] { };

        if (lowDataUnit == null)
        {
            Debug.Log("Error - Invalid UnitInfo");
            return null;
        }
        else if (campInfoToSpawn == CampType.NONE || campInfoToSpawn == CampType.INN)
        {
            Debug.Log("Error - Invalid CampInfo");
            return null;
        }

        var unitUNames = lowDataUnit.Split(DIConstants.SeparatorForSpawnID);

        for (int i = 0; i < unitUNames.Length; ++i)
        {
            string decodedUName = DecodeSpawnTargetStringToUName(unitUNames[i], campInfoToSpawn);
            unitUNames[i] = decodedUName;
        }

        // MSE names are joined with SeparatorChar, unlike the unit list, which uses
        // SeparatorForSpawnID.
        mseList = lowDataMSE.Split(DIConstants.SeparatorChar);
        spawnIDList = new string[unitUNames.Length];

        for (int i = 0; i < unitUNames.Length; ++i)
        {
            var baseData = TableDataManager.Instance.FindCharacterData(unitUNames[i]);
            if (baseData == null)
            {
                Debug.Log("Error - Invalid uName");
                return null;
            }

            string tempID = AddCharacterToSpawnTimeTable(targetTurn, baseData, false);
            if (tempID != "") spawnIDList[i] = tempID;

            // insert mse
            if (mseList.Length != 0)
            {
                for (int j = 0; j < mseList.Length; ++j)
                {
                    MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseList[j]);
                    if (mseData != null)
                    {
                        string spawnIDToSearch = tempID;
                        // The entry is looked up again by its new ID, and every MSE found in the
                        // table is reserved on it.
                        _allCharSpawnData.Find(x => x.SpawnID == spawnIDToSearch)?.ReserveMSEDataWhenSpawn(mseData);
                    }
                }
            }
        }

        return spawnIDList;
    }
    /// <summary>
    /// targetTurnCount is 1-based and relative to the current week in free mode. Each turn holds at
    /// most as many entries as row 0 has tiles, which is the number of spawn lanes. A full turn
    /// fails the insert when notDelay is set, and otherwise pushes it to the next turn. Running
    /// past the last turn fails. Returns the new ID, or an empty string on failure.
    /// </summary>
    private string AddCharacterToSpawnTimeTable(int targetTurnCount, CharacterData baseData, bool notDelay)
    {
        CharacterSpawnData insertData;
        string resStr = "";
        int counterToDelay = 0;

        bool isNotSpawned = true;
        int target = 0;
        int existCount = 0;
        int limit = StageTileConfig.Instance.numOfTilesPerRow[0];

        int startTurnCount;
        int lastTurnCount;

        if (_isFreeMode)
        {
            lastTurnCount = FM_StageManager.Instance.TurnLenOnWeek;
            // Free-mode IDs carry absolute turn numbers. If TurnLenOnWeek were 20, week 2 would
            // give startTurnCount 20, and row 6 would get turn 27.
            startTurnCount = (FM_StageManager.Instance.CurWeek - 1) * lastTurnCount;
        }
        else
        {
            lastTurnCount = StageManager.Instance.WholeTurnLength;
            startTurnCount = 0;
        }

        CampType camp = baseData.camp;
        List<CharacterSpawnData>[] spawnTimeTable = camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;

        while (isNotSpawned == true)
        {
            //삽입 대상 턴 판정
            target = targetTurnCount + counterToDelay - 1;

            //대상 턴이 기간 내에 위치해야 한다
            if (target >= 0 && target < lastTurnCount && target < spawnTimeTable.Length)
            {
                // A null row counts as empty here.
                existCount = spawnTimeTable[target]?.Count ?? 0;

                //이미 가득 찬 경우: 지연 불가면 실패, 아니면 다음 턴으로 미룸
                if (existCount >= limit)
                {
                    if (notDelay)
                    {
                        break;
                    }
                    else
                    {
                        // Example: aiming at turn 5 with rows 4 and 5 full tries row 4, then row
                        // 5, and inserts at row 6, which is turn 7.
                        counterToDelay++;
                        continue;
                    }
                }

                // A new spawn data is made only once a slot is known, so failed attempts leave
                // nothing in _allCharSpawnData.
                insertData = new CharacterSpawnData(baseData, _isFreeMode);
                resStr = AddCharSpawnDataListAndGetSpawnID(insertData, startTurnCount + target + 1);

                //삽입 시도
                List<CharacterSpawnData> tempTarget = spawnTimeTable[target];
                tempTarget.Add(insertData);
                spawnTimeTable[target] = tempTarget;

                //삽입 성공 여부 판정
                isNotSpawned = false;
            }
            else
            {
                break;
            }
        }

        return resStr;   // 실패 시 빈 문자열
    }
    /// <summary>
    /// Draws a name from the class pools, not the weekly copies. NORMAL, STORY and
    /// RANDOM_OnlyForSpawn read the normal pool without removing the name. RARE removes what it
    /// draws and falls back to normal when its pool is empty, and UNIQUE falls back to rare. The
    /// result is an empty string when the normal pool is empty or the camp is neither mountain nor
    /// seaside.
    /// </summary>
    private string DrawUNameInSpawnPool(CharacterGrade grade, CampType campType)
    {
        string resStr = "";

        switch (grade)
        {
            case CharacterGrade.NORMAL:
            case CharacterGrade.STORY:
            case CharacterGrade.RANDOM_OnlyForSpawn:
                {
                    resStr = campType == CampType.MOUNTAIN ? _strPoolN_Mou.Count == 0 ? "" : _strPoolN_Mou[UnityEngine.Random.Range(0, _strPoolN_Mou.Count)] :
                                                                campType == CampType.SEASIDE ? _strPoolN_Sea.Count == 0 ? "" : _strPoolN_Sea[UnityEngine.Random.Range(0, _strPoolN_Sea.Count)] : "";
                }
                break;
            case CharacterGrade.RARE:
                {
                    if (campType == CampType.MOUNTAIN)
                    {
                        if (_strPoolR_Mou.Count == 0)
                        {
                            resStr = DrawUNameInSpawnPool(CharacterGrade.NORMAL, campType);
                        }
                        else
                        {
                            resStr = _strPoolR_Mou[UnityEngine.Random.Range(0, _strPoolR_Mou.Count)];
                            // Remove deletes the first matching entry, so a name held twice in a
                            // pool could be drawn again.
                            _strPoolR_Mou.Remove(resStr);
                        }
                    }
                    else if (campType == CampType.SEASIDE)
                    {
                        if (_strPoolR_Sea.Count == 0)
                        {
                            resStr = DrawUNameInSpawnPool(CharacterGrade.NORMAL, campType);
                        }
                        else
                        {
                            resStr = _strPoolR_Sea[UnityEngine.Random.Range(0, _strPoolR_Sea.Count)];
                            _strPoolR_Sea.Remove(resStr);
                        }
                    }
                }
                break;
            case CharacterGrade.UNIQUE:
                {
                    if (campType == CampType.MOUNTAIN)
                    {
                        if (_strPoolU_Mou.Count == 0)
                        {
                            resStr = DrawUNameInSpawnPool(CharacterGrade.RARE, campType);
                        }
                        else
                        {
                            resStr = _strPoolU_Mou[UnityEngine.Random.Range(0, _strPoolU_Mou.Count)];
                            _strPoolU_Mou.Remove(resStr);
                        }
                    }
                    else if (campType == CampType.SEASIDE)
                    {
                        if (_strPoolU_Sea.Count == 0)
                        {
                            resStr = DrawUNameInSpawnPool(CharacterGrade.RARE, campType);
                        }
                        else
                        {
                            resStr = _strPoolU_Sea[UnityEngine.Random.Range(0, _strPoolU_Sea.Count)];
                            _strPoolU_Sea.Remove(resStr);
                        }
                    }
                }
                break;
        }

        return resStr;
    }
    /// <summary>
    /// The entry is appended before its ID is made, so the number passed is its 1-based position.
    /// For example, a list of 5 gives the new entry 6.
    /// </summary>
    private string AddCharSpawnDataListAndGetSpawnID(CharacterSpawnData charSpawnData, int turnCountForID)
    {
        _allCharSpawnData.Add(charSpawnData);
        string spawnID = charSpawnData.SetSpawnID(turnCountForID, _allCharSpawnData.Count);
        return spawnID;
    }
    /// <summary>
    /// Grade keywords are matched case-insensitively and drawn from the pools. "legendary" maps to
    /// STORY, which DrawUNameInSpawnPool serves from the normal pool. Any other string is taken as
    /// a uName, is removed from the camp's rare or unique pool, and is returned unchanged.
    /// </summary>
    private string DecodeSpawnTargetStringToUName(string lowData, CampType campInfoToSpawn)
    {
        if (lowData.ToLower().Equals("normal"))
        {
            return DrawUNameInSpawnPool(CharacterGrade.NORMAL, campInfoToSpawn);
        }
        else if (lowData.ToLower().Equals("rare"))
        {
            return DrawUNameInSpawnPool(CharacterGrade.RARE, campInfoToSpawn);
        }
        else if (lowData.ToLower().Equals("unique"))
        {
            return DrawUNameInSpawnPool(CharacterGrade.UNIQUE, campInfoToSpawn);
        }
        else if (lowData.ToLower().Equals("legendary"))
        {
            return DrawUNameInSpawnPool(CharacterGrade.STORY, campInfoToSpawn);
        }
        else if (lowData.ToLower().Equals("random"))
        {
            return DrawUNameInSpawnPool(CharacterGrade.RANDOM_OnlyForSpawn, campInfoToSpawn);
        }
        else
        {
            // An explicit uName counts as used, which keeps it from being drawn again.
            switch (TableDataManager.Instance.FindCharacterData(lowData).grade)
            {
                case CharacterGrade.RARE:
                    {
                        //여기서 pool에서 제외시켜버림(1회 등장)
                        if (campInfoToSpawn == CampType.MOUNTAIN)
                        {
                            _strPoolR_Mou.Remove(lowData);
                        }
                        else if (campInfoToSpawn == CampType.SEASIDE)
                        {
                            _strPoolR_Sea.Remove(lowData);
                        }
                    }
                    break;
                case CharacterGrade.UNIQUE:
                    {
                        if (campInfoToSpawn == CampType.MOUNTAIN)
                        {
                            _strPoolU_Mou.Remove(lowData);
                        }
                        else if (campInfoToSpawn == CampType.SEASIDE)
                        {
                            _strPoolU_Sea.Remove(lowData);
                        }
                    }
                    break;
            }

            return lowData;
        }
    }

    /// <summary>
    /// Recreates characters from the unit stats saved for dayIndex. Each saved spawn ID is matched
    /// in _allCharSpawnData, and IDs that are not found are logged and skipped. A character is
    /// built on the tile at its saved camp, row and lane. A character in the Staying state is
    /// deactivated; any other is recorded on its tile.
    /// </summary>
    public void CreateCharactersWhenQuickLoad(int dayIndex)
    {
        var temp = _isFreeMode ? StageSaveManager.Instance.QuickLoadUnitStats(dayIndex) : RecordDataManager.Instance.QuickLoadUnitStats(dayIndex);
        if (temp == null) return;

        for (int i = 0; i < temp.Length; ++i)
        {
            CharacterSpawnData targetData = _allCharSpawnData.Find(x => x.SpawnID == temp[i].spawnID);

            if (targetData == null)
            {
                Debug.Log("Failed to find " + temp[i].spawnID);
                continue;
            }

            Tile targetTile = _isFreeMode ? FM_StageManager.Instance.fmTileMap.GetTile(targetData.Camp, temp[i].curTilePosRow, temp[i].curTilePosLane) : StageManager.Instance.tileMap.GetTile(targetData.Camp, temp[i].curTilePosRow, temp[i].curTilePosLane);
            CharacterInStage createdChar = CharacterCreator.CreateCharacterWhenQuickLoad(new CharacterInitialInfo { spawnData = targetData, tile = targetTile, scale = Vector3.one * 0.3f }, temp[i]);

            if (createdChar.State == CharStateInStage.Staying) createdChar.gameObject.SetActive(false);
            else targetTile.RecordCharacterWhenStopMoving(createdChar);
        }
    }

    /// <summary>
    /// Every pool, table and lookup method branches on this flag, so it must be set before the
    /// pools are built.
    /// </summary>
    public void SetFreeModeFlag(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
    }

    /// <summary>
    /// Places a configured starting unit on a tile. Only UNIT objects with a tile are handled. The
    /// spawn data is flagged so that no spawn path is calculated and gets an ID with turn 0. It
    /// takes an attribute score from value1 and reserves the MoveSkillEffects named in value2.
    /// </summary>
    public void PlaceInitialCharacterOnTile(StageInitPosData baseInitData, Tile targetTile)
    {
        if (baseInitData.objectType != StageObjType.UNIT || targetTile == null) return;

        // The list may not exist yet when initial placement runs before any pool is built.
        if (_allCharSpawnData == null) _allCharSpawnData = new List<CharacterSpawnData>();

        CharacterSpawnData tempSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(DecodeSpawnTargetStringToUName(baseInitData.objName, baseInitData.campType)), _isFreeMode);
        string[] temp;
        int[] passCheck = new int[2];
        tempSpawnData.SetToDoNotCalcuateSpawnPath();
        AddCharSpawnDataListAndGetSpawnID(tempSpawnData, 0);
        if (baseInitData.value1 != "" && baseInitData.value1 != null)
        {
            temp = baseInitData.value1.Split(DIConstants.SeparatorChar);

            passCheck[0] = int.Parse(temp[0]);
            passCheck[1] = int.Parse(temp[1]);
            // Min and Max make the range inclusive in either order; for example, "70,40" gives 40
            // through 70. A part that is not a number makes int.Parse throw.
            tempSpawnData.SetAttrScore(UnityEngine.Random.Range(passCheck.Min(), passCheck.Max() + 1));
        }

        if (!string.IsNullOrEmpty(baseInitData.value2))
        {
            string[] mse = baseInitData.value2.Split(DIConstants.SeparatorChar);
            for (int i = 0; i < mse.Length; ++i)
            {
                MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(mse[i]);
                if (mseData != null)
                {
                    tempSpawnData.ReserveMSEDataWhenSpawn(mseData);
                }
            }
        }

        CharacterInStage tempCharacter = CharacterCreator.CreateCharacter(new CharacterInitialInfo { spawnData = tempSpawnData, tile = targetTile, scale = Vector3.one * 0.3f });
        // The character is recorded on its tile as standing there, the same way quick load records
        // non-staying characters.
        targetTile.RecordCharacterWhenStopMoving(tempCharacter);
    }
    /// <summary>
    /// The free-mode starting unit is always a normal draw for the tile's camp, with a score of 30
    /// through 70, because the upper bound 71 is excluded.
    /// </summary>
    public void PlaceInitialCharacterOnTile_FM(Tile targetTile)
    {
        if (_allCharSpawnData == null) _allCharSpawnData = new List<CharacterSpawnData>();

        CharacterSpawnData tempSpawnData = new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(DecodeSpawnTargetStringToUName("normal", targetTile.camp)), _isFreeMode);
        tempSpawnData.SetToDoNotCalcuateSpawnPath();
        AddCharSpawnDataListAndGetSpawnID(tempSpawnData, 0);
        tempSpawnData.SetAttrScore(UnityEngine.Random.Range(30, 71));

        CharacterInStage tempCharacter = CharacterCreator.CreateCharacter(new CharacterInitialInfo { spawnData = tempSpawnData, tile = targetTile, scale = Vector3.one * 0.3f });
        targetTile.RecordCharacterWhenStopMoving(tempCharacter);
    }
    /// <summary>
    /// Turns are 1-based and inclusive, and they are checked against the week length before
    /// searching. Rare and unique adventurers, and normals when isSpecificNormal is set, return the
    /// first match from the earliest turn. Other normals collect the first match from each turn and
    /// return one of them at random.
    /// </summary>
    public CharacterSpawnData FindCharSpawnData(CharacterData charData, int startTurnCount, int endTurnCount, bool isSpecificNormal = false)
    {
        int resLength = _isFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength;

        if (charData == null || startTurnCount < 1 || startTurnCount > endTurnCount || endTurnCount > resLength)
        {
            Debug.Log("Error - Invaild Data");
            return null;
        }

        CharacterSpawnData resSpawnData = null;
        List<CharacterSpawnData> dataOfNormalAdv = new List<CharacterSpawnData>();
        List<CharacterSpawnData>[] spawnTimeTable = charData.camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;

        int end = endTurnCount - 1;

        for (int i = startTurnCount - 1; i <= end; ++i)
        {
            // List.Find returns only the first match in a row, so each turn adds at most one
            // candidate.
            resSpawnData = spawnTimeTable[i].Find(x => x.UName == charData.uName);
            if (resSpawnData != null)
            {
                if (charData.grade == CharacterGrade.NORMAL && !isSpecificNormal)
                {
                    dataOfNormalAdv.Add(resSpawnData);
                    continue;
                }
                else
                {
                    return resSpawnData;
                }
            }
        }

        if (dataOfNormalAdv.Count > 0)
        {
            int draw = UnityEngine.Random.Range(0, dataOfNormalAdv.Count);
            resSpawnData = dataOfNormalAdv[draw];
        }

        return resSpawnData;
    }
    /// <summary>
    /// The forest array is searched before the seaside one, and null is returned when neither holds
    /// the ID.
    /// </summary>
    public CharacterSpawnData FindCharSpawnDataWithSpawnID(string spawnID)
    {
        for (int i = 0; i < _spawnTimeTable_Forest.Length; ++i)
        {
            CharacterSpawnData findResult = _spawnTimeTable_Forest[i].Find(x => x.SpawnID == spawnID);
            if (findResult != null) return findResult;
        }

        for (int i = 0; i < _spawnTimeTable_Seaside.Length; ++i)
        {
            CharacterSpawnData findResult = _spawnTimeTable_Seaside[i].Find(x => x.SpawnID == spawnID);
            if (findResult != null) return findResult;
        }

        return null;
    }
    /// <summary>
    /// NONE searches both camps, and MOUNTAIN or SEASIDE searches only that camp. Any other camp
    /// value returns null.
    /// </summary>
    public CharacterSpawnData FindCharSpawnDataWithUNameOnTable(string uName, CampType refCamp = CampType.NONE)
    {
        //ref 없으면 전부 찾기
        if (refCamp == CampType.NONE || refCamp == CampType.MOUNTAIN)
        {
            //forest
            for (int i = 0; i < _spawnTimeTable_Forest.Length; ++i)
            {
                CharacterSpawnData findResult = _spawnTimeTable_Forest[i].Find(x => x.UName == uName);
                if (findResult != null) return findResult;
            }

            if (refCamp == CampType.MOUNTAIN) return null;
        }


        if (refCamp == CampType.NONE || refCamp == CampType.SEASIDE)
        {
            //seaside
            for (int i = 0; i < _spawnTimeTable_Forest.Length; ++i)
            {
                CharacterSpawnData findResult = _spawnTimeTable_Seaside[i].Find(x => x.UName == uName);
                if (findResult != null) return findResult;
            }

            return null;
        }

        return null;
    }
    public void SpawnCharactersOnThisTurn()
    {
        SpawnCharactersOnThisTurn(CampType.MOUNTAIN);
        SpawnCharactersOnThisTurn(CampType.SEASIDE);
    }
    /// <summary>
    /// The row index is the current turn count minus one. Each entry gets a different lane, so a
    /// row cannot hold more entries than row 0 has tiles. AddCharacterToSpawnTimeTable keeps
    /// inserted rows within that limit.
    /// </summary>
    private void SpawnCharactersOnThisTurn(CampType targetCamp)
    {
        int countToTraverse = CommonMethods.CurTurnCount - 1; // spawnTimeTable 의 인덱스 참조 값

        List<CharacterSpawnData> curSpawnList = targetCamp == CampType.MOUNTAIN ? _spawnTimeTable_Forest[countToTraverse] : _spawnTimeTable_Seaside[countToTraverse];
        if (curSpawnList.Count <= 0) return;

        // Returns count distinct lane numbers drawn from 0 to maxLane - 1.
        int[] spawnLaneToPlace = DrawSpawnLanes(curSpawnList.Count, StageTileConfig.Instance.numOfTilesPerRow[0]);

        for (int i = 0; i < curSpawnList.Count; ++i)
        {
            var tempTile = _isFreeMode ? FM_StageManager.Instance.fmTileMap.GetSpawnTile(targetCamp, spawnLaneToPlace[i]) : StageManager.Instance.tileMap.GetSpawnTile(targetCamp, spawnLaneToPlace[i]);
            CharacterCreator.CreateCharacter(new CharacterInitialInfo { spawnData = curSpawnList[i], tile = tempTile, scale = Vector3.one * 0.3f });
        }
    }

    /// <summary>
    /// Story only, stage 46 and above. For each four-turn group, stage 46 skips the first group. It
    /// picks at random a seaside row that has at least two free lanes and inserts a random-grade
    /// adventurer there with no delay. It then reserves the promotion effect on that entry.
    /// </summary>
    private void AddGuestByAnisePromoteForStory()
    {
        if (_isFreeMode) return;
        if (RecordDataManager.Instance.CurStageNum < 46) return;

        bool isFTChap = RecordDataManager.Instance.CurStageNum == 46;

        int targetTurnAddValue;
        int targetTurnIndex = 0;
        int maxSpawnLane = StageTileConfig.Instance.numOfTilesPerRow[0];
        for (int targetTurn = 0; targetTurn < 5; ++targetTurn)
        {
            if (isFTChap && targetTurn == 0) continue;

            targetTurnAddValue = targetTurn * 4;
            List<int> availableTurnIndex = new List<int>();
            for (int day = 0; day < 4; ++day)
            {
                // Example with 5 lanes: the limit is 4, so only rows with 3 or fewer entries
                // qualify.
                if ((_spawnTimeTable_Seaside[targetTurnAddValue + day]?.Count ?? 0) < maxSpawnLane - 1)
                {
                    availableTurnIndex.Add(targetTurnAddValue + day);
                }
            }

            if (availableTurnIndex.Count == 0) continue;

            targetTurnIndex = availableTurnIndex[UnityEngine.Random.Range(0, availableTurnIndex.Count)];
            var refUName = DecodeSpawnTargetStringToUName("random", CampType.SEASIDE);
            var cData = TableDataManager.Instance.FindCharacterData(refUName);
            // The row index is converted to a 1-based turn, and notDelay keeps the guest in the
            // chosen row.
            string spawnID = AddCharacterToSpawnTimeTable(targetTurnIndex + 1, cData, true);

            var temp = _allCharSpawnData.Find(x => x.SpawnID == spawnID);
            if (temp == null)
            {
                Debug.Log("Error - Invalid character spawnData");
                continue;
            }

            var mseData = TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_anisePromote_t12");
            if (mseData != null) temp.ReserveMSEDataWhenSpawn(mseData);
            else Debug.Log("Error - Invalid MoveSkillEffect uName");
        }
    }

    /// <summary>
    /// Partial Fisher–Yates shuffle: each step picks one of the unused lanes and moves the last
    /// unused lane into its place. Example with 4 lanes: picking index 1 returns lane 1, and [0, 1,
    /// 2, 3] becomes [0, 3, 2, 3] with 3 lanes left to choose from.
    /// </summary>
    private int[] DrawSpawnLanes(int count, int maxLane)
    {
        int[] resArr = new int[count];
        int[] tempArr = Enumerable.Range(0, maxLane).ToArray();

        int rnd, rows = maxLane;

        for (int i = 0; i < count; ++i)
        {
            rnd = UnityEngine.Random.Range(0, rows);

            resArr[i] = tempArr[rnd];
            // rows is decremented first, and the new value is the index of the last unused lane
            // copied into the picked slot.
            tempArr[rnd] = tempArr[rows = rows - 1];
        }

        return resArr;
    }

    /// <summary>
    /// Produces one string per turn, with IDs joined by SeparatorChar and an empty string for an
    /// empty or null row. This is the format the load methods split back into IDs.
    /// </summary>
    public string[] GetSpawnIDsPerTurn(CampType camp)
    {
        List<CharacterSpawnData>[] targetList = camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;

        string[] resultList = new string[targetList.Length];

        for (int i = 0; i < targetList.Length; ++i)
        {
            List<CharacterSpawnData> subTargetList = targetList[i];
            string tempResult = "";

            if (subTargetList != null && subTargetList.Count > 0)
            {
                for (int j = 0; j < subTargetList.Count; ++j)
                {
                    if (j != 0) tempResult += DIConstants.SeparatorChar.ToString();
                    var temp = subTargetList[j].SpawnID;
                    tempResult += temp;
                }
            }

            resultList[i] = tempResult;
        }

        return resultList;
    }

    /// <summary>
    /// Non-flock support effects are inserted first and may be delayed to later turns. Flock
    /// effects then fill only the lanes still free on the current turn, so they must run second.
    /// </summary>
    public void AddCharactersToSpawnTimeTableBySupEffectsOnInn()
    {
        List<SupportEffect> supFXList = InnManagerOnStage.Instance.SupFXsOnInn.FindAll(x => x.IsRelatedSpawn);

        if (supFXList == null || supFXList.Count == 0) return;

        int targetTurnCount = _isFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        for (int i = 0; i < supFXList.Count; ++i)
        {
            SupportType tempSupType = supFXList[i].SupType;
            if (CommonMethods.IsFlock_SupFX((int)tempSupType)) continue; //Flock Adventure

            AddCharactersToSpawnTimeTableBySupEffectOnInn(supFXList[i], targetTurnCount, false);
        }

        for (int i = 0; i < supFXList.Count; ++i)
        {
            SupportType tempSupType = supFXList[i].SupType;
            if (tempSupType == SupportType.I_FLOCK_M || tempSupType == SupportType.I_FLOCK_S) AddCharactersToSpawnTimeTableByFlocksOfSupFXOnThisTurn(supFXList[i], targetTurnCount);
        }
    }
    /// <summary>
    /// Param must have exactly three parts joined by SeparatorChar: a count scope, a grade name and
    /// a slash-separated MSE list. Other shapes are ignored. The grade name is upper-cased to match
    /// the enum names, and an unknown name falls back to NORMAL.
    /// </summary>
    private void AddCharactersToSpawnTimeTableBySupEffectOnInn(SupportEffect supFX, int targetTurn, bool notDelay)
    {
        Debug.Log("[supFX] " + supFX.UName + " - " + supFX.Param);

        string[] lowParam = supFX.Param.Split(DIConstants.SeparatorChar);
        if (lowParam.Length != 3) return;

        int spawnCount = CommonMethods.ConvertScopeStrParamToInt(lowParam[0]);
        CharacterGrade grade;
        if (Enum.IsDefined(typeof(CharacterGrade), lowParam[1].ToUpper()))
        {
            grade = (CharacterGrade)Enum.Parse(typeof(CharacterGrade), lowParam[1].ToUpper());
        }
        else
        {
            grade = CharacterGrade.NORMAL;
        }
        string[] mse = string.IsNullOrEmpty(lowParam[2]) ? null : lowParam[2].Split(DIConstants.SeperatorForSlash);
        CampType camp = supFX.RelatedCamp;

        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
        {
            Debug.Log("##### Error - needCampType");
            return;
        }

        // Each unit is drawn from the class pools, so a rare or unique drawn here will not be
        // drawn again.
        for (int i = 0; i < spawnCount; ++i)
        {
            string uName = DrawUNameInSpawnPool(grade, camp);
            CharacterData baseData = TableDataManager.Instance.FindCharacterData(uName);
            string spawnID = AddCharacterToSpawnTimeTable(targetTurn, baseData, notDelay);

            var temp = _allCharSpawnData.Find(x => x.SpawnID == spawnID);
            if (temp == null)
            {
                Debug.Log("Error - Invalid character spawnData");
                continue;
            }

            if (mse == null) continue;
            foreach (string mseToReserve in mse)
            {
                var mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseToReserve);
                if (mseData != null)
                {
                    temp.ReserveMSEDataWhenSpawn(mseData);
                } else
                {
                    Debug.Log("Error - Invalid MoveSkillEffect uName");
                }

                // This effect also puts the quest "goal_t04s03_5" on the entry.
                if (mseData != null && mseData.uName == "mse_pioneerFest_wantsToEnter_01")
                {
                    Quest targetQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s03_5");
                    temp.ReserveQuestMarkWhenSpawn(targetQuest);
                }
            }
        }
    }

    /// <summary>
    /// Fills the rest of the current turn's row for a flock effect. Each added unit is rare with a
    /// 25 in 100 chance and otherwise normal. Units are inserted with no delay at the target turn,
    /// so the row ends up at the lane count.
    /// </summary>
    private void AddCharactersToSpawnTimeTableByFlocksOfSupFXOnThisTurn(SupportEffect supFX, int targetTurn)
    {
        if (supFX.SupType != SupportType.I_FLOCK_M && supFX.SupType != SupportType.I_FLOCK_S) return;

        CampType camp = supFX.RelatedCamp;

        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE) return;

        List<CharacterSpawnData>[] spawnTimeTable = camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;

        //이번 턴에 남은 자리만큼 무리를 추가함
        int spawnCount = StageTileConfig.Instance.numOfTilesPerRow[0] - spawnTimeTable[targetTurn - 1].Count;
        Debug.Log(string.Format("[TestFlock] spawnCount {0} / {1:D2}T / {2} / 0행 타일 수: {3} / 1턴 기스폰 수: {4} ", spawnCount, targetTurn, camp, StageTileConfig.Instance.numOfTilesPerRow[0], spawnTimeTable[targetTurn - 1].Count));

        if (spawnCount <= 0) return;

        CharacterGrade targetGrade;
        string uName;
        string spawnID;

        for (int i = 0; i < spawnCount; ++i)
        {
            // Range(0, 100) gives 0 to 99, and the 25 values below 25 choose RARE.
            targetGrade = UnityEngine.Random.Range(0, 100) < 25 ? CharacterGrade.RARE : CharacterGrade.NORMAL;

            // During the week-42 flock event, normal names come straight from table data rather
            // than the normal pool.
            if (InnEventManager.Instance.IsFlockOnStage42 && targetGrade == CharacterGrade.NORMAL) uName = DrawNormalUNameByFlocksOnWeek42(camp);
            else uName = DrawUNameInSpawnPool(targetGrade, camp);

            var unitData = TableDataManager.Instance.FindCharacterData(uName);

            spawnID = AddCharacterToSpawnTimeTable(targetTurn, unitData, true);

            Debug.Log("[TestFlock] Add Flock - " + uName + " (" + spawnID + ")");
        }
    }

    /// <summary>
    /// Filters the table rows directly, ignoring the pools and week rules. It keeps normal rows of
    /// this camp that are not flagged isNotInPool and not using the dummy spine.
    /// </summary>
    private string DrawNormalUNameByFlocksOnWeek42(CampType camp)
    {
        //안전하게 스폰될 수 있는 테이블데이터에서 필터링함
        List<CharacterData> UNames = TableDataManager.Instance.CharacterDatas.FindAll(x => x.grade == CharacterGrade.NORMAL && x.camp == camp && !x.isNotInPool && x.spineName != "unitDummy");

        int draw = UnityEngine.Random.Range(0, UNames.Count);

        return UNames[draw].uName;
    }

    /// <summary>
    /// Counts rare and unique entries in the turn arrays, across every turn of the table. INN adds
    /// both camps together; any other camp gives 0.
    /// </summary>
    public int GetTotalUnitCount_RarePlus(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                {
                    int rCount = GetTotalUnitCount(CharacterGrade.RARE, CampType.MOUNTAIN);
                    int uCount = GetTotalUnitCount(CharacterGrade.UNIQUE, CampType.MOUNTAIN);

                    return rCount + uCount;
                }
            case CampType.SEASIDE:
                {
                    int rCount = GetTotalUnitCount(CharacterGrade.RARE, CampType.SEASIDE);
                    int uCount = GetTotalUnitCount(CharacterGrade.UNIQUE, CampType.SEASIDE);

                    return rCount + uCount;
                }
            case CampType.INN:
                {
                    int mountain = GetTotalUnitCount(CharacterGrade.RARE, CampType.MOUNTAIN) + GetTotalUnitCount(CharacterGrade.UNIQUE, CampType.MOUNTAIN);
                    int sea = GetTotalUnitCount(CharacterGrade.RARE, CampType.SEASIDE) + GetTotalUnitCount(CharacterGrade.UNIQUE, CampType.SEASIDE);
                    return mountain + sea;
                }
            default:
                return 0;
        }
    }
    /// <summary>
    /// Counts normal entries in the same way; INN adds both camps together.
    /// </summary>
    public int GetTotalUnitCount_Normal(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                {
                    return GetTotalUnitCount(CharacterGrade.NORMAL, CampType.MOUNTAIN);
                }
            case CampType.SEASIDE:
                {
                    return GetTotalUnitCount(CharacterGrade.NORMAL, CampType.SEASIDE);
                }
            case CampType.INN:
                {
                    int mountain = GetTotalUnitCount(CharacterGrade.NORMAL, CampType.MOUNTAIN);
                    int sea = GetTotalUnitCount(CharacterGrade.NORMAL, CampType.SEASIDE);

                    return mountain + sea;
                }
            default:
                return 0;
        }
    }
    /// <summary>
    /// Walks every row of the camp's array and sums the entries of the given grade.
    /// </summary>
    private int GetTotalUnitCount(CharacterGrade grade, CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE) return 0;

        int resultValue = 0;
        List<CharacterSpawnData>[] temp = camp == CampType.MOUNTAIN ? _spawnTimeTable_Forest : _spawnTimeTable_Seaside;

        foreach (var spawnList in temp)
        {
            resultValue += spawnList.FindAll(x => x.Grade == grade).Count;
        }

        return resultValue;
    }

    /// <summary>
    /// Uses the same "(u)" and grade or speed rule syntax as the spec-event draws in
    /// MakeCharSpawnDataList. It filters against the class pools, not weekly copies, and leaves the
    /// chosen name in the pools. It returns null when no row fits.
    /// </summary>
    public string GetSpawnUNameBySpecEventSpawnRule(string refParam, CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE) return null;

        //스폰 규칙 파싱
        string[] spawnRules = refParam.Split(DIConstants.SeparatorForSpawnID);

        // A single "(u)" part is returned as given once it has a table row.
        if (spawnRules.Length == 1 && spawnRules[0].Contains("(u)"))
        {
            refParam = spawnRules[0].Remove(0, 3);
            var cTemp = TableDataManager.Instance.FindCharacterData(refParam);
            if (cTemp == null) return null;
            else return refParam;
        }

        List<CharacterData> spawnPool = MakeSpawnPoolForAllGrade(camp);
        int i = 0;
        //스폰룰에 대입함
        //GradeOver(g+)
        //GradeUnder(g-)
        //GradeSame(g=)
        //SpeedOver(s+)
        //SpeedUnder(s-)
        //SpeedSame(s=)
        for (; i < spawnRules.Length; ++i)
        {
            if (spawnRules[i][0] == 'g')
            {
                CharacterGrade targetGrade = (CharacterGrade)int.Parse(spawnRules[i].Remove(0, 2));

                switch (spawnRules[i][1])
                {
                    case '+':
                        {
                            spawnPool = spawnPool.FindAll(x => x.grade >= targetGrade && x.grade <= CharacterGrade.UNIQUE);
                        }
                        break;
                    case '-':
                        {
                            spawnPool = spawnPool.FindAll(x => x.grade >= CharacterGrade.NORMAL && x.grade <= targetGrade);
                        }
                        break;
                    case '=':
                        {
                            spawnPool = spawnPool.FindAll(x => x.grade == targetGrade);
                        }
                        break;
                    default:
                        {
                            //노멀/레어/유니크만 조사함
                            spawnPool = spawnPool.FindAll(x => x.grade >= CharacterGrade.NORMAL && x.grade <= CharacterGrade.UNIQUE);
                        }
                        break;
                }
            }
            else if (spawnRules[i][0] == 's')
            {
                int targetSpeed = int.Parse(spawnRules[i].Remove(0, 2));

                switch (spawnRules[i][1])
                {
                    case '+':
                        {
                            spawnPool = spawnPool.FindAll(x => x.speed >= targetSpeed && x.speed <= 4);
                        }
                        break;
                    case '-':
                        {
                            spawnPool = spawnPool.FindAll(x => x.speed >= 2 && x.speed <= targetSpeed);
                        }
                        break;
                    case '=':
                        {
                            spawnPool = spawnPool.FindAll(x => x.speed == targetSpeed);
                        }
                        break;
                    default:
                        {
                            //기준 이속 2,3,4의 애들만 조사함
                            spawnPool = spawnPool.FindAll(x => x.speed >= 2 && x.speed <= 4);
                        }
                        break;
                }
            }
        }

        if (camp == CampType.MOUNTAIN)
        {
            // Rares and uniques no longer in the class pools are excluded, so already-used
            // adventurers are not offered again.
            spawnPool.RemoveAll(x => x.grade == CharacterGrade.RARE && !_strPoolR_Mou.Contains(x.uName));
            spawnPool.RemoveAll(x => x.grade == CharacterGrade.UNIQUE && !_strPoolU_Mou.Contains(x.uName));
        }
        else
        {
            spawnPool.RemoveAll(x => x.grade == CharacterGrade.RARE && !_strPoolR_Sea.Contains(x.uName));
            spawnPool.RemoveAll(x => x.grade == CharacterGrade.UNIQUE && !_strPoolU_Sea.Contains(x.uName));
        }

        if (spawnPool == null || spawnPool.Count == 0)
        {
            return null;
        }
        else
        {
            // Any surviving row can be picked with equal chance.
            int draw = UnityEngine.Random.Range(0, spawnPool.Count);
            return spawnPool[draw].uName;
        }
    }

    /// <summary>
    /// Resolves hard-coded spec-event keys, and returns null in free mode or for an unknown key.
    /// Each story key returns one named adventurer when the record shows it in the Staying or Alive
    /// state, and a second named adventurer otherwise.
    /// </summary>
    private string GetAdvUNameByHardcodeForSpecEvent(string codeKey)
    {
        if (string.IsNullOrEmpty(codeKey)) return null;

        switch (codeKey)
        {
            case "w34a":
                {
                    if (_isFreeMode) return null;

                    if (RecordDataManager.Instance.Characters.Exists(x => x.UName == "frogU01" && (x.CurStateInGame == CharStateOnDB.Staying || x.CurStateInGame == CharStateOnDB.Alive)))
                    {
                        return "frogU01";
                    }
                    else
                    {
                        return "humanWizardU02";
                    }
                }
            case "w34b":
                {
                    if (_isFreeMode) return null;

                    if (RecordDataManager.Instance.Characters.Exists(x => x.UName == "humanWizardU01" && (x.CurStateInGame == CharStateOnDB.Staying || x.CurStateInGame == CharStateOnDB.Alive)))
                    {
                        return "humanWizardU01";
                    }
                    else
                    {
                        return "mosquitoU01";
                    }
                }
            default:
                return null;
        }
    }
}
