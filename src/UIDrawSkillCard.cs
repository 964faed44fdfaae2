/*
 * Drives a card that lets the player trigger a black-market or local-event happening by hand
 * during the move phase. The serialized _drawHappeningType picks which InnManagerOnStage
 * controller the card talks to. InitCard subscribes UpdateCardUI to that controller's
 * onCountChanged and loads the title from the happening-case table; OnDestroy removes the
 * subscription. Each count change refreshes the cost label, the usable flag, the normal or
 * disabled look and the key hint. It stores the flag in _curState so SetButtonActive can restore
 * the hint later. A click passes phase, progress and button checks before asking the controller to
 * start the event.
 */
using UnityEngine;

public class UIDrawSkillCard : MonoBehaviour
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
    private UILabel _labelName;

    [SerializeField]
    private UILabel _labelCost;

    [SerializeField]
    private DrawHappeningType _drawHappeningType;

    [SerializeField]
    private UIKeyInfo _keyBindingInfo;

    /// <summary>
    /// Last usable flag computed by UpdateCardUI; it starts false, so the hint stays hidden until
    /// the first count change.
    /// </summary>
    bool _curState;


    /// <summary>
    /// Happening-case ids used for the title in InitCard and the tooltip in OnHover, chosen by
    /// _drawHappeningType.
    /// </summary>
    readonly int _uid_BlackMarket = 402001;
    readonly int _uid_LocalEvent = 402002;

    void Awake()
    {
        // The card starts with its button disabled and the key hint hidden until something calls
        // SetButtonActive(true).
        SetButtonActive(false);
    }
    
    public void InitCard()
    {
        // Stays 0 for any type other than the two handled below, and that id is still looked up
        // for the title.
        int nuid = 0;

        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                // Each call adds another handler, so calling InitCard twice would run UpdateCardUI
                // twice per change.
                InnManagerOnStage.Instance.BlackMarketEventCon.onCountChanged += UpdateCardUI;
                nuid = _uid_BlackMarket;
                break;
            case DrawHappeningType.LOCAL_EVENT:
                InnManagerOnStage.Instance.LocalEventCon.onCountChanged += UpdateCardUI;
                nuid = _uid_LocalEvent;
                // The local event cost label is filled right away; the black-market label waits
                // for the first onCountChanged.
                _labelCost.text = InnManagerOnStage.Instance.LocalEventCon.CurValueForInfo;
                break;
            default:
                break;
        }

        string title = TableDataManager.Instance.FindHappeningCaseData(nuid).strTitle;
        _labelName.text = Localization.Get(title, true);
    }

    public void ClickDrawCard()
    {
        // Clicks are refused outside the move phase, while a card or tile skill is running, or
        // while a happening is in progress.
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Move)     //스킬창 누르고 이동으로 변경시 누를 수 있으니 필요
        {
            return;
        }

        if (SkillManager.Instance.IsCardInProgress
            || SkillManager.Instance.IsTileInProgress)
        {
            return;
        }

        if (HappeningCaseManager.Instance.IsOnHpnProgress)
        {
            return;
        }

        // Also refused when the object is inactive or the button is disabled, the latter set by
        // Awake and SetButtonActive.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (!skillCardButton.isEnabled)
        {
            return;
        }

        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                InnManagerOnStage.Instance.BlackMarketEventCon.TryToOccurBlackMarketRegular();
                break;
            case DrawHappeningType.LOCAL_EVENT:
                InnManagerOnStage.Instance.LocalEventCon.TryToOccurLocalEventRegular();
                break;
            default:
                break;
        }
    }

    public void UpdateCardUI(string text)
    {
        int costVal = 0;

        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                // The text must parse as a 16-bit integer, otherwise short.Parse throws; "12"
                // becomes 12 and the label shows "12". The local event ignores the text.
                costVal = short.Parse(text);
                break;
            case DrawHappeningType.LOCAL_EVENT:
                break;
            default:
                costVal = short.Parse(text);
                break;
        }

        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                _labelCost.text = string.Format("{0}", costVal);
                break;
            case DrawHappeningType.LOCAL_EVENT:
                // The local event label is always re-read from the controller rather than taken
                // from the event argument.
                _labelCost.text = InnManagerOnStage.Instance.LocalEventCon.CurValueForInfo;
               break;
            default:
                break;
        }

        bool bActive;
        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                // The usable flag comes from the controller's own check, not from the parsed
                // count.
                bActive = InnManagerOnStage.Instance.BlackMarketEventCon.CanOccurBlackMarketRegByManual;
                break;
            case DrawHappeningType.LOCAL_EVENT:
                bActive = InnManagerOnStage.Instance.LocalEventCon.CanOccurLocalEvent;
                break;
            default:
                bActive = false;
                break;
        }
        
        UpdateUIState(bActive);

        SetActiveKeyInfo(bActive);
        // Remembered so SetButtonActive can bring back the right hint after the UI is hidden and
        // shown.
        _curState = bActive;
    }
    // 스테이지 뷰에서 UI 끄고 켤 때 사용합니다
    public void SetButtonActive(bool isActive)
    {
        skillCardButton.isEnabled = isActive;
        // Re-enabling restores the hint to the last usable flag, so an unusable card stays without
        // a hint; disabling always hides it.
        SetActiveKeyInfo(isActive ? _curState : false);
    }


    void UpdateUIState(bool bActive)
    {
        string curState;
        
        if(bActive)
        {
            // Usable cards get full opacity and state "Normal", others half opacity and
            // "Disabled".
            _skillImg.alpha = 1f;
            curState = "Normal";
        }
        else
        {
            _skillImg.alpha = 0.5f;
            curState = "Disabled";
        }


        _uiStateCtrl.SetState(curState);
    }


    public void SetActive(bool toBeActive)
    {
        ActivateCard(toBeActive);
    }


    void SetActiveKeyInfo(bool isActive)
    {
        // While the dim overlay is up, hint changes are ignored.
        if (!_skillDimmed.gameObject.activeSelf)
        {
            _keyBindingInfo.gameObject.SetActive(isActive);
        }
    }

    public void OnHover(bool state)
    {
        if (state)
        {
            int uid;
            string curDesc;

            switch (_drawHappeningType)
            {
                case DrawHappeningType.BLACK_MARKET:
                    uid = _uid_BlackMarket;
                    curDesc = InnManagerOnStage.Instance.BlackMarketEventCon.DescInfo;
                    break;
                case DrawHappeningType.LOCAL_EVENT:
                    uid = _uid_LocalEvent;
                    curDesc = InnManagerOnStage.Instance.LocalEventCon.DescInfo;
                    break;
                default:
                    // Any other type clears the tooltip instead of showing one.
                    CommonToolTip.Instance.Hide ();
                    return;
            }

            string tooltip;
            var data = TableDataManager.Instance.FindHappeningCaseData(uid);

            // The title is shown larger through a size rich-text tag; with no table data the
            // method returns without showing or hiding a tooltip.
            if (data != null)
                tooltip = $"<size=34>{Localization.Get(data.strTitle, true)}</size>";
            else
                return;

            // The description is added on its own line after rich-text conversion, and only when
            // it is not empty.
            if (!string.IsNullOrEmpty(curDesc))
                tooltip += "\n" + UITextReplacer.ReplaceToRichText(curDesc, false);
            CommonToolTip.Instance.Show(tooltip, gameObject.transform.position + new Vector3(0, 0.05f, 0));
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    void ActivateCard(bool toBeActive)
    {
        // Unlike the skill cards, this only toggles the overlay and leaves the key hint alone.
        _skillDimmed.gameObject.SetActive(!toBeActive);
    }

    private void OnDestroy()
    {
        // Removes the same handler InitCard added for this type.
        switch (_drawHappeningType)
        {
            case DrawHappeningType.BLACK_MARKET:
                InnManagerOnStage.Instance.BlackMarketEventCon.onCountChanged -= UpdateCardUI;
                break;
            case DrawHappeningType.LOCAL_EVENT:
                InnManagerOnStage.Instance.LocalEventCon.onCountChanged -= UpdateCardUI;
                break;
            default:
                break;
        } 
    }
}
