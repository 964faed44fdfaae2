/*
 * Shows the game-over popup for several failure causes. Each entry point picks a localized title
 * and description and decides whether failed-quest cards are laid out. Every path ends in
 * SetPopup, which plays the game-over sound, hides the stage UI and starts DrawText. DrawText
 * types the description and then starts PlayAnimation, which reveals the quick-load list in story
 * mode or the next button in free mode. _isPoppingUp stays set from SetPopup until Close. The
 * Cancel handler added by PlayAnimation is removed again in Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameOverPopup : FunctionPopupBase
{
    private static GameOverPopup _instance;
    public static GameOverPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // The popup is built from its prefab on first access, and the quick-load list is
                // fetched once at that point, not on each show.
                _instance = CreateWindow<GameOverPopup>("Prefabs/UI/Popups/GameOverPopup");
                _instance._uiQuickLoad.GetSPList();
            }
            return _instance;
        }
    }

    public UILabel titleText;
    public UILabel descText;
    /// <summary>
    /// x is used when no quest cards are shown and y when they are; see SetElementsByShowQuestList.
    /// </summary>
    [Tooltip("Position Y of Title Text depends on if the quests is or not.")]
    [SerializeField]
    private Vector2 _yPositionOfTitle;

    /// <summary>
    /// Same pairing as the title position: x without quest cards, y with them.
    /// </summary>
    [Tooltip("Height of Description Text depends on if the quests is or not.")]
    [SerializeField]
    private Vector2 _rangeofDescHeight;

    [SerializeField]
    private UIQuickLoad _uiQuickLoad;

    [SerializeField]
    private GameObject _quickLoadPanel;

    [SerializeField]
    private GameObject _buttonsMenu;

    [SerializeField]
    private UIButton _btnGoToLobby;

    // UI Element Group
    [SerializeField]
    private UIQuestCard[] uIQuestCard;
    [SerializeField]
    private UIGrid _gridQuestCards;
    [SerializeField]
    private UILabel[] labelSuccess;

    [SerializeField]
    private GameObject _btnNext_FM;  

    private bool _animatingText;
    /// <summary>
    /// Read by DrawText to decide whether the quest grid appears once typing finishes.
    /// </summary>
    private bool _isShowQuests;
    /// <summary>
    /// True from SetPopup until Close; ShowWhenQuestFails checks it so a second quest failure does
    /// not restart the popup.
    /// </summary>
    private bool _isPoppingUp;
    
    public void Init()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the other entry points, this only clears the quest flag and does not move the title
    /// or resize the description, so those keep whatever layout the previous show left.
    /// </summary>
    public void Show(string title, string description)
    {
        _isShowQuests = false;
        SetPopup(title, description);
    }

    public void ShowWhenMaxDoubt()
    {
        string title = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
        string desc = Localization.Get("STRSYS_UI_GAMEOVER_DESC_BREAKAWAY_OFFICER");

        SetElementsByShowQuestList(false);
        SetPopup(title, desc);
    }

    public void ShowWhenBreakaway()
    {
        string title = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
        string desc = Localization.Get("STRSYS_UI_GAMEOVER_DESC_BREAKAWAY");
        
        SetElementsByShowQuestList(false);
        SetPopup(title, desc);
    }

    public void ShowWhenFailToAchiveGoalOnFreeMode()
    {
        string title = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
        string desc = Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILED_FM_GOLD");

        SetElementsByShowQuestList(false);
        SetPopup(title, desc);
    }

    public void ShowWhenQuestFails(Quest refQuest) // FreeMode 용이 아님
    {
        // Only this entry point is guarded; calling ShowWhenQuestsFailOnResultPhase directly
        // re-runs SetPopup on both of its branches.
        if (_isPoppingUp)
        {
            return;
        }

        List<Quest> refQuestList = new List<Quest>(1);
        refQuestList.Add(refQuest);
        ShowWhenQuestsFailOnResultPhase(refQuestList);
    }

    public void ShowWhenQuestsFailOnResultPhase(List<Quest> refQuestList) // FreeMode 용이 아님
    {
        SetElementsByShowQuestList(true);

        // A single quest uses its own failure text when it has one; lists of any other size,
        // including an empty one, fall to the generic failed-goals description.
        if (refQuestList.Count == 1)
        {
            // Card 0 is kept for the quest, and its failure label is shown unconditionally in this
            // branch.
            for(int i = 1; i < uIQuestCard.Length; i++)
            {
                uIQuestCard[i].gameObject.SetActive(false);
            }
            uIQuestCard[0].Init(refQuestList[0]);
            labelSuccess[0].text = Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED");
            labelSuccess[0].gameObject.SetActive(true);

            _gridQuestCards.Reposition();

            string title = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
            string desc = string.IsNullOrEmpty(refQuestList[0].StrResultDesc_Failed) ? Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILEDGOALS") : refQuestList[0].StrResultDesc_Failed;
            SetPopup(title, desc);
        }
        else
        {
            int questCountShown = 0;
            // Cards beyond the list are hidden, and quests beyond the card count are not shown;
            // for example, 2 quests and 3 cards fill cards 0 and 1 and hide card 2. The failure
            // label appears only where IsSuccess is false.
            for (int i = 0; i < uIQuestCard.Length; i++)
            {
                if (i < refQuestList.Count)
                {
                    uIQuestCard[i].Init(refQuestList[i]);
                    labelSuccess[i].text = Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED");
                    labelSuccess[i].gameObject.SetActive(!refQuestList[i].IsSuccess);

                    questCountShown++;
                }
                else
                {
                    uIQuestCard[i].gameObject.SetActive(false);
                }
            }

            _gridQuestCards.Reposition();

            string title = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
            string desc = Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILEDGOALS");
            SetPopup(title, desc);
        }
    }

    private void SetPopup(string title, string description)
    {
        SoundManager.Instance.PlaySoundByName("sfx_gameover");
        SoundManager.Instance.StopBGM();

        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        StageView.Instance.SetStageviewUIActive(false);

        _animatingText = true;

        _isPoppingUp = true;

        // Both the quick-load panel and the button menu stay hidden until PlayAnimation reveals
        // one of them after the text is typed.
        HideAllList();

        titleText.text = title;
        // Cleared because DrawText appends to whatever the label already holds.
        descText.text = "";

        if (!StageView.Instance.IsFreeMode)
        {
            // Slots are prepared only outside free mode, matching PlayAnimation, which opens the
            // quick-load list only there.
            _uiQuickLoad.InitQuickLoadSlots();

            // 스테이지 1의 경우에는 GoToLobby 버튼을 보이지 않음
            if (RecordDataManager.Instance.CurStageNum == 1)
            {
                _btnGoToLobby.gameObject.SetActive(false);
            }
        }
        
        Show(null);
        // 0.01 seconds per character, after DrawText's initial 1.5-second delay.
        StartCoroutine(DrawText(description, 0.01f));
    }

    public override void Close(Action callback = null)
    {
        // Undoes SetPopup's changes; the quest grid is hidden so the next show starts with it off
        // until DrawText enables it.
        StageView.Instance.SetStageviewUIActive(true);

        _gridQuestCards.gameObject.SetActive(false);

        _isPoppingUp = false;

        base.Close(callback);

        // In free mode, closing also settles all goals early and moves on to the free-mode result
        // view.
        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.CurFmThemeInfo.JudgeAllGoals_EarlySettlement(true);
            ViewLoader.Instance.LoadView(ViewType.FM_ResultView);
        }

        // Removing a delegate that was never added leaves a C# event unchanged, so this also runs
        // in free mode, where PlayAnimation never hooks OnCancel.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    public void GoToLobby()
    {
        CommonMethods.ReturnToLobbyView(
            delegate {
                Close(null);
            });
    }

    private IEnumerator PlayAnimation(Action action)
    {
        // Starts only after DrawText has finished; the half-second pause separates the end of the
        // text from the buttons appearing.
        yield return new WaitForSeconds(0.5f);

        if (StageView.Instance.IsFreeMode)
        {
            _btnNext_FM.gameObject.SetActive(true);
        }
        else
        {
            ShowQuickLoadList();

            yield return new WaitForSeconds(0.02f);

            InnEventManager.Instance.ApplyInnEventsOnStage("w00_stage_failed");

            // Cancel is hooked only in story mode, where OnCancel leads back from the quick-load
            // list to the button menu.
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        }

        if (action != null)
        {
            action();
        }
    }

    public void ShowQuickLoadList()
    {
        _quickLoadPanel.SetActive(true);
        _buttonsMenu.SetActive(false);
    }

    public void HideQuickLoadList()
    {
        _quickLoadPanel.SetActive(false);
        _buttonsMenu.SetActive(true);
    }

    public void HideAllList()
    {
        _quickLoadPanel.SetActive(false);
        _buttonsMenu.SetActive(false);
    }

    private IEnumerator DrawText(string text, float time)
    {
        yield return new WaitForSeconds(1.5f);
        SoundManager.Instance.PlayTextTypingSound();

        UILabel targetLabel = descText;
        // Splitting on single spaces and re-adding a space after every word but the last rebuilds
        // the original spacing; consecutive spaces give empty words that each become one space.
        string[] words = text.Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            if (i != words.Length - 1)
            {
                word += " ";
            }

            string previousText = targetLabel.text;
            float previousHeight = targetLabel.height;

            if (targetLabel.height > previousHeight)
            {
                previousText += Environment.NewLine;
            }

            // Each step rewrites the label as the text before this word plus the word's first j+1
            // characters. For example, "Game over" shows "G", "Ga", … "Game ", "Game o" … "Game
            // over", one character per time seconds.
            for (int j = 0; j < word.Length; j++)
            {
                string letter = word.Substring(0, j + 1);
                targetLabel.text = previousText + letter;
                yield return new WaitForSeconds(time);
            }
        }

        _animatingText = false;
        SoundManager.Instance.StopTextTypingSound();

        // Quest cards appear only after the description has finished typing.
        if (_isShowQuests)
            _gridQuestCards.gameObject.SetActive(true);

        StartCoroutine(PlayAnimation(null));
    }

    private void SetElementsByShowQuestList(bool show)
    {
        // For both the title's local Y and the description height, x is the layout without quest
        // cards and y the layout with them; the title keeps its X and its Z is set to 0.
        _isShowQuests = show;

        if (show)
        {
            titleText.transform.localPosition = new Vector3(titleText.transform.localPosition.x, _yPositionOfTitle.y, 0);
            descText.height = (int)_rangeofDescHeight.y;
        }
        else
        {
            titleText.transform.localPosition = new Vector3(titleText.transform.localPosition.x, _yPositionOfTitle.x, 0);
            descText.height = (int)_rangeofDescHeight.x;
        }
    }

    private void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Cancel does nothing unless the quick-load list is open; in that case it swaps back to
        // the button menu.
        if (_quickLoadPanel.gameObject.activeSelf)
        {
            HideQuickLoadList();
        }
    }
}
