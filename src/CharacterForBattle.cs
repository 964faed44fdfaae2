/*
 * A unit in the battle scene. It is built either as a friendly unit from a stage character or as
 * an NPC from character data. It tracks its effective camp, which a skill can switch, and its
 * damage against a max HP adjusted by support effects. It also keeps a doubt log and its support
 * effects. Its Spine animations run through battle end (win, die, disappear) to cleanup in
 * Destroy. For friendly units, pointer events show an outline, HUD stats and a tooltip. A
 * polymorphing NPC is linked to another unit through _relatedBtUnit and forwards doubt changes and
 * battle-end outcomes to it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Spine.Unity;
using Spine;

public class CharacterForBattle : MonoBehaviour
{
    /// <summary>
    /// Serialized so it shows in the Inspector; both Init overloads overwrite it, from the body's
    /// spawn ID or from the data name plus index.
    /// </summary>
    [SerializeField] private string _battleID;

    private CharacterInStage _body;
    private SkeletonAnimation _skeletonAnimation;

    private CampType _camp;
    /// <summary>
    /// Camp this unit fights for while _tookSide is set; the Camp property returns it instead of
    /// _camp.
    /// </summary>
    private CampType _supportingCamp;

    /// <summary>
    /// Base attack from Init; InitCommon copies it into _curAtkPower, the value CurCombatPower
    /// exposes.
    /// </summary>
    private int _atkPower;
    private int _curAtkPower;

    private int _maxHP;

    private string _refSkillUNameForNPC;

    private int _indexForNpcBattleId;

    /// <summary>
    /// Support effects on this unit; MaxHP and DoubtValue read it on every access, and AddSupEffect
    /// keeps GenIDs distinct.
    /// </summary>
    private List<SupportEffect> _supFxOnMe;

    /// <summary>
    /// Doubt contributions keyed by source; DoubtValue sums the values. Friendly units start with
    /// one EnterBattle entry, NPCs with none.
    /// </summary>
    private Dictionary<string, int> _logForChangeOfDoubt;

    /// <summary>
    /// For a polymorphing NPC, the unit it stands in for; doubt changes and battle-end outcomes are
    /// forwarded to it.
    /// </summary>
    private CharacterForBattle _relatedBtUnit;

    /// <summary>
    /// Damage accumulated since InitCommon; current HP is never stored, only this total compared
    /// against MaxHP.
    /// </summary>
    private int _totalDamage;

    private bool _tookSide;
    /// <summary>
    /// _isDead is set by the Die coroutine after its delay; _beDied is set as soon as damage
    /// reaches MaxHP or ToBeDied is called.
    /// </summary>
    private bool _isDead;
    private bool _beDied;

    private bool _isNPC;
    private bool _isEnabled;

    private BattleCharacterHUD hud;

    /// <summary>
    /// Raised by Die for friendly units after the delay; OnBattleWin is raised by BattleWin and
    /// BeGetUp.
    /// </summary>
    public System.Action<CharacterForBattle> OnDied;
    public System.Action OnBattleWin;

    private OutlineFx.OutlineFx _characterOutline;

    // 참조 Getter
    public CharacterInStage Body { get { return _body; } }
    public bool IsNPC { get { return _isNPC; } }
    public string BattleID { get { return _battleID; } }
    public int CurCombatPower { get { return _curAtkPower; } }
    public bool IsDead { get { return _isDead; } }
    public bool BeDied { get { return _beDied; } }
    public bool IsEnabled { get { return _isEnabled; } }
    public string RefSkillUNameForNPC { get { return _refSkillUNameForNPC; } }
    public List<SupportEffect> SupFxOnMe { get { return _supFxOnMe; } }
    public int MaxHP
    {
        get
        {
            // Sup 보정
            int maxHP = _maxHP;
            // Effects apply in list order, each percentage on the running total, with a floor of 1
            // after each token effect. Example: 10 with +50% gives 10 + 10*50/100 = 15, then a
            // flat down of 20 gives -5, clamped to 1.
            foreach (SupportEffect supFx in _supFxOnMe)
            {
                if (supFx.SupType == SupportType.BT_U_TOKEN_UP || supFx.SupType == SupportType.BT_U_TOKEN_DOWN)
                {
                    var ret = CommonMethods.ConvertSupParamToInt(supFx.Param);
                    int supValue = supFx.SupType == SupportType.BT_U_TOKEN_UP ? ret.value : -1 * ret.value;
                    if (ret.isPercentage)
                        maxHP += maxHP * supValue / 100;
                    else
                        maxHP += supValue;

                    maxHP = Mathf.Max(1, maxHP);
                }
            }
            return maxHP;
        }
    }
    public CampType Camp
    {
        get
        {
            // A unit that took a side through ChangeSideForSupportBySkill reports the supporting
            // camp until CancelChangingSide clears _tookSide.
            if (_tookSide)
                return _supportingCamp;
            return _camp;
        }
    }
    public int DoubtValue
    {
        get
        {
            // Any BT_U_NODOUBT effect zeroes doubt regardless of the log; otherwise all logged
            // values are summed, so an NPC's empty log gives 0.
            if (SupFxOnMe.Exists(x => x.SupType == SupportType.BT_U_NODOUBT))
                return 0;

            return _logForChangeOfDoubt.Sum(x => x.Value);
        }
    }

    // 아군 캐릭터 초기화
    public void Init(CharacterInStage body)
    {
        // Friendly setup copies stats from the stage body, seeds the doubt log, spawns the HUD and
        // wires pointer events and the outline. No animation is set here; OnEnable starts it after
        // a delay because _isNPC is false.
        _body = body;

        _camp = body.Camp;
        _atkPower = body.CurCombatPower;
        _maxHP = body.MaxHp;
        _battleID = body.SpawnID;

        _isNPC = false;
        _logForChangeOfDoubt = new Dictionary<string, int>();
        _logForChangeOfDoubt.Add("EnterBattle", DIConstants.DoubtVarAtBattleBegin);

        // The HUD is parented to this unit so it follows it, and Destroy despawns it separately.
        Transform dialogTooltip = UILoader.SpawnByPath("Prefabs/UI/InGame/Character/BattleCharacterHUD");
        dialogTooltip.SetParent(this.gameObject.transform);
        dialogTooltip.localPosition = Vector3.zero;
        dialogTooltip.localScale = new Vector3(0.03f, 0.03f, 0.03f);
        hud = dialogTooltip.GetComponent<BattleCharacterHUD>();
        hud.Init();

        // Needs an EventTrigger already on this object; CreateEventTrigger only adds entries to
        // it.
        CreateEventTrigger();

        InitCommon();

        // Reuses an existing outline component so repeated Init calls on the same object do not
        // add a second one.
        if (this.GetComponent<OutlineFx.OutlineFx>() == null)
            _characterOutline = this.gameObject.AddComponent<OutlineFx.OutlineFx>();
        else
            _characterOutline = this.gameObject.GetComponent<OutlineFx.OutlineFx>();

        // The outline starts transparent; pointer enter gives it the grade color.
        HideStrokeByGradeColor();
    }

    // 적 캐릭터 초기화
    public void Init(CharacterData baseData, int numForID = 0)
    {
        // Enemy setup has no stage body, so the HUD, pointer handlers and outline are not wired.
        // The battle ID joins the data name and index, e.g. uName "abc" with numForID 2 gives
        // "abc_2"; the index also offsets sorting order in SetAnimation.
        _body = null;

        _camp = baseData.camp;
        _atkPower = baseData.atk;
        _maxHP = baseData.hp;
        _battleID = string.Format("{0}_{1}", baseData.uName, numForID);

        _isNPC = true;
        _indexForNpcBattleId = numForID;

        _supportingCamp = CampType.NONE;

        // Left empty, so DoubtValue is 0; ChangeDoubtLog on an NPC never writes here.
        _logForChangeOfDoubt = new Dictionary<string, int>();
        // 의심은 적용되지 않음

        InitCommon();
    }

    private void InitCommon()
    {
        // Shared reset for both Init overloads: clears death flags, damage and support effects and
        // re-enables the unit. NPCs get their animation at once; friendly units get it from
        // OnEnable.
        _isDead = false;
        _beDied = false;
        _isEnabled = true;
        _curAtkPower = _atkPower;
        _totalDamage = 0;
        _supFxOnMe = new List<SupportEffect>();

        if (_isNPC)
            SetAnimation();

        // Activating the object fires OnEnable if it was inactive, which starts the delayed
        // animation for friendly units.
        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // Runs on every activation, including when CancelApplyPolymorph re-activates a unit, so a
        // friendly unit returns to looping idle 0.2 seconds later.
        if (!_isNPC)
            StartCoroutine(InitAnimation());
    }

    private IEnumerator InitAnimation()
    {
        yield return new WaitForSeconds(0.2f);
        SetAnimation();
    }

    private void SetAnimation()
    {
        // Fetches the SkeletonAnimation component on each call; the other animation methods rely
        // on this having run first.
        _skeletonAnimation = this.GetComponent<SkeletonAnimation>();
        _skeletonAnimation.state.SetAnimation(0, "idle", true);

        // Facing uses _camp, not Camp; a side change is applied separately by FlipNPCWhenTookSide.
        if (_camp == CampType.SEASIDE)
            _skeletonAnimation.skeleton.ScaleX = -1;
        else
            _skeletonAnimation.skeleton.ScaleX = 1;

        // Sorting Layer, Order
        int sortingOrder = 5;
        // Sorting order starts at 5. Friendly units add lane mod 3 (lane 4 gives 6), and NPCs add
        // their numForID index.
        if (_body != null)
        {
            int indexForLane = _body.TilePosition.lane % 3; // 0,1,2
            sortingOrder += indexForLane;
        }
        else
        {
            sortingOrder += _indexForNpcBattleId;
            sortingOrder += this._battleID.Contains("innBarrier01") ? 0 : 0;
        }

        // Moves the unit to the UI layer and sorting layer and renders it only inside a sprite
        // mask.
        this.gameObject.layer = LayerMask.NameToLayer("UI");

        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "UI";
        meshRenderer.sortingOrder = sortingOrder;

        _skeletonAnimation.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

        // Plays at four times speed until a later call such as Moribund or Die sets it back to 1;
        // Update(0f) applies the first idle pose immediately.
        this._skeletonAnimation.timeScale = 4.0f;
        this._skeletonAnimation.Update(0f);
    }

    public void SetRefSkillUName(string skillUName)
    {
        // Ties the NPC to a skill and disables it until ChangeSideForSupportBySkill enables it.
        _refSkillUNameForNPC = skillUName;
        _isEnabled = false;
    }

    public void ChangeSideForSupportBySkill(CampType supportingCamp)
    {
        // Enables the unit and switches its effective camp; FlipNPCWhenTookSide then faces an NPC
        // by the new camp.
        _isEnabled = true;

        _tookSide = true;
        _supportingCamp = supportingCamp;

        FlipNPCWhenTookSide();
    }

    public void CancelChangingSide()
    {
        // Disables the unit and drops the side switch, so Camp returns _camp again and an NPC is
        // faced back.
        _isEnabled = false;

        _tookSide = false;

        FlipNPCWhenTookSide();
    }

    public void ApplyPolymorph(CharacterForBattle targetBtUnit)
    {
        // Only NPCs can polymorph. The target's effective Camp is taken first, then its position
        // and body, so this unit stands in for the target while the target is disabled and hidden.
        if (!_isNPC)
            return;

        _relatedBtUnit = targetBtUnit;

        // 진영 바꾸기
        ChangeSideForSupportBySkill(_relatedBtUnit.Camp);

        // 수정된 포지션
        this.transform.localPosition = _relatedBtUnit.transform.localPosition;

        // BtUnit 캐릭터 정보 복사
        this._body = _relatedBtUnit.Body;

        // 타겟 isEnabled 처리
        _relatedBtUnit._isEnabled = false;

        // 활성화, 비활성화
        this.gameObject.SetActive(true);
        _relatedBtUnit.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverses ApplyPolymorph for NPCs. With onBattleEnd true the target link is kept, so
    /// BattleWin and Die can still forward to it and clear it themselves.
    /// </summary>
    public void CancelApplyPolymorph(bool onBattleEnd = false)
    {
        if (!_isNPC)
            return;

        // 진영 돌려놓기
        CancelChangingSide();

        // 타겟 isEnabled 복원
        _relatedBtUnit._isEnabled = true;

        // 활성화, 비활성화
        _relatedBtUnit.gameObject.SetActive(true);
        this.gameObject.SetActive(false);

        if (!onBattleEnd)
            _relatedBtUnit = null;
    }

    public void ChangeDoubtLog(string key, int variable, bool isAdd)
    {
        // An NPC has no doubt of its own: changes go to the polymorph target if there is one and
        // are otherwise dropped.
        if (_isNPC)
        {
            // Npc 일 때
            // 폴리모프중인 대상의 Doubt 바꾸기
            if (_relatedBtUnit != null)
                _relatedBtUnit.ChangeDoubtLog(key, variable, isAdd);
        }
        else
        {
            // 일반 캐릭터 일 때
            if (isAdd)
            {
                // Dictionary.Add throws if the key already exists, so a source key must be removed
                // before it is added again; removing a missing key does nothing.
                _logForChangeOfDoubt.Add(key, variable);
            }
            else
            {
                _logForChangeOfDoubt.Remove(key);
            }
        }
    }

    public bool ReduceHPAndCheckDeath(int damage)
    {
        // Damage is cumulative and compared against MaxHP as recomputed with the current support
        // effects, e.g. MaxHP 10 with hits of 4 then 6 returns false, then true. Only _beDied is
        // set; _isDead waits for Die.
        _totalDamage += damage;

        if (MaxHP <= _totalDamage)
        {
            _beDied = true;
            return true;
        }

        return false;
    }

    private void Update()
    {

    }

    public void Destroy()
    {
        // Unregisters from BattleManager first, then clears pointer triggers. NPCs just go back to
        // the character loader; friendly units also report death to their body and leave a death
        // effect when flagged dead.
        BattleManager.Instance.UpdateBTCharListWhenBTCharDestroy(this);
        this.GetComponent<EventTrigger>().triggers.Clear();

        if (IsNPC)
        {
            _skeletonAnimation = null;
            CharacterResourceLoader.Instance.Despawn(this.transform);
            return;
        }

        if (_isDead || _beDied)
        {
            _body.Die();
            InnManagerOnStage.Instance.AddBlackMarketEventCount(this);

            // 사망 연출 생성
            Component vfxComponent = UILoader.SpawnByPath("Prefabs/Effects/VfxUnitDeath");
            // The effect despawns itself through the auto-destruct callback when it finishes.
            vfxComponent.transform.position = this.transform.position;
            vfxComponent.transform.localScale = Vector3.one * 0.25f;
            CFX_AutoDestructShuriken vfxselfdestruct = vfxComponent.GetComponent<CFX_AutoDestructShuriken>();
            vfxselfdestruct?.SetCallbackAction((callbacked_go) =>
            {
                UILoader.Despawn(callbacked_go.transform);
            });
        }

        _body = null;

        _skeletonAnimation = null;

        // The HUD is despawned separately because it was spawned through UILoader.
        UILoader.Despawn(hud.transform);
        CharacterResourceLoader.Instance.Despawn(this.transform);
        // With an argument this resolves to UnityEngine.Object.Destroy and removes only this
        // component after the transform is despawned.
        Destroy(this);
    }

    public void Moribund()
    {
        // Returns to normal speed before the looping moribund animation; NPCs whose IDs contain
        // one of the listed names disappear instead.
        _skeletonAnimation.timeScale = 1.0f;
        if (IsNPC && System.Array.Exists(new string[] { "innCleanup", "innDebuffFog", "innAmnesia" }, x => _battleID.Contains(x)))
        {
            Disappear();
            return;
        }
        _skeletonAnimation.state.SetAnimation(0, "moribund", true);
    }

    public void BattleEnd(bool isAlive, float delayTime)
    {
        // Each outcome runs as a coroutine, so its animation starts after delayTime seconds.
        if (isAlive)
        {
            StartCoroutine(BattleWin(delayTime));
        }
        else
        {
            StartCoroutine(Die(delayTime));
        }
    }

    public IEnumerator BattleWin(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // A polymorphing NPC first restores its target, lets the target play its own win with no
        // delay, then drops the link.
        if (_isNPC)
        {
            if (_relatedBtUnit != null)
            {
                CancelApplyPolymorph(true);
                _relatedBtUnit.StartCoroutine(_relatedBtUnit.BattleWin(0));

                _relatedBtUnit = null;
            }

            // The NPC's reaction depends on which name its battle ID contains; an ID that matches
            // none of the lists keeps its current animation.
            string[] victoryNpcIds = new string[] { "innGuard", "innButter" };
            string[] moribundNpcIds = new string[] { "innBarrier" };
            string[] disappearNpcIds = new string[] { "innPolymorph", "innCleanup" };

            if (System.Array.Exists(victoryNpcIds, x => _battleID.Contains(x)))
            {
                _skeletonAnimation.timeScale = 1.0f;
                _skeletonAnimation.state.SetAnimation(0, "victory", true);
            }
            else if (System.Array.Exists(moribundNpcIds, x => _battleID.Contains(x)))
            {
                _skeletonAnimation.state.SetAnimation(0, "moribund", true);
            }
            else if (System.Array.Exists(disappearNpcIds, x => _battleID.Contains(x)))
            {
                Disappear();
            }
        }
        else
        {
            // Friendly units push their results back to the stage body before the looping victory
            // animation and OnBattleWin.
            TransmitBattleInfoToBody();

            _skeletonAnimation.timeScale = 1.0f;
            _skeletonAnimation.state.SetAnimation(0, "victory", true);

            OnBattleWin?.Invoke();
        }
    }

    public IEnumerator Die(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // _isDead is set only after the delay; Destroy checks it together with _beDied.
        _isDead = true;
        if (_isNPC)
        {
            if (_relatedBtUnit != null)
            {
                CancelApplyPolymorph(true);
                _relatedBtUnit.StartCoroutine(_relatedBtUnit.Die(0));

                _relatedBtUnit = null;
            }

            Disappear();
        }
        else
        {
            // Friendly units keep their current animation, and OnDied listeners handle the rest.
            _skeletonAnimation.timeScale = 1.0f;
            OnDied?.Invoke(this);
        }
    }

    public void Appear()
    {
        // Plays the one-shot appear animation at normal speed for NPCs; friendly units ignore it.
        if (!IsNPC)
            return;

        _skeletonAnimation.timeScale = 1.0f;
        _skeletonAnimation.state.SetAnimation(0, "appear", false);
    }

    private void Disappear()
    {
        if (IsNPC)
        {
            // The animation is chosen first, with barrier and polymorph IDs playing die instead
            // when _beDied is set. Complete is attached to the final track entry, so the object is
            // hidden and destroyed only after that animation ends.
            TrackEntry te = _skeletonAnimation.state.SetAnimation(0, "disappear", false);
            if (System.Array.Exists(new string[] { "innBarrier", "innPolymorph" }, x => _battleID.Contains(x)))
            {
                if (_beDied)
                    te = _skeletonAnimation.state.SetAnimation(0, "die", false);
                else
                    te = _skeletonAnimation.state.SetAnimation(0, "disappear", false);
            }

            te.Complete += (entry) =>
            {
                this.gameObject.SetActive(false);
                Destroy();
            };
        }
        else
        {
            // Friendly units skip the animation and are removed at once.
            this.gameObject.SetActive(false);
            Destroy();
        }
    }

    public void BeGetUp()
    {
        if (IsNPC)
            return;

        // Puts a friendly unit back to looping idle and raises OnBattleWin as if it had won.
        _skeletonAnimation.state.SetAnimation(0, "idle", true);
        OnBattleWin?.Invoke();
    }

    public void ToBeDied()
    {
        // Marks death without damage; Destroy and Disappear read this flag.
        _beDied = true;
    }

    private void FlipNPCWhenTookSide()
    {
        if (!_isNPC)
            return;

        // Unlike SetAnimation, facing here follows the effective Camp.
        if (Camp == CampType.SEASIDE)
            _skeletonAnimation.skeleton.ScaleX = -1;
        else
            _skeletonAnimation.skeleton.ScaleX = 1;
    }

    private void TransmitBattleInfoToBody()
    {
        // Skipped for dead units and NPCs. The body is told whether this unit ended on the camp
        // BattleManager reports as friendly by direct support.
        if (_isDead || _isNPC)
            return;

        _body.BeAffectedBattleInfoAfterBattleEnd(BattleManager.Instance.FriendlyCampByDirectSupport == Camp);
    }

    public void AddSupEffect(SupportEffectData seBaseData, string genID, string param)
    {
        // Duplicate GenIDs are ignored, so the same generated effect is never added twice.
        if (_supFxOnMe.Exists(x => x.GenID == genID))
            return;

        SupportEffect supFx = new SupportEffect();
        supFx.InitForBTUnit(seBaseData, genID, param);
        _supFxOnMe.Add(supFx);
    }

    public void RemoveSupEffect(string supUName, BattleSkillEffect refBSE)
    {
        // Matches by GenID containing the parent skill's UName; supUName appears only in the error
        // message. The first match is removed.
        var removeTarget = _supFxOnMe.Find(x => x.GenID.Contains(refBSE.ParentBattleSkill.UName));

        if (removeTarget == null)
        {
            Debug.LogError("Error: Not Exist Sup Effect - " + supUName + " on " + this._battleID);
            return;
        }

        _supFxOnMe.Remove(removeTarget);
    }

    public bool HasSupEffectInActive(string supUName)
    {
        // Matches by UName and requires the effect to be in the ACTIVED state.
        if (_supFxOnMe.Exists(x => x.UName == supUName && x.State == SupFxState.ACTIVED))
        {
            return true;
        }

        return false;
    }

    //! EventTrigger Methods

    private void CreateEventTrigger()
    {
        // Registers enter, exit and click entries, each casting the event data to
        // PointerEventData.
        EventTrigger eventTrigger = this.GetComponent<EventTrigger>();

        // 포인터 진입 리스너
        EventTrigger.Entry entryEnter = new EventTrigger.Entry();
        entryEnter.eventID = EventTriggerType.PointerEnter;
        entryEnter.callback.AddListener((data) =>
        {
            OnPointerEnterDelegate((PointerEventData)data);
        });
        eventTrigger.triggers.Add(entryEnter);

        // 포인터 나감 리스너
        EventTrigger.Entry entryExit = new EventTrigger.Entry();
        entryExit.eventID = EventTriggerType.PointerExit;
        entryExit.callback.AddListener((data) =>
        {
            OnPointerExitDelegate((PointerEventData)data);
        });
        eventTrigger.triggers.Add(entryExit);

        // 클릭 리스너
        EventTrigger.Entry entryDown = new EventTrigger.Entry();
        entryDown.eventID = EventTriggerType.PointerClick;
        entryDown.callback.AddListener((data) =>
        {
            OnPointerClickDelegate((PointerEventData)data);
        });
        eventTrigger.triggers.Add(entryDown);
    }

    private void OnPointerEnterDelegate(PointerEventData data)
    {
        // Hover is ignored during battle, dialogue or camp selection. Otherwise it outlines the
        // unit in its grade color, swaps the cursor and shows body HP and power on the HUD.
        if (BattleManager.Instance.isBattleStart || DialogueManager.isActive || BattleWindow.Instance.isSelectCampMode)
            return;

        ShowStrokeByGradeColor();
        MouseControl.SetCursor(MouseCursorType.Maginifier);

        if (hud != null)
            hud.ShowBattleStatusInfo(_body.CurHp, _body.CurCombatPower, _body);
    }

    private void OnPointerExitDelegate(PointerEventData data)
    {
        // Exit checks only battle start, so leaving during dialogue or camp selection still clears
        // the outline and cursor.
        if (BattleManager.Instance.isBattleStart)
            return;

        HideStrokeByGradeColor();
        MouseControl.SetToDefault();

        if (hud != null)
            hud.HideBattleStatusInfo();
    }

    private void OnPointerClickDelegate(PointerEventData data)
    {
        if (BattleManager.Instance.isBattleStart 
            || DialogueManager.isActive 
            || BattleWindow.Instance.isSelectCampMode)
            return;
        // The tooltip opens at the unit's position raised by 0.1 on y.
        CharacterInfoToolTip.Instance.Show(_body, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z));
    }

    private void ShowStrokeByGradeColor()
    {
        // The grade color comes from the stage body, so this works only for friendly units.
        _characterOutline.Color = DICommonResourceNames.GetUnitGradeColor(_body.Grade, true);
    }

    private void HideStrokeByGradeColor()
    {
        _characterOutline.Color = Color.clear;
    }
}
