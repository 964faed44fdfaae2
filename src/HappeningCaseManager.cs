using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every happening case of the stage and a per-turn draw table. Cases are made when put on
/// the table (from the week data, events, effects, regular counters, reactions at facilities and
/// adventurers' own happenings) and drawn on their turn, when they get their card.
/// </summary>
public class HappeningCaseManager : MonoBehaviour
{
    private static HappeningCaseManager _instance;
    public static HappeningCaseManager Instance
    {
        get
        {
            // Created on first use, like the other stage managers.
            if (_instance == null)
            {
                GameObject tempGo = new GameObject("~HappeningCaseManager");
                _instance = tempGo.AddComponent<HappeningCaseManager>();
            }
            return _instance;
        }
    }

    #region Members

    private bool _isFreeMode;
    private bool _isOnHpnProgress;
    // 타임테이블에 올라간 모든 사건 (드로우 전 포함)
    private List<HappeningCase> _allHpnCases = new List<HappeningCase>();
    private List<HappeningCase> _justDrawedHpnCases = new List<HappeningCase>();
    // 턴별 드로우할 사건 (index = turn - 1)
    private List<HappeningCase>[] _hpnDrawTable = new List<HappeningCase>[0];
    // 이번 날에 이미 발생한 반응 사건 종류
    private List<short> _drawnReactHpnIDs = new List<short>();
    // 마지막으로 드로우를 마친 턴
    private int _lastDrawnTurn;

    #endregion

    #region Properties

    public int WholeTurnLength
    {
        get { return _isFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength; }
    }
    private int CurTurnCount
    {
        get { return _isFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount; }
    }

    public List<HappeningCase> AllHpnCasesOnTimeTable { get { return _allHpnCases; } }
    public List<HappeningCase> DrawnHpnCases { get { return _allHpnCases.FindAll(x => x.IsDrawed); } }
    public List<HappeningCase> JustDrawedHpnCases { get { return _justDrawedHpnCases; } }
    public bool NeedsNoticeOnThisTurn { get { return _justDrawedHpnCases.Exists(x => x.UseNoticePopup); } }
    public short[] DrawnReactHpnIDs { get { return _drawnReactHpnIDs.ToArray(); } }
    public bool IsOnHpnProgress { get { return _isOnHpnProgress; } }

    /// <summary>
    /// Items whose result is due now; their effects run when the result popup closes.
    /// </summary>
    public List<HappeningItem> NeedExecuteHpnItems { get { return FindItems(x => x.State == HpnItemState.RESULT); } }
    /// <summary>
    /// Items that will give their result at this turn's end.
    /// </summary>
    public List<HappeningItem> NeedExecuteHpnItemsBeforeResult { get { return FindItems(x => x.IsBeResultOnThisTurn); } }

    /// <summary>
    /// Drawn cases left unanswered on their last turn that will run an expiration item.
    /// </summary>
    public bool HasNotReservingHpnsDueToExpire { get { return FindMustCopedHpns().Count > 0; } }

    /// <summary>
    /// Number of items saved with the cases: each case's drawn item, choices and expiration item.
    /// </summary>
    public int TotalHpnItemCountForAutoSave
    {
        get
        {
            int count = 0;
            foreach (HappeningCase hpnCase in _allHpnCases)
            {
                if (hpnCase.HpnWhenDrawed != null) ++count;
                if (hpnCase.HpnWhenCoped != null) count += hpnCase.HpnWhenCoped.Length;
                if (hpnCase.HpnAtExpiration != null) ++count;
            }
            return count;
        }
    }

    #endregion

    #region Init

    public void SetFreeModeFlag(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
    }

    /// <summary>
    /// New stage: the week's early, middle and late cases are spread over the thirds of the stage,
    /// the week's story happenings (its HAPPENING spec events) come at their turns, and the
    /// happening reserved in the lobby comes first.
    /// </summary>
    public void InitNewHpnCaseDrawnTable()
    {
        ClearAll();

        WeekInitData weekInitData = _isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        if (weekInitData == null) return;

        int length = WholeTurnLength;
        int third = Mathf.Max(1, length / 3);
        RegisterWeekCases(weekInitData.hpnCasesEarly, 1, third);
        RegisterWeekCases(weekInitData.hpnCasesMid, third + 1, third * 2);
        RegisterWeekCases(weekInitData.hpnCasesLate, third * 2 + 1, length);

        // The week's story happenings come at their spec events' turns.
        if (weekInitData.useSpecEvent)
        {
            foreach (StageSpecEventData specEvent in TableDataManager.Instance.FindStageSpecEventDatas(weekInitData.uName))
            {
                if (specEvent.eventType != StageEventType.HAPPENING) continue;
                int targetTurn = specEvent.TargetTurn;
                foreach (string uName in specEvent.TargetObjNames)
                {
                    MakeHpnCaseAndAddToDrawnTable(uName, targetTurn);
                }
            }
        }

        // The local happening reserved in the lobby comes at the stage's first turn.
        int reservedUID = _isFreeMode ? 0 : RecordDataManager.Instance.RecordData.reservedHpnUID;
        if (reservedUID != 0) MakeHpnCaseAndAddToDrawnTable(TableDataManager.Instance.FindHappeningCaseData(reservedUID).uName, 1);
    }

    private void RegisterWeekCases(string caseUNames, int firstTurn, int lastTurn)
    {
        if (string.IsNullOrEmpty(caseUNames)) return;
        lastTurn = Mathf.Max(firstTurn, lastTurn);
        foreach (string uName in caseUNames.Split(DIConstants.SeparatorChar))
        {
            MakeHpnCaseAndAddToDrawnTable(uName, Random.Range(firstTurn, lastTurn + 1));
        }
    }

    public void InitHpnCaseDrawnTableOnQuickLoad(int dayIndex)
    {
        ClearAll();
        StageView.Instance.UIHpnCardList.ClearHpnCardsWhenQuickLoad();

        // Free mode keeps its day slots in StageSaveManager, the story in RecordDataManager.
        SaveInfo_HpnCase[] caseInfos;
        SaveInfo_HpnItem[] itemInfos;
        SaveInfo_HpnIdsPerTurn drawIds;
        short[] reactIds;
        if (_isFreeMode)
        {
            StageDailyRecordData slot = StageSaveManager.Instance.AutosaveData[dayIndex];
            caseInfos = slot.hpnCaseInfos;
            itemInfos = slot.hpnItemInfos;
            drawIds = slot.hpnDrawIds;
            reactIds = slot.drawnReactHpnIds;
        }
        else
        {
            caseInfos = RecordDataManager.Instance.QuickLoadStageData_hpnCases(dayIndex);
            itemInfos = RecordDataManager.Instance.QuickLoadStageData_hpnItems(dayIndex);
            drawIds = RecordDataManager.Instance.QuickLoadStageData_hpnDrawIds(dayIndex);
            reactIds = RecordDataManager.Instance.QuickLoadStageData_drawnReactHpnIds(dayIndex);
        }

        if (reactIds != null) _drawnReactHpnIDs.AddRange(reactIds);

        List<HappeningCase> restored = new List<HappeningCase>();
        int itemIndex = 0;
        if (caseInfos != null)
        {
            foreach (SaveInfo_HpnCase caseInfo in caseInfos)
            {
                HappeningCase hpnCase = new HappeningCase();
                hpnCase.Init(caseInfo, itemInfos, ref itemIndex);
                if (hpnCase.UName == null) continue;
                restored.Add(hpnCase);
            }
        }

        // Cases go back on their turns by the saved table, in order, one for each name.
        List<HappeningCase> unplaced = new List<HappeningCase>(restored);
        if (drawIds.hpnCaseUNames != null)
        {
            for (int turn = 0; turn < drawIds.hpnCaseUNames.Length && turn < _hpnDrawTable.Length; ++turn)
            {
                if (string.IsNullOrEmpty(drawIds.hpnCaseUNames[turn])) continue;
                foreach (string uName in drawIds.hpnCaseUNames[turn].Split(DIConstants.SeparatorChar))
                {
                    HappeningCase hpnCase = unplaced.Find(x => x.UName == uName);
                    if (hpnCase == null) continue;
                    unplaced.Remove(hpnCase);
                    _hpnDrawTable[turn].Add(hpnCase);
                }
            }
        }
        _allHpnCases.AddRange(restored);

        // The loaded day starts before its first draw.
        _lastDrawnTurn = CurTurnCount - 1;

        foreach (HappeningCase hpnCase in restored)
        {
            if (hpnCase.IsDrawed && IsCardNeeded(hpnCase))
            {
                CreateHpnCard(hpnCase);
            }
        }
        StageView.Instance.UIHpnCardList.RepositionCardGrid();
    }

    private void ClearAll()
    {
        _allHpnCases.Clear();
        _justDrawedHpnCases.Clear();
        _drawnReactHpnIDs.Clear();
        _isOnHpnProgress = false;
        _lastDrawnTurn = 0;

        int length = WholeTurnLength;
        _hpnDrawTable = new List<HappeningCase>[length];
        for (int i = 0; i < length; ++i)
        {
            _hpnDrawTable[i] = new List<HappeningCase>();
        }
    }

    #endregion

    #region Register

    private HappeningCase CreateHpnCase(string hpnCaseUName, string unitSpawnID, bool isUnitHpn)
    {
        if (string.IsNullOrEmpty(hpnCaseUName)) return null;

        HappeningCaseData data = TableDataManager.Instance.FindHappeningCaseData(hpnCaseUName);
        if (data == null)
        {
            Debug.Log($"Error - Not Found HappeningCaseData : {hpnCaseUName}");
            return null;
        }

        HappeningCase hpnCase = new HappeningCase();
        hpnCase.Init(data, unitSpawnID, isUnitHpn);
        return hpnCase;
    }

    private bool AddToDrawnTable(HappeningCase hpnCase, int targetTurn)
    {
        if (hpnCase == null) return false;
        if (targetTurn < 1 || targetTurn > _hpnDrawTable.Length)
        {
            Debug.Log($"[HPN] {hpnCase.UName} - turn {targetTurn} is out of this stage");
            return false;
        }

        _hpnDrawTable[targetTurn - 1].Add(hpnCase);
        _allHpnCases.Add(hpnCase);
        return true;
    }

    public void MakeHpnCaseAndAddToDrawnTable(string hpnCaseUName, int targetTurn)
    {
        AddToDrawnTable(CreateHpnCase(hpnCaseUName, null, false), targetTurn);
    }

    /// <summary>
    /// A regular case (rumor, black market) that is not yet drawn is not put on the table twice.
    /// </summary>
    public void RegisterRegularHpnToDrawnTable(string hpnCaseUName, int targetTurn)
    {
        if (string.IsNullOrEmpty(hpnCaseUName)) return;
        if (targetTurn >= 1 && targetTurn <= _hpnDrawTable.Length
            && _hpnDrawTable[targetTurn - 1].Exists(x => x.UName == hpnCaseUName))
        {
            return;
        }
        MakeHpnCaseAndAddToDrawnTable(hpnCaseUName, targetTurn);
    }

    /// <summary>
    /// Draws a regular case at once. Fails if the same case is still open or its data is missing.
    /// </summary>
    public bool DirectCreateRegularHpn(string hpnCaseUName)
    {
        if (_allHpnCases.Exists(x => x.UName == hpnCaseUName && x.IsDrawed
                                    && (x.State == HpnCaseState.NORMAL || x.State == HpnCaseState.RESERVED)))
        {
            return false;
        }

        HappeningCase hpnCase = CreateHpnCase(hpnCaseUName, null, false);
        if (!AddToDrawnTable(hpnCase, Mathf.Clamp(CurTurnCount, 1, _hpnDrawTable.Length)))
        {
            return false;
        }

        DrawHpnCase(hpnCase);
        StageView.Instance.UIHpnCardList.RepositionCardGrid(PhaseManager.Instance.CurrentType);
        return true;
    }

    /// <summary>
    /// A case given by a visitor's entrance; the ID is the case's uid, drawn on the next turn.
    /// </summary>
    public void RegisterEnterHpnToDrawnTable(int hpnCaseUID)
    {
        HappeningCaseData data = TableDataManager.Instance.FindHappeningCaseData(hpnCaseUID);
        if (data == null)
        {
            Debug.Log($"Not Valid Data To Find EnterHpn : {hpnCaseUID}");
            return;
        }
        MakeHpnCaseAndAddToDrawnTable(data.uName, CurTurnCount + 1);
    }

    /// <summary>
    /// A reaction or an adventurer's own case for the visitor with the spawn ID. It is drawn on
    /// this turn when this turn's draw is still to come, else on the next.
    /// </summary>
    public void RegisterReactHpnOrUnitHpnCase(string hpnCaseUName, string unitSpawnID, bool isUnitHpn)
    {
        int targetTurn = _lastDrawnTurn >= CurTurnCount ? CurTurnCount + 1 : CurTurnCount;
        AddToDrawnTable(CreateHpnCase(hpnCaseUName, unitSpawnID, isUnitHpn), targetTurn);
    }

    /// <summary>
    /// Each facility and room in use this period may react with a case on one of its visitors,
    /// by the table weights against the weight of no case. A kind of reaction happens once a day.
    /// </summary>
    public void CalculateReactHpnCase()
    {
        foreach (FacilTile facil in InnTileManager.Instance.GetBeUsedFacilsOnCurPeriod)
        {
            string caseUName = PickReactHpn(facil.CountNoHpn, facil.DictReactedHpnInfos);
            if (caseUName == null) continue;
            string visitorSID = facil.ChooseVisitorAndRecordOccurHpnOnCurPeriod();
            RegisterReactHpn(caseUName, visitorSID);
        }
        foreach (RoomTile room in InnTileManager.Instance.GetStayingRoomsOnCurPeriod)
        {
            // A room reacts only on a guest that a reaction can fall on (the room's own count of them).
            if (room.CurStayingGuestCountForReactHpn(_isFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay) == 0) continue;
            string caseUName = PickReactHpn(room.CountNoHpn, room.DictReactedHpnInfos);
            if (caseUName == null) continue;
            string visitorSID = room.ChooseVisitorAndRecordOccurHpnOnCurPeriod();
            RegisterReactHpn(caseUName, visitorSID);
        }
    }

    private string PickReactHpn(int weightOfNoHpn, Dictionary<string, int> weights)
    {
        if (weights == null || weights.Count == 0) return null;

        int total = Mathf.Max(0, weightOfNoHpn);
        foreach (var pair in weights) total += pair.Value;
        if (total <= 0) return null;

        int roll = Random.Range(0, total);
        foreach (var pair in weights)
        {
            if (roll < pair.Value) return pair.Key;
            roll -= pair.Value;
        }
        return null;
    }

    private void RegisterReactHpn(string caseUName, string visitorSID)
    {
        if (visitorSID == null) return;

        HappeningCaseData data = TableDataManager.Instance.FindHappeningCaseData(caseUName);
        if (data == null) return;
        if (data.reactTypeID != 0 && _drawnReactHpnIDs.Contains(data.reactTypeID)) return;

        if (data.reactTypeID != 0) _drawnReactHpnIDs.Add(data.reactTypeID);
        RegisterReactHpnOrUnitHpnCase(caseUName, visitorSID, false);
    }

    /// <summary>
    /// At night the reactions of the day may happen again the next day.
    /// </summary>
    public void ResetDataForReactedHpn(bool isNight)
    {
        if (isNight)
        {
            _drawnReactHpnIDs.Clear();
        }
    }

    #endregion

    #region Draw

    public void DrawHpnCaseAndCreatHpnCardOnThisTurn()
    {
        _justDrawedHpnCases.Clear();

        int turn = CurTurnCount;
        _lastDrawnTurn = turn;
        if (turn < 1 || turn > _hpnDrawTable.Length) return;

        foreach (HappeningCase hpnCase in _hpnDrawTable[turn - 1])
        {
            if (hpnCase.IsDrawed) continue;
            DrawHpnCase(hpnCase);
        }

        if (_justDrawedHpnCases.Count > 0)
        {
            StageView.Instance.UIHpnCardList.RepositionCardGrid(PhaseManager.Instance.CurrentType);
        }
    }

    private void DrawHpnCase(HappeningCase hpnCase)
    {
        hpnCase.Draw();
        _justDrawedHpnCases.Add(hpnCase);
        if (IsCardNeeded(hpnCase))
        {
            CreateHpnCard(hpnCase);
        }
    }

    private bool IsCardNeeded(HappeningCase hpnCase)
    {
        if (!hpnCase.UseHpnCard) return false;
        if (hpnCase.State == HpnCaseState.EXPIRED) return false;
        if (hpnCase.State == HpnCaseState.COPED && hpnCase.CurProgressingItem == null) return false;
        return true;
    }

    private void CreateHpnCard(HappeningCase hpnCase)
    {
        GameObject cardObj = StageView.Instance.UIHpnCardList.CreateHpnCardObj();
        cardObj.GetComponent<UIHappeningCard>().SetHpnCase(hpnCase);
    }

    /// <summary>
    /// One entry per turn: the names of the cases of that turn joined with the separator, or null.
    /// </summary>
    public string[] GetHpnDrawIDsPerTurn()
    {
        string[] ids = new string[_hpnDrawTable.Length];
        for (int i = 0; i < _hpnDrawTable.Length; ++i)
        {
            if (_hpnDrawTable[i].Count > 0)
            {
                ids[i] = string.Join(DIConstants.SeparatorChar.ToString(), _hpnDrawTable[i].ConvertAll(x => x.UName));
            }
        }
        return ids;
    }

    public void UpdateAllHpnCardUI()
    {
        StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();
    }

    public void ChangeHpnProgressBool(bool isOnProgress)
    {
        _isOnHpnProgress = isOnProgress;
    }

    public void WrapupHpnCasesInGameData()
    {
        foreach (HappeningCase hpnCase in DrawnHpnCases)
        {
            hpnCase.WrapUp();
        }
        _justDrawedHpnCases.Clear();
    }

    #endregion

    #region Find

    private List<HappeningItem> FindItems(System.Predicate<HappeningItem> match)
    {
        List<HappeningItem> result = new List<HappeningItem>();
        foreach (HappeningCase hpnCase in _allHpnCases)
        {
            if (!hpnCase.IsDrawed) continue;
            if (hpnCase.HpnWhenDrawed != null && match(hpnCase.HpnWhenDrawed)) result.Add(hpnCase.HpnWhenDrawed);
            if (hpnCase.HpnWhenCoped != null)
            {
                foreach (HappeningItem item in hpnCase.HpnWhenCoped)
                {
                    if (match(item)) result.Add(item);
                }
            }
            if (hpnCase.HpnAtExpiration != null && match(hpnCase.HpnAtExpiration)) result.Add(hpnCase.HpnAtExpiration);
        }
        return result;
    }

    private List<HappeningCase> FindMustCopedHpns()
    {
        return _allHpnCases.FindAll(x => x.IsDrawed && x.State == HpnCaseState.NORMAL
                                         && x.RemainedTurn <= 0 && x.HpnAtExpiration != null);
    }

    /// <summary>
    /// Points the player at the first card that must be answered this turn.
    /// </summary>
    public void InformMustCopedHpns()
    {
        List<HappeningCase> mustCoped = FindMustCopedHpns();
        if (mustCoped.Count == 0) return;
        StageView.Instance.UIHpnCardList.HoverHpnCardButton(mustCoped[0]);
    }

    public List<HappeningCase> GetReservedHpnCases()
    {
        return _allHpnCases.FindAll(x => x.IsDrawed && x.State == HpnCaseState.RESERVED);
    }

    public List<HappeningCase> GetReservedHpnCasesWithNeedTripItem()
    {
        return GetReservedHpnCases().FindAll(x => x.CurReservedHpnItem?.NeedTrip ?? false);
    }

    public bool HasOccuredHpn(string hpnCaseUName)
    {
        return _allHpnCases.Exists(x => x.UName == hpnCaseUName && x.IsDrawed);
    }
    public bool HasReservedHpn(string hpnCaseUName)
    {
        return _allHpnCases.Exists(x => x.UName == hpnCaseUName && x.IsDrawed && x.State == HpnCaseState.RESERVED);
    }
    public bool HasNormalHpn(string hpnCaseUName)
    {
        return _allHpnCases.Exists(x => x.UName == hpnCaseUName && x.IsDrawed && x.State == HpnCaseState.NORMAL);
    }

    public string FindRerservedItemName(string hpnCaseUName)
    {
        HappeningCase hpnCase = _allHpnCases.Find(x => x.UName == hpnCaseUName && x.IsDrawed && x.State == HpnCaseState.RESERVED);
        return hpnCase?.CurReservedHpnItem?.UName;
    }

    /// <summary>
    /// Name of the choice taken in the case: the one in progress, or also a finished one when
    /// includeDone is set.
    /// </summary>
    public string FindCopedItemName(string hpnCaseUName, bool includeDone)
    {
        HappeningItem item = FindCopedItem(hpnCaseUName, includeDone);
        return item?.UName;
    }

    public bool IsOccurResultB(string hpnCaseUName, bool includeDone)
    {
        HappeningItem item = FindCopedItem(hpnCaseUName, includeDone);
        return item != null && item.IsResultB;
    }

    private HappeningItem FindCopedItem(string hpnCaseUName, bool includeDone)
    {
        HappeningCase hpnCase = _allHpnCases.Find(x => x.UName == hpnCaseUName && x.State == HpnCaseState.COPED);
        if (hpnCase == null) return null;
        return hpnCase.CurProgressingItem ?? (includeDone ? hpnCase.CurDoneCopedItem : null);
    }

    /// <summary>
    /// The case whose choice with this name is in progress.
    /// </summary>
    public HappeningCase FindInProgressHpnItem(string hpnItemUName)
    {
        return _allHpnCases.Find(x => x.CurProgressingItem?.UName == hpnItemUName);
    }

    #endregion
}
