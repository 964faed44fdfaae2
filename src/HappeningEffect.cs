using UnityEngine;

/// <summary>
/// One effect of a HappeningItem, built from a HappeningEffectData row. The base class keeps the
/// table values and the value worked out for the effect; HappeningItem creates a plain
/// HappeningEffect for a type that has no handler class, and such an effect only logs when run.
/// </summary>
public class HappeningEffect
{
    protected int _uid;
    protected string _uName;
    protected HpnEffectType _type;
    protected string _param1;
    protected string _descForToolTip;
    protected string _iconOnDecision;
    protected string _iconOnResult;

    protected HappeningItem _parentHpnItem;
    // 효과 적용 완료 여부
    protected bool _isDone;
    // UI 아이콘에 수치를 보여줘야 하는지 여부
    protected bool _needShowValue;
    // Param1에서 정해진 실제 적용 값
    protected int _resultValue;

    public HpnEffectType Type => _type;
    public bool NeedShowValue => _needShowValue;
    public string IconOnDecision => _iconOnDecision;
    public string IconOnResult => _iconOnResult;
    public string L10N_DescForToolTip => Localization.Get(_descForToolTip);

    public virtual void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        _parentHpnItem = parentHpnItem;
        _uid = baseData.uid;
        _uName = baseData.uName;
        _type = baseData.hpnEffectType;
        _param1 = baseData.param1;
        _descForToolTip = baseData.descForToolTip;
        _iconOnDecision = baseData.iconOnDecision;
        _iconOnResult = baseData.iconOnResult;

        _isDone = false;
        _needShowValue = false;
        _resultValue = 0;
    }

    /// <summary>
    /// Types without a handler class do nothing but log; the effect still counts as done.
    /// </summary>
    public virtual void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_uName}:{_type} has no effect handler");
        _isDone = true;
    }

    /// <summary>
    /// Just before execution the value is worked out again from Param1, for the types whose value
    /// comes straight from it.
    /// </summary>
    public virtual void CheckAndFixParamValueAheadExecute()
    {
        if (_needShowValue)
        {
            FixResultValueAheadExecute();
        }
    }

    /// <summary>
    /// Text for the effect icon. The result state shows the applied value with its sign; before
    /// the choice a range Param1 ("10~15") is shown as the range, a fixed one as the value.
    /// </summary>
    public string HpnEffectResultParam(bool isForResultState)
    {
        if (!isForResultState && IsValueFromParam1 && !string.IsNullOrEmpty(_param1)
            && _param1.Contains(DIConstants.SeperatorForScope))
        {
            string[] scope = _param1.Split(DIConstants.SeperatorForScope);
            if (scope.Length == 2 && int.TryParse(scope[0], out int v1) && int.TryParse(scope[1], out int v2))
            {
                int min = System.Math.Min(v1, v2);
                int max = System.Math.Max(v1, v2);
                return $"{TextEffect.AddPlusSign(min)}{DIConstants.SeperatorForScope}{TextEffect.AddPlusSign(max)}";
            }
        }
        return TextEffect.AddPlusSign(_resultValue);
    }

    /// <summary>
    /// Param1 is a number or a range "min~max"; a range is rolled once here.
    /// </summary>
    protected void FixResultInnStatValueOnInit()
    {
        _resultValue = CommonMethods.ConvertScopeStrParamToInt(_param1);
    }

    /// <summary>
    /// Values computed from other counts (the black market ones) are kept as they are; the others
    /// are read from Param1 again.
    /// </summary>
    protected void FixResultValueAheadExecute()
    {
        if (!IsValueFromParam1) return;
        _resultValue = CommonMethods.ConvertScopeStrParamToInt(_param1);
    }

    private bool IsValueFromParam1
    {
        get
        {
            return _type != HpnEffectType.GOLD_DC && _type != HpnEffectType.DOUBT_DC_CAMP
                && _type != HpnEffectType.CALL_COURIER_CHAP;
        }
    }

    /// <summary>
    /// Key of the support effects this effect attaches: item, effect, total turn and camp, so the
    /// same effect attached twice on one turn gets the same key.
    /// </summary>
    protected string MakeGenID()
    {
        string itemName = _parentHpnItem?.UName ?? DIConstants.NoSkillTag;
        CampType campType = _parentHpnItem?.CampType ?? CampType.NONE;
        int totalTurn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        return $"{itemName}{DIConstants.SeperatorForDash}{_uName}{DIConstants.SeparatorForSpawnID}{totalTurn:D2}T{DIConstants.SeparatorForSpawnID}{campType}";
    }

    protected int CurTurnCount
    {
        get
        {
            return StageView.Instance.IsFreeMode
                ? FM_StageManager.Instance.TurnCountOnWeek
                : StageManager.Instance.TurnCount;
        }
    }
}
