/*
 * Tracks the inn's state for one stage: gold, three cumulative ability experience sums, camp
 * tokens, free-mode counters, two camp stat objects and a list of support effects attached to the
 * inn. One of two initializers picks the mode. Init loads story values from the record data,
 * InitForFM zeroes the free-mode counters, and InitByQuickLoad can then overwrite either set from
 * a saved day. Visitor entry, staying and facility use all feed AddAbilityEXP, the camp stat
 * objects and the gold helpers, which push changes to StageView and run quest and theme goal
 * checks. Some members branch on _isFreeMode and others on StageView.Instance.IsFreeMode, so the
 * two flags are expected to agree. Support effects in RESERVED state are activated at battle
 * start, active ones are wrapped up at checkout, and those in RESULT state are dropped by
 * ClearExpiredSupEffects.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Feedbacks;

public class InnManagerOnStage : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance returned by Instance; filled lazily on first access rather than in
    /// Awake.
    /// </summary>
    private static InnManagerOnStage _instance;
    /// <summary>
    /// The first access searches the scene with FindObjectOfType and caches the hit. While no
    /// object exists the getter returns null and searches again on every later access.
    /// </summary>
    public static InnManagerOnStage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InnManagerOnStage>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Written only by Init and InitForFM. InitByQuickLoad reads it to choose the save source and
    /// which counters to restore, so a quick load must come after one of those two initializers.
    /// </summary>
    private bool _isFreeMode = false ;

    //Income
    private int _curGold;
    /// <summary>
    /// Story-mode gold. Free mode leaves it untouched and keeps its gold in _FM_curGold instead.
    /// </summary>
    public int CurGold { get { return _curGold; } }

    //Ability

    private int _curAbilityOperExpSum;
    /// <summary>
    /// Together with the fields around it, these are cumulative experience totals, not levels.
    /// Levels and in-level progress are derived through CommonMethods, and AddAbilityEXP caps each
    /// total at the last entry of DIConstants.AbilExpTable.
    /// </summary>
    private int _curAbilityServExpSum;
    private int _curAbilityFoodExpSum;

    public int CurAbilityOperExpSum { get { return _curAbilityOperExpSum; } }
    public int CurAbilityServExpSum { get { return _curAbilityServExpSum; } }
    public int CurAbilityFoodExpSum { get { return _curAbilityFoodExpSum; } }


    public int CurAbility_OperLV
    {
        get
        {
            return CommonMethods.GetAbilityLV(_curAbilityOperExpSum);
        }
    }
    public int CurAbility_ServLV
    {
        get
        {
            return CommonMethods.GetAbilityLV(_curAbilityServExpSum);
        }
    }
    public int CurAbility_FoodLV
    {
        get
        {
            return CommonMethods.GetAbilityLV(_curAbilityFoodExpSum);
        }
    }


    /// <summary>
    /// Picks the running sum for the requested ability, then returns the level, the experience
    /// inside that level and the experience still needed, all from CommonMethods.GetAbilityInfos.
    /// Any other AbilityType returns (-1, -1, -1) without a lookup, and UpdateInnExpUI checks for
    /// that -1 level.
    /// </summary>
    public (int, int, int) GetCurAbilInfosForUI(AbilityType refAbil)
    {
        int curSum = 0;

        switch (refAbil)
        {
            case AbilityType.OPERATION:
                curSum = _curAbilityOperExpSum;
                break;

            case AbilityType.SERVICE:
                curSum = _curAbilityServExpSum;
                break;

            case AbilityType.FOOD:
                curSum = _curAbilityFoodExpSum;
                break;

            default:
                return (-1, -1, -1);
        }

        var pr = CommonMethods.GetAbilityInfos(curSum);

        return (pr.curLV, pr.curLVExp, pr.leftExp);
    }

    //token
    private int _curToken_MOU;
    private int _curToken_SEA;
    private int _curToken_ALL;

    public int CurTokenMou { get { return _curToken_MOU; } }
    public int CurTokenSea { get { return _curToken_SEA; } }
    public int CurTokenAll { get { return _curToken_ALL; } }

    //TokenReward
    private short[] _defaultTokens;
    /// <summary>
    /// Subtracts the per-token snapshot taken in Init, index by index, in the order ALL, SEA, MOU.
    /// For example, if ALL was 10 at Init and is 14 now, element 0 is 4. Each access builds a new
    /// array. _defaultTokens is assigned only in Init, so this getter needs Init to have run.
    /// </summary>
    public short[] CurEarnedTokens
    {
        get
        {
            short[] earnedTokens = new short[]
            {
                (short)(_curToken_ALL - _defaultTokens[0]),
                (short)(_curToken_SEA - _defaultTokens[1]),
                (short)(_curToken_MOU - _defaultTokens[2])
            };

            return earnedTokens;
        }
    }

    //free Mode
    private int _FM_curGold;
    /// <summary>
    /// Free-mode counters. _FM_curGold and _FM_curGoldSum receive the same gold changes, but only
    /// _FM_curGold is reduced by the weekly conversion to tokens, so the sum keeps the running
    /// total.
    /// </summary>
    private int _FM_curGoldSum;
    private int _FM_curToken;
    private int _FM_curBattleSum;
    private bool _didVolunteer;
    public int FM_curGold { get { return _FM_curGold; } }
    public int FM_curGoldSum { get { return _FM_curGoldSum; } }
    public int FM_curToken { get { return _FM_curToken; } }

    public int FM_curBattleSum { get { return _FM_curBattleSum; } }
    public bool DidVolunteer { get { return _didVolunteer; } }

    //CampStat
    private CampStatOnStage _campStat_Mou;
    /// <summary>
    /// Both camp stat objects are rebuilt by Init and InitForFM with the free-mode flag.
    /// InitByQuickLoad reloads the existing objects in place instead of creating new ones.
    /// </summary>
    private CampStatOnStage _campStat_Sea;

    /// <summary>
    /// Returns the live list itself, so callers that change it directly skip the icon refresh that
    /// the Attach and Remove methods perform.
    /// </summary>
    public List<SupportEffect> SupFXsOnInn { get { return _supFXsOnInn; } }

    public CampStatOnStage CampStat_Mou { get { return _campStat_Mou; } }
    public CampStatOnStage CampStat_Sea { get { return _campStat_Sea; } }

    //Except battle
    private SimpleEventController _simpleEventCon;
    public SimpleEventController SimpleEventCon { get { return _simpleEventCon; } }

    private BlackMarketEventController _blackMarketEventCon;
    public BlackMarketEventController BlackMarketEventCon { get { return _blackMarketEventCon; } }

    private RumorEventController _rumorEventCon;
    public RumorEventController RumorEventCon { get { return _rumorEventCon; } }

    private LocalEventController _localEventCon;
    public LocalEventController LocalEventCon { get { return _localEventCon; } }

    private AniseEventController _aniseEventCon;
    public AniseEventController AniseEventCon { get { return _aniseEventCon; } }

    /// <summary>
    /// Holds every support effect on the inn. AttachSupEffect keeps GenIDs unique, but
    /// AddEmptySupEffectComponent and the quick-load restore add entries without that check.
    /// </summary>
    private List<SupportEffect> _supFXsOnInn = new List<SupportEffect>();

    /// <summary>
    /// Serialized, but Awake replaces it with the InnAnimationController found on the same
    /// GameObject.
    /// </summary>
    [SerializeField] private InnAnimationController _innAnimation;
    /// <summary>
    /// Set by CheckPortalAccidentOnEnterInn to the camp of the guest who triggered the accident,
    /// and reset to NONE by ResetReferenceValuesOnEachTurn.
    /// </summary>
    private CampType _victimCampThisTurnByPortalAccident;
    public CampType VictimCampThisTurnByPortalAccident { get { return _victimCampThisTurnByPortalAccident; } }

    /// <summary>
    /// Stored by the two Show methods and invoked at the end of their coroutines. A second Show
    /// call before a coroutine finishes replaces the callback that the first coroutine will invoke.
    /// </summary>
    private System.Action _callbackShowLog;

    /// <summary>
    /// Creates the five event controllers once per component lifetime. The initializers only
    /// configure them, so counters held inside them last until the next Init or quick load.
    /// </summary>
    private void Awake()
    {
        _innAnimation = GetComponent<InnAnimationController>();
        _simpleEventCon = new SimpleEventController();
        _blackMarketEventCon = new BlackMarketEventController();
        _rumorEventCon = new RumorEventController();
        _localEventCon = new LocalEventController();
        _aniseEventCon = new AniseEventController();
    }

    #region Init
    /// <summary>
    /// Story-mode setup. Effects are cleared first and values are copied from the record data. Camp
    /// stats must exist before InitCommon binds them to the StageView panels. Event controllers are
    /// set up last because they read the week count and difficulty.
    /// </summary>
    public void Init()
    {
        _isFreeMode = false;

        //sup
        ClearSupEffectsOnMe();
        SetupPassiveEffectBonus();

        //curinfo
        RecordData record = RecordDataManager.Instance.RecordData;

        _curGold = record.gold;

        _curAbilityOperExpSum = record.abilityOperSum;
        _curAbilityServExpSum = record.abilityServSum;
        _curAbilityFoodExpSum = record.abilityFoodSum;

        _curToken_ALL = record.token_ALL;
        _curToken_MOU = record.token_MOU;
        _curToken_SEA = record.token_SEA;

        // Snapshot order is ALL, SEA, MOU, matching the subtraction order in CurEarnedTokens. Each
        // value is narrowed to short.
        _defaultTokens = new short[] { (short)_curToken_ALL, (short)_curToken_SEA, (short)_curToken_MOU };

        _campStat_Mou = new CampStatOnStage(CampType.MOUNTAIN, false);
        _campStat_Sea = new CampStatOnStage(CampType.SEASIDE, false);

        InitCommon();
        InitEventControllers();
    }

    /// <summary>
    /// Free-mode setup. It zeroes free-mode gold, gold sum, tokens, all three ability sums and the
    /// volunteer flag, then builds fresh free-mode camp stats and runs the same UI and controller
    /// setup as Init.
    /// </summary>
    public void InitForFM() //for free mode
    {
        _isFreeMode = true;

        ClearSupEffectsOnMe();
        SetupPassiveEffectBonus();

        _FM_curGold = 0;
        _FM_curGoldSum = 0;
        _FM_curToken = 0;

        _curAbilityOperExpSum = 0;
        _curAbilityServExpSum = 0;
        _curAbilityFoodExpSum = 0;

        _campStat_Mou = new CampStatOnStage(CampType.MOUNTAIN, true);
        _campStat_Sea = new CampStatOnStage(CampType.SEASIDE, true);

        _didVolunteer = false;

        InitCommon();
        InitEventControllers();
    }

    /// <summary>
    /// Binds the Forest panel to the mountain camp and the Seaside panel to the seaside camp, then
    /// redraws the gold text and all three experience bars.
    /// </summary>
    private void InitCommon()
    {
        StageView.Instance.CampStatInfo_Forest.Init(_campStat_Mou);
        StageView.Instance.CampStatInfo_Seaside.Init(_campStat_Sea);

        UpdateInnGoldUI();
        UpdateAllInnExpUI();
    }

    /// <summary>
    /// Restores a saved day over an already initialized inn. The save comes from StageSaveManager
    /// in free mode and from RecordDataManager otherwise. An error flag on the save aborts before
    /// anything is changed.
    /// </summary>
    public void InitByQuickLoad(int dayIndex)
    {
        SaveInfo_InnStat innStatSave = null;
        if (_isFreeMode)
        {
            innStatSave = StageSaveManager.Instance.QuickLoadStageData_innStat(dayIndex);
        }
        else
        {
            innStatSave = RecordDataManager.Instance.QuickLoadStageData_innStat(dayIndex);
        }

        // Returning here leaves every value as the previous initializer or quick load set it.
        if (innStatSave.isError)
            return;

        //sup
        ClearSupEffectsOnMe();
        // Effects are rebuilt from table data by uName. A saved effect whose uName no longer
        // resolves is skipped without a log. A null list leaves the inn with no effects.
        List<SaveInfo_SupEffect> supSaves = innStatSave.supFxInfosOnInn;
        if (supSaves != null)
        {
            for (int i = 0; i < supSaves.Count; i++)
            {
                SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(supSaves[i].uName);

                if (seBaseData != null)
                {
                    SupportEffect curSupComponent = new SupportEffect();
                    curSupComponent.InitForInn(seBaseData, supSaves[i]);

                    _supFXsOnInn.Add(curSupComponent);
                }
            }
        }

        //Income
        if (!_isFreeMode)
        {
            // Story mode restores gold and the three token counters but not _defaultTokens, so
            // CurEarnedTokens still measures against the snapshot from Init.
            _curGold = innStatSave.curGold;
            _curToken_ALL = innStatSave.curTokenAll;
            _curToken_MOU = innStatSave.curTokenMou;
            _curToken_SEA = innStatSave.curTokenSea;

        }
        else //for free mode
        {
            _FM_curGold = innStatSave.curGold_FM;
            _FM_curGoldSum = innStatSave.curGoldSum_FM;
            _FM_curToken = innStatSave.curToken_FM;
            _FM_curBattleSum = innStatSave.curBattleNumSum_FM;
        }

        // Restored in both modes, unlike the income values above.
        _didVolunteer = innStatSave.didVolunteer;

        //Ability
        _curAbilityOperExpSum = innStatSave.curAbilityOperExps;
        _curAbilityServExpSum = innStatSave.curAbilityServExps;
        _curAbilityFoodExpSum = innStatSave.curAbilityFoodExps;

        //campStat
        _campStat_Mou.InitByQuickLoad(dayIndex, _isFreeMode);
        // The camp stat objects are reloaded in place, so Init or InitForFM must already have
        // created them.
        _campStat_Sea.InitByQuickLoad(dayIndex, _isFreeMode);

        //EventController
        _simpleEventCon.InitOnQuickLoad((sbyte)CurWeekCount, innStatSave.curSeTickCount);
        // Each controller is restored from its saved counters. The simple event controller also
        // receives the current week count.
        _blackMarketEventCon.InitOnQuickLoad(innStatSave.curDeTickCount, innStatSave.curDeDeathCountM, innStatSave.curDeDeathCountS);
        _rumorEventCon.InitOnQuickLoad(innStatSave.curReBtCountM, innStatSave.curReBtCountS);
        _localEventCon.InitOnQuickLoad(innStatSave.curLeInitCount, innStatSave.curLeCurCount);
        _aniseEventCon.InitOnQuickLoad(innStatSave.curAeStockCount, innStatSave.curAeFacilType);

        // Runs last so the panels and bars show the restored values. InitEventControllers is not
        // called here, so the controllers keep only what InitOnQuickLoad restored.
        InitCommon();
    }

    /// <summary>
    /// Gathers the starting counters for each event controller from the mode's source, then
    /// initializes all five.
    /// </summary>
    private void InitEventControllers()
    {
        int regCount_BlackMarket_M;
        int regCount_BlackMarket_S;
        int regCount_Rumor_M;
        int regCount_Rumor_S;
        int regCount_Local;
        int curStock_Anise;
        int curFacilType_Anise;
        int difficulty;

        if(_isFreeMode)
        {
            // Free mode starts every registration count at zero and passes the fixed anise values
            // -1 and 99. Story mode reads the same values from the record data.
            difficulty = (int)FM_StageManager.Instance.Difficulty;

            regCount_BlackMarket_M = 0;
            regCount_BlackMarket_S = 0;
            regCount_Rumor_M = 0;
            regCount_Rumor_S = 0;
            regCount_Local = 0;
            curStock_Anise = -1;
            curFacilType_Anise = 99;
        }
        else
        {
            difficulty = (int)RecordDataManager.Instance.GetCurDifficulty;

            CountEventValues cEVs = RecordDataManager.Instance.RecordData.countEventValues;

            regCount_BlackMarket_M = cEVs.regCount_BlackMarket_M;
            regCount_BlackMarket_S = cEVs.regCount_BlackMarket_S;
            regCount_Rumor_M = cEVs.regCount_Rumor_M;
            regCount_Rumor_S = cEVs.regCount_Rumor_S;
            regCount_Local = cEVs.regCount_Local_Use;
            curStock_Anise = RecordDataManager.Instance.RecordData.curAeStock;
            curFacilType_Anise = RecordDataManager.Instance.RecordData.curAeFacilType;
        }

        // The simple event controller takes the week and difficulty narrowed to sbyte. The other
        // controllers take difficulty as an int.
        _simpleEventCon.Init((sbyte)CurWeekCount, (sbyte)CurDifficulty);
        _blackMarketEventCon.Init(regCount_BlackMarket_M, regCount_BlackMarket_S, difficulty);
        _rumorEventCon.Init(regCount_Rumor_M, regCount_Rumor_S, difficulty);
        _localEventCon.Init(regCount_Local, difficulty);
        _aniseEventCon.Init(curStock_Anise, curFacilType_Anise);
    }
    #endregion


    #region Event
    /// <summary>
    /// Forwards a battle death to the black market controller's death counter.
    /// </summary>
    public void AddBlackMarketEventCount(CharacterForBattle character)
    {
        _blackMarketEventCon.CountDeath(character);
    }

    /// <summary>
    /// Forwards a battle in the given camp to the rumor controller, which counts it and checks for
    /// the doubt penalty.
    /// </summary>
    public void AddRumorEventCount(CampType camp)
    {
        _rumorEventCon.CountBattleAndCheckForOccurDoubtRumorPenalty(camp);
    }

    #endregion Event

    #region Animation
    /// <summary>
    /// Passes the index to the animation controller and returns its result unchanged.
    /// </summary>
    public bool SetPortalAnimation(int index)
    {
        return _innAnimation.SetPortalAnimation(index);
    }
    #endregion Animation

    /// <summary>
    /// Clears the portal accident victim, so VictimCampThisTurnByPortalAccident reports only
    /// accidents from the current turn.
    /// </summary>
    public void ResetReferenceValuesOnEachTurn()
    {
        _victimCampThisTurnByPortalAccident = CampType.NONE;
    }

    #region Update UI
    private void UpdateInnGoldUI()
    {
        StageView.Instance.UpdateGoldText();
    }

    private void UpdateAllInnExpUI()
    {
        UpdateInnExpUI(AbilityType.OPERATION);
        UpdateInnExpUI(AbilityType.SERVICE);
        UpdateInnExpUI(AbilityType.FOOD);
    }

    /// <summary>
    /// Redraws one experience bar. An ability type outside the three known ones is logged and the
    /// UI is left as it was.
    /// </summary>
    private void UpdateInnExpUI(AbilityType abilityType)
    {
        (int curLV, int curLVExp, int leftExp) = GetCurAbilInfosForUI(abilityType);

        if(curLV == -1)
        {
            Debug.Log("Not Valid AbilityType");
            return;
        }

        StageView.Instance.UIStatusExpInfo.SetExpInfo(abilityType, curLV, curLVExp, leftExp);
    }

    #endregion Update UI

    #region Ability And Income
    /// <summary>
    /// Adds experience to one ability sum and caps it at the last table entry. For example, with a
    /// cap of M and a sum of M-5, adding 10 stores M. Zero returns at once. Negative values are
    /// added without a lower bound. An unknown type logs and changes nothing.
    /// </summary>
    public void AddAbilityEXP(AbilityType abilType , int value, bool showUI)
    {
        if (value == 0) return;

        // The cap is the last entry of the experience table, so the stored sum never exceeds the
        // top of that table.
        var maxExpVar = DIConstants.AbilExpTable;
        var maxValOnVar = maxExpVar[maxExpVar.Length - 1];

        switch(abilType)
        {
            case AbilityType.OPERATION :

                _curAbilityOperExpSum += value;
                _curAbilityOperExpSum = _curAbilityOperExpSum >= maxValOnVar ? maxValOnVar : _curAbilityOperExpSum;

                break;

            case AbilityType.SERVICE:
                _curAbilityServExpSum += value;
                _curAbilityServExpSum = _curAbilityServExpSum >= maxValOnVar ? maxValOnVar : _curAbilityServExpSum;

                break;

            case AbilityType.FOOD:
                _curAbilityFoodExpSum += value;
                _curAbilityFoodExpSum = _curAbilityFoodExpSum >= maxValOnVar ? maxValOnVar : _curAbilityFoodExpSum;

                break;

            default:
                Debug.Log("Not Valid AbilityType");
                return;
        }
        
        if(showUI)
        {
            UpdateInnExpUI(abilType);
        }
    }

    /// <summary>
    /// Handles both gains and payments despite its name. Free mode changes both free-mode gold and
    /// its running sum, while story mode changes only _curGold. Positive amounts play the gold
    /// effect and negative ones the payment sound, both only when showEffect is true.
    /// </summary>
    private void IncreaseGoldAndUpdateUI(int value, bool showEffect = true)
    {
        if (value == 0) return;

        if(_isFreeMode)
        {
            _FM_curGold += value;
            _FM_curGoldSum += value;
        }
        else
        {
            _curGold += value;
        }

        if(value > 0)
        {
            if (showEffect)
                StageView.Instance.PlayGoldEffect(value);
        }
        else if(value < 0)
        {
            if (showEffect)
                SoundManager.Instance.PlaySoundByName("sfx_gold_payed", 0.0f);
        }

        // Income quests and theme goals are re-checked after every nonzero change, whichever way
        // it goes.
        QuestManager.Instance.Check_AllTypeIncome();

        // The theme source is chosen from StageView's mode flag rather than _isFreeMode.
        ThemeInfo themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_AllTypeIncome();

        UpdateInnGoldUI();
    }
    private void DecreaseGoldAndUpdateUI(int value)
    {
        if (value == 0) return;

        if (_isFreeMode)
        {
            _FM_curGold -= value;
            _FM_curGoldSum -= value;
        }
        else
        {
            _curGold -= value;
        }

        UpdateInnGoldUI();
    }


    /// <summary>
    /// Costs are signed as effects on the inn: gold and fame are negated before applying, and doubt
    /// is added as given. Gold costs go in without the visual effect.
    /// </summary>
    public void DepositHpnCostGold(int value, CampType camp)
    {
        AddDirectlyGoldAndUpdateUI(-1 * value, camp, showEffect : false);
    }
    public void DepositHpnCostFame(int value, CampType camp)
    {
        AddDirectlyFamesAndUpdateUI(-1 * value, camp);
    }
    public void DepositHpnCostDoubt(int value, CampType camp)
    {
        AddDirectlyDoubtAndUpdateUI(value, camp, showEffect: false);
    }

    /// <summary>
    /// Undoes the matching deposit by applying the opposite sign, so a deposit followed by its
    /// cancel with the same value and camp leaves gold, fame and doubt unchanged.
    /// </summary>
    public void CancelDepositHpnCostGold(int value, CampType camp)
    {
        AddDirectlyGoldAndUpdateUI(value, camp, showEffect: false);
    }
    public void CancelDepositHpnCostFame(int value, CampType camp)
    {
        AddDirectlyFamesAndUpdateUI(value, camp);
    }
    public void CancelDepositHpnCostDoubt(int value, CampType camp)
    {
        AddDirectlyDoubtAndUpdateUI(-1 * value, camp, showEffect: false);
    }

    /// <summary>
    /// Mountain and seaside amounts are also recorded as direct income on that camp's stat object
    /// before the global gold changes. INN changes only the global gold. Any other camp logs and
    /// changes nothing.
    /// </summary>
    public void AddDirectlyGoldAndUpdateUI(int value, CampType camp, bool showEffect = true)
    {
        if (value == 0) return;

        switch (camp)
        {
            case CampType.MOUNTAIN:
                _campStat_Mou.AddDirectIncome(value);
                IncreaseGoldAndUpdateUI(value, showEffect);
                break;

            case CampType.SEASIDE:
                _campStat_Sea.AddDirectIncome(value);
                IncreaseGoldAndUpdateUI(value, showEffect);
                break;

            case CampType.INN:
                IncreaseGoldAndUpdateUI(value, showEffect);
                break;

            default:
                Debug.Log("Error: UpdateDirectIncomeAtCampInfo - Not Valid CampType");
                break;
        }
    }

    /// <summary>
    /// Adds gold through IncreaseGoldAndUpdateUI with the effect shown, and records nothing on a
    /// camp stat object.
    /// </summary>
    public void AddIncomeOnDayAndUpdateUI(int value, CampType camp)
    {
        if (value == 0) return;

        IncreaseGoldAndUpdateUI(value);
    }

    /// <summary>
    /// Free mode keeps a single token pool and accepts only positive amounts, so zero or negative
    /// values are dropped silently there. Story mode adds to the counter for the given camp, with
    /// INN feeding the ALL counter, and shows the token popup only for gains.
    /// </summary>
    public void AddDirectlyTokenAndShowEffect(int value, CampType camp)
    {
        if (_isFreeMode)
        {
            if (value > 0)
            {
                AddDirectlyTokenFmAndUpdateUI(value);

                StageView.Instance.tokenInfo.ShowTokenInfos_FM(value);
            }

            return;
        }

        switch(camp)
        {
            case CampType.SEASIDE:
                _curToken_SEA += value;
                break;
            case CampType.MOUNTAIN:
                _curToken_MOU += value;
                break;
            case CampType.INN:
                _curToken_ALL += value;
                break;
            default:
                Debug.Log("ERROR - Not Valid CampType For Token");
                break;
        }

        if (value > 0)
        {
            StageView.Instance.tokenInfo.ShowTokenInfos(value, camp);
        }
    }

    /// <summary>
    /// Converts whole hundreds of free-mode gold into free-mode tokens at the end of a week.
    /// Outside free mode it logs and does nothing.
    /// </summary>
    public void WrapUpGoldAndTokenOnWeekForFM()
    {
        if(!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only Avaiable On Freemode");
            return;
        }

        // Math.DivRem writes the remainder back into _FM_curGold and returns the quotient. For
        // example, 345 gold becomes 3 tokens with 45 gold left, and 99 gold gives 0 tokens.
        // _FM_curGoldSum is not reduced by this.
        int value = Math.DivRem(_FM_curGold, 100, out _FM_curGold);
        AddDirectlyTokenFmAndUpdateUI(value);
    }

    /// <summary>
    /// Adds to the free-mode token pool with no sign check and refreshes the token display. It
    /// refuses to run unless StageView reports free mode.
    /// </summary>
    public void AddDirectlyTokenFmAndUpdateUI(int value)
    {
        if(!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only Avaiable On Freemode");
            return;
        }

        _FM_curToken += value;

        StageView.Instance.fmTokenInfo.Set(_FM_curToken, true);
    }

    /// <summary>
    /// Applies fame to the matching camp. Any other camp changes nothing, but the fame quest and
    /// theme checks still run.
    /// </summary>
    public void AddDirectlyFamesAndUpdateUI(int value, CampType camp)
    {
        if(camp == CampType.MOUNTAIN)
        {
            _campStat_Mou.AddDirectlyFame(value);
        }
        else if(camp == CampType.SEASIDE)
        {
            _campStat_Sea.AddDirectlyFame(value);
        }

        QuestManager.Instance.Check_AllTypeFame();

        ThemeInfo themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_AllTypeFame();
    }

    /// <summary>
    /// Applies doubt to the mountain or seaside camp, with true as the second argument. Other camps
    /// are ignored.
    /// </summary>
    public void AddDirectlyDoubtAndUpdateUI(int value, CampType camp, bool showEffect = true)
    {
        if(camp == CampType.MOUNTAIN)
        {
            _campStat_Mou.AddDirectlyDoubt(value, true);
        }
        else if(camp == CampType.SEASIDE)
        {
            _campStat_Sea.AddDirectlyDoubt(value, true);
        }
    }

    //dieCount
    public void CountUnitDeath(int value_S, int value_F)
    {
        // The arguments cross over: value_F goes to the mountain camp, which InitCommon shows on
        // the Forest panel, and value_S goes to the seaside camp.
        _campStat_Mou.CountDeathUnits(value_F);
        _campStat_Sea.CountDeathUnits(value_S);
    }

    /// <summary>
    /// Counts battles for free mode without checking the mode. A value of zero returns early.
    /// </summary>
    public void IncreaseBattleCount_FM(int value = 1)
    {
        if (value == 0) return;

        _FM_curBattleSum += value;
    }

    public void AddPortalHP(int variable, bool refreshUI)
    {
    }

    #endregion Ability And Income

    #region Passive
    private void SetupPassiveEffectBonus()
    {
    }
    #endregion Passive

    #region SupportEffect
    /// <summary>
    /// Empties the effect list and redraws the icon strip. Both initializers and the quick load
    /// call it first, so effects never carry over between setups.
    /// </summary>
    private void ClearSupEffectsOnMe()
    {
        _supFXsOnInn.Clear();

        SetSupEffectIcons();
    }

    /// <summary>
    /// Adds a blank effect that the caller must fill in. There is no GenID check and no icon
    /// refresh, so the caller should refresh the icons once the effect is set up.
    /// </summary>
    public SupportEffect AddEmptySupEffectComponent()
    {
        SupportEffect addedSupFX = new SupportEffect();
        _supFXsOnInn.Add(addedSupFX);

        return addedSupFX;
    }

    /// <summary>
    /// Finds the first effect whose GenID contains the UName of the move skill that owns refMSE.
    /// supUName is used only in the error message. No icon refresh follows.
    /// </summary>
    public void RemoveSupEffect(string supUName, MoveSkillEffect refMSE)
    {
        SupportEffect foundSupFX = _supFXsOnInn.Find(x => x.GenID.Contains(refMSE.ParentMoveSkill.UName));

        if(foundSupFX == null)
        {
            Debug.LogError("Error: Not Exist Sup Effect - " + supUName + " on Inn");
            return;
        }

        _supFXsOnInn.Remove(foundSupFX);
    }

    /// <summary>
    /// 전투 시작시에 예약된 공격효과를 활성화시킵니다.
    /// </summary>
    public void FirmUpForSupEffects()
    {
        // Promotes every RESERVED effect to ACTIVED at battle start. FindAll returns an empty list
        // when nothing matches, so the loop just does nothing.
        var supEffects = _supFXsOnInn.FindAll(x => x.State == SupFxState.RESERVED);

        if(supEffects != null)
        {
            foreach(var supItem in supEffects)
            {
                supItem.ReflectSupEffectState(SupFxState.ACTIVED);
            }
        }
    }

    /// <summary>
    /// Record, Stage에서도 할 수 있는 데이터 관련 처리는 전투가 있는 경우 매턴 전투 후 전투결과 창에서 전투(공,수)와 관련된 것만 하고,
    /// 그 외 것들(수입, 비용, 평점상승치 등등)은 체크아웃 시에 처리 합니다.
    /// </summary>
    public void WrapupDataAtInnForSupEffects()
    {
        // Calls WrapupData on each active effect so it can apply its checkout-time results.
        // Reserved and finished effects are skipped.
        var supEffects = _supFXsOnInn.FindAll(x => x.State == SupFxState.ACTIVED);

        if (supEffects != null)
        {
            foreach (var supItem in supEffects)
            {
                supItem.WrapupData();   //exp and so on
            }
        }
    }

    //common
    //checkout
    public bool ShowCheckOut(Action callback)
    {
        // The checkout popup opens only during the Result phase at night. The callback is handed
        // to the popup, and false tells the caller that nothing was shown.
        if (PhaseManager.Instance.CurrentType != PhaseType.Result || CurPeriod != PeriodOfDay.NIGHT)
        {
            return false;
        }

        InnCheckoutPopup.Instance.ShowCheckoutPopup(callback);
        return true;
    }

    /// <summary>
    /// Folds each camp's daily stats into its totals at checkout, then re-runs the fame quest and
    /// theme checks on the new values.
    /// </summary>
    public void SumCampStatsOnDayToTotalAtCheckOutTurn()
    {
        _campStat_Mou.UpdateCampStatsWhenCheckout();
        _campStat_Sea.UpdateCampStatsWhenCheckout();

        QuestManager.Instance.Check_AllTypeFame();

        ThemeInfo themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_AllTypeFame();
    }
    #endregion SupportEffect

    #region Visitor
    /// <summary>
    /// Full entry flow. First a room check-in, which records camp visitors and ticks the simple
    /// event, then the entry popup entry, experience gains, and the camp's charge, fame and doubt.
    /// After that come the optional facility registration and unique happening, then quest, theme
    /// and achievement checks. Any visitor not from the mountain is charged to the seaside camp.
    /// </summary>
    public void AcceptVisitorWhenEnterInn(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        UsingInfoAtRoom curUsingInfo = AcceptCheckInRoom(visitor, thisPeriod);
        EnterInnInfoPopup.Instance.AddEnterInnVisitor(visitor, curUsingInfo);

        //ability and gold
        AddAbilityEXP(AbilityType.OPERATION, curUsingInfo.varAbilOper, true);
        AddAbilityEXP(AbilityType.SERVICE, curUsingInfo.varAbilServ, true);
        AddAbilityEXP(AbilityType.FOOD, curUsingInfo.varAbilFood, true);

        CampStatOnStage cs = visitor.Camp == CampType.MOUNTAIN ? _campStat_Mou : _campStat_Sea;

        cs.AddCampStatsByUsingInnTiles(curUsingInfo.totalCharge, curUsingInfo.varFame, curUsingInfo.varDoubt, true);

        // The facility is registered only when the visitor wants one and that facility exists on
        // the stage, because RegisterUsingFacilWhenEnter uses the found tile without a null check.
        if (!string.IsNullOrEmpty(visitor.FacilityIDToWant) && InnTileManager.Instance.FindFacilTileAtStage(visitor.FacilityIDToWant) != null)
        {
            RegisterUsingFacilWhenEnter(visitor, thisPeriod);
        }

        // The period is passed to the visitor as its integer value.
        if(visitor.HasUniqueHpn)
        {
            visitor.OccurUniqueHpn((int)thisPeriod);
        }

        QuestManager.Instance.Check_ByAfterEnterInn(visitor);

        //goals
        ThemeInfo themeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        themeInfo.CheckGoal_AfterEnterInn(visitor);

        Managers.Instance.Achievments.Check_ByBothFullSameTime();
    }

    /// <summary>
    /// Entry path that only registers the wanted facility. It skips room check-in, experience, camp
    /// stats and all goal checks.
    /// </summary>
    public void AcceptVisitorForOnlyBuyAE_WhenEnterInn(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        if (!string.IsNullOrEmpty(visitor.FacilityIDToWant) && InnTileManager.Instance.FindFacilTileAtStage(visitor.FacilityIDToWant) != null)
        {
            RegisterUsingFacilWhenEnter(visitor, thisPeriod);
        }
    }

    /// <summary>
    /// Story-only second check-in for guests staying several days. It applies experience and camp
    /// stats the same way as a normal entry, but adds no popup entry, facility registration,
    /// happening or goal checks.
    /// </summary>
    public void ReCheckInForMultipleStay(CharacterInStage visitor)
    {
        if(StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Vaild On Endless Mode");
            return;
        }

        UsingInfoAtRoom curUsingInfo = ReCheckInRoom(visitor);

        //ability and gold
        AddAbilityEXP(AbilityType.OPERATION, curUsingInfo.varAbilOper, true);
        AddAbilityEXP(AbilityType.SERVICE, curUsingInfo.varAbilServ, true);
        AddAbilityEXP(AbilityType.FOOD, curUsingInfo.varAbilFood, true);

        //increasing gold have to add up to day's one
        CampStatOnStage cs = visitor.Camp == CampType.MOUNTAIN ? _campStat_Mou : _campStat_Sea;
        cs.AddCampStatsByUsingInnTiles(curUsingInfo.totalCharge, curUsingInfo.varFame, curUsingInfo.varDoubt, true);
    }


    /// <summary>
    /// Assumes FindEmptyRoom returns a room, since its usage info and position are read without a
    /// null check. Visitors from any other camp are not recorded on either camp's stats.
    /// </summary>
    private UsingInfoAtRoom AcceptCheckInRoom(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        RoomTile curEmptyRoom = InnTileManager.Instance.FindEmptyRoom(visitor, thisPeriod);
        UsingInfoAtRoom curUsingInfo = curEmptyRoom.RecordUsingInfoAtRoomAtCheckIn(visitor, thisPeriod);

        if (visitor.Camp == CampType.MOUNTAIN)
        {
            _campStat_Mou.RecordVisitors(visitor);
        }
        else if (visitor.Camp == CampType.SEASIDE)
        {
            _campStat_Sea.RecordVisitors(visitor);
        }

        // The room position is stored narrowed to sbyte for saving.
        visitor.RecordChekinRoomInfo((sbyte)curEmptyRoom.PosIndex);

        // Each check-in advances the simple event tick and may draw an event for this visitor.
        _simpleEventCon.IncreaseTickCountAndDrawSimpleEvent(visitor);

        return curUsingInfo;
    }

    /// <summary>
    /// Re-check-in always uses the morning period. For listed multi-stay guests, some stages bind
    /// them to a fixed mountain room rather than any empty one.
    /// </summary>
    private UsingInfoAtRoom ReCheckInRoom(CharacterInStage visitor)
    {
        if (StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Vaild On Endless Mode");
            return new UsingInfoAtRoom();
        }

        var thisPeriod = PeriodOfDay.MORNING;
        RoomTile curEmptyRoom;

        // Asks the inn event manager whether this guest is listed as a multi-stay guest for today,
        // passing 1 as given.
        if (InnEventManager.Instance.IsMultiStayGuestAtTodayOnStage(visitor.UName, 1))
        {
            int curStageNo = StageManager.Instance.CurWeekInitData.stageNumber;

            // On stage 19 the guest gets the first mountain room with capacity 2, and on stage 42
            // the first mountain suite. Any other stage falls back to FindEmptyRoom.
            if (curStageNo == 19)
            {
                curEmptyRoom = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(CampType.MOUNTAIN).Find(x => x.Capacity == 2);
            }
            else if (curStageNo == 42)
            {
                curEmptyRoom = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(CampType.MOUNTAIN).Find(x => x.RoomType == RoomType.SUITE);
            }
            else
            {
                curEmptyRoom = InnTileManager.Instance.FindEmptyRoom(visitor, thisPeriod);
            }
        }
        else
        {
            curEmptyRoom = InnTileManager.Instance.FindEmptyRoom(visitor, thisPeriod);
        }

        UsingInfoAtRoom curUsingInfo = curEmptyRoom.RecordUsingInfoAtRoomAtCheckIn(visitor, thisPeriod);

        if (visitor.Camp == CampType.MOUNTAIN)
        {
            _campStat_Mou.RecordVisitors(visitor);
        }
        else if (visitor.Camp == CampType.SEASIDE)
        {
            _campStat_Sea.RecordVisitors(visitor);
        }

        visitor.RecordChekinRoomInfo((sbyte)curEmptyRoom.PosIndex);

        _simpleEventCon.IncreaseTickCountAndDrawSimpleEvent(visitor);

        return curUsingInfo;
    }


    /// <summary>
    /// Records the visitor on the wanted facility for this period and saves the facility position
    /// on the visitor. The facility is assumed to exist, which both callers check first.
    /// </summary>
    public UsingInfoAtFacil RegisterUsingFacilWhenEnter(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        var usingFacilTile = InnTileManager.Instance.FindFacilTileAtStage(visitor.FacilityIDToWant);

        UsingInfoAtFacil usingInfo = usingFacilTile.RecordVisitorsInPeriod(visitor, thisPeriod);
        visitor.RecordUsingFacilitiesInfo((sbyte)usingFacilTile.PosIndex, (int)thisPeriod);  //SaveData

        return usingInfo;
    }

    /// <summary>
    /// InnTileManager decides whether a staying guest uses a facility or its room this period. The
    /// tuple's first item selects the branch, and its second item is the tile position used for the
    /// lookup. Either way, the tile's position is saved on the visitor for the current period.
    /// </summary>
    public void RegisterUsingFacilityWhenStaying(CharacterInStage visitor)
    {
        var curPeriod = CurPeriod;

        var findPR = InnTileManager.Instance.FindRoomOrFacilToBeUsedForStaying(visitor, curPeriod);

        bool usedFacil = findPR.Item1;
        string findTilePosIndex = findPR.Item2;

        if (usedFacil)
        {
            FacilTile usedTile = InnTileManager.Instance.FindFacilTileAtStage(findTilePosIndex);

            usedTile.RecordVisitorsInPeriod(visitor, curPeriod);
            visitor.RecordUsingFacilitiesInfo((sbyte)usedTile.PosIndex, (int)curPeriod); //SaveData
        }
        else
        {
            RoomTile usedTile = InnTileManager.Instance.FindRoomTileAtStage(findTilePosIndex);

            usedTile.RecordUsingInfoAtRoomOnStaying(visitor, curPeriod);
            visitor.RecordUsingFacilitiesInfo((sbyte)usedTile.PosIndex, (int)curPeriod);  //SaveData
        }
    }

    #endregion Visitor

    #region Status Querys For UI
    /// <summary>
    /// Checks run in order: vacancy, then closure by support effects, then the inn event manager's
    /// temporary closure. The first check that fails returns false.
    /// </summary>
    public bool IsReceivableVisitor(CharacterInStage visitor)
    {
        // A regular guest is refused when the common rooms are full. A guest who wants a suite is
        // refused only when common and suite rooms are both full, so with common rooms full and
        // one suite free a suite guest is still accepted.
        if (!visitor.WantSuite)
        {
            if (IsNoVacancy_Common(visitor.Camp))
                return false;
        }
        else
        {
            if (IsNoVacancy_All(visitor.Camp))
                return false;
        }

        if(CheckClosedOnThisTurn(visitor.Camp))
        {
            return false;
        }

        if(InnEventManager.Instance.BeClosedInnTempWeek10())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Camps other than mountain and seaside always report free rooms. The suite variant and the
    /// count and suite-room queries below return false or 0 for them the same way.
    /// </summary>
    public bool IsNoVacancy_Common(CampType camp)
    {
        if (camp == CampType.MOUNTAIN)
        {
            return _campStat_Mou.IsNoVacancy_Common;
        }
        else if (camp == CampType.SEASIDE)
        {
            return _campStat_Sea.IsNoVacancy_Common;
        }

        return false;
    }

    public bool IsNoVacancy_Suite(CampType camp)
    {
        if (camp == CampType.MOUNTAIN)
        {
            return _campStat_Mou.IsNoVacancy_Suite;
        }
        else if (camp == CampType.SEASIDE)
        {
            return _campStat_Sea.IsNoVacancy_Suite;
        }

        return false;
    }

    /// <summary>
    /// True only when both the common and the suite rooms of the camp are full.
    /// </summary>
    public bool IsNoVacancy_All(CampType camp)
    {
        return IsNoVacancy_Common(camp) && IsNoVacancy_Suite(camp);
    }

    public bool HasSuiteRoom(CampType camp)
    {
        if(camp == CampType.MOUNTAIN)
        {
            return _campStat_Mou.HasSuiteRoom;
        }
        else if(camp == CampType.SEASIDE)
        {
            return _campStat_Sea.HasSuiteRoom;
        }

        return false;
    }

    public int CountVacancy_Common(CampType camp)
    {
        if (camp == CampType.MOUNTAIN)
        {
            return _campStat_Mou.CountVacancy_Common;
        }
        else if (camp == CampType.SEASIDE)
        {
            return _campStat_Sea.CountVacancy_Common;
        }

        return 0;
    }

    public int CountVacancy_Suite(CampType camp)
    {
        if (camp == CampType.MOUNTAIN)
        {
            return _campStat_Mou.CountVacancy_Suite;
        }
        else if (camp == CampType.SEASIDE)
        {
            return _campStat_Sea.CountVacancy_Suite;
        }

        return 0;
    }
    #endregion Status Querys For UI

    #region Support Effect
    /// <summary>
    /// The GenID is the uniqueness key. Attaching a GenID that is already present is ignored, so
    /// repeated attachments on the same turn keep the first duration and param.
    /// </summary>
    public void AttachSupEffect(SupportEffectData seBaseData, string genID, int duration, string param)
    {
        if (_supFXsOnInn.Exists(x => x.GenID == genID)) return;

        SupportEffect newSupFX = new SupportEffect();
        newSupFX.InitForInn(seBaseData, genID, duration, param, true);

        _supFXsOnInn.Add(newSupFX);

        Debug.Log( string.Format("[supFX on Inn] {0} / {1} / {2} / {3}", newSupFX.StrName, genID, duration, param));

        SetSupEffectIcons();
    }

    /// <summary>
    /// Removes only the first effect with this GenID, then redraws the icons. An unknown GenID does
    /// nothing.
    /// </summary>
    public void RemoveSupEffects(string genID)
    {
        SupportEffect supFXToRemove = _supFXsOnInn.Find(x => x.GenID == genID);
        if (supFXToRemove == null) return;

        _supFXsOnInn.Remove(supFXToRemove);

        SetSupEffectIcons();
    }

    /// <summary>
    /// Removes the first effect with this UName. Other copies of the same effect under different
    /// GenIDs stay attached.
    /// </summary>
    public void RemoveSupEffectByUname(string supUName)
    {
        SupportEffect supFXToRemove = _supFXsOnInn.Find(x => x.UName == supUName);
        if (supFXToRemove == null) return;

        _supFXsOnInn.Remove(supFXToRemove);

        SetSupEffectIcons();
    }

    /// <summary>
    /// Matches both the effect name and its facility param, so the same effect attached for another
    /// facility is kept.
    /// </summary>
    public void RemoveSupEffectForNoFacil(string supFxName, string paramAboutFacil)
    {
        SupportEffect supFXToRemove = _supFXsOnInn.Find(x => x.UName == supFxName && x.Param == paramAboutFacil);
        if (supFXToRemove == null) return;

        _supFXsOnInn.Remove(supFXToRemove);

        SetSupEffectIcons();
    }

    /// <summary>
    /// Drops every effect in RESULT state and redraws the icons only if at least one was removed.
    /// </summary>
    public void ClearExpiredSupEffects()
    {
        var listToDel = _supFXsOnInn.FindAll(x => x.State == SupFxState.RESULT);
        if (listToDel == null || listToDel.Count == 0) return;

        // Removes every list entry that appears in the matched set, which is all effects in RESULT
        // state.
        _supFXsOnInn.RemoveAll(listToDel.Contains);
        SetSupEffectIcons();
    }

    private void SetSupEffectIcons()
    {
        StageView.Instance.UIInnSupEffectIconList.SetSupEffectIcons();
    }


    /// <summary>
    /// Each MSE overload checks that the move skill effect exists, targets the inn (SUP_INN) and
    /// names a valid support effect. It then builds a turn-stamped GenID and attaches. This
    /// overload takes the duration from the caller, and the next takes it from the table.
    /// </summary>
    public void AttachSupEffectByMSE(string mseUName, int duration)
    {
        MoveSkillEffectData msData = TableDataManager.Instance.FindMoveSkillEffectData(mseUName);

        if (msData == null)
        {
            Debug.Log("Error - Failed To Find MoveSKillEffectData");
            return;
        }

        if (msData.effectType != MSkillEffectType.SUP_INN)
        {
            Debug.Log("Error - Not Valid MoveSKillEffectData Effect Type");
            return;
        }

        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(msData.supFxName);
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect On MSE Data");
            return;
        }

        // The GenID is the MSE uName, the separator, the turn padded to two digits plus "T", the
        // separator again and "INN". For example, turn 7 gives "07T". Using the same MSE twice on
        // one turn therefore produces one GenID, and AttachSupEffect ignores the second.
        string genID = string.Format("{0}{1}{2:D2}T{3}{4}", msData.uName, DIConstants.SeperatorForSlash,
                                                        TurnForGenID, DIConstants.SeperatorForSlash, CampType.INN);

        string param = msData.supParam;

        AttachSupEffect(seBaseData, genID, duration, param);

        Debug.Log("[Attach] " + seBaseData.uName + " " + genID);
    }

    public void AttachSupEffectByMSE(string mseUName)
    {
        MoveSkillEffectData msData = TableDataManager.Instance.FindMoveSkillEffectData(mseUName);

        if (msData == null)
        {
            Debug.Log("Error - Failed To Find MoveSKillEffectData");
            return;
        }

        if (msData.effectType != MSkillEffectType.SUP_INN)
        {
            Debug.Log("Error - Not Valid MoveSKillEffectData Effect Type");
            return;
        }

        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(msData.supFxName);
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect On MSE Data");
            return;
        }

        string genID = string.Format("{0}{1}{2:D2}T{3}{4}", msData.uName, DIConstants.SeperatorForSlash,
                                                        TurnForGenID, DIConstants.SeperatorForSlash, CampType.INN);

        string param = msData.supParam;
        int duration = msData.supDuration;

        AttachSupEffect(seBaseData, genID, duration, param);
    }

    /// <summary>
    /// -1 and null act as "use the table value" markers for duration and param, so a caller cannot
    /// pass -1 as a real duration here.
    /// </summary>
    public void AttachSupEffectByMSE(MoveSkillEffectData baseMseData, int ovrSupDuration = -1, string ovrSupParam = null)
    {
        if (baseMseData == null)
        {
            Debug.Log("Error - Failed To Find MoveSKillEffectData");
            return;
        }

        if (baseMseData.effectType != MSkillEffectType.SUP_INN)
        {
            Debug.Log("Error - Not Valid MoveSKillEffectData Effect Type");
            return;
        }

        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(baseMseData.supFxName);
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect On MSE Data");
            return;
        }

        string genID = string.Format("{0}{1}{2:D2}T{3}{4}", baseMseData.uName, DIConstants.SeperatorForSlash,
                                                        TurnForGenID, DIConstants.SeperatorForSlash, CampType.INN);

        string param = ovrSupParam == null ? baseMseData.supParam : ovrSupParam;
        int duration = ovrSupDuration == -1 ? baseMseData.supDuration : ovrSupDuration;

        AttachSupEffect(seBaseData, genID, duration, param);
    }

    //빈 user name , effect_type : 개인, 고유 -> faster
    public void AttachSupEffectForCloseInn(int duration)
    {
        // Attaches the inn closure effect by its fixed table name. The GenID starts with the
        // no-name tag and a dash, so it differs from MSE-based IDs, but it is still unique only
        // per turn.
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData("sup_Inn_CloseInn");
        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect");
            return;
        }

        string genID = string.Format("{0}-{1}{2}{3:D2}T{4}{5}", DIConstants.NoNameTagForGenID, seBaseData.uName, 
            DIConstants.SeperatorForSlash, TurnForGenID, DIConstants.SeperatorForSlash, CampType.INN);
        string param = "";

        AttachSupEffect(seBaseData, genID, duration, param);

        Debug.Log("AttachSupEffectForCloseInn - " + genID);
    }

    //빈 user name , effect_type : 개인, 고유 -> faster
    public void AttachSupEffectForNoTrip(WorkerType worker, int duration)
    {
        // Only SARA and BAMI have a no-trip effect. Any other worker logs and attaches nothing.
        string upperSupFxName = "";
        switch (worker)
        {
            case WorkerType.SARA:
                upperSupFxName = "sup_Inn_NoTrip_Sara";
                break;
            case WorkerType.BAMI:
                upperSupFxName = "sup_Inn_NoTrip_Bami";
                break;
            default:
                Debug.Log("Error - Not Valid WorkerType");
                return;
        }

        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(upperSupFxName);
        if(seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect");
            return;
        }

        string genID = string.Format("{0}-{1}{2}{3:D2}T{4}{5}", DIConstants.NoNameTagForGenID, upperSupFxName, 
            DIConstants.SeperatorForSlash, TurnForGenID,DIConstants.SeperatorForSlash, CampType.INN);
        string param = "";
        
        AttachSupEffect(seBaseData, genID, duration, param);
    }

    /// <summary>
    /// A duration of -1 means "use the table's supDuration". Unlike the other MSE overloads, it
    /// attaches without checking the effect type.
    /// </summary>
    public void AttachSupEffectForNoTripByMSE(string mseUName, int duration = -1)
    {
        var mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseUName);

        if(mseData == null)
        {
            Debug.Log("Error - Not Valid MoveSkillEffect");
            return;
        }

        var seBaseData = TableDataManager.Instance.FindSupportEffectData(mseData.supFxName);

        if (seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect");
            return;
        }

        duration = duration == -1 ? mseData.supDuration : duration;

        string genID = string.Format("{0}{1}{2:D2}T{3}{4}", mseData.uName, DIConstants.SeperatorForSlash,
                                                        TurnForGenID, DIConstants.SeperatorForSlash, CampType.INN);
        string param = mseData.supParam;

        AttachSupEffect(seBaseData, genID, duration, param);

    }

    /// <summary>
    /// Attaches the anise effect for a facility type. It fails on an unmapped type, a missing table
    /// entry, or when any effect of the same support type is already on the inn, so only one effect
    /// of that type is attached at a time.
    /// </summary>
    public bool TryToAttachAniseCbToInnOnStory(int intFacilType)
    {
        string upperSupFxName = GetAniseCbSupFxUName(intFacilType);

        if(string.IsNullOrEmpty(upperSupFxName))
        {
            Debug.Log("Not Vaild FacilType For Attaching Anise CB");

            return false;
        }

        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(upperSupFxName);

        if(seBaseData == null)
        {
            Debug.Log("Error - Not Valid SupportEffect");
            return false;
        }
        else if(_supFXsOnInn.Exists(x => x.SupType == seBaseData.supportType))
        {
            Debug.Log("Error - Already Has SupportEffect");
            return false;
        }

        // The GenID comes from CommonMethods, not from the turn-stamped format used by the MSE
        // methods.
        string genID = CommonMethods.MakeGenID_Inn("aniseCbStory");
        string param = intFacilType.ToString();
        // The duration runs to the end of the week. For example, with a week length of N turns and
        // a current turn count of 3, it lasts N-3 turns.
        int remainTurn = CommonMethods.TurnLenOnWeek - CurTurnCount;

        AttachSupEffect(seBaseData, genID, remainTurn, param);

        return true;
    }

    /// <summary>
    /// Returns true whenever the type maps to a name, even if no such effect was attached, because
    /// RemoveSupEffectByUname ignores a missing effect.
    /// </summary>
    public bool TryToRemoveAniseCbToInnOnStory(int intFacilType)
    {
        string upperSupFxName = GetAniseCbSupFxUName(intFacilType);

        if (string.IsNullOrEmpty(upperSupFxName))
        {
            Debug.Log("Not Vaild FacilType For Detaching Anise CB");

            return false;
        }

        RemoveSupEffectByUname(upperSupFxName);
        return true;
    }

    /// <summary>
    /// Only redraws the label text of the attached anise effect for that facility type. Nothing on
    /// the effect itself changes.
    /// </summary>
    public void RefreshAniseCb(int intFacilType)
    {
        string supFxName = GetAniseCbSupFxUName(intFacilType);

        if (string.IsNullOrEmpty(supFxName))
        {
            Debug.Log("Not Vaild FacilType For Detaching Anise CB");

            return;
        }

        SupportEffect fxOnInn = SupFXsOnInn.Find(x => x.UName == supFxName);

        if(fxOnInn == null)
        {
            Debug.Log("Not Found Anise CB SupFX");
            return;
        }

        StageView.Instance.UIInnSupEffectIconList.RefreshSupEffectLabelDesc(fxOnInn);
    }

    /// <summary>
    /// Only facility types 0, 1, 3 and 4 have an anise effect name. Type 2 and every other value
    /// return null, and all callers treat null as an invalid type.
    /// </summary>
    private string GetAniseCbSupFxUName(int intFacilType)
    {
        switch (intFacilType)
        {
            case 0:
                return "sup_Inn_Anise_Cafe";

            case 1:
                return "sup_Inn_Anise_Pub";

            case 3:
                return "sup_Inn_Anise_Bistro";

            case 4:
                return "sup_Inn_Anise_Shop";

            default:
                return null;
        }
    }

    /// <summary>
    /// Resets the remaining turns on the first effect with this UName and redraws the icons. A
    /// missing effect is ignored.
    /// </summary>
    public void RefreshSupFxDuration(string uName, int duration)
    {
        SupportEffect supFX = SupFXsOnInn.Find(x => x.UName == uName);

        if (supFX == null) return;

        supFX.RefreshRemainTurn(duration);

        SetSupEffectIcons();
    }
    #endregion SupFX

    #region Show UsingInfo In Inn
    /// <summary>
    /// Captures the period once, so the whole coroutine uses the same period even if it changes
    /// while the coroutine runs.
    /// </summary>
    public void ShowUsingFacilitiesAndReflectUsingInfo(System.Action callbackShowLog)
    {
        var thisPeriod = CurPeriod;

        _callbackShowLog = callbackShowLog;
        StartCoroutine(ShowUIWhenUsingFacilInStaying(thisPeriod, 0.35f));
    }

    /// <summary>
    /// Shows one visitor's facility use for the given period. The visitor and period come from the
    /// caller, not from the current stage state.
    /// </summary>
    public void ShowUsingFacilitiesForAeAndReflectUsingInfo(CharacterInStage visitor, PeriodOfDay basisPeriod, System.Action callbackShowLog)
    {
        _callbackShowLog = callbackShowLog;
        StartCoroutine(ShowUIWhenUsingFacilForAE(visitor, basisPeriod, 0.35f));
    }
    #endregion Show UsingInfo In Inn

    #region Show UsingInfo In Inn For Staying
    /// <summary>
    /// Applies one facility visit for a staying guest. It finds the facility tile by the guest's
    /// saved position and camp, reads that guest's usage info for the period, adds a popup entry,
    /// then applies experience, camp stats, anise stock and the facility quest check.
    /// </summary>
    private void ShowUIWhenUsingFacilInStaying(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        UsingInfoAtFacil? uif = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos((int)thisPeriod), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, thisPeriod);

        if(!uif.HasValue)
        {
            Debug.Log(string.Format("UsingInfo_Facil Error: Null - {0} {1}({2})", visitor.CharName, thisPeriod, (CampType)thisPeriod));
            return;
        }

        // The same lookup is repeated to get the value. The check above guarantees it has a value.
        UsingInfoAtFacil usingInfo = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos((int)thisPeriod), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, thisPeriod).Value;
        UsingFacilPopup.Instance.AddFacilVisitor(visitor, usingInfo);

        //ability and gold
        AddAbilityEXP(AbilityType.OPERATION, usingInfo.varAbilOper, true);
        AddAbilityEXP(AbilityType.SERVICE, usingInfo.varAbilServ, true);
        AddAbilityEXP(AbilityType.FOOD, usingInfo.varAbilFood, true);

        CampStatOnStage cs = visitor.Camp == CampType.MOUNTAIN ? _campStat_Mou : _campStat_Sea;

        // Passes false here, while check-in paths pass true.
        cs.AddCampStatsByUsingInnTiles(usingInfo.totalCharge, usingInfo.varFame, usingInfo.varDoubt, false);

        // Only visits that used anise stock update the anise counter UI.
        if (usingInfo.useAniseStock)
        {
            _aniseEventCon.UpdateAniseCountUIWhenUsingFacilInStaying(visitor);
        }

        QuestManager.Instance.Check_ByUsingFacility(visitor, usingInfo.buildID);
    }

    /// <summary>
    /// Applies a staying guest's room usage. The usage info is read with .Value, so the room must
    /// hold an entry for this guest and period. The entry popup is opened again for each guest
    /// before their stay is added.
    /// </summary>
    private void ShowUIWhenStayedRoomInStaying(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        UsingInfoAtRoom usingInfo = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp).FindUsingInfoAtRoom(visitor.SpawnID, thisPeriod).Value;

        EnterInnInfoPopup.Instance.ShowEnterInnPopup(visitor.Camp, false, null);
        EnterInnInfoPopup.Instance.ReflectVisitorStaying(visitor, usingInfo);
        
        //ability and gold
        AddAbilityEXP(AbilityType.OPERATION, usingInfo.varAbilOper, true);
        AddAbilityEXP(AbilityType.SERVICE, usingInfo.varAbilServ, true);
        AddAbilityEXP(AbilityType.FOOD, usingInfo.varAbilFood, true);

        CampStatOnStage cs = (visitor.Camp == CampType.MOUNTAIN) ? _campStat_Mou : _campStat_Sea;

        cs.AddCampStatsByUsingInnTiles(usingInfo.totalCharge, usingInfo.varFame, usingInfo.varDoubt, false);

        QuestManager.Instance.Check_ByUsingFacility(visitor, usingInfo.buildID);
    }

    /// <summary>
    /// Opens the facility popup and handles facility users before room stayers. Facility users
    /// alternate between mountain and seaside, with a delay after each. For example, with two
    /// mountain and one seaside user the order is M0, S0, M1, taking three delays. Room stayers are
    /// applied without delays. If either group exists the popups stay open 1.4 s before closing,
    /// and the stored callback runs last.
    /// </summary>
    private IEnumerator ShowUIWhenUsingFacilInStaying(PeriodOfDay thisPeriod, float delayTime = 0.35f)
    {
        UsingFacilPopup.Instance.ShowUsingFacilPopup(null);
        yield return new WaitForSeconds(0.1f);

        bool hasGuestsUsedFacil = CharacterManager.Instance.HasUsedFacilTileOnCurPeriod_AnyCamp;
        bool hasGuestsStayingRoom = CharacterManager.Instance.HasStayedRoomTileOnCurPeriod_AnyCamp;

        if (hasGuestsUsedFacil)
        {
            var visitorsFacilMou = CharacterManager.Instance.GetCharactersUsedFacilOnThisPeriod(CampType.MOUNTAIN);
            var visitorsFacilSea = CharacterManager.Instance.GetCharactersUsedFacilOnThisPeriod(CampType.SEASIDE);

            int maxIndex = Mathf.Max(visitorsFacilMou.Count, visitorsFacilSea.Count);
            for (int i = 0; i < maxIndex; i++)
            {
                if (visitorsFacilMou.Count > i)
                {
                    ShowUIWhenUsingFacilInStaying(visitorsFacilMou[i], thisPeriod);
                    yield return new WaitForSeconds(delayTime);
                }

                if (visitorsFacilSea.Count > i)
                {
                    ShowUIWhenUsingFacilInStaying(visitorsFacilSea[i], thisPeriod);
                    yield return new WaitForSeconds(delayTime);
                }
            }
        }

        if (hasGuestsStayingRoom)
        {
            yield return new WaitForSeconds(0.1f);

            // Guests who checked in this period are excluded, since their room use was already
            // applied at entry.
            var visitorsStayingMou = CharacterManager.Instance.GetCharactersStayedRoomOnThisPeriodExceptCheckIn(CampType.MOUNTAIN);
            var visitorsStayingSea = CharacterManager.Instance.GetCharactersStayedRoomOnThisPeriodExceptCheckIn(CampType.SEASIDE);

            int maxIndex = Mathf.Max(visitorsStayingMou.Count, visitorsStayingSea.Count);
            for (int i = 0; i < maxIndex; i++)
            {
                if (visitorsStayingMou.Count > i)
                {
                    ShowUIWhenStayedRoomInStaying(visitorsStayingMou[i], thisPeriod);
                }

                if (visitorsStayingSea.Count > i)
                {
                    ShowUIWhenStayedRoomInStaying(visitorsStayingSea[i], thisPeriod);
                }
            }
        }

        // Both flags are already evaluated bools, so the non-short-circuit operator gives the same
        // result as ||.
        if (hasGuestsUsedFacil | hasGuestsStayingRoom)
        {
            yield return new WaitForSeconds(1.4f);
        }

        //stay숙박객도 여기서 사라짐.
        UsingFacilPopup.Instance.Close(null);
        EnterInnInfoPopup.Instance.Close(null);

        yield return new WaitForSeconds(0.1f);
        
        // The callback runs after both popups are closed, so the caller continues with a clear
        // screen.
        _callbackShowLog?.Invoke();
    }

    #endregion Show UsingInfo In Inn For Staying

    #region Show UsingInfo In Inn For AE
    /// <summary>
    /// Shows one visitor's facility use inside the popup, holds it for 1.5 s, closes it and then
    /// runs the stored callback.
    /// </summary>
    private IEnumerator ShowUIWhenUsingFacilForAE(CharacterInStage visitor, PeriodOfDay thisPeriod, float delayTime = 0.35f)
    {
        UsingFacilPopup.Instance.ShowUsingFacilPopup(null);
        yield return new WaitForSeconds(0.1f);

        ShowUIWhenUsingFacilInStaying(visitor, thisPeriod);
        
        yield return new WaitForSeconds(1.5f);

        UsingFacilPopup.Instance.Close(null);
        yield return new WaitForSeconds(0.1f);

        _callbackShowLog?.Invoke();
    }

    #endregion
    /// <summary>
    /// Returns null for any camp other than mountain or seaside.
    /// </summary>
    public FameInfo GetFameInfo(CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
            return null;

        return camp != CampType.MOUNTAIN ? CampStat_Sea.FameInfos : CampStat_Mou.FameInfos;
    }

    /// <summary>
    /// In story mode, income is current gold minus the gold at the start of the week, so it can be
    /// negative. In free mode it is the current free-mode gold, which the weekly token conversion
    /// reduces to under 100.
    /// </summary>
    public int ThisWeekIncome
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return _curGold - RecordDataManager.Instance.BeginnigGoldOnThisWeek;
            }
            else
            {
                return _FM_curGold;
            }
        }
    }

    public bool CanOccurVolunteerRegByManual
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The animation name follows the camp and an entrance sound always plays. A guest who is not
    /// staying gets effect 1. A staying guest whose first marked quest is VISIT_MUST also gets 1,
    /// one with another first quest gets 2, and one with no marked quests gets no effect.
    /// </summary>
    public void ShowPortalEffectOnEnterInn(CampType camp, CharacterInStage targetChar)
    {
        string enterAnimName = camp == CampType.MOUNTAIN ? "enterInn_green" : "enterInn_blue";

        _innAnimation.SetEnterAnimation(enterAnimName);

        SoundManager.Instance.PlaySoundByName("sfx_entrance_enterinn", 0.0f);

        //ref
        if (targetChar.NoStayType != NoStayType.STAY)
        {
            _innAnimation.ShowInnEffect(1);
        }
        else
        {
            if(targetChar.ActionController.MarkedQuestsOnUnit.Count != 0)
            {
                if (targetChar.ActionController.MarkedQuestsOnUnit[0].ConditionType == QConditionType.VISIT_MUST)
                {
                    _innAnimation.ShowInnEffect(1);
                }
                else
                {
                    _innAnimation.ShowInnEffect(2);
                }
            }
        }
    }

    /// <summary>
    /// Sums the daily income still held on both camp stat objects.
    /// </summary>
    public int UncollectedIncomeOnDayAtBothLodge
    {
        get
        {
            return _campStat_Mou.CurIncomeOnDay + _campStat_Sea.CurIncomeOnDay;
        }
    }

    /// <summary>
    /// True when the mountain camp has recorded any visitor today.
    /// </summary>
    public bool HasGuest_Mou
    {
        get
        {
            return _campStat_Mou.VisitorsOnDay.Count > 0;
        }
    }

    /// <summary>
    /// True when the seaside camp has recorded any visitor today.
    /// </summary>
    public bool HasGuest_Sea
    {
        get
        {
            return _campStat_Sea.VisitorsOnDay.Count > 0;
        }
    }

    /// <summary>
    /// True when at least one inn effect raises the inn skill cooldown.
    /// </summary>
    public bool HasSupFx_IncWispieCooldown
    {
        get
        {
            return _supFXsOnInn.Exists(x => x.SupType == SupportType.I_COOLDOWN_UP_INNSKILL);
        }
    }

    /// <summary>
    /// Adds up the integer params of every cooldown-raising effect. A param that does not parse
    /// contributes 0, so "2", "3" and "x" give 5.
    /// </summary>
    public int GetWispieCoondownIncValue
    {
        get
        {
            int res = 0;
            foreach(var supItem in _supFXsOnInn)
            {
                if(supItem.SupType == SupportType.I_COOLDOWN_UP_INNSKILL)
                {
                    int parsedParam;
                    int.TryParse(supItem.Param, out parsedParam);

                    res += parsedParam; 
                }
            }

            return res;
        }
    }

    /// <summary>
    /// An accident needs the unstable portal effect and a guest of the other camp already at the
    /// inn today. When that happens, the entering camp is recorded as this turn's victim, the
    /// camera shakes and a sound plays.
    /// </summary>
    public bool CheckPortalAccidentOnEnterInn(CharacterInStage target)
    {
        if (!_supFXsOnInn.Exists(x => x.SupType == SupportType.I_UNSTABLEPORTAL) || target == null)
            return false;

        bool showPortalAccident;

        if (target.Camp == CampType.MOUNTAIN && HasGuest_Sea)
        {
            showPortalAccident = true;
        }
        else if (target.Camp == CampType.SEASIDE && HasGuest_Mou)
        {
            showPortalAccident = true;
        }
        else
            showPortalAccident = false;

        if (showPortalAccident)
        {
            _victimCampThisTurnByPortalAccident = target.Camp;

            // Death is deferred until the target's OnEnterInn event fires. Each accident on the
            // same target adds another handler.
            target.OnEnterInn += () => target.Die();

            CameraControl cc = Camera.main.GetComponent<CameraControl>();
            if (cc != null)
            {
                cc.PlayCameraEffect(CameraEffectType.SHAKE, 0f);
            }

            SoundManager.Instance.PlaySoundByName("sfx_card_disappear_negative", 0.0f);

            return true;
        }

        return false;
    }

    /// <summary>
    /// The closure effect closes both camps. A rental effect closes the mountain camp with param
    /// "0", the seaside camp with "1" and both camps with "2". Any other param keeps the inn open.
    /// </summary>
    public bool CheckClosedOnThisTurn(CampType camp)
    {
        if(_supFXsOnInn.Exists(x => x.SupType == SupportType.I_CLOSEINN))
        {
            return true;
        }
        else if(_supFXsOnInn.Exists(x => x.SupType == SupportType.I_RENTAL))
        {
            if(_supFXsOnInn.FindAll(x => x.SupType == SupportType.I_RENTAL).Exists(x => x.Param == "0") && camp == CampType.MOUNTAIN)
            {
                return true;
            }
            else if (_supFXsOnInn.FindAll(x => x.SupType == SupportType.I_RENTAL).Exists(x => x.Param == "1") && camp == CampType.SEASIDE)
            {
                return true;
            }
            else if (_supFXsOnInn.FindAll(x => x.SupType == SupportType.I_RENTAL).Exists(x => x.Param == "2"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets story gold directly, with no UI refresh and no quest or theme checks.
    /// </summary>
    public void SetCurIncomeForTest(int gold)
    {
        _curGold = gold;
    }

    /// <summary>
    /// The current period comes from the free-mode stage manager or the story stage manager,
    /// according to _isFreeMode.
    /// </summary>
    private PeriodOfDay CurPeriod
    {
        get
        {
            return _isFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        }
    }

    /// <summary>
    /// Free mode counts turns within the week, while story mode uses the stage turn count. This
    /// value feeds the anise effect's remaining duration.
    /// </summary>
    private int CurTurnCount
    {
        get
        {
            return _isFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        }
    }

    /// <summary>
    /// Free mode uses the total turn count here rather than the week count, so GenIDs from the same
    /// turn number in different weeks stay distinct.
    /// </summary>
    private int TurnForGenID
    {
        get
        {
            return _isFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        }
    }

    /// <summary>
    /// Free mode uses its week number and story mode uses the stage number. Both are narrowed to
    /// sbyte for the simple event controller.
    /// </summary>
    private int CurWeekCount
    {
        get
        {
            return _isFreeMode ? FM_StageManager.Instance.CurWeek : RecordDataManager.Instance.CurStageNum;
        }
    }

    /// <summary>
    /// Chooses its source from StageView's mode flag, unlike the neighboring properties that use
    /// _isFreeMode.
    /// </summary>
    private DifficultyType CurDifficulty
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
        }
    }
}
