/*
 * Holds the stage's move skills and battle skills in one lazily created singleton and turns card
 * clicks into selection, cancellation or reservation, depending on each skill's SkillState. Init
 * builds the skills either from fixed free-mode name lists or from the equipped names in
 * RecordDataManager. InitForQuickLoad and InitForContniueFM restore saved state on top of that.
 * Most visible changes run inside StageView.OnSkillMode callbacks, and the in-progress flags stay
 * set until those callbacks run. In free mode a skill can be swapped for an upgraded one in the
 * same group; if the old one is busy, the swap is parked as a pending UID and retried later.
 * Happening skills are registered first and placed on the stage only during the SetupTurn phase.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    #region Member Variables

    /// <summary>
    /// Assigned only by the Instance getter, which creates the hosting GameObject on first access.
    /// </summary>
    private static SkillManager _instance;

    /// <summary>
    /// Battle skills currently on the stage; GetBattleSkillOnState and the CurSelected/CurReserved
    /// properties return the first match in list order.
    /// </summary>
    List<BattleSkill> _battleSkills = new List<BattleSkill>();
    public List<BattleSkill> BattleSkills { get { return _battleSkills; } }

    /// <summary>
    /// Copied from StageView once, when Instance creates the component, so the mode is fixed for
    /// this instance's lifetime and picks the save source, tile maps and which FM-only methods run.
    /// </summary>
    bool _isFreeMode;
    /// <summary>
    /// UID of a free-mode upgrade that could not be applied because the old skill was busy; 0 means
    /// none pending; cleared on a successful swap and restored from weekly save data.
    /// </summary>
    int _beUpgradeSkillUID_FM;

    /// <summary>
    /// Set before a card-triggered OnSkillMode transition and cleared in its callback; serialized
    /// so both flags show in the inspector.
    /// </summary>
    [SerializeField] bool _isCardInProgress = false;
    [SerializeField] bool _isTileInProgress = false;
    /// <summary>
    /// Raised when a move skill is picked from NORMAL and lowered when that selection is canceled
    /// or a tile reservation finishes.
    /// </summary>
    bool _isOnSkillProgress;
    /// <summary>
    /// Set when the player backs out of a selected move skill; the next selection passes it to
    /// HoverSkillTileButtonWhenDeselected, and enabling the move cards clears it.
    /// </summary>
    bool _wasSkillModeCanceled;

    // MoveSkill
    List<MoveSkill> _moveSkills = new List<MoveSkill>();
    /// <summary>
    /// Hidden skeleton per equipped move skill, keyed by the equipped name; GetMoveSkillAnim looks
    /// it up by MoveSkill.UName, so the two must match.
    /// </summary>
    Dictionary<string, SkeletonAnimation> _moveSkillSkels = new Dictionary<string, SkeletonAnimation>();
    /// <summary>
    /// Happening skills waiting for SetHpnMoveSkillsOnStage, each with the rows it should occupy;
    /// the whole map is emptied after one pass.
    /// </summary>
    Dictionary<MoveSkill, List<TargetSkillTilesForHpnEvent>> _registedMoveSkillsForHpn = new Dictionary<MoveSkill, List<TargetSkillTilesForHpnEvent>>();

    DeptEffect _deptEffectAtSecurity;
    DeptEffect _deptEffectAtFacility;

    /// <summary>
    /// Callback stored for the PlaySkillInstall coroutine and invoked once all reserved move skills
    /// are firmed up.
    /// </summary>
    System.Action _callbackInstall;

    #endregion // Member Variables

    #region BattleSkill

    /// <summary>
    /// For each equipped name that resolves to table data, creates an Inn or Leader battle skill
    /// and pre-spawns a hidden skeleton for the NPC it names; other generator types get no
    /// skeleton.
    /// </summary>
    void InitBattleSkills(List<string> equippedBSkillUNames)
    {
        for (int i = 0; i < equippedBSkillUNames.Count; ++i)
        {
            BattleSkillData bSkillData = TableDataManager.Instance.FindBattleSkillData(equippedBSkillUNames[i]);
            if (bSkillData == null) { continue; }

            string npcUName = "";
            if (bSkillData.generatorType == SkillGeneratorType.Inn)
            {
                var innBattleSkill = SkillCreator.CreateInnBattleSkill(bSkillData);
                // Item1 of the tuple is taken as the NPC unique name; an empty result skips the
                // skeleton spawn below.
                npcUName = innBattleSkill.FindNPCInfoForCreateBTCharacter().Item1;
            }
            else if (bSkillData.generatorType == SkillGeneratorType.Leader)
            {
                BattleSkill leaderSkill = SkillCreator.CreateLeaderBattleSkill(bSkillData);
                npcUName = leaderSkill.FindNPCInfoForCreateBTCharacter().Item1;
            }

            if(npcUName != "")
            {
                CreateBattleSkillSkeleton(npcUName);
            }
            
            // Runs inside the loop, so the cards are refreshed and hidden once per resolved name.
            EnableBattleSkillCards(false);
        }
    }

    /// <summary>
    /// Applies saved per-day battle-skill state to skills that already exist, matched by UName;
    /// free mode reads StageSaveManager, story mode reads RecordDataManager, and a null save does
    /// nothing.
    /// </summary>
    void InitBattleSkills(int dayIndex, bool isForCoutinue)
    {
        SaveInfo_bSkill[] saveInfoB = (_isFreeMode) ?
                StageSaveManager.Instance.QuickLoadStageData_bSkill(dayIndex) :
                RecordDataManager.Instance.QuickLoadStageData_bSkill(dayIndex);

        if (saveInfoB == null) { return; }

        for (int i = 0; i < saveInfoB.Length; ++i)
        {
            BattleSkill battleSkill = _battleSkills.Find(x => x.UName == saveInfoB[i].uName);
            if(battleSkill == null)
            {
                // Skills missing from the list are only looked up for a continue, and
                // AddNonPlayerBattleSkillForContinue returns null for every generator type, so
                // such entries are skipped.
                if (isForCoutinue)
                {
                    battleSkill = AddNonPlayerBattleSkillForContinue(saveInfoB[i].uName);
                }
            }
            
            if (battleSkill != null)
            {
                battleSkill.InitWhenQuickLoad(saveInfoB[i]);
            }
        }
    }

    /// <summary>
    /// Every case, including default, returns null; a table miss also returns null.
    /// </summary>
    BattleSkill AddNonPlayerBattleSkillForContinue(string uName)
    {
        BattleSkillData battleSkillData = TableDataManager.Instance.FindBattleSkillData(uName);
        if (battleSkillData == null) { return null; }

        SkillGeneratorType genType = battleSkillData.generatorType;
        switch (genType)
        {
            default:
                return null;
            case SkillGeneratorType.Leader:
                return null;
            case SkillGeneratorType.Inn:
                return null;
            case SkillGeneratorType.Weather:
                return null;
            case SkillGeneratorType.Happening:
                return null;
        }
    }

    public void AddBattleSkill(BattleSkill battleSkill)
    {
        _battleSkills.Add(battleSkill);
    }

    /// <summary>
    /// Returns the first battle skill in this state regardless of generator type, or null.
    /// </summary>
    public BattleSkill GetBattleSkillOnState(SkillState targetState)
    {
        return _battleSkills.Find(x => x.State == targetState);
    }

    /// <summary>
    /// Refreshes each card's UI before showing or hiding it; key navigation is rebuilt only when
    /// enabling.
    /// </summary>
    public void EnableBattleSkillCards(bool doEnable)
    {
        foreach (var bSkill in BattleSkills)
        {
            if (bSkill.SkillCard != null)
            {
                bSkill.SkillCard.UpdateCardUI();
                bSkill.SkillCard.SetActive(doEnable);
            }
        }
        if (doEnable)
        {
            StageView.Instance.skillCardListForMoveAndBattle.SetBatleSkillButtonsKeyNavigation();
        }
    }

    /// <summary>
    /// Dispatches a battle-card click on the skill's state. NORMAL selects it inside the
    /// skill-mode-on callback; SELECTED cancels at once and then leaves skill mode; RESERVED leaves
    /// skill mode first and drops the reservation inside the callback. The remaining listed states
    /// only show a localized toast.
    /// </summary>
    public void TryToExcuteBattleSkill(BattleSkill clickedSkill)
    {
        switch (clickedSkill.State)
        {
            case SkillState.NORMAL:

                // The false argument is the non-batch form of the check; HasUsableBattleSkill
                // passes true.
                if (clickedSkill.IsSelectable(false))
                {
                    _isCardInProgress = true;
                    StageView.Instance.OnSkillMode(true, () =>
                    {
                        StageView.Instance.SetSkillDesc(clickedSkill);

                        SelectInnBattleSkill(clickedSkill);

                        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                        _isCardInProgress = false;
                    });
                }
                break;

            case SkillState.SELECTED:

                _isCardInProgress = true;
                CancelSelectedInnBattleSkill(clickedSkill);
                StageView.Instance.OnSkillMode(false, () =>
                {
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    _isCardInProgress = false;
                });
                break;

            case SkillState.RESERVED:
                _isCardInProgress = true;
                StageView.Instance.OnSkillMode(false, () =>
                {
                    CancelReservedBattleInnskill(clickedSkill);
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    _isCardInProgress = false;
                });
                break;

            case SkillState.ON_COOLDOWN:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_COOLDOWN"));
                break;

            case SkillState.ON_USING:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_USING_BATTLE"));
                break;

            case SkillState.LOCKED:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_LOCKED"));
                break;

            case SkillState.CANT_USE_NOW:

                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_CANNOTUSENOW"));
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Cancels any current Inn/Leader selection first, so at most one player battle skill is
    /// SELECTED when the new one is selected.
    /// </summary>
    void SelectInnBattleSkill(BattleSkill targetBattleSkill)
    {
        if (CurSelectedPlayerBattleSkill != null)
        {
            CurSelectedPlayerBattleSkill.CancelSelected();
        }
        targetBattleSkill.Select();
    }
    void CancelSelectedInnBattleSkill(BattleSkill targetBattleSkill)
    {
        targetBattleSkill.CancelSelected();
    }

    /// <summary>
    /// True if any battle skill passes IsSelectable(true); false for an empty list.
    /// </summary>
    public bool HasUsableBattleSkill 
    { 
        get 
        {
            foreach (var item in _battleSkills)
            {
                if (item.IsSelectable(true))
                {
                    return true;
                }
            }

            return false;
        } 
    }

    /// <summary>
    /// First SELECTED battle skill whose generator is Inn or Leader, or null; weather or happening
    /// skills are ignored.
    /// </summary>
    public BattleSkill CurSelectedPlayerBattleSkill
    {
        get
        {
            return _battleSkills.Find(x => x.State == SkillState.SELECTED && (x.GeneratorType == SkillGeneratorType.Inn || x.GeneratorType == SkillGeneratorType.Leader));
        }
    }

    /// <summary>
    /// Reserves the SELECTED battle skill for a camp through BattleManager. In story mode
    /// InnEventManager can veto the camp, and then the selection is dropped instead. Any earlier
    /// player reservation is canceled first, so only one is held at a time.
    /// </summary>
    public void ReserveBattleInnSkill(CampType selectingCampType)
    {
        // Unlike CurSelectedPlayerBattleSkill, this lookup accepts any generator type.
        BattleSkill selectingSkill = GetBattleSkillOnState(SkillState.SELECTED);
        if (selectingSkill == null) { return; }

        if (!_isFreeMode && InnEventManager.Instance.CheckUnReservableBattleSkillWithEvent(selectingSkill, selectingCampType))
        {
            selectingSkill.CancelSelected();
            return;
        }

        if (CurReservedPlayerBattleSkill != null)
        {
            CancelReservedBattleInnskill(CurReservedPlayerBattleSkill);
        }
        BattleManager.Instance.ReserveBattleSkill(selectingSkill, selectingCampType);
    }

    public BattleSkill CurReservedPlayerBattleSkill
    {
        get
        {
            return _battleSkills.Find(x => x.State == SkillState.RESERVED && (x.GeneratorType == SkillGeneratorType.Inn || x.GeneratorType == SkillGeneratorType.Leader));
        }
    }

    /// <summary>
    /// Hands the cancellation to BattleManager and plays the cancel sound; callers refresh the card
    /// UI themselves.
    /// </summary>
    public void CancelReservedBattleInnskill(BattleSkill targetSkill)
    {
        BattleManager.Instance.CancelReservedBattleSkill(targetSkill);
        SoundManager.Instance.PlaySoundByName("sfx_skill_cancel");
    }

    /// <summary>
    /// Joins battle-skill UNames in ascending UID order with DIConstants.SeparatorChar and no
    /// separator before the first; skills with UIDs 7 and 3 named "b" and "a" give "a", separator,
    /// "b". InitForContniueFM splits this format back into names.
    /// </summary>
    public string CurEquippedBattleSkill_FM
    {
        get
        {
            string result = "";
            var processingSkill = _battleSkills.OrderBy(x => x.UID).ToList();
            for (int i = 0; i < processingSkill.Count; ++i)
            {
                if (i == 0)
                {
                    result += processingSkill[i].UName;
                    continue;
                }
                result += $"{DIConstants.SeparatorChar}{processingSkill[i].UName}";
            }

            return result;
        }
    }

    /// <summary>
    /// Swaps the battle skill that shares the new skill's group for a new one built from table
    /// data, reusing its card. If the old skill is not NORMAL, the UID is parked in
    /// _beUpgradeSkillUID_FM and false is returned, so ReplaceBeUpgradedSkillForFreeMode can retry
    /// it later.
    /// </summary>
    private bool TryToReplaceBattleSkillsForFM(int refUID)
    {
        if (!_isFreeMode)
        {
            Debug.Log("Available Only Endless Mode");
            return false;
        }

        // UIDs 310002 and 310003 are redirected to 310004 when a B_I_GUARD level 2 battle skill is
        // already equipped.
        if(refUID == 310002 || refUID == 310003)
        {
            if (_battleSkills.Exists(x => x.GroupID == (int)SkillGroup.B_I_GUARD && x.Level == 2))
            {
                refUID = 310004;
            }
        }

        BattleSkillData newSkillData = TableDataManager.Instance.FindBattleSkillData(refUID);
        // The previous skill is found by group ID, so the new UID must belong to a group that is
        // already equipped.
        BattleSkill prevSkill = _battleSkills.Find(x => x.GroupID == newSkillData.groupID);

        UIBattleSkillCard refBattleSkillCard =
            StageView.Instance.skillCardListForMoveAndBattle.BattleSkillCards.Find(x => x.RefSkill == prevSkill);

        // Only an idle skill is swapped; selected, reserved, cooling-down or in-use skills defer
        // the upgrade.
        if(prevSkill.State == SkillState.NORMAL)
        {
            _beUpgradeSkillUID_FM = 0;
            BattleSkill newSkill = new BattleSkill();
            // The new skill is initialized against the old card, and the card is then re-pointed
            // at the new skill, so the UI slot stays in place.
            newSkill.Init(newSkillData, refBattleSkillCard);
            refBattleSkillCard.Init(newSkill);

            _battleSkills.Remove(prevSkill);
            AddBattleSkill(newSkill);

            Debug.Log($"[스킬업그레이드] 이전 스킬: {prevSkill.L10N_Name} / 새 스킬: {newSkillData.uName}");
        }
        else
        {
            _beUpgradeSkillUID_FM = refUID;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Starts the cooldown of every battle skill left in RESULT state; called from
    /// RefreshExpiredAllSkillCategoriesforResult.
    /// </summary>
    private void RefreshBattleSkillForCooldownOnResult()
    {
        foreach (var battleSkill in _battleSkills)
        {
            if (battleSkill.State == SkillState.RESULT)
            {
                battleSkill.StartCooldown();
            }
        }
    }

    /// <summary>
    /// Cancels the first SELECTED battle skill by routing it through TryToExcuteBattleSkill, whose
    /// SELECTED branch cancels and leaves skill mode; does nothing when none is selected.
    /// </summary>
    public void DeselectBattleSkill()
    {
        BattleSkill processingBattleSkill = null;
        foreach (var item in _battleSkills)
        {
            if (item.State == SkillState.SELECTED)
            {
                processingBattleSkill = item;
                break;
            }
        }

        if (processingBattleSkill != null)
        {
            TryToExcuteBattleSkill(processingBattleSkill);
        }
    }

    /// <summary>
    /// Spawns the NPC's spine object from its character data, detaches it from any parent and hides
    /// it; returns null if spawning fails.
    /// </summary>
    private GameObject CreateBattleSkillSkeleton(string npcUName)
    {
        CharacterData charData = TableDataManager.Instance.FindCharacterData(npcUName);

        GameObject skelObj = CharacterResourceLoader.Instance.SpawnByResourceName(charData.spineName);

        if (skelObj == null) { return null; }

        skelObj.transform.SetParent(null);
        skelObj.SetActive(false);
        return skelObj;
    }


    #endregion // BattleSkill

    #region MoveSkill

    /// <summary>
    /// Lazily creates a GameObject named "~SkillManager" with this component and snapshots the
    /// free-mode flag; later calls return the same instance.
    /// </summary>
    public static SkillManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var skillManager = new GameObject("~SkillManager");
                _instance = skillManager.AddComponent<SkillManager>();
                _instance._isFreeMode = StageView.Instance.IsFreeMode;
            }

            return _instance;
        }
    }

    public List<MoveSkill> MoveSkills { get { return _moveSkills; } }
    public int BeUpgradeSkillUID_FM { get { return _beUpgradeSkillUID_FM; } }
    public bool IsCardInProgress { get { return _isCardInProgress; } }
    public bool IsTileInProgress { get { return _isTileInProgress; } }
    public bool IsOnSkillProgress { get { return _isOnSkillProgress; } }
    public DeptEffect DeptEffectAtSecurity { get { return _deptEffectAtSecurity; } }
    public DeptEffect DeptEffectAtFacility { get { return _deptEffectAtFacility; } }

    /// <summary>
    /// Clears the tile and skill-progress flags when Unity first runs this component.
    /// </summary>
    private void Start()
    {
        _isTileInProgress = false;
        _isOnSkillProgress = false;
    }

    /// <summary>
    /// Chooses equipped names, then builds move skills before battle skills and repositions the
    /// card grids. Free mode uses the fixed lists below; story mode uses the player's equipped
    /// names from RecordDataManager. Clears any pending free-mode upgrade first.
    /// </summary>
    public void Init()
    {
        _beUpgradeSkillUID_FM = 0;

        List<string> equipMoveSkillUNames = null;
        List<string> equipBattleSkillUNames = null;

        if (_isFreeMode)
        {
            equipMoveSkillUNames = new List<string>();
            string[] freeModeMoveSkills =
            {
                "mSkill_Inn_Handout",
                "mSkill_Inn_FoodStall",
                "mSkill_Inn_Caffeine",
                "mSkill_Inn_Wheel",
                "mSkill_Sara_Promote",
                "mSkill_Bami_WaitMoment",
                "mSkill_May_SimplePortal",
                "mSkill_Butter_Ambush"
            };

            foreach (var item in freeModeMoveSkills)
            {
                equipMoveSkillUNames.Add(item);
            }

            string[] freeModeBattleSkills =
            {
                "bSkill_Inn_Guard"
            };

            equipBattleSkillUNames = new List<string>();
            foreach (var item in freeModeBattleSkills)
            {
                equipBattleSkillUNames.Add(item);
            }
        }
        else
        {
            equipMoveSkillUNames = RecordDataManager.Instance.EquippedMoveSkillUNames;
            equipBattleSkillUNames = RecordDataManager.Instance.EquippedBattleSkillUNames;
        }

        InitMoveSkills(equipMoveSkillUNames);
        InitBattleSkills(equipBattleSkillUNames);

        StageView.Instance.skillCardListForMoveAndBattle.RepositionGrids();
    }

    /// <summary>
    /// Restores saved state for dayIndex onto the existing skills, move skills first; isForCoutinue
    /// also lets missing non-player move skills be recreated.
    /// </summary>
    public void InitForQuickLoad(int dayIndex, bool isForCoutinue = false)
    {
        InitMoveSkills(dayIndex, isForCoutinue);
        InitBattleSkills(dayIndex, isForCoutinue);

        StageView.Instance.skillCardListForMoveAndBattle.RepositionGrids();
    }

    /// <summary>
    /// Rebuilds a free-mode run from weekly save data: restores the pending upgrade UID, splits the
    /// stored name strings on DIConstants.SeparatorChar (the format written by the CurEquipped*_FM
    /// properties) and builds the skills.
    /// </summary>
    public void InitForContniueFM(FmWeeklyRecordData saveWeeklyData)
    {
        _beUpgradeSkillUID_FM = saveWeeklyData.beUpgradeSkillUID;

        List<string> equipMoveSkillUNames = new List<string>();
        string[] moveSkillUNames = saveWeeklyData.equipMoveSkillUNames.Split(DIConstants.SeparatorChar);
        foreach (var item in moveSkillUNames)
        {
            equipMoveSkillUNames.Add(item);
        }

        List<string> equipBattleSkillUNames = new List<string>();
        string[] battleSkillUNames = saveWeeklyData.equipBattleSkillUNames.Split(DIConstants.SeparatorChar);
        foreach (var item in battleSkillUNames)
        {
            equipBattleSkillUNames.Add(item);
        }

        InitMoveSkills(equipMoveSkillUNames);
        InitBattleSkills(equipBattleSkillUNames);
    }

    /// <summary>
    /// Decides whether the UID is a move or a battle skill by checking the playable move-skill
    /// table first, then the battle table. An unknown UID logs and returns false without a toast.
    /// Otherwise the failure toast appears only when needShowToastMSG is set and the swap was
    /// deferred.
    /// </summary>
    public bool TryToReplaceSkillForFreeMode(int nextSkillUid, bool needShowToastMSG)
    {
        if (!_isFreeMode)
        {
            Debug.Log("Available Only Endless Mode");
            return false;
        }

        bool isReplaceSkillDone = false;

        if (TableDataManager.Instance.AllPlayableMoveSkillDatas.Exists(x => x.uid == nextSkillUid))
        {
            isReplaceSkillDone = TryToReplaceMoveSkillsForFM(nextSkillUid);
        }
        else if (TableDataManager.Instance.AllPlayableBattleSkillDatas.Exists(x => x.uid == nextSkillUid))
        {
            isReplaceSkillDone = TryToReplaceBattleSkillsForFM(nextSkillUid);
        }
        else
        {
            Debug.Log($"Not Valid SkillUID: {nextSkillUid}");
            return false;
        }

        if(needShowToastMSG && !isReplaceSkillDone)
        {
            CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_FM_SKILL_UPGRADE_FALSE"));
        }

        return isReplaceSkillDone;
    }

    /// <summary>
    /// Retries a parked upgrade with toasts off, so a second deferral stays silent; does nothing
    /// outside free mode or when no UID is pending.
    /// </summary>
    public void ReplaceBeUpgradedSkillForFreeMode()
    {
        if (!_isFreeMode) { return; }
        if (_beUpgradeSkillUID_FM == 0) { return; }

        Debug.Log($"[스킬 업그레이드] {_beUpgradeSkillUID_FM} 업그레이드 시도");
        TryToReplaceSkillForFreeMode(_beUpgradeSkillUID_FM, false);
    }

    /// <summary>
    /// Creates each equipped Inn or Leader move skill through SkillCreator and a hidden skeleton
    /// keyed by the equipped name; other generator types are logged and skipped without a skeleton.
    /// Equipped names must be unique, because Dictionary.Add throws on a repeated key.
    /// </summary>
    void InitMoveSkills(List<string> equippedMSkillUNames)
    {
        for (int i = 0; i < equippedMSkillUNames.Count; ++i)
        {
            MoveSkillData mSkillData = TableDataManager.Instance.FindMoveSkillData(equippedMSkillUNames[i]);
            if (mSkillData == null) { continue; }

            if (mSkillData.generatorType == SkillGeneratorType.Inn)
            {
                SkillCreator.CreateInnMoveSkill(mSkillData);
            }
            else if (mSkillData.generatorType == SkillGeneratorType.Leader)
            {
                SkillCreator.CreateLeaderMoveSkill(mSkillData);
            }
            else
            {
                Debug.Log($"InitMoveSkill - ({mSkillData.uName}) / ({mSkillData.objAnimation})");
                continue;
            }

            GameObject skelObj = CreateMoveSkillSkeleton(mSkillData.objAnimation);
            _moveSkillSkels.Add(equippedMSkillUNames[i], skelObj.GetComponent<SkeletonAnimation>());
        }

        EnableMoveSkillCards(false);
    }

    /// <summary>
    /// Runs the same build steps as the single-list overload.
    /// </summary>
    void InitMoveSkills(List<string> equippedMSkillUNames, bool isForFM)
    {
        for (int i = 0; i < equippedMSkillUNames.Count; ++i)
        {
            MoveSkillData mSkillData = TableDataManager.Instance.FindMoveSkillData(equippedMSkillUNames[i]);
            if (mSkillData == null) { continue; }

            if (mSkillData.generatorType == SkillGeneratorType.Inn)
            {
                SkillCreator.CreateInnMoveSkill(mSkillData);
            }
            else if (mSkillData.generatorType == SkillGeneratorType.Leader)
            {
                SkillCreator.CreateLeaderMoveSkill(mSkillData);
            }
            else
            {
                Debug.Log($"InitMoveSkill - ({mSkillData.uName}) / ({mSkillData.objAnimation})");
                continue;
            }

            GameObject skelObj = CreateMoveSkillSkeleton(mSkillData.objAnimation);
            _moveSkillSkels.Add(equippedMSkillUNames[i], skelObj.GetComponent<SkeletonAnimation>());
        }

        EnableMoveSkillCards(false);
    }

    /// <summary>
    /// Drops any current move-skill selection, then applies saved per-day state to move skills
    /// matched by UName. On a continue, skills not in the list are recreated as weather or
    /// happening skills and force their UTag from the saved name.
    /// </summary>
    void InitMoveSkills(int dayIndex, bool isForCoutinue)
    {
        DeselectMoveSkill();

        SaveInfo_mSkill[] saveInfoM = (_isFreeMode) ?
            StageSaveManager.Instance.QuickLoadStageData_mSkill(dayIndex) :
            RecordDataManager.Instance.QuickLoadStageData_mSkill(dayIndex);

        if(saveInfoM == null) { return; }

        for (int i = 0; i < saveInfoM.Length; ++i)
        {
            MoveSkill moveSkill = _moveSkills.Find(x => x.UName == saveInfoM[i].uName);
            if(moveSkill == null)
            {   // HPN, Weather 스킬
                if (isForCoutinue)
                {
                    moveSkill = AddNonPlayerMoveSkillForContinue(saveInfoM[i].uName);
                    if(moveSkill != null)
                    {
                        moveSkill.InitWhenQuickLoad(saveInfoM[i]);
                        moveSkill.MakeUTagForce(saveInfoM[i].uName);
                    }
                    else
                    {
                        Debug.Log($"Cannot Init MoveSkill {saveInfoM[i].uName} On QuickLoad.");
                    }
                }
                else
                {
                    Debug.Log($"Cannot Init MoveSkill {saveInfoM[i].uName} On QuickLoad.");
                }
            }
            else
            {
                moveSkill.InitWhenQuickLoad(saveInfoM[i]);
            }
        }

        EnableMoveSkillCards(false);
    }

    /// <summary>
    /// Recreates only Weather or Happening move skills from table data; any other generator type,
    /// or a missing entry, yields null.
    /// </summary>
    MoveSkill AddNonPlayerMoveSkillForContinue(string uName)
    {
        MoveSkillData moveSkillData = TableDataManager.Instance.FindMoveSkillData(uName);
        if (moveSkillData == null) { return null; }
        SkillGeneratorType genType = moveSkillData.generatorType;

        switch (genType)
        {
            case SkillGeneratorType.Weather:
                return SkillCreator.CreateWeatherMoveSkill(moveSkillData);
            case SkillGeneratorType.Happening:
                return SkillCreator.CreateHpnMoveSkill(moveSkillData);
        }

        return null;
    }

    /// <summary>
    /// Spawns the spine prefab, detaches and hides it, and removes any BoxCollider2D it carries;
    /// Destroy takes effect at the end of the frame. Returns null if spawning fails.
    /// </summary>
    GameObject CreateMoveSkillSkeleton(string spineName)
    {
        GameObject skelObj = CharacterResourceLoader.Instance.SpawnByResourceName(spineName);

        if (skelObj == null) { return null; }

        skelObj.transform.SetParent(null);
        skelObj.SetActive(false);

        BoxCollider2D have2Col = skelObj.GetComponent<BoxCollider2D>();
        if(have2Col != null)
            Destroy(have2Col);

        return skelObj;
    }

    /// <summary>
    /// Returns the pre-spawned skeleton for this skill's UName, or null for skills that never got
    /// one, such as weather or happening skills.
    /// </summary>
    public SkeletonAnimation GetMoveSkillAnim(MoveSkill moveSkill)
    {
        SkeletonAnimation anim;
        if (_moveSkillSkels.TryGetValue(moveSkill.UName, out anim))
        {
            return anim;
        }

        return null;
    }

    /// <summary>
    /// Puts a borrowed skeleton back into the state CreateMoveSkillSkeleton left it in (unparented
    /// and inactive), so GetMoveSkillAnim can hand it out again.
    /// </summary>
    public void ReturnMoveSkillAnim(SkeletonAnimation skeleton)
    {
        skeleton.transform.SetParent(null);
        skeleton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Within this class _moveSkills grows only here and in RegisterHappeningSkill.
    /// </summary>
    public void AddMoveSkill(MoveSkill moveSkill)
    {
        _moveSkills.Add(moveSkill);
    }

    public MoveSkill GetMoveSkillOnState(SkillState targetState)
    {
        return _moveSkills.Find(x => x.State == targetState);
    }

    /// <summary>
    /// True if any move skill in the group is RESERVED.
    /// </summary>
    public bool IsReservedMoveSkill(int groupID)
    {
        return _moveSkills.Exists(x => x.GroupID == groupID && x.State == SkillState.RESERVED);
    }

    /// <summary>
    /// Empties both skill lists, walking from the end so that removals do not shift entries not yet
    /// visited; null move entries are skipped and stay in the list. Skeletons in _moveSkillSkels
    /// are left as they are.
    /// </summary>
    public void DestroyAllSkills()
    {
        int i = _moveSkills.Count;
        while (i > 0)
        {
            MoveSkill item = _moveSkills[--i];
            if (item == null) { continue; }
            _moveSkills.Remove(item);
        }

        int j = _battleSkills.Count;
        while (j > 0)
        {
            BattleSkill item = _battleSkills[--j];
            if (_battleSkills == null) { continue; }
            _battleSkills.Remove(item);
        }
    }

    /// <summary>
    /// Acts only for the Move phase; for any other phase the callback is neither stored nor called.
    /// </summary>
    public void InstallSkillsOnExcute(PhaseType phaseType, System.Action callback)
    {
        if (phaseType == PhaseType.Move)
        {
            _callbackInstall = callback;
            StartCoroutine(PlaySkillInstall());            
        }
    }

    /// <summary>
    /// Firms up each RESERVED move skill, 0.05 s apart, then waits 0.15 s more if any were found
    /// before calling back. Three reserved skills take 3 × 0.05 + 0.15 = 0.3 s; none means an
    /// immediate callback. MoveSkills must not change during the waits, or the foreach throws.
    /// </summary>
    IEnumerator PlaySkillInstall()
    {
        bool needToWait = false;

        foreach (var item in MoveSkills)
        {
            if (item.State == SkillState.RESERVED)
            {
                item.FirmUpUsing();
                item.SkillCard.UpdateCardUI();
                yield return new WaitForSeconds(0.05f);
                needToWait = true;
            }
        }
        if (needToWait)
        {
            yield return new WaitForSeconds(0.15f);
        }

        if (_callbackInstall != null)
        {
            _callbackInstall();
        }
    }

    /// <summary>
    /// Asks every move and battle skill to wrap up its data, then the skill-tile map and the inn do
    /// the same for their support effects.
    /// </summary>
    public void WrapupSkillsData()
    {
        // MoveSkill
        foreach (var item in MoveSkills)
        {
            item.WrapUpData();
        }

        // BattleSkill
        foreach (var item in BattleSkills)
        {
            item.WrapUpData();
        }

        RefSkillTileMap.WrapUpDataForSupEffects();
        InnManagerOnStage.Instance.WrapupDataAtInnForSupEffects();
    }

    /// <summary>
    /// Refreshes each move card's UI before showing or hiding it; enabling also rebuilds key
    /// navigation and clears the skill-mode-canceled mark.
    /// </summary>
    public void EnableMoveSkillCards(bool doEnable)
    {
        foreach (var mSkill in MoveSkills)
        {
            if (mSkill.SkillCard != null)
            {
                mSkill.SkillCard.UpdateCardUI();
                mSkill.SkillCard.SetActive(doEnable);
            }
        }

        if (doEnable)
        {
            StageView.Instance.skillCardListForMoveAndBattle.SetMoveSkillButtonsKeyNavigation();
            _wasSkillModeCanceled = false;
        }
    }

    /// <summary>
    /// Dispatches a move-card click on the skill's state; COPYCAT skills go to TryToControlCopyCat
    /// whatever their state. NORMAL raises both progress flags and selects inside the skill-mode-on
    /// callback. SELECTED cancels and leaves skill mode. RESERVED points the camera at its tile.
    /// The remaining listed states show a toast.
    /// </summary>
    public void TryToExcuteMoveSkill(MoveSkill clickedSkill)
    {
        if (clickedSkill.TargetType == MSkillTargetType.COPYCAT)
        {
            TryToControlCopyCat(clickedSkill);
            return;
        }

        switch (clickedSkill.State)
        {
            case SkillState.NORMAL:

                if(clickedSkill.IsSelectable(false))
                {
                    _isOnSkillProgress = true;
                    _isCardInProgress = true;

                    StageView.Instance.SetSkillDesc(clickedSkill);
                    StageView.Instance.OnSkillMode(true, () =>
                    {
                        SelectInnMoveSkill(clickedSkill);

                        // Skill tiles are refreshed for skill mode only if an Inn or Leader
                        // selection actually took hold.
                        if (CurSelectedPlayerMoveSkill != null)
                        {
                            RefSkillTileMap.UpdateAllSkillTileInfoForSkillMode();
                            StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                            _isCardInProgress = false;
                            UISkillTilePool.Instance.HoverSkillTileButtonWhenDeselected(_wasSkillModeCanceled);
                        }
                        else
                        {
                            StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                            _isCardInProgress = false;
                        }                        
                    });
                }
                break;

            case SkillState.SELECTED:

                _isCardInProgress = true;
                // The hovered tile is recorded before canceling, and _wasSkillModeCanceled is set
                // so the next selection can restore the hover.
                UISkillTilePool.Instance.RecordHovered();
                _wasSkillModeCanceled = true;
                CancelSelectedInnMoveSkill(clickedSkill);
                StageView.Instance.OnSkillMode(false, () =>
                {
                    RefSkillTileMap.UpdateAllSkillTileInfoForSkillMode();
                    StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
                    StageView.Instance.skillCardListForMoveAndBattle.HoverMoveSkillButton(clickedSkill);
                    _isCardInProgress = false;
                    _isOnSkillProgress = false;
                });
                break;

            case SkillState.RESERVED:
                NotifyReservedMoveSkillTile(clickedSkill);
                break;

            case SkillState.ON_COOLDOWN:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_PREPARING"));
                break;

            case SkillState.ON_USING:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_USING_MOVE"));
                break;

            case SkillState.LOCKED:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_LOCKED"));
                break;

            case SkillState.CANT_USE_NOW:
                // Lets story events react to the attempt on a banned group before the toast
                // appears.
                InnEventManager.Instance.CheckEvent_AfterTryToExecuteBannedSkillOnStory(true, clickedSkill.GroupID);
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_CANNOTUSENOW"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// COPYCAT handling: when idle and selectable, a click toggles the Sara skill option panel at
    /// this manager's local position instead of selecting. SELECTED and RESERVED fall to the
    /// default and do nothing.
    /// </summary>
    private void TryToControlCopyCat(MoveSkill clickedSkill)
    {
        switch (clickedSkill.State)
        {
            case SkillState.NORMAL:

                if (clickedSkill.IsSelectable(false))
                {
                    StageView.Instance.skillCardListForMoveAndBattle.ToggleSaraSkillOption(transform.localPosition);
                }
                break;

            case SkillState.ON_COOLDOWN:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_PREPARING"));
                break;

            case SkillState.ON_USING:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_USING_MOVE"));
                break;

            case SkillState.LOCKED:
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_LOCKED"));
                break;

            case SkillState.CANT_USE_NOW:
                InnEventManager.Instance.CheckEvent_AfterTryToExecuteBannedSkillOnStory(true, clickedSkill.GroupID);
                CommonToastMsg.Show(
                    type: ToastMsgType.Default,
                    msg: Localization.Get("STRSYS_UI_TOASTMSG_SKILL_ERROR_CANNOTUSENOW"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Cancels any current Inn/Leader move selection, then selects the target. The Sara option
    /// panel stays open only for a SARA-cost skill with group 0; any other selection hides it.
    /// </summary>
    void SelectInnMoveSkill(MoveSkill targetMoveSkill)
    {
        if (CurSelectedPlayerMoveSkill != null)
        {
            CurSelectedPlayerMoveSkill.CancelSelected();
        }

        targetMoveSkill.Select();

        if (targetMoveSkill.CostType == CostType.SARA &&
            targetMoveSkill.GroupID == 0)
        {
            Debug.Log($"SelectInnMoveSkill - {targetMoveSkill.UName}");
            return;
        }

        StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
    }

    /// <summary>
    /// Cancels the selection and hides the Sara option panel, except for a SARA-cost skill with
    /// group 0.
    /// </summary>
    void CancelSelectedInnMoveSkill(MoveSkill targetMoveSkill)
    {
        targetMoveSkill.CancelSelected();

        if (targetMoveSkill.CostType == CostType.SARA &&
            targetMoveSkill.GroupID == 0)
        {
            Debug.Log($"CancelSelectedInnMoveSkill - {targetMoveSkill.UName}");
            return;
        }

        StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
    }

    /// <summary>
    /// Reserves the SELECTED move skill on a tile after checking that the tile kind matches the
    /// skill's target type. If the skill refuses, skill mode stays on. On success, paths and
    /// battles are recalculated at once, while the flag resets, the tutorial hook and the UI
    /// refresh run in the skill-mode-off callback.
    /// </summary>
    public void ReserveInnMoveSkill(SkillTile targetSkillTile)
    {
        MoveSkill selectingMoveSkill = GetMoveSkillOnState(SkillState.SELECTED);

        bool isWrong = false;
        if (selectingMoveSkill == null)
        {
            isWrong = true;
        }
        else
        {
            switch (selectingMoveSkill.TargetType)
            {
                case MSkillTargetType.CITY:
                    isWrong = (targetSkillTile.SkillTileType != UsableTileType.CITY);
                    break;
                case MSkillTargetType.CROSSROAD:
                    isWrong = (targetSkillTile.SkillTileType != UsableTileType.CROSSROAD);
                    break;
                // Every target type other than CITY or CROSSROAD needs a NormalTile; a ROW skill
                // dropped on a CITY tile is rejected here.
                default:
                    isWrong = (targetSkillTile.SkillTileType != UsableTileType.NormalTile);
                    break;
            }
        }

        if (isWrong)
        {
            Debug.Log("Error - SkillTile Type or MoveSkill");
            return;
        }

        // Held while the reservation is attempted and until the skill-mode-off callback runs;
        // cleared at once if the reservation fails.
        _isTileInProgress = true;

        if (!selectingMoveSkill.TryToReserveMoveSkill(targetSkillTile))
        {
            _isTileInProgress = false;
            return;
        }

        ReCalculatePathForMoveSkill(true);

        StageView.Instance.OnSkillMode(false, () =>
        {
            _isTileInProgress = false;
            _isOnSkillProgress = false;
            _wasSkillModeCanceled = false;

            // Tutorial hook: on the first story stage, reserving the handout skill triggers the
            // follow-up inn event.
            if (NeedsTutorial &&
                RecordDataManager.Instance.CurWeekCode == "theme01_stage01" &&
                selectingMoveSkill.UName == "mSkill_Inn_Handout")
            {
                InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t01b", null);
            }

            StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
            RefSkillTileMap.UpdateAllSkillTileInfoForSkillMode();

            if (UICamera.currentScheme == UICamera.ControlScheme.Controller || 
                Managers.Instance.IsCurrentDeviceGamepad)
            {
                StageView.Instance.skillCardListForMoveAndBattle.HoverMoveSkillButton(selectingMoveSkill);
            }
        });

        // Runs right away, before the skill-mode-off callback.
        StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
    }

    /// <summary>
    /// Cancels a player move skill reserved on the tile; a missing skill, a non-RESERVED skill or a
    /// non-player skill is ignored. Paths are recalculated right afterwards.
    /// </summary>
    public void CancelReservedMoveInnSkill(SkillTile targetSkillTile)
    {
        MoveSkill reservedSkill = targetSkillTile.RefSkillOnTile;
        if (reservedSkill == null) { return; }
        if (reservedSkill.State != SkillState.RESERVED) { return; }
        if (!reservedSkill.IsPlayerSkill) { return; }
        _isTileInProgress = true;

        reservedSkill.CancelReservedMoveSkill(targetSkillTile);

        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            StageView.Instance.skillCardListForMoveAndBattle.HoverMoveSkillButton(reservedSkill);
        }

        // While another skill is still selected, the tile's UI is refreshed so it reflects the
        // freed slot.
        if (CurSelectedPlayerMoveSkill != null)
        {
            targetSkillTile.RefInfoTile.UpdateUIOnSkillTile();
        }

        ReCalculatePathForMoveSkill(true);

        SoundManager.Instance.PlaySoundByName("sfx_skill_cancel");

        _isTileInProgress = false;
    }

    /// <summary>
    /// 이동 경로를 재계산하고, 몬스터들과 관련된, 이벤트나 배틀 같은 것들을 갱신합니다.
    /// </summary>
    public void ReCalculatePathForMoveSkill(bool bySkill = true)
    {
        // Paths are recomputed first; the battle check, tile occupancy reset and battle info
        // display follow in that order, and bySkill is passed on to the battle check.
        CharacterManager.Instance.ReCalculatePathForMoveSkill();
        CharacterManager.Instance.CheckOccurringBattle(isJustOnEnter: false, bySkill);
        RefTileMap.ResetCharactersOnTiles();
        StageView.Instance.StageRoomInfo.ShowBattleInfo();
    }

    /// <summary>
    /// For an already-reserved skill, tilts the camera toward a point 3 units below its tile and
    /// has the tile signal its slot; does nothing if no tile holds the skill.
    /// </summary>
    private void NotifyReservedMoveSkillTile(MoveSkill selectingSkill)
    {
        SkillTile sTile = RefSkillTileMap.FindSkillTile(selectingSkill);
        if (sTile == null) { return; }
        // FindObjectOfType scans the scene on every call.
        FindObjectOfType<CameraControl>().TiltForcingCamera(sTile.transform.position + new Vector3(0, -3f), 0.25f);
        sTile.RefInfoTile.NotifyTileSlotPos();
    }

    /// <summary>
    /// Every move skill left in RESULT clears its area and starts its cooldown.
    /// </summary>
    private void ClearMoveSkillAreaAndStartCooldown()
    {
        foreach (var skill in _moveSkills)
        {
            if (skill.State == SkillState.RESULT)
            {
                skill.ClearAreaAndStartCooldown();
            }
        }
    }

    /// <summary>
    /// End-of-result cleanup, in order: move skills, expired tile support effects, expired inn
    /// support effects, then battle-skill cooldowns.
    /// </summary>
    public void RefreshExpiredAllSkillCategoriesforResult()
    {
        ClearMoveSkillAreaAndStartCooldown();
        RefSkillTileMap.RefreshExpiredForSupEffects();
        InnManagerOnStage.Instance.ClearExpiredSupEffects();
        RefreshBattleSkillForCooldownOnResult();
    }

    /// <summary>
    /// Ignores any skill whose generator is not Weather.
    /// </summary>
    public void RemoveSpecificWeatherSkill(MoveSkill refWeatherSkill)
    {
        if(refWeatherSkill.GeneratorType != SkillGeneratorType.Weather) { return; }
        refWeatherSkill.ClearForcedWeatherSkill();
    }

    /// <summary>
    /// Builds a happening move skill from table data and queues it with its target tiles until
    /// SetHpnMoveSkillsOnStage runs; an unknown name only logs.
    /// </summary>
    public void RegisterMoveSkillForHpn(string uName, List<TargetSkillTilesForHpnEvent> targetSkillTiles)
    {
        MoveSkillData mSkillData = TableDataManager.Instance.FindMoveSkillData(uName);
        if (mSkillData == null)
        {
            Debug.Log("Error - Invalid MoveSkill for Hpn");
            return;
        }

        MoveSkill newMoveSkill = SkillCreator.CreateHpnMoveSkill(mSkillData);
        _registedMoveSkillsForHpn.Add(newMoveSkill, targetSkillTiles);
    }

    /// <summary>
    /// Runs only in the SetupTurn phase. Every queued skill whose runtime type is exactly MoveSkill
    /// is applied: GLOBAL skills are firmed up directly, ROW skills are placed on their rows, and
    /// TARGET or other kinds are skipped. The queue is then cleared, so skipped entries are dropped
    /// as well.
    /// </summary>
    public void SetHpnMoveSkillsOnStage()
    {
        if(PhaseManager.Instance.CurrentPhase.Type != PhaseType.SetupTurn) { return; }

        if (_registedMoveSkillsForHpn.Count == 0) { return; }
        foreach (var skillSet in _registedMoveSkillsForHpn)
        {
            MoveSkill skill = skillSet.Key;
            // Subclasses of MoveSkill fail this exact-type test and are skipped.
            if (skill.GetType() !=  typeof(MoveSkill)) { continue; }

            switch (skill.TargetType)
            {
                case MSkillTargetType.TARGET:
                    continue;
                case MSkillTargetType.GLOBAL:
                    skill.FirmUpUsingForHpn(true);
                    break;
                case MSkillTargetType.ROW:
                    SetHpnMoveSkillOnSkillTile(skill);
                    break;
            }
        }
        // Cleared after the loop, because changing a Dictionary during its foreach throws.
        _registedMoveSkillsForHpn.Clear();
    }

    /// <summary>
    /// Places a queued happening skill on each listed row of the camp's tile array and firms it up
    /// once per row; two MOUNTAIN entries for rows 0 and 2 use AdvSkillTiles[0] and [2]. Each row
    /// must be a valid index into that array.
    /// </summary>
    private void SetHpnMoveSkillOnSkillTile(MoveSkill moveSkill)
    {
        List<TargetSkillTilesForHpnEvent> targetSkillTiles;
        if (!_registedMoveSkillsForHpn.TryGetValue(moveSkill, out targetSkillTiles))
            return;
    
        foreach (var ele in targetSkillTiles)
        {
            int tileRow = ele.Row;
            CampType campType = ele.CampType;
            bool doForce = ele.IsForce;
            SkillTile refSkillTile;
            // Only MOUNTAIN and SEASIDE camps map to tile rows; any other camp returns out of the
            // whole method, so later entries for this skill are not placed either.
            if (campType == CampType.MOUNTAIN)
            {
                refSkillTile = RefSkillTileMap.AdvSkillTiles[tileRow];
            }
            else if (campType == CampType.SEASIDE)
            {
                refSkillTile = RefSkillTileMap.PilSkillTiles[tileRow];
            }
            else
            {
                return;
            }
    
            // Reset if last reserved moveSkill exists
            if(doForce) { refSkillTile.RefreshToNormal(); }
    
            refSkillTile.RecordReservingSkill(moveSkill);
            refSkillTile.FirmUpUsing(moveSkill);
            moveSkill.FirmUpUsingForHpn(false);
        }
    }

    /// <summary>
    /// Cancels the first SELECTED move skill by sending it back through TryToExcuteMoveSkill, then
    /// hides the Sara option panel; does nothing if none is selected.
    /// </summary>
    public void DeselectMoveSkill()
    {
        MoveSkill processingMoveSkill = null;
        foreach (var item in _moveSkills)
        {
            if (item.State == SkillState.SELECTED)
            {
                processingMoveSkill = item;
                break;
            }
        }

        if (processingMoveSkill != null)
        {
            TryToExcuteMoveSkill(processingMoveSkill);
            StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption();
        }
    }

    /// <summary>
    /// Adds the skill to the list and firms it up at once, unlike queued registrations that wait
    /// for SetupTurn.
    /// </summary>
    public void RegisterHappeningSkill(MoveSkill moveSkill)
    {
        _moveSkills.Add(moveSkill);
        moveSkill.FirmUpUsingForHpn(true);
    }

    /// <summary>
    /// Story mode only: unlocks a name found in either of StageManager's locked lists. If the name
    /// is equipped, the matching skill is set ready, with the move list checked first and the
    /// battle list otherwise. The name leaves the locked list even when it is not equipped.
    /// </summary>
    public void UnlockSkillAndSetReady(string skillUName)
    {
        if (_isFreeMode)
        {
            Debug.Log("All skills unlocked already in Free-Mode");
            return;
        }

        bool canUnlockSkill =
            StageManager.Instance.LockedMoveSkillUNames.Contains(skillUName) ||
            StageManager.Instance.LockedBattleSkillUNames.Contains(skillUName);

        if (!canUnlockSkill) { return; }

        if(RecordDataManager.Instance.EquippedMoveSkillUNames.Contains(skillUName) || 
            RecordDataManager.Instance.EquippedBattleSkillUNames.Contains(skillUName))
        {
            if (_moveSkills.Exists(x => x.UName == skillUName))
            {
                _moveSkills.Find(x => x.UName == skillUName).SetUnlockedAndReady();
            }
            else
            {
                _battleSkills.Find(x => x.UName == skillUName).SetUnlockedAndReady();
            }
        }

        StageManager.Instance.RemoveFromLockedSkillUNames(skillUName);

        // A leader's first open skill brings the staff member who pays for it onto the stage.
        WorkerManager.Instance.CreateStaffsOnStage();
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    /// <summary>
    /// Move-skill version of the free-mode swap: a fresh skeleton is spawned for the new skill. If
    /// the old same-group skill is NORMAL, the skill, card binding and skeleton entry are replaced
    /// and a success toast names the new skill. Otherwise the UID is parked and false is returned.
    /// </summary>
    private bool TryToReplaceMoveSkillsForFM(int refUID)
    {
        if (!_isFreeMode)
        {
            Debug.Log("Available Only Endless Mode");
            return false;
        }

        MoveSkillData newSkillData = TableDataManager.Instance.FindMoveSkillData(refUID);

        GameObject skelObj = CreateMoveSkillSkeleton(newSkillData.objAnimation);

        MoveSkill prevSkill = _moveSkills.Find(x => x.GroupID == newSkillData.groupID);

        UIMoveSkillCard refMoveSkillCard =
            StageView.Instance.skillCardListForMoveAndBattle.MoveSkillCards.Find(x => x.RefSkill == prevSkill);

        if (prevSkill.State == SkillState.NORMAL)
        {
            _beUpgradeSkillUID_FM = 0;
            MoveSkill newSkill = new MoveSkill();
            newSkill.Init(newSkillData, refMoveSkillCard);
            refMoveSkillCard.Init(newSkill);

            _moveSkills.Remove(prevSkill);
            // The old skeleton entry is removed by the old UName and the new one is added under
            // the new UName, keeping the map aligned with GetMoveSkillAnim's lookup.
            _moveSkillSkels.Remove(prevSkill.UName);

            AddMoveSkill(newSkill);

            _moveSkillSkels.Add(newSkill.UName, skelObj.GetComponent<SkeletonAnimation>());

            CommonToastMsg.Show(
                type: ToastMsgType.Default,
                msg: string.Format(Localization.Get("STRSYS_UI_TOASTMSG_FM_SKILL_UPGRADE_TRUE"), newSkill.L10N_Name));

        }
        else
        {
            _beUpgradeSkillUID_FM = refUID;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Story mode only: force-locks every battle skill and records its name as locked, so
    /// UnlockSkillAndSetReady can release it later.
    /// </summary>
    public void LockAllBattleSkillsOnStage()
    {
        if (_isFreeMode)
        {
            Debug.Log("Only for Storymode: LockAllBattleSkillsOnStage");
            return;
        }

        foreach (var bSkill in _battleSkills)
        {
            bSkill.BeLockedInforced();

            StageManager.Instance.AddToLockedSkillUNames(bSkill.UName);
        }
    }

    /// <summary>
    /// Bans the first move skill in the group for banDuration; a group with no move skill only
    /// logs.
    /// </summary>
    public void BanMoveSkillInDuration(SkillGroup targetGroup, int banDuration)
    {
        MoveSkill bannedMoveSkill = MoveSkills.Find(x => x.GroupID == (int)targetGroup);
        if(bannedMoveSkill != null)
        {
            bannedMoveSkill.BeToNotUse(banDuration);
            StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
        }
        else
        {
            Debug.Log($"##### Only MoveSkill Available");
        }
    }

    /// <summary>
    /// Lifts a ban only from a move skill of the group that is currently CANT_USE_NOW, and sets it
    /// ready.
    /// </summary>
    public void CancelBanMoveSkill(SkillGroup targetGroup)
    {
        MoveSkill bannedMoveSkill = MoveSkills.Find(x => x.GroupID == (int)targetGroup && x.State == SkillState.CANT_USE_NOW);
        if (bannedMoveSkill != null)
        {
            bannedMoveSkill.SetUnlockedAndReady();
            StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
        }
        else
        {
            Debug.Log($"##### Only Available Banned MoveSkill");
        }
    }

    #endregion // MoveSkill

    #region Properties

    /// <summary>
    /// Story-mode or free-mode skill-tile map, chosen by the fixed mode flag.
    /// </summary>
    SkillTileMap RefSkillTileMap
    {
        get
        {
            if (!_isFreeMode)
            {
                return StageManager.Instance.skillTileMap;
            }
            else
            {
                return FM_StageManager.Instance.fmSkillTileMap;
            }
        }
    }

    TileMap RefTileMap
    {
        get
        {
            if (!_isFreeMode)
            {
                return StageManager.Instance.tileMap;
            }
            else
            {
                return FM_StageManager.Instance.fmTileMap;
            }
        }
    }

    /// <summary>
    /// Always false in free mode; otherwise follows StageManager.
    /// </summary>
    bool NeedsTutorial
    {
        get
        {
            return (!_isFreeMode && StageManager.Instance.NeedsTutorial);
        }
    }

    /// <summary>
    /// First SELECTED move skill whose generator is Inn or Leader, or null.
    /// </summary>
    public MoveSkill CurSelectedPlayerMoveSkill
    {
        get
        {
            return _moveSkills.Find(x => x.State == SkillState.SELECTED && (x.GeneratorType == SkillGeneratorType.Inn || x.GeneratorType == SkillGeneratorType.Leader));
        }
    }

    /// <summary>
    /// Builds the same UID-ordered, separator-joined format as CurEquippedBattleSkill_FM, but
    /// includes only player skills, so happening and weather skills are not saved.
    /// </summary>
    public string CurEquippedMoveSkill_FM 
    {
        get
        {
            string result = "";
            var processingSkill = _moveSkills.OrderBy(x => x.UID).ToList();
            for (int i = 0; i < processingSkill.Count; ++i)
            {
                if (processingSkill[i].IsPlayerSkill)
                {
                    if (i == 0)
                    {
                        result += processingSkill[i].UName;
                        continue;
                    }

                    result += $"{DIConstants.SeparatorChar}{processingSkill[i].UName}";
                }
            }

            return result;
        }
    }

    #endregion

}
