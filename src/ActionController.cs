/*
 * Drives one stage character's actions through the game's phases: Init registers one move,
 * inn-entry and go-away task and subscribes ExecuteAction to PhaseManager, which dispatches each
 * phase to a step. CalculatePath fills the shared _path list, and Move then walks it one tile per
 * MoveTask run, with each arrival callback calling ExecuteMoveOnPath again until the last tile
 * decides between entering the inn, going past, going away or idling. The same controller keeps
 * the support effects on the unit and moves them from RESERVED to PRE_ACTIVE to ACTIVED, then
 * removes those in RESULT state. Running tasks only advance when the owner calls Update(dt) each
 * frame, and every other member expects Init to have set _character first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionController
{
    /// <summary>
    /// Both events take no arguments. OnPathChange fires at the end of CalculatePath, and
    /// OnSupEffectChange fires when the effect list or an effect's activation changes.
    /// </summary>
    public delegate void SupFxChange();
    public event SupFxChange OnPathChange;
    public event SupFxChange OnSupEffectChange;

    /// <summary>
    /// Holds at most one instance per concrete task type, because RegisterActionTask skips a type
    /// already present.
    /// </summary>
    List<ActionTask> _tasks = new List<ActionTask>();

    private CharacterInStage _character;

    private List<Tile> _path = new List<Tile>();
    /// <summary>
    /// Index in _path of the tile the current MoveTask is walking to. It is -1 when no walk is
    /// running and reaches _path.Count once the last tile is done.
    /// </summary>
    private int _pathIndex = -1;
    private ActionTask _currentTask = null;
    private float _movSpeed;
    /// <summary>
    /// False while a walk, inn entry or go-away task is running, and true when the controller is
    /// idle. The completion callbacks set it back to true.
    /// </summary>
    private bool _isEndAction = true;
    public bool IsEndAction { get { return _isEndAction; } }

    private bool _isNeedPreMove = false; // Draw을 위한 Pre Move가 필요한지 확인 
    public bool IsNeedPreMove { get { return _isNeedPreMove; } }

    private bool _isUsingPortal;
    public bool IsUsingPortal { get { return _isUsingPortal; } }

    public ActionTask CurTask { get { return _currentTask; } }

    #region 타일 관련 Public 메서드/프로퍼티

    /// <summary>
    /// Gives the tile the movement indicator should point at. It is null when there is no path, or
    /// when the path ends on the tile the character already stands on, so no line is drawn for a
    /// move of zero length.
    /// </summary>
    public Tile ArrivalTileForIndicator
    {
        get
        {
            if (_path.Count > 0) // IsTaskDone는 지났다는 의미
            {
                Tile finalTile = _path.Last();
                if (finalTile.tilePos.Equals(_character.TilePosition)) // 같은 곳이면 지시선 지우기
                    return null;
                return finalTile;
            }
            return null;
        }
    }

    /// <summary>
    /// The path is cleared when a walk finishes, so after arrival this falls back to the
    /// character's current tile in the active tile map.
    /// </summary>
    public Tile ArrivalTile
    {
        get
        {
            if (_path.Count > 0) // IsTaskDone는 지났다는 의미
                return _path.Last();
            else
                return RefTileMap.GetTile(_character.Camp, _character.TilePosition);
        }
    }

    #endregion

    #region 서포트 이펙트 관련

    private List<SupportEffect> _supFXsOnMe = new List<SupportEffect>();
    /// <summary>
    /// Returns the list itself rather than a copy, so edits made through it do not raise
    /// OnSupEffectChange.
    /// </summary>
    public List<SupportEffect> SupFXsOnUnit { get { return _supFXsOnMe; } }

    // == 유니티 퀘스트 === 2022.7.10 유니티 이벤트 퀘스트 추가 기능 ===========

    private List<Quest> _markedQuestsOnMe = new List<Quest>();
    public List<Quest> MarkedQuestsOnUnit { get { return _markedQuestsOnMe; } }

    /// <summary>
    /// Duplicates are found by reference, so adding the same quest twice registers the character
    /// with it only once.
    /// </summary>
    public void AddMarkedQuest(Quest quest)
    {
        if (!_markedQuestsOnMe.Exists(x => x == quest))
        {
            _markedQuestsOnMe.Add(quest);
            quest.AddCheckActionOnUnit(_character);
        }
    }

    /// <summary>
    /// Only a quest already in the list is unregistered from the character, so removing an unknown
    /// quest does nothing.
    /// </summary>
    public void RemoveMakredQuest(Quest quest)
    {
        if (_markedQuestsOnMe.Exists(x => x == quest))
        {
            _markedQuestsOnMe.Remove(quest);
            quest.RemoveCheckActionOnUnit(_character);
        }
    }

    /// <summary>
    /// Joins quest UNames with SeparatorChar in list order. For example, quests A and B give "A" +
    /// separator + "B", and an empty list gives an empty string.
    /// </summary>
    public string MarkedQuestsUNames
    {
        get
        {
            string questUNames = "";
            for (int i = 0; i < _markedQuestsOnMe.Count; i++)
            {
                if (i > 0) questUNames += DIConstants.SeparatorChar;
                questUNames += _markedQuestsOnMe[i].UName;
            }

            return questUNames;
        }
    }

    #endregion

    #region 유닛의 움직임, 제어 관련 코드

    /// <summary>
    /// A null character returns before any task is registered or any event is subscribed, which
    /// leaves the controller inert.
    /// </summary>
    public void Init(CharacterInStage character)
    {
        if (character == null)
        {
            Debug.LogError("Action Controller Failed initialize - Character is null");
            return;
        }

        _character = character;

        RegisterActionTask<MoveTask>(_character);
        RegisterActionTask<EnterInnTask>(_character);
        RegisterActionTask<GoAwayTask>(_character);

        PhaseManager.Instance.OnExecuteAction += ExecuteAction;
    }

    /// <summary>
    /// Unsubscribing here stops later phase events from reaching this controller after the
    /// character is cleared.
    /// </summary>
    public void Destroy()
    {
        _character = null;

        PhaseManager.Instance.OnExecuteAction -= ExecuteAction;
    }

    /// <summary>
    /// Called by PhaseManager for each phase. Any phase not listed here is ignored.
    /// </summary>
    void ExecuteAction(PhaseType type)
    {
        switch (type)
        {
            case PhaseType.PreNotice:
                MoveFromSpawnToStart();
                break;
            case PhaseType.Move:// 타일 이동, 
                // Every character is marked busy at the start of the Move phase. Only those
                // flagged for a pre-move start walking here, so the others stay busy until
                // something calls Move.
                _isEndAction = false;
                if (_isNeedPreMove)
                    Move(CurPeriod, true);
                break;
            case PhaseType.EnterInn:// 여관 입장, 캐릭터 사라짐 처리
                DoActionAtEnterInn();
                break;
            case PhaseType.WrapupData:
                WrapUpSupFXs();
                break;
            case PhaseType.Result: // 결과 만들기 전 SupEffect 만료된 것 처리해주기
                DisposeOfExpiredSupFXs();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs one turn's walk along the path built by CalculatePath. With an empty path it ends the
    /// action at once, activates effects tied to the current tile's skill, and marks the character
    /// as stuck.
    /// </summary>
    public void Move(PeriodOfDay thisPeriod, bool isPreMove)
    {
        // (캐릭터 입장) Preveiw에서 움직이고 난 직후 적용받는 Support Effect와 MoveSkill 타일의 Effect발동 연계 시키기
        ChangeSupFxFromReservedToPre();

        if (_path.Count <= 0) // 하나도 안움직인 경우, 
        {
            _isEndAction = true;
            _isNeedPreMove = false;

            Tile arrivalTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);
            ChangeSupFxFromPreToActive(arrivalTile);

            _character.SetStuckLen(true);

            return;
        }

        _pathIndex = _path.Count <= 0 ? -1 : 0; // 0 1 2 3 (경로) -> -1 (경로가 없으면 -1)
        // Speed grows with path length, so walks of different lengths take about the same time.
        // For example, a 3-tile path moves at three times StandardMovSpeed.
        _movSpeed = _path.Count == 0 ? DIConstants.StandardMovSpeed : DIConstants.StandardMovSpeed * _path.Count;

        int curRow = _character.TilePosition.row;
        int lastRow = _path.Last().tilePos.row;
        // The stuck length grows only when the walk ends on the same row it started from and this
        // is not a pre-move.
        _character.SetStuckLen(curRow == lastRow && !isPreMove);
        Managers.Instance.Achievments.Check_ByStuck(_character.StuckLen);

        ExecuteMoveOnPath(thisPeriod);
    }

    /// <summary>
    /// In the PreNotice phase, a character standing on a spawn tile walks the spawn path at double
    /// speed. That path is expected to be set beforehand, for example by CalculatePathWhenSpawn.
    /// </summary>
    private void MoveFromSpawnToStart()
    {
        Tile curTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);
        if (curTile.type == TileType.Spawn)
        {
            _isEndAction = false;
            _pathIndex = _path.Count <= 0 ? -1 : 0; // 0 1 2 3 (경로) -> -1 (경로가 없으면 -1)
            _movSpeed = (DIConstants.StandardMovSpeed * 2);

            ExecuteMoveOnPath(CurPeriod);
        }
    }

    private void MoveReturnHomeFromSpawnTile()
    {

    }

    /// <summary>
    /// Starts the step to _path[_pathIndex]. The step's callback calls this method again until the
    /// index passes the end, so a path of N tiles runs N MoveTask steps in a row.
    /// </summary>
    private void ExecuteMoveOnPath(PeriodOfDay thisPeriod)
    {
        if (_path.Count <= 0 || _pathIndex < 0)
            return;

        _currentTask = GetTask<MoveTask>();
        Tile curTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);
        // The character is taken off its departure tile before the step begins.
        curTile.DeleteCharacterWhenStartMoving(_character);

        // Effects linked to the skill on the tile being left become active as the character leaves
        // it.
        ChangeSupFxFromPreToActive(curTile);
        SoundManager.Instance.PlayMovingSound();

        // A character carrying U_CANCEL_SPAWN shows a speech balloon naming that effect when each
        // step starts.
        if (_supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
        {
            string spupFx = _supFXsOnMe.Find(x => x.SupType == SupportType.U_CANCEL_SPAWN)?.UName ?? "";
            _character.AnimationController.ShowTalkBallonAboutAllSupFXs(spupFx);
        }

        _currentTask.Start(_path[_pathIndex], _movSpeed, () => {
            // The character's tile position is read again here, so this is the tile just reached.
            Tile nextTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);

            ChangeSupFxFromPreToActive(nextTile);
            if (nextTile.MoveSkillOnTile != null)
            {
                nextTile.MoveSkillOnTile.ExecuteSkillEffectsWhenEnterTile(nextTile, _character);
            }

            // The index advances before the end checks, so _pathIndex >= _path.Count means the
            // tile just reached was the last one.
            _pathIndex++;

            // 유니티 퀘스트 고원의 아이템 판매점 =====================================
            if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurThemeNum == 12)
                if (nextTile.type == TileType.GoPast || nextTile.type == TileType.GoAway)
                {
                    // Outside free mode, when the theme number is 12, reaching a GoPast or GoAway
                    // tile stops the walk at once. The path is cleared, the capacity checks run,
                    // and the character walks home through GoBackHome_CHAP12.
                    _currentTask = null;
                    _path.Clear();
                    _character.AnimationController.LookToBackWhenIdle();

                    QuestManager.Instance.Check_GoAwayByCapacity(_character, "GoAway");
                    CommonMethods.CurThemeInfo.Check_RejectInnByCapacity(_character, "GoAway");

                    GoBackHome_CHAP12();
                    _isEndAction = true;

                    return;
                }


            // 타일 다 이동한 경우 계산
            if (_pathIndex >= _path.Count)
            {
                // Clearing _path here makes ArrivalTile fall back to the character's actual tile
                // from now on.
                _currentTask = null;
                _path.Clear();

                nextTile.RecordCharacterWhenStopMoving(_character);
                // Resets the animation speed, which EnterInn may have raised during a battle.
                _character.AnimationController.SkeletonAnimation.timeScale = 1f;

                // Standing on an Enter tile, the character faces the centre and idles. If it is
                // ready to battle, the HUD indicator is swapped for a freak-out expression.
                if (nextTile.type == TileType.Enter)
                {
                    _character.AnimationController.LookToCenter();
                    _character.AnimationController.ChangeState(AnimationStateType.Idle);

                    if (_character.ReadyToBattle)
                    {
                        _character.Hud.HideHUDIndicator();
                        _character.Hud.ShowExpression(CharExpressionType.FREAK_OUT);
                    }
                }
                else if (nextTile.type == TileType.GoPast)
                {
                    _character.AnimationController.LookToFrontWhenIdle();
                    GoPast();
                }
                else
                {
                    // A character returning to spawn under U_CANCEL_SPAWN only turns away here,
                    // because the return is handled later by the EnterInn phase.
                    if (nextTile.type == TileType.Spawn && _supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
                    {
                        _character.AnimationController.LookToBackWhenIdle();
                        // EnterInn로 이어질 수 없음 (Valid All Return 에서는 해설 다 나온 뒤에 EnterInn작동)
                    }
                    else
                    {
                        _character.AnimationController.LookToFrontWhenIdle();
                        // These checks test whether the GenID contains the given substring. A
                        // wheel skill makes the character face the centre and idle, while a warp
                        // skill sends it straight into the inn through the portal.
                        if (_supFXsOnMe.Exists(x => x.GenID.Contains("mSkill_Inn_Wheel")))
                        {
                            _character.AnimationController.LookToCenter();
                            _character.AnimationController.ChangeState(AnimationStateType.Idle);
                        }
                        else if (_supFXsOnMe.Exists(x => x.GenID.Contains("mSkill_Dept_Warp")))
                        {
                            _character.AnimationController.LookToCenter();
                            _character.AnimationController.ChangeState(AnimationStateType.Walk);
                            // The method returns before the flags below are set, because
                            // EnterInnByPortal sets them in its own callback.
                            EnterInnByPortal(thisPeriod);
                            return;
                        }
                    }
                }

                // Both flags are reset only when the walk ends normally, and not on the portal
                // exit above.
                _isNeedPreMove = false;
                _isEndAction = true;
            }
            else // 타일 덜 이동한 경우 반복
                ExecuteMoveOnPath(thisPeriod);
        });
    }

    /// <summary>
    /// Every RESERVED effect becomes PRE_ACTIVE at the start of Move, so tile checks during the
    /// walk can activate it.
    /// </summary>
    private void ChangeSupFxFromReservedToPre()
    {
        foreach (SupportEffect supFx in _supFXsOnMe)
        {
            if (supFx.State == SupFxState.RESERVED)
                supFx.ReflectSupEffectState(SupFxState.PRE_ACTIVE);
        }
    }

    /// <summary>
    /// Activates each PRE_ACTIVE effect whose RefSkillUName matches the skill on this tile, then
    /// raises the change event and shows the effect for each match. It returns whether any effect
    /// matched, and the callers here ignore that value.
    /// </summary>
    private bool ChangeSupFxFromPreToActive(Tile CurOnTile)
    {
        bool isContains = false;

        if (CurOnTile.MoveSkillOnTile != null)
        {
            for (int i = 0; i < _supFXsOnMe.Count; i++)
            {
                if (_supFXsOnMe[i].State == SupFxState.PRE_ACTIVE && _supFXsOnMe[i].RefSkillUName == CurOnTile.MoveSkillOnTile.UName)
                {
                    _supFXsOnMe[i].ReflectSupEffectState(SupFxState.ACTIVED);
                    OnSupEffectChange?.Invoke();
                    _character.ShowSupportEffect(_supFXsOnMe[i].RefSkillUName);
                    isContains = true;
                }
            }
        }

        return isContains;
    }

    /// <summary>
    /// Called in the WrapupData phase. It passes the wrap-up call to every attached effect.
    /// </summary>
    void WrapUpSupFXs()
    {
        foreach (SupportEffect supEffect in _supFXsOnMe)
            supEffect.WrapupData();
    }

    void DisposeOfExpiredSupFXs()
    {
        // Effects in RESULT state have expired. Each one is shown once before the whole group is
        // removed, and the event fires only if something was removed.
        List<SupportEffect> expirationFxs = _supFXsOnMe.FindAll(x => x.State == SupFxState.RESULT);

        if (expirationFxs?.Count > 0)
        {
            foreach (SupportEffect expiration in expirationFxs)
                _character.ShowingBeforeRemovingSupEffect(expiration);

            _supFXsOnMe.RemoveAll(expirationFxs.Contains);
            OnSupEffectChange?.Invoke();
        }
    }

    /// <summary>
    /// An effect counts as a duplicate only when both its GenID and its UName match. The same
    /// effect from a different source is still added.
    /// </summary>
    public void AttachSupEffect(SupportEffectData seBaseData, string genID, int duration, string param, string strSupComments)
    {
        if (_supFXsOnMe.Exists(x => x.GenID == genID && x.UName == seBaseData.uName))// 이미 부착되있는 SE라면 무시
            return;

        SupportEffect supportEffect = new SupportEffect();
        supportEffect.InitForUnit(seBaseData, genID, duration, param, strSupComments);
        _supFXsOnMe.Add(supportEffect);

        OnSupEffectChange?.Invoke();
    }

    // SupFXs의 New Object를 만들어, 바로 초기화 하고, 상태를 넣어줘
    public void AttachSupEffect(SaveInfo_SupEffect supFxInfoOnMe)
    {
        // Rebuilds an effect from saved data. A uName that is not in the table is skipped without
        // raising the event.
        SupportEffectData refSupData = TableDataManager.Instance.FindSupportEffectData(supFxInfoOnMe.uName);
        if (refSupData != null)
        {
            SupportEffect supportEffect = new();
            supportEffect.InitForUnit(refSupData, supFxInfoOnMe);
            _supFXsOnMe.Add(supportEffect);

            OnSupEffectChange?.Invoke();
        }
    }

    // 등판시 스킬은 없지만 스킬에 부착될 이펙트가 무조건 발동되어야 하는 경우 강제 발동 (1턴 짜리 Effect인 경우)
    public void InforceToAttachSupEffectsAndActiveByNoSkillMSE(string mseUNames)
    {
        if (string.IsNullOrEmpty(mseUNames)) return;

        // Each name is looked up as a move-skill effect, and only SUP_UNIT entries attach a
        // support effect.
        string[] mseNames = mseUNames.Split(DIConstants.SeparatorChar);
        if (mseNames == null || mseNames.Length == 0) return;

        foreach (string refMSEName in mseNames)
        {
            MoveSkillEffectData refMSE = TableDataManager.Instance.FindMoveSkillEffectData(refMSEName);

            if (refMSE != null && refMSE.effectType == MSkillEffectType.SUP_UNIT)
            {
                // An effect already present is skipped, and the remaining names are still processed.
                if (_supFXsOnMe.Exists(x => x.UName == refMSE.supFxName)) continue; // 부착하려는 서포트 이펙트가 이미 있으면 넘어감 

                SupportEffectData refSupData = TableDataManager.Instance.FindSupportEffectData(refMSE.supFxName);
                // A missing support-effect row also skips to the next name.
                if (refSupData == null) continue;

                // The GenID is built from NoSkillTag, a separator, the text "00T" ({0:D2} formats
                // 0 as 00), another separator, and the skill tile ID on the character's row. The
                // tile ID is empty when that row has no skill tile.
                string onTileUName = StageView.Instance.SkillTileMap.FindSkillTile(_character.TilePosition.row, _character.Camp)?.TileID ?? ""; // MSE 이펙트 발동 중인 스킬 타일 ID
                string genID = $"{DIConstants.NoSkillTag}{DIConstants.SeparatorForSpawnID}{0:D2}T{DIConstants.SeparatorForSpawnID}{onTileUName}";

                SupportEffect supportEffect = new();
                supportEffect.InitForUnit(refSupData, genID, refMSE.supDuration, refMSE.supParam, refMSE.strSupComments);
                _supFXsOnMe.Add(supportEffect);

                // The effect is set to ACTIVED at once, skipping the RESERVED and PRE_ACTIVE
                // states.
                supportEffect.ReflectSupEffectState(SupFxState.ACTIVED);
            }
        }

        // The event fires once after the loop, even when no effect was attached.
        OnSupEffectChange?.Invoke();
    }

    /// <summary>
    /// Adds one coldness stack, where the stack count is held in the effect's Param and each level
    /// is a separate support-effect ID offset from effParam. It returns true only when the
    /// character freezes to death.
    /// </summary>
    public bool AttachSupEffectByColdnessAndCheckDeath() // 특정 서포트 이펙트 부착시
    {
        string supFxUName = "mse_blizzard_coldness";
        MoveSkillEffectData refSkillEffect = TableDataManager.Instance.FindMoveSkillEffectData(supFxUName);
        SupportEffect CTalFX = SupFXsOnUnit.Find(x => x.SupType == SupportType.U_COLDNESS);

        string genIDForMSE = CommonMethods.MakeGenID_MSE(null, supFxUName);

        int supID;
        int supDuration = refSkillEffect.supDuration;
        string param = refSkillEffect.supParam;
        string comments = refSkillEffect.strSupComments;

        if (CTalFX == null)
        {
            // The first stack uses effParam itself. On turn 1 it is offset by how many turns the
            // character would already have walked.
            supID = refSkillEffect.effParam;

            if (CommonMethods.CurTurnCount == 1)
            {
                int startTurnGap = 0;
                int cRow = _character.TilePosition.row;
                int nRow = 1;
                // Counts the turns needed to reach the current row from row 1. For example, at row
                // 5 with speed 2, nRow goes 1, 3, 5, so the gap is 2, supID is effParam + 1, and
                // Param is "2".
                while (nRow < cRow)
                {
                    startTurnGap++;
                    nRow += _character.Speed;
                }

                supID += startTurnGap - 1;
                param = $"{startTurnGap}";
            }
        }
        else
        {
            int curCStackCount = int.Parse(CTalFX.Param);

            // The old stack is removed directly without the event. The AttachSupEffect call below
            // raises it once the new stack is attached.
            SupFXsOnUnit.Remove(CTalFX);

            // Stacks 1 to 3 are replaced by the next level, so Param "2" gives supID effParam + 2
            // and Param "3". Reaching 3 also shows the coldness visual. A fourth stack kills the
            // character, and any other count leaves no coldness effect attached.
            switch (curCStackCount)
            {
                case 1:
                case 2:
                case 3:
                    supID = refSkillEffect.effParam + curCStackCount;
                    param = $"{curCStackCount + 1}";

                    if (curCStackCount == 3)
                        _character.AnimationController.ShowColdnessEffect(true);
                    break;

                case 4:
                    bool isGoAwayCharacter = _character.CurTileType == TileType.GoAway || _character.CurTileType == TileType.GoPast;
                    _character.DieOnStage(DeathType.FREEZING, 0.2f);
                    // The avoid-death quest check runs only for characters that were not on an
                    // exit tile.
                    if (!isGoAwayCharacter)
                        QuestManager.Instance.Check_AvoidDeath(3);

                    return true;

                default:
                    return false;
            }
        }

        // The support effect is looked up by numeric ID, so each stack level must exist as its own
        // table row.
        SupportEffectData supData = TableDataManager.Instance.FindSupportEffectData(supID);
        AttachSupEffect(supData, genIDForMSE, supDuration, param, comments);

        return false;
    }

    // GenID를 이용해 SupportEffect 제거시
    public void RemoveSupEffect(string genID)
    {
        // Removes only the first effect with this GenID. An unknown GenID changes nothing and
        // raises no event.
        SupportEffect targetObj = _supFXsOnMe.Find(x => x.GenID == genID);
        if (targetObj == null) return;

        _supFXsOnMe.Remove(targetObj);
        OnSupEffectChange?.Invoke();
    }

    public void RemoveSupEffects(List<SupportEffect> targetSupEffects)
    {
        if (targetSupEffects == null || targetSupEffects.Count == 0)
            return;

        // Items not currently attached are skipped. The event still fires once for any non-empty
        // input.
        foreach (var item in targetSupEffects)
        {
            if (_supFXsOnMe.Exists(x => x == item))
            {
                _supFXsOnMe.Remove(item);
            }
        }

        OnSupEffectChange?.Invoke();
    }

    public void RemoveSupEffectsAllExceptSome(string exceptSupFxNames = null)
    {
        if (exceptSupFxNames == null || exceptSupFxNames.Length == 0) return;

        // exceptSupFxNames is a single string, so an effect survives when its UName appears
        // anywhere inside it as a substring. Null or empty input removes nothing.
        _supFXsOnMe.RemoveAll(x => !exceptSupFxNames.Contains(x.UName));
        OnSupEffectChange?.Invoke();
    }

    #endregion

    #region 여관 입장과 퇴장 동작

    // ActionController의 Excute()에서 EnterInn 타입일 때 발동됨 => (Magic : Portal인 경우에는 따로 발동됨 ex, ___ByPortal())
    private void DoActionAtEnterInn()
    {
        // The action is marked done first. Only the branches that start a task reach the line at
        // the end that marks it busy again.
        _isEndAction = true;

        if (_character.State == CharStateInStage.Staying) return;

        switch (RefTileMap.GetTile(_character.Camp, _character.TilePosition)?.type)
        {
            // Both spawn branches call GoAway, and they differ only in the log message.
            case TileType.Spawn:
                if (_supFXsOnMe.Exists(eff => eff.SupType == SupportType.U_CANCEL_SPAWN))
                {
                    Debug.Log("Retrun To Home From SpawnTile");
                    GoAway();
                    break;
                }
                else
                {
                    Debug.Log("Not Valid For Returning...");
                    GoAway();
                    break;
                }
            case TileType.GoPast:
            case TileType.GoAway:
                GoAway();
                break;
            case TileType.Enter:
                EnterInn(CurPeriod);
                break;
            // Crossroad and EnterWP tiles leave the character where it is, with the action already
            // finished.
            case TileType.Crossroad:
            case TileType.EnterWP:
                return;
            default:
                return;
        }

        _isEndAction = false;
    }

    /// <summary>
    /// Plays the inn-entry task. During a battle the task and the animation both run at the higher
    /// speed.
    /// </summary>
    void EnterInn(PeriodOfDay thisPeriod) // 여관에 들어감
    {
        _currentTask = GetTask<EnterInnTask>();

        bool isDoingBattle = CharacterManager.Instance.BeInBattle;
        float enterSpeed = 1f;
        if (isDoingBattle)
        {
            enterSpeed = 3.5f;
            _character.AnimationController.SkeletonAnimation.timeScale = enterSpeed;
        }

        _character.Hud.HideHUDIndicator();

        // Once entry finishes, the HUD is turned off, and the character either enters or is turned
        // away when IsRejected is set.
        _currentTask.Start(null, enterSpeed, () =>
        {
            _character.Hud.DeActivate();
            _currentTask = null;

            if (!_character.IsRejected)
                _character.EnterInn(thisPeriod);
            else
                _character.RejectInnByCapacity();

            _isEndAction = true;
            _pathIndex = -1;
        });
    }

    /// <summary>
    /// Outside free mode, the character is moved to the inn's position and hidden by setting the
    /// skeleton alpha to 0.
    /// </summary>
    public void ReCheckInn() // FreeMode 혹은 MagicStroke의 등판 후 감지 못 해왓을 때 따로 확인(Invisible)하는 명령어
    {
        if (StageView.Instance.IsFreeMode)
            return;

        _character.transform.position = InnManagerOnStage.Instance.transform.position;
        _character.AnimationController.SkeletonAnimation.skeleton.A = 0;
    }

    /// <summary>
    /// Works like EnterInn but at normal speed. Because it is reached from the walk callback, it
    /// also clears the pre-move flag.
    /// </summary>
    void EnterInnByPortal(PeriodOfDay thisPeriod)
    {
        _currentTask = GetTask<EnterInnTask>();
        float enterSpeed = 1f;

        _currentTask.Start(null, enterSpeed, () =>
        {
            _currentTask = null;
            _isEndAction = true;
            _isNeedPreMove = false;

            if (!_character.IsRejected)
                _character.EnterInn(thisPeriod);
            else
                _character.RejectInnByCapacity();

            _pathIndex = -1;
        });
    }

    void GoPast() // 스테이지 밖으로 전진하는 애들 제거
    {
        _character.GoPast();
    }

    /// <summary>
    /// Walks the character off the stage toward ArrivalTile, which after a walk is its current
    /// tile. The character's GoAway runs when the task completes.
    /// </summary>
    void GoAway() // 스테이지 밖으로 뒤로 걸어나가는 애들 제거
    {
        _isEndAction = false;
        _currentTask = GetTask<GoAwayTask>();
        float moveSpeed = 1f;
        _currentTask.Start(ArrivalTile, moveSpeed, () =>
        {
            _currentTask = null;
            _isEndAction = true;

            _character.GoAway();
        });
    }

    /// <summary>
    /// Uses GoAwayTask's home-return path instead of Start, so this relies on GetTask returning a
    /// GoAwayTask.
    /// </summary>
    void GoBackHome_CHAP12()
    {
        _isEndAction = false;
        _currentTask = GetTask<GoAwayTask>();

        Debug.Log($"Retrun To Home By Max Capacity On Chap 12 / {_character.CharName}");

        (_currentTask as GoAwayTask).GoBackHome(() =>
        {
            _currentTask = null;
            _isEndAction = true;

            _character.GoAway();
        });
    }

    #endregion

    #region 판정에 필요한 쪼각들

    public void SetPreMoveNecessity(bool isTrue)
    {
        _isNeedPreMove = isTrue;
    }

    /// <summary>
    /// Rebuilds _path for the coming move. With U_CANCEL_SPAWN the result code stays 0 and the path
    /// leads back toward spawn; otherwise the tile map's result code is returned.
    /// </summary>
    public byte CalculatePath(byte extraCalPathType)
    {
        // 255면 움직임 없음, 0이면 경로 발견, 1이면 여관 직전, 2면 포탈 직전
        byte pathResult = 0;
        _path.Clear();

        if (_supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
        {
            _path.AddRange(RefTileMap.FindPathFromSpawnToReturn(_character));
        }
        else
        {
            (List<Tile> resultPath, byte pResult) = RefTileMap.FindPath(_character, extraCalPathType);
            _path.AddRange(resultPath);
            pathResult = pResult;
        }

        // If no path was found, ArrivalTile is the current tile, so the character is recorded on
        // the tile it already occupies.
        ArrivalTile.RecordCharacterToFindPath(_character);

        // 캐릭터가 가고자 하는 도착 타일이 이동의 영향을 받지 않게, 이동 조건 검사가 끝나는 즉시 Tile에 배치
        if (ArrivalTile.type == TileType.Enter) // 진입 가능 여부
        {
            _character.BeReadyToEnter(true);
            _character.SetBeGoPast(false);
        }
        else if (ArrivalTile.type == TileType.GoPast)
        {
            _character.BeReadyToEnter(false);
            _character.SetBeGoPast(true);
        }
        else
        {
            // A character returning to spawn under U_CANCEL_SPAWN is flagged to go past, the same
            // as one heading for a GoPast tile.
            if (ArrivalTile.type == TileType.Spawn && _supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
            {
                _character.BeReadyToEnter(false);
                _character.SetBeGoPast(true);
            }
            else
            {
                _character.BeReadyToEnter(false);
                _character.SetBeGoPast(false);
            }
        }

        SetHudStateForCannotEnter(extraCalPathType);
        OnPathChange?.Invoke();
        return pathResult;
    }

    /// <summary>
    /// The cannot-enter mark is shown only for a character that wants to enter and whose path ends
    /// on a GoAway or GoPast tile.
    /// </summary>
    private void SetHudStateForCannotEnter(byte extraCalPathType)
    {
        bool isCantEnter = false;

        if (!_character.WantToEnter)
        {
            isCantEnter = false;
        }
        else
        {
            if (ArrivalTile.type == TileType.GoAway || ArrivalTile.type == TileType.GoPast)
            {
                isCantEnter = true;
            }
            else
            {
                isCantEnter = false;
            }
        }

        _character.Hud.SetCantEnterImg(isCantEnter);
    }

    /// <summary>
    /// Replaces _path with a new list instead of filling the existing one.
    /// </summary>
    public void CalculatePathWhenSpawn()
    {
        _path = RefTileMap.FindPathForSpawn(_character);
    }

    #endregion

    /// <summary>
    /// For each U_ENTER_HPN effect, Param decides which happenings are registered. An or-separated
    /// list registers one entry picked at random, a SeparatorChar list registers every entry, and a
    /// single integer registers itself.
    /// </summary>
    public void OccurSpecHappeningOnEnter()
    {
        if (!_supFXsOnMe.Exists(x => x.SupType == SupportType.U_ENTER_HPN))
            return;

        foreach (var supEff in _supFXsOnMe)
        {
            if (supEff.SupType == SupportType.U_ENTER_HPN)
            {
                if (string.IsNullOrEmpty(supEff.Param))
                    Debug.Log("Not Valid Data To Find EnterHpn");
                else if (supEff.Param == "CODE")
                    Debug.Log("Need Method To Find EnterHpn");
                else if (supEff.Param.Contains(DIConstants.SeperatorForOr))
                {
                    string[] splitStr = supEff.Param.Split(DIConstants.SeperatorForOr);
                    // The integer overload of Random.Range excludes its upper bound, so any index
                    // from 0 to Length - 1 can be drawn.
                    int sample = Random.Range(0, splitStr.Length);
                    int.TryParse(splitStr[sample], out int orResultID);

                    HappeningCaseManager.Instance.RegisterEnterHpnToDrawnTable(orResultID);
                }
                else if (supEff.Param.Contains(DIConstants.SeparatorChar.ToString()))
                {
                    string[] strIDs = supEff.Param.Split(DIConstants.SeparatorChar);
                    foreach (string s in strIDs)
                    {
                        // An entry that fails to parse is registered as 0, because TryParse
                        // outputs 0 on failure.
                        int.TryParse(s, out int id);
                        HappeningCaseManager.Instance.RegisterEnterHpnToDrawnTable(id);
                    }
                }
                else
                {
                    if (!int.TryParse(supEff.Param, out int resultId))
                        Debug.Log("Not Valid Data To Find EnterHpn");
                    else
                        HappeningCaseManager.Instance.RegisterEnterHpnToDrawnTable(resultId);
                }
            }
        }
    }

    #region Common Internal

    /// <summary>
    /// Types are compared exactly, so a subclass of T counts as a different task and would be
    /// registered separately.
    /// </summary>
    void RegisterActionTask<T>(CharacterInStage character) where T : ActionTask, new()
    {
        foreach (ActionTask task in _tasks)
        {
            if (task.GetType() == typeof(T))
            {
                Debug.LogFormat("{0} is already registered task", typeof(T));
                return;
            }
        }

        T newTask = new T();
        newTask.target = character;
        _tasks.Add(newTask);
    }

    /// <summary>
    /// Returns the registered instance of exactly type T, or null if Init has not registered it.
    /// </summary>
    T GetTask<T>() where T : ActionTask
    {
        foreach (ActionTask task in _tasks)
        {
            if (task.GetType() == typeof(T))
                return task as T;
        }

        return null;
    }

    /// <summary>
    /// Both helpers read from the free-mode stage manager when free mode is on, and from the normal
    /// stage manager otherwise.
    /// </summary>
    TileMap RefTileMap => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;
    PeriodOfDay CurPeriod => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;

    /// <summary>
    /// Only the current task is advanced. Nothing moves during the stage start effect or the Battle
    /// phase, so task callbacks are delayed until those end.
    /// </summary>
    public void Update(float dt)
    {
        if (StageView.Instance.IsOnStartEffect)
            return;
        if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
            return;

        _currentTask?.Update(dt);
    }

    #endregion
}
