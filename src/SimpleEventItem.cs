/*
 * A happening item built from simple event table data that starts IN_PROGRESS and runs its effects
 * straight away in Result.
 */
using UnityEngine;

public class SimpleEventItem : HappeningItem
{
    // DB Data
    private bool _isPositive;
    private bool _occuredAtInn;
    private string _strDesc;
    private bool _isAnise;

    public string L10N_Desc => Localization.Get(_strDesc);
    public bool IsPositive => _isPositive;
    public bool IsAnise => _isAnise;
    public bool OccuredAtInn => _occuredAtInn;

    public void Init(HappeningCase emptyParentCase, SimpleEventItemData baseData)
    {
        CommonInit(emptyParentCase, baseData);

        //Local
        _state = HpnItemState.IN_PROGRESS;
    }

    private void CommonInit(HappeningCase emptyParentCase, SimpleEventItemData baseData)
    {
        _uName = baseData.uName;
        _campType = baseData.campType;
        _isPositive = baseData.isPositive;
        _isAnise = baseData.isAnise;
        _strDesc = baseData.strDesc;
        _parentHpnCase = emptyParentCase;
        // Only these fields are set. The base _wtOccurO stays 0 and _isResultB false, so
        // HpnEffects returns this A set.
        _hpnEffects = FindHpnEffectsFromString(baseData.HpnEffects);
    }

    public override void Result()
    {
        // Skips the base method's RESULT-state check, its unit record and its move to DONE.
        ExecuteHpnEffects();
    }


}
