/*
 * Represents one visiting unit on the stage and keeps its stats, narrative progress and inn state.
 * BaseInit copies spawn-data and character-table values into fields and creates the narrative
 * controller. CreateControllerExceptNarrative then builds the animation and action controllers,
 * which UpdateByTime drives each tick. Many properties, including movement power, attraction score
 * and the stay decision, are derived from the support effects in the action controller's
 * SupFXsOnUnit, so that controller must exist before they are read. The exit paths EnterInn,
 * RejectInnByCapacity, GoAway, BreakAway, Die and CheckOut end in Destroy, apart from EnterInn,
 * which hides the unit. Free mode skips the stage-specific quest and favor logic and reads tile
 * map and period from FM_StageManager instead of StageManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using System;

public class CharacterInStage : MonoBehaviour
{
    #region # Fields

    /// <summary>
    /// Filled from spawnData.SkinNameForNormal in BaseInit and stays empty until then.
    /// </summary>
    private string _skinName = "";
    private AnimationController _animationController;
    private ActionController _actionController;
    private NarrativeController _narrativeController;

    // Runtime Data - RawData
    private TileIndex _tilePosition;
    /// <summary>
    /// Set to true by Die and Destroy, and nothing here sets it back to false. EnterInn and GoAway
    /// check it and return without effect once the unit has been discarded.
    /// </summary>
    private bool _isUseless;
    private bool _beGoPast;
    /// <summary>
    /// One-shot guard for GoPast, so its quest check runs only the first time the unit passes.
    /// </summary>
    private bool _isGoPast;
    
    // LoadData
    private int _uid;
    private string _uName;
    private string _strName;
    private string _strTitle;
    private CharacterGrade _grade;
    [SerializeField] private CampType _camp;
    [SerializeField] private string _spawnID;

    // 1. battle
    private BattleInfo _battleInfo;
    
    // 2. inn
    private CharStateInStage _state;
    private DeathType _deathType;
    
    // 3. narrative
    // (1) hpn
    private sbyte _favorScore;
    private sbyte _clearedUnitHpnStep;
    private int _spentGoldAtDay;
    private string _facilityIDToWant;
    private FacilitySubType _favorFacilTypeForHpn;
    /// <summary>
    /// Three variant entries for unit stories. BaseInit copies them one element at a time, and
    /// RecordClearedUnitHpn overwrites the slot at the index the narrative controller returns.
    /// </summary>
    private sbyte[] _varUnitHpnType = new sbyte[3];
    private sbyte _chkInRoomPos; // -1 일 경우 미 체크인
    private PeriodOfDay _chkInPeriod; // _chkInRoomPos 기준으로 판단
    /// <summary>
    /// Four slots indexed by the integer value of the period of day. BaseInit resets each to -1,
    /// meaning no facility is recorded for that period, and they are read by UsedFacilTile,
    /// StayedRoomTile, FindFacilPos and ReachPity.
    /// </summary>
    private sbyte[] _useFacilPosPerPeriod;
    
    // raw data (config/item)
    [SerializeField] private sbyte _atkPower;
    private sbyte _hp ;
    private sbyte _maxHp ;
    private sbyte _speed ;
    /// <summary>
    /// AddDoubtInstant treats this as a percentage: 150 turns an increase of 10 into 15.
    /// </summary>
    private short _doubtIncPow; // 의심 증가량 계수
    [SerializeField] private sbyte _attrScore ;
    [SerializeField] private short _doubtWeight;
    [SerializeField] private sbyte _doubtInstant; // -60 ~ +60
    [SerializeField] private sbyte _doubtSum; // -100 ~ +100
    
    // new private data - stack len
    private sbyte _stuckLen = 0;
    
    // etc
    private bool _hasDrawnUniqueHpnOnDay;
    /// <summary>
    /// Set through BeReadyToEnter and cleared by EnterInn. ReadyToBattle also requires it.
    /// </summary>
    private bool _readyToEnter;
    private bool _isRejected;
    private string _resourceName;
    private string _thumbName;
    
    // HUD
    private CharacterHUD _hud;
    
    #endregion

    public bool HasDrawnUniqueHpnOnDay { get { return _hasDrawnUniqueHpnOnDay; } }
    public sbyte StuckLen { get { return _stuckLen; } }
    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public string SkinName { get { return _skinName; } }

    /// <summary>
    /// Resolves the _strName key through Localization with automatic translation on lookup failure;
    /// StrName returns the raw key.
    /// </summary>
    public string CharName { get { return Localization.Get(_strName, autoTransOnFail: true); } }
    public string CharTitle { get { return Localization.Get(_strTitle, autoTransOnFail: true); } }
    public string StrName { get { return _strName; } }
    public string StrTitle { get { return _strTitle; } }

    public bool IsRejected { get { return _isRejected; } }
    public TileIndex TilePosition { get { return _tilePosition; } }
    public AnimationController AnimationController { get { return _animationController; } }
    public ActionController ActionController { get { return _actionController; } }
    public bool IsUseless { get { return _isUseless; } }
    public bool BeGoPast { get { return _beGoPast; } }

    public sbyte CurHp { get { return _hp; } }
    public sbyte MaxHp { get { return _maxHp; } }
    public sbyte AtkPower { get { return _atkPower; } }
    public sbyte Speed { get { return _speed; } }
    public sbyte AttrScore { get {return _attrScore; } }
    /// <summary>
    /// Returns the same field as AtkPower.
    /// </summary>
    public sbyte CurCombatPower { get { return _atkPower; } }

    public CampType Camp { get { return _camp; } }
    public CharacterGrade Grade { get { return _grade; } }

    public string SpawnID { get { return _spawnID; } }
    public BattleInfo CurBattleInfo { get { return _battleInfo; } }
    public DeathType CurDeathType { get { return _deathType; } }
    public CharStateInStage State { get { return _state; } }
    public string ResourceName { get { return _resourceName; } }
    public string ThumbName { get { return _thumbName; } }
    public string FacilityIDToWant { get { return _facilityIDToWant; } }
    public FacilitySubType FavorFacilTypeForHpn { get { return _favorFacilTypeForHpn; } }
    public sbyte FavorScore { get { return _favorScore; } }
    /// <summary>
    /// Forwarded from the narrative controller, so it is valid only after BaseInit has created it.
    /// </summary>
    public FavorRank CurFavorRank { get { return _narrativeController.CurFavorRank; } } // 편의상 일단은 간소화
    public sbyte ClearedUnitHpnStep { get { return _clearedUnitHpnStep; } }
    public sbyte[] VarUnitHpnType { get { return _varUnitHpnType; } }
    public sbyte ChkInRoomPos { get { return _chkInRoomPos; } }
    public int SpentGoldAtDay { get { return _spentGoldAtDay; } }

    public CharacterHUD Hud { get { return _hud; } }

    /// <summary>
    /// NORMAL grade always hides personal info without a table lookup. Other grades read the
    /// isHidePersonal flag from the character table row found by _uName.
    /// </summary>
    public bool IsHidePersonal { get { 
        if (_grade == CharacterGrade.NORMAL) return true;

        bool isHidePersonal = TableDataManager.Instance.FindCharacterData(_uName).isHidePersonal;
        return isHidePersonal;
    } }

    // understay - 보상 획득 단계에서 숙박하지 않고 떠나는 경우
    public NoStayType NoStayType { get { 
            if(_actionController == null) return NoStayType.STAY;
            if(_actionController.SupFXsOnUnit == null) return NoStayType.STAY;
            bool hasUnderStayFx = _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_NOSTAY);
            bool hasAeBuyDesireFx = _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_WANNABUY_AE);
            if(hasAeBuyDesireFx) return NoStayType.WANNA_BUY_AE;
            if(hasUnderStayFx) return NoStayType.JUST_NOSTAY;
            return NoStayType.STAY;
        } }
    
    // 로직 핸들링
    public bool ReadyToEnter { get { return _readyToEnter; } }
    /// <summary>
    /// Uses CurAttrScore, so a support effect that forces 99 counts here even when the base score
    /// is lower.
    /// </summary>
    public bool WantToEnter { get { return CurAttrScore >= RefTileMap.BasisScoreToEnter;  } }
    public bool ReadyToBattle { get { return ReadyToEnter && CharacterManager.Instance.BeInBattle; } }
    /// <summary>
    /// Each of these flags checks whether one support type is present in the action controller's
    /// effect list.
    /// </summary>
    public bool HasImmune { get { return  _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_IMMUNE); } }
    bool HasEnterHPN { get { return  _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ENTER_HPN); } }
    public bool IsInGroup { get { return  _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_GROUP); } }
    public bool MustEnter { get { return  _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_MUSTENTER); } }
    public bool WantSuite { get { return  _actionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_SUITE); } }

    /// <summary>
    /// Starts from the base _attrScore and replaces it with 99 when any effect has
    /// IsRelatedWantToEnter. For example, a base of 20 with one such effect yields 99, and without
    /// one it stays 20.
    /// </summary>
    public int CurAttrScore { get { 
        int attrScore = _attrScore;
        
        // 무조건 숙박하게 하는 서폿 or 의심 추가 (바나나타르트)
        if(_actionController.SupFXsOnUnit != null)
        {
            foreach (var item in _actionController.SupFXsOnUnit)
            {
                if(item.IsRelatedWantToEnter)
                {
                    attrScore = 99; // 무조건 숙박
                }
            }
        }

        return attrScore;
    } }

    public sbyte CurDoubt { get { return _doubtInstant; } }
    public int CurMovPower { get { return CurMovPowWhileFindPath(null); } }
    /// <summary>
    /// Starts from _speed and walks every support effect in list order. A stun returns 0 at once,
    /// except when the stun is still reserved and curTile has not reached its cast point. Speed-up
    /// and speed-down effects add or subtract their amount, and the sum is clamped to at least 1.
    /// For example, speed 3 with an active slow of 5 gives -2, which becomes 1. Passing null for
    /// curTile is the non-pathfinding case used by CurMovPower.
    /// </summary>
    public int CurMovPowWhileFindPath(Tile curTile = null) { 
        int movPow = _speed;

        // 서포트 이펙트가 없으면 고정값
        if(_actionController.SupFXsOnUnit == null) return movPow;

        // 서포트 이펙트가 있을 경우 다시 계산
        foreach (var item in _actionController.SupFXsOnUnit)
        {
            if(item.SupType == SupportType.U_STUN)
            {
                // 확정된 스턴일 경우 시전 타일 도착 전엔 0 (길찾기용)
                if(item.State == SupFxState.RESERVED)
                {
                    // Without a tile there is nothing to compare, so a reserved stun counts as
                    // already applied.
                    if(curTile == null) return 0;

                    int skillTileIndex = item.RefSkillTileIndex;
                    if(curTile.RelatedSkillTile == null)  // curTile이 SkillTile이 아닌 NormalTile일 경우
                    {
                        if(curTile.tilePos.row < RefTileMap.LowestNormalTileRow || curTile.tilePos.row <= RefTileMap.HighestNormalTileRow)
                        {
                            continue;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        // On a skill tile, the stun is skipped while this tile's index is below
                        // the cast tile's index. At or past that index the unit cannot move.
                        if(curTile.RelatedSkillTile.Index < skillTileIndex) 
                        {
                            continue;
                        }
                        else 
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    // A stun that is no longer reserved stops movement regardless of any later
                    // effects.
                    return 0;
                }
            }

            if(item.SupType == SupportType.U_SPEED_UP || item.SupType == SupportType.U_SPEED_DOWN)
            {
                bool hasSpdFx = false;
                // Only the second value of the converted parameter is used as the amount. Whether
                // it adds or subtracts depends on the effect type at the end of this block.
                int spd = CommonMethods.ConvertSupParamToInt(item.Param).Item2; // 1: 각성, 2:둔화
                if(item.State == SupFxState.RESERVED)  // 1. 확정된 속도 버프, 버프 판단 방법 --> curTile이 null이거나, 단 curTile이 SkillTile이면서 시전 idx가 더 클 경우.
                {
                    if(curTile == null)  // 1.1. curTile이 null --> 이동 전으로 확정된경우
                    {
                        hasSpdFx = true;
                    }
                    else // 1.2. null이 아닐 경우
                    {
                        int skillTileIndex = item.RefSkillTileIndex;
                        // On a normal tile only the row decides. Rows below the lowest normal row
                        // do not count the effect, rows above the highest normal row do, and rows
                        // in between do not.
                        if(curTile.RelatedSkillTile == null)  // 1.2.1. curTile이 SkillTile이 아닌 NormalTile일 경우
                        {
                            if(curTile.tilePos.row < RefTileMap.LowestNormalTileRow)  // 유닛이 이동이 아닌 숙박 상태로 확정된경우
                            {
                                hasSpdFx = false;
                            }
                            else if(curTile.tilePos.row > RefTileMap.HighestNormalTileRow)  // curTile도 행정령만 보고 이동 후로 확정된 경우
                            {
                                hasSpdFx = true;
                            }
                            else
                            {
                                hasSpdFx = false;
                            }
                        }
                        else // 1.2.2. curTile이 스킬 타일
                        {
                            // For example, with a cast index of 2, a unit on skill tile 2 or 3
                            // gets the effect and one on tile 1 does not.
                            if(curTile.RelatedSkillTile.Index >= skillTileIndex)  // curTile도 행정령만 보고 이동 후로 확정된 경우
                            {
                                hasSpdFx = true;
                            }
                            else
                            {
                                hasSpdFx = false;
                            }
                        }
                    }
                }
                else // 2. 확정이 아닌 속도 버프
                {
                    // An effect that is not reserved always applies, whatever tile is passed.
                    hasSpdFx = true;
                }

                movPow += hasSpdFx ? (item.SupType == SupportType.U_SPEED_UP ? spd : -1 * spd) : 0; 
            }
        }
        // The floor of 1 covers only the speed path. Stuns return 0 earlier and never reach this
        // line.
        movPow = movPow < 1 ? 1 : movPow;

        return movPow; 
    }
    
    // 바운딩박스(유닛의 사이즈)
    public Vector2 Size { get { return new Vector2(BoundingBox.width, BoundingBox.height); } }
    /// <summary>
    /// Scales the bounds by 100, so a width of 0.8 becomes 80.
    /// </summary>
    public Vector2 PixelSize { get { return new Vector2(BoundingBox.width, BoundingBox.height) * 100f; } }

    /// <summary>
    /// Computes the axis-aligned bounds of the current Spine pose through Skeleton.GetBounds, in
    /// the skeleton's own coordinates. The null vertex buffer lets GetBounds allocate one, and a
    /// missing skeleton gives Rect.zero.
    /// </summary>
    public Rect BoundingBox
    {
        get
        {
            Skeleton skeletonAnim = _animationController.SkeletonAnimation.skeleton;
            if (skeletonAnim == null) return Rect.zero;
            
            float[] temp = null;
            skeletonAnim.GetBounds(out float x, out float y, out float width, out float height, ref temp);

            return new Rect(x, y, width, height);
        }
    }

    // init
    public void Init(CharacterSpawnData spawnData)
    {
        BaseInit(spawnData);

        _attrScore = spawnData.AttrScore;
        _doubtInstant = 0;
        _state = CharStateInStage.Alive;

        CharacterData charData = TableDataManager.Instance.FindCharacterData(_uid);
        _strName = charData.StrName;
        _strTitle = charData.StrTitle;

    }
    
    /// <summary>
    /// Restore path from a save. BaseInit runs first, so the saved doubt, state, names, attraction,
    /// favor and stuck length overwrite what it took from spawn data.
    /// </summary>
    public void Init(CharacterSpawnData spawnData, SaveInfo_UnitStat saveData)
    {
        BaseInit(spawnData);
        
        _doubtInstant = saveData.curDoubtInstant;
        _state = (CharStateInStage)saveData.curState;
        _facilityIDToWant = saveData.facilityIDToWant;

        // 대사 / 이름 등에 이스터에그 이벤트 생겨서 저장함. 생겼으면 바꾸세요.
        _strName = saveData.strName;
        _strTitle = saveData.strTitle;

        _attrScore = saveData.attrScore;
        _favorScore = saveData.favorScore;
        _stuckLen = saveData.stuckLen;
    }

    #region # Data 

    /// <summary>
    /// Shared setup for both Init overloads: stats, narrative values and resource names from spawn
    /// data and the character table. HP starts at its maximum. The narrative controller is created
    /// after the narrative fields are filled, and its preferred facility type is read right after.
    /// </summary>
    private void BaseInit(CharacterSpawnData spawnData)
    {
        _uid = spawnData.UID;
        _uName = spawnData.UName;
        _skinName = spawnData.SkinNameForNormal;
        _camp = spawnData.Camp;
        _grade = spawnData.Grade;

        _atkPower = spawnData.Atk;
        _maxHp = spawnData.Hp;
        _hp = _maxHp;
        _speed = spawnData.Speed;
        _doubtSum = spawnData.DoubtSum;
        _doubtWeight = spawnData.DoubtWeight;

        _battleInfo = BattleInfo.NoBattle;
        _deathType = DeathType.NONE;
        
        // narrative
        _spentGoldAtDay = 0;
        _favorScore = spawnData.FavorScore;
        _clearedUnitHpnStep = spawnData.ClearedUnitHpnStep;
        // Copies as many entries as this array holds (three), so the spawn data's array needs at
        // least that many.
        for (int i = 0; i < _varUnitHpnType.Length; i++)
        {
            _varUnitHpnType[i] = spawnData.VarUnitHpnType[i];
        }
        // One slot per period, all set to -1 for "no facility used".
        _useFacilPosPerPeriod = new sbyte[4] { -1, -1, -1, -1 };
        _spawnID = spawnData.SpawnID;


        CharacterData charData = TableDataManager.Instance.FindCharacterData(_uid);
        _resourceName = charData.spineName;
        _thumbName = spawnData.ThumbName;
        _doubtIncPow = charData.doubtIncPow;

        CreateNarrativeController();
        _favorFacilTypeForHpn = _narrativeController.FacilTypeToWantWithHpn;

        _hasDrawnUniqueHpnOnDay = false;
    }
    
    /// <summary>
    /// Builds the animation controller first, then the action controller, each initialised with
    /// this unit. UNIQUE and STORY grades also get the unique-character effect. The narrative
    /// controller is created separately in BaseInit.
    /// </summary>
    public void CreateControllerExceptNarrative()
    {
        // 1. animation
        _animationController = new AnimationController();
        _animationController.Init(this);

        // 2. action
        _actionController = new ActionController();
        _actionController.Init(this);

        if (_grade == CharacterGrade.UNIQUE || _grade == CharacterGrade.STORY)
        {
            _animationController.ShowUniqueCharacterEffect();
        }
    }
    
    private void CreateNarrativeController()
    {
        _narrativeController = new NarrativeController();
        _narrativeController.Init(this);
    }

    #endregion

    #region # Update
    
    /// <summary>
    /// Advances animation and then action by dt. Both controllers must have been created by
    /// CreateControllerExceptNarrative.
    /// </summary>
    public void UpdateByTime(float dt)
    {
        UpdateControllers(dt);
    }
    
    void UpdateControllers(float dt)
    {
        // 1. animation
        _animationController.Update(dt);
        
        // 2. action
        _actionController.Update(dt);
    }

    public void RecordCharHud(CharacterHUD hud)
    {
        _hud = hud;
    }

    #endregion
    
    #region # Action

    #region ## Position
    
    public void SetupTilePosition(TileIndex targetTilePos)
    {
        _tilePosition = targetTilePos;
    }

    #endregion

    #region ## Occur Event && Battle 이벤트 관련

    /// <summary>
    /// Picks a facility BuildID through an ordered chain, where the first rule that matches wins.
    /// In stage mode, scripted stage and unit overrides and the story facility come first, followed
    /// by the unit-story facility, then the AE-buying case, then the attraction threshold, and
    /// finally a random roll by grade. Null means no preferred facility. Because of the roll, two
    /// reads can return different results.
    /// </summary>
    public string GetFacilityIDToWant {
        get {
            if(!StageView.Instance.IsFreeMode)
            {
                // week1_2 첫 스폰이벤트 / Birdgirl
                if(StageManager.Instance.CurWeekInitData.stageNumber == 2 && StageManager.Instance.TurnCount == 9) 
                {
                    if(_uName == "snakeR01") // 뱀 글램핑장고정 찾기
                    {
                        // Takes the first facility in the list ordered by UID for this unit's
                        // camp.
                        return InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp)[0].BuildID;
                    }
                }
                // 이커머스 대응 <-- 스폰 후 시설 고정하는 모든방법에 해당되도록~!
                if(StageManager.Instance.CurWeekInitData.stageNumber <= 2 && !StageManager.Instance.IsOccuredEvent("w02_stage_t3")) return null;

                // 스토리 유닛 / 0.3s -이펙트 켜지고-> 0.7s -숙소 찾기 시작-> 0.5s -숙소 잡고-> 0.2s -스토리-> 1.0s
                if(_uName == "chestnutR02_Chap" || _uName == "chestnutU01_Chap") // 28, 55 이장님
                {
                    var curThemeNum = RecordDataManager.Instance.CurThemeNum;
                    if(curThemeNum == 5 || curThemeNum == 11) return null;
                }
                (bool hasStory, string storyFacilId) = InnEventManager.Instance.GetFacilityIDToWant_ByStory(this);
                if(hasStory)
                {
                    return storyFacilId;
                }
            }

            // 고유 유닛 대화 스토리
            if(!String.IsNullOrEmpty(_narrativeController.FacilityIDToWantWithHpn))
            {
                return _narrativeController.FacilityIDToWantWithHpn;
            }

            // 일반 선호uid, 서폿 비주얼 끼고 서폿 보고 숙박하는 케이스 holodrum때처럼
            var facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
            // Applies only while the AE event controller is active: it returns the facility whose
            // type matches the event, or null if the board has none. When the controller is
            // inactive, the chain continues below.
            if(_actionController.SupFXsOnUnit?.Exists(x => x.SupType == SupportType.U_WANNABUY_AE) ?? false)
            {
                var aeCon = InnManagerOnStage.Instance.AniseEventCon;
                if(aeCon.IsActive)
                {
                    var aeFacil = facilTiles.Find(x => ((int)x.FacilityType) == aeCon.AeFacilType);
                    if(aeFacil != null) 
                    {
                        return aeFacil.BuildID;
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            // Uses the base _attrScore rather than CurAttrScore, so forced-entry effects do not
            // affect this check.
            if(_attrScore < RefTileMap.BasisScoreToEnter)
            {
                return null;
            }

            // 기본 선호 UID
            if(UnityEngine.Random.Range(0, 100) > DIConstants.UseFacilProbByGradeAtSpawn[(int)_grade]) return null;
            return facilTiles[UnityEngine.Random.Range(0, facilTiles.Count)].BuildID;
        }
    }
    
    /// <summary>
    /// Runs the entry sequence in order: portal check, portal effect during the EnterInn phase,
    /// popup, quest hook and OnEnterInn. It then admits the unit according to NoStayType, triggers
    /// any entry event, marks the unit Staying and hides its GameObject. JUST_NOSTAY takes neither
    /// admission branch but is still hidden and marked Staying.
    /// </summary>
    public void EnterInn(PeriodOfDay thisPeriod)
    {
        // 만약 스테이지 뷰가 바뀌었으면 아무런 효과 없이 나가기
        if(_isUseless) return;

        // 포탈 연출이 있는 경우 효과 켜고 효과가 끝나면 EnterInn 수행
        bool hasPortalHappened = InnManagerOnStage.Instance.CheckPortalAccidentOnEnterInn(this); // 미리 판단을 해야됨

        if(PhaseManager.Instance.CurrentType == PhaseType.EnterInn)
        {
            // A portal accident shows the effect on the opposite camp, so MOUNTAIN and SEASIDE swap.
            CampType refCampType = hasPortalHappened ? (_camp == CampType.MOUNTAIN ? CampType.SEASIDE : CampType.MOUNTAIN) :  _camp;
            InnManagerOnStage.Instance.ShowPortalEffectOnEnterInn(refCampType, this);
        }

        if(this.NoStayType != NoStayType.WANNA_BUY_AE)
        {
            // The AE-only buyer does not get the entry popup.
            EnterInnInfoPopup.Instance.ShowEnterInnPopup(_camp, true, () => { });
        }

        QuestManager.Instance.Check_ByBeforeEnterInn(this);

        OnEnterInn?.Invoke();
        
        // EventOrderProducer의 OccurSpecialEventBeforeCliecked 실행 간 switchStageView를 실행하면 참조할 수 없는 경우 대비
        if(_isUseless) return; 

        if (NoStayType == NoStayType.STAY)
        {
            InnManagerOnStage.Instance.AcceptVisitorWhenEnterInn(this, thisPeriod);
        }
        else if (NoStayType == NoStayType.WANNA_BUY_AE)
        {
            InnManagerOnStage.Instance.AcceptVisitorForOnlyBuyAE_WhenEnterInn(this, thisPeriod);
            InnManagerOnStage.Instance.ShowUsingFacilitiesForAeAndReflectUsingInfo(this, thisPeriod, () => { });
        }

        // enter 시 특수이벤트 hpn은 enter를 하면서 발생
        if(HasEnterHPN)
        {
            _actionController.OccurSpecHappeningOnEnter();
        }
        
        // Hiding the GameObject rather than destroying it keeps the unit alive while it stays.
        _readyToEnter = false;
        _state = CharStateInStage.Staying;
        gameObject.SetActive(false);

        if(StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
        else 
        {
            StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
    }
    
    /// <summary>
    /// Called when no room is left. It runs stage-specific quest failures and the generic reject
    /// checks, then raises OnGoAway rather than a separate event and destroys the unit.
    /// </summary>
    public void RejectInnByCapacity() // 방이 부족한 경우
    {
        if(!StageView.Instance.IsFreeMode)
        {
            // goal_t02s03_4 : 방이 꽉 찬 상황에서 딱 맞게 들어오게 할 수 없는 유닛이 등장함. Jump to target
            if(RecordDataManager.Instance.CurStageNum == 11 && _uName == "turtleN01_T03_Skin2") {
                QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
            }

            if(RecordDataManager.Instance.CurStageNum == 15)
            {
                // quest 실패 조건 // 초록 동그라미가 떴을 경우 바로 실패하는 조건 있음
                if(_actionController.SupFXsOnUnit.Exists(x => x.GenID.Contains("mse_pioneerFest_wantsToEnter_00") || x.GenID.Contains("mse_pioneerFest_wantsToEnter_01")) // wantToEnter
                && QuestManager.Instance.IsInProgressQuest("goal_t04s03_5"))
                {
                    QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t04s03_5");
                }
            }    
        }

        QuestManager.Instance.Check_RejectInnByCapacity(this, "GoAway");
        QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "GoAway");
        CommonMethods.CurThemeInfo.Check_RejectInnByCapacity(this, "Reject");

        OnGoAway?.Invoke();
        Destroy();
    }

    /// <summary>
    /// Leaves for any other reason. It is ignored if the unit is already useless and, unlike
    /// RejectInnByCapacity, runs only the unspecified-unit quest check.
    /// </summary>
    public void GoAway() // 기타 이유
    {
        if(_isUseless) return;

        // goal_t02s03_3 : 정자 유닛 그냥 보내기. Jump to target
        if(!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum == 11 && _uName == "turtleN01_T03_Skin2") {
            QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
        }

        QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "GoAway");

        OnGoAway?.Invoke();
        Destroy();
    }

    /// <summary>
    /// Each exit path invokes its callback before Destroy, so subscribers still see an intact unit.
    /// </summary>
    public System.Action OnEnterInn;
    public System.Action OnDie;
    public System.Action OnGoAway;
    public System.Action OnBattleReady;
    public System.Action OnBreakAway;

    /// <summary>
    /// Marks the unit as a battle participant without support. After that, Die reports its death as
    /// BATTLE.
    /// </summary>
    public void BattleReady()
    {
        _battleInfo = BattleInfo.NoSupport;

        OnBattleReady?.Invoke();
    }

    /// <summary>
    /// Raises OnBreakAway and destroys the unit with no quest checks.
    /// </summary>
    public void BreakAway()
    {
        OnBreakAway?.Invoke();
        Destroy();
    }

    /// <summary>
    /// Runs the death sequence as a coroutine on this object, after an initial delay of 0.2 s by
    /// default.
    /// </summary>
    public void DieOnStage(DeathType deathType, float delayTime = 0.2f)
    {
        StartCoroutine(PlayDieOnStage(deathType, delayTime));
    }

    /// <summary>
    /// Waits, records the death type, and plays a type-specific effect with a shake. Freezing waits
    /// the delay a second time. It then spawns the death effect 0.7 above the unit, runs the stage
    /// event hook, waits 0.4 s and calls Die. With the default delay, lightning takes 0.6 s in
    /// total and freezing 0.8 s.
    /// </summary>
    public IEnumerator PlayDieOnStage(DeathType deathType, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        _deathType = deathType;
        switch(deathType)
        {
            case DeathType.LIGHTNING:
                Transform vfxThunder = UILoader.SpawnByPath("Prefabs/Effects/VfxThunderboltOnStage");
                vfxThunder.transform.position = this.transform.position;
                vfxThunder.transform.localScale = Vector3.one;
                CFX_AutoDestructShuriken cFX_Thunder = vfxThunder.GetComponent<CFX_AutoDestructShuriken>();
                // The effect returns itself to the loader through the callback once it finishes.
                cFX_Thunder?.SetCallbackAction((goOfVfx) => UILoader.Despawn(goOfVfx.transform));
                _animationController.ShakeCharacter();

                break;
            case DeathType.FREEZING:
                Transform vfxFreezing = UILoader.SpawnByPath("Prefabs/Effects/VfxFreezingOnStage");
                vfxFreezing.transform.position = this.transform.position;
                vfxFreezing.transform.localScale = Vector3.one;
                CFX_AutoDestructShuriken cFX_Freezing = vfxFreezing.GetComponent<CFX_AutoDestructShuriken>();
                cFX_Freezing?.SetCallbackAction((goOfVfx) => UILoader.Despawn(goOfVfx.transform));
                _animationController.ShakeCharacter();
                yield return new WaitForSeconds(delayTime);
                break;
        }

        // 1. create 죽는 이펙트
        Transform vfx = UILoader.SpawnByPath("Prefabs/Effects/VfxUnitDeathOnStage");
        vfx.transform.position = this.transform.position + new Vector3(0, 0.7f, 0);
        vfx.transform.localScale = Vector3.one;
        CFX_AutoDestructShuriken cFX_AutoDestructShuriken = vfx.GetComponent<CFX_AutoDestructShuriken>();
        cFX_AutoDestructShuriken?.SetCallbackAction((goOfVfx) => UILoader.Despawn(goOfVfx.transform));

        if(!StageView.Instance.IsFreeMode)
        {
            InnEventManager.Instance.CheckEventBeforeUnitDie(_uName); // 이커머스 대비 위치 변경
        }

        // 2. 이펙트 살짝 나온 후 유닛 죽음
        yield return new WaitForSeconds(0.4f);
        Die();
    }

    /// <summary>
    /// Marks the unit useless and Dead. Any battle info other than NoBattle overrides the death
    /// type with BATTLE, including a type set by PlayDieOnStage. Quest hooks then run, OnDie fires
    /// and the unit is destroyed.
    /// </summary>
    public void Die()
    {
        _isUseless = true;
        _state = CharStateInStage.Dead;
        if(_battleInfo != BattleInfo.NoBattle)  // battle info가 전투 유닛으로 마크된 유닛이 죽을 경우 이를 리포트
        {
            _deathType = DeathType.BATTLE;
        }

        if(!StageView.Instance.IsFreeMode)
        {
            // goal_t02s03_3 : 정자 유닛 죽이기. Jump to target
            if(RecordDataManager.Instance.CurStageNum == 11 && _uName == "turtleN01_T03_Skin2") {
                QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
            }   
        }

        QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "Die");
            
        OnDie?.Invoke();
        Destroy();
    }

    // 체크아웃 관련
    public void CheckOut(float delay = 0f)
    {
        Destroy();
    }

    /// <summary>
    /// Common teardown. It marks the unit useless and removes it from CharacterManager; in free
    /// mode the departure count is never added, otherwise isNeedUpdatdDB decides. It then destroys
    /// both controllers, detaches any arrival indicator and returns the transform to
    /// CharacterResourceLoader.
    /// </summary>
    public void Destroy(float delay = 0f, bool isNeedUpdatdDB = true)
    {
        if(!_isUseless) _isUseless = true;

        if(StageView.Instance.IsFreeMode)
        {
            CharacterManager.Instance.RemoveCharacter(this, isAddedDepartureCount:false);
        }
        else CharacterManager.Instance.RemoveCharacter(this, isAddedDepartureCount:isNeedUpdatdDB);
        _actionController.Destroy();
        _animationController.Destroy();
        ArrivalIndicator foundIndicator = ArrivalIndicatorManager.Instance.Find(this);
        if(foundIndicator != null)
        {
            foundIndicator.Detach();
        }

        CharacterResourceLoader.Instance.Despawn(this.transform);
        // This call goes to the UnityEngine.Object.Destroy overload and removes this component; it
        // does not re-enter this method.
        Destroy(this);
    }

    #endregion

    #region ## 다시 재정비 중..
    
    public void BeReadyToEnter(bool readyToEnter)
    {
        _readyToEnter = readyToEnter;
    }

    public void SetBeGoPast(bool beGoPast)
    {
        _beGoPast = beGoPast;
    }

    /// <summary>
    /// Runs the quest check only on the first call, and later calls do nothing.
    /// </summary>
    public void GoPast()
    {
        if(_isGoPast == false)
        {    
            // goal_t02s03_3 : 정자 guestbook 주지 않고 보내기. 통과 퀘스트도 실패. Jump to target
            QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "GoPast");

            _isGoPast = true;
        }
    }

    #endregion

    /// <summary>
    /// Before an effect is removed, any level of the wheel skill switches the animation to
    /// Idle_front without returning to the previous state. A coldness effect turns the coldness
    /// visual off.
    /// </summary>
    public void ShowingBeforeRemovingSupEffect(SupportEffect supportEffect)
    {
        string skillUName = supportEffect.RefSkillUName;

        if (
            skillUName == "mSkill_Inn_Wheel"
            || skillUName == "mSkill_Inn_Wheel_lv2"
            || skillUName == "mSkill_Inn_Wheel_lv3"
        )
        {
            AnimationController.ChangeState(AnimationStateType.Idle_front, returnToPrevType: false);
        }
        else if (supportEffect.SupType == SupportType.U_COLDNESS)
        {
            _animationController.ShowColdnessEffect(false);
        }
    }

    #endregion

    #region Battle

    /// <summary>
    /// A supported unit gets FriendlySupport and one favor point, with the drawable step updated.
    /// Otherwise the unit is marked NoSupport.
    /// </summary>
    public void BeAffectedBattleInfoAfterBattleEnd(bool isSupported)
    {
        if(isSupported)
        {
            _battleInfo = BattleInfo.FriendlySupport;
            AddFavorScore(1, updateDrawbleHpnStep:true);
        }
        else 
        {
            _battleInfo = BattleInfo.NoSupport;
        }
    }

    /// <summary>
    /// Scales the raw amount by _doubtIncPow as a percentage, adds it and clamps the result to
    /// -60..60. For example, 10 at 150 becomes 15, and a doubt of 50 rises to 65 and is clamped to
    /// 60. It returns the scaled amount, not the new doubt.
    /// </summary>
    private int AddDoubtInstant(int value)
    {
        // 유닛별 성향 적용 
        value = Mathf.RoundToInt(value * _doubtIncPow * 0.01f);
        
        // 범위 적용
        _doubtInstant += ((sbyte)value);
        _doubtInstant = (sbyte)Math.Max(Math.Min((int)_doubtInstant, 60), -60);

        return value;
    }

    #endregion


    // check-in    
    public void SetRejectedInn(bool isTrue)
    {
        _isRejected = isTrue;
    }
    
    /// <summary>
    /// Spawns the support effect as a child at the unit's scaled bounding-box height. It plays a
    /// sound chosen by skill name: FoodStall is silent and unknown or null names use the default.
    /// It then shows talk balloons for every current effect.
    /// </summary>
    public void ShowSupportEffect(string skillUName)
    {
        CharacterInStage unit = this;

        float height = unit.BoundingBox.height * unit.transform.localScale.y;
        Transform effect = UILoader.SpawnByPath("Prefabs/Effects/VfxUnitSupportFx");
        effect.SetParent(unit.transform);
        effect.localPosition = new Vector3(0, height, 0);
        effect.localScale = new Vector3(1, 1, 1);
        
        // 소리
        // 서폿 FX 변경에 따른 추가
        if (skillUName?.Contains("mSkill_Inn_Handout") == true)
            SoundManager.Instance.PlaySoundByName("sfx_addSupFx_handout");
        else if (skillUName?.Contains("mSkill_Inn_FoodStall") == true) { }
        else if (skillUName?.Contains("mSkill_Inn_Wheel") == true)
            SoundManager.Instance.PlaySoundByName("sfx_addSupFx_innwheel");
        else SoundManager.Instance.PlaySoundByName("sfx_addSupFx");

        _animationController.ShowTalkBallonAboutAllSupFXs();
    }
    
    /// <summary>
    /// True when any quest marked on the unit is about avoiding battle.
    /// </summary>
    public bool HasMarkedForNoBattle { 
        get { 
            var quests = _actionController.MarkedQuestsOnUnit;
            var target = quests.Find(x => x.IsAboutNoBattle);
            return target != null;
        }
    }

    #region 유닛 정보 / 일반 lsn / 숙박 / 교감 / 선호 / 체크인 / 상호작용 등 이슈 뭉치

    //* 20240402~0520, 각종 유닛 정보 / 일반 lsn / 숙박 / 교감 / 선호 / 체크인 / 상호작용 등 이슈 뭉치
    public void RecordUsingFacilitiesInfo(sbyte facilityPos, int intPeriod)
    {
        _useFacilPosPerPeriod[intPeriod] = facilityPos;
    }

    /// <summary>
    /// Records the room and the period of check-in, and gives one favor point.
    /// </summary>
    public void RecordChekinRoomInfo(sbyte roomPos)
    {
        _chkInRoomPos = roomPos;
        _chkInPeriod = CurPeriod;

        AddFavorScore(1, updateDrawbleHpnStep:true);
    }

    public PeriodOfDay CheckInPeriod
        { get { return _chkInPeriod; }}

    /// <summary>
    /// For example, with check-in room 5, a slot holding 5 returns false (StayedRoomTile is true),
    /// 2 returns true and -1 returns false.
    /// </summary>
    public bool UsedFacilTile(int intPeriod)
    {
        return _useFacilPosPerPeriod[intPeriod] != -1 && _useFacilPosPerPeriod[intPeriod] != _chkInRoomPos;
    }

    public bool StayedRoomTile(int intPeriod)
    {
         return _useFacilPosPerPeriod[intPeriod] == _chkInRoomPos;
    }

    public sbyte FindFacilPos(int intPeriod)
    {
        return _useFacilPosPerPeriod[intPeriod];
    }

    // 2024.08.26 - 식당 퀘스트 회귀
    public void InitFacilIdToWantFromSpawnData()
    {
        _facilityIDToWant = GetFacilityIDToWant; // 고정 or 방랑유닛 or 이벤트 유닛
    }

    // 유닛 스토리 관련
    public bool HasUniqueHpn
    {
        get
        {
            if(StageView.Instance.IsFreeMode || !_narrativeController.HasPossibleUnitHpn) 
                return false;
            else return true;
        }
    }

    public void MarkDrawnUniqueHpn()
    {
        _hasDrawnUniqueHpnOnDay = true;
    }

    /// <summary>
    /// Only UNIQUE units qualify, at most once per day as tracked by MarkDrawnUniqueHpn. At night
    /// the unit must also be Staying.
    /// </summary>
    public bool IsDrawbleUniqueHpnInStaying
    {
        get
        {
            if(_grade != CharacterGrade.UNIQUE)
            {
                return false;
            }
            if(_hasDrawnUniqueHpnOnDay == true)
            {
                return false;
            }
            if(CurPeriod == PeriodOfDay.NIGHT && _state != CharStateInStage.Staying)
            {
                return false;
            }
            
            return true;
        }
    }

    /// <summary>
    /// Reads the period from the free-mode manager or the stage manager, matching the current view.
    /// </summary>
    private PeriodOfDay CurPeriod
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.CurPeriodOfDay;
            }
            else
            {
                return FM_StageManager.Instance.CurPeriod;
            }
        }
    }

    /// <summary>
    /// Does nothing when HasUniqueHpn is false, so free mode never triggers unit stories.
    /// </summary>
    public void OccurUniqueHpn(int intPeriod)
    {
        if(!HasUniqueHpn) return;

        _narrativeController.OccurUnitHpn(intPeriod);
    }

    // #0309_2 수정완료, 자유 모드에서는 필요없는 기능
    public void AddFavorScore(sbyte value, bool updateDrawbleHpnStep)
    {
        if(StageView.Instance.IsFreeMode) 
        {
            return;
        }

        if(_grade != CharacterGrade.RARE && _grade != CharacterGrade.UNIQUE) // 만족도 시스템을 도입한 스테이지 밖으로 끌어내어서 체크인 퀘스트 실패 버그 해결
        {
            return;
        }

        if(CurFavorRank == FavorRank.LOVE) return; // 실질 제한 걸기 

        _favorScore += value;

        sbyte minValue = _narrativeController.LimitedFavorScore((int)CurFavorRank);
        sbyte maxValue = _narrativeController.LimitedFavorScore((int)CurFavorRank + 1);

        if(_favorScore <= minValue)
        {
            _favorScore = minValue;
        }
        else if(_favorScore >= maxValue)
        {
            _favorScore = maxValue;
        }
        
        _narrativeController.UpdateFavorConditions(updateDrawbleHpnStep);
    }

    /// <summary>
    /// UNIQUE only. The band comes from the cleared story step rather than the favor rank: with
    /// step 2, a main story gives rank 2 and any other gives rank 1. The result is clamped into
    /// that band, and the drawable step is not updated.
    /// </summary>
    public void AddFavorScoreByUniqueAdvHpn(sbyte value, string refHpnCaseName)
    {
        if (StageView.Instance.IsFreeMode) return;
        if (_grade != CharacterGrade.UNIQUE) return;

        bool isMainHpn = _narrativeController.IsMainHpnOnThisStep(refHpnCaseName, _clearedUnitHpnStep);

        int rank = ClearedUnitHpnStep + (isMainHpn ? 1 : 0) - 1;
        sbyte minValue = _narrativeController.LimitedFavorScore(rank);
        sbyte maxValue = _narrativeController.LimitedFavorScore(rank + 1);

        _favorScore += value;

        if (_favorScore <= minValue)
        {
            _favorScore = minValue;
        }
        else if (_favorScore >= maxValue)
        {
            _favorScore = maxValue;
        }
        _narrativeController.UpdateFavorConditions(updateDrawbleHpnStep: false);
    }

    /// <summary>
    /// False before period 3. After that it is true only if none of periods 0 to 2 used a facility
    /// tile other than the check-in room.
    /// </summary>
    public bool ReachPity { get {  // 1주만에 만족도 pity에 도달 가능하니 수정하지 말 것
            if((int)CurPeriod < 3) return false;

            for (int i = 0; i < 3; i++)
            {
                if(UsedFacilTile(i)) return false;   // 하나라도 시설 이용한 날이 있으면 false
            }
            return true;
        } 
    }

    /// <summary>
    /// Looks up the maximum story favor for this unit's grade.
    /// </summary>
    public sbyte GetMaxFavorScore { get { 
        return DIConstants.MaxFavorScore_Story((int)this.Grade);
    } }

    // 과거용, 현재 미사용 중
    public (bool hasEnoughFavor, bool hasClearedHpn) FindUnlockStoryProgressInfo(FavorRank targetRank)
    {
        int targetStep = (int)targetRank + 1;
        return (_narrativeController.HasEnoughFavorForUnlockStory(targetStep), _narrativeController.HasClearedHpnForUnlockStory(targetStep));
    }

    public bool HasUnlockedStory(int targetStep)
    {
        // 이전에 행사로 인한 currentStep으로 스토리 비교가 되지 않아 HpnStep으로 변경하였음.
        // hpn 역시 고유 헌터 전용 이야기임
        return  _narrativeController.HasUnlockedStory(targetStep);
    }

    // supple
    public bool HasSupFX(int intSupType)
    {
        return _actionController.SupFXsOnUnit.Exists(x => (int)x.SupType == intSupType);
    }
    
    public bool HasSupFX(string supFxUName)
    {
        return _actionController.SupFXsOnUnit.Exists(x => x.UName == supFxUName);
    }

    /// <summary>
    /// Checks the highest level first, so the deepest unlocked story wins.
    /// </summary>
    public PsUnlockLV GetCurUnlockedPsStoryLevel
    {
        get
        {
            if(HasUnlockedStory(3)) return PsUnlockLV.PS3;
            if(HasUnlockedStory(2)) return PsUnlockLV.PS2;
            if(HasUnlockedStory(1)) return PsUnlockLV.PS1;
            return PsUnlockLV.NONE;
        }
    }

    /// <summary>
    /// True only for a Staying unit. In stage mode it is false while the event manager reports the
    /// unit as one of several guests staying today.
    /// </summary>
    public bool ReadyToCheckOut {
        get { // 방이 많은 경우, 하루에 여러명이 숙박하는 경우가 생겨 오류 해소~
            if(!StageView.Instance.IsFreeMode && InnEventManager.Instance.IsMultiStayGuestAtTodayOnStage(_uName)) return false;
            if(_state == CharStateInStage.Staying) return true;
            return false;
        }
    }

    /// <summary>
    /// A returned type of -1 records nothing. Otherwise the cleared step goes up by one and the new
    /// variant type is stored at the returned index.
    /// </summary>
    public void RecordClearedUnitHpn(string hpnItemName)
    {
        // 고유 헌터 스토리 보유 여부 체크
        bool hasHpn = _narrativeController.HasUnlockedStory(_clearedUnitHpnStep + 1);

        // 클리어 hpn 누적 및 오픈 hpn 타입 기록
        (sbyte index, sbyte type) record = _narrativeController.RecordClearedUnitHpn(hpnItemName);
        sbyte targetIndex = record.index;
        sbyte newType = record.type; // 겔럭시 유닛 분기 시 다른 내용의 스토리가 출력됨.
        // 유닛 스토리 도큐먼트 분기를 위한 변형 값 기록
        if(newType != -1)
        {
            _clearedUnitHpnStep = (sbyte)(_clearedUnitHpnStep + 1);
            _varUnitHpnType[targetIndex] = newType;
        }
    }
    
    public void RecordSpentGoldAtDay(int costValue)
    {
        _spentGoldAtDay += costValue;
    }

    /// <summary>
    /// A true argument extends the current streak, and false ends it.
    /// </summary>
    public void SetStuckLen(bool isStuck)
    {
        if(isStuck)
        {
            _stuckLen++;
        }
        else 
        {
            _stuckLen = 0;
        }
    }

    /// <summary>
    /// Looks up this unit's tile in its own camp on the active tile map.
    /// </summary>
    public TileType CurTileType
    {
        get
        {
            return (this.RefTileMap.GetTile(_camp, _tilePosition)).type;
        }
    }

    /// <summary>
    /// Selects the free-mode or stage tile map according to the current view. WantToEnter and the
    /// movement rules read their thresholds from here.
    /// </summary>
    private TileMap RefTileMap
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;
        }
    }

    #endregion

}
