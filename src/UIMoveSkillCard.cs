/*
 * Displays one move skill as a clickable card and keeps it in step with the skill's State, in the
 * same Init, InitCardInfo and UpdateCardUI order as the battle card. Init stores the MoveSkill,
 * primes the worker item and state control, sets up the card and leaves it dimmed. UpdateCardUI
 * has to be re-run on each state change; a language change re-runs UpdateLabels alone. Unlike the
 * battle card, a normal staff-cost skill whose staff has no AP left is shown as Disabled, and a
 * locked card is dimmed in free mode. Clicks are gated on the move phase and on no skill or
 * happening being in progress. Two overloads wire the neighbouring cards for key navigation, and
 * key indices can be remapped or cleared.
 */
using UnityEngine;

public class UIMoveSkillCard : MonoBehaviour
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

    public MoveSkill RefSkill
    { get { return _refMoveSkill; } }

    /// <summary>
    /// Set by Init; ClickSkillCard is the only method here that checks it for null.
    /// </summary>
    private MoveSkill _refMoveSkill;
    /// <summary>
    /// Fetched after InitCardInfo, so SetButtonActive checks it for null while both
    /// SetKeyNavigation overloads assume Init has already run.
    /// </summary>
    UIKeyNavigationIfNotDialogue _keyNavigation;

    void Awake()
    {
        // Removed again in OnDestroy so the static localization event stops calling a destroyed
        // card.
        Localization.onLocalize += UpdateLabels;
    }

    void OnDestroy()
    {
        Localization.onLocalize -= UpdateLabels;
    }

    public void Init(MoveSkill moveSkill)
    {
        _refMoveSkill = moveSkill;

        _wispItem.InitWorkerItem(moveSkill);

        // Overwritten by the UpdateUIState call that InitCardInfo makes.
        _uiStateCtrl.SetState("Normal");
        _onSelectedEffect.SetActive(false);

        InitCardInfo();
        _keyNavigation = GetComponent<UIKeyNavigationIfNotDialogue>();
    }

    void InitCardInfo()
    {
        gameObject.name = "UISkillCard_" + _refMoveSkill.UName;
        _txtStateInfo.text = "";

        if (_skillImg != null)
        {
            // Card art is the icon name plus "_normal".
            _skillImg.spriteName = _refMoveSkill.CardImgIcon + "_normal";
        }

        _btnBg.spriteName = "moveskill_bg_normal";
        // Staff-paid skills get a yellow-tinted background; UpdateUIState also checks the staff's
        // AP for these.
        if(CommonMethods.IsStaffWorker(_refMoveSkill.CostType))
        {
            _btnBg.color = Color.yellow;
        }

        HideRemainedTurnInfo();
        UpdateCardUI();

        gameObject.SetActive(true);

        // The card is visible but dimmed and its worker item inactive until SetActive(true).
        ActivateCard(false); //스킬 등장시 temp 작동 방지
    }

    public void ClickSkillCard()
    {
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Move)     //스킬창 누르고 이동으로 변경시 누를 수 있으니 필요
        {
            return;
        }

        // Also blocked while a card or tile skill is running, while a happening is in progress, or
        // before Init.
        if (SkillManager.Instance.IsCardInProgress
            || SkillManager.Instance.IsTileInProgress)
        {
            return;
        }

        if (HappeningCaseManager.Instance.IsOnHpnProgress)
        {
            return;
        }

        if (_refMoveSkill == null)
        {
            return;
        }

        SkillManager.Instance.TryToExcuteMoveSkill(_refMoveSkill);
    }

    public void UpdateCardUI()
    {
        UpdateUIState();
        UpdateLabels();

        // The worker item receives the same state after the card itself has been refreshed.
        _wispItem.ReflectSkillStateToWispInfo(_refMoveSkill.State);
    }

    // 스테이지 뷰에서 UI 끄고 켤 때 사용합니다
    public void SetButtonActive(bool isActive)
    {
        skillCardButton.isEnabled = isActive;

        // 이 함수를 사용하면서 isEnabled값을 직접 다뤄주기에 
        // _keyNavigation도 여기에서 on/off 처리해줍니다.
        if (_keyNavigation != null)
        {
            _keyNavigation.enabled = isActive;
        }
    }

    public void SetKeyNavigation(GameObject up, GameObject down, bool startsSelected = false)
    {
        // Sets only up and down; existing left and right targets are kept.
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.startsSelected = startsSelected;
    }

    /// <summary>
    /// Four-direction variant for cards that also have horizontal neighbours.
    /// </summary>
    public void SetKeyNavigation(GameObject up, GameObject down, GameObject left, GameObject right, bool startsSelected = false)
    {
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.onLeft = left;
        _keyNavigation.onRight = right;
        _keyNavigation.startsSelected = startsSelected;
    }

    void UpdateUIState()
    {
        // SELECTED has no case below, so a selected card shows the effect but gets state key
        // "Disabled" and a hidden hint.
        _onSelectedEffect.SetActive(_refMoveSkill.State == SkillState.SELECTED);
        _btnBg.spriteName = _refMoveSkill.State == SkillState.ON_USING ? "moveskill_bg_disabled" : "moveskill_bg_normal";

        string curState;

        switch (_refMoveSkill.State)
        {
            case SkillState.NORMAL:
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "Normal";
                SetActiveKeyInfo(true);
                break;
            case SkillState.RESERVED:
                // Unlike the battle card, RESERVED resets alpha and plays no sound.
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "Reserved";
                SetActiveKeyInfo(true);
                break;
            case SkillState.ON_USING:
                if (_skillImg != null) _skillImg.alpha = 0.2f;
                curState = "Using";        //스킬 키 표시가 떠있으니 쿨타임 때 다시 끄게함
                SetActiveKeyInfo(false);
                break;
            case SkillState.ON_COOLDOWN:
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "CoolDown";
                SetActiveKeyInfo(false);
                break;
            case SkillState.LOCKED:
            case SkillState.CANT_USE_NOW:
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "Locked";
                SetActiveKeyInfo(false);
                break;
            default:
                if (_skillImg != null) _skillImg.alpha = 1f;
                curState = "Disabled";
                SetActiveKeyInfo(false);
                break;
        }

        // Example: a staff-cost skill in NORMAL whose staff has CurAP 0 is shown as "Disabled" but
        // keeps the key hint that the NORMAL branch turned on. If FindStaff returns null, the ??
        // yields -1, so the card stays "Normal".
        if(CommonMethods.IsStaffWorker(_refMoveSkill.CostType) && _refMoveSkill.State == SkillState.NORMAL)
        {
            if((WorkerManager.Instance.FindStaff(_refMoveSkill.CostType)?.CurAP ?? -1) == 0)
            {
                curState = "Disabled";
            }
        }


        _uiStateCtrl.SetState(curState);

        // In free mode a locked card is dimmed after its state is applied, which also deactivates
        // the worker item.
        if (StageView.Instance.IsFreeMode && _refMoveSkill.State == SkillState.LOCKED)
        {
            SetActive(false);
        }
    }

    void UpdateLabels()
    {
        switch (_refMoveSkill.State)
        {
            case SkillState.SELECTED:
                // RemainedNumOfUse of 1 marks the last use and shows a warning; any other count
                // leaves the text empty.
                _txtStateInfo.text = _refMoveSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_SELECTED", true) : "";
                HideRemainedTurnInfo();
                break;
            case SkillState.RESERVED:
                _txtStateInfo.text = _refMoveSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_RESERVED", true) : "";
                HideRemainedTurnInfo();
                break;
            case SkillState.ON_USING:
                // ON_USING checks IsBeExhausted, while ON_COOLDOWN checks IsBeExhaustedOnFM.
                if (_refMoveSkill.IsBeExhausted)
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED", true);
                    HideRemainedTurnInfo();
                }
                else
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_ONUSING_MOVE", true);
                    ShowRemainedTurnInfo();
                }
                break;
            case SkillState.ON_COOLDOWN:
               if (_refMoveSkill.IsBeExhaustedOnFM)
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
        // The tenth card maps to "Num0"; index 4 gives "Num4".
        if(nIndex == 10)
        {
            nIndex = 0;
        }
        string strKeyBindingInfo = string.Format("Num{0}", nIndex);
        _keyBindingInfo.SetActionName(strKeyBindingInfo);
    }

    public void SetSkillKeyInfoEmpty()
    {
        // Hides the hint and binds it to the name of InputActionName.None.
        _keyBindingInfo.gameObject.SetActive(false);
        _keyBindingInfo.SetActionName(InputActionName.None.ToString());
    }


    void SetActiveKeyInfo(bool isActive)
    {
        // While the dim overlay is up, requests are ignored and the hint keeps what ActivateCard
        // set.
        if (!_skillDimmed.gameObject.activeSelf)
        {
            _keyBindingInfo.gameObject.SetActive(isActive);
        }
    }

    void ShowRemainedTurnInfo()
    {
       // Area and cooldown turns are added: 1 plus 2 shows 3.
       var remainTurn = _refMoveSkill.RemainedTurnForArea +_refMoveSkill.RemainedTurnForCooldown;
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
            // No tooltip for a locked card or under controller input.
            if (_refMoveSkill.State == SkillState.LOCKED)
            {
                return;
            }

            if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                return;     // 컨트롤러 사용시 돌아온 툴팁 지우기
            }

            // A copycat skill shows no tooltip while the skill option panel checked here is open.
            if(_refMoveSkill.TargetType == MSkillTargetType.COPYCAT && StageView.Instance.skillCardListForMoveAndBattle.IsOpenSaraSkillOption)
            {
                return;
            }


            CommonToolTip.Instance.Show(_refMoveSkill.L10N_Name, _refMoveSkill.L10N_Desc,
                                        gameObject.transform.position + new Vector3(0, 0.05f, 0));
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    void ActivateCard(bool toBeActive)
    {
        // The overlay is the inverse of the active flag, and SetActiveKeyInfo reads it.
        _skillDimmed.gameObject.SetActive(!toBeActive);

        _wispItem.ActivateWispItem(toBeActive);

        // The hint follows the flag only in states where the skill could be triggered.
        switch (_refMoveSkill.State)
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
