/*
 * Keeps a list of timeline events, each tied by reference to the skill, happening choice or
 * happening case it came from, and redraws every cell from that list after each change. The
 * Select, Reserve, FirmUp and Cancel calls only edit the list and its states. RefreshCells then
 * resets each cell's TimelineCellEvents and TimelineCellReturnWorkers components, fills them from
 * the events and shows them with pooled items. Cells must exist first, so Init or
 * ResetTimelineToTargetTurn comes before any event call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage's timeline: one cell per turn of the week. Skills and happening choices put their
/// events on the cells they last over, and the workers they use on the cell where those workers
/// come back; each keeps its state (selected, reserved, in use) until it is cancelled or the
/// timeline is cleared. PlayMovingTimeline slides the row to the current turn; IsEndAction is
/// false while it moves.
/// </summary>
public class UITimelineTable : MonoBehaviour
{
    /// <summary>
    /// One entry per source object. It covers the turns from startTurn up to startTurn + duration -
    /// 1, and a worker marker goes on startTurn + duration when hasWorker is set. Callers always
    /// pass a duration of at least 1.
    /// </summary>
    private class TimelineEvent
    {
        public object source;
        public TlcEventType eventType;
        public string eventName;
        public string iconName;
        public int startTurn;
        public int duration;
        public TlcWorkerState state;
        public bool hasWorker;
        public TlcWorkerInfo workerInfo;
    }

    [SerializeField] private Transform _cellRoot;
    [SerializeField] private GameObject _refCell;
    [SerializeField] private TimelineCellEventItem _refEventItem;
    [SerializeField] private TimelineCellReturnWorkerItem _refWorkerItem;
    [SerializeField] private float _cellWidth = 120f;
    [SerializeField] private float _moveTime = 0.4f;

    private List<GameObject> _cells = new List<GameObject>();
    private List<TimelineEvent> _events = new List<TimelineEvent>();
    /// <summary>
    /// Item pools per cell, keyed by the cell object. They only grow, and items past the cell's
    /// current count are hidden rather than destroyed. BuildCells empties them together with the
    /// cells.
    /// </summary>
    private Dictionary<GameObject, List<TimelineCellEventItem>> _eventItems = new Dictionary<GameObject, List<TimelineCellEventItem>>();
    private Dictionary<GameObject, List<TimelineCellReturnWorkerItem>> _workerItems = new Dictionary<GameObject, List<TimelineCellReturnWorkerItem>>();
    /// <summary>
    /// At most one mark per cell, made on demand and then only hidden or shown.
    /// </summary>
    private Dictionary<GameObject, GameObject> _simpleEventMarks = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// True whenever no slide is running; only MoveRoutine's start sets it false.
    /// </summary>
    private bool _isEndAction = true;
    private Coroutine _moveRoutine;

    public bool IsEndAction { get { return _isEndAction; } }

    #region Init
    /// <summary>
    /// Builds one cell per turn of the week, with no events.
    /// </summary>
    public void Init()
    {
        // Clearing first stops any slide and drops all events. BuildCells then destroys the old
        // cells and makes fresh ones, and turn 1 puts the row at x = 0.
        ClearTimelineDatas();
        BuildCells(CommonMethods.TurnLenOnWeek);
        SetRowPosition(1);
    }

    public void InitTimelineWhenNextWeek_FM()
    {
        Init();
    }

    public void ClearTimelineDatas()
    {
        StopMoving();
        _events.Clear();
        RefreshCells();
        HideAllSimpleEvent();
    }

    /// <summary>
    /// After a quick load: no events are kept, and the row stands at the loaded turn.
    /// </summary>
    public void ResetTimelineToTargetTurn(int targetTurn)
    {
        StopMoving();
        _events.Clear();
        // Cells are rebuilt only when their count differs from the week's length; otherwise they
        // and their pooled items are reused, and old marks are only hidden.
        if (_cells.Count != CommonMethods.TurnLenOnWeek)
            BuildCells(CommonMethods.TurnLenOnWeek);
        RefreshCells();
        HideAllSimpleEvent();
        SetRowPosition(targetTurn);
    }

    /// <summary>
    /// Puts back the drawn happenings still open at the loaded turn, each over the turns it has
    /// left.
    /// </summary>
    public void SetTimelineDrawnEventWhenQuickLoad(int curTurn)
    {
        foreach (HappeningCase hpnCase in HappeningCaseManager.Instance.AllHpnCasesOnTimeTable)
        {
            // Only drawn, visible cases still in the NORMAL or RESERVED state are put back.
            if (hpnCase == null || !hpnCase.IsDrawed || hpnCase.IsHidden)
                continue;
            if (hpnCase.State != HpnCaseState.NORMAL && hpnCase.State != HpnCaseState.RESERVED)
                continue;

            // The case starts at the loaded turn and runs for the turns it has left. A case with 0
            // turns left still gets one cell, and 3 left at turn 2 fills cells 2 to 4. No worker
            // is set, so no return marker is drawn for it.
            TimelineEvent tlEvent = FindOrAddEvent(hpnCase, TlcEventType.HpnCase, hpnCase.L10N_Title, curTurn, Mathf.Max(1, hpnCase.RemainedTurn));
            // The state is set directly instead of through SetState, so the cells are redrawn once
            // after the loop rather than once per case.
            tlEvent.state = TlcWorkerState.USING;
        }
        RefreshCells();
    }
    #endregion

    #region Events
    public void SelectEvents(BattleSkill skill, int turnOffset = 0)
    {
        // Example: at turn 3 with turnOffset 1 and CostDuration 2, the skill fills cells 4 and 5
        // and its workers come back on cell 6. Selecting the same skill again moves its event
        // instead of adding a second one.
        TimelineEvent tlEvent = FindOrAddEvent(skill, TlcEventType.Skill, skill.L10N_Name,
            CommonMethods.CurTurnCount + turnOffset, Mathf.Max(1, skill.CostDuration));
        // SetWorker must come before SetState. SetWorker builds a new workerInfo, which would drop
        // a state written into the old one, and SetState is the step that redraws.
        SetWorker(tlEvent, CommonMethods.ConvertCostTypeToWorkerType(skill.CostType), skill.CostValue);
        SetState(tlEvent, TlcWorkerState.SELECTED);
    }

    public void SelectEvents(MoveSkill skill)
    {
        // A move skill runs for its AreaDuration from the current turn and has no turn offset.
        TimelineEvent tlEvent = FindOrAddEvent(skill, TlcEventType.Skill, skill.L10N_Name,
            CommonMethods.CurTurnCount, Mathf.Max(1, skill.AreaDuration));
        SetWorker(tlEvent, CommonMethods.ConvertCostTypeToWorkerType(skill.CostType), skill.CostValue);
        SetState(tlEvent, TlcWorkerState.SELECTED);
    }

    /// <summary>
    /// A happening choice uses up to four worker costs, all coming back together when it ends.
    /// </summary>
    public void SelectEvents(HappeningItem hpnItem)
    {
        TimelineEvent tlEvent = FindOrAddEvent(hpnItem, TlcEventType.HpnItem, hpnItem.L10N_ButtonTitle,
            CommonMethods.CurTurnCount, Mathf.Max(1, hpnItem.Duration));
        SetWorkers(tlEvent, hpnItem);
        SetState(tlEvent, TlcWorkerState.SELECTED);
    }

    /// <summary>
    /// Cancelling a selected or a reserved event does the same thing: the event is removed and the
    /// cells are redrawn.
    /// </summary>
    public void CancelSelectedEvents(BattleSkill skill) { RemoveEvent(skill); }
    public void CancelSelectedEvents(MoveSkill skill) { RemoveEvent(skill); }

    /// <summary>
    /// Reserving a source that has no event does nothing, since SetState ignores null.
    /// </summary>
    public void ReserveEvents(BattleSkill skill) { SetState(FindEvent(skill), TlcWorkerState.RESERVED); }
    public void ReserveEvents(MoveSkill skill) { SetState(FindEvent(skill), TlcWorkerState.RESERVED); }
    public void ReserveEvents(HappeningItem hpnItem) { SetState(FindEvent(hpnItem), TlcWorkerState.RESERVED); }

    public void CancelReservedEvents(BattleSkill skill) { RemoveEvent(skill); }
    public void CancelReservedEvents(MoveSkill skill) { RemoveEvent(skill); }
    public void CancelReservedEvents(HappeningItem hpnItem) { RemoveEvent(hpnItem); }

    /// <summary>
    /// An event not on the timeline yet (for example after a load) is put on first.
    /// </summary>
    public void FirmUpEvents(BattleSkill skill, int turnOffset = 0)
    {
        // Here the event is added as SELECTED and then set to USING, so the cells are redrawn
        // twice.
        if (FindEvent(skill) == null)
            SelectEvents(skill, turnOffset);
        SetState(FindEvent(skill), TlcWorkerState.USING);
    }

    public void FirmUpEvents(MoveSkill skill)
    {
        if (FindEvent(skill) == null)
            SelectEvents(skill);
        SetState(FindEvent(skill), TlcWorkerState.USING);
    }

    public void FirmUpEvents(HappeningItem hpnItem)
    {
        if (FindEvent(hpnItem) == null)
            SelectEvents(hpnItem);
        SetState(FindEvent(hpnItem), TlcWorkerState.USING);
    }
    #endregion

    #region Simple events
    public void HideAllSimpleEvent()
    {
        foreach (GameObject mark in _simpleEventMarks.Values)
        {
            if (mark != null)
                mark.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the current turn's cell with the anise event.
    /// </summary>
    public void SetAniseEventThisTurn()
    {
        // Turns outside the built cells are ignored.
        GameObject cell = GetCell(CommonMethods.CurTurnCount);
        if (cell == null)
            return;

        if (!_simpleEventMarks.TryGetValue(cell, out GameObject mark) || mark == null)
        {
            // The mark is an empty child object of the cell. Because it is a child, it is
            // destroyed with its cell when the cells are rebuilt.
            mark = new GameObject("AniseEventMark");
            mark.transform.SetParent(cell.transform);
            mark.transform.localScale = Vector3.one;
            mark.transform.localPosition = Vector3.zero;
            _simpleEventMarks[cell] = mark;
        }
        mark.SetActive(true);
    }
    #endregion

    #region Moving
    /// <summary>
    /// Slides the row so the given turn's cell comes to the front; IsEndAction turns true when it
    /// arrives.
    /// </summary>
    public void PlayMovingTimeline(int curTurn)
    {
        // Stopping first lets a new call interrupt a slide still in progress; the new slide starts
        // from wherever the row stopped.
        StopMoving();
        _isEndAction = false;
        _moveRoutine = StartCoroutine(MoveRoutine(curTurn));
    }

    private IEnumerator MoveRoutine(int curTurn)
    {
        // The start and end positions are fixed when the slide begins, so a later change to
        // _cellWidth doesn't affect a slide already running.
        Transform root = RowRoot;
        Vector3 from = root.localPosition;
        Vector3 to = GetRowPosition(curTurn, from);

        float timer = 0f;
        while (timer < _moveTime)
        {
            // The routine waits a frame before each step and clamps the fraction. With _moveTime
            // 0.4, the row is halfway after 0.2 seconds, and the final line snaps it exactly onto
            // the target.
            yield return null;
            timer += Time.deltaTime;
            root.localPosition = Vector3.Lerp(from, to, Mathf.Clamp01(timer / _moveTime));
        }

        root.localPosition = to;
        _moveRoutine = null;
        _isEndAction = true;
    }

    private void StopMoving()
    {
        if (_moveRoutine != null)
        {
            StopCoroutine(_moveRoutine);
            _moveRoutine = null;
        }
        _isEndAction = true;
    }

    private void SetRowPosition(int turn)
    {
        Transform root = RowRoot;
        root.localPosition = GetRowPosition(turn, root.localPosition);
    }

    private Vector3 GetRowPosition(int turn, Vector3 cur)
    {
        // Moves the row left by one cell width per turn after the first. Turn 4 with width 120
        // gives x = -360, so cell 4 at local x 360 lands at the root's origin. Turns below 1 count
        // as 1, and y and z are kept.
        return new Vector3(-(Mathf.Max(1, turn) - 1) * _cellWidth, cur.y, cur.z);
    }

    /// <summary>
    /// Falls back to this object's own transform when no cell root is assigned.
    /// </summary>
    private Transform RowRoot { get { return _cellRoot != null ? _cellRoot : transform; } }
    #endregion

    #region Event list
    private TimelineEvent FindEvent(object source)
    {
        // Matches by reference only, so two distinct source objects are always separate events,
        // even if they compare equal.
        return _events.Find(x => ReferenceEquals(x.source, source));
    }

    /// <summary>
    /// An existing event keeps its state, hasWorker and workerInfo; only its type, name, icon and
    /// turns are overwritten. A null name becomes an empty string. The icon is reset to the default
    /// here and replaced by SetWorker when a worker is set.
    /// </summary>
    private TimelineEvent FindOrAddEvent(object source, TlcEventType eventType, string eventName, int startTurn, int duration)
    {
        TimelineEvent tlEvent = FindEvent(source);
        if (tlEvent == null)
        {
            tlEvent = new TimelineEvent { source = source };
            _events.Add(tlEvent);
        }

        tlEvent.eventType = eventType;
        tlEvent.eventName = eventName ?? "";
        tlEvent.iconName = "timeline_event_default";
        tlEvent.startTurn = startTurn;
        tlEvent.duration = duration;
        return tlEvent;
    }

    private void SetWorker(TimelineEvent tlEvent, WorkerType workerType, int cost)
    {
        // A cost of 0 or a NONE worker type means no return marker. The workerInfo is still
        // rebuilt, so SetState always has one to write into.
        tlEvent.hasWorker = workerType != WorkerType.NONE && cost > 0;
        tlEvent.workerInfo = new TlcWorkerInfo
        {
            eventType = tlEvent.eventType,
            eventName = tlEvent.eventName,
            workerType1 = workerType,
            workerCost1 = cost,
            workerType2 = WorkerType.NONE,
            workerType3 = WorkerType.NONE,
            workerType4 = WorkerType.NONE,
        };
        if (tlEvent.hasWorker)
            tlEvent.iconName = DICommonResourceNames.GetSpriteCommonIconName_WorkerType((int)workerType);
    }

    private void SetWorkers(TimelineEvent tlEvent, HappeningItem hpnItem)
    {
        (WorkerType type, int cost)[] costs =
        {
            ToWorkerCost(hpnItem.CostType1, hpnItem.CostValue1),
            ToWorkerCost(hpnItem.CostType2, hpnItem.CostValue2),
            ToWorkerCost(hpnItem.CostType3, hpnItem.CostValue3),
            ToWorkerCost(hpnItem.CostType4, hpnItem.CostValue4),
        };

        // ToWorkerCost already turns non-worker and zero costs into NONE, so one real worker cost
        // is enough to give a return marker. The icon stays at the default for happening choices.
        tlEvent.hasWorker = false;
        foreach (var c in costs)
            tlEvent.hasWorker |= c.type != WorkerType.NONE;

        tlEvent.workerInfo = new TlcWorkerInfo
        {
            eventType = tlEvent.eventType,
            eventName = tlEvent.eventName,
            workerType1 = costs[0].type, workerCost1 = costs[0].cost,
            workerType2 = costs[1].type, workerCost2 = costs[1].cost,
            workerType3 = costs[2].type, workerCost3 = costs[2].cost,
            workerType4 = costs[3].type, workerCost4 = costs[3].cost,
        };
    }

    /// <summary>
    /// Costs that aren't paid with workers (gold, tokens) have no worker.
    /// </summary>
    private static (WorkerType, int) ToWorkerCost(CostType costType, int cost)
    {
        // Only these five cost types map to workers, and only when the cost is above 0; anything
        // else gives (NONE, 0).
        switch (costType)
        {
            case CostType.WISPIE:
            case CostType.SARA:
            case CostType.BUTTER:
            case CostType.BAMI:
            case CostType.MAY:
                return cost > 0 ? (CommonMethods.ConvertCostTypeToWorkerType(costType), cost) : (WorkerType.NONE, 0);
            default:
                return (WorkerType.NONE, 0);
        }
    }

    /// <summary>
    /// A null event changes nothing and skips the redraw.
    /// </summary>
    private void SetState(TimelineEvent tlEvent, TlcWorkerState state)
    {
        if (tlEvent == null)
            return;

        // The state is kept twice: RefreshCells reads tlEvent.state for the event item and
        // workerInfo.tlcWorkerState for the returning-worker items.
        tlEvent.state = state;
        tlEvent.workerInfo.tlcWorkerState = state;
        RefreshCells();
    }

    private void RemoveEvent(object source)
    {
        // Removes every event with this source. If none is found, the cells are still redrawn.
        _events.RemoveAll(x => ReferenceEquals(x.source, source));
        RefreshCells();
    }
    #endregion

    #region Cells
    private void BuildCells(int turnLength)
    {
        // Old cells are dropped from the lists right away, so a RefreshCells run before Unity
        // finishes destroying them never touches them.
        foreach (GameObject cell in _cells)
        {
            if (cell != null)
                Destroy(cell);
        }
        _cells.Clear();
        _eventItems.Clear();
        _workerItems.Clear();
        _simpleEventMarks.Clear();

        for (int i = 0; i < turnLength; i++)
        {
            // Cells are named Cell_01, Cell_02 and so on and placed one width apart from x = 0.
            // Without a template they are empty objects.
            GameObject cell = _refCell != null ? Instantiate(_refCell) : new GameObject();
            cell.name = $"Cell_{i + 1:00}";
            cell.transform.SetParent(RowRoot);
            cell.transform.localScale = Vector3.one;
            cell.transform.localPosition = new Vector3(i * _cellWidth, 0f, 0f);
            cell.SetActive(true);

            // RefreshCells reads both components from every cell without a null check, so each
            // cell must have them even if the template lacks them.
            if (cell.GetComponent<TimelineCellEvents>() == null)
                cell.AddComponent<TimelineCellEvents>();
            if (cell.GetComponent<TimelineCellReturnWorkers>() == null)
                cell.AddComponent<TimelineCellReturnWorkers>();

            _cells.Add(cell);
            _eventItems[cell] = new List<TimelineCellEventItem>();
            _workerItems[cell] = new List<TimelineCellReturnWorkerItem>();
        }
    }

    /// <summary>
    /// Cells are numbered by turn from 1.
    /// </summary>
    private GameObject GetCell(int turn)
    {
        // Turns outside 1 to the cell count return null, and callers skip them. An event running
        // past the last cell is cut off there, and its workers get no marker when their return
        // turn is beyond the week.
        if (turn < 1 || turn > _cells.Count)
            return null;
        return _cells[turn - 1];
    }

    /// <summary>
    /// Rebuilds every cell's event and returning-worker lists from the events, then their items.
    /// </summary>
    private void RefreshCells()
    {
        foreach (GameObject cell in _cells)
        {
            cell.GetComponent<TimelineCellEvents>().ResetTlcEvents();
            cell.GetComponent<TimelineCellReturnWorkers>().ResetTlcReturnWisps();
        }

        foreach (TimelineEvent tlEvent in _events)
        {
            TlcEventInfo info = new TlcEventInfo
            {
                eventType = tlEvent.eventType,
                uiState = tlEvent.state == TlcWorkerState.USING ? CommonUIState.Using : CommonUIState.Disabled,
                eventName = tlEvent.eventName,
                iconName = tlEvent.iconName,
            };

            for (int turn = tlEvent.startTurn; turn < tlEvent.startTurn + tlEvent.duration; turn++)
            {
                GameObject cell = GetCell(turn);
                if (cell != null)
                    cell.GetComponent<TimelineCellEvents>().AddTlcEvent(info);
            }

            // The workers come back on the turn after the event's last one.
            if (tlEvent.hasWorker)
            {
                GameObject returnCell = GetCell(tlEvent.startTurn + tlEvent.duration);
                if (returnCell != null)
                    returnCell.GetComponent<TimelineCellReturnWorkers>().AddTlcReturnWisp(tlEvent.workerInfo);
            }
        }

        // The items are updated only after every event has been added, so each cell's lists are
        // complete when its pool is sized.
        foreach (GameObject cell in _cells)
        {
            RefreshEventItems(cell);
            RefreshWorkerItems(cell);
        }
    }

    private void RefreshEventItems(GameObject cell)
    {
        List<TlcEventInfo> infos = cell.GetComponent<TimelineCellEvents>().TlcEventInfos;
        List<TimelineCellEventItem> items = _eventItems[cell];

        // The pool grows to match the cell's event count. Items beyond that count are hidden and
        // skipped below.
        while (items.Count < infos.Count)
            items.Add(CreateItem(_refEventItem, cell, "EventItem"));

        for (int i = 0; i < items.Count; i++)
        {
            bool isUsed = i < infos.Count;
            items[i].gameObject.SetActive(isUsed);
            if (!isUsed)
                continue;

            if (infos[i].uiState == CommonUIState.Using)
                items[i].FirmUpUsing(infos[i], true);
            else
                items[i].Reserve(infos[i], true);
        }
    }

    /// <summary>
    /// One item per returning worker type.
    /// </summary>
    private void RefreshWorkerItems(GameObject cell)
    {
        // Each worker type in an info becomes its own item. A happening choice with two worker
        // costs gives two items that share one info and event name.
        List<(TlcWorkerInfo info, WorkerType type)> workers = new List<(TlcWorkerInfo, WorkerType)>();
        foreach (TlcWorkerInfo info in cell.GetComponent<TimelineCellReturnWorkers>().TlcWispInfos)
        {
            if (info.workerType1 != WorkerType.NONE) workers.Add((info, info.workerType1));
            if (info.workerType2 != WorkerType.NONE) workers.Add((info, info.workerType2));
            if (info.workerType3 != WorkerType.NONE) workers.Add((info, info.workerType3));
            if (info.workerType4 != WorkerType.NONE) workers.Add((info, info.workerType4));
        }

        List<TimelineCellReturnWorkerItem> items = _workerItems[cell];
        while (items.Count < workers.Count)
        {
            TimelineCellReturnWorkerItem item = CreateItem(_refWorkerItem, cell, "WorkerItem");
            // Every new worker item is given a UITimelineCellReturnWorkerItem, which is added if
            // the template lacks it.
            if (item.GetComponent<UITimelineCellReturnWorkerItem>() == null)
                item.gameObject.AddComponent<UITimelineCellReturnWorkerItem>();
            items.Add(item);
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i >= workers.Count)
            {
                // Unused items are set to NONE and reset before hiding, so a later reuse starts
                // without their old look.
                items[i].Init(WorkerType.NONE);
                items[i].Reset();
                items[i].gameObject.SetActive(false);
                continue;
            }

            items[i].gameObject.SetActive(true);
            items[i].Init(workers[i].type);
            items[i].eventName = workers[i].info.eventName;
            switch (workers[i].info.tlcWorkerState)
            {
                case TlcWorkerState.SELECTED: items[i].Select(); break;
                case TlcWorkerState.RESERVED: items[i].Reserve(); break;
                // USING and any other state show the worker in its normal look.
                default: items[i].RefreshForNormal(); break;
            }
        }
    }

    private T CreateItem<T>(T refItem, GameObject cell, string itemName) where T : Component
    {
        T item;
        if (refItem != null)
        {
            // A template is cloned; without one, a new object is made with T added. Either way it
            // is parented to the cell at its origin with unit scale.
            item = Instantiate(refItem);
        }
        else
        {
            GameObject go = new GameObject(itemName);
            item = go.AddComponent<T>();
        }

        item.transform.SetParent(cell.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        return item;
    }
    #endregion
}
