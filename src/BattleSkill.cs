/*
 * Holds one battle skill's table data together with its per-battle turn state: its current
 * SkillState, a cost-duration countdown, a cooldown countdown and the remaining number of uses.
 * Init decides whether the skill starts NORMAL or LOCKED. From there the usual path is Select to
 * SELECTED, Reserve to RESERVED with its effects attached, and FirmUpUsing to ON_USING. WrapUpData
 * then counts down each turn, StartCooldown moves the skill to cooldown or exhaustion, and
 * WrapUpForCooldown returns it to NORMAL. Each step is mirrored to the worker manager, the
 * timeline table and the battle manager. The effects are built with this skill as their parent and
 * read its RelatedCamp and fill its Targets.
 */
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class BattleSkill
{
    string _uName;
    int _uid;
    string _strName;
    string _strDesc;
    int _level;  
    int _groupID;
    SkillGeneratorType _generatorType;
    BSkillTargetType _targetType;
    bool _isFriendly;
    CostType _costType;
    int _costValue;
    int _cooldown;  // Default Cooldown
    int _numOfUse;  // if == 0 -> Infinity
    int _costDuration;  // Duration Cost(Worker AP Cost) on Duration after call Skill
    BattleSkillEffect[] _bSkillEffects;
    string _areaFX;
    string _cardImgIcon;

    SkillState _state;
    UIBattleSkillCard _skillCard;
    /// <summary>
    /// Counts down by one in each WrapUpData call while the skill is ON_COOLDOWN or CANT_USE_NOW;
    /// once it drops below 1, RefreshDataForNormal refills it and restores NORMAL.
    /// </summary>
    int _remainedTurnForCooldown;
    /// <summary>
    /// Starts at _costDuration and counts down while ON_USING; reaching 0 moves the skill to
    /// RESULT. CostDuration minus this value is the number of turns already spent, which effects
    /// use to keep their generated IDs stable.
    /// </summary>
    int _remainedTurnForCost;
    int _remainedNumOfUse;

    /// <summary>
    /// Set when the skill is reserved and reset to NONE on init, cancel and refresh; effects with
    /// camp pick types choose characters from this camp.
    /// </summary>
    CampType _relatedCamp;
    /// <summary>
    /// Appended to by the effects' target picking and emptied only by InitTargets, so a cancelled
    /// reservation must clear it before the next pick.
    /// </summary>
    List<CharacterForBattle> _targets;

    #region Public Properties
    public string UName { get { return _uName; } }
    public int UID { get { return _uid; } }
    /// <summary>
    /// The localization lookup runs on every read, so the text follows the current language.
    /// </summary>
    public string L10N_Name { get { return Localization.Get(_strName); } }
    public string L10N_Desc { get { return Localization.Get(_strDesc); } }
    public int Level { get { return _level; } }
    public int GroupID { get { return _groupID; } }
    public SkillGeneratorType GeneratorType { get { return _generatorType; } }
    public BSkillTargetType TargetType { get { return _targetType; } }
    public bool IsFriendly { get { return _isFriendly; } }
    public int Cooldown { get { return _cooldown; } }                    
    public CostType CostType { get { return _costType; } }
    public int CostValue { get { return _costValue; } }
    public int CostDuration { get { return _costDuration; } }
    public string CardImgIcon { get { return _cardImgIcon; } }
    public UIBattleSkillCard SkillCard { get { return _skillCard; } }
    public SkillState State { get { return _state; } }
    public int RemainedTurnForCost { get { return _remainedTurnForCost; } }
    public int RemainedTurnForCooldown { get { return _remainedTurnForCooldown; } }
    public int RemainedNumOfUse { get { return _remainedNumOfUse; } }
    public BattleSkillEffect[] BattleSkillEffects { get { return _bSkillEffects; } }
    public CampType RelatedCamp { get { return _relatedCamp; } }
    public List<CharacterForBattle> Targets { get { return _targets; } }
    #endregion

    /// <summary>
    /// Copies the table row, builds the effects and fills every countdown to its full value. The
    /// starting state is chosen in this order: free mode gives NORMAL with unlimited uses, then a
    /// uName on the stage's locked list gives LOCKED, and anything else gives NORMAL. The skill
    /// card is stored before any state change, since later state changes refresh it.
    /// </summary>
    public void Init(BattleSkillData baseData, UIBattleSkillCard skillCard)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _level = baseData.level;
        _groupID = baseData.groupID;
        _generatorType = baseData.generatorType;
        _targetType = baseData.targetType;
        _isFriendly = baseData.isFriendly;
        _costType = baseData.costType;
        _costValue = baseData.costValue;
        _cooldown = baseData.cooldown;
        _numOfUse = baseData.numOfUse;
        _costDuration = baseData.costDuration;
        // Each effect is created with this skill as its parent, so it can later read RelatedCamp
        // and Targets and add to them.
        _bSkillEffects = FindBattleSkillEffectFromString(baseData.effects);
        _areaFX = baseData.areaFX;
        _cardImgIcon = baseData.cardImgIcon;

        _skillCard = skillCard;

        _remainedTurnForCost = _costDuration;
        _remainedTurnForCooldown = _cooldown;
        _remainedNumOfUse = _numOfUse;

        ResetRelatedCampType();

        _targets = new List<CharacterForBattle>();

        if (StageView.Instance.IsFreeMode)
        {
            ChangeSkillState(SkillState.NORMAL);
            // Setting the limit to 0 makes uses unlimited, because IsSelectable checks the
            // remaining uses only when _numOfUse > 0 and FirmUpUsing decrements only when it is
            // nonzero. _remainedNumOfUse keeps the table value it was given just above.
            _numOfUse = 0;

            return;
        }

        var isLocked = StageManager.Instance.LockedBattleSkillUNames.Contains(_uName);
        if (isLocked)
        {
            ChangeSkillState(SkillState.LOCKED);

            return;
        }

        ChangeSkillState(SkillState.NORMAL);
    }

    #region Connect Methods with Data
    /// <summary>
    /// Splits the string on the separator and creates one effect per name, in order. For example,
    /// two names joined by one separator give a two-element array. A repeated name yields two
    /// separate instances. A null or empty string returns null, which the effect loops handle by
    /// logging a warning.
    /// </summary>
    BattleSkillEffect[] FindBattleSkillEffectFromString(string value)
    {
        if(string.IsNullOrEmpty(value))
            return null;

        var effectNames = value.Split(DIConstants.SeparatorChar);
        var totalCount = effectNames.Length;

        var resultArr = new BattleSkillEffect[totalCount];
        for(int i = 0; i < totalCount; ++i)
        {
            var targetName = effectNames[i];

            var data = TableDataManager.Instance.FindBattleSkillEffectData(targetName);
            resultArr[i] = SkillCreator.CreateBSEffect<BattleSkillEffect>(data, this);
        }

        return resultArr;
    }
    #endregion

    #region Select
    /// <summary>
    /// Sets the state before notifying the managers. The worker is requested with the worker type
    /// derived from the cost type and the full cost value.
    /// </summary>
    public void Select()
    {
        ChangeSkillState(SkillState.SELECTED);
        WorkerManager.Instance.SelectWorker(this, CommonMethods.ConvertCostTypeToWorkerType(_costType), _costValue);

        StageView.Instance.uiTimelineTable.SelectEvents(this);

        BattleManager.Instance.SelectBattleSkill(this);
    }

    public void CancelSelected()
    {
        ChangeSkillState(SkillState.NORMAL);
        WorkerManager.Instance.CancelSelectedWorker(this);

        StageView.Instance.uiTimelineTable.CancelSelectedEvents(this);

        BattleManager.Instance.CancelSelectedBattleSkill(this);
    }
    #endregion

    #region Ready(Reserve) Process
    void ChangeSkillState(SkillState targetState)
    {
        _state = targetState;
    }

    /// <summary>
    /// The camp is recorded before the effects are attached, because attaching may pick targets
    /// through RelatedCamp and would otherwise see NONE.
    /// </summary>
    public void Reserve(CampType selectingCamp)
    {
        RecordRelatedCampeType(selectingCamp);
        Reserve();
    }

    void Reserve()
    {
        // Null entries in the effect array are skipped, so one missing effect does not stop the
        // others from attaching.
        if (_bSkillEffects == null)
        {
            Debug.LogWarning("Warning: Empty Effects");
        }
        else
        {
            for (int i = 0; i < _bSkillEffects.Length; ++i)
            {
                if (_bSkillEffects[i] == null)
                    continue;

                _bSkillEffects[i].AttachWhenReserved();
            }
        }

        ChangeSkillState(SkillState.RESERVED);
        WorkerManager.Instance.ReserveWorker(this);

        StageView.Instance.uiTimelineTable.ReserveEvents(this);
    }

    /// <summary>
    /// Undoes a reservation in reverse order: camp and state first, then the effects are detached,
    /// then the picked targets are cleared so a new reservation starts from an empty list, and
    /// finally the worker and timeline are released.
    /// </summary>
    public void CancelReserved()
    {
        ResetRelatedCampType();

        ChangeSkillState(SkillState.NORMAL);

        if (_bSkillEffects == null)
        {
            Debug.LogWarning("Warning: Empty Effects");
        }
        else
        {
            for (int i = 0; i < _bSkillEffects.Length; ++i)
            {
                if (_bSkillEffects[i] == null)
                    continue;

                _bSkillEffects[i].DetachWhenCanceldReserving();
            }
        }

        InitTargets();

        WorkerManager.Instance.CancelReservedWorker(this);

        StageView.Instance.uiTimelineTable.CancelReservedEvents(this);
    }
    #endregion

    #region Use, End, Cooldown Process
    /// <summary>
    /// Commits the skill for this turn. A limited skill loses one use but never goes below 0; for
    /// example, a use limit of 3 leaves 2 after the first use. The theme goal check uses the
    /// free-mode theme info or the recorded theme info depending on the mode.
    /// </summary>
    public void FirmUpUsing()
    {
        if (NeedsTutorial)
            FirmUpUsingTutorialEvent();

        ChangeSkillState(SkillState.ON_USING);

        if (_numOfUse != 0)
            if (_remainedNumOfUse > 0)
                _remainedNumOfUse--;

        StageView.Instance.uiTimelineTable.FirmUpEvents(this);
        QuestManager.Instance.Check_ByFirmUpSkill(this, _uName);

        var themeInfo = StageView.Instance.IsFreeMode
            ? FM_StageManager.Instance.CurFmThemeInfo
            : RecordDataManager.Instance.CurThemeInfo;

        themeInfo.CheckGoal_FirmUpSkill(this);
    }

    void FirmUpUsingTutorialEvent()
    {
        _ = RecordDataManager.Instance.CurWeekCode == "theme01_stage02";
    }

    /// <summary>
    /// Runs once per turn. An ON_USING skill counts down its cost duration, a skill on cooldown or
    /// temporarily unusable counts down its cooldown, and all other states are left unchanged.
    /// </summary>
    public void WrapUpData()
    {
        switch (_state)
        {
            case SkillState.ON_USING:
                WrapUpForCostDuration();
                break;
            case SkillState.ON_COOLDOWN:
            case SkillState.CANT_USE_NOW:
                WrapUpForCooldown();
                break;
        }
    }

    /// <summary>
    /// With a cost duration of 2, the first call leaves 1 and the second leaves 0, giving RESULT.
    /// With a duration of 0, the counter stays at 0 and the first call already gives RESULT.
    /// </summary>
    void WrapUpForCostDuration()
    {
        if (_remainedTurnForCost > 0)
            _remainedTurnForCost--;

        if (_remainedTurnForCost == 0)
        {
            ChangeSkillState(SkillState.RESULT);
        }
    }

    /// <summary>
    /// Only Inn and Leader skills react; other generator types ignore the call. The cooldown
    /// counter is set to the given duration so that WrapUpData counts it down under CANT_USE_NOW. A
    /// duration of 1 or less restores NORMAL on the next wrap-up.
    /// </summary>
    public void BeToNotUse(int duration)
    {
        switch (_generatorType)
        {
            case SkillGeneratorType.Inn:
            case SkillGeneratorType.Leader:
                _remainedTurnForCooldown = duration;
                _remainedTurnForCost = 0;

                ChangeSkillState(SkillState.CANT_USE_NOW);

                _skillCard.UpdateCardUI();
                break;
        }
    }

    /// <summary>
    /// An already LOCKED skill is left untouched. For Inn and Leader skills the cooldown counter is
    /// refilled to the default and the card is redrawn; other generator types are not affected.
    /// </summary>
    public void BeLockedInforced()
    {
        if (_state == SkillState.LOCKED)
            return;

        switch (_generatorType)
        {
            case SkillGeneratorType.Inn:
            case SkillGeneratorType.Leader:
                _remainedTurnForCooldown = _cooldown;

                ChangeSkillState(SkillState.LOCKED);

                _skillCard.UpdateCardUI();
                break;
        }
    }

    /// <summary>
    /// Chooses EXHAUSTED when no uses or staff AP remain, otherwise ON_COOLDOWN so that WrapUpData
    /// counts the skill back to NORMAL.
    /// </summary>
    public void StartCooldown()
    {
        if (IsBeExhausted)
            ChangeSkillState(SkillState.EXHAUSTED);
        else
            ChangeSkillState(SkillState.ON_COOLDOWN);
    }

    /// <summary>
    /// Refills both countdowns and clears the camp, but leaves an EXHAUSTED skill exhausted, so the
    /// counters can be reset without reviving it.
    /// </summary>
    public void RefreshDataForNormal()
    {
        _remainedTurnForCooldown = _cooldown;
        _remainedTurnForCost = _costDuration;

        ResetRelatedCampType();

        if (State != SkillState.EXHAUSTED)
            ChangeSkillState(SkillState.NORMAL);
    }

    /// <summary>
    /// With a cooldown of 3, the wrap-ups leave 2, 1 and then 0, and the third one refreshes the
    /// skill. A cooldown of 0 goes to -1 on the first wrap-up and refreshes immediately.
    /// </summary>
    void WrapUpForCooldown()
    {
        _remainedTurnForCooldown--;

        if (_remainedTurnForCooldown < 1)
        {
            RefreshDataForNormal();
        }
    }
    #endregion

    #region NPC Character for BattleTeam Process
    /// <summary>
    /// Returns the info of the first non-null effect that reports NeedsCreateNPC, ignoring any
    /// later ones; with no such effect it returns (null, 0).
    /// </summary>
    public (string npcUName, int duration) FindNPCInfoForCreateBTCharacter()
    {
        if (_bSkillEffects == null)
        {
            Debug.LogWarning("Warning: Empty Effects");

            return (null, 0);
        }

        for (int i = 0; i < _bSkillEffects.Length; ++i)
        {
            var target = _bSkillEffects[i];
            if (target == null)
                continue;

            if (target.NeedsCreateNPC)
            {
                return target.FindNpcInfoForCreate();
            }
        }

        // Note: duration 0 -> Always null.
        return (null, 0);
    }
    #endregion

    #region Connect Targets Process
    public void AddTargets(CharacterForBattle target)
    {
        _targets.Add(target);
    }

    public void InitTargets()
    {
        _targets.Clear();
    }

    void RecordRelatedCampeType(CampType camp)
    {
        _relatedCamp = camp;
    }

    void ResetRelatedCampType()
    {
        _relatedCamp = CampType.NONE;
    }
    #endregion

    #region Temporary Methods for STAGE Entering Process
    /// <summary>
    /// Forces the skill to NORMAL with full countdowns whatever its previous state, including
    /// LOCKED, and redraws the card.
    /// </summary>
    public void SetUnlockedAndReady()
    {
        _remainedTurnForCost = _costDuration;
        _remainedTurnForCooldown = _cooldown;

        ChangeSkillState(SkillState.NORMAL);
        _skillCard.UpdateCardUI();
    }

    /// <summary>
    /// Restores the countdowns, the remaining uses and the state from the save; the state is stored
    /// as an int and cast back. For a skill that was ON_USING, the timeline events are placed again
    /// with an offset of remaining minus full cost duration; for example 1 - 3 = -2, and the offset
    /// is 0 when no turn has passed yet.
    /// </summary>
    public void InitWhenQuickLoad(SaveInfo_bSkill refSaveInfo)
    {
        _remainedTurnForCooldown = refSaveInfo.curRemainedTurnForCooldown;
        _remainedTurnForCost = refSaveInfo.curRemainedTurnForUsing;
        _remainedNumOfUse = refSaveInfo.curRemainedNumOfUse;
        
        ChangeSkillState((SkillState)refSaveInfo.skillState);

        if (_state == SkillState.ON_USING)
        {
            StageView.Instance.uiTimelineTable.SelectEvents(this, _remainedTurnForCost - _costDuration);
            StageView.Instance.uiTimelineTable.FirmUpEvents(this, _remainedTurnForCost - _costDuration);
        }
    }
    #endregion


    /// <summary>
    /// Runs the tutorial gates first, then the common checks: the state must be NORMAL, limited
    /// uses must remain, and the cost must be affordable. When isJustCheck is true, the result is
    /// computed without triggering tutorial events or showing the cost toast.
    /// </summary>
    public bool IsSelectable(bool isJustCheck = false)
    {
        if (NeedsTutorial)
        {
            switch (RecordDataManager.Instance.CurWeekCode)
            {
                case "theme03_stage01":
                    // In this week's tutorial the skill passes only once the named stage event has
                    // occurred or if it is this particular skill; otherwise the stage event is
                    // applied, unless this is just a check, and selection is refused.
                    if (StageManager.Instance.IsOccuredEvent("w09_stage_03") || _uName == "bSkill_Butter_Engagement")
                        break;

                    if (!isJustCheck)
                    {
                        InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_02a", null);
                    }

                    return false;

                case "theme07_stage04":
                    if (!isJustCheck)
                    {
                        // The story check runs only for a real selection attempt; a mere check
                        // skips it and goes on to the common rules.
                        if (InnEventManager.Instance.CheckEvent_UseCharacterTokenOnStory(_costType))
                            return false;
                    }

                    break;
            }
        }

        // 공통
        if (_state != SkillState.NORMAL)
            return false;

        // A skill with a use limit is refused once the limit is used up; a limit of 0 means
        // unlimited.
        if (_numOfUse > 0)
        {
            if (_remainedNumOfUse == 0)
                return false;
        }

        // The cost of the currently selected player skill of the same cost type is credited back,
        // so swapping selections only needs the difference.
        int beforeChangeFromPlayerCost = (SkillManager.Instance.CurSelectedPlayerBattleSkill?._costType == _costType) ? SkillManager.Instance.CurSelectedPlayerBattleSkill._costValue : 0;

        // Only the difference has to be affordable. For example, with a selected player skill of
        // the same cost type costing 2 and this skill costing 5, only 3 must be available; with no
        // selected skill or a different cost type, the full 5 must be available.
        var isHasEnoughCost = CommonMethods.HasEnoughCost(_costType, _costValue - beforeChangeFromPlayerCost);
        var playerType = CommonMethods.ConvertCostTypeToWorkerType(_costType);
        var msg = CommonMethods.GetToastMSGForWorkerCostError(playerType);

        if (isHasEnoughCost == false)
        {
            if (!isJustCheck)
                CommonToastMsg.Show(ToastMsgType.Default, msg);
        }

        return isHasEnoughCost;
    }

    /// <summary>
    /// Always false in free mode. Otherwise the skill is exhausted when a limited skill has no uses
    /// left, or when its cost is paid by a staff worker whose AP is 0 or less. A missing staff
    /// entry counts as -1 AP, so it also exhausts the skill.
    /// </summary>
    public bool IsBeExhausted
    {
        get
        {
            if (StageView.Instance.IsFreeMode)
                return false;

            if (_numOfUse != 0 && _remainedNumOfUse <= 0)
                return true;

            if (CommonMethods.IsStaffWorker(_costType))
            {
                var workerState = WorkerManager.Instance.FindStaff(_costType);
                if ((workerState?.CurAP ?? -1) <= 0)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The free-mode counterpart checks only staff AP, since free mode removes use limits.
    /// </summary>
    public bool IsBeExhaustedOnFM
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
                return false;

            if (CommonMethods.IsStaffWorker(_costType))
            {
                var workerState = WorkerManager.Instance.FindStaff(_costType);
                if ((workerState?.CurAP ?? -1) <= 0)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Free mode never runs tutorials; otherwise the stage manager's flag decides.
    /// </summary>
    bool NeedsTutorial
    {
        get
        {
            if (StageView.Instance.IsFreeMode)
                return false;

            return StageManager.Instance.NeedsTutorial;
        }
    }
}
