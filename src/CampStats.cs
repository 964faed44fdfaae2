/*
 * Holds per-camp inn statistics for the two playable camps, mountain and seaside. CampStatInLobby
 * is a lobby snapshot of fame, doubt and the board's room and facility tiles, loaded from the
 * saved record. CampStatOnStage tracks a running stage: doubt and its limits, visit, death and
 * break-away counters, and income. During the day, tile events feed AddCampStatsByUsingInnTiles;
 * at checkout, UpdateCampStatsWhenCheckout sums the tiles' daily records, clears them and resets
 * the daily income display. Every doubt change is clamped to 0..max, then runs the active theme's
 * doubt goal check and refreshes the camp's status panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 로비에서 여관 정보를 열람하는 함수에 사용
/// </summary>
public class CampStatInLobby
{
    #region Fields
    private CampType _camp;
    private FameInfo _curFameInfo;
    private int _curDoubt;
    /// <summary>
    /// Both tile lists come from InnTileManager ordered by UID and are not updated on their own;
    /// call RefreshRoomTilesList or RefreshFacilTilesList after the board changes.
    /// </summary>
    private List<RoomTile> _roomTiles;
    private List<FacilTile> _facilTiles;
    #endregion

    #region Properties
    public CampType Camp { get { return _camp; } }
    public FameInfo CurFameInfo { get { return _curFameInfo; } }
    public int CurFameValue { get { return _curFameInfo.CurFameValue; } }
    public FameTier CurFameTier { get { return _curFameInfo.CurFameTier; } }
    public int CurDoubt { get { return _curDoubt; } }
    /// <summary>
    /// Computed on every read, so a change in the knowhow bonus shows up at once, unlike
    /// CampStatOnStage, which caches its maximum.
    /// </summary>
    public int CurMaxDoubt { get { return DIConstants.DefaultDoubtMAX + KnowhowBonusManager.Instance.GetBonusDoubtMaxValue(_camp); } }
    public List<RoomTile> RoomTiles { get { return _roomTiles; } }
    public List<FacilTile> FacilTiles { get { return _facilTiles; } }
    #endregion

    #region Constructor
    public CampStatInLobby(CampType camp) 
    {
        Init(camp);
    }
    #endregion

    #region Methods
    private void Init(CampType camp)
    {
        // Only MOUNTAIN and SEASIDE have record fields; any other camp leaves every field at its
        // default, including null tile lists and fame info.
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
        {
            Debug.LogError($"Error - No Valid CampType");
            return;
        }

        RecordData recordData = RecordDataManager.Instance.RecordData;

        _camp = camp;
        _curFameInfo = new FameInfo(camp);

        // Fame value, tier and doubt come from the camp-specific record fields; the last
        // FameInfo.Init argument is 0 here, whereas quick load passes the saved delta in that
        // position.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _curFameInfo.Init(recordData.fame_MOU, recordData.intFameTier_MOU, 0);
                _curDoubt = recordData.doubt_MOU;
                break;

            case CampType.SEASIDE:
                _curFameInfo.Init(recordData.fame_SEA, recordData.intFameTier_SEA, 0);
                _curDoubt = recordData.doubt_SEA;
                break;
        }

        _roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
        _facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
    }

    public void RefreshRoomTilesList()
    {
        _roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
    }

    public void RefreshFacilTilesList()
    {
        _facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
    }

    public DoubtState CurDoubtState
    {
        get
        {
            // Recomputed on every read from the current doubt and the bonus-adjusted maximum.
            return CommonMethods.GetDoubtState(_curDoubt, CurMaxDoubt);
        }
    }
    #endregion


    #region TestOnly        
    public void Dev_ChangeCurDoubtInLobby(int value)
    {        
        // Adds without clamping to 0..CurMaxDoubt, so the result can fall outside that range.
        this._curDoubt += value;        
    }
    #endregion
}

/// <summary>
/// 본게임 숲,강 여관 상단바용 함수
/// </summary>
public class CampStatOnStage
{
    #region Fields
    private CampType _camp;
    private FameInfo _fameInfos;
    private int _curDoubt;
    /// <summary>
    /// Cached state; every path in this class that changes _curDoubt or _maxDoubt recomputes it
    /// through CommonMethods.GetDoubtState.
    /// </summary>
    private DoubtState _curDoubtState;
    private int _maxDoubt;
    private int _doubtRateAlertMax;
    private int _doubtRateSafeMax;
    private List<RoomTile> _roomTiles;
    private List<FacilTile> _facilTiles;
    /// <summary>
    /// Visitors recorded by RecordVisitors during the current day; the list is cleared at checkout
    /// and on quick load.
    /// </summary>
    private List<CharacterInStage> _visitorsOnDay;

    //TotalVisit
    private int[] _totalVisitOfEachGrade = new int[4];
    /// <summary>
    /// Counts every recorded visitor, including grades outside the four tracked in
    /// _totalVisitOfEachGrade.
    /// </summary>
    private int _totalVisit;

    // TotalDeath, TotalBreakAway
    private int _totalDeath;
    private int _totalBreakAway;

    //income
    private int _sumAllIncome;
    /// <summary>
    /// _sumAllIncome grows by the tiles' income at each checkout, _sumDirectIncome by
    /// AddDirectIncome calls; TotalIncome adds the two.
    /// </summary>
    private int _sumDirectIncome;
    /// <summary>
    /// Running income for the current day, held as a short; ResetDailyInfoAndUI sets it back to 0.
    /// </summary>
    private short _incomeOnDay;
    #endregion

    #region Properties
    public CampType Camp { get { return _camp; } }
    public FameInfo FameInfos { get { return _fameInfos; } }
    public int CurFameValue { get { return _fameInfos.CurFameValue; } }
    public FameTier CurFameTier { get { return _fameInfos.CurFameTier; } }
    /// <summary>
    /// Fame needed to fill the current tier, looked up in FameCostPerToken by the tier's integer
    /// value.
    /// </summary>
    public int CurFameMaxValueOnTier { get { return DIConstants.FameCostPerToken[(int)CurFameTier]; } }
    public int DeltaFame { get { return _fameInfos.DeltaFame; } }
    public int CurDoubt { get { return _curDoubt; } }
    public DoubtState CurDoubtState { get { return _curDoubtState; } }

    public int MaxDoubt { get { return _maxDoubt; } }
    /// <summary>
    /// Integer percentage truncated toward zero, e.g. doubt 45 with max 150 gives 4500 / 150 = 30;
    /// requires _maxDoubt to be nonzero.
    /// </summary>
    public int CurDoubtRate { get { return _curDoubt * 100 / _maxDoubt; } }
    public int SumAllIncome { get { return _sumAllIncome; } }
    public int SumDirectIncome { get { return _sumDirectIncome; } }
    public short CurIncomeOnDay { get { return _incomeOnDay; } }
    public int TotalIncome { get { return _sumDirectIncome + _sumAllIncome; } }
    public int TotalVisit { get { return _totalVisit; } }
    public int[] TotalVisitOfEachGrade { get { return _totalVisitOfEachGrade; } }
    public int TotalDeath { get { return _totalDeath; } }
    public int TotalBreakAway { get { return _totalBreakAway; } }

    public List<RoomTile> RoomTiles { get { return _roomTiles; } }
    public List<FacilTile> FacilTiles { get { return _facilTiles; } }
    public List<CharacterInStage> VisitorsOnDay { get { return _visitorsOnDay; } }

    /// <summary>
    /// Suite and non-suite rooms are counted separately; a room whose Visitors list is null counts
    /// as 0 occupants.
    /// </summary>
    public int CurCapacity_Common { get { return _roomTiles.FindAll(x => x.RoomType != RoomType.SUITE).Sum(x => x?.Visitors?.Count ?? 0); } }
    public int CurCapacity_Suite { get { return _roomTiles.FindAll(x => x.RoomType == RoomType.SUITE).Sum(x => x?.Visitors?.Count ?? 0); } }
    public int CurCapacity_All { get { return _roomTiles.Sum(x => x?.Visitors?.Count ?? 0); } }
    public int MaxCapacity_Common { get { return _roomTiles.FindAll(x => x.RoomType != RoomType.SUITE).Sum(x => x?.Capacity ?? 0); } }
    public int MaxCapacity_Suite { get { return _roomTiles.FindAll(x => x.RoomType == RoomType.SUITE).Sum(x => x?.Capacity ?? 0); } }
    public int MaxCapacity_All { get { return _roomTiles.Sum(x => x.Capacity); } }

    /// <summary>
    /// Also true when both counts are 0, e.g. a camp with no suite rooms reports no suite vacancy.
    /// </summary>
    public bool IsNoVacancy_Common { get { return CurCapacity_Common >= MaxCapacity_Common; } }
    public bool IsNoVacancy_Suite { get { return CurCapacity_Suite >= MaxCapacity_Suite; } }
    /// <summary>
    /// For example, a common capacity of 6 with 4 occupants leaves 2.
    /// </summary>
    public int CountVacancy_Common { get { return MaxCapacity_Common - CurCapacity_Common; } }
    public int CountVacancy_Suite { get { return MaxCapacity_Suite - CurCapacity_Suite; } }
    public int CountVacancy_All { get { return MaxCapacity_All - CurCapacity_All; } }
    public bool HasNoVisitor { get { return _roomTiles.Sum(x => x.Visitors?.Count ?? 0) == 0; } }
    public bool HasSuiteRoom { get { return _roomTiles.Exists(x => x.RoomType == RoomType.SUITE); } }
    #endregion

    #region Constructor
    /// <summary>
    /// Free mode starts from fixed initial values instead of the saved record; both paths go
    /// through InitCommon for the counters and tile lists.
    /// </summary>
    public CampStatOnStage(CampType camp, bool isFreeMode)
    {
        if (isFreeMode)
        {
            InitForFM(camp);
        }
        else
        {
            Init(camp);
        }
    }
    #endregion

    #region Methods
    private void Init(CampType camp)
    {
        // InitCommon validates the camp and resets the counters; if it fails, no fame or doubt is
        // loaded.
        if (!InitCommon(camp))
        {
            return;
        }        
        RecordData recordData = RecordDataManager.Instance.RecordData;
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _fameInfos.Init(recordData.fame_MOU, recordData.intFameTier_MOU, 0);
                _curDoubt = recordData.doubt_MOU;
                break;

            case CampType.SEASIDE:
                _fameInfos.Init(recordData.fame_SEA, recordData.intFameTier_SEA, 0);
                _curDoubt = recordData.doubt_SEA;
                break;
        }

        _curDoubt = (camp == CampType.MOUNTAIN) ? recordData.doubt_MOU : recordData.doubt_SEA;
        // The maximum includes the camp's knowhow bonus and is cached; it must be set before the
        // doubt state below is derived from it.
        _maxDoubt = DIConstants.DefaultDoubtMAX + KnowhowBonusManager.Instance.GetBonusDoubtMaxValue(_camp);
        _doubtRateAlertMax = DIConstants.DoubtRateAlertMax;
        _doubtRateSafeMax = DIConstants.DoubtRateSafeMax;
        _curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);        
    }

    private bool InitCommon(CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
        {
            Debug.LogError($"Error - No Valid CampType");            
            return false;
        }

        _camp = camp;
        // A new FameInfo is created here, so each initialization discards any earlier fame state.
        _fameInfos = new FameInfo(camp);

        _sumDirectIncome = 0;
        _sumAllIncome = 0;
        _incomeOnDay = 0;
        _totalVisit = 0;
        _totalDeath = 0;
        _totalBreakAway = 0;
        // Four slots, matching the NORMAL, RARE, UNIQUE and STORY indices used by RecordVisitors.
        _totalVisitOfEachGrade = new int[4];
        _visitorsOnDay = new List<CharacterInStage>();
        _roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
        _facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);        
        return true;
    }

    private void InitForFM(CampType camp)
    {
        if (!InitCommon(camp))
        {
            return;
        }
        // Free mode starts at fame 0, tier 0 and delta 0, with the camp-specific initial doubt.
        _fameInfos.Init(0, 0, 0);
        _curDoubt = (_camp == CampType.MOUNTAIN) ? DIConstants.InitialDoubt_M : DIConstants.InitialDoubt_S;
        _maxDoubt = DIConstants.DefaultDoubtMAX + KnowhowBonusManager.Instance.GetBonusDoubtMaxValue(_camp);
        _doubtRateAlertMax = DIConstants.DoubtRateAlertMax;
        _doubtRateSafeMax = DIConstants.DoubtRateSafeMax;
        _curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);                
    }

    /// <summary>
    /// Sets the maximum to the plain default without the knowhow bonus, derives the state again
    /// against it and pushes both values to the camp's doubt panel.
    /// </summary>
    public void RefreshMaxDoubtForFM()
    {
        Debug.Log($"무한모드용 의심수치 MAX값을 운영 노하우 매니저에서 받아올 수 있는가?");
        _maxDoubt = DIConstants.DefaultDoubtMAX;
        _curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
        UpdateDoubtUI();
    }

    /// <summary>
    /// Fetches both tile lists from the board again, so capacity and daily sums use the tiles
    /// placed for the new week.
    /// </summary>
    public void UpdateTileInfosWhenNewWeekOnFM()
    {
        _roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
        _facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
    }

    /// <summary>
    /// Restores counters from a per-day save, read from StageSaveManager in free mode and from
    /// RecordDataManager otherwise. It relies on _camp and _maxDoubt already set by the
    /// constructor; on a load error it returns and leaves every field unchanged.
    /// </summary>
    public void InitByQuickLoad(int dayIndex, bool isFreeMode)
    {
        SaveInfo_CampStat saveData = (isFreeMode) ? StageSaveManager.Instance.QuickLoadStageData_campStat(dayIndex, _camp)
                                                    : RecordDataManager.Instance.QuickLoadStageData_campStat(dayIndex, _camp);

        if (saveData.isError)
        {
            return;
        }

        _fameInfos.Init(saveData.curFame, saveData.curFameTier, saveData.deltaFame);
        _curDoubt = saveData.curDoubt;
        _curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
        _totalVisit = saveData.totalVisit;
        _totalDeath = saveData.totalDeath;
        _totalBreakAway = saveData.totalBreakAway;
        // Copies element by element into the existing four-slot array, so the saved array needs at
        // least four entries.
        for (int i = 0; i < _totalVisitOfEachGrade.Length; i++)
        {
            _totalVisitOfEachGrade[i] = saveData.totalVisitOfEachGrade[i];
        }
        // The saved sumIncomeOnDay value restores the running total of checkout income.
        _sumAllIncome = saveData.sumIncomeOnDay;
        _sumDirectIncome = saveData.sumDirectIncome;
        // Today's visitor list is not part of the save, so it starts empty after a load.
        _visitorsOnDay.Clear();
    }

    public void InitByContinue(int turnIndex)
    {
        Debug.Log($"Need to Set for Continuing Free Mode");
    }

    /// <summary>
    /// MOUNTAIN goes to the forest status panel; any other camp goes to the seaside panel.
    /// </summary>
    private void UpdateDoubtUI()
    {
        if (_camp == CampType.MOUNTAIN)
        {
            StageView.Instance.CampStatInfo_Forest.UpdateDoubtUI(this.CurDoubt, this.MaxDoubt);
        }
        else
        {
            StageView.Instance.CampStatInfo_Seaside.UpdateDoubtUI(this.CurDoubt, this.MaxDoubt);
        }
    }
    
    /// <summary>
    /// Clamps through AddDoubt, derives the state again, then runs the doubt goal check of the
    /// active theme (the free-mode theme or the record theme). The goal check sees the new value
    /// even when refreshUI is false.
    /// </summary>
    public void AddDirectlyDoubt(int value, bool refreshUI = true)
    {
        _curDoubt = AddDoubt(value);
        _curDoubtState = CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
        var themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_CheckDoubt();

        if (refreshUI)
        {
            UpdateDoubtUI();
        }
    }

    /// <summary>
    /// Forwards to the camp's status panel; animateUI, isByGetToken and variable pass through
    /// unchanged.
    /// </summary>
    public void UpdateFameUI(bool animateUI, bool isByGetToken = false, int variable = 0)
    {
        if (_camp == CampType.MOUNTAIN)
        {
            StageView.Instance.CampStatInfo_Forest.UpdateFameUI(animateUI, isByGetToken, variable);
        }
        else
        {
            StageView.Instance.CampStatInfo_Seaside.UpdateFameUI(animateUI, isByGetToken, variable);
        }
    }

    /// <summary>
    /// Changes fame without touching the fame display; callers redraw it with UpdateFameUI.
    /// </summary>
    public void AddDirectlyFame(int variable)
    {
        _fameInfos.AddDirectlyFame(variable);
    }

    /// <summary>
    /// 스테이지 정산시 한번만 수행하는 함수
    /// </summary>
    public void AddCampStatsByUsingInnTiles(short charge, sbyte varFame, sbyte varDoubt, bool isCheckInn)
    {
        // Each charge accumulates into the day's short total, and the uncollected gold display is
        // updated with the new total on every call.
        _incomeOnDay += charge;

        UICampStatusInfo campStatInfo = _camp == CampType.MOUNTAIN ? StageView.Instance.CampStatInfo_Forest : StageView.Instance.CampStatInfo_Seaside;

        // Capacity is redrawn only when isCheckInn is set, while the gold display below is always
        // updated.
        if(isCheckInn)
        {
            campStatInfo.UpdateCapacityUI(this);
        }
        campStatInfo.ShowChangeUncollectedGoldUI(_incomeOnDay);
        _fameInfos.AddFame(varFame);

        // A zero doubt change skips the clamp, the theme goal check and the doubt display refresh.
        if (varDoubt != 0)
        {
            AddDirectlyDoubt(varDoubt);
        }        
    }

    /// <summary>
    /// Clears only the day's income; lifetime counters and visit totals stay as they are.
    /// </summary>
    public void ResetDailyInfoAndUI()
    {
        _incomeOnDay = 0;
        UICampStatusInfo campStatInfo = _camp == CampType.MOUNTAIN ? StageView.Instance.CampStatInfo_Forest : StageView.Instance.CampStatInfo_Seaside;
        campStatInfo.UpdateCapacityUI(this);
        campStatInfo.ShowChangeUncollectedGoldUI(_incomeOnDay    );
    }
    
    /// <summary>
    /// Adds up each room's and facility's records for the day. Rooms contribute doubt, fame, income
    /// and ability experience; facilities contribute everything except doubt. abilityExp holds
    /// OPERATION, SERVICE and FOOD at indices 0, 1 and 2, and all sums are accumulated as short.
    /// </summary>
    public (short doubt, short famousA, short income, short[] abilityExp) CalculateCampStatsVarInAllDay()
    {
        short doubtVarSum = 0;
        short fameVarSum = 0;
        short incomeVarSum = 0;
        short[] abilityExpVarSum = new short[3];

        for (int i = 0; i < _roomTiles.Count; i++)
        {
            doubtVarSum += _roomTiles[i].DoubtVarSumToday;
            fameVarSum += _roomTiles[i].FameVarSumToday;
            abilityExpVarSum[0] += _roomTiles[i].AbilityExpVarSumInAllDay(AbilityType.OPERATION);
            abilityExpVarSum[1] += _roomTiles[i].AbilityExpVarSumInAllDay(AbilityType.SERVICE);
            abilityExpVarSum[2] += _roomTiles[i].AbilityExpVarSumInAllDay(AbilityType.FOOD);
            incomeVarSum += _roomTiles[i].IncomeSumToday;
        }

        for (int i = 0; i < _facilTiles.Count; i++)
        {
            fameVarSum += _facilTiles[i].FameVarSumInAllDay;
            abilityExpVarSum[0] += _facilTiles[i].AbilityExpVarSumInAllDay(AbilityType.OPERATION);
            abilityExpVarSum[1] += _facilTiles[i].AbilityExpVarSumInAllDay(AbilityType.SERVICE);
            abilityExpVarSum[2] += _facilTiles[i].AbilityExpVarSumInAllDay(AbilityType.FOOD);
            incomeVarSum += _facilTiles[i].IncomeSumInAllDay;
        }

        return (doubtVarSum, fameVarSum, incomeVarSum, abilityExpVarSum);
    }

    /// <summary>
    /// The sums are read before ClearVisitorsRecord runs on each tile. Only the income sum is used
    /// here: it is sent to InnManagerOnStage and added to _sumAllIncome.
    /// </summary>
    public void UpdateCampStatsWhenCheckout()
    {
        (short doubtVarSum, short fameVarSum, short incomeVarSum, short[] abilityExpVarSum) = CalculateCampStatsVarInAllDay(); 
        InnManagerOnStage.Instance.AddIncomeOnDayAndUpdateUI(incomeVarSum, Camp);
        _sumAllIncome += incomeVarSum;

        foreach (RoomTile room in _roomTiles)
        {
            room.ClearVisitorsRecord();
        }

        foreach (FacilTile facil in _facilTiles)
        {
            facil.ClearVisitorsRecord();
        }

        // Today's visitors and income are reset, and the capacity and gold panels redrawn, before
        // the theme's doubt goal check runs.
        _visitorsOnDay.Clear();
        ResetDailyInfoAndUI();

        var themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_CheckDoubt();
    }

    /// <summary>
    /// Adds the visitor to today's list and counts it. NORMAL, RARE, UNIQUE and STORY map to slots
    /// 0 to 3, so a RARE visitor increments slot 1; any other grade raises only _totalVisit.
    /// </summary>
    public void RecordVisitors(CharacterInStage visitor)
    {
        _visitorsOnDay.Add(visitor);

        _totalVisit++;
        int index;
        switch (visitor.Grade)
        {
            case CharacterGrade.NORMAL:
                index = 0;
                break;
            case CharacterGrade.RARE:
                index = 1;
                break;
            case CharacterGrade.UNIQUE:
                index = 2;
                break;
            case CharacterGrade.STORY:
                index = 3;
                break;
            default:
                index = -99;
                break;
        }

        if(index >= 0)
        {
            _totalVisitOfEachGrade[index] += 1;
        }
    }

    public void AddDirectIncome(int value)
    {
        _sumDirectIncome += value;
    }

    public void CountDeathUnits(int value)
    {
        _totalDeath += value;
    }
    public void CountBreakAwayUnits(int value)
    {
        _totalBreakAway += value;
    }

    /// <summary>
    /// 사용했던 숙소타일 찾을 수 있도록 수정
    /// </summary>
    public UsingInfoAtFacil FindUsingInfoAtFacilByVisitor(CharacterInStage visitor, PeriodOfDay period)
    {
        // Returns the first match in FacilTiles order, searched by the visitor's SpawnID and the
        // period; if no facility matches, the default-constructed value is returned.
        UsingInfoAtFacil refInfo = new UsingInfoAtFacil();

        for (int i = 0; i < FacilTiles.Count; i++)
        {            
            UsingInfoAtFacil? info = FacilTiles[i].FindUsingInfoAtFacil(visitor.SpawnID, period);
            
            if (info.HasValue)
            {                
                refInfo = info.Value;
                break;
            }
        }

        return refInfo;
    }

    /// <summary>
    /// Positive changes are doubled when a doubling support effect applies, and the result is
    /// clamped to 0.._maxDoubt. For example, doubt 90 with max 100 and +10 doubled to +20 gives
    /// 110, clamped to 100; doubt 5 with -8 gives -3, clamped to 0. Decreases are never doubled.
    /// </summary>
    private int AddDoubt(int value)
    {
        if(value > 0 && HasDoubleDoubtSupFX)
        {
            value *= 2;            
        }
        return Math.Min(Math.Max(_curDoubt + value, 0), _maxDoubt);
    }

    /// <summary>
    /// True when any I_ONEDGE support effect on the inn names this camp or CampType.INN; each
    /// effect's Param string is parsed as the integer value of a camp.
    /// </summary>
    private bool HasDoubleDoubtSupFX
    {
        get
        {
            List<SupportEffect> sfxs = InnManagerOnStage.Instance.SupFXsOnInn.FindAll(x => x.SupType == SupportType.I_ONEDGE);
            if (sfxs == null || sfxs.Count == 0)
            {                
                return false;
            }

            foreach(SupportEffect each in sfxs)
            {
                CampType camp = (CampType)(int.Parse(each.Param));
                if (camp == CampType.INN || camp == Camp)
                {                    
                    return true;
                }
            }
            return false;
        }
    }

    #endregion
}
