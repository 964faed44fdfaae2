/*
 * Displays one battle skill as a clickable card and keeps its visuals in step with that skill's
 * State. Init stores the BattleSkill and primes the worker item and state control. InitCardInfo
 * then sets the name, sprites and background, refreshes through UpdateCardUI and leaves the card
 * dimmed until SetActive(true). UpdateCardUI has to be called again whenever the skill state
 * changes. It runs UpdateUIState for sprites, the state key and the key hint, runs UpdateLabels
 * for the status text and remaining-turn counter, and forwards the state to the worker item. A
 * language change re-runs UpdateLabels, and clicks reach SkillManager only in the battle phase.
 */
using UnityEngine;

public class UIBattleSkillCard : MonoBehaviour
{
    public UIButton skillCardButton;

    [SerializeField]
    private UIStateControl _uiStateCtrl;

    [SerializeField]
    private GameObject _onSelectedEffect;

    [SerializeField]
    private UISprite _skillImg;

    [SerializeField]
    private UISprite _skillDimmed;

    [SerializeField]
    private UISprite _btnBg;

    [SerializeField]
    private UILabel _txtStateInfo;

    [SerializeField]
    private UIRemainedTurnBase _remainedTurn;

    [SerializeField]
    private UIWorkerItemForSkillCard _wispItem;

    [SerializeField]
    private UIKeyInfo _keyBindingInfo;

    public BattleSkill RefSkill
    { get { return _refBattleSkill; } }

    /// <summary>
    /// Set by Init; ClickSkillCard is the only method here that checks it for null.
    /// </summary>
    private BattleSkill _refBattleSkill;
    /// <summary>
    /// Fetched at the end of Init, so SetButtonActive tolerates it being null while
    /// SetKeyNavigation assumes Init has already run.
    /// </summary>
    UIKeyNavigationIfNotDialogue _keyNavigation;

    void Awake()
    {
        // Paired with the removal in OnDestroy so the static localization event stops calling this
        // card once it is destroyed.
        Localization.onLocalize += UpdateLabels;
    }

    void OnDestroy()
    {
        Localization.onLocalize -= UpdateLabels;
    }

    public void Init(BattleSkill battleSkill)
    {
        _refBattleSkill = battleSkill;

        _wispItem.InitWorkerItem(battleSkill);

        // Reset to Normal first; the UpdateUIState call inside InitCardInfo then replaces it with
        // the key for the skill's real state.
        _uiStateCtrl.SetState("Normal");
        _onSelectedEffect.SetActive(false);

        InitCardInfo();
        _keyNavigation = GetComponent<UIKeyNavigationIfNotDialogue>();
    }

    void InitCardInfo()
    {
        gameObject.name = "UISkillCard_" + _refBattleSkill.UName;
        _txtStateInfo.text = "";

        if (_skillImg != null)
        {
            // Card art is the icon name plus "_normal"; an icon "fire" would load sprite
            // "fire_normal".
            _skillImg.spriteName = _refBattleSkill.CardImgIcon + "_normal";
        }

        _btnBg.spriteName = "battleskill_bg_normal";
        // Skills whose cost is paid by a staff worker get a yellow-tinted background.
        if (CommonMethods.IsStaffWorker(_refBattleSkill.CostType))
        {
            _btnBg.color = Color.yellow;
        }

        HideRemainedTurnInfo();
        UpdateCardUI();

        // Shown before ActivateCard(false), so the card appears on screen but with the dim overlay
        // on and the worker item inactive.
        gameObject.SetActive(true);
        
        ActivateCard(false); //스킬 등장시 temp 작동 방지
    }

    public void ClickSkillCard()
    {

        // Clicks are ignored outside the battle phase, while a skill setup is in progress, or
        // before Init has supplied a skill.
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Battle)
        {
            return;
        }

        if (BattleManager.Instance.IsInSkillSetupProgress)
        {
            return;
        }

        if (_refBattleSkill == null)
        {
            return;
        }

        SkillManager.Instance.TryToExcuteBattleSkill(_refBattleSkill);
    }

    public void TempBeDisabled()
    {
        // Works on whichever UIButton GetComponent finds on this object, not on skillCardButton,
        // which SetButtonActive sets.
        this.GetComponent<UIButton>().isEnabled = false;
    }


    public void UpdateCardUI()
    {
        UpdateUIState();
        UpdateLabels();

        // Run after the label update so the worker item mirrors the same state the card shows.
        _wispItem.ReflectSkillStateToWispInfo(_refBattleSkill.State);
    }

    // 스테이지 뷰에서 UI 끄고 켤 때 사용합니다
    public void SetButtonActive(bool isActive)
    {
        skillCardButton.isEnabled = isActive;

        // 이 함수를 사용하면서 isEnabled값을 직접 다뤄주기에 
        // _keyNavigation도 여기에서 on/off 처리해줍니다.
        if(_keyNavigation != null)
        {
            _keyNavigation.enabled = isActive;
        }
    }

    public void SetKeyNavigation(GameObject up, GameObject down, bool startsSelected = false)
    {
        // Needs Init to have run, because _keyNavigation is assigned there.
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.startsSelected = startsSelected;
    }

    void UpdateUIState()
    {
        // SELECTED has no case in the switch below, so a selected card shows the effect but gets
        // state key "Disabled" and a hidden key hint.
        _onSelectedEffect.SetActive(_refBattleSkill.State == SkillState.SELECTED);
        _btnBg.spriteName = _refBattleSkill.State == SkillState.ON_USING ? "battleskill_bg_disabled" : "battleskill_bg_normal";

        string curState;

        switch (_refBattleSkill.State)
        {
            case SkillState.NORMAL:
                // RESERVED, LOCKED, CANT_USE_NOW and the default branch do not touch alpha, so the
                // image keeps the value the previous state set.
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "Normal";
                SetActiveKeyInfo(true);
                break;
            case SkillState.RESERVED:
                curState = "Reserved";
                // Plays every time the card is refreshed while reserved, not only on entering the
                // state.
                SoundManager.Instance.PlaySoundByName("sfx_skillEffect_install", 0);
                SetActiveKeyInfo(true);
                break;
            case SkillState.ON_USING:
                if (_skillImg != null) _skillImg.alpha = 0.2f;
                curState = "Using";
                SetActiveKeyInfo(false);
                break;
            case SkillState.ON_COOLDOWN:
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "CoolDown";
                SetActiveKeyInfo(false);
                break;
            case SkillState.LOCKED:
            case SkillState.CANT_USE_NOW:
                curState = "Locked";
                SetActiveKeyInfo(false);
                break;
            default:
                curState = "Disabled";
                SetActiveKeyInfo(false);
                break;
        }

        _uiStateCtrl.SetState(curState);
    }

    void UpdateLabels()
    {
        switch (_refBattleSkill.State)
        {
            case SkillState.SELECTED:
                // RemainedNumOfUse of 1 marks this selection as the last use and shows a warning;
                // any other count leaves the text empty.
                _txtStateInfo.text = _refBattleSkill.RemainedNumOfUse == 1? Localization.Get("STRSYS_UI_SKILLCARD_LAST_SELECTED", true) : "";
                HideRemainedTurnInfo();
                break;
            case SkillState.RESERVED:
                _txtStateInfo.text = _refBattleSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_RESERVED", true) : "";
                HideRemainedTurnInfo();
                break;
            case SkillState.ON_USING:
                // ON_USING checks IsBeExhausted, while ON_COOLDOWN below checks IsBeExhaustedOnFM.
                if (_refBattleSkill.IsBeExhausted)
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED", true);
                    HideRemainedTurnInfo();
                }
                else
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_ONUSING_BATTLE", true);
                    ShowRemainedTurnInfo();
                }
                break;
            case SkillState.ON_COOLDOWN:
                if (_refBattleSkill.IsBeExhaustedOnFM)
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED", true);
                    HideRemainedTurnInfo();
                }
                else
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_ONCOOLDOWN", true);
                    ShowRemainedTurnInfo();
                }
                break;
            case SkillState.EXHAUSTED:
                _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED", true);
                HideRemainedTurnInfo();
                break;
            default:
                _txtStateInfo.text = "";
                HideRemainedTurnInfo();
                break;
        }
    }
    public void SetActive(bool toBeActive)
    {
        ActivateCard(toBeActive);
    }

    public void SetSkillKeyInfo(int nIndex)
    {
        // Index 3 becomes action name "Num3"; unlike the move card, no index is remapped.
        string strKeyInfo = string.Format("Num{0}", nIndex);
        _keyBindingInfo.SetActionName(strKeyInfo);
    }

    void SetActiveKeyInfo(bool isActive)
    {
        // While the dim overlay is showing, requests are ignored and the hint keeps what
        // ActivateCard last gave it.
        if (!_skillDimmed.gameObject.activeSelf)
        {
            _keyBindingInfo.gameObject.SetActive(isActive);
        }
    }

    void ShowRemainedTurnInfo()
    {
        // The counter shows the two remaining turns added together: 2 turns for cost plus 3 for
        // cooldown displays 5.
        var remainTurn = _refBattleSkill.RemainedTurnForCost + _refBattleSkill.RemainedTurnForCooldown;
        _remainedTurn.SetTurn(remainTurn);
    }

    void HideRemainedTurnInfo()
    {
        _remainedTurn.SetActive(false);
    }


    public void OnHover(bool state)
    {
        if (state)
        {
            // Locked skills and controller input show no tooltip; losing hover always hides it.
            if (_refBattleSkill.State == SkillState.LOCKED)
            {
                return;
            }

            if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                return;     // 컨트롤러 사용시 돌아온 툴팁 지우기
            }

            // The tooltip is placed slightly above the card's world position.
            CommonToolTip.Instance.Show(_refBattleSkill.L10N_Name, _refBattleSkill.L10N_Desc,
                                        gameObject.transform.position + new Vector3(0, 0.05f, 0));
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    void ActivateCard(bool toBeActive)
    {
        // The dim overlay is the inverse of the active flag, and SetActiveKeyInfo reads it to
        // decide whether it may act.
        _skillDimmed.gameObject.SetActive(!toBeActive);

        _wispItem.ActivateWispItem(toBeActive);

        // The key hint follows the active flag only for states where the skill could be triggered;
        // for the listed states it is left as UpdateUIState set it.
        switch (_refBattleSkill.State)
        {
            case SkillState.LOCKED:
            case SkillState.ON_USING:
            case SkillState.ON_COOLDOWN:
            case SkillState.CANT_USE_NOW:
                break;
            default:
                _keyBindingInfo.gameObject.SetActive(toBeActive);
                break;
        }
    }
}
