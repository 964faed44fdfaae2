/*
 * Drives one slot of a save/load list. SetSlot reads the slot's SaveSlotInfo from ES3 under a key
 * built from a prefix and the two-digit slot number, then sets four labels, the frame color and
 * the continue badge. SetSlotEmpty and Hide are the alternatives for unused positions. ClickBtn
 * branches on the parent view's mode: saving asks for confirmation and writes through
 * CommonMethods, while loading checks permission, confirms, and moves to the lobby, epilogue,
 * theme prologue or continued stage. The parent view stored by SetSlot is used by every callback
 * that goes back, so SetSlot must have run with a non-null parent before a click.
 */
using UnityEngine;

public class UISaveSlot : MonoBehaviour
{
    [SerializeField] private UILabel _labelSlotIndex;
    [SerializeField] private UILabel _labelWeekNum;
    [SerializeField] private UILabel _labelWeekTitle;
    [SerializeField] private UILabel _labelSlotDesc;
    [SerializeField] private UIButton _btnClick;
    [SerializeField] private UISprite _imgFrame;
    [SerializeField] private UISprite _imgWeekNumBg;
    [SerializeField] private GameObject _objContinuedBadge;

    /// <summary>
    /// Serialized so the prefab can hold a value, but SetSlot overwrites it with its argument.
    /// </summary>
    [SerializeField] private int _slotNumForSaveLoad;

    private SaveLoadView _parentSaveLoadView;
    /// <summary>
    /// Switches the save popups between new-save and overwrite texts; SetSlotEmpty and Hide reset
    /// it to false.
    /// </summary>
    private bool _isNewSaveSlot;

    

    public void SetSlot(SaveLoadView parentSaveLoadView, int slotNumForSaveLoad, bool isNewSaveSlot = false)
    {
        // With no parent view the slot is hidden and no other state changes.
        if (parentSaveLoadView == null)
        {
            this.Hide();

            return;
        }

        _isNewSaveSlot = isNewSaveSlot;
        _slotNumForSaveLoad = slotNumForSaveLoad;
        // The number is zero-padded to two digits: slot 3 gives prefix + "03" and slot 12 gives
        // prefix + "12".
        string slotSaveKey = string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_slotInfo, slotNumForSaveLoad);
        string[] labelInfos = new string[4];
        // A new-save slot shows "+" and a label. A slot with no stored key keeps four null
        // entries, which SetUILabels shows as empty, yet it still becomes clickable through
        // SetSlotCommon.
        if (isNewSaveSlot)
        {
            labelInfos[0] = "+";
            labelInfos[1] = Localization.Get("STRSYS_UI_COMMON_NEWSAVE_BTN");
        }
        else if (ES3.KeyExists(slotSaveKey, DIConstants.SaveFilePath))
        {
            SaveSlotInfo loadedSaveSlotInfo = ES3.Load<SaveSlotInfo>(slotSaveKey, DIConstants.SaveFilePath);

            // Slot 0 is the autosave slot and uses frame state 1.
            if (_slotNumForSaveLoad == 0) // autoSaveSlot 일때!
            {
                SetFrameColor(1);
                labelInfos[0] = Localization.Get("STRSYS_UI_SAVELOAD_SLOT_AUTOSAVE");
            }
            else if (_slotNumForSaveLoad == DIConstants.OnlyStageSaveSlotNumber) // onlyStageSaveSlot 일때
            {
                SetFrameColor(2);
                labelInfos[0] = Localization.Get("STRSYS_UI_COMMON_CONTINUE_TITLE");
            }
            else
            {
                SetFrameColor(0);
                // Manual slots show their padded number, for example "05" for slot 5.
                labelInfos[0] = $"{_slotNumForSaveLoad:D2}";
            }

            // Only the continue slot shows the badge; both branches fill the week label from
            // curWeek.
            if (_slotNumForSaveLoad == DIConstants.OnlyStageSaveSlotNumber)
            {
                _objContinuedBadge.SetActive(true);
                labelInfos[1] = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), loadedSaveSlotInfo.curWeek) ?? "";
            }
            else
            {
                _objContinuedBadge.SetActive(false);
                labelInfos[1] = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), loadedSaveSlotInfo.curWeek);
            }
            labelInfos[2] = Localization.Get(loadedSaveSlotInfo.curWeekTitleKey);
            labelInfos[3] = loadedSaveSlotInfo.timeInfo;

            // Either clear flag appends "(CLEAR)" directly after the week text, with no space.
            if (loadedSaveSlotInfo.isInterimClear || loadedSaveSlotInfo.isStoryEndData)
            {
                labelInfos[1] += "(CLEAR)";
            }
        }

        SetSlotCommon(parentSaveLoadView);
        SetUILabels(labelInfos);
    }

    /// <summary>
    /// State 0 is the regular brown, 1 the autosave brown, 2 the continue-slot yellow, and any
    /// other value falls back to state 0. Frame and week background always share one color.
    /// </summary>
    private void SetFrameColor(int nState)
    {
        switch (nState)
        {
            case 0:
                _imgFrame.color = _imgWeekNumBg.color = UIColor.Brown100;
                break;
            case 1:
                _imgFrame.color = _imgWeekNumBg.color = UIColor.Brown200;
                break;
            case 2:
                _imgFrame.color = _imgWeekNumBg.color = UIColor.Yellow;
                break;
            default:
                _imgFrame.color = _imgWeekNumBg.color = UIColor.Brown100;
                break;
        }
    }

    /// <summary>
    /// Stores the parent used by later popup callbacks and makes the slot visible and clickable.
    /// </summary>
    private void SetSlotCommon(SaveLoadView parentSaveLoadView)
    {
        _parentSaveLoadView = parentSaveLoadView;

        this.gameObject.SetActive(true);
        _btnClick.isEnabled = true;
    }

    /// <summary>
    /// Visible but unclickable placeholder with empty labels; the stored parent is left unchanged.
    /// </summary>
    public void SetSlotEmpty()
    {
        _isNewSaveSlot = false;

        this.gameObject.SetActive(true);
        _btnClick.isEnabled = false;

        SetUILabels();
    }

    public void Hide()
    {
        _isNewSaveSlot = false;

        this.gameObject.SetActive(false);
        _btnClick.isEnabled = false;
    }

    /// <summary>
    /// A null array or one shorter than four is replaced by four null entries, and each null entry
    /// is shown as an empty label.
    /// </summary>
    private void SetUILabels(string[] slotLabelInfos = null)
    {
        string[] tempSlotLabelInfos;
        if (slotLabelInfos == null || slotLabelInfos.Length < 4)
        {
            tempSlotLabelInfos = new string[4];
        }
        else
        {
            tempSlotLabelInfos = slotLabelInfos;
        }

        _labelSlotIndex.text = tempSlotLabelInfos[0] ?? "";
        _labelWeekNum.text = tempSlotLabelInfos[1] ?? "";
        _labelWeekTitle.text = tempSlotLabelInfos[2] ?? "";
        _labelSlotDesc.text = tempSlotLabelInfos[3] ?? "";
    }

    private void ShowSavePopup()
    {
        string strCancel, strOK, popupTitle, popupDesc, popupSubDesc;

        strCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL");
        strOK = Localization.Get("STRSYS_UI_COMMON_SAVE_BTN");

        // The overwrite title reuses the labels already on screen, joining the week label and the
        // week title with " : ".
        popupTitle = _isNewSaveSlot ? Localization.Get("STRSYS_UI_CONFIRM_NEWSAVE_TITLE") : _labelWeekNum.text + " : " + _labelWeekTitle.text;
        popupDesc = _isNewSaveSlot ? Localization.Get("STRSYS_UI_CONFIRM_NEWSAVE_DESC") : Localization.Get("STRSYS_UI_CONFIRM_OVERWIRTESAVE_DESC");

        popupSubDesc = _isNewSaveSlot ? "" : Localization.Get("STRSYS_UI_CONFIRM_OVERWIRTESAVE_DESC_SUB");

        if (_isNewSaveSlot)
        {
            OkCancelPopup.Show(popupTitle, popupDesc, strOK, strCancel, result =>
            {
                if (result == PopupResultType.Ok)
                {
                    // The save kind follows the parent's flags in order: story-clear epilogue
                    // save, mid-save clear epilogue save, otherwise a regular save of the current
                    // game.
                    if (_parentSaveLoadView.IsForStoryClearData)
                    {
                        CommonMethods.SaveDataAtEpilogue(_slotNumForSaveLoad, true);
                    }
                    else if (_parentSaveLoadView.IsForMidSaveClearData)
                    {
                        CommonMethods.SaveDataAtEpilogue(_slotNumForSaveLoad, false);
                    }
                    else
                    {
                        CommonMethods.SaveGame(_slotNumForSaveLoad);
                    }

                    // 저장 완료 팝업
                    popupTitle = Localization.Get("STRSYS_UI_CONFIRM_NEWSAVE_TITLE");
                    popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMESAVED_DESC");
                    strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE");
                    // The done popup's confirm returns through the parent view. The save sound
                    // plays right after the popup opens, not when it closes.
                    OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, doneResult =>
                    {
                            _parentSaveLoadView.GoToBack();
                    });

                    SoundManager.Instance.PlaySoundByName("sfx_file_save");
                }
            });
        }
        else
        {
            // The overwrite path adds a sub description to warn about replacing data; the save
            // branching is the same as for a new slot.
            OkCancelPopup.ShowWithDescsub(popupTitle, popupDesc, popupSubDesc, strOK, strCancel, result =>
            {
                if (result == PopupResultType.Ok)
                {
                    if (_parentSaveLoadView.IsForStoryClearData)
                    {
                        CommonMethods.SaveDataAtEpilogue(_slotNumForSaveLoad, true);
                    }
                    else if (_parentSaveLoadView.IsForMidSaveClearData)
                    {
                        CommonMethods.SaveDataAtEpilogue(_slotNumForSaveLoad, false);
                    }
                    else
                    {
                        CommonMethods.SaveGame(_slotNumForSaveLoad);
                    }

                    // 저장 완료 팝업
                    popupTitle = Localization.Get("STRSYS_UI_CONFIRM_OVERWIRTESAVE_TITLE");
                    popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMESAVED_DESC");
                    strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE");
                    OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, doneResult =>
                    {
                            _parentSaveLoadView.GoToBack();
                    });

                    SoundManager.Instance.PlaySoundByName("sfx_file_save");
                }
            });
        }
    }

    private void ShowLoadPopup()
    {
        string strCancel, strOK, popupTitle, popupDesc, popupSubDesc;

        strCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL");
        strOK = Localization.Get("STRSYS_UI_COMMON_LOAD_BTN");
       
        // Popup texts depend on whether the load list was opened from the title view and whether a
        // continuable stage exists.
        if (ViewLoader.Instance.PrevViewType == ViewType.TitleView)
        {
            if (!CommonMethods.HasContinuableStage)
            {
                popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
                popupDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC");
                popupSubDesc = null;
            }
            else
            {
                if (_slotNumForSaveLoad == DIConstants.OnlyStageSaveSlotNumber)
                {
                    popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
                    popupDesc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC");
                    popupSubDesc = null;
                }
                else
                {
                    popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
                    popupDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC");
                    popupSubDesc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC_SUB");
                }
            }
        }
        else
        {
            popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
            popupDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC");
            popupSubDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC_SUB");
        }

        // Whether a sub description exists decides the path. From the title view with a
        // continuable stage, the continue slot has none and goes to LoadToStageOnUISaveSlot, while
        // other slots confirm with a sub description and load to the lobby. From the title view
        // with no continuable stage, or from any other view, the slot loads to the lobby.
        if(!string.IsNullOrEmpty(popupSubDesc))
        {
            OkCancelPopup.ShowWithDescsub(popupTitle, popupDesc, popupSubDesc, strOK, strCancel, result =>
            {
                if (result == PopupResultType.Ok)
                {
                    LoadToLobbyOnUISaveSlot();
                }
            }); 
        }
        else
        {
            if (!CommonMethods.HasContinuableStage)
            {
                OkCancelPopup.Show(popupTitle, popupDesc, strOK, strCancel, result =>
                {
                    if (result == PopupResultType.Ok)
                    {
                        LoadToLobbyOnUISaveSlot();
                    }
                });
            }
            else
            {
                OkCancelPopup.Show(popupTitle, popupDesc, strOK, strCancel, result =>
                {
                    if (result == PopupResultType.Ok)
                    {
                        LoadToStageOnUISaveSlot();
                    }
                });
            }
        }
    }
    /// <summary>
    /// Does nothing in stage free mode. Otherwise a story-end save opens the epilogue lobby and an
    /// interim-clear save opens its theme prologue. Any other save loads the inn lobby from the
    /// title scene, or reinitializes the open lobby in place and shows a done popup whose close
    /// returns through the parent. The load sound plays on every branch that loads.
    /// </summary>
    private void LoadToLobbyOnUISaveSlot()
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Available In Free-Mode");

            return;
        }

        // Story end is checked before interim clear, so a save flagged as both opens the epilogue
        // lobby.
        if (CommonMethods.IsStoryEndData(_slotNumForSaveLoad))
        {
            CommonMethods.LoadGame(_slotNumForSaveLoad);
            ViewLoader.Instance.LoadView(ViewType.EpilogueLobbyView);
        }
        else if (CommonMethods.IsInterimClearData(_slotNumForSaveLoad))
        {
            CommonMethods.LoadGame(_slotNumForSaveLoad);
            // Prologue views are assumed to be consecutive enum values starting at the first theme.
            // Theme 1 maps to Theme01PrologueView, and theme 2 to the next value.
            ViewLoader.Instance.LoadView((ViewType)((int)ViewType.Theme01PrologueView + RecordDataManager.Instance.CurThemeNum - 1));
        }
        else
        {
            CommonMethods.LoadGame(_slotNumForSaveLoad);

            if (SceneLoader.CurrentSceneName == "Title")
            {
                ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
            }
            else
            {
                InnLobbyView.Instance.InitForLoadGameInLobbyView();

                // 불러오기 완료
                string popupTitle = Localization.Get("STRSYS_UI_CONFIRM_LOAD_TITLE");
                string popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOADED_DESC");
                string strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE");
                OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, doneResult =>
                {
                        _parentSaveLoadView.GoToBack();
                });
            }
        }

        SoundManager.Instance.PlaySoundByName("sfx_file_load");
    }
    private void LoadToStageOnUISaveSlot()
    {
        // Continuing a stage works only from the title scene and stops if the main continue data
        // fails to load, leaving the current view as it is.
        if (SceneLoader.CurrentSceneName != "Title")
        {
            Debug.Log("Continue Stage is only available in the title scene.");
            return;
        }

        if (!CommonMethods.LoadMainDataForContinueGame())
        {
            Debug.Log("Continue Stage Failed.");
            return;
        }
        ViewLoader.Instance.LoadView(ViewType.StageView, 1);
        SoundManager.Instance.PlaySoundByName("sfx_file_load");
    }

    /// <summary>
    /// Alternative load flow with a free-mode guard and a sub-description popup. It has no
    /// story-end branch, and outside the title scene it goes back before showing the done popup.
    /// </summary>
    private void PopupLoad(string popupTitle, string popupDesc, string popupSubDesc, string strOK, string strCancel)
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode)
        {
            Debug.Log("Not Available In Free-Mode");

            return;
        }

        OkCancelPopup.ShowWithDescsub(popupTitle, popupDesc, popupSubDesc, strOK, strCancel, result =>
        {
            if (result == PopupResultType.Ok)
            {
                // 슬롯번호 기준 데이터가 클리어 데이터면 로드후 테마뷰로 이동
                if (CommonMethods.IsInterimClearData(_slotNumForSaveLoad))
                {
                    CommonMethods.LoadGame(_slotNumForSaveLoad);
                    // Same theme-to-prologue mapping as in LoadToLobbyOnUISaveSlot.
                    ViewLoader.Instance.LoadView((ViewType)((int)ViewType.Theme01PrologueView + RecordDataManager.Instance.CurThemeNum - 1));
                }
                else
                {
                    CommonMethods.LoadGame(_slotNumForSaveLoad);

                    if (SceneLoader.CurrentSceneName == "Title")
                    {
                        ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
                    }
                    else
                    {
                        InnLobbyView.Instance.InitForLoadGameInLobbyView();
                        _parentSaveLoadView.GoToBack();

                        // 불러오기 완료
                        popupTitle = Localization.Get("STRSYS_UI_CONFIRM_LOAD_TITLE");
                        popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOADED_DESC");
                        strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE");
                        OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, doneResult =>
                        {
                            return;
                        });
                    }
                }

                SoundManager.Instance.PlaySoundByName("sfx_file_load");
            }
        });
    }

    private void ShowCannotLoadByNewChapter()
    {
        string popupTitle, popupDesc, strOK;

        popupTitle = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOAD_RESTRICT_TITLE");
        popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOAD_RESTRICT_DESC");
        strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE");

        OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, doneResult =>
        {
            return;
        });
    }

    /// <summary>
    /// Reads this slot's info from ES3 on every access and is true only for interim clear; the
    /// story-end flag is not considered.
    /// </summary>
    private bool IsTryingToLoadClearData
    {
        get
        {
            string slotSaveKey = string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_slotInfo, _slotNumForSaveLoad);
            var loadedSlotInfo = ES3.Load<SaveSlotInfo>(slotSaveKey, DIConstants.SaveFilePath);

            if (loadedSlotInfo.isInterimClear)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Requires the parent set by SetSlot. In load mode, CheckCanLoadDataFor decides between the
    /// load popup and the restriction popup.
    /// </summary>
    public void ClickBtn()
    {
        if (_parentSaveLoadView.IsForSave)
        {
            ShowSavePopup();
        }
        else
        {
            if (CommonMethods.CheckCanLoadDataFor(_slotNumForSaveLoad))
            {
                ShowLoadPopup();
            }
            else
            {
                // 현재 데이터에서 저장 시점 seq보다 낮은 경우 : false 옵션으로 로드 x
                ShowCannotLoadByNewChapter();
            }
        }
    }
}
