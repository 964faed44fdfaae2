/*
 * Models one selectable choice inside a happening case: its table data, four cost slots, two
 * alternative effect sets with their result texts and events, and a turn-based lifecycle. Both
 * Init overloads build it through CommonInit. CommonInit turns GOLD_BYFAME costs into gold priced
 * from the camp's fame tier, and creates one effect object per effect name. The usual flow is
 * SetReady, then Reserve (deposits costs and reserves workers), then FirmUpUsing (rolls outcome A
 * or B and sets IN_PROGRESS), then WrapUp once per turn until RESULT, then Result, which runs the
 * chosen effects and sets DONE. CancelReserved undoes a reservation, and ExecuteHpnItemByForce
 * skips the lifecycle.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class HappeningItem
{
    // Normal DB
    [NotNull] private protected int _uid;
    [NotNull] private protected string _uName;
    [NotNull] private protected CampType _campType;
    private CostType _costType1;
    private int _costValue1;
    private CostType _costType2;
    private int _costValue2;
    private CostType _costType3;
    private int _costValue3;
    private CostType _costType4;
    private int _costValue4;
    private AbilityType _needsAbilType;
    private int _abilLvCope;
    private int _abilLvBonus;
    private bool _needTrip;
    /// <summary>
    /// Percent chance of outcome A. FirmUpUsing compares a roll in 0..99 against it, and any value
    /// of 100 or more turns outcome B off (HasResultB).
    /// </summary>
    private sbyte _wtOccurO;
    [NotNull] private protected HappeningEffect[] _hpnEffects;
    /// <summary>
    /// Effect set used instead of _hpnEffects once outcome B has been rolled; null when the table
    /// gives no B effects.
    /// </summary>
    private HappeningEffect[] _hpnEffectsB;
    [CanBeNull] private HappeningEffect _bonusHpnEffect;
    private string _strDuration;
    private string _strButtonTitle;
    private string _strResultDescA;
    private string _strResultDescB;
    private string _resultEventUName;
    private string _resultEventUNameB;
    private bool _isNoResult;

    // Normal Member
    [NotNull] private int _duration;
    /// <summary>
    /// Counts down in WrapUp. The item reaches RESULT only after this drops below zero, so it takes
    /// one more WrapUp than _duration.
    /// </summary>
    [NotNull] private int _remainedTurn;
    [NotNull] protected HappeningCase _parentHpnCase;
    [NotNull] protected HpnItemState _state;
    private bool _isResultB;

    public int UID => _uid;
    public string UName => _uName;
    public CampType CampType => _campType;
    public CostType CostType1 => _costType1;
    public int CostValue1 => _costValue1;
    public CostType CostType2 => _costType2;
    public int CostValue2 => _costValue2;
    public CostType CostType3 => _costType3;
    public int CostValue3 => _costValue3;
    public CostType CostType4 => _costType4;
    public int CostValue4 => _costValue4;
    public AbilityType NeedsAbilType => _needsAbilType;
    public int AbilLvCope => _abilLvCope;
    public int AbilLvBonus => _abilLvBonus;
    public bool NeedTrip => _needTrip;
    /// <summary>
    /// Returns the B set only when B is possible and was rolled; otherwise the A set. Either set
    /// may be null.
    /// </summary>
    public HappeningEffect[] HpnEffects => (HasResultB && _isResultB) ? _hpnEffectsB : _hpnEffects;
    public HappeningEffect BonusHpnEffect => _bonusHpnEffect;
    public string StrDuration => _strDuration;
    public string L10N_ButtonTitle => Localization.Get(_strButtonTitle);
    /// <summary>
    /// Chooses on _isResultB alone, without the HasResultB check that HpnEffects and
    /// ResultEventUName use.
    /// </summary>
    public string L10N_ResultDesc
    {
        get
        {
            if (_isResultB) return Localization.Get(_strResultDescB);
            return Localization.Get(_strResultDescA);
        }
    }

    public HappeningCase ParentHpnCase => _parentHpnCase;
    public HpnItemState State => _state;
    public int Duration => _duration;
    public int RemainTurn => _remainedTurn;
    public string ResultEventUName => (HasResultB && _isResultB) ? _resultEventUNameB : _resultEventUName;
    public bool IsNoResult => _isNoResult;
    public bool IsResultB => _isResultB;



    // 초기화 코드 ////////////////////////////////////////////////////////////////////////////////////////
    public void Init(HappeningCase parentHpnCase, HappeningItemData baseData)
    {
        // The parent is set before CommonInit, so effect objects created there get an item that
        // already has its parent.
        _parentHpnCase = parentHpnCase;
        CommonInit(baseData);

        //Local
        _state = HpnItemState.NOT_DRAW;
        _duration = 0;
        _remainedTurn = 0;
    }
    public void Init(HappeningCase parentHpnCase, SaveInfo_HpnItem saveData)
    {
        var baseData = TableDataManager.Instance.FindHappeningItemData(saveData.uName);
        // If the saved name has no table data, the method logs and returns early, leaving every
        // field at its default and the parent unset.
        if (baseData == null)
        {
            Debug.Log("Error: Invalid SaveData - hpnItemInfo");
            return;
        }
        CommonInit(baseData);

        //Local
        _parentHpnCase = parentHpnCase;
        _state = (HpnItemState)saveData.hpnItemState;
        _duration = saveData.duration;
        _remainedTurn = saveData.remainedTurn;
        // Restoring the rolled outcome keeps HpnEffects, ResultEventUName and the result text
        // consistent with the outcome that was rolled before saving.
        _isResultB = saveData.isResultB;
    }
    private void CommonInit(HappeningItemData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _campType = baseData.campType;
        InitCostTypeAndValue(baseData);
        _needsAbilType = baseData.needsAbilType;
        _abilLvCope = baseData.abilLvCope;
        _abilLvBonus = baseData.abilLvBonus;
        _needTrip = baseData.needTrip;
        _strDuration = baseData.duration;
        _strButtonTitle = baseData.strChoice;
        _strResultDescA = baseData.strResultA;
        _strResultDescB = baseData.strResultB;
        _wtOccurO = baseData.wtOccurO;
        _resultEventUName = baseData.resultEvent;
        _resultEventUNameB = baseData.resultEventB;
        _isNoResult = baseData.isNoResult;
        // Effects are created last and get this item in their Init, so all other table fields are
        // already set when they do.
        _hpnEffects = FindHpnEffectsFromString(baseData.hpnEffects);
        _hpnEffectsB = FindHpnEffectsFromString(baseData.hpnEffectsB);
        _bonusHpnEffect = FindHpnEffectFromString(baseData.bonusHpnEffect);
    }
    private void InitCostTypeAndValue(HappeningItemData baseData)
    {
        // All four slots follow one rule: a GOLD_BYFAME slot becomes a GOLD slot priced now from
        // the camp's fame tier, and any other slot is copied as is. The stored cost types
        // therefore never hold GOLD_BYFAME.
        int intCamp = (int)baseData.campType;

        if (baseData.costType1 == CostType.GOLD_BYFAME)
        {
            _costType1 = CostType.GOLD;
            _costValue1 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue1);
        }
        else
        {
            _costType1 = baseData.costType1;
            _costValue1 = baseData.costValue1;
        }
        if (baseData.costType2 == CostType.GOLD_BYFAME)
        {
            _costType2 = CostType.GOLD;
            _costValue2 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue2);
        }
        else
        {
            _costType2 = baseData.costType2;
            _costValue2 = baseData.costValue2;
        }
        if (baseData.costType3 == CostType.GOLD_BYFAME)
        {
            _costType3 = CostType.GOLD;
            _costValue3 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue3);
        }
        else
        {
            _costType3 = baseData.costType3;
            _costValue3 = baseData.costValue3;
        }
        if (baseData.costType4 == CostType.GOLD_BYFAME)
        {
            _costType4 = CostType.GOLD;
            _costValue4 = FixGoldCostForVolunteerReg(intCamp, baseData.costValue4);
        }
        else
        {
            _costType4 = baseData.costType4;
            _costValue4 = baseData.costValue4;
        }
    }
    /// <summary>
    /// SEASIDE reads the Sea fame tier and MOUNTAIN the Mountain tier; any other camp logs an error
    /// and keeps the table value.
    /// </summary>
    private int FixGoldCostForVolunteerReg(int intCamp, int refValue)
    {
        FameTier campTier = FameTier.NONE;
        if (intCamp == (int)CampType.SEASIDE) campTier = InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;
        else if (intCamp == (int)CampType.MOUNTAIN) campTier = InnManagerOnStage.Instance.CampStat_Mou.CurFameTier;
        else
        {
            Debug.Log("Error - Invalid HpnItemValue(Volunteer-Cost-CAMP)");
            return refValue;
        }
        // For a valid camp the table value is ignored. The cost is the negated tier entry times
        // ReferCostPerDoubt: for example, an entry of -2 with a per-doubt cost of 50 gives 100.
        int decDoubt = DIConstants.DecDoubt_VolunteerRegDoubt[(int)campTier];
        return (-1 * decDoubt * DIConstants.ReferCostPerDoubt);
    }
    protected private HappeningEffect[] FindHpnEffectsFromString(string value)
    {
        // Empty or null input gives null, not an empty array, and callers test for null.
        if (string.IsNullOrEmpty(value)) return null;
        string[] hpnEffectUNames = value.Split(DIConstants.SeparatorChar);
        HappeningEffect[] retValue = new HappeningEffect[hpnEffectUNames.Length];
        for (int i = 0; i < hpnEffectUNames.Length; i++)
        {
            var data = TableDataManager.Instance.FindHappeningEffectData(hpnEffectUNames[i]);
            // A name with no table data leaves a null slot at its index, so positions still match
            // the order of names in the string.
            if (data != null)
            {
                HappeningEffect hpnEffect = CreateHpnEffect(data.hpnEffectType);
                hpnEffect.Init(this, data);
                retValue[i] = hpnEffect;
            }
        }
        return retValue;
    }
    protected private HappeningEffect FindHpnEffectFromString(string dataUName)
    {
        // Returns null both for an empty name and for a name missing from the table.
        if (string.IsNullOrEmpty(dataUName)) return null;

        HappeningEffectData data = TableDataManager.Instance.FindHappeningEffectData(dataUName);
        if (data == null) return null;

        HappeningEffect hpnEffect = CreateHpnEffect(data.hpnEffectType);
        hpnEffect.Init(this, data);

        return hpnEffect;
    }
    protected private HappeningEffect CreateHpnEffect(HpnEffectType hpnEffectType)
    {
        // Several related effect types share one class. Any unlisted type falls back to the base
        // HappeningEffect, so this method never returns null.
        switch (hpnEffectType)
        {
            case HpnEffectType.DRAW_HPN:
                return new HpnEffect_DrawHpnCase();
            case HpnEffectType.DOUBT:
            case HpnEffectType.DOUBT_DC_CAMP:
            case HpnEffectType.DOUBT_FT:
                return new HpnEffect_DoubtValue();
            case HpnEffectType.SET_MSE:
                return new HpnEffect_SetMSE();
            case HpnEffectType.GOLD:
            case HpnEffectType.GOLD_DC:
                return new HpnEffect_Gold();
            case HpnEffectType.FAME:
                return new HpnEffect_Fame();
            case HpnEffectType.ABILEXP_OPER:
            case HpnEffectType.ABILEXP_SERV:
            case HpnEffectType.ABILEXP_FOOD:
                return new HpnEffect_AbilExp();
            case HpnEffectType.INC_VISITOR:
                return new HpnEffect_IncVisitor();
            case HpnEffectType.CLOSE_FACILITY:
                return new HpnEffect_CloseFacility();
            case HpnEffectType.OPEN_FACILITY:
                return new HpnEffect_CloseFacility();
            case HpnEffectType.NOT_USE_FACIL:
                return new HpnEffect_NotUseFacil();
            case HpnEffectType.UNSTABLE_PORTAL:
                return new HpnEffect_UnstablePortal();
            case HpnEffectType.SET_MS:
                return new HpnEffect_SetSkillM();
            case HpnEffectType.SPAWN:
                return new HpnEffect_Spawn();
            case HpnEffectType.CLOSE_INN:
            case HpnEffectType.SUPFX_ADD_INN:
            case HpnEffectType.SUPFX_DEL_INN:
                return new HpnEffect_SupFxOnInn();
            case HpnEffectType.RESET_BTCOUNT:
                return new HpnEffect_ResetBtCount();
            case HpnEffectType.TOKEN_ALL:
            case HpnEffectType.TOKEN_MOU:
            case HpnEffectType.TOKEN_SEA:
                return new HpnEffect_Token();
            case HpnEffectType.ADV_FAVOR:
                return new HpnEffect_AdvFavor();
            case HpnEffectType.ADV_GIFT:
                return new HpnEffect_AdvGift();
            case HpnEffectType.CANCEL_REGHPN:
                return new HpnEffect_CancelRegHpn();
            case HpnEffectType.CALL_COURIER_CHAP:
                return new HpnEffect_CallCourier();
            default:
                return new HappeningEffect();
        }
    }

    //[ 편성 및 진행 시 기능 ] /////////////////////////////////////////////////////////////////////////////
    // 직접 발동 //
    public void ExecuteHpnItemByForce()
    {
        // Deposits with DIRECT_FIRMUP and runs the effects at once. There is no outcome roll here,
        // so the effect set follows whatever _isResultB holds now.
        DepositCost(HpnEnforceType.DIRECT_FIRMUP);
        ExecuteHpnEffects();
        _state = HpnItemState.DONE;
    }
    public void SetReady()
    {
        _state = HpnItemState.NORMAL;
    }

    public (bool, CostType) HasEnoughCostForCheckCostAtHpnCase
    {
        get
        {
            // Before each check, the matching cost of a sibling item in the same case that is
            // RESERVED is subtracted from this item's need. For example, 30 gold needed with 20
            // gold on the reserved sibling checks only 10.
            int sumCostOfOverlayItem = 0;
            for (int costTypeNo = 1; costTypeNo < 5; costTypeNo++)
            {
                (CostType costType, int costValue) = SelectCostTypeAndValue(costTypeNo);
                HappeningItem item = Array.Find(_parentHpnCase.HpnWhenCoped, x => x.State == HpnItemState.RESERVED);
                if (item != null)
                {
                    sumCostOfOverlayItem = item.GetTargetCostValue(costType);
                }

                // Returns the type of the first slot that fails, for example (false, GOLD). It
                // returns (true, NONE) only when all four slots pass.
                if (!CommonMethods.HasEnoughCost(costType, costValue - sumCostOfOverlayItem, _campType))
                {
                    return (false, costType);
                }
            }
            return (true, CostType.NONE);
        }
    }

    // - 일꾼 예약시 강제 지원서 적용을 위한 강제 상태 추가
    private void DepositCost(HpnEnforceType enforceType = HpnEnforceType.NOT_ENFORCE)
    {
        // Deposits slots 1 to 4 in order, and each slot picks its own handling from its cost type.
        for (int i = 1; i < 5; i++)
        {
            DepositCost(i, enforceType);
        }
    }
    private void DepositCost(int costTypeNo, HpnEnforceType enforceType = HpnEnforceType.NOT_ENFORCE)
    {
        (CostType costType, int costValue) = SelectCostTypeAndValue(costTypeNo);

        switch (costType)
        {
            case CostType.WISPIE:
            case CostType.SARA:
            case CostType.BUTTER:
            case CostType.BAMI:
            case CostType.MAY:
                // Worker-type costs reserve a worker for this slot number and refresh the timeline
                // and the skill cards. Gold, fame and doubt costs go to InnManagerOnStage for this
                // item's camp.
                WorkerManager.Instance.ReserveWorkerForHpnItem(this, costTypeNo, enforceType);
                StageView.Instance.uiTimelineTable.SelectEvents(this);
                StageView.Instance.uiTimelineTable.ReserveEvents(this);
                StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                break;
            case CostType.GOLD:
                InnManagerOnStage.Instance.DepositHpnCostGold(costValue, _campType);
                break;
            // Only logs. InitCostTypeAndValue already turned such slots into GOLD, so items set up
            // by that method never reach this case.
            case CostType.GOLD_BYFAME:
                Debug.Log("비용 체크");
                break;
            case CostType.FAME:
                InnManagerOnStage.Instance.DepositHpnCostFame(costValue, _campType);
                break;
            case CostType.DOUBT:
                InnManagerOnStage.Instance.DepositHpnCostDoubt(costValue, _campType);
                break;
            default:
                break;
        }
    }
    private void CancelDepositCost()
    {
        for (int i = 1; i < 5; i++)
        {
            (CostType costType, int costValue) = SelectCostTypeAndValue(i);

            switch (costType)
            {
                case CostType.WISPIE:
                case CostType.SARA:
                case CostType.BUTTER:
                case CostType.BAMI:
                case CostType.MAY:
                    // Takes only the item, not the slot, so an item with several worker slots
                    // calls it once per worker slot.
                    WorkerManager.Instance.CancelReservedWorker(this);
                    StageView.Instance.uiTimelineTable.CancelReservedEvents(this);
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    break;
                case CostType.GOLD:
                    InnManagerOnStage.Instance.CancelDepositHpnCostGold(costValue, _campType);
                    break;
                case CostType.GOLD_BYFAME:
                    Debug.Log("비용 체크");
                    break;
                case CostType.FAME:
                    InnManagerOnStage.Instance.CancelDepositHpnCostFame(costValue, _campType);
                    break;
                case CostType.DOUBT:
                    InnManagerOnStage.Instance.CancelDepositHpnCostDoubt(costValue, _campType);
                    break;
                default:
                    break;
            }
        }
    }
    public void Reserve()
    {
        // The duration text is parsed only here and in the intermission path, so a fresh item
        // keeps _duration at 0 until reserved.
        _duration = CommonMethods.ConvertStrTurnInfoToInt(_strDuration);
        _remainedTurn = _duration;
        _state = HpnItemState.RESERVED;

        // Costs are deposited after the state becomes RESERVED, with NOT_ENFORCE, and the
        // move-skill path is recalculated afterwards.
        DepositCost();
        SkillManager.Instance.ReCalculatePathForMoveSkill();
    }
    public void CancelReserved()
    {
        // Only a RESERVED item is undone. Calls in any other state do nothing, so this method
        // never refunds a deposit a second time.
        if (_state != HpnItemState.RESERVED) return;
        CancelDepositCost();
        _state = HpnItemState.NORMAL;

        SkillManager.Instance.ReCalculatePathForMoveSkill();
    }

    public void FirmUpUsing()
    {
        if (_wtOccurO < 100)
        {
            // The roll is 0..99 and B wins at or above the weight. With a weight of 70, rolls
            // 0..69 give A (70%) and rolls 70..99 give B (30%). A weight of 0 or less always gives
            // B.
            int randNum = UnityEngine.Random.Range(0, 100);
            _isResultB = randNum >= _wtOccurO;
            Debug.Log($"[Hpn-ResultB] {L10N_ButtonTitle} {randNum}/{_wtOccurO} {_isResultB}");
        }
        else
        {
            _isResultB = false; // ResultA
        }

        //=== 마감 ===
        _state = HpnItemState.IN_PROGRESS;
        // The timeline is told last, after the outcome and the IN_PROGRESS state are both set.
        StageView.Instance.uiTimelineTable.FirmUpEvents(this);
    }
    public void ReserveAndFirmUpEnforceByIntermission()
    {
        _duration = CommonMethods.ConvertStrTurnInfoToInt(_strDuration);
        _remainedTurn = _duration;

        // Sets the duration like Reserve but never sets RESERVED. It deposits slot 1 alone, with
        // DIRECT_FIRMUP, then firms up right away.
        DepositCost(1, HpnEnforceType.DIRECT_FIRMUP);
        FirmUpUsing();
    }
    public void Close()
    {
        _state = HpnItemState.CLOSED;
    }
    public void WrapUp()
    {
        if (_state != HpnItemState.IN_PROGRESS) return;
        // With a duration of 2 the counter goes 2, 1, 0, -1 over three calls, and the third call
        // sets RESULT. Calls outside IN_PROGRESS are ignored.
        _remainedTurn--;
        if (_remainedTurn < 0)
        {
            _state = HpnItemState.RESULT;
        }
    }
    public bool IsBeResultOnThisTurn
    {
        get
        {
            // True on the turn whose WrapUp will move the item to RESULT.
            if (_state == HpnItemState.IN_PROGRESS && _remainedTurn == 0) return true;
            else return false;
        }
    }
    public virtual void Result()
    {
        // Runs only from RESULT. Effects go first, then the unit record, then DONE.
        if (_state != HpnItemState.RESULT) return;
        ExecuteHpnEffects();
        RecordUnitHpnDone();
        _state = HpnItemState.DONE;
    }
    protected void ExecuteHpnEffects()
    {
        // Null entries from unknown effect names or cleared effects are skipped here.
        if ((HpnEffects?.Length ?? 0) > 0)
        {
            for (int i = 0; i < HpnEffects.Length; i++)
            {
                HpnEffects[i]?.ExecuteHpnEffect();
            }
        }

        // The bonus effect runs only when the ability level reaches AbilLvBonus, in addition to
        // the regular set.
        if (CommonMethods.HasEnoughAbilityLV(NeedsAbilType, AbilLvBonus) && BonusHpnEffect != null)
        {
            BonusHpnEffect.ExecuteHpnEffect();
        }
    }
    public HappeningEffect ReceptibleBonusEffect
    {
        get
        {
            // Same test as the bonus branch of ExecuteHpnEffects, so the UI shows exactly the
            // bonus that would run now.
            if (!CommonMethods.HasEnoughAbilityLV(NeedsAbilType, AbilLvBonus)) return null;
            else if (BonusHpnEffect == null) return null;
            else return _bonusHpnEffect;
        }
    }
    private void RecordUnitHpnDone()
    {
        // Only unit cases are recorded. The character is found by the case's spawn ID; if none
        // matches, the method logs and records nothing.
        if (!_parentHpnCase.IsUnitHpn) return;

        var unitCharacter = CharacterManager.Instance.Characters.Find(x => x.SpawnID == _parentHpnCase.UnitSpawnID);
        if (unitCharacter == null)
        {
            Debug.Log("Failed to find character - " + _parentHpnCase.UnitSpawnID);
            return;
        }

        unitCharacter.RecordClearedUnitHpn(_uName);
    }
    public string PopupTitle
    {
        get
        {
            // Null when no parent is set.
            return _parentHpnCase?.L10N_Title;
        }
    }

    //[UI 및 기타 기능] ////////////////////////////////////////////////////////////////////////////////////
    public void ClearHpnEffect()
    {
        // Nulls the A set's entries in place and leaves the B set alone. The array keeps its
        // length, and ExecuteHpnEffects skips the null entries.
        if (_hpnEffects == null) return;
        for (int i = 0; i < _hpnEffects.Length; i++)
        {
            _hpnEffects[i] = null;
        }
    }
    public bool HasEnoughDurationUntilChkOut
    {
        get
        {
            // Cases that need no visitor always pass.
            if (!_parentHpnCase.NeedVisitor) return true;

            PeriodOfDay curPeriodOfDay = (StageView.Instance.IsFreeMode) ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
            int requirePeriod = CommonMethods.ConvertStrTurnInfoToInt(_strDuration);
            // Periods left before NIGHT, plus one while the parent case is RESERVED. For example,
            // two periods before NIGHT allow a duration of 2, or 3 when reserved.
            int maxPeriod = (int)PeriodOfDay.NIGHT - (int)curPeriodOfDay;
            if (_parentHpnCase.State == HpnCaseState.RESERVED) maxPeriod++;

            if (requirePeriod > maxPeriod) return false;
            else return true;
        }
    }
    public bool HasEnoughAbilityLevelForCope
    {
        get => CommonMethods.HasEnoughAbilityLV(_needsAbilType, _abilLvCope);
    }
    public bool HasEnoughAbilityLevelForBonus
    {
        get => CommonMethods.HasEnoughAbilityLV(_needsAbilType, _abilLvBonus);
    }

    public bool HasHpnEffect_GoldType
    {
        get
        {
            // Checks both sets whatever the roll, and matches GOLD only, not GOLD_DC.
            bool isTypeA = (_hpnEffects == null) ? false : Array.Exists(_hpnEffects, x => x?.Type == HpnEffectType.GOLD);
            bool isTypeB = (_hpnEffectsB == null) ? false : Array.Exists(_hpnEffectsB, x => x?.Type == HpnEffectType.GOLD);
            return (isTypeA | isTypeB);
        }
    }
    public bool HasHpnEffect_FameType
    {
        get
        {
            bool isTypeA = (_hpnEffects == null) ? false : Array.Exists(_hpnEffects, x => x?.Type == HpnEffectType.FAME);
            bool isTypeB = (_hpnEffectsB == null) ? false : Array.Exists(_hpnEffectsB, x => x?.Type == HpnEffectType.FAME);
            return (isTypeA | isTypeB);
        }
    }

    /// <summary>
    /// Setting the flag directly also switches HpnEffects and ResultEventUName whenever HasResultB
    /// holds.
    /// </summary>
    public void ChangeResultDesc(bool isResultB) => _isResultB = isResultB;
    public (CostType, int) SelectCostTypeAndValue(int costTypeIndex)
    {
        // Slots are numbered 1 to 4. Any other index gives (NONE, 0), which DepositCost ignores.
        switch (costTypeIndex)
        {
            case 1:
                return (_costType1, _costValue1);
            case 2:
                return (_costType2, _costValue2);
            case 3:
                return (_costType3, _costValue3);
            case 4:
                return (_costType4, _costValue4);
            default:
                return (CostType.NONE, 0);
        }
    }
    public int GetTargetCostValue(CostType targetCostType)
    {
        // Returns the first matching slot only: if slots 1 and 3 are both GOLD, slot 1's value
        // comes back.
        if (_costType1 == targetCostType) return _costValue1;
        if (_costType2 == targetCostType) return _costValue2;
        if (_costType3 == targetCostType) return _costValue3;
        if (_costType4 == targetCostType) return _costValue4;
        return 0;
    }
    public bool HasCost
    {
        get
        {
            // Looks at the values only, so a slot with a type but value 0 counts as no cost.
            if (_costValue1 == 0 && _costValue2 == 0 && _costValue3 == 0 && _costValue4 == 0) return false;
            else return true;
        }
    }
    public bool HasResultB
    {
        get
        {
            if (_wtOccurO >= 100) return false;
            else return true;
        }
    }
    public bool ChangeRemainTurnToZero()
    {
        // Works only while IN_PROGRESS. The next WrapUp then takes the counter to -1 and sets
        // RESULT.
        if (_state != HpnItemState.IN_PROGRESS) return false;

        _remainedTurn = 0;
        return true;
    }

}
