/*
 * Shows the end-of-stage result screen: per-camp guest counts by grade, doubt, fame and gold, plus
 * earned tokens and quest outcomes. An animated income count then drives the monthly income
 * slider. Show fills the static values and starts PlayResultAnimation, which reveals the sections
 * in timed steps and finally enables key input through SetKeyInputActive. Submit goes to
 * ClickToNext, which records the cleared stage and loads the lobby or monthly result view. Cancel
 * opens the quick-load list, which rebinds Cancel to closing itself while open. ViewDetail opens
 * the monthly goal detail popup.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Newtonsoft.Json;

public class GameResultPopup : FunctionPopupBase
{
    private static GameResultPopup _instance;
    public static GameResultPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Built from its prefab on first access; fetching the quick-load list is left to
                // Init.
                _instance = CreateWindow<GameResultPopup>("Prefabs/UI/Popups/GameResultPopup");
            }
            return _instance;
        }
    }

    // UI Element Group
    #region UI Group
    [SerializeField] private UILabel labelResultTitle;

    [SerializeField] private UITable _tableValues;

    [SerializeField] private UILabel[] seasideGuestCount;
    [SerializeField] private UILabel[] forestGuestCount;
    [SerializeField] private UILabel totalGuestCount;

    [SerializeField] private UILabel seasideDoubtValue;
    [SerializeField] private UILabel forestDoubtValue;

    [SerializeField] private GameObject _objDoubts;

    [SerializeField] private UILabel seasideFameValue;
    [SerializeField] private UILabel forestFameValue;

    [SerializeField] private GameObject[] _objTokens;
    [SerializeField] private UILabel[] _labelTokens;
    [SerializeField] private UITable _tableTokens;

    [SerializeField] private UILabel seasideEarnedGold;
    [SerializeField] private UILabel forestEarnedGold;
    [SerializeField] private UILabel totalEarnedGold;

    [SerializeField] private UIQuestCard[] uIQuestCard;
    [SerializeField] private UIGrid _gridQuestCards;

    [SerializeField] private UILabel[] labelSuccess;

    [SerializeField] private UIMonthIncomeSlider _incomeSlider;

    [SerializeField] private GameObject _objQuests;
    [SerializeField] private GameObject _objIncomes;
    [SerializeField] private GameObject _objFooter;

    [SerializeField] private UIMGoalGroup _uIMGoalGroup;
    #endregion

    [SerializeField] private UIButton _btnClose;
    [SerializeField] private UIButton _btnMonthlyGoal;
    
    //Quick Load
    [SerializeField]
    private GameObject _quickLoadPanel;

    [SerializeField]
    private UIQuickLoad _uiQuickLoad;

    /// <summary>
    /// Cached by Show and read again in PlayResultAnimation for the guest total.
    /// </summary>
    private CampStatOnStage _refCampStat_Forest;
    private CampStatOnStage _refCampStat_Seaside;
    /// <summary>
    /// The week's inn income, counted up from zero during the animation.
    /// </summary>
    private int _curGoldInHand;
    /// <summary>
    /// Set by ClickToNext so repeated Submit presses or clicks advance only once; cleared by
    /// ResetUI.
    /// </summary>
    private bool _isActionClose;

    public void Init()
    {
        gameObject.SetActive(false);

        _uiQuickLoad.GetSPList();

        // Stage 1 hides the doubt rows and the monthly goal button and moves the quest and income
        // sections to x = 480, then repositions the table so the remaining rows close up.
        if (RecordDataManager.Instance.CurStageNum == 1)
        {
            _objQuests.transform.localPosition = new Vector3(480, _objQuests.transform.localPosition.y, 0);
            _objIncomes.transform.localPosition = new Vector3(480, _objIncomes.transform.localPosition.y, 0);

            _btnMonthlyGoal.gameObject.SetActive(false);
            _objDoubts.SetActive(false);

            _tableValues.Reposition();
        }
    }

    public void Show()
    {
        // Resetting first hides every section, so the animation reveals them in order even if the
        // popup was shown before.
        ResetUI();
        gameObject.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_stage_result");

        // CampStat_Mou feeds the forest labels and CampStat_Sea the seaside ones.
        _refCampStat_Forest = InnManagerOnStage.Instance.CampStat_Mou;
        _refCampStat_Seaside = InnManagerOnStage.Instance.CampStat_Sea;

        _curGoldInHand = InnManagerOnStage.Instance.ThisWeekIncome;
        List<Quest> refCurQuests = QuestManager.Instance.AllQuestItems;

        int stageNum;

        // In free mode the title still gets a number, taken from the current free-mode week.
        if (StageView.Instance.IsFreeMode)
        {
            Debug.Log("This Class Is Not Available On FreeMode - Use GameResultPopup_FM");
            stageNum = FM_StageManager.Instance.CurWeek;
        }
        else
        {
            stageNum = StageManager.Instance.CurWeekInitData.stageNumber;
        }

        labelResultTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGERESULT_TITLE"), stageNum);

        // One 4-slot buffer is refilled per camp, so VisitorGrade.MAX must not exceed 4. Label 0
        // of each camp holds the total visits, and labels 1 to 3 hold the Minus, Normal and Plus
        // counts.
        int[] visitorCnt = new int[4];

        for (int i = 0; i < (int)VisitorGrade.MAX; i++)
        {
            visitorCnt[i] = _refCampStat_Seaside.TotalVisitOfEachGrade[i];
        }

        seasideGuestCount[0].text = _refCampStat_Seaside.TotalVisit.ToString();
        seasideGuestCount[1].text = visitorCnt[(int)VisitorGrade.Minus].ToString();
        seasideGuestCount[2].text = visitorCnt[(int)VisitorGrade.Normal].ToString();
        seasideGuestCount[3].text = visitorCnt[(int)VisitorGrade.Plus].ToString();

        for (int i = 0; i < (int)VisitorGrade.MAX; i++)
        {
            visitorCnt[i] = _refCampStat_Forest.TotalVisitOfEachGrade[i];
        }

        forestGuestCount[0].text = _refCampStat_Forest.TotalVisit.ToString();
        forestGuestCount[1].text = visitorCnt[(int)VisitorGrade.Minus].ToString();
        forestGuestCount[2].text = visitorCnt[(int)VisitorGrade.Normal].ToString();
        forestGuestCount[3].text = visitorCnt[(int)VisitorGrade.Plus].ToString();

        seasideDoubtValue.text = $"{_refCampStat_Seaside.CurDoubtRate}%";
        forestDoubtValue.text = $"{_refCampStat_Forest.CurDoubtRate}%";

        seasideEarnedGold.text = TextEffect.AddPlusSign(_refCampStat_Seaside.TotalIncome);
        forestEarnedGold.text = TextEffect.AddPlusSign(_refCampStat_Forest.TotalIncome);

        seasideFameValue.text = TextEffect.AddPlusSign(_refCampStat_Seaside.DeltaFame);
        forestFameValue.text = TextEffect.AddPlusSign(_refCampStat_Forest.DeltaFame);

        // Totals start at 0 and are filled in by PlayResultAnimation.
        totalGuestCount.text = "0";
        totalEarnedGold.text = "0";

        // Tokens with a zero amount stay hidden. _labelTokens and CurEarnedTokens are indexed
        // alongside _objTokens, so they need at least as many entries.
        for (int i = 0; i < _objTokens.Length; ++i)
        {
            _labelTokens[i].text = "0";

            if (StageView.Instance.IsFreeMode)
            {
                _objTokens[i].SetActive(false);
            }
            else
            {
                _objTokens[i].SetActive(InnManagerOnStage.Instance.CurEarnedTokens[i] != 0);
            }
        }

        int questCountShown = 0;
        // The result text is set for every quest, but only successful quests show it.
        // questCountShown ends as the smaller of the quest and card counts and lengthens the pause
        // before the income step.
        for (int i = 0; i < uIQuestCard.Length; i++)
        {
            if (i < refCurQuests.Count)
            {
                uIQuestCard[i].Init(refCurQuests[i]);
                labelSuccess[i].text = refCurQuests[i].IsSuccess ? Localization.Get("STRSYS_UI_STAGERESULT_QUEST_SUCCESS") : Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED");
                labelSuccess[i].gameObject.SetActive(refCurQuests[i].IsSuccess);

                questCountShown++;
            }
            else
            {
                uIQuestCard[i].gameObject.SetActive(false);
            }
        }

        _gridQuestCards.Reposition();

        _uiQuickLoad.InitQuickLoadSlots();

        _uIMGoalGroup.Init();

        // Only writes the current ability levels to the log.
        ShowDebugAbility();
        StartCoroutine(PlayResultAnimation(questCountShown));

        MouseControl.SetCursor(MouseCursorType.FinishLoading);
    }

    private IEnumerator PlayResultAnimation(int questNum)
    {
        // Timeline: the sound plays at 0.3 s and the quests appear at 1.0 s. A pause of 0.5 s plus
        // 0.1 s per filled card follows (3 cards give 0.8 s) before the income section.
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.PlaySoundByName("sfx_cashRegister");

        yield return new WaitForSeconds(0.7f);
        _objQuests.SetActive(true);

        yield return new WaitForSeconds(0.5f + questNum * 0.1f);

        int thisMonthGoldEarn;
        int thisMonthGoldMIN;
        int thisMonthGoldMAX;

        // Free mode compares against the week's gold goal with a maximum of 0. Story mode uses the
        // recorded gold and the theme's monthly minimum and maximum income goals.
        if (StageView.Instance.IsFreeMode)
        {
            thisMonthGoldEarn = InnManagerOnStage.Instance.FM_curGold;
            thisMonthGoldMIN = FM_StageManager.Instance.GoldGoalOnWeek;
            thisMonthGoldMAX = 0;
            _incomeSlider.SetSliderInfo_FM(thisMonthGoldEarn, thisMonthGoldMIN);
        }
        else
        {
            thisMonthGoldEarn = RecordDataManager.Instance.RecordData.gold;
            thisMonthGoldMIN = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
            thisMonthGoldMAX = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;
            _incomeSlider.SetSliderInfo(thisMonthGoldEarn, thisMonthGoldMIN, thisMonthGoldMAX);
        }

        _objIncomes.SetActive(true);

        totalGuestCount.text = (_refCampStat_Seaside.TotalVisit + _refCampStat_Forest.TotalVisit).ToString();

        if (StageView.Instance.IsFreeMode)
        {
            foreach (GameObject token in _objTokens)
            {
                token.SetActive(false);
            }
        }
        else
        {
            short[] curTokens = InnManagerOnStage.Instance.CurEarnedTokens;
            for (int i = 0; i < _labelTokens.Length; i++)
            {
                _labelTokens[i].text = TextEffect.AddPlusSign(curTokens[i]);
                _objTokens[i].SetActive(curTokens[i] != 0);
            }

            _tableTokens.Reposition();
        }

        int tempNum = 0;
        // The step grows with the income. 4000 gives 4000/800 = 5, times 8 = 40 per step, about
        // 100 steps; 500 gives 0, raised to 1, so 8 per step and 63 steps. Each step waits 0.01 s,
        // so frame rate bounds the real pace.
        int con_add = Math.Max(1, _curGoldInHand / 800) * 8;

        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop");

        TweenScale.Begin(totalEarnedGold.gameObject, 0.2f, Vector3.one * 1.3f);

        // An income of zero or less skips the loop entirely.
        while (tempNum < _curGoldInHand)
        {
            totalEarnedGold.text = TextEffect.AddPlusSign(tempNum);
            _incomeSlider.SetSliderInfo(thisMonthGoldEarn + tempNum, thisMonthGoldMIN, thisMonthGoldMAX);
            tempNum += con_add;
            yield return new WaitForSeconds(0.01f);
        }

        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");

        TweenScale.Begin(totalEarnedGold.gameObject, 0.2f, Vector3.one);

        // The exact values are written after the loop because the loop only ever displays values
        // below the income.
        totalEarnedGold.text = TextEffect.AddPlusSign(_curGoldInHand);
        _incomeSlider.SetSliderInfo(thisMonthGoldEarn + _curGoldInHand, thisMonthGoldMIN, thisMonthGoldMAX);

        yield return new WaitForSeconds(0.4f);

        // Same condition as OnShowMGoalDetail: the goal group exists for input only when it was
        // shown here.
        if (!StageView.Instance.IsFreeMode
            && RecordDataManager.Instance.CurStageNum != 1)
        {
            _uIMGoalGroup.ShowGroup();
            yield return new WaitForSeconds(0.3f);
        }

        // Input is enabled only after the whole animation, so Submit cannot cut it short.
        SetKeyInputActive(true);
    }

    /// <summary>
    /// Each call with true adds the three handlers again, and C# events keep duplicates, so every
    /// enable must be matched by a disable. Removing handlers that are not attached changes
    /// nothing.
    /// </summary>
    private void SetKeyInputActive(bool isActive)
    {
        if (isActive)
        {
            _objFooter.SetActive(true);
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnNext;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnRetry;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;
            _uIMGoalGroup.scrollActive = true;
        }
        else
        {
            _objFooter.SetActive(false);
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnNext;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnRetry;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;
            _uIMGoalGroup.scrollActive = false;
        }
    }

    private void ResetUI()
    {
        _objQuests.SetActive(false);
        _objIncomes.SetActive(false);
        foreach (GameObject token in _objTokens)
        {
            token.SetActive(false);
        }

        _uIMGoalGroup.HideGroup();

        _objFooter.SetActive(false);

        // Lets ClickToNext run once more after the popup is reopened.
        _isActionClose = false;
    }

    public void ClickToNext(Action callback = null)
    {
        if (_isActionClose)
        {
            return;
        }

        // The record update precedes the view load. Both return at once in free mode, yet the
        // popup still locks itself below.
        FinishedStageData();

        LoadNextView();

        _isActionClose = true;
        _btnClose.isEnabled = false;

        SetKeyInputActive(false);
    }

    /// <summary>
    /// HideQuickLoadList turns key input back on, so SetKeyInputActive(false) must come after it
    /// for the handlers to end up removed.
    /// </summary>
    public override void Close(Action callback = null)
    {
        base.Close(callback);
        ResetUI();
        HideQuickLoadList();
        SetKeyInputActive(false);
    }

    private void OnDestroy()
    {
        // Detaches the handlers from Managers.Instance.InputActions when this object is destroyed.
        Close();
    }

    public void ShowQuickLoadList()
    {
        _quickLoadPanel.SetActive(true);
        // While the list is open, the result screen's keys are off and Cancel closes the list
        // instead of reopening it.
        SetKeyInputActive(false);

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCloseQuickLoadPanel;
    }

    public void HideQuickLoadList()
    {
        _quickLoadPanel.SetActive(false);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCloseQuickLoadPanel;

        SetKeyInputActive(true);
    }

    public void ShowMonthlyGoalDetailed()
    {
        SetKeyInputActive(false);
        
        // Key input comes back through the detail popup's callback.
        MGoalInfoPopup.Instance.Show(() =>
        {
            SetKeyInputActive(true);
        });
    }

    void FinishedStageData()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return;
        }

        RecordDataManager.Instance.UpdateInnStatusToRecordDataWhenClearStage();
        CommonMethods.SetContinuableStageFlag(false);
        RecordDataManager.Instance.SetFlagAboutNewInitForLobby(true);
    }

    void LoadNextView()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return;
        }

        // When the current theme is done the monthly result follows; otherwise play returns to the
        // inn lobby.
        if (RecordDataManager.Instance.IsCurThemeDone)
        {
            ViewLoader.Instance.LoadView(ViewType.MonthlyResultView);
        }
        else
        {
            ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
        }
    }

    public void CloseForDemo()
    {
        // Calls base.Close directly, so this class's Close steps (ResetUI, hiding the quick-load
        // list, removing key handlers) do not run.
        ViewLoader.Instance.LoadView(ViewType.TitleView);
        base.Close();
    }

    #region Callback For KeyInput
    private void OnNext(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        ClickToNext();
    }

    private void OnShowMGoalDetail(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (!StageView.Instance.IsFreeMode
            && RecordDataManager.Instance.CurStageNum != 1)
        {
            ShowMonthlyGoalDetailed();
        }
    }

    private void OnRetry(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        ShowQuickLoadList();
    }

    private void OnCloseQuickLoadPanel(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Does nothing while any popup is registered in PopupBase.Popups.
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (_quickLoadPanel.gameObject.activeSelf)
        {
            HideQuickLoadList();
        }
    }
    #endregion

    private void ShowDebugAbility()
    {
        (int, int, int) operA = InnManagerOnStage.Instance.GetCurAbilInfosForUI(AbilityType.OPERATION);
        (int, int, int) servA = InnManagerOnStage.Instance.GetCurAbilInfosForUI(AbilityType.SERVICE);
        (int, int, int) foodA = InnManagerOnStage.Instance.GetCurAbilInfosForUI(AbilityType.FOOD);
        int operLv = operA.Item1;
        // Item1 is the level and Item2 the experience within it. Adding AbilExpTable[level - 1]
        // gives a cumulative figure and requires a level of at least 1. The log pads levels to two
        // digits, e.g. Lv03.
        int operExp = operA.Item2 + DIConstants.AbilExpTable[operLv - 1];
        int servLv = servA.Item1;
        int servExp = servA.Item2 + DIConstants.AbilExpTable[servLv - 1];
        int foodLv = foodA.Item1;
        int foodExp = foodA.Item2 + DIConstants.AbilExpTable[foodLv - 1];

        Debug.Log($"#####[STAGE_RESULT - ABILITY] OPER Lv{operLv:D2}({operExp}) / SERV Lv{servLv:D2}({servExp}) / FOOD Lv{foodLv:D2}({foodExp})");
    }
}
