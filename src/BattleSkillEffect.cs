/*
 * Forms the abstract base for one effect of a battle skill, filled from an effect table row and
 * bound to its parent skill. Subclasses supply what happens when the parent is reserved and when
 * that reservation is cancelled. The parent calls both on every non-null effect. Two helpers serve
 * subclasses: one picks battle characters according to the pick type and appends them to the
 * parent's Targets, and one builds a spawn ID that stays the same on every turn of a multi-turn
 * skill.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BattleSkillEffect
{
    #region Raw Data
    protected int _uid;
    public int UID { get { return _uid; } }

    protected string _uName;
    public string UName { get { return _uName; } }

    protected BSkillEffectType _effectType;
    public BSkillEffectType EffectType { get { return _effectType; } }

    protected BSE_PickType _pickType;
    protected string _pickStrParam;
    public string PickStrParam { get { return _pickStrParam; } }

    protected int _pickIntParam;
    /// <summary>
    /// The stored value is an int but is exposed as a float. Camp-random picking uses it as the
    /// number of characters to choose.
    /// </summary>
    public float PickIntParam { get { return _pickIntParam; } }

    protected string _supFxName;
    public string SupFxName { get { return _supFxName; } }

    protected string _supEffParam;
    public string SupEffParam { get { return _supEffParam; } }

    /// <summary>
    /// Starts as Normal in Init and changes only through ChangeState.
    /// </summary>
    protected BSE_State _state;

    protected BattleSkill _parentBattleSkill;
    public BattleSkill ParentBattleSkill { get { return _parentBattleSkill; } }
    #endregion

    public void Init(BattleSkillEffectData baseData, BattleSkill parentBattleSkill)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;

        _effectType = baseData.effectType;
        _pickType = baseData.pickType;
        _pickStrParam = baseData.pickStrParam;
        _pickIntParam = baseData.pickIntParam;
        _supFxName = baseData.supFxName;
        _supEffParam = baseData.supEffParam;

        _state = BSE_State.Normal;

        _parentBattleSkill = parentBattleSkill;
    }

    // override from Each BSkill Effects
    public abstract void AttachWhenReserved(); // 대상을 선택했을 때.
    public abstract void DetachWhenCanceldReserving(); // 대상 선택을 취소했을 때.
    /// <summary>
    /// By default an effect creates no NPC; the parent skill calls FindNpcInfoForCreate only on
    /// effects whose NeedsCreateNPC returns true.
    /// </summary>
    public virtual (string npcUName, int remainedDuration) FindNpcInfoForCreate() { return (null, 0); }
    public virtual bool NeedsCreateNPC { get { return false; } }

    #region Public Methods
    public void ChangeState(BSE_State state)
    {
        _state = state;
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// CAMPALL picks every enabled character in the parent's camp. CAMPRANDOM picks up to
    /// _pickIntParam distinct enabled ones; for example, 5 candidates and a param of 3 give 3
    /// picks, and a param of 8 gives all 5. OVERRIDE returns the parent's own Targets list without
    /// appending again, and any other pick type returns null. Picks are appended to the parent's
    /// targets, not replacing them.
    /// </summary>
    protected List<CharacterForBattle> PickBTCharactersByPickType()
    {
        List<CharacterForBattle> pickedTargets = new List<CharacterForBattle>();

        switch (_pickType)
        {
            case BSE_PickType.CAMPALL:
                {
                    CampType camp = _parentBattleSkill.RelatedCamp;

                    pickedTargets = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == camp && x.IsEnabled);

                    break;
                }
            case BSE_PickType.CAMPRANDOM:
                {
                    CampType camp = _parentBattleSkill.RelatedCamp;
                    var find_btCharacters = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == camp && x.IsEnabled);

                    int allCount = find_btCharacters.Count;
                    int pickedCount = Mathf.Min(_pickIntParam, allCount);

                    for (int i = 0; i < pickedCount; ++i)
                    {
                        int targetIndex = Random.Range(0, find_btCharacters.Count);

                        pickedTargets.Add(find_btCharacters[targetIndex]);

                        // Removing each picked character shrinks the range of the next
                        // Random.Range, so no character is picked twice.
                        find_btCharacters.RemoveAt(targetIndex);
                    }

                    break;
                }
            case BSE_PickType.OVERRIDE:
                return _parentBattleSkill.Targets;
            default:
                {
                    return null;
                }
        }

        if (pickedTargets != null)
        {
            foreach (var item in pickedTargets)
            {
                _parentBattleSkill.AddTargets(item);
            }
        }

        return pickedTargets;
    }

    /// <summary>
    /// Builds the ID as skill name, dash, effect name, separator, a two-digit turn followed by T,
    /// separator, and camp. The turn is moved back by the turns already spent: with a turn of 7, a
    /// cost duration of 3 and 1 turn remaining, 7 - 2 = 5 gives 05T on every turn of that use.
    /// Without a parent, the no-skill tag and camp NONE are used, and the turn is not adjusted.
    /// </summary>
    protected string MakeGenID()
    {
        var skillName = string.Empty;
        var turnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;

        if (_parentBattleSkill == null)
        {
            skillName = DIConstants.NoSkillTag;
            turnCount = 0; // 의미 없음.
        }
        else
        {
            skillName = _parentBattleSkill.UName;
            // Parent가 있을 경우 여러 턴 스킬에서 ID 동일화를 위해 Duration에 의해 변동된 지난 턴 보정
            turnCount -= _parentBattleSkill.CostDuration - _parentBattleSkill.RemainedTurnForCost;
        }

        // In free mode the total turn count across weeks is used; otherwise the stage turn count
        // is used.
        var totalTurn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        if (_parentBattleSkill != null)
            totalTurn -= _parentBattleSkill.CostDuration - _parentBattleSkill.RemainedTurnForCost;
        var relatedCamp = _parentBattleSkill?.RelatedCamp ?? CampType.NONE;
        var uid = $"{skillName}{DIConstants.SeperatorForDash}{_uName}{DIConstants.SeparatorForSpawnID}{totalTurn:D2}T{DIConstants.SeparatorForSpawnID}{relatedCamp}";

        return uid;
    }
    #endregion
}
