/*
 * Fills one numbered choice row of a happening decision popup. The row is filled from a live
 * HappeningItem, from table-driven HappeningItemData, or as a special no-cope choice with free
 * text. Init must run first: it stores the row index and click callback, binds the key action and
 * hides the row. A Set method then fills the labels, icons and disabled message and shows the row,
 * and ResetReferences clears it and hides it again. The background height captured in Awake is
 * restored whenever the effect group is shown and collapses to 96 when it is hidden.
 */
using Coffee.UIEffects;
using System.Collections;
using TMPro;
using UnityEngine;

public class UIHpnDescisionOption : MonoBehaviour
{
    [SerializeField] private UILabel _optionText;
    [SerializeField] private UISprite _imgBg;
    [SerializeField] private GameObject _selectImg;
    [SerializeField] private TMP_Text _disabledText;

    [SerializeField] private UISprite _activatedExp;
    [SerializeField] private UILabel _activatedCondition;
    [SerializeField] private UIHappeningEffectGroup _uiHpnEffectGroup;

    [SerializeField] private UISprite _abilLvBonusExp;
    [SerializeField] private UILabel _abilLvBonusCondition;
    [SerializeField] private UIHappeningEffectIcon _uiAbilLvBonusEffect;

    [SerializeField] private UIButton _optionButton;
    [SerializeField] private UIKeyInfo _keyInfo;

    private HappeningItem _refHpnItem; // 현재 선택 사항의 HappeningItems 참조

    private int _nIndex; // 현재 옵션이 option group 중 몇번째 자식 옵션인지
    private bool _isNotCope; // ButtonIndex가 0~3까지가 아닌 명치, 치명, 이직 등등의 특수 선택지인지

    /// <summary>
    /// Set in Init and invoked by ClickButton; when null, a click does nothing.
    /// </summary>
    private System.Action _clickCallback;

    /// <summary>
    /// Prefab height of the background, kept so SetVisibleEffectGroup(true) can undo the collapse
    /// to 96.
    /// </summary>
    private int _originHeight;

    public HappeningItem RefHpnItem { get { return _refHpnItem; } }
    public int NIndex { get { return _nIndex; } }
    public bool IsNotCope { get { return _isNotCope; } }

    private void Awake()
    {
        // Read before any Set call can shrink the background; read later, the collapsed height
        // would be taken as the original.
        _originHeight = _imgBg.height;
    }

    public void Init(int nIndex, System.Action clickAction = null)
    {
        _nIndex = nIndex; // 현재 옵션이 option group 중 몇번째 자식 옵션인지
        _clickCallback = clickAction;

        // The index is zero-based while action names are one-based: index 0 binds "Num1" and index
        // 2 binds "Num3".
        _keyInfo.SetActionName($"Num{nIndex + 1}");
        // The row stays hidden until a Set method fills and activates it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a cope choice from a live item: title, cost and effect group, reserved marker,
    /// required ability level, optional bonus effect, and finally a disabled message picked by the
    /// first failed check.
    /// </summary>
    public void SetOptionForCoped(HappeningItem refHpnItem)
    {
        _refHpnItem = refHpnItem;
        if (refHpnItem != null)
        {
            _optionText.text = refHpnItem.L10N_ButtonTitle;
            _isNotCope = false;

            // The effect group collapses only when the item has no cost and no effect list; either
            // one alone keeps it visible.
            if (!refHpnItem.HasCost && refHpnItem.HpnEffects == null)
            {
                SetVisibleEffectGroup(false);
            }
            else
            {
                SetVisibleEffectGroup(true);
                _uiHpnEffectGroup.SetHappeningEffectForDecision(refHpnItem);
            }

            // The select image marks an item that is already RESERVED.
            if (refHpnItem.State == HpnItemState.RESERVED)
            {
                _selectImg.SetActive(true);
            }
            else
            {
                _selectImg.SetActive(false);
            }
        }

        // activated exp
        if (refHpnItem.AbilLvCope > 0)
        {
            // The required-ability icon appears only for a positive level and one of the three
            // types, with ExpIconName indexes 0, 1 and 2 matching OPERATION, SERVICE and FOOD. For
            // example, SERVICE with AbilLvCope 3 shows icon 1 and "Lv.3"; any other type hides it.
            switch (refHpnItem.NeedsAbilType)
            {
                case AbilityType.OPERATION:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[0];
                    _activatedCondition.text = $"Lv.{refHpnItem.AbilLvCope}";
                    break;
                case AbilityType.SERVICE:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[1];
                    _activatedCondition.text = $"Lv.{refHpnItem.AbilLvCope}";
                    break;
                case AbilityType.FOOD:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[2];
                    _activatedCondition.text = $"Lv.{refHpnItem.AbilLvCope}";
                    break;
                default:
                    _activatedExp.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            _activatedExp.gameObject.SetActive(false);
        }

        // bonus effect
        if (refHpnItem.AbilLvBonus > 0 && refHpnItem.BonusHpnEffect != null)
        {
            // The bonus row appears only when AbilLvBonus is positive and a bonus effect exists,
            // and its icon is built from the decision-state fields of that effect.
            string[] infos = GetEffectIconInfosFromHpnEffect(refHpnItem.BonusHpnEffect);

            _uiAbilLvBonusEffect.SetHappeningEffectIcon(infos);
            _uiAbilLvBonusEffect.gameObject.SetActive(true);

            switch (refHpnItem.NeedsAbilType)
            {
                case AbilityType.OPERATION:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[0];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItem.AbilLvBonus}";
                    break;
                case AbilityType.SERVICE:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[1];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItem.AbilLvBonus}";
                    break;
                case AbilityType.FOOD:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[2];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItem.AbilLvBonus}";
                    break;
            }

            // The bonus stays visible but dimmed while the player's level in the needed ability is
            // below AbilLvBonus.
            if (!CommonMethods.HasEnoughAbilityLV(refHpnItem.NeedsAbilType, refHpnItem.AbilLvBonus))
            {
                _uiAbilLvBonusEffect.SetDimmed(true);
            }
            else
            {
                _uiAbilLvBonusEffect.SetDimmed(false);
            }
        }
        else // 보너스 그런거 없으면 꺼주기
        {
            _uiAbilLvBonusEffect.gameObject.SetActive(false);
        }

        // The row is activated before the disabled message is chosen, which runs OnEnable and its
        // focus step for index 0.
        gameObject.SetActive(true);

        // Checks run in a fixed order and only the first failure is shown: ability level, then
        // remaining duration until checkout, then cost. A level shortfall also hides the
        // required-ability icon, because the message already states the needed level.
        if (!CommonMethods.HasEnoughAbilityLV(refHpnItem.NeedsAbilType, refHpnItem.AbilLvCope))
        {
            switch (refHpnItem.NeedsAbilType)
            {
                case AbilityType.OPERATION:
                    _disabledText.text = UITextReplacer.ReplaceToRichText(Localization.Format("STRSYS_UI_HPN_COSTLACK_ABILOPER", refHpnItem.AbilLvCope));
                    break;
                case AbilityType.SERVICE:
                    _disabledText.text = UITextReplacer.ReplaceToRichText(Localization.Format("STRSYS_UI_HPN_COSTLACK_ABILSERV", refHpnItem.AbilLvCope));
                    break;
                case AbilityType.FOOD:
                    _disabledText.text = UITextReplacer.ReplaceToRichText(Localization.Format("STRSYS_UI_HPN_COSTLACK_ABILFOOD", refHpnItem.AbilLvCope));
                    break;
            }

            _disabledText.gameObject.SetActive(true);
            _activatedExp.gameObject.SetActive(false);
        }
        else if (!refHpnItem.HasEnoughDurationUntilChkOut)
        {
            _disabledText.gameObject.SetActive(true);
            _disabledText.text = Localization.Get("STRSYS_UI_TOASTMSG_HPN_ERROR_NOTENOUGHDURRATION");
        }
        else
        {
            // Item1 tells whether the cost is affordable and Item2 gives the lacking cost type.
            // Gold has its own message, and every other type uses the worker-cost message.
            var checkCostResult = refHpnItem.HasEnoughCostForCheckCostAtHpnCase;
            if (!checkCostResult.Item1) // 재원 부족함
            {
                _disabledText.gameObject.SetActive(true);
                if (checkCostResult.Item2 == CostType.GOLD)
                {
                    _disabledText.text = Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_GOLD");
                }
                else
                {
                    _disabledText.text = CommonMethods.GetToastMSGForWorkerCostError(WorkerType.NONE);
                }

            }
            else
            {
                // Every check passed, so no message is shown.
                _disabledText.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Special choice outside the numbered cope options. A null or empty text falls back to a
    /// default localized label. The select image follows the popup's current case and is shown
    /// while that case is not RESERVED, the opposite direction from the cope rows.
    /// </summary>
    public void SetOptionForNoCoped(string optionTextForNoCoped)
    {
        _optionText.text = string.IsNullOrEmpty(optionTextForNoCoped) ? Localization.Get("STRSYS_UI_HPNDESC_OPTION_NOCOPE_DEFAULT") : optionTextForNoCoped;
        _isNotCope = true;
        if (HappeningDecisionPopup.Instance.RefHpnCase.State != HpnCaseState.RESERVED)
        {
            _selectImg.gameObject.SetActive(true);
        }
        else
        {
            _selectImg.gameObject.SetActive(false);
        }

        // A no-cope choice carries no cost or effects, so the background collapses.
        SetVisibleEffectGroup(false);

        gameObject.SetActive(true);

    }

    /// <summary>
    /// Showing the group restores _originHeight and hiding it sets a fixed 96, so GetHeight reports
    /// whichever layout is active.
    /// </summary>
    private void SetVisibleEffectGroup(bool isShow)
    {
        if (isShow)
        {
            _uiHpnEffectGroup.gameObject.SetActive(true);
            _imgBg.height = _originHeight;
        }
        else
        {
            _uiHpnEffectGroup.gameObject.SetActive(false);
            _imgBg.height = 96;
        }
    }

    private void OnEnable()
    {
        // Only the first row takes focus, so a single button is hovered when the list opens.
        if (_nIndex == 0)
        {
            StartCoroutine(FocusThisButton());
        }
    }

    IEnumerator FocusThisButton()
    {
        // After a 0.1-second wait the control scheme is switched to controller and hover is put on
        // this button, so gamepad input starts here.
        yield return new WaitForSeconds(0.1f);
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.hoveredObject = _optionButton.gameObject;
    }

    public int GetHeight()
    {
        return _imgBg.height;
    }

    // 이 버튼을 클릭 했을 경우
    public void ClickButton()
    {
        _clickCallback?.Invoke();
    }

    /// <summary>
    /// Clears the item and the special-choice flag and hides the row; _nIndex and the callback are
    /// kept, so the row can be refilled without calling Init again.
    /// </summary>
    public void ResetReferences()
    {
        _refHpnItem = null;
        _isNotCope = false;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns {icon name, main value, sub value, tooltip}. A non-null effect always yields a new
    /// array from its own fields, with sub value "0" and a tooltip only when the icon is usable.
    /// For a null, "null" or "notUse" icon, the value entries stay empty.
    /// </summary>
    private string[] GetEffectIconInfosFromHpnEffect(HappeningEffect refHpnEffect, bool isForResultState = false)
    {
        string[] result = { "", "", "", "" };

        bool skipFlag = false;
        string iconName, mainEffectNum, subEffectNum, tooltipDesc;
        iconName = mainEffectNum = subEffectNum = tooltipDesc = "";

        if(refHpnEffect != null)
        {
            // isForResultState picks the result-state icon; the default false picks the
            // decision-state icon.
            iconName = isForResultState ? refHpnEffect.IconOnResult : refHpnEffect.IconOnDecision;

            if (iconName != null && iconName != "null" && iconName != "notUse")
            {
                if (refHpnEffect.NeedShowValue)
                {
                    // The main value is filled only when the effect asks to show it; otherwise the
                    // icon appears without a number.
                    mainEffectNum = refHpnEffect.HpnEffectResultParam(isForResultState);
                }
                else
                {
                    mainEffectNum = "";
                }
                subEffectNum = "0";
                tooltipDesc = refHpnEffect.L10N_DescForToolTip;
            }
            else if(iconName == "notUse")
            {
                skipFlag = true;
            }

            return new string[] { iconName, mainEffectNum, subEffectNum, tooltipDesc };
        }

        // Reached only with a null effect, where result[0] is still "" and skipFlag is false, so
        // the solved-icon fallback with its localized tooltip is returned.
        if (result[0] == "" && !skipFlag)
        {
            Debug.Log("문제수습 전용 보조효과 만들어서 사용하게 고칠 것");
            return new string[] { "h_hpn_solved", "", "0", Localization.Get("tooltip_hpnSolved") };
        }
        else
        {
            return result;
        }
    }

    #region ODIN version

    /// <summary>
    /// Table-data version. The title is a localization key, and the effect group collapses only
    /// when all four cost values are 0 and hpnEffects is an empty string. Null data returns before
    /// the row is shown. Unlike the live-item version, no level, duration or cost checks run, and
    /// the disabled message is always hidden.
    /// </summary>
    public void SetOptionForCoped(HappeningItemData refHpnItemData)
    {
        if (refHpnItemData != null)
        {
            _optionText.text = Localization.Get(refHpnItemData.strChoice);

            if(refHpnItemData.costValue1 == 0 &&
                refHpnItemData.costValue2 == 0 &&
                refHpnItemData.costValue3 == 0 &&
                refHpnItemData.costValue4 == 0 &&
                refHpnItemData.hpnEffects == "")
            {
                SetVisibleEffectGroup(false);
            }
            else
            {
                SetVisibleEffectGroup(true);
                _uiHpnEffectGroup.SetHappeningEffectForDecision(refHpnItemData);
            }
        }
        else
        {
            return;
        }
        // activated exp
        if (refHpnItemData.abilLvCope > 0)
        {
            switch (refHpnItemData.needsAbilType)
            {
                case AbilityType.OPERATION:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[0];
                    _activatedCondition.text = $"Lv.{refHpnItemData.abilLvCope}";
                    break;
                case AbilityType.SERVICE:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[1];
                    _activatedCondition.text = $"Lv.{refHpnItemData.abilLvCope}";
                    break;
                case AbilityType.FOOD:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[2];
                    _activatedCondition.text = $"Lv.{refHpnItemData.abilLvCope}";
                    break;
                default:
                    _activatedExp.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            _activatedExp.gameObject.SetActive(false);
        }

        // bonus effect
        if (refHpnItemData.abilLvBonus > 0 && refHpnItemData.bonusHpnEffect != null)
        {
            _uiAbilLvBonusEffect.gameObject.SetActive(true);
            // The bonus effect is looked up by key, and the icon array is built directly: decision
            // icon, param1 as the shown value, "0", and the localized tooltip.
            HappeningEffectData bonusEffect = TableDataManager.Instance.FindHappeningEffectData(refHpnItemData.bonusHpnEffect);
            string[] infos = { bonusEffect.iconOnDecision, bonusEffect.param1, "0", Localization.Get(bonusEffect.descForToolTip) };    

            _uiAbilLvBonusEffect.SetHappeningEffectIcon(infos);

            switch (refHpnItemData.needsAbilType)
            {
                case AbilityType.OPERATION:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[0];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItemData.abilLvBonus}";
                    break;
                case AbilityType.SERVICE:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[1];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItemData.abilLvBonus}";
                    break;
                case AbilityType.FOOD:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[2];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItemData.abilLvBonus}";
                    break;
            }

            // Same dimming rule as the live-item version: dimmed while the level is below
            // abilLvBonus.
            if (!CommonMethods.HasEnoughAbilityLV(refHpnItemData.needsAbilType, refHpnItemData.abilLvBonus))
            {
                _uiAbilLvBonusEffect.SetDimmed(true);
            }
            else
            {
                _uiAbilLvBonusEffect.SetDimmed(false);
            }
        }
        else // 보너스 그런거 없으면 꺼주기
        {
            _uiAbilLvBonusEffect.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);


        _disabledText.gameObject.SetActive(false);
    }
    #endregion
}
