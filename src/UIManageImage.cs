/*
 * Runs the camp choice panel in the lobby, where a hpn is reserved for the seaside camp, the
 * mountain camp or the inn itself. ShowMenu loads costs, rewards and reservable flags from
 * ReserveHpnManager, puts the drag handle on the camp already reserved and fills the doubt gauges.
 * QuitMenu records the reservation and runs the exit callback. Every way of choosing ends in
 * SetToggleHandle: dragging UIManageImageHandle, clicking a direct button or tilting the
 * controller's Navigate stick. SetToggleHandle asks the manager to reserve, moves the handle and
 * redraws through UpdateUI.
 */
using UnityEngine;

public class UIManageImage : MonoBehaviour
{
    [SerializeField] private UILobbyMenuHeader _lobbyCommonHeader;
    [SerializeField] private UIManageImageHandle _toggleHandle;
    [SerializeField] private UILabel[] _toggleTitle;
    [SerializeField] private UIButton[] _buttonToggles;
    [SerializeField] private UILabel _labelCostTokenMou;
    [SerializeField] private UILabel _labelCostTokenSea;
    [SerializeField] private UILabel _labelResultValueMou;
    [SerializeField] private UILabel _labelResultValueSea;
    [SerializeField] private UISprite[] _gaugeDoubts;
    [SerializeField] private UILabel[] _labelDoubts;

    /// <summary>
    /// Copy of the handle's position, refreshed at the top of UpdateUI; OnNavigate reads it to pick
    /// the next camp.
    /// </summary>
    private CampType _selectedCamp = CampType.INN;

    int _costTokenMou;
    int _costTokenSea;
    int _resultValueMou;
    int _resultValueSea;

    /// <summary>
    /// These flags gate both the handle, which will not settle on an unavailable side, and the
    /// direct buttons.
    /// </summary>
    bool _isReservableMou;
    bool _isReservableSea;

    System.Action _outAction;

    /// <summary>
    /// Latch for the controller stick, so one tilt past the threshold moves the choice only one
    /// step; it is cleared when the stick returns inside the deadzone.
    /// </summary>
    bool _isAxisInUse;

    private void Awake()
    {
        // When a drag ends the handle has already snapped to a point. UpdateUI first copies that
        // point into _selectedCamp, and SetToggleHandle then reserves it and plays the confirm
        // sound.
        _toggleHandle.SetActionStopDrag(() =>
        {
            UpdateUI();
            SetToggleHandle(_toggleHandle.selectedType);
        });
    }

    /// <summary>
    /// Open Manage Image
    /// </summary>
    public void ShowMenu(System.Action outAction)
    {
        _lobbyCommonHeader.ShowMenuHeader(Localization.Get("STRSYS_UI_IMAGECONTROL_TITLE"));

        // InitHpnInfo must run before UpdateUI, because UpdateUI draws from the cost, reward and
        // reservable fields that InitHpnInfo fills.
        InitHpnInfo();
        UpdateUI();
        UpdateTokenNumbers();

        // 적신호 UI 갱신
        _gaugeDoubts[0].fillAmount = (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt / (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurMaxDoubt;
        // Each gauge fills by current doubt over its maximum, so 3 of 10 gives 0.3 and the label
        // reads 3/10. Here index 0 is seaside and index 1 mountain, and the labels below use the
        // same order.
        _gaugeDoubts[1].fillAmount = (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt / (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurMaxDoubt;
        _labelDoubts[0].text = $"{LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt}/{LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurMaxDoubt}";
        _labelDoubts[1].text = $"{LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt}/{LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurMaxDoubt}";

        _outAction = outAction;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Close Manage Image
    /// </summary>
    /// <returns>성공적으로 닫힐 경우 return true</returns>
    public bool QuitMenu()
    {
        // The reservation chosen while the panel was open is recorded before the exit callback
        // runs and before the panel hides.
        LobbyManager.Instance.ReserveHpnManager.RecordReservedHpnInfo();

        _outAction?.Invoke();
        _outAction = null;
        gameObject.SetActive(false);
        // 임시
        return true;
    }

    /// <summary>
    /// 비용 및 보상 등의 초기값 설정
    /// </summary>
    private void InitHpnInfo()
    {
        HpnInfoForUIManageImage info = LobbyManager.Instance.ReserveHpnManager.InitRefHpnCasesAndGetHpnInfoForUIMangeImage();
        _costTokenMou = info.costMou;
        _costTokenSea = info.costSea;
        _resultValueMou = info.rewardMou;
        _resultValueSea = info.rewardSea;
        _isReservableMou = info.isReservableMou;
        _isReservableSea = info.isReservableSea;

        // Placing the handle on the camp the manager reports as reserved also sends the
        // reservation again and redraws the panel.
        SetToggleHandle(info.reservedCamp);
    }

    /// <summary>
    /// Update the user interface elements to reflect the current camp state.
    /// </summary>
    private void UpdateUI()
    {
        // The handle's position is the single source of the selection, so _selectedCamp is read
        // from it rather than set directly.
        _selectedCamp = _toggleHandle.selectedType;

        // Argument order is seaside then mountain, matching the order of the handle's toggle
        // array.
        _toggleHandle.SetToggleState(_isReservableSea, _isReservableMou);
        
        _labelCostTokenMou.text = _costTokenMou.ToString();
        _labelCostTokenSea.text = _costTokenSea.ToString();
        _labelResultValueMou.text = _resultValueMou.ToString();
        _labelResultValueSea.text = _resultValueSea.ToString();

        // 토큰 부족 표시
        _labelCostTokenMou.color = _isReservableMou ? UIColor.White : UIColor.LightRed;
        _labelCostTokenSea.color = _isReservableSea ? UIColor.White : UIColor.LightRed;


        // Titles use index 0 for mountain and 1 for seaside. The title whose index equals the
        // selected camp's enum value turns dark brown and shrinks from 1.15 scale back to 1 over
        // 0.15 seconds. An unselected title whose camp cannot be reserved fades to 0.3 alpha.
        for (int i = 0; i < _toggleTitle.Length; i++)
        {
            if (i == (int)_selectedCamp)
            {
                _toggleTitle[i].color = UIColor.DarkBrown;
                _toggleTitle[i].transform.localScale = Vector3.one * 1.15f;

                TweenScale.Begin(_toggleTitle[i].gameObject, 0.15f, Vector3.one);
            }
            else
            {

                _toggleTitle[i].color = UIColor.Brown400;
                if (i == 0 && !_isReservableMou)
                {
                    _toggleTitle[i].alpha = 0.3f;
                }
                if (i == 1 && !_isReservableSea)
                {
                    _toggleTitle[i].alpha = 0.3f;
                }
            }
        }

        // Direct buttons follow the same order, 0 mountain and 1 seaside, and are disabled for
        // camps that cannot be reserved.
        _buttonToggles[0].isEnabled = _isReservableMou;
        _buttonToggles[1].isEnabled = _isReservableSea;
    }


    /// <summary>
    /// Shared end point of every input path. It asks ReserveHpnManager to reserve the camp and then
    /// moves the handle, which may refuse an unavailable side and bounce back to the centre. It
    /// then redraws from wherever the handle ended up.
    /// </summary>
    public void SetToggleHandle(CampType campType)
    {
        LobbyManager.Instance.ReserveHpnManager.TryToReserveLocalHpn(campType);
        _toggleHandle.SetHandlePosition(campType);
        UpdateUI();
    }

    /// <summary>
    /// Update token numbers only
    /// </summary>
    public void UpdateTokenNumbers()
    {
        _lobbyCommonHeader.UpdateTokenNumbers();
    }

    public void ClickMountainDirectly()
    {
        SetToggleHandle(CampType.MOUNTAIN);
    }
    public void ClickSeasideDirectly()
    {
        SetToggleHandle(CampType.SEASIDE);
    }
    public void ClickNotNowDirectly()
    {
        SetToggleHandle(CampType.INN);
    }

    #region Controller

    /// <summary>
    /// Navigate is subscribed only while the panel is enabled and removed again in OnDisable, so a
    /// hidden panel ignores the stick.
    /// </summary>
    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate")
                .performed += OnNavigate;
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate")
                .performed -= OnNavigate;
    }

    private void OnNavigate(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Stick input is ignored while any popup is open or a portrait dialogue is still running.
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        Vector2 axis = context.ReadValue<Vector2>();


        //Check if it's back within deadzone
        if (Mathf.Abs(axis.x) < 0.3f)
        {
            // A horizontal value below 0.3 counts as centred and releases the latch for the next
            // tilt.
            _isAxisInUse = false;
            return;
        }

        //If so, ignore the inputs
        if (_isAxisInUse)
        {
            return;
        }

        //라이팅 업 캠프 시점으로 교체(Left, Right)
        if (axis.x > 0.75f) //Right
        {
            // A step needs more than 0.75; between 0.3 and 0.75 nothing happens and the latch
            // keeps its state. Right moves seaside to inn and inn to mountain, left does the
            // mirror image, and neither end wraps around.
            _isAxisInUse = true;
            if (_selectedCamp == CampType.INN)
            {
                SetToggleHandle(CampType.MOUNTAIN);
            } 
            else if (_selectedCamp == CampType.SEASIDE)
            {
                SetToggleHandle(CampType.INN);
            }

        }
        else if (axis.x < -0.75f) //Left
        {
            _isAxisInUse = true;
            if (_selectedCamp == CampType.INN)
            {
                SetToggleHandle(CampType.SEASIDE);
            }
            else if (_selectedCamp == CampType.MOUNTAIN)
            {
                SetToggleHandle(CampType.INN);
            }
        }
    }

    #endregion
}
