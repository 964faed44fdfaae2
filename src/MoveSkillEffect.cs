/*
 * Abstract base for one effect of a move skill. Init copies one MoveSkillEffectData row and the
 * owning MoveSkill into protected fields. The stage code then calls hook methods at reservation,
 * reservation cancel, path finding and revert, tile entry, the start tile and the move phase, and
 * the subclass hooks read those fields. Three hooks are abstract; the others do nothing by
 * default, and ExecuteAtMovePhase returns false by default. Init has to run before any subclass
 * hook because those hooks depend on the stored fields and parent skill.
 */
using UnityEngine;

public abstract class MoveSkillEffect
{
    protected int _uid;
    protected string _uName;
    protected MSkillEffectType _effectType;
    protected MSE_PickUnitType _pickUnitType;
    protected MSE_OccurTileType _occurTileType;
    // 서포트 이펙트명.
    protected string _supFxName; 
    // 스킬 사용 영역을 참조하여 설정해야 할 서포트이펙트 지속시간인지 여부.
    protected bool _isReferAreaRT;
    // 서포트 이펙트 지속시간.
    protected int _supDuration;
    // 이펙트 보조 파라미터(필요시).
    protected int _effParam;
    // 서포트 이펙트 파라미터(필요시).
    protected string _supParam;
    // 서포트 이펙트 메모.
    protected string _strSupComments;
    // 이펙트 사용 여부 상태값.
    protected MSE_State _state;
    // 이펙트 해당 부모 무브스킬.
    protected MoveSkill _parentMoveSkill;
    public string UName => _uName;
    public MoveSkill ParentMoveSkill => _parentMoveSkill;
    public MSkillEffectType EffectType => _effectType;
    public MSE_PickUnitType PickType => _pickUnitType;
    public MSE_OccurTileType OccurTileType => _occurTileType;
    public int EffParam => _effParam;
    public string SupFxName => _supFxName;
    public string SupParam => _supParam;
    public int SupDuration => _supDuration;

    /// <summary>
    /// Sets _state back to Normal on every call, so re-initialising an effect also resets its
    /// state. parentMoveSkill is stored as given and may be null, which CalculateDuration allows
    /// for.
    /// </summary>
    public void Init(MoveSkillEffectData baseData, MoveSkill parentMoveSkill)
    {
        _uid = baseData.uid;
        _uName= baseData.uName;
        _effectType = baseData.effectType;
        _pickUnitType = baseData.pickUnitType;
        _occurTileType = baseData.occurTileType;
        _supFxName= baseData.supFxName;
        _isReferAreaRT = baseData.isReferAreaRT;
        _supDuration = baseData.supDuration;
        _supParam = baseData.supParam;
        _effParam = baseData.effParam;
        _strSupComments= baseData.strSupComments;
        _state = MSE_State.Normal;
        _parentMoveSkill = parentMoveSkill;
    }

    public abstract void AttachWhenReserved(SkillTile targetRow);
    public abstract void DetachWhenCanceledReserving(SkillTile targetRow);

    public abstract void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit);

    /// <summary>
    /// The optional hooks below do nothing by default, so a subclass overrides only the moments it
    /// reacts to.
    /// </summary>
    public virtual void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {

    }

    // 경로 계산 중에(사전 배치 행-좌표 재계산 시) 연관 유닛들의 이펙트 제거.
    public virtual void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {

    }

    public virtual void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {

    }

    public virtual void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    {

    }
    /// <summary>
    /// Returns false by default; the overrides return true once they have applied their move-phase
    /// result.
    /// </summary>
    public virtual bool ExecuteAtMovePhase(SkillTile targetRow, SupportEffect refSupFX)
    {
        return false;
    }

    #region # 서포트이펙트 data 지속시간 계산
    /// <summary>
    /// Uses the parent skill's RemainedTurnForArea only when _isReferAreaRT is set and a parent
    /// exists. For example, with the flag set, a null parent and _supDuration 3, this returns 3.
    /// </summary>
    protected int CalculateDuration()
    {
        if (_isReferAreaRT == true)
        {
            if (_parentMoveSkill != null)
                return _parentMoveSkill.RemainedTurnForArea;
            else
                return _supDuration;
        }
        else
            return _supDuration;
    }
    #endregion

    #region @@@@@ 공용 프로퍼티 
    /// <summary>
    /// Reads the period from the free-mode manager or the story manager, depending on
    /// StageView.IsFreeMode at the moment of the call.
    /// </summary>
    protected PeriodOfDay CurPeriod
    {
        get
        {
            return StageView.Instance.IsFreeMode switch
            {
                true => FM_StageManager.Instance.CurPeriod,
                false => StageManager.Instance.CurPeriodOfDay
            };
        }
    }
    /// <summary>
    /// Same switch as CurPeriod: TurnCountOnWeek in free mode, TurnCount otherwise.
    /// </summary>
    protected int CurTurnCount
    {
        get
        {
            return StageView.Instance.IsFreeMode switch
            {
                true => FM_StageManager.Instance.TurnCountOnWeek,
                false => StageManager.Instance.TurnCount
            };
        }
    }
    #endregion
}
