using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contraband (anise) sold at one facility type. The stock grows by couriers and inn events and
/// each visitor who uses that facility buys one, paying a charge bonus and drawing one anise
/// simple event for the end of the turn. A stock below zero means the event is not running.
/// </summary>
public class AniseEventController : CountEventController
{
    // 밀수품 1개 판매시 시설 이용료 추가분
    private const short ChargeBonusPerSale = 10;
    // 아직 판매 시설이 정해지지 않은 상태
    private const int NoFacilType = 99;

    private int _aeCount_CbStock = -1;
    private int _aeFacilType = NoFacilType;
    private int _aeCountBefore1stDecreaseOnThisTurn;
    private int _aeStockCountForUI;

    private List<SimpleEventItemData> _aniseSePool;
    private readonly List<SimpleEventItem> _drawedAniseEvents = new List<SimpleEventItem>();

    public int AeCount_CbStock { get { return _aeCount_CbStock; } }
    public int AeFacilType { get { return _aeFacilType; } }
    public FacilityType FacilTypeOfSellingAnise { get { return (FacilityType)_aeFacilType; } }
    public int AeCountBefore1stDecreaseOnThisTurn { get { return _aeCountBefore1stDecreaseOnThisTurn; } }
    /// <summary>
    /// The stock as the staying UI has shown it so far this turn.
    /// </summary>
    public int AeStockCountForQuestUI { get { return _aeStockCountForUI; } }

    public bool IsActive { get { return _aeCount_CbStock >= 0 && _aeFacilType != NoFacilType; } }
    public bool NeedDrawAniseSimpleEvent { get { return _drawedAniseEvents.Count > 0; } }

    public void Init(int curStock, int curFacilType)
    {
        _countEventType = CountEventType.ANISE_EVENT;
        _aeCount_CbStock = curStock;
        _aeFacilType = curFacilType;
        _tickCount = Mathf.Max(0, curStock);
        _aniseSePool = null;
        _drawedAniseEvents.Clear();
        SetCountInfosBeforeActiveAniseEffectForShowCountUI();
    }

    /// <summary>
    /// Events drawn before the load are dropped; only the saved stock and facility remain.
    /// </summary>
    public void InitOnQuickLoad(int savedStock, int savedFacilType)
    {
        Init(savedStock, savedFacilType);
    }

    /// <summary>
    /// Adds contraband to the stock and starts the event if it was not running. The selling
    /// facility is picked once, among the facilities on the board.
    /// </summary>
    public void StockUpContraband(int amount)
    {
        if (_aeCount_CbStock < 0) _aeCount_CbStock = 0;
        _aeCount_CbStock += amount;
        if (_aeCount_CbStock < 0) _aeCount_CbStock = 0;
        _tickCount = _aeCount_CbStock;

        if (_aeFacilType == NoFacilType)
        {
            _aeFacilType = PickFacilTypeForSelling();
        }

        SetCountInfosBeforeActiveAniseEffectForShowCountUI();
    }

    private int PickFacilTypeForSelling()
    {
        List<FacilTile> candidates = new List<FacilTile>();
        candidates.AddRange(InnTileManager.Instance.FacilTilesOnBoardOrderByUID(CampType.MOUNTAIN));
        candidates.AddRange(InnTileManager.Instance.FacilTilesOnBoardOrderByUID(CampType.SEASIDE));
        if (candidates.Count == 0) return NoFacilType;
        return (int)candidates[Random.Range(0, candidates.Count)].FacilityType;
    }

    /// <summary>
    /// Called before the staying visitors use the facilities: the counts the UI starts from are
    /// the stock at this moment.
    /// </summary>
    public void SetCountInfosBeforeActiveAniseEffectForShowCountUI()
    {
        _aeCountBefore1stDecreaseOnThisTurn = _aeCount_CbStock;
        _aeStockCountForUI = _aeCount_CbStock;
        UpdateUI();
    }

    /// <summary>
    /// A visitor using the selling facility while stock is left buys one piece: the stock drops
    /// by one, the charge gets the bonus and an anise simple event is drawn for the turn's end.
    /// </summary>
    public AniseEffectAtFacil TryToActiveAniseEffect(int intFacilType, CharacterInStage visitor)
    {
        if (!IsActive || intFacilType != _aeFacilType || _aeCount_CbStock <= 0)
        {
            return new AniseEffectAtFacil(false, 0);
        }

        _aeCount_CbStock--;
        _tickCount = _aeCount_CbStock;
        CommonMethods.CurThemeInfo.CheckGoal_SellAnise();

        SimpleEventItem drawed = DrawAniseSimpleEvent(visitor != null ? visitor.Camp : CampType.INN);
        if (drawed != null)
        {
            _drawedAniseEvents.Add(drawed);
        }

        // 매진되는 순간
        if (_aeCount_CbStock == 0)
        {
            onCountReachedToMax?.Invoke();
        }

        return new AniseEffectAtFacil(true, ChargeBonusPerSale);
    }

    /// <summary>
    /// The staying UI shows one sale at a time; the shown count never goes below the real stock.
    /// </summary>
    public void UpdateAniseCountUIWhenUsingFacilInStaying(CharacterInStage visitor)
    {
        if (_aeStockCountForUI > _aeCount_CbStock)
        {
            _aeStockCountForUI--;
        }
        onCountChanged?.Invoke(_aeStockCountForUI.ToString());
    }

    public List<SimpleEventItem> GetCurrentSimpleEventsOnTurn()
    {
        return new List<SimpleEventItem>(_drawedAniseEvents);
    }

    /// <summary>
    /// All anise events drawn this turn apply together, then the list is cleared.
    /// </summary>
    public void SupplySimpleEventResult()
    {
        foreach (SimpleEventItem item in _drawedAniseEvents)
        {
            item.Result();
        }
        _drawedAniseEvents.Clear();
    }

    public override void UpdateUI()
    {
        onCountChanged?.Invoke(Mathf.Max(0, _aeStockCountForUI).ToString());
    }

    private SimpleEventItem DrawAniseSimpleEvent(CampType campOfVisitor)
    {
        if (_aniseSePool == null)
        {
            _aniseSePool = TableDataManager.Instance.GetAllSimpleEventCaseDatas().FindAll(x => x.isAnise);
        }

        List<SimpleEventItemData> filtered = _aniseSePool.FindAll(x => x.campType == campOfVisitor || x.campType == CampType.INN);
        if (filtered.Count == 0)
        {
            filtered = _aniseSePool;
        }
        if (filtered.Count == 0)
        {
            Debug.Log("There isn't Anise Simple Event Data at all.");
            return null;
        }

        HappeningCase emptyCase = new HappeningCase();
        emptyCase.Init(TableDataManager.Instance.FindHappeningCaseData("hpn_emptyForSimpleEvent"), null, false);

        SimpleEventItem newItem = new SimpleEventItem();
        newItem.Init(emptyCase, filtered[Random.Range(0, filtered.Count)]);
        return newItem;
    }
}
