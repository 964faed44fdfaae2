/*
 * Runs the preparation window opened before a stage starts, together with a developer panel for
 * editing lobby values. OpenWindow shows the window only while it is inactive, records the week
 * code, may lock the start button until a dialogue closes, turns on blur and stores a close
 * callback. ClosePopup turns the blur off and runs that callback. EnterGame passes the two
 * unique-adventurer toggles to the record manager and, after several guards, enters the stage
 * view. The developer panel routes add and subtract clicks by slot number to InnStatus changes,
 * then refreshes the matching label or sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class IntermissionStagePreparing : MonoBehaviour
{
    [SerializeField] private UIButton _btn_start;
    [SerializeField] private GameObject _dev_menu;
    /// <summary>
    /// Slot 0 is read as the seaside toggle and slot 1 as the mountain toggle.
    /// </summary>
    [SerializeField] private UIToggle[] _toggleActivePossibleUniqueAdv;
    [SerializeField] private UILabel _labelPossibleUniqueAdvNames;
    [SerializeField] private GameObject _dev_varControl;
    [SerializeField] private UILabel[] _label_devControlVars;
    [SerializeField] private UISprite[] _img_devControlVars;
    [SerializeField] private UIButtonCallbackController[] _btnVarAdds;
    [SerializeField] private UIButtonCallbackController[] _btnVarSubtracts;

    /// <summary>
    /// Set on the first open, so Init runs once per component.
    /// </summary>
    private bool _isInit = false;
    /// <summary>
    /// Latched after the first EnterGame that gets past the guards, so later presses do nothing.
    /// </summary>
    private bool _pressEnter = false;

    private System.Action _callbackClose;

    private string _weekCode;

    void Awake()
    {
        _dev_menu.SetActive(false);
    }

    void OnDestroy()
    {
    }

    public void OpenWindow(System.Action callbackClose)
    {
        // Returning early while the window is active means a second call neither adds another
        // dialogue handler nor replaces the callback.
        if (gameObject.activeSelf)
        {
            return;
        }

        gameObject.SetActive(true);

        if (!_isInit)
        {
            Init();
        }

        _weekCode = RecordDataManager.Instance.CurWeekCode;
        // When this week's dialogue starts, the start button stays disabled until the dialogue
        // popup's close action enables it again.
        if (CheckPlayingDialogueOnEnterPreparing())
        {
            _btn_start.isEnabled = false;
            DialoguePortraitPopup.Instance.dialogueCloseAction += () => _btn_start.isEnabled = true;
        }

        PostProcessingController.Instance.TurnOnBlur(0.2f);

        _callbackClose = callbackClose;
    }

    private void Init()
    {
        _isInit = true;
    }

    /// <summary>
    /// Each guard returns with no effect: a dialogue still running, a disabled start button, a
    /// tutorial restriction, or a press already taken. Only after all of them are the toggle values
    /// stored, the stage view entered and the button disabled.
    /// </summary>
    public void EnterGame()
    {
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        if (!_btn_start.isEnabled)
        {
            return;
        }

        if (InnEventManager.Instance.HasRestrictionStartingStageByTutorial())
        {
            return;
        }

        if (_pressEnter)
        {
            return;
        }

        RecordDataManager.Instance.SetValue_NeedSpawnUniqueAdv_Dev(_toggleActivePossibleUniqueAdv[0].value, _toggleActivePossibleUniqueAdv[1].value);
        LobbyManager.Instance.EnterStageView();
        _pressEnter = true;
        _btn_start.isEnabled = false;
    }

    /// <summary>
    /// Hides the window, turns the blur off and runs the callback given to OpenWindow, if there is
    /// one.
    /// </summary>
    public void ClosePopup()
    {
        gameObject.SetActive(false);
        PostProcessingController.Instance.TurnOffBlur(false);
        _callbackClose?.Invoke();
    }

    /// <summary>
    /// Rebuilds the developer label. For each camp it lists the unique characters that could spawn
    /// when that camp's toggle is on, or shows the regular-rule text when it is off.
    /// </summary>
    public void CheckToggleActive()
    {
        bool isSeaUniqueOn = _toggleActivePossibleUniqueAdv[0].value;
        bool isMouUniqueOn = _toggleActivePossibleUniqueAdv[1].value;
        string getSeaUnique = isSeaUniqueOn ? ForDev_GetCharNamesBeSpawned((int)CampType.SEASIDE) : "(regular rule)";
        string getMouUnique = isMouUniqueOn ? ForDev_GetCharNamesBeSpawned((int)CampType.MOUNTAIN) : "(regular rule)";

        _labelPossibleUniqueAdvNames.text = "[SEASIDE]\n " + getSeaUnique + " \n\n[MOUNTAIN]\n " + getMouUnique;
    }

    #region Control Var
    /// <summary>
    /// Wires each of the ten add buttons and ten subtract buttons to its slot number, so both
    /// arrays need at least ten entries.
    /// </summary>
    private void InitDevButtons()
    {
        _btnVarAdds[0].SetCallbackClick(() => ClickToAdd(0));
        _btnVarAdds[1].SetCallbackClick(() => ClickToAdd(1));
        _btnVarAdds[2].SetCallbackClick(() => ClickToAdd(2));
        _btnVarAdds[3].SetCallbackClick(() => ClickToAdd(3));
        _btnVarAdds[4].SetCallbackClick(() => ClickToAdd(4));
        _btnVarAdds[5].SetCallbackClick(() => ClickToAdd(5));
        _btnVarAdds[6].SetCallbackClick(() => ClickToAdd(6));
        _btnVarAdds[7].SetCallbackClick(() => ClickToAdd(7));
        _btnVarAdds[8].SetCallbackClick(() => ClickToAdd(8));
        _btnVarAdds[9].SetCallbackClick(() => ClickToAdd(9));

        _btnVarSubtracts[0].SetCallbackClick(() => ClickToSubtract(0));
        _btnVarSubtracts[1].SetCallbackClick(() => ClickToSubtract(1));
        _btnVarSubtracts[2].SetCallbackClick(() => ClickToSubtract(2));
        _btnVarSubtracts[3].SetCallbackClick(() => ClickToSubtract(3));
        _btnVarSubtracts[4].SetCallbackClick(() => ClickToSubtract(4));
        _btnVarSubtracts[5].SetCallbackClick(() => ClickToSubtract(5));
        _btnVarSubtracts[6].SetCallbackClick(() => ClickToSubtract(6));
        _btnVarSubtracts[7].SetCallbackClick(() => ClickToSubtract(7));
        _btnVarSubtracts[8].SetCallbackClick(() => ClickToSubtract(8));
        _btnVarSubtracts[9].SetCallbackClick(() => ClickToSubtract(9));
    }

    /// <summary>
    /// Slots 0 to 2 change the seaside, mountain and inn tokens. Slots 3 to 5 change the operation,
    /// service and food ability levels. Slots 6 and 7 change the seaside or mountain fame tier, and
    /// slots 8 and 9 change seaside or mountain doubt. After the change by one, that slot's display
    /// is refreshed.
    /// </summary>
    public void ClickToAdd(int nIndex)
    {
        Debug.Log(string.Format("Add +1 n.{0}", nIndex));

        switch (nIndex)
        {
            case 0:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyToken(CampType.SEASIDE, 1);
                break;
            case 1:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyToken(CampType.MOUNTAIN, 1);
                break;
            case 2:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyToken(CampType.INN, 1);
                break;
            case 3:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyAbilLevel(AbilityType.OPERATION, 1);
                break;
            case 4:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyAbilLevel(AbilityType.SERVICE, 1);
                break;
            case 5:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyAbilLevel(AbilityType.FOOD, 1);
                break;
            case 6:
            case 7:
                CampType camp = (nIndex == 6) ? CampType.SEASIDE : CampType.MOUNTAIN;
                LobbyManager.Instance.InnStatus.DEV_ChangeFameTier(camp, true);
                break;
            case 8:
            case 9:
                camp = (nIndex == 8) ? CampType.SEASIDE : CampType.MOUNTAIN;
                LobbyManager.Instance.InnStatus.DEV_AddDirectlyDoubt(camp, 1);
                break;
        }

        UpdateDevInnStatus(nIndex);
    }

    /// <summary>
    /// Uses the same slot layout as ClickToAdd, but passes -1 to each change and false to the fame
    /// tier call.
    /// </summary>
    public void ClickToSubtract(int nIndex)
    {
        Debug.Log(string.Format("Distract +1 n.{0}", nIndex));

        switch (nIndex)
        {
            case 0:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyToken(CampType.SEASIDE, -1);
                break;
            case 1:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyToken(CampType.MOUNTAIN, -1);
                break;
            case 2:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyToken(CampType.INN, -1);
                break;
            case 3:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyAbilLevel(AbilityType.OPERATION, -1);
                break;
            case 4:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyAbilLevel(AbilityType.SERVICE, -1);
                break;
            case 5:
                LobbyManager.Instance.InnStatus.DEV_AddDirectyAbilLevel(AbilityType.FOOD, -1);
                break;
            case 6:
            case 7:
                CampType camp = (nIndex == 6) ? CampType.SEASIDE : CampType.MOUNTAIN;
                LobbyManager.Instance.InnStatus.DEV_ChangeFameTier(camp, false);
                break;
            case 8:
            case 9:
                camp = (nIndex == 8) ? CampType.SEASIDE : CampType.MOUNTAIN;
                LobbyManager.Instance.InnStatus.DEV_AddDirectlyDoubt(camp, -1);
                break;
        }

        UpdateDevInnStatus(nIndex);
    }

    /// <summary>
    /// Refreshes display slots from 0 up to the label count plus the sprite count, minus one. Slots
    /// past 9 fall into the default case. With 8 labels and 2 sprites, this covers slots 0 to 9.
    /// </summary>
    public void UpdateTokenAndExp()
    {
        int numOfLabelAndImg = _label_devControlVars.Length + _img_devControlVars.Length;
        for (int i = 0; i < numOfLabelAndImg; i++)
        {
            UpdateDevInnStatus(i);
        }
    }

    /// <summary>
    /// Slots 0 to 5 write the label with the same index. Slots 6 and 7 go to the fame tier sprites.
    /// Slots 8 and 9 write labels 6 and 7 and refresh the lobby view's doubt info for that camp.
    /// </summary>
    void UpdateDevInnStatus(int nIndex)
    {
        switch (nIndex)
        {
            default:
                break;

            case 0:
                _label_devControlVars[0].text = LobbyManager.Instance.InnStatus.CurTokenSea.ToString();
                break;
            case 1:
                _label_devControlVars[1].text = LobbyManager.Instance.InnStatus.CurTokenMou.ToString();
                break;
            case 2:
                _label_devControlVars[2].text = LobbyManager.Instance.InnStatus.CurTokenAll.ToString();
                break;

            case 3: // LV
                _label_devControlVars[3].text = LobbyManager.Instance.InnStatus.CurAbility_OperLV.ToString();
                break;
            case 4:
                _label_devControlVars[4].text = LobbyManager.Instance.InnStatus.CurAbility_ServLV.ToString();
                break;
            case 5:
                _label_devControlVars[5].text = LobbyManager.Instance.InnStatus.CurAbility_FoodLV.ToString();
                break;

            case 6:
            case 7:
                UpdateDevFameTierInfo(nIndex);
                break;
            case 8:
                _label_devControlVars[6].text = LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt.ToString();
                InnLobbyView.Instance.SetUI_DoubtInfos(CampType.SEASIDE);
                break;
            case 9:
                _label_devControlVars[7].text = LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt.ToString();
                InnLobbyView.Instance.SetUI_DoubtInfos(CampType.MOUNTAIN);
                break;
        }
    }

    /// <summary>
    /// Slot 6 sets sprite 0 to the seaside tier image; any other slot sets sprite 1 to the mountain
    /// one. The tier number goes into the sprite name, and the lobby view's fame info for that camp
    /// is refreshed.
    /// </summary>
    void UpdateDevFameTierInfo(int nIndex)
    {
        if (nIndex == 6)
        {
            _img_devControlVars[0].spriteName
                = string.Format("tier_fame_sea_{0}", (int)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier);
            InnLobbyView.Instance.SetUI_FameInfos(CampType.SEASIDE);
        }
        else
        {
            _img_devControlVars[1].spriteName
                = string.Format("tier_fame_mou_{0}", (int)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier);
            InnLobbyView.Instance.SetUI_FameInfos(CampType.MOUNTAIN);
        }
    }

    /// <summary>
    /// All values are refreshed before the panel is shown, so it opens with current numbers.
    /// Closing the panel does no refresh.
    /// </summary>
    public void ToggleVarControlModal()
    {
        if (!_dev_varControl.activeSelf)
        {
            UpdateTokenAndExp();
        }

        _dev_varControl.SetActive(!_dev_varControl.activeSelf);
    }
    #endregion

    public void ToggleDevMenu()
    {
        _dev_menu.SetActive(!_dev_menu.activeSelf);
    }

    /// <summary>
    /// True only for week code theme03_stage02 when applying the intermission event w10_lobby_02
    /// returns true. For any other week, &amp;&amp; skips the event call.
    /// </summary>
    bool CheckPlayingDialogueOnEnterPreparing()
    {
        return _weekCode == "theme03_stage02" && InnEventManager.Instance.ApplyInnEventsOnIntermission("w10_lobby_02", null);
    }

    #region # Input Event Handler
    /// <summary>
    /// Closes only when no popup is open and the dialogue has ended.
    /// </summary>
    private void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        ClosePopup();
    }

    /// <summary>
    /// Uses the same guards as OnCancel before toggling the developer menu.
    /// </summary>
    private void OnDeveloper(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        ToggleDevMenu();
    }
    #endregion

    /// <summary>
    /// Joins the localized names of unique-grade characters of the given camp that can spawn in the
    /// current theme, separated by slashes, so three names A, B and C give A/B/C. Returns an empty
    /// string when none match.
    /// </summary>
    private string ForDev_GetCharNamesBeSpawned(int intCamp)
    {
        int curTheme = RecordDataManager.Instance.CurThemeNum;
        List<CharacterData> uniqueDatas = TableDataManager.Instance.CharacterDatas.FindAll(x => (int)x.camp == intCamp &&
                                                                                x.grade == CharacterGrade.UNIQUE &&
                                                                                x.IsSpawnableOnStory((sbyte)curTheme));
        string nameSet_Unique = "";
        if (uniqueDatas?.Count > 0)
        {
            for (int i = 0; i < uniqueDatas.Count; i++)
            {
                if (i == (uniqueDatas.Count - 1))
                {
                    nameSet_Unique += Localization.Get(uniqueDatas[i].StrName);
                }
                else
                {
                    nameSet_Unique += Localization.Get(uniqueDatas[i].StrName) + "/";
                }
            }
        }

        return nameSet_Unique;
    }

    #region # No Use
    private bool HasRestrictionByTutorial
    {
        get
        {
            return false;
        }
    }
    #endregion
}
