using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every quest of the stage and a per-turn draw table of quest names. A quest is made when
/// it is put on the table and drawn (given its card) on its turn. The Check_ functions pass game
/// events to the drawn quests whose condition type reacts to them.
/// </summary>
public class QuestManager : MonoBehaviour
{
    private static QuestManager _instance;
    public static QuestManager Instance
    {
        get
        {
            // Created on first use, like the other stage managers.
            if (_instance == null)
            {
                GameObject tempGo = new GameObject("~QuestManager");
                _instance = tempGo.AddComponent<QuestManager>();
            }
            return _instance;
        }
    }

    #region Members

    private List<Quest> _allQuestItems = new List<Quest>();
    private List<Quest> _justDrawedQuests = new List<Quest>();
    // 턴별 드로우할 퀘스트 이름 목록 (index = turn - 1)
    private List<string>[] _questDrawTable = new List<string>[0];

    #endregion

    #region Properties

    public List<Quest> AllQuestItems { get { return _allQuestItems; } }
    /// <summary>
    /// Quests that have been drawn, in any state after that.
    /// </summary>
    public List<Quest> DrawedQuestItems { get { return _allQuestItems.FindAll(x => x.State != QuestState.NOT_DRAW); } }
    public List<Quest> JustDrawedQuests { get { return _justDrawedQuests; } }
    public bool NeedsNoticeOnThisTurn { get { return _justDrawedQuests.Count > 0; } }
    /// <summary>
    /// Quests judged but not yet paid out; their rewards are given when the result popup closes.
    /// </summary>
    public List<Quest> NeedExecuteQuestItems { get { return _allQuestItems.FindAll(x => x.State == QuestState.RESULT); } }

    public List<Quest> GetFailedEssentialQuestAboutPreBattle
    {
        get { return _allQuestItems.FindAll(x => x.State != QuestState.NOT_DRAW && x.IsEssential && x.IsFailed && x.IsAboutNoBattle); }
    }
    public bool HasFailedEssentialQuestAboutPreBattle { get { return GetFailedEssentialQuestAboutPreBattle.Count > 0; } }

    /// <summary>
    /// Essential quests that failed on a unit's way (battle ready, death, going away), before
    /// their result has been paid.
    /// </summary>
    public List<Quest> GetFailedEssentialQuestAboutOnBattleReady
    {
        get { return _allQuestItems.FindAll(x => x.State == QuestState.RESULT && x.IsEssential && x.IsFailed); }
    }

    private int WholeTurnLength
    {
        get { return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength; }
    }
    private int CurTurnCount
    {
        get { return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount; }
    }

    #endregion

    #region Init

    /// <summary>
    /// Clears the quests of the last stage. A new stage puts this week's goals on the first turn;
    /// a continued one leaves the table empty for the quick load to fill.
    /// </summary>
    public void InitForNewStage(bool isForContinue)
    {
        ClearQuestCards();
        _allQuestItems.Clear();
        _justDrawedQuests.Clear();
        InitDrawTable();

        if (isForContinue) return;

        WeekInitData weekInitData = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        if (weekInitData == null || string.IsNullOrEmpty(weekInitData.goals)) return;

        MakeQuestItemsAndAddToDrawnTable(weekInitData.goals, 1);
    }

    public void InitQuestItemDrawnTableOnQuickLoad(int dayIndex)
    {
        ClearQuestCards();
        _allQuestItems.Clear();
        _justDrawedQuests.Clear();
        InitDrawTable();

        // Free mode keeps its day slots in StageSaveManager, the story in RecordDataManager.
        bool isFreeMode = StageView.Instance.IsFreeMode;
        SaveInfo_QuestIdsPerTurn drawIds = isFreeMode
            ? StageSaveManager.Instance.AutosaveData[dayIndex].questDrawIds
            : RecordDataManager.Instance.QuickLoadStageData_questDrawIds(dayIndex);
        if (drawIds.questUNames != null)
        {
            for (int i = 0; i < drawIds.questUNames.Length && i < _questDrawTable.Length; ++i)
            {
                if (string.IsNullOrEmpty(drawIds.questUNames[i])) continue;
                _questDrawTable[i].AddRange(drawIds.questUNames[i].Split(DIConstants.SeparatorChar));
            }
        }

        SaveInfo_Quest[] questInfos = isFreeMode
            ? StageSaveManager.Instance.AutosaveData[dayIndex].questInfos
            : RecordDataManager.Instance.QuickLoadStageData_Quests(dayIndex);
        if (questInfos == null) return;

        for (int i = 0; i < questInfos.Length; ++i)
        {
            if (TableDataManager.Instance.FindQuestData(questInfos[i].uName) == null)
            {
                Debug.Log($"Error: Invalid SaveData - quest {questInfos[i].uName}");
                continue;
            }
            Quest quest = new Quest();
            quest.Init(questInfos[i]);
            _allQuestItems.Add(quest);

            if (quest.IsNeedShowingCardWhenQuickLoad)
            {
                quest.MakeQuestCardAndInit(true);
            }
        }
    }

    private void InitDrawTable()
    {
        int length = WholeTurnLength;
        _questDrawTable = new List<string>[length];
        for (int i = 0; i < length; ++i)
        {
            _questDrawTable[i] = new List<string>();
        }
    }

    private void ClearQuestCards()
    {
        foreach (Quest quest in _allQuestItems)
        {
            if (quest.QuestCard != null)
            {
                quest.RemoveQuest();
            }
        }
    }

    #endregion

    #region Draw

    /// <summary>
    /// Makes the named quests (several may be joined with the separator) and puts them on the draw
    /// table of the given turn. A turn outside the stage or an unknown name is skipped. Returns
    /// the quests made, in name order (empty if none).
    /// </summary>
    public List<Quest> MakeQuestItemsAndAddToDrawnTable(string questUNames, int targetTurn)
    {
        List<Quest> madeQuests = new List<Quest>();
        if (string.IsNullOrEmpty(questUNames)) return madeQuests;

        if (targetTurn < 1 || targetTurn > _questDrawTable.Length)
        {
            Debug.Log($"[Quest] {questUNames} - turn {targetTurn} is out of this stage");
            return madeQuests;
        }

        foreach (string uName in questUNames.Split(DIConstants.SeparatorChar))
        {
            QuestData data = TableDataManager.Instance.FindQuestData(uName);
            if (data == null)
            {
                Debug.Log($"Error - Not Found QuestData : {uName}");
                continue;
            }

            Quest quest = new Quest();
            quest.Init(data);
            _allQuestItems.Add(quest);
            _questDrawTable[targetTurn - 1].Add(uName);
            madeQuests.Add(quest);
        }
        return madeQuests;
    }

    /// <summary>
    /// Draws the quests put on this turn: each gets its condition, deadline and card.
    /// </summary>
    public void DrawQuestItemAndCreateQuestCardOnThisTurn()
    {
        _justDrawedQuests.Clear();

        int index = CurTurnCount - 1;
        if (index < 0 || index >= _questDrawTable.Length) return;

        foreach (string uName in _questDrawTable[index])
        {
            Quest quest = _allQuestItems.Find(x => x.UName == uName && x.State == QuestState.NOT_DRAW);
            if (quest == null) continue;

            quest.DrawAndSetReady();
            _justDrawedQuests.Add(quest);
        }
    }

    /// <summary>
    /// One entry per turn: the quest names of that turn joined with the separator, or null.
    /// </summary>
    public string[] GetQuestDrawIDsPerTurn()
    {
        string[] ids = new string[_questDrawTable.Length];
        for (int i = 0; i < _questDrawTable.Length; ++i)
        {
            if (_questDrawTable[i].Count > 0)
            {
                ids[i] = string.Join(DIConstants.SeparatorChar.ToString(), _questDrawTable[i]);
            }
        }
        return ids;
    }

    public void RemoveQuestItemByInnEvent(string questUName)
    {
        Quest quest = _allQuestItems.Find(x => x.UName == questUName);
        if (quest == null) return;

        if (quest.QuestCard != null)
        {
            quest.RemoveQuest();
        }
        CharacterManager.Instance.RemoveMarkedQuestFromRelatedCharacters(quest);
        _allQuestItems.Remove(quest);
        _justDrawedQuests.Remove(quest);
        foreach (List<string> names in _questDrawTable)
        {
            names.Remove(questUName);
        }
    }

    #endregion

    #region State

    public bool IsInProgressQuest(string questUName)
    {
        return _allQuestItems.Exists(x => x.UName == questUName && x.State == QuestState.IN_PROGRESS);
    }
    public bool IsSucceededQuest(string questUName)
    {
        return _allQuestItems.Exists(x => x.UName == questUName && x.State != QuestState.NOT_DRAW && x.IsSuccess);
    }
    public bool IsFailedQuest(string questUName)
    {
        return _allQuestItems.Exists(x => x.UName == questUName && x.State != QuestState.NOT_DRAW && x.IsFailed);
    }

    public void MakeQuestClearForSpecialEvent(string questUName)
    {
        _allQuestItems.Find(x => x.UName == questUName && x.State == QuestState.IN_PROGRESS)?.MakeQuestClearForSpecialEvent();
    }
    public void MakeQuestFailedForSpecialEvent(string questUName)
    {
        _allQuestItems.Find(x => x.UName == questUName && x.State == QuestState.IN_PROGRESS)?.MakeQuestFailForSpecialEvent();
    }

    /// <summary>
    /// The stage is cleared when no drawn essential quest has failed and all of them succeeded.
    /// </summary>
    public bool CheckStageClearAtLastTurn()
    {
        List<Quest> essentials = DrawedQuestItems.FindAll(x => x.IsEssential);
        if (essentials.Exists(x => x.IsFailed)) return false;
        return essentials.TrueForAll(x => x.IsSuccess || x.QDoneType == QuestDoneType.GREAT_SUCCESS);
    }

    /// <summary>
    /// During the stage it fails as soon as one drawn essential quest has failed.
    /// </summary>
    public bool CheckStageFailedDuringStage()
    {
        return DrawedQuestItems.Exists(x => x.IsEssential && x.IsFailed);
    }

    public void RefreshQuestItems()
    {
        foreach (Quest quest in _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS))
        {
            quest.RefreshForResetUncollected();
        }
    }

    /// <summary>
    /// Counts the quests down at the end of the turn; quests at their deadline are judged.
    /// </summary>
    public void WrapupQuestItemsInGameData()
    {
        foreach (Quest quest in _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS))
        {
            quest.WrapUpData();
        }
        _justDrawedQuests.Clear();
    }

    #endregion

    #region Checks

    private void CheckQuests(System.Predicate<QConditionType> isTarget, object refObjParam, string extraStrParam, CharacterInStage markedUnit = null)
    {
        // A copy: a check may end a quest or draw a new one.
        List<Quest> targets = _allQuestItems.FindAll(x => x.State == QuestState.IN_PROGRESS && isTarget(x.ConditionType));
        foreach (Quest quest in targets)
        {
            // Units marked for a quest report through their own events, so they are not counted twice.
            if (markedUnit != null && (markedUnit.ActionController?.MarkedQuestsOnUnit?.Contains(quest) ?? false)) continue;
            quest.CheckCondition(refObjParam, extraStrParam);
        }
    }

    private static bool IsVisitCondition(QConditionType type)
    {
        switch (type)
        {
            case QConditionType.VISIT_SUM:
            case QConditionType.VISIT_SUM_FM:
            case QConditionType.VISIT_CAMPONLY:
            case QConditionType.VISIT_RAREPLUS:
            case QConditionType.VISIT_RAREPLUS_FM:
            case QConditionType.VISIT_GAP_LESS:
            case QConditionType.VISIT_GROUP:
            case QConditionType.VISIT_MSE:
            case QConditionType.FULLBOOKING:
            case QConditionType.FULLBOOKING_SAME:
            case QConditionType.CHKIN_SUITE:
            case QConditionType.CHKIN_PERIOD:
                return true;
            default:
                return false;
        }
    }

    public void Check_ByBeforeEnterInn(CharacterInStage visitor)
    {
        CheckQuests(x => x == QConditionType.CHKIN_PERIOD, visitor, "BeforeEnterInn", visitor);
    }

    // The check-in report carries no event name: the conditions read "EnterInn" as a marked unit's own event.
    public void Check_ByAfterEnterInn(CharacterInStage visitor)
    {
        CheckQuests(x => IsVisitCondition(x) && x != QConditionType.CHKIN_PERIOD, visitor, null, visitor);
    }

    public void Check_NotEnterInnForUnspecifiedUnit(CharacterInStage character, string reason)
    {
        CheckQuests(x => x == QConditionType.VISIT_RAREPLUS || x == QConditionType.VISIT_GROUP
                         || x == QConditionType.VISIT_MSE || x == QConditionType.CHKIN_SUITE,
                    character, reason, character);
    }

    public void Check_RejectInnByCapacity(CharacterInStage character, string reason)
    {
        CheckQuests(x => x == QConditionType.NOTMISSED_FB, character, reason);
    }

    public void Check_GoAwayByCapacity(CharacterInStage character, string reason)
    {
        CheckQuests(x => x == QConditionType.NOTMISSED_FB, character, reason);
    }

    public void Check_ByUsingFacility(CharacterInStage visitor, string buildID)
    {
        CheckQuests(x => x == QConditionType.SOLDOUT_CB, visitor, buildID);
    }

    /// <summary>
    /// A skill put to use counts for skill quests, and its worker cost for staff quests (the spent
    /// amount goes as the text parameter). A happening choice put to use counts for happening
    /// quests, by its case's name.
    /// </summary>
    public void Check_ByFirmUpSkill(object skill, string skillUName)
    {
        if (skill is HappeningItem)
        {
            CheckQuests(x => x == QConditionType.HPN_DO || x == QConditionType.HPN_DO_BLACK, skill, skillUName);
            return;
        }

        CheckQuests(x => x == QConditionType.USESKILL, skill, skillUName);

        CostType costType;
        int costValue;
        if (skill is MoveSkill moveSkill)
        {
            costType = moveSkill.CostType;
            costValue = moveSkill.CostValue;
        }
        else if (skill is BattleSkill battleSkill)
        {
            costType = battleSkill.CostType;
            costValue = battleSkill.CostValue;
        }
        else
        {
            return;
        }

        WorkerType workerType = CommonMethods.ConvertCostTypeToWorkerType(costType);
        CheckQuests(x => x == QConditionType.STAFF_USE, workerType, costValue.ToString());
    }

    public void Check_AvoidDeath(int deathType)
    {
        CheckQuests(x => x == QConditionType.AVOID_DEATH, null, deathType.ToString());
    }

    public void Check_AllTypeFame()
    {
        CheckQuests(x => x == QConditionType.INCFAME, null, null);
    }

    public void Check_AllTypeIncome()
    {
        CheckQuests(x => x == QConditionType.EARNGOLD || x == QConditionType.HAVEGOLD_FM, null, null);
    }

    public void Check_BeforeBattle()
    {
        CheckQuests(x => x == QConditionType.NO_BATTLE || x == QConditionType.BTCOUNTLESS, null, "BeforeBattle");
    }

    public void Check_AfterBattle()
    {
        CheckQuests(x => x == QConditionType.BT_SUPPORT, null, "AfterBattle");
    }

    /// <summary>
    /// Turn-end conditions are checked once when the wrap-up phase starts.
    /// </summary>
    public void Check_WrapupOnEnter()
    {
        CheckQuests(x => x == QConditionType.NO_DOUBTALERT || x == QConditionType.PORTALACCIDENT, null, "Wrapup");
    }

    /// <summary>
    /// Checks one code-only quest by name, with the parameters the event gives.
    /// </summary>
    public void Check_OnlyCode(string questUName, object refObjParam, string extraStrParam)
    {
        Quest quest = _allQuestItems.Find(x => x.UName == questUName && x.State == QuestState.IN_PROGRESS);
        quest?.CheckCondition(refObjParam, extraStrParam);
    }

    #endregion
}
