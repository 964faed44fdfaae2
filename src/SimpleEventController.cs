/*
 * Counts visitors toward a simple event and draws one event from a filtered pool every tenth
 * visit. The pool is built per week from the table, using camp fame tiers in story mode or taking
 * every entry in free mode. Drawn items pile up until SupplySimpleEventResult applies all of their
 * results at once and clears them along with their timeline UI. Init or InitOnQuickLoad must run
 * before drawing, because they fill the pool and the shared empty happening case.
 */
using System.Collections.Generic;

using UnityEngine;

public class SimpleEventController : CountEventController
{
    public override int MAX_NUMBER { get { return 10; } }

    List<SimpleEventItemData> _sePools = null;

    List<SimpleEventItem> _drawedSimpleEvents = new List<SimpleEventItem>();
    public List<SimpleEventItem> DrawedSimpleEvents { get { return _drawedSimpleEvents; } }

    /// <summary>
    /// Counts the events drawn since the last clear, which is how many items from the end of the
    /// drawn list belong to the current batch.
    /// </summary>
    int _nDrawedEventsCount = 0;
    HappeningCase _emptyCaseForSE = null;

    public void Init(sbyte curWeekCount, sbyte byteCurDiff)
    {
        _difficulty = (DifficultyType)byteCurDiff;
        _emptyCaseForSE = EmptyHpnCaseForSimpleEvent;
        InitSimpleEventPoolsForThisStage(curWeekCount);
        onCountChanged?.Invoke(CurTickCount.ToString());
    }
    /// <summary>
    /// The saved tick count is restored as it was, and any drawn items are cleared, so a quick load
    /// starts with no pending events.
    /// </summary>
    public void InitOnQuickLoad(sbyte curWeekCount, int savedTickCount)
    {
        _tickCount = savedTickCount;
        _emptyCaseForSE = EmptyHpnCaseForSimpleEvent;
        InitSimpleEventPoolsForThisStage(curWeekCount);
        _nDrawedEventsCount = 0;
        ClearDrawdSeItems();
        onCountChanged?.Invoke(CurTickCount.ToString());
    }
    public bool NeedDrawSimpleEvent
    {
        get
        {
            return _nDrawedEventsCount > 0;
        }
    }
    public List<SimpleEventItem> GetCurrentSimpleEventsToday()
    {
        List<SimpleEventItem> list = new List<SimpleEventItem>();
        // Items are read from the end of the list, so the newest drawn event comes first.
        for (int i = 0; i < _nDrawedEventsCount; ++i)
        {
            list.Add(_drawedSimpleEvents[_drawedSimpleEvents.Count - i - 1]);
        }
        return list;
    }
    public void IncreaseTickCountAndDrawSimpleEvent(CharacterInStage visitor)
    {
        _tickCount += 1;
        // For example, the tenth call sets the count to 10, which resets it to 0 and draws once
        // from the visitor's camp.
        if (_tickCount >= MAX_NUMBER)
        {
            _tickCount = 0;
            onCountReachedToMax?.Invoke();

            SimpleEventItem drawedNewSEItem = DrawSimpleEvent(visitor.Camp);
            // When no pool entry fits, nothing is stored and the drawn count does not change.
            if (drawedNewSEItem != null)
            {
                _drawedSimpleEvents.Add(drawedNewSEItem);
                ++_nDrawedEventsCount;
            }
        }
        onCountChanged?.Invoke(CurTickCount.ToString());
    }
    private void InitSimpleEventPoolsForThisStage(sbyte curWeekCount)
    {
        // The pool is emptied first, so calling this again rebuilds it for the given week.
        if (_sePools == null) _sePools = new List<SimpleEventItemData>();
        else _sePools.Clear();

        List<SimpleEventItemData> wholeSEDatas = TableDataManager.Instance.GetAllSimpleEventCaseDatas();

        FameTier mouTier = InnManagerOnStage.Instance.CampStat_Mou.CurFameTier;
        FameTier seaTier = InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;

        FameTier curFameTier;
        bool innCondEvent;
        foreach (SimpleEventItemData item in wholeSEDatas)
        {
            // isAnise entries are skipped in every mode.
            if (item.isAnise) continue;     //EndCutSim Event는 제외한다 
            if (StageView.Instance.IsFreeMode) _sePools.Add(item);
            else
            {
                switch (item.campType)
                {
                    case CampType.MOUNTAIN:
                        curFameTier = mouTier; innCondEvent = false;
                        break;
                    case CampType.SEASIDE:
                        curFameTier = seaTier; innCondEvent = false;
                        break;
                    // Entries for neither camp are checked at the lowest tier, WOOD, with the inn
                    // condition flag set.
                    default:
                        curFameTier = FameTier.WOOD; innCondEvent = true;
                        break;
                }
                if (item.IsDrawble(curWeekCount, curFameTier, innCondEvent))
                    _sePools.Add(item);
            }
        }
    }

    //Count Event Data들을 정리해서 해당 턴에 나와야햘 객체를 옮겨 담는다. 
    private SimpleEventItem DrawSimpleEvent(CampType campOfLastVisitor)
    {
        // Any visitor whose camp is not mountain is matched against the seaside fame tier.
        FameTier curFameTier = (campOfLastVisitor == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou.CurFameTier : InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;

        // Entries for the visitor's camp always pass, while inn entries pass only when their tier
        // condition equals that camp's current tier.
        List<SimpleEventItemData> filtered = _sePools.FindAll(x => x.campType == campOfLastVisitor
                                                                || (x.campType == CampType.INN && x.fTierCond == curFameTier));
        if (filtered == null || filtered.Count == 0)
        {
            Debug.Log("There isn't Simple Event Data at all.");
            return null;
        }
        // Random.Range with integers leaves out the upper bound, so the index stays within the
        // filtered list.
        int index = filtered.Count == 1 ? 0 : Random.Range(0, filtered.Count);
        SimpleEventItem newSdEvt = new SimpleEventItem();
        // Every drawn item is given the same empty happening case built during Init.
        newSdEvt.Init(_emptyCaseForSE, filtered[index]);
        return newSdEvt;
    }

    HappeningCase EmptyHpnCaseForSimpleEvent
    {
        get
        {
            // A new case is built on each read, so Init and InitOnQuickLoad each keep their own
            // instance.
            HappeningCase emptyCase = new HappeningCase();
            emptyCase.Init(TableDataManager.Instance.FindHappeningCaseData("hpn_emptyForSimpleEvent"), null, false);
            return emptyCase;
        }
    }

    //Old Version은 SE생성 횟수에 따라 순차적으로 패널티를 받게 되어있었으나 수정된 버전은 터치 순서를 무시하고 
    //누적된 패널티를 다 합친 효과를 주는 식으로 코드를 짜둔다 ^^ 
    public void SupplySimpleEventResult()
    {
        if (_drawedSimpleEvents.Count == 0)
        {
            Debug.Log("Not Available Supply SE Reward");
            ClearDrawdSeItems();
            return;
        }

        foreach (SimpleEventItem item in _drawedSimpleEvents)
        {
            // Every pending item applies its result in list order, however many were drawn, before
            // everything is cleared.
            item.Result();
        }
        ClearDrawdSeItems();
    }
    public override void UpdateUI()
    {
        onCountChanged?.Invoke(CurTickCount.ToString());
    }

    public void ClearDrawdSeItems()
    {
        _nDrawedEventsCount = 0;
        _drawedSimpleEvents.Clear();
        // Also hides all simple events on the timeline, so the UI matches the now empty list.
        StageView.Instance.uiTimelineTable.HideAllSimpleEvent();
    }
    

    public void ResetAll()
    {
        onCountChanged = null;
        onCountReachedToMax = null;
        _nDrawedEventsCount = 0;
        // This empties the list from the back but leaves the timeline UI alone, unlike
        // ClearDrawdSeItems.
        if (_drawedSimpleEvents.Count != 0)
        {
            for (int i = _drawedSimpleEvents.Count - 1; i >= 0; --i)
            {
                SimpleEventItem removingItem = _drawedSimpleEvents[i];
                _drawedSimpleEvents.RemoveAt(i);
            }
        }
    }
}
