/*
 * Shows the decision popup for one happening case: its card, deadline text, an optional expiration
 * effect and the case's cope options. ShowHpnDecisionPopup stores the case in _refHpnCase, fills
 * the view and hooks the number keys. Clicking an option or pressing keys 1 to 4 reaches
 * ClickHpnItem, which toggles that cope item's reservation on the case and rebuilds the options
 * through InitHpnOptions. Close clears the stored case, resets the happening progress flag,
 * unhooks the keys, restores the card list position and hovers the case that was shown.
 */
using Spine.Unity;
using System;
using TMPro;
using UnityEngine;

public class HappeningDecisionPopup : FunctionPopupBase
{
    /// <summary>
    /// Cached instance, created on first access to Instance.
    /// </summary>
    static HappeningDecisionPopup _instance;

    [SerializeField] UIHappeningCardBase _happeningCard;
    [SerializeField] UILabel deadlineText;
    [SerializeField] UILabel okText;
    [SerializeField] UICharacterThumb uiCharacterThumb;
    [SerializeField] UIHpnDescisionOption[] hpnOptions;
    [SerializeField] GameObject refreshTween;
    [SerializeField] GameObject objExpiredEffect;
    [SerializeField] UIHappeningEffectGroup effectGroupAtExpiration;


    /// <summary>
    /// Case currently on display. Close sets it to null, and ClickHpnItem does nothing while it is
    /// null.
    /// </summary>
    HappeningCase _refHpnCase = null;

    public static HappeningDecisionPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // The prefab is instantiated under ViewLayer. Local scale is reset to one because
                // SetParent keeps the world transform, which can leave a different local scale.
                GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Popups/HappeningDecisionPopup"), Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(ViewLayer.Instance.transform);
                obj.transform.localScale = Vector3.one;

                _instance = obj.GetComponent<HappeningDecisionPopup>();
            }
            return _instance;
        }
    }
    public HappeningCase RefHpnCase
    {
        get { return _refHpnCase; }
    }

    public void InitPopup()
    {
        // The option is copied into a local so each closure captures its own option rather than
        // the shared loop variable.
        for(int i=0; i<hpnOptions.Length; i++)
        {
            UIHpnDescisionOption hpnOption = hpnOptions[i];
            hpnOptions[i].Init(i, () => ClickHpnItem(hpnOption.NIndex));
        }

        gameObject.SetActive(false);
    }
    /// <summary>
    /// With alreadyPopup true the contents are refreshed in place without showing the window again.
    /// The popup itself is returned so calls can be chained.
    /// </summary>
    public HappeningDecisionPopup ShowHpnDecisionPopup(HappeningCase hpnCase, bool alreadyPopup)
    {
        _refHpnCase = hpnCase;

        //HappeningCard
        _happeningCard.SetHpnCaseInfo(hpnCase);

        //RemainedTurn
        if (_refHpnCase.RemainedTurn < 1)
        {
            // Fewer than one remaining turn is shown as the last turn, in red.
            deadlineText.text = Localization.Get(DIConstants.LOC.STRSYS_UI_HPNDESC_LASTTURN);
            deadlineText.color = UIColor.LightRed;
        }
        else
        {
            // 99 or more turns shows the no-deadline text. Otherwise the count is formatted into
            // the remaining-turn text, for example 3.
            deadlineText.text = _refHpnCase.RemainedTurn >= 99 ? Localization.Get(DIConstants.LOC.STRSYS_UI_HPNDESC_NODEADLINE) : string.Format(Localization.Get(DIConstants.LOC.STRSYS_UI_HPNDESC_REMAINEDTURN), _refHpnCase.RemainedTurn);
            deadlineText.color = UIColor.White;
        }

        //UIHpnEffectAtExpiration
        if (_refHpnCase.HpnAtExpiration != null && !_refHpnCase.HideExpireInfo)
        {
            // The expiration effect is shown only when the case has one and does not hide its
            // expiry info.
            effectGroupAtExpiration.SetHappeningEffect(_refHpnCase.HpnAtExpiration);
            objExpiredEffect.SetActive(true);
        }
        else
        {
            objExpiredEffect.SetActive(false);
        }
        refreshTween.SetActive(true);

        if(!alreadyPopup)
            ShowWithoutBlur();

        InitHpnOptions();

        //for Tutorial
        if (_refHpnCase.UName == "hpn_fleaMarketS_W02"
            && _refHpnCase.HpnWhenCoped[0].State != HpnItemState.RESERVED)
        {
            // Points the tutorial marker at the first option for this one case while the case's
            // first cope item is not yet reserved.
            ShowHighlightOption(0);
        }

        // These handlers are removed in Close; any set left from an earlier show is removed first
        // so only one set stays attached.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num1").performed -= OnNum1;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num2").performed -= OnNum2;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num3").performed -= OnNum3;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num4").performed -= OnNum4;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num1").performed += OnNum1;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num2").performed += OnNum2;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num3").performed += OnNum3;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num4").performed += OnNum4;
        // The card list is moved for the popup here and moved back in Close.
        StageView.Instance.UIHpnCardList.SetPositionByDecisionPopup(true);

        return this;
    }

    void ClearRefHpns()
    {
        _refHpnCase = null;
        foreach(UIHpnDescisionOption _descisionOption in hpnOptions)
        {
            _descisionOption.ResetReferences();
        }
    }
    public override void Close(Action callback = null)
    {
        // The case is kept before ClearRefHpns so its card can still be hovered after the base
        // close.
        HappeningCase _tmpHpnCase = _refHpnCase;

        ClearRefHpns();
        // The progress flag is reset to false on every close, whichever way the popup ends.
        HappeningCaseManager.Instance.ChangeHpnProgressBool(false);
        StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num1").performed -= OnNum1;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num2").performed -= OnNum2;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num3").performed -= OnNum3;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num4").performed -= OnNum4;
        StageView.Instance.UIHpnCardList.SetPositionByDecisionPopup(false);

        base.Close(callback);
       
        StageView.Instance.UIHpnCardList.HoverHpnCardButton(_tmpHpnCase);
    }

    void InitHpnOptions()
    {
        int _copeCount;
        // A null cope array counts as zero options, so every option object is reset.
        HappeningItem[] hpnInWhenCopeArr = _refHpnCase.HpnWhenCoped;
        if(hpnInWhenCopeArr == null)
        {
            Debug.Log("Warning: 결정창을 띄우려면 HpnCope가 하나라도 있어야 함");
            _copeCount = 0;
        }
        else
        {
            _copeCount = hpnInWhenCopeArr.Length;
        }

        // 본래의 위치로 초기화해놔야, 제일 처음 Option이 계속 아래로 내려가기만 하는 현상을 방지할 수 있다.
        float _firstPosY = hpnOptions[0].transform.localPosition.y;
        for (int i = 0; i < hpnOptions.Length; i++)
        {
            UIHpnDescisionOption _curOption = hpnOptions[i];

            //CopeArr안에 있는 더미들에 대해서만, 데이터를 갱신해주고 띄워줌
            if (i < _copeCount)
                _curOption.SetOptionForCoped(hpnInWhenCopeArr[i]);
            else
                _curOption.ResetReferences();

            // 본래의 위치로 초기화해놔야, 제일 처음 Option이 계속 아래로 내려가기만 하는 현상을 방지할 수 있다.
            if (i != 0)
                _curOption.transform.localPosition = new Vector3(_curOption.transform.localPosition.x, _firstPosY, 0f);


            // The running Y drops by each option's height plus a 16-unit gap. Option 0 at y 0 with
            // height 80 puts option 1 at -96. Option 0 itself is never moved, and the others get z
            // 0.
            _firstPosY -= _curOption.GetHeight() + 16;
        }


        //OKButton의 갱신
        string _langData;
        // A reserved case shows confirm. Otherwise zero or fewer turns shows close, and anything
        // else shows the default no-cope text. Checking reserved first means a reserved case on
        // its last turn still shows confirm.
        if (_refHpnCase.State == HpnCaseState.RESERVED)
        {
            _langData = DIConstants.LOC.STRSYS_UI_COMMON_CONFIRM;
        }
        else if (_refHpnCase.RemainedTurn <= 0)
        {
            _langData = DIConstants.LOC.STRSYS_UI_COMMON_CLOSE;
        }
        else
        {
            _langData = DIConstants.LOC.STRSYS_UI_HPNDESC_OPTION_NOCOPE_DEFAULT;
        }

        okText.text = Localization.Get(_langData);
    }

    /// <summary>
    /// The index is zero-based. Indices beyond the case's cope items are ignored even where an
    /// option object exists.
    /// </summary>
    public void ClickHpnItem(int nIndex)
    {
        if (_refHpnCase == null) return;

        int _copeCount;
        HappeningItem[] hpnInWhenCopeArr = _refHpnCase.HpnWhenCoped;
        if (hpnInWhenCopeArr == null)
        {
            Debug.Log("Warning: 결정창을 띄우려면 HpnCope가 하나라도 있어야 함");
            _copeCount = 0;
        }
        else
        {
            _copeCount = hpnInWhenCopeArr.Length;
        }

        //코핑 버튼 중 한개 가져옴, 가져올 수 없다면 다시 중지함
        if (nIndex >= _copeCount) return;

        //reserve한 코핑 버튼을 다시 클릭하면 예약 취소
        if (hpnOptions[nIndex].RefHpnItem.State == HpnItemState.RESERVED)
            RefHpnCase.Cancel(hpnOptions[nIndex].RefHpnItem);
        else
            RefHpnCase.Reserve(hpnOptions[nIndex].RefHpnItem);

        // Options are rebuilt so their reservation states and heights reflect the change.
        InitHpnOptions();

        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");
    }

    public void ShowHighlightOption(int nIndex)
    {
        // An index past the option array only logs and returns, with no marker shown.
        if(nIndex >= hpnOptions.Length)
        {
            Debug.Log("(!) Wrong Range");
            return;
        }
        CommonTutorialEffect.Show(hpnOptions[nIndex].transform.position, TutorialPointerType.TOP);
    }

    #region Key Event Methods
    void OnNum1(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(1);
    }

    void OnNum2(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(2);
    }

    void OnNum3(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(3);
    }

    void OnNum4(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(4);
    }

    /// <summary>
    /// Static, so it is shared by every instance. GetKey uses it to accept a held key at most once
    /// per 0.2 s of real time.
    /// </summary>
    static float mNextEvent = 0f;
    void OnNum(int num)
    {
        // Number keys are ignored while the Compose action is held. Key 1 maps to option index 0.
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("Compose").IsPressed())
            return;

        ClickHpnItem(num - 1);
    }

    #endregion Key Event Methods

    #region Mouse Event Methods
    /// <summary>
    /// Returns true when Num{num} is pressed and the last accepted press was at least 0.2 s ago,
    /// then moves the next allowed time forward.
    /// </summary>
    static bool GetKey(int num)
    {
        float time = RealTime.time;
        if (mNextEvent < time)
        {
            if (Managers.Instance.InputActions.FindActionMap("UI").FindAction($"Num{num}").IsPressed())
            {
                mNextEvent = time + 0.2f;
                return true;
            }

        }
        return false;
    }
    #endregion Mouse Event Methods
}
