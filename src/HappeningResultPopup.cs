/*
 * Shows this turn's quest and happening results one card at a time, from a list whose elements are
 * Quest or HappeningItem objects. ShowTurnResultPopup stores the list and reflects index 0. Until
 * the last index, each Close call moves to the next card instead of closing, and the button label
 * reads Next until the last card, then Confirm. Each card plays a Success or Fail state on
 * _animRefresh and passes a callback that shows the close button and may start an inn event
 * dialogue. Close does nothing while that dialogue runs; after the last card it clears the list
 * and runs the stored close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HappeningResultPopup : FunctionPopupBase
{
    private static HappeningResultPopup _instance;
    public static HappeningResultPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<HappeningResultPopup>("Prefabs/UI/Popups/HappeningResultPopup");
            }
            return _instance;
        }
    }

    private static readonly string _resultSoundName = "sfx_window_result";
    private static readonly string _resultSoundNameSuccess = "sfx_window_result_success";
    private static readonly string _resultSoundNameNegative = "sfx_window_result_negative";

    [SerializeField] private UIHappeningResultItem _hpnCardResult;
    [SerializeField] private UIQuestCardBase _questCardResult;
    [SerializeField] private UIHpnDescTable _resultDescTable;

    [SerializeField] private UILabel closeText;
    [SerializeField] private UISprite campFlagImg;
    [SerializeField] private UIHappeningEffectGroup uiEffectGroup;

    [SerializeField] private GameObject closeButton;
    [SerializeField] private GameObject vfxConfetti;
    public HappeningResultPopupAnimMeca _animRefresh;


    /// <summary>
    /// Holds the caller's list itself, not a copy, so AddDataForPopupWindow and the Clear in Close
    /// act on the caller's list.
    /// </summary>
    private List<object> _refItemsList = new List<object>();
    /// <summary>
    /// Index of the card on screen; the card at Count - 1 is the last one and turns Next into
    /// Confirm.
    /// </summary>
    private int _currentShowingIndex;

    private object[] _refItemsArray;
    private System.Action _callbackClose;
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets only the starting label: Next for more than one event, Confirm for one. Each Reflect
    /// call sets it again for its own position.
    /// </summary>
    private void InitInfos(int numOfEvents)
    {
        if (numOfEvents > 1)
        {
            SwitchCloseButton(false);
        }
        else
        {
            SwitchCloseButton(true);
        }
    }
    private void InitData(List<object> objectItems)
    {
        _refItemsList = objectItems;
    }

    /// <summary>
    /// Returns null and shows nothing for an empty list, so callers must check the result before
    /// chaining.
    /// </summary>
    public HappeningResultPopup ShowTurnResultPopup(List<object> references, System.Action callbackClose = null)
    {
        if (references.Count == 0)
        {
            return null;
        }
        // Init Object
        InitData(references);
        InitInfos(references.Count);
        _callbackClose = callbackClose;
        _currentShowingIndex = 0;
        // Apply Information
        Show();
        ReflectEventsInfo(_refItemsList[_currentShowingIndex]);
        // Reflect sets the flag's sprite and colour, but the flag object is hidden at this point.
        campFlagImg.gameObject.SetActive(false);
        return this;
    }

    /// <summary>
    /// Compares exact runtime types, so a subclass of Quest or HappeningItem falls through to the
    /// error log.
    /// </summary>
    private void ReflectEventsInfo(object targetItem)
    {
        if (targetItem.GetType() == typeof(Quest))
        {
            ReflectQuestInfo((Quest)targetItem);
        }
        else if (targetItem.GetType() == typeof(HappeningItem))
        {
            ReflectHpnItemInfo((HappeningItem)targetItem);
        }
        else
        {
            Debug.Log($"Error - Events Type Error");
        }
    }

    /// <summary>
    /// Appends items to the list being shown and ignores a null list; Next and Close read the count
    /// each time, so items added while the popup is open are still reached.
    /// </summary>
    public void AddDataForPopupWindow<T>(List<T> items)
    {
        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                _refItemsList.Add(items[i]);
            }
        }
    }

    /// <summary>
    /// Logs the queued items in order, e.g. happening A then quest B gives "popupTest/HE_A/Q_B".
    /// </summary>
    public void TempDebugLog()
    {
        if (_refItemsList.Count > 0)
        {
            string str = "";
            foreach (object item in _refItemsList)
            {
                if (item.GetType() == typeof(HappeningItem))
                {
                    HappeningItem refItem = (HappeningItem)item;
                    str = str + "/HE_" + refItem.UName;
                }
                else if (item.GetType() == typeof(Quest))
                {
                    Quest refItem = (Quest)item;
                    str = str + "/Q_" + refItem.UName;
                }
            }
            Debug.Log($"popupTest{str}");
        }
    }

    private void ReflectHpnItemInfo(HappeningItem refHpnItem)
    {
        // Reflect Information
        _hpnCardResult.ReflectHpnCaseInfo(refHpnItem.ParentHpnCase, refHpnItem);

        // Check Show Next Button
        bool isShowNext = _currentShowingIndex == _refItemsList.Count() - 1 ? false : true;
        SwitchCloseButton(!isShowNext);

        // A null HpnEffects makes the null-conditional comparison false, so the effect group is
        // hidden.
        if (refHpnItem.HpnEffects?.Length > 0)
        {
            // Apply Effects
            uiEffectGroup.SetHappeningEffect(refHpnItem);
            uiEffectGroup.gameObject.SetActive(true);
        }
        else
        {
            uiEffectGroup.HideAllEffectIcons();
            uiEffectGroup.gameObject.SetActive(false);
        }

        _resultDescTable.SetDescriptionWithQuote(refHpnItem.L10N_ResultDesc);

        switch (refHpnItem.CampType)
        {
            case CampType.MOUNTAIN:
                campFlagImg.color = UIColor.CampMountain;
                campFlagImg.spriteName = "flag-bg-forest-stamp";
                break;
            case CampType.SEASIDE:
                campFlagImg.color = UIColor.CampSeaside;
                campFlagImg.spriteName = "flag-bg-seaside-stamp";
                break;
            default:
                campFlagImg.color = UIColor.Brown400;
                campFlagImg.spriteName = "flag-bg-inn-stamp";
                break;
        }

        var type = "";
        // The result counts as a failure when this item is the happening its parent case uses at
        // expiration, matched by UName.
        if (refHpnItem.ParentHpnCase.HpnAtExpiration != null && refHpnItem.ParentHpnCase.HpnAtExpiration.UName == refHpnItem.UName)
        {
            SoundManager.Instance.PlaySoundByName(_resultSoundNameNegative);
            type = "Fail";
        }
        else
        {
            SoundManager.Instance.PlaySoundByName(_resultSoundName);
            type = "Success";
        }

        // Passed to the animation so the close button and any result dialogue appear only through
        // it, not straight away.
        System.Action callback = () =>
        {
            closeButton.SetActive(true);

            // Only a ResultEventUName that differs from the empty string starts an inn event.
            if (refHpnItem.ResultEventUName != "")
            {
                ShowDialogueOnResultPopup(refHpnItem.ResultEventUName);
            }
        };
        _animRefresh.Play(type, callback);

        //// Reset Close Button
        closeButton.SetActive(false);

        _hpnCardResult.gameObject.SetActive(true);
        _questCardResult.gameObject.SetActive(false);
    }

    private void ReflectQuestInfo(Quest refQuest)
    {
        // Reflect Information
        _questCardResult.SetQuestInfo(refQuest);
        // Check Show Next Button
        bool isShowNext = _currentShowingIndex == _refItemsList.Count() - 1 ? false : true;
        SwitchCloseButton(!isShowNext);

        // When rewards are present the effect group shows the quest rewards; otherwise its icons
        // are hidden.
        if (refQuest.RewardsOnResult != null && Array.FindAll(refQuest.RewardsOnResult, x => x != null) != null)
        {
            // Apply Rewards
            uiEffectGroup.SetQuestReward(refQuest);
            uiEffectGroup.gameObject.SetActive(true);
        }
        else
        {
            uiEffectGroup.HideAllEffectIcons();
            uiEffectGroup.gameObject.SetActive(false);
        }

        _resultDescTable.SetDescriptionWithQuote(refQuest.StrResultDesc);

        switch (refQuest.Camp)
        {
            case CampType.MOUNTAIN:
                campFlagImg.color = UIColor.CampMountain;
                campFlagImg.spriteName = "flag-bg-forest-stamp";
                break;
            case CampType.SEASIDE:
                campFlagImg.color = UIColor.CampSeaside;
                campFlagImg.spriteName = "flag-bg-seaside-stamp";
                break;
            default:
                campFlagImg.color = UIColor.Brown400;
                campFlagImg.spriteName = "flag-bg-inn-stamp";
                break;
        }

        var type = "";
        if (refQuest.IsSuccess)
        {
            // Confetti stays on until Close turns it off, including while later cards are shown.
            vfxConfetti.SetActive(true);

            SoundManager.Instance.PlaySoundByName(_resultSoundNameSuccess);

            type = "Success";
        }
        else
        {
            SoundManager.Instance.PlaySoundByName(_resultSoundNameNegative);

            type = "Fail";
        }

        System.Action callback = () =>
        {
            closeButton.SetActive(true);

            // The event follows the quest outcome, and a dialogue starts only if the name is
            // non-empty and the table has an inn event of that name.
            string eventUName = refQuest.IsSuccess ? refQuest.SuccessEventName : refQuest.FailedEventName;
            if (!string.IsNullOrEmpty(eventUName) && TableDataManager.Instance.FindInnEventData(eventUName) != null)
            {
                ShowDialogueOnResultPopup(eventUName);
            }
        };

        _animRefresh.Play(type, callback);

        //// Reset Close Button
        closeButton.SetActive(false);

        _hpnCardResult.gameObject.SetActive(false);
        _questCardResult.gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing on the last card; otherwise it advances one step and reflects that card.
    /// </summary>
    public void ShowNextInfo()
    {
        if (_currentShowingIndex == _refItemsList.Count() - 1)
        {
            return;
        }
        _currentShowingIndex++;
        ReflectEventsInfo(_refItemsList[_currentShowingIndex]);
    }

    public override void Close(System.Action callback = null)
    {
        // Closing is blocked while a dialogue portrait popup has not ended.
        if (DialoguePortraitPopup.Instance.isEnd == false)
            return;

        if (vfxConfetti.gameObject.activeSelf)
        {
            vfxConfetti.gameObject.SetActive(false);
        }

        // Before the last card, Close acts as Next and leaves the popup open.
        if (_currentShowingIndex != _refItemsList.Count() - 1)
        {
            ShowNextInfo();
            return;
        }
        // Clears the caller's list, since it is held by reference, then hides the popup and runs
        // the stored close callback once before clearing it.
        _refItemsList.Clear();
        gameObject.SetActive(false);
        if (_callbackClose != null)
        {
            _callbackClose?.Invoke();
            _callbackClose = null;
        }
        base.Close();
    }

    /// <summary>
    /// Changes only the localized label; the same button both advances and confirms.
    /// </summary>
    private void SwitchCloseButton(bool isClose)
    {
        if (isClose)
        {
            closeText.text = Localization.Get("STRSYS_UI_COMMON_CONFIRM");
        }
        else
        {
            closeText.text = Localization.Get("STRSYS_UI_COMMON_NEXT");
        }
    }

    /// <summary>
    /// Applies the named inn event; if it applied and has a dialogue, the close button stays hidden
    /// until OnFinishDialogue runs.
    /// </summary>
    private void ShowDialogueOnResultPopup(string eventName)
    {
        var isApplied = InnEventManager.Instance.ApplyInnEventsOnStage(eventName, null);
        var hasDialogue = !string.IsNullOrEmpty(TableDataManager.Instance.FindInnEventData(eventName)?.dialogueName);

        if (isApplied && hasDialogue)
        {
            closeButton.SetActive(false);
            DialoguePortraitPopup.Instance.dialogueCloseAction += OnFinishDialogue;
        }
    }

    /// <summary>
    /// Removes itself from dialogueCloseAction so that each subscription fires only once.
    /// </summary>
    private void OnFinishDialogue()
    {
        StartCoroutine(DelayShowCloseButton());
        DialoguePortraitPopup.Instance.dialogueCloseAction -= OnFinishDialogue;
    }

    private IEnumerator DelayShowCloseButton()
    {
        // Unity treats a yielded float like null, so this waits a single frame before the button
        // reappears.
        yield return 0.1f;
        closeButton.SetActive(true);
    }
}
