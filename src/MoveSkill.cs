/*
 * Runs one move skill card through a stage, from its setup out of static table data to selection,
 * reservation on a skill tile, use, area expiry, cooldown and exhaustion. Init copies the data,
 * builds the effect objects and chooses a starting state. After that, every public action writes a
 * new SkillState through ChangeSkillState and tells WorkerManager, the timeline table and the tile
 * map, in a matching order when it is undone. WrapUpData is the per-turn step: an in-use skill
 * counts its area turns down to RESULT, and a cooling skill counts back to NORMAL. Whether the
 * code is in free mode, read from StageView.Instance.IsFreeMode, decides which stage manager
 * supplies the tile map, the turn counts and the theme info. It also decides whether use limits
 * and tutorial gates apply.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// fmSkillTileMap을 _refSkillTileMap으로 해보려 했지만.
/// StageManager.fmSkillTileMap는 보통 StaticData에 지정되지만
/// FM_StageManager.fmSkillTileMap는 Scene에 배치되어서 컴포넌트로 작성되는 그 차이 떄문에 아주 곤란해진다..
/// </summary>

public class MoveSkill
{
    /// <summary>
    /// Compared against SkillUID values in the tutorial gate of IsSelectable.
    /// </summary>
    private int         _uid;
    /// <summary>
    /// Key for lookups by name: the locked-skill list in Init, the substring count in MakeUTag,
    /// tutorial checks and the quest check on firm-up.
    /// </summary>
    private string      _uName;     // but use as Code Name

    /// <summary>
    /// Raw localization keys; L10N_Name and L10N_Desc pass them to Localization.Get on every read.
    /// </summary>
    private string      _strName;    // Need Localization
    private string      _strDesc;    // Need Localization

    /// <summary>
    /// Stored and exposed through Level; nothing in this class branches on it.
    /// </summary>
    private int         _level;         // 2022-09-05 추가 - 하위 스킬 교체에 사용
    /// <summary>
    /// Cast to SkillGroup in FirmUpUsing to pick group-specific follow-ups; a value of zero skips
    /// the timeline firm-up call there.
    /// </summary>
    private int         _groupID;       // 2022-09-05 추가 - 하위 스킬 교체에 사용

    /// <summary>
    /// Inn and Leader count as player skills (IsPlayerSkill, MakeUTag, BeToNotUse,
    /// BeLockedInforced); Weather is the only type the weather-only methods act on.
    /// </summary>
    private SkillGeneratorType  _generatorType;

    private MSkillTargetType    _targetType;
    /// <summary>
    /// Decides whether a tile that already holds a skill accepts this one; see CheckInstallType and
    /// ReserveAndFirmUpUsing.
    /// </summary>
    private MSkillInstallType   _installType;

    private CostType        _costType;
    /// <summary>
    /// Amount passed to WorkerManager.SelectWorker and checked by CommonMethods.HasEnoughCost, in
    /// units of _costType.
    /// </summary>
    private int             _costValue;

    /// <summary>
    /// Starting value for _remainedTurnForCooldown, copied again by every refresh, lock or unlock.
    /// </summary>
    private int             _cooldown;      // turn for cooldown
    /// <summary>
    /// Zero means unlimited: every use-count check first tests that this is non-zero. Free mode
    /// forces it to zero in Init.
    /// </summary>
    private int             _numOfUse;      // how many time u could use it once
    private int             _rowSize;       // total area would be "rowSize * rowSize"
    /// <summary>
    /// Starting value for _remainedTurnForArea and also for _remainedTurnToTerminate in
    /// FirmUpUsingForHpn.
    /// </summary>
    private int             _areaDuration;  // turn for ending effect
    private int             _delayTurn;
    /// <summary>
    /// Null when the data has no effect codes, and single entries may be null, so every loop over
    /// it checks both.
    /// </summary>
    private MoveSkillEffect[]   _mSkillEffects;

    private string              _areaFX;
    private string              _cardImgIcon;

    private string  _objAnimation;

    /// <summary>
    /// Written only through ChangeSkillState, which sets nothing else.
    /// </summary>
    private SkillState          _state;

    // reference pointers
    private UIMoveSkillCard     _skillCard;

    // local variables
    private int     _remainedTurnForCooldown;
    /// <summary>
    /// Counted down once per wrap-up while ON_USING; reaching zero moves the skill to RESULT.
    /// </summary>
    private int     _remainedTurnForArea;
    /// <summary>
    /// Decremented on each firm-up only while _numOfUse is non-zero, and never below zero.
    /// </summary>
    private int     _remainedNumOfUse;
    private int     _remainedTurnToTerminate;       // Hpn 전용(애니메이션이 있어서 바로바로 없애면 곤란하다)

    /// <summary>
    /// Built once in Init by MakeUTag or replaced later by MakeUTagForce; Inn and Leader skills get
    /// a count-and-turn tag, others an empty string.
    /// </summary>
    private string  _uTag;          // 2023-06-13 추가

    #region Properties
    public string UName
    {
        get { return _uName; }
    }

    public int UID
    {
        get { return _uid; }
    }

    /// <summary>
    /// Looked up on every read, with no cached result.
    /// </summary>
    public string L10N_Name
    {
        get { return Localization.Get(_strName); }
    }

    public string L10N_Desc
    {
        get { return Localization.Get(_strDesc); }
    }

    public int GroupID
    {
        get { return _groupID; }
    }

    public int Level
    {
        get { return _level; }
    }

    public SkillGeneratorType GeneratorType
    {
        get { return _generatorType; }
    }

    public MSkillTargetType TargetType
    {
        get { return _targetType; }
    }

    public MSkillInstallType InstallType
    {
        get { return _installType; }
    }

    public CostType CostType
    {
        get { return _costType; }
    }

    public int CostValue
    {
        get { return _costValue; }
    }

    public int Cooldown
    {
        get { return _cooldown; }
    }

    public int AreaDuration
    {
        get { return _areaDuration; }
    }

    public string CardImgIcon
    {
        get { return _cardImgIcon; }
    }

    public UIMoveSkillCard SkillCard
    {
        get { return _skillCard; }
    }

    public SkillState State
    {
        get { return _state; }
    }

    public int RemainedTurnForCooldown
    {
        get { return _remainedTurnForCooldown; }
    }

    public int RemainedTurnForArea
    {
        get { return _remainedTurnForArea; }
    }

    public int RemainedNumOfUse
    {
        get { return _remainedNumOfUse; }
    }

    public int RemainedTurnToTerminate
    {
        get { return _remainedTurnToTerminate; }
    }

    public string UTag
    {
        get { return _uTag; }
    }

    /// <summary>
    /// Returns the field's own array, so a caller's change to an element changes this skill's
    /// effects.
    /// </summary>
    public MoveSkillEffect[] MoveSkillEffects
    {
        get { return _mSkillEffects; }
    }
    #endregion

    /// <summary>
    /// Must run before any other method, because every later step reads these copied values, the
    /// effect array and the card reference. It reads StageView and StageManager singletons, so
    /// those must already exist.
    /// </summary>
    public void Init(MoveSkillData baseData, UIMoveSkillCard skillCard)
    {
        _uid            = baseData.uid;
        _uName          = baseData.uName;
        
        _strName        = baseData.strName;
        _strDesc        = baseData.strDesc;

        _groupID        = baseData.groupID;
        _level          = baseData.level;

        _generatorType  = baseData.generatorType;

        _targetType     = baseData.targetType;
        _installType    = baseData.installType;

        _costType       = baseData.costType;
        _costValue      = baseData.costValue;

        _cooldown       = baseData.cooldown;
        _numOfUse       = baseData.numOfUse;
        _rowSize        = baseData.rowSize;
        _areaDuration   = baseData.areaDuration;
        _delayTurn      = baseData.delayTurn;

        // Each effect is created with this skill as its owner, before the card reference and the
        // counters are set.
        _mSkillEffects  = FindMoveSkillEffectFromString(baseData.effects);

        _areaFX         = baseData.areaFX;
        _cardImgIcon    = baseData.cardImgIcon;

        _objAnimation   = baseData.objAnimation;
        
        _skillCard      = skillCard;

        // All three counters start full, so a new skill can be used _numOfUse times and its first
        // area or cooldown spans the full length.
        _remainedNumOfUse           = _numOfUse;
        _remainedTurnForCooldown    = _cooldown;
        _remainedTurnForArea        = _areaDuration;

        // In free mode only Leader skills start locked. Other skills start NORMAL whatever the
        // stage's locked list says.
        if (StageView.Instance.IsFreeMode)
        {
            if (_generatorType == SkillGeneratorType.Leader)
            {
                ChangeSkillState(SkillState.LOCKED);
            }
            else
            {
                ChangeSkillState(SkillState.NORMAL);
            }

            // Runs after _remainedNumOfUse was copied, so the remaining count keeps its table
            // value. Every use-limit check requires _numOfUse to be non-zero, so none of them
            // limits a free-mode skill.
            _numOfUse = 0;
        }
        else
        {
            // In story mode a skill is locked when the stage lists its _uName among the locked
            // names. Other skills start NORMAL.
            if (StageManager.Instance.LockedMoveSkillUNames.Contains(_uName))
            {
                ChangeSkillState(SkillState.LOCKED);
            }
            else
            {
                ChangeSkillState(SkillState.NORMAL);
            }
        }

        // 2023-06-13 추가 - 이 아이템은 공유가 되면 안 되므로 따로 처리한다 -> [mon]Inn 8개를 연달아 설정할 경우 발생할 수 있는 문제
        _uTag = MakeUTag(_generatorType);
    }

    /// <summary>
    /// Turns a separator-joined list of effect codes into effect objects in the same order. For
    /// example, two codes joined by DIConstants.SeparatorChar give a two-element array. A null or
    /// empty string gives null, not an empty array.
    /// </summary>
    private MoveSkillEffect[] FindMoveSkillEffectFromString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        string[] nameList = value.Split(DIConstants.SeparatorChar);

        int nameCount = nameList.Length;
        MoveSkillEffect[] resultMSEs = new MoveSkillEffect[nameCount];

        string curCode;
        MoveSkillEffectData refMSEData;

        for (int i = 0; i < nameCount; i++)
        {
            curCode = nameList[i];
            // Each code is looked up in the effect table and passed straight to SkillCreator with
            // this skill as the owner.
            refMSEData = TableDataManager.Instance.FindMoveSkillEffectData(curCode);
            resultMSEs[i] = SkillCreator.CreateMSEffect<MoveSkillEffect>(refMSEData, this);
        }

        return resultMSEs;
    }

    // 2023-06-13 추가
    private string MakeUTag(SkillGeneratorType generatorType)
    {
        // Only Inn and Leader skills get a tag. For them, the tag is the number of registered
        // skills whose UName contains this _uName, an underscore, T and the turn from TurnForGenID
        // with at least two digits. For example, a count of 2 on turn 7 gives "2_T07".
        switch (generatorType)
        {
            case SkillGeneratorType.Inn:
            case SkillGeneratorType.Leader:
                // A null skill list counts as 0. Contains matches substrings, so longer names that
                // include this one also add to the count.
                int cnt = SkillManager.Instance.MoveSkills?.Count(x => x.UName.Contains(_uName)) ?? 0;
                return string.Format("{0}_T{1:D2}", cnt, TurnForGenID);
        }

        // Every other generator type gets an empty tag.
        return "";
    }

    #region Interactions
    /// <summary>
    /// Runs any tutorial camera step first, then marks the skill SELECTED and claims a worker by
    /// cost type and amount. It ends by highlighting the skill's timeline events. CancelSelected
    /// undoes the last three steps.
    /// </summary>
    public void Select()
    {
        // When it needs Tutorial, if it is not Selectable, Turn On the Proper EventText
        if(NeedsTutorial)
        {
            SelectTutorialEvent();
        }

        ChangeSkillState(SkillState.SELECTED);
        WorkerManager.Instance.SelectWorker(this, CommonMethods.ConvertCostTypeToWorkerType(_costType), _costValue);

        StageView.Instance.uiTimelineTable.SelectEvents(this);
    }

    /// <summary>
    /// Acts only on one week code. The stage turn count picks which skill, when selected, tilts the
    /// camera to a fixed row; every other case does nothing.
    /// </summary>
    private void SelectTutorialEvent()
    {
        string curWeekCode = RecordDataManager.Instance.CurWeekCode;
        switch(curWeekCode)
        {
            case "theme01_stage01":
                switch (StageManager.Instance.TurnCount)
                {
                    case 1: // 2 Day
                        if(_uName == "mSkill_Inn_Handout") { CommonMethods.TiltCameraToRow(11); }
                        break;
                    case 3: // 4 Day
                        if(_uName == "mSkill_Inn_FoodStall") { CommonMethods.TiltCameraToRow(7); }
                        break;
                    case 4: // 5 Day
                        if(_uName == "mSkill_Inn_Handout") { CommonMethods.TiltCameraToRow(11); }
                        break;
                    case 5: // 6 Day
                        if(_uName == "mSkill_Inn_Caffeine") { CommonMethods.TiltCameraToRow(9); }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Mirror of Select: state back to NORMAL, then the selected worker and the timeline highlight
    /// are released.
    /// </summary>
    public void CancelSelected()
    {
        ChangeSkillState(SkillState.NORMAL);
        WorkerManager.Instance.CancelSelectedWorker(this);

        StageView.Instance.uiTimelineTable.CancelSelectedEvents(this);
    }

    /// <summary>
    /// Returns false with no state change when the tile rejects the install type, or when a
    /// story-mode rule for one skill group shows an inn event instead. On success it attaches
    /// reservation effects, marks RESERVED, reserves the worker and timeline events, and records
    /// itself on the tile, in that order.
    /// </summary>
    public bool TryToReserveMoveSkill(SkillTile targetRow)
    {
        if(!CheckInstallType(targetRow))
        {
            return false;
        }

        // 불온한 만남(치험)
        if(!StageView.Instance.IsFreeMode)
        {
            string curWeekCode = RecordDataManager.Instance.CurWeekCode;
            // The rules below apply only to the group cast from M_L_MONSTER_REPELLENT, and only on
            // the listed week codes.
            if(_groupID == (int)SkillGroup.M_L_MONSTER_REPELLENT)
            {
                switch(curWeekCode)
                {
                    // 소책자 or 호객꾼[2명] or 퍼레이드
                    case "theme05_stage04":
                        // Units are taken from the target tile's camp and its CloseTileRow. A null
                        // or empty result lets the reservation go on.
                        List<CharacterInStage> units = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
                        if(units != null && units.Count > 0)
                        {
                            // 조사 보너스_기본
                            if(units.Exists(x => x.ActionController.SupFXsOnUnit.Exists(y => y.UName == "sup_InvestigateAttrUp")))
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_c05a");    // 도구의 능력을 충분히 발휘할 수 없다
                                return false;
                            }
                            else if (units.Exists(x => x.ActionController.SupFXsOnUnit.Exists(y => y.UName == "sup_FanAttrUp")))
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_c05b");    // 도구의 능력을 충분히 발휘할 수 없다
                                return false;
                            }
                        }
                        break;

                    // 짚신장수
                    case "theme08_stage03":
                    case "theme08_stage04":
                    case "theme09_stage03":
                    case "theme09_stage04":
                        // The units variable declared in the earlier case section is scoped to the
                        // whole switch block, so it is reassigned here rather than declared again.
                        units = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
                        if (units != null && units.Count > 0)
                        {
                            bool isOk = false;
                            // The reservation is refused when any unit in the row carries a
                            // U_IMMUNE support effect, or when one specific unit name is present.
                            if (units.Exists(x => x.ActionController.SupFXsOnUnit.Exists(y => y.SupType == SupportType.U_IMMUNE)))
                            {
                                isOk = true;
                            }
                            else if (units.Exists(x => x.UName == "humanThiefN03_PostMan"))
                            {
                                isOk = true;
                            }

                            if(isOk)
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("cmn_stage_noAmbush01");    // 짚신 장수가 없다..
                                return false;
                            }
                        }
                        break;

                    // 치험의 느낌표를 알아채는 루루
                    case "theme11_stage02":
                        units = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
                        if (units != null && units.Count > 0)
                        {
                            // One named unit in the row is enough to show the event and refuse the
                            // reservation.
                            if (units.Exists(x => x.UName == "chestnutU01_Chap"))
                            {
                                InnEventManager.Instance.ApplyInnEventsOnStage("w42_stage_02A1");       // 치험 존재여부
                                return false;
                            }
                        }
                        break;
                }
            }
        }

        // Effects attach before the state change and before the tile records the skill.
        // CancelReservedMoveSkill detaches them before it clears the tile.
        AttachSEsWhenSetSkill(targetRow);
        ChangeSkillState(SkillState.RESERVED);
        WorkerManager.Instance.ReserveWorker(this);
        StageView.Instance.uiTimelineTable.ReserveEvents(this);
        targetRow.RecordReservingSkill(this);

        return true;
    }

    /// <summary>
    /// TargetTile이 Null인 상황은 상정하지 않는다. => FieldTileButton을 비활성화 하므로 FieldTile이 선택되어 넘어올 일이 없다
    /// </summary>
    /// <param name="targetRow"></param>
    private bool CheckInstallType(SkillTile targetRow)
    {
        // Empty and Overlap both refuse any tile that already holds a skill. Absolute refuses only
        // a tile whose current skill is also Absolute; for example, Absolute placed over an
        // Overlap skill is accepted. Any other install type is always accepted.
        switch (_installType)
        {
            case MSkillInstallType.Empty:
                if (targetRow.RefSkillOnTile != null)
                {
                    return false;
                }
                break;
            case MSkillInstallType.Overlap:
                if (targetRow.RefSkillOnTile != null)
                {
                    return false;
                }
                break;
            case MSkillInstallType.Absolute:
                if (targetRow.RefSkillOnTile != null 
                    && targetRow.RefSkillOnTile.InstallType == MSkillInstallType.Absolute)
                {
                    return false;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Reverses a reservation: state back to NORMAL, then the reservation effects and path effects
    /// for all units are detached. The worker and timeline reservations are cancelled next, and the
    /// tile's reference is cleared last.
    /// </summary>
    public void CancelReservedMoveSkill(SkillTile targetSkillTile)
    {
        ChangeSkillState(SkillState.NORMAL);

        DetachSEsWhenCancelSkill(targetSkillTile);
        DetachSEsWhileFindPathAboutAllUnit(targetSkillTile);

        WorkerManager.Instance.CancelReservedWorker(this);
        StageView.Instance.uiTimelineTable.CancelReservedEvents(this);

        targetSkillTile.ResetRefSkill();
    }
    #endregion

    #region Interactions - Firm
    /// <summary>
    /// Commits the skill: it moves to ON_USING and uses up one limited use. Then the tile it sits
    /// on and the start-type effects run, followed by the timeline, group follow-ups, quest and
    /// theme goal checks.
    /// </summary>
    public void FirmUpUsing()
    {
        // When it needs Tutorial, if it is not Selectable, Turn On the Proper EventText
        if (NeedsTutorial)
        {
            FirmUpUsingTutorialEvent();
        }

        // 스킬 카드 처리
        ChangeSkillState(SkillState.ON_USING);
        // For example, with _numOfUse 3 and 1 remaining the count becomes 0. With _numOfUse 0 it
        // is never touched.
        if (_numOfUse != 0 && _remainedNumOfUse > 0)
        {
            _remainedNumOfUse--;
        }

        // 2023-03-07 추가
        SkillTile skillTile = RefSkillTileMap.FindSkillTile(this);

        // The tile is looked up by this skill in the tile map for the current mode. With no tile
        // found, the tile and effect steps are skipped and the rest still runs.
        if(skillTile != null)
        {
            skillTile.FirmUpUsing(this);
            ExecuteSkillEffectsWhenFirmUp(skillTile);
        }

        // A zero group ID skips the timeline firm-up call, while the quest and theme checks below
        // still run.
        if (_groupID != 0)
        {
            StageView.Instance.uiTimelineTable.FirmUpEvents(this);
        }

        // The copycat group also commits another skill, and the three listed groups add a UI-only
        // inn effect.
        switch ((SkillGroup)_groupID)
        {
            // 2023-07-27 수정 - 버그패치 - 카페인만 가능
            case SkillGroup.M_L_COPYCAT_LOW:
                AddFirmUp_SaraS2();
                break;

            // 서커스단 시달공
            case SkillGroup.M_L_PROMOTE:
            case SkillGroup.M_L_BUSKER:
            case SkillGroup.M_I_LEAFLET_CHAP:
                AddMseInnForJustUI();
                break;
        }

        // 1일 사용 할 경우 Quest Check
        QuestManager.Instance.Check_ByFirmUpSkill(this, _uName);
        // Theme Clear Check
        var curThemeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        curThemeInfo.CheckGoal_FirmUpSkill(this);
    }

    /// <summary>
    /// Commits the first skill whose group is S_LEADER_Caffeine, but only when that skill is a
    /// Leader skill. Calling its FirmUpUsing runs the whole commit path for it too, including its
    /// own use count, quest and goal checks.
    /// </summary>
    private void AddFirmUp_SaraS2()
    {
        MoveSkill refMoveSkill = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.S_LEADER_Caffeine);
        if(refMoveSkill == null) return;


        if(refMoveSkill.GeneratorType != SkillGeneratorType.Leader) return;
        if(refMoveSkill.GroupID == 0) return;

        refMoveSkill.FirmUpUsing();
    }

    private void FirmUpUsingTutorialEvent()
    {
        string curWeekCode = RecordDataManager.Instance.CurWeekCode;
        switch (curWeekCode)
        {
            case "theme01_stage01":
                // 튜토리얼 뜨는 시점을 앞당겨서 Turn 증가를 통해 위치를 찾는 현재 프로세싱으로는 문제가 생겨서 수정됨
                break;
        }
    }

    /// <summary>
    /// Sets the termination countdown to the area length and moves straight to ON_COOLDOWN, so this
    /// path never passes through ON_USING or touches the use count.
    /// </summary>
    public void FirmUpUsingForHpn(bool refreshUI)
    {
        _remainedTurnToTerminate = _areaDuration;
        ChangeSkillState(SkillState.ON_COOLDOWN);
    }

    /// <summary>
    /// 예약과 동시에 곧바로 사용하는 스킬(날씨)
    /// </summary>
    public void ReserveAndFirmUpUsing(SkillTile targetRow)
    {
        // A null tile is logged and ignored, with no state change.
        if(targetRow == null)
        {
            Debug.Log("Error - Target Row is null");
            return;
        }

        bool isNotValidTile = false;

        // Stricter than CheckInstallType. Empty still refuses an occupied tile and Absolute still
        // refuses an Absolute occupant, but every other install type, Overlap included, is
        // refused.
        switch (_installType)
        {
            case MSkillInstallType.Empty:
                if (targetRow.RefSkillOnTile != null)
                {
                    isNotValidTile = true;
                }
                break;
            case MSkillInstallType.Absolute:
                if (targetRow.RefSkillOnTile != null && targetRow.RefSkillOnTile.InstallType == MSkillInstallType.Absolute)
                {
                    isNotValidTile = true;
                }
                break;
            default:
                isNotValidTile = true;
                break;
        }

        if(isNotValidTile)
        {
            Debug.Log("Error - Not Valid SkillTile"); 
            return;
        }

        // Unlike the reserve-then-commit path, there is no worker, timeline or quest call here.
        // The effects attach and the skill goes straight to ON_USING.
        AttachSEsWhenSetSkill(targetRow);

        // 스킬 카드 처리
        ChangeSkillState(SkillState.ON_USING);
        if (_numOfUse != 0 && _remainedNumOfUse > 0)
        {
            _remainedNumOfUse--;
        }

        // The tile stores the skill as its weather skill, not through RecordReservingSkill.
        targetRow.RecordWeatherSkill(this);
    }
    #endregion

    /// <summary>
    /// Returns false unless the tile is given, the skill is ON_USING, it has effects and one
    /// effect's SupFxName equals the support effect's UName. The first such effect handles the move
    /// phase and its result is returned.
    /// </summary>
    public bool ExecuteSkillEffectsAtMovePhase(SkillTile targetRow, SupportEffect refSupFX)
    {
        if(targetRow == null)
        {
            return false;
        }

        if(State != SkillState.ON_USING)
        {
            return false;
        }

        if(_mSkillEffects == null)
        {
            return false;
        }

        MoveSkillEffect refMoveSkillEffect = System.Array.Find(_mSkillEffects, x => x.SupFxName == refSupFX.UName);
        if(refMoveSkillEffect == null)
        {
            return false;
        }

        return refMoveSkillEffect.ExecuteAtMovePhase(targetRow, refSupFX);
    }

    #region Events for WrapUp, End, (Refresh)
    /// <summary>
    /// Per-turn step. ON_USING counts down the area, and ON_COOLDOWN and CANT_USE_NOW count down
    /// the cooldown; all other states are left as they are.
    /// </summary>
    public void WrapUpData()
    {
        switch (_state)
        {
            case SkillState.ON_USING:
                WrapUpForSkillTile();
                break;

            case SkillState.ON_COOLDOWN:
            case SkillState.CANT_USE_NOW:
                WrapUpForCooldown();
                break;

            default:
                // Not Used, Locked, Reserved, Selected, Exhausted, Result - do not thing
                break;
        }
    }

    private void WrapUpForSkillTile()
    {
        // For example, an area duration of 2 gives 1 after the first wrap-up and 0 with RESULT
        // after the second. A duration of 0 skips the decrement and gives RESULT at once.
        if (_remainedTurnForArea > 0)
        {
            _remainedTurnForArea--;
        }

        if (_remainedTurnForArea == 0)
        {
            ChangeSkillState(SkillState.RESULT);
        }
    }

    /// <summary>
    /// Clears area tiles for the listed target types, then ends in EXHAUSTED or ON_COOLDOWN. The
    /// cooldown counter is not reset here, so it keeps the value set by the last Init, refresh or
    /// lock.
    /// </summary>
    public void ClearAreaAndStartCooldown()
    {
        switch (_targetType)
        {
            // The enum's zero value is its own case. C# forbids duplicate case labels, so it
            // differs from Area and Circle.
            case default(MSkillTargetType):
            case MSkillTargetType.Area:
            case MSkillTargetType.Circle:
                List<SkillTile> targetSkillTiles = RefSkillTileMap.FindAllSkillTiles(this);
                // With no tiles found the loop is skipped, but the state change below still runs.
                if(targetSkillTiles == null || targetSkillTiles.Count == 0)
                {
                    break;
                }
                for(int i = 0; i < targetSkillTiles.Count; i++)
                {
                    targetSkillTiles[i].ResetForExpiration();
                }
                break;
        }

        // IsBeExhausted is always false in free mode, so there the skill always enters
        // ON_COOLDOWN.
        if (this.IsBeExhausted)
        {
            ChangeSkillState(SkillState.EXHAUSTED);
        }
        else
        {
            ChangeSkillState(SkillState.ON_COOLDOWN);
        }
    }

    /// <summary>
    /// 현재 코드 56번 -> 얘쪽에서 처리하기보단 다른 곳에서 처리하는 것이 정상(중복 루틴)
    /// </summary>
    public void ClearForcedWeatherSkill()
    {
        // Does nothing unless this is a Weather skill.
        if (_generatorType != SkillGeneratorType.Weather)
        {
            return;
        }

        switch (_targetType)
        {
            case default(MSkillTargetType):
            case MSkillTargetType.Area:
            case MSkillTargetType.Circle:
                List<SkillTile> targetSkillTiles = RefSkillTileMap.FindAllSkillTiles(this);
                // A null tile list gives a count of 0, so the loop is skipped.
                for (int i = 0; i < (targetSkillTiles?.Count ?? 0); i++)
                {
                    targetSkillTiles[i].RemoveEnforcedWeaterSkillEffect();
                }
                break;
        }

        // 이 경우, Exhausted와 IsBeEnded가 조금 다르다
        ChangeSkillState(SkillState.EXHAUSTED);
    }


    /// <summary>
    /// 기본 스킬 데이터로 되돌리는 함수
    /// </summary>
    public void RefreshDataForNormal()
    {
        // Restores the area and cooldown counters but not the remaining use count. An exhausted
        // skill keeps its EXHAUSTED state.
        _remainedTurnForCooldown    = _cooldown;
        _remainedTurnForArea        = _areaDuration;

        if(State != SkillState.EXHAUSTED)
        {
            ChangeSkillState(SkillState.NORMAL);
        }
    }

    private void WrapUpForCooldown()
    {
        // For example, a cooldown of 3 gives 2, 1, then 0 with a refresh on the third wrap-up. A
        // cooldown of 0 or less refreshes on the first.
        _remainedTurnForCooldown--;
        if (_remainedTurnForCooldown < 1)
        {
            RefreshDataForNormal();
        }
    }

    public void BeToNotUseWeather()
    {
        // Only Weather skills can be set to NOT_USE; any other type returns unchanged.
        if (_generatorType != SkillGeneratorType.Weather)
        {
            return;
        }

        ChangeSkillState(SkillState.NOT_USE);
    }

    /// <summary>
    /// 2023-01-09 추가
    /// </summary>
    public void BeToNotUse(int duration)
    {
        // Only Inn and Leader skills react. The duration is stored in the cooldown counter, so
        // WrapUpForCooldown brings the skill back to NORMAL after that many wrap-ups; a duration
        // of 2 gives NORMAL on the second.
        switch(_generatorType)
        {
            case SkillGeneratorType.Inn:
            case SkillGeneratorType.Leader:
                _remainedTurnForCooldown    = duration;
                // With the area counter at zero, an area wrap-up on this skill would give RESULT
                // at once.
                _remainedTurnForArea        = 0;
                ChangeSkillState(SkillState.CANT_USE_NOW);

                _skillCard.UpdateCardUI();

                break;
        }
    }

    /// <summary>
    /// An already locked skill returns early with no counter reset and no card refresh.
    /// </summary>
    public void BeLockedInforced()
    {
        if(_state == SkillState.LOCKED)
        {
            return;
        }

        switch (_generatorType)
        {
            case SkillGeneratorType.Inn:
            case SkillGeneratorType.Leader:
                // Only Inn and Leader skills are locked this way; they go back to full counters so
                // an unlock starts fresh.
                _remainedTurnForArea        = _areaDuration;
                _remainedTurnForCooldown    = _cooldown;
                ChangeSkillState(SkillState.LOCKED);

                _skillCard.UpdateCardUI();

                break;
        }
    }
    #endregion

    /// <summary>
    /// Only write point for _state. It refreshes no UI, so callers that need the card redrawn call
    /// UpdateCardUI themselves.
    /// </summary>
    private void ChangeSkillState(SkillState targetState)
    {
        _state = targetState;
    }

    /// <summary>
    /// 2021-09-30 - 기존 방식 사용 중지(전체 스킬에 대하여 체크하는 방식으로 인해 자꾸 느려진다)
    /// </summary>
    /// <param name="character"></param>
    public void ApplyGlobalSkillToCharacter(CharacterInStage character)
    {
    }

    #region Skill Effects
    /// <summary>
    /// Runs when the skill is placed on a tile, both for reservations and for weather skills that
    /// are reserved and used in one step.
    /// </summary>
    private void AttachSEsWhenSetSkill(SkillTile skillTile)
    {
        if(_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].AttachWhenReserved(skillTile);
        }
    }

    /// <summary>
    /// Counterpart of AttachSEsWhenSetSkill, called only when a reservation is cancelled.
    /// </summary>
    private void DetachSEsWhenCancelSkill(SkillTile skillTile)
    {
        if (_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].DetachWhenCanceledReserving(skillTile);
        }
    }

    /// <summary>
    /// Called per unit while a path is worked out through the skill's tile;
    /// DetachSEsWhenRevertPathAtUnit undoes it for that unit.
    /// </summary>
    public void AttachSEsWhileFindPath(SkillTile skillTile, CharacterInStage targetUnit)
    {
        if (_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].AttachWhileFindPathAtUnit(skillTile, targetUnit);
        }
    }

    public void DetachSEsWhenRevertPathAtUnit(SkillTile skillTile, CharacterInStage targetUnit)
    {
        if (_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].DetachWhileRevertPathAtUnit(skillTile, targetUnit);
        }
    }

    /// <summary>
    /// Detaches path-time effects for every unit at once; the cancel path runs it right after the
    /// reservation effects.
    /// </summary>
    public void DetachSEsWhileFindPathAboutAllUnit(SkillTile skillTile)
    {
        if (_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].DetachWhenCalculatePathAboutAllUnit(skillTile);
        }
    }

    /// <summary>
    /// Passes each non-null effect the tile a unit has entered and that unit.
    /// </summary>
    public void ExecuteSkillEffectsWhenEnterTile(Tile curTile, CharacterInStage targetUnit)
    {
        if (_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].OccurWhenEnterTile(curTile, targetUnit);
        }
    }

    /// <summary>
    /// 2023-02-02 추가
    /// </summary>
    private void ExecuteSkillEffectsWhenFirmUp(SkillTile targetRow)
    {
        // Runs from FirmUpUsing only when a tile was found for the skill, right after that tile's
        // own firm-up.
        if(_mSkillEffects == null) { return; }

        for (int i = 0; i < _mSkillEffects.Length; i++)
        {
            if (_mSkillEffects[i] == null) { continue; }

            _mSkillEffects[i].OccurOnStartTileForOnlyStartType(targetRow);
        }
    }
    #endregion

    public void SetUnlockedAndReady()
    {
        // Resets both counters to full, sets NORMAL from any state, EXHAUSTED included, and
        // redraws the card.
        _remainedTurnForArea        = _areaDuration;
        _remainedTurnForCooldown    = _cooldown;

        ChangeSkillState(SkillState.NORMAL);

        _skillCard.UpdateCardUI();
    }

    /// <summary>
    /// 2024-03-11 수정 - save data가 아닌 save info 타입으로 변경 - 아웃게임 스킬 ener 교체에 대응
    /// </summary>
    public void InitWhenQuickLoad(SaveInfo_mSkill refSaveInfo)
    {
        // Restores the saved counters and state as they are, with no check against the table data.
        // The int state is cast straight to SkillState.
        _remainedTurnForCooldown    = refSaveInfo.curRemainedTurnForCooldown;
        _remainedTurnForArea        = refSaveInfo.curRemainedTurnForArea;
        _remainedNumOfUse           = refSaveInfo.curRemainedNumOfUse;

        ChangeSkillState((SkillState)refSaveInfo.skillState);

        // 2023-09-05 추가
        if (_state == SkillState.ON_USING)
        {
            // An in-use skill re-selects and commits its timeline events in the same order that
            // Select and FirmUpUsing would, so the timeline matches the restored state.
            StageView.Instance.uiTimelineTable.SelectEvents(this);
            StageView.Instance.uiTimelineTable.FirmUpEvents(this);
        }
    }


    // 2023-06-13 추가
    public void MakeUTagForce(string target)
    {
        // Replaces the tag from MakeUTag with any given value; the other fields are left as they
        // are.
        _uTag = target;
    }

    /// <summary>
    /// true - 튜토리얼이 아닌 상황에서는 null
    /// false - 튜토리얼에서 내가 사용할 수 없는 스킬인 경우,
    /// </summary>
    public bool IsSelectable(bool isJustCheck = false)
    {
        // Checks story tutorial gates first, then state, use limit and cost. Most gates show an
        // inn event only when isJustCheck is false. For example, the character-token check and the
        // later group gates are skipped entirely during a pure check.
        if(NeedsTutorial)
        {
            // The theme 12 gate shows its event whatever isJustCheck is.
            if(RecordDataManager.Instance.CurThemeNum == 12)
            {
                // 퀘스트 퍼레이드
                if (_uid == (int)SkillUID.mMon_Focused_InvestigateAttrUp || _uid == (int)SkillUID.mMon_Rally_FanAttrUp)
                {
                    InnEventManager.Instance.ApplyInnEventsOnStage("cmn_stage_noSign");
                    return false;
                }
            }

            string curWeekCode  = RecordDataManager.Instance.CurWeekCode;
            // The turn here comes from CommonMethods.CurTurnCount, not from this class's private
            // CurTurnCount.
            int curTurnCount    = CommonMethods.CurTurnCount;
            switch (curWeekCode)
            {
                case "theme01_stage02":
                    if(!(StageManager.Instance.IsOccuredEvent("w02_stage_t1g"))) // && StageManager.Instance.IsOccuredEvent("w02_stage_t1c") 을 붙이면 동작시점이 상당히 문제가 될 듯한데...
                    {
                        if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1b");
                        return false;
                    }
                    break;

                case "theme02_stage04": // 배미 푸드트럭 추가에 의해
                    if (curTurnCount == 1 && _uName.Contains(nameof(SkillUID.mSkill_Sara_Promote)))
                    {
                        if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w08_stage_01A");
                        return false;
                    }
                    break;

                case "theme04_stage03":
                    if(curTurnCount == 1)
                    {
                        if(_costType == CostType.SARA || _costType == CostType.BUTTER)
                        {
                            if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w15_stage_01a");
                            return false;
                        }
                        else
                        {
                            if (!(_uName.Contains(nameof(SkillUID.mSkill_Inn_Handout))))
                            {
                                if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w15_stage_01b");
                                return false;
                            }
                        }
                    }
                    else if (curTurnCount == 2)
                    {
                        if (!(_uName.Contains(nameof(SkillUID.mSkill_May_SimplePortal))))
                        {
                            if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w15_stage_02a");
                            return false;
                        }
                    }
                    break;

                case "theme05_stage03":
                    if (curTurnCount < (int)DITurnCount.TURN_13_MISS_PROMOTE)
                    {
                        if (_costType == CostType.SARA)
                        {
                            if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_01A");
                            return false;
                        }
                    }
                    break;

                case "theme05_stage04": // 몬 때 루루 및 조사 설명 용도
                    if (curTurnCount < (int)DITurnCount.TURN_9_ADOPT_RALLY)
                    {
                        if (_costType == CostType.SARA)
                        {
                            if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_01A");
                            return false;
                        }
                    }
                    break;

                case "theme07_stage04":
                    if (!isJustCheck)
                    {
                        // Refuses only when the token-use check reports that it applied.
                        if (InnEventManager.Instance.CheckEvent_UseCharacterTokenOnStory(_costType, isOnMovePhase: true, isBySkill: true))
                        {
                            return false;
                        }
                    }
                    break;

                case "theme08_stage03":
                    if (curTurnCount == (int)DITurnCount.TURN_1_DOUBLE_PACE)
                    {
                        if (_costType == CostType.SARA)
                        {
                            if (!(_groupID == (int)SkillGroup.S_DOUBLE_PACE_SULK))
                            {
                                if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w31_stage_01a");
                                return false;
                            }
                        }
                    }
                    else if (curTurnCount == 2)
                    {
                        if(_costType == CostType.BAMI)
                        {
                            if (_groupID != (int)SkillGroup.A_TURNING_POINT_CHAOS)
                            {
                                if (!isJustCheck) InnEventManager.Instance.ApplyInnEventsOnStage("w31_stage_02a");
                                return false;
                            }
                        }
                    }
                    break;

                case "theme11_stage01":
                    if(_groupID == (int)SkillGroup.M_L_INVESTIGATE)
                    {
                        if(!isJustCheck)
                        {
                            // Refuses only when applying the inn event reports success; otherwise
                            // selection goes on to the general checks.
                            if (InnEventManager.Instance.ApplyInnEventsOnStage("w41_stage_05"))
                            {
                                return false;
                            }
                        }
                    }
                    break;

                case "theme11_stage04":
                    if(curTurnCount == (int)DITurnCount.TURN_15_REQUEST)    // 조사 스킬 얻을 때
                    {
                        if(!isJustCheck)
                        {
                            if (_costType == CostType.SARA )
                            {
                                if (_groupID != (int)SkillGroup.S_DOUBLE_PACE_SULK)
                                {
                                    InnEventManager.Instance.ApplyInnEventsOnStage("w44_stage_07A");
                                    return false;
                                }
                            }
                            else if(_costType == CostType.BAMI)
                            {
                                if (_groupID != (int)SkillGroup.A_TURNING_POINT_CHAOS)
                                {
                                    InnEventManager.Instance.ApplyInnEventsOnStage("w44_stage_07B");
                                    return false;
                                }
                            }
                        }
                    }
                    break;

                case "theme12_stage01":
                    if(curTurnCount == (int)DITurnCount.TURN_1_START)       // 스킬 얻을 때
                    {
                        if (!isJustCheck)
                        {
                            if (_costType == CostType.SARA)
                            {
                                if (_groupID != (int)SkillGroup.S_DOUBLE_PACE_SULK)
                                {
                                    Debug.Log("w44_stage_07A??");
                                    InnEventManager.Instance.ApplyInnEventsOnStage("w45_stage_03A1");
                                    return false;
                                }
                            }
                            else if (_costType == CostType.BAMI)
                            {
                                if (_groupID != (int)SkillGroup.A_TURNING_POINT_CHAOS)
                                {
                                    InnEventManager.Instance.ApplyInnEventsOnStage("w45_stage_03A2");
                                    return false;
                                }
                            }
                        }
                    }
                    break;
            }
        }


        // Only NORMAL skills can be selected, so locked, reserved, in-use and cooling skills all
        // fail here.
        if (_state != SkillState.NORMAL) 
        {
            return false;
        }

        // Refuses a limited skill with no uses left; free mode never reaches this with a non-zero
        // _numOfUse.
        if (_numOfUse > 0 && _remainedNumOfUse == 0)
        {
            return false;
        }

        // Swapping from one selected card to another of the same cost type refunds the first card's cost, so the cost
        // check only needs the difference. For example, with 3 held, a 2-cost card and a 4-cost
        // target, 4-2=2 is checked.
        int prevSkillCost   = (SkillManager.Instance.CurSelectedPlayerMoveSkill?._costType == _costType) ? SkillManager.Instance.CurSelectedPlayerMoveSkill._costValue : 0;

        // it does not consider Worker AP
        bool hasEnoughCost = CommonMethods.HasEnoughCost(_costType, (_costValue - prevSkillCost));

        // A pure check skips the toast, but the same cost result is returned.
        if (!hasEnoughCost && !isJustCheck)
        {
            CommonToastMsg.Show(ToastMsgType.Default, CommonMethods.GetToastMSGForWorkerCostError(CommonMethods.ConvertCostTypeToWorkerType(_costType)));
        }

        return hasEnoughCost;
    }

    /// <summary>
    /// Inn and Leader skills are player skills; every other generator type is not.
    /// </summary>
    public bool IsPlayerSkill
    {
        get 
        {
            switch(_generatorType)
            {
                case SkillGeneratorType.Inn:
                case SkillGeneratorType.Leader:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Always false in free mode. Otherwise true when a limited skill has no uses left, or when its
    /// cost type is a staff worker with no AP left. A staff that cannot be found counts as -1 AP,
    /// which is exhausted.
    /// </summary>
    public bool IsBeExhausted
    {
        get
        {
            if (StageView.Instance.IsFreeMode) return false; // 2023-05-30 추가

            // 1. Exhaust Check
            if (_numOfUse != 0 && _remainedNumOfUse <= 0)
            {
                return true;
            }

            // 2. AP Check
            if (CommonMethods.IsStaffWorker(_costType))
            {
                if ((WorkerManager.Instance.FindStaff(_costType)?.CurAP ?? -1) <= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
    
    // 2023-05-30 수정 - 프리모드는 이전 방식처럼 사용해도 될 듯
    public bool IsBeExhaustedOnFM
    {
        // Free-mode counterpart that checks only staff AP; it is always false outside free mode.
        get
        {
            if (!StageView.Instance.IsFreeMode) return false; // 2023-05-30 추가

            // 2. AP Check
            if (CommonMethods.IsStaffWorker(_costType))
            {
                if ((WorkerManager.Instance.FindStaff(_costType)?.CurAP ?? -1) <= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// 2023-09-25 추가 - AP 감소 스킬 Fm 버전에서 Inn 설치 스킬에 AP 증가하도록 설치하면 오류 발생했음.
    /// </summary>
    private void AddMseInnForJustUI()
    {
        // Finds the first effect of the promote, busker or leaflet types and the camp of the tile
        // holding this skill.
        MSkillEffectType[] referMseTypes = new MSkillEffectType[]{ MSkillEffectType.PROMOTE, MSkillEffectType.BUSKER, MSkillEffectType.LEAFLET_CHAP };
        MoveSkillEffect refMoveSkillEffect = System.Array.Find(_mSkillEffects, x => System.Array.Exists(referMseTypes, y => y == x.EffectType));
        CampType curCamp = RefSkillTileMap.FindSkillTile(this).Camp;
        if (refMoveSkillEffect == null)
        {
            Debug.Log("Invalid Value - Not Included Refer MseTypes"); 
            return;
        }

        // The lookup key combines the effect's EffParam with the camp's integer value, so each
        // camp reads its own table entry.
        MoveSkillEffectData refTargetMSE_Inn = TableDataManager.Instance.FindMoveSkillEffectData(refMoveSkillEffect.EffParam + (int)curCamp);
        if(refTargetMSE_Inn == null)
        { 
            Debug.Log("Invalid Value - targetMSE_Inn"); 
            return;
        }

        // The found entry is attached through InnManagerOnStage; a missing effect or entry is only
        // logged.
        InnManagerOnStage.Instance.AttachSupEffectByMSE(refTargetMSE_Inn, -1);
    }

    #region Internal Properties
    private bool NeedsTutorial
    {
        get
        {
            // Tutorial logic never runs in free mode, whatever the stage manager reports.
            return (!StageView.Instance.IsFreeMode) && StageManager.Instance.NeedsTutorial;
        }
    }

    /// <summary>
    /// Story mode uses the stage turn count; free mode uses the turn count within the week.
    /// </summary>
    private int CurTurnCount
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.TurnCount;
            }

            return FM_StageManager.Instance.TurnCountOnWeek;
        }
    }

    /// <summary>
    /// _uTag를 생성할 때에 걸 수 있는 Turn Count
    /// StoryMode의 경우 TurnCount, FreeMode의 경우 TurnCountTotal을 사용함
    /// </summary>
    private int TurnForGenID
    {
        get
        {
            // Story mode uses the stage turn; free mode uses the running total, so tags from
            // different free-mode weeks do not repeat the same turn.
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.TurnCount;
            }

            return FM_StageManager.Instance.TurnCountTotal;
        }
    }

    private SkillTileMap RefSkillTileMap
    {
        // Every tile lookup in this class goes through here. Story mode uses StageManager's map
        // and free mode uses FM_StageManager's map.
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.skillTileMap;
            }
            else
            {
                return FM_StageManager.Instance.fmSkillTileMap;
            }
        }
    }
    #endregion
}
