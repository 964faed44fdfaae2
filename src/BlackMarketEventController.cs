/*
 * Counts deaths of non-NPC seaside and mountain characters toward a black market event. It keeps a
 * tally per camp and a combined tick count, and sends the count to a counter UI through
 * onCountChanged. When a death brings the tick count to MAX_NUMBER, the event is scheduled for the
 * next turn and all counts reset to zero. On the last turn in story mode, the count is held at the
 * maximum instead. Callers may also force registration whenever the count is above zero, or fire
 * the event immediately once it reaches MIN_NUMBER.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlackMarketEventController : CountEventController
{
   /// <summary>
   /// Per-camp tallies since the last registration. Init makes _tickCount their sum, but quick load
   /// restores all three separately.
   /// </summary>
   private int _deadAdvsCount_sea;
   private int _deadAdvsCount_mou;
   /// <summary>
   /// Snapshot of the tallies taken just before a registration resets them, so the counts that
   /// caused the event stay readable.
   /// </summary>
   private int _prevDeadAdvsCount_sea;
   private int _prevDeadAdvsCount_mou;
   public override int MAX_NUMBER
    {
        get {
            return 10;
        }
    }
    public override int MIN_NUMBER
    {
        get {
            return 3;
        }
    }
    public int DeadAdvsCount_Sea {
        get {
            return _deadAdvsCount_sea;
        }
    }
     public int DeadAdvsCount_Mou {
        get {
            return _deadAdvsCount_mou;
        }
    }
    public int PrevDeadAdvsCount_SEA {
        get {
            return _prevDeadAdvsCount_sea;
        }
    }
     public int PrevDeadAdvsCount_MOU {
        get {
            return _prevDeadAdvsCount_mou;
        }
    }

    /// <summary>
    /// String form of the tick count, which is the value passed to onCountChanged listeners.
    /// </summary>
    public string TickCount {
        get {
            return _tickCount.ToString();
        }
    }
    
    /// <summary>
    /// intDiff is cast straight to DifficultyType, and the tick count starts as the sum of both
    /// camps.
    /// </summary>
    public void Init(int deadCountMou, int deadCountSea, int intDiff)
    {
        _countEventType = CountEventType.BLACKMARKET_EVENT;
        _difficulty = (DifficultyType)intDiff;

        _deadAdvsCount_mou = deadCountMou;
        _deadAdvsCount_sea = deadCountSea;
        _tickCount = deadCountMou + deadCountSea;
        UpdateUI_onCountChanged();
    }

   public void InitOnQuickLoad(int savedTickCount, int deathCountMou, int deathCountSea) {
        _tickCount = savedTickCount;
        _deadAdvsCount_mou = deathCountMou;
        _deadAdvsCount_sea = deathCountSea;

        // In story mode, the counter UI is shown from day 2 of week 2 and hidden from day 2 of
        // week 45. Other weeks leave its visibility unchanged.
        if(!StageView.Instance.IsFreeMode) {
            int week = StageManager.Instance.CurWeekInitData.stageNumber;
            int day = StageManager.Instance.DayCount;
            
            if(week == 2 && day >= 2) {
                StageView.Instance.SetEventControllerUIActive(true, _countEventType);
                StageView.Instance.RepositionEventCounterUI();
            }
            else if(week == 45 && day >= 2) {
                StageView.Instance.SetEventControllerUIActive(false, _countEventType);
                StageView.Instance.RepositionEventCounterUI();
            }
        }
        
        UpdateUI_onCountChanged();
    }

    public void CountDeath(CharacterForBattle dead)
    {   
        if (dead.IsNPC) { return; }
        
        // While a CLEAN-group skill is in use, a death is skipped with a
        // ProbEquipBreakDownByCleanup percent chance. Random.Range(0,100) yields 0 to 99.
        if(SkillManager.Instance.BattleSkills.Exists(x=> x.GroupID == (int)BattleSkillCategory.CLEAN 
            && x.State == SkillState.ON_USING))
        {
            if(Random.Range(0,100) < DIConstants.ProbEquipBreakDownByCleanup) {
                Debug.Log("###[CountEvent] (DeathCount) Black Market - Not Reflected By Cleanup");

                return;
            }
        }

        // On the last story turn with the count already at the maximum, the death is not counted.
        // Instead, the camp tallies are trimmed so their sum does not exceed MAX_NUMBER.
        if(!StageView.Instance.IsFreeMode && _tickCount >= MAX_NUMBER && StageManager.Instance.IsLastTurn) {
            Debug.Log("Pass Count Death More MAX_NUM At Last Turn On Storymode");

            if((_deadAdvsCount_sea + _deadAdvsCount_mou) > MAX_NUMBER) {
                Debug.Log("CAUTION: Not Mathced Death Count...");

                // Example: sea 7 and mou 6 give _diff 3. Math.Round(1.5) is 2, so halfVal is 2 and
                // otherHalfVal is 1. Since mou is not greater than sea, sea loses 2 and mou loses
                // 1, leaving 5 and 5, a sum of 10.
                int _diff = _deadAdvsCount_sea + _deadAdvsCount_mou - MAX_NUMBER;

                int halfVal = (int)System.Math.Round((double)(_diff* 0.5f));
                int otherHalfVal = _diff - halfVal;

                // Math.Round rounds halves to even, so 2.5 gives 2. The swap keeps halfVal as the
                // larger share for the larger camp.
                if(halfVal < otherHalfVal) {
                    int temp = halfVal;

                    halfVal = otherHalfVal;
                    otherHalfVal = temp;
                }

                if(_deadAdvsCount_mou > _deadAdvsCount_sea) {
                    _deadAdvsCount_mou -= halfVal;
                    _deadAdvsCount_sea -= otherHalfVal;
                }
                else {
                    _deadAdvsCount_mou -= otherHalfVal;
                    _deadAdvsCount_sea -= halfVal;
                }    
            }
            
            _tickCount= MAX_NUMBER;

            return;
        }

        switch(dead.Camp)
        {
            case CampType.SEASIDE:
                _deadAdvsCount_sea ++;
                break;
            case CampType.MOUNTAIN:
                _deadAdvsCount_mou ++;
                break;  
            default:
                return; //zorn은 계산에서 제외       
        }  

        _tickCount ++; 

        Debug.Log($"###[CountEvent] (DeathCount) Black Marktet - {_deadAdvsCount_mou}/{_deadAdvsCount_sea} ({_tickCount})");

        // Reaching the maximum normally schedules the event for the next turn and resets every
        // count.
        if(_tickCount >= MAX_NUMBER)
        {           
            //occur blackMarket

            if(!StageView.Instance.IsFreeMode && StageManager.Instance.IsLastTurn) {
                Debug.Log("Pass Draw Black Market Happening At Last Turn On Storymode");
                // No next turn exists on the last story turn, so the count is clamped to the
                // maximum. The camp increment just made is also undone.
                _tickCount = MAX_NUMBER;

                switch(dead.Camp)
                {
                    case CampType.SEASIDE:
                        _deadAdvsCount_sea --;
                        break;
                    case CampType.MOUNTAIN:
                        _deadAdvsCount_mou --;
                        break;
          
                    default:
                        break;       
                }

                UpdateUI_onCountChanged();

                return;
            }
            
            RegisterBlackMarketHappening(false);
        }
        else {
            //update UI 
            UpdateUI_onCountChanged();
        }
    }

    public override void UpdateUI()
    {
        UpdateUI_onCountChanged();   
    }

    private void UpdateUI_onCountChanged() {
        if(onCountChanged != null) {
            onCountChanged.Invoke(TickCount);
        }
    }

    /// <summary>
    /// Drops all listeners, so UI updates do nothing until someone subscribes again.
    /// </summary>
    public void ResetAll() {
        onCountChanged = null;
        onCountReachedToMax = null;
    }

    string _hpnUName = "hpn_reg_blackMarket";

    /// <summary>
    /// Saves the previous tallies, then either creates the event now or queues it for the next
    /// turn. A queued event always reports success. Counts reset to zero even if immediate creation
    /// returns false.
    /// </summary>
    private bool RegisterBlackMarketHappening(bool occurRightNow) {
        _prevDeadAdvsCount_mou = _deadAdvsCount_mou;
        _prevDeadAdvsCount_sea = _deadAdvsCount_sea;

        bool canRegister;

        if(occurRightNow) {
            canRegister = HappeningCaseManager.Instance.DirectCreateRegularHpn(_hpnUName);
        }
        else {
            RegisterBlackMarketRegularOnNextTurn();

            canRegister = true;
        }

        _deadAdvsCount_mou = 0;
        _deadAdvsCount_sea = 0;
        _tickCount = 0;
        UpdateUI_onCountChanged();

        return canRegister;
    }

    /// <summary>
    /// Clears the counts without registering the event or updating the previous-count snapshot.
    /// </summary>
    public void ReduceCountForTutorial() {
        _deadAdvsCount_mou = 0;
        _deadAdvsCount_sea = 0;
        _tickCount = 0;
        UpdateUI_onCountChanged();
    }

    private void RegisterBlackMarketRegularOnNextTurn()
    {
         Debug.Log($"OccurBlackMarket - 산 사망자 {_prevDeadAdvsCount_mou} / 바다 사망자 {_prevDeadAdvsCount_sea}");

        // The turn source depends on free mode, and the event is queued for the turn after it.
        int turn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;

        HappeningCaseManager.Instance.RegisterRegularHpnToDrawnTable(_hpnUName, turn + 1);  
    }

    public bool TryToRegisterBlackMarketInforce(bool occurRightNow) {
        // Forced registration only needs a count above zero; MIN_NUMBER is not checked here.
        if(_tickCount <= 0) {
            return false;
        }

        return RegisterBlackMarketHappening(occurRightNow);
    }

    public bool TryToOccurBlackMarketRegular() 
    {   
        // Manual triggering needs at least MIN_NUMBER ticks (3), and the event always fires
        // immediately.
        if(!(CanOccurBlackMarketRegByManual)) {  
            return false;
        }

        return RegisterBlackMarketHappening(true);
    }

    public string DescInfo 
    {
        get {
            return string.Format(Localization.Get("STRSYS_UI_REGULAR_BLACKMARKET", true), MIN_NUMBER, MAX_NUMBER);
            
        }
    }

    public bool CanOccurBlackMarketRegByManual 
    {
        get {
            return _tickCount >= MIN_NUMBER;
        }
    }
}
