/*
 * Plays the end-of-month result screen. OnLoad reads this month's income, the income goals, the
 * theme rank and the quest counts from RecordDataManager into fields and labels. OnEnter then
 * starts the PlayResult coroutine, which reveals stickers, the rank, the reward icons and a
 * counting gold figure in timed steps. Awake hides every staged element so the coroutine can
 * switch each one on in turn. Submit and ViewDetail handlers are only attached once the coroutine
 * ends, and the _isAnimating and _isActionClose flags gate both. Closing either advances to the
 * next theme's prologue or ends the run, depending on the theme limit tuple and the current theme
 * number.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using I2.Loc;

/// <summary>
/// 월간 결과 화면 보기
/// </summary>
public class MonthlyResultView : ViewBase
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance and exposed through Instance.
    /// </summary>
    private static MonthlyResultView _instance;

    /// <summary>
    /// Index 0 shows the trophy for the rank reached and index 1 shows the token reward. Both are
    /// filled in InitValues and revealed together in PlayResult.
    /// </summary>
    [SerializeField] private List<UIHappeningEffectIcon> _monthlyRewardsIcon = new List<UIHappeningEffectIcon>();
    [SerializeField] private UILabel _text_themeTitle;              // 주차 타이틀
    [SerializeField] private UILabel _text_EarnGold;                // 수익 골드
    [SerializeField] private UILabel _text_SaraGold;                // 잉여 골드
    [SerializeField] private UILabel _text_mainQuestsCount;         // 메인퀘스트 개수
    [SerializeField] private UILabel _text_subQuestsCount;          // 서브퀘스트 개수

    [SerializeField] private GameObject _objQuestNums;              // 퀘스트 개수 표시부
    [SerializeField] private UIMGoalStickerList _objStickers;       // 월간목표 프린트
    [SerializeField] private GameObject[] _objRanks;              // 월간목표 RANK
    [SerializeField] private GameObject _objGauge;                  // 성공 게이지
    [SerializeField] private GameObject _objButton;                 // 버튼 표시부

    [SerializeField] private GameObject _bgObject;                  // 마지막 월간 결과의 이미지차이 해결용 이미지
    /// <summary>
    /// Index 0 holds the before pose shown while gold counts up. Indices 1 and 2, the after pose
    /// and its shadow, replace it when counting ends.
    /// </summary>
    [SerializeField] private List<SpriteRenderer> _charactersSeq = new List<SpriteRenderer>();
    [SerializeField] private List<GameObject> _earnGoldThumbFxs = new List<GameObject>();

    [SerializeField] private UIMonthIncomeSlider _monthIncomeSlider; // 수익 슬라이더

    /// <summary>
    /// Indexed by theme number minus one and clamped to the last entry, so themes past the list
    /// reuse the final sprites.
    /// </summary>
    [SerializeField] private List<Sprite> _charactersSeqBefore = new List<Sprite>();
    [SerializeField] private List<Sprite> _charactersSeqAfter = new List<Sprite>();
    [SerializeField] private List<Sprite> _charactersSeqAfterShadow = new List<Sprite>();

    [SerializeField] private UIButton _btn_close;                   // 닫기 버튼

    /// <summary>
    /// Earn, MIN and MAX are read once in InitValues. MIN and MAX set the slider range and the two
    /// threshold effects, while Sara is recomputed on every UpdateGoldLabel call.
    /// </summary>
    private int _thisMonthGoldEarn;             // 이번 월간 번 골드
    private int _thisMonthGoldMIN;              // 이번 월간 버는 골드 최소
    private int _thisMonthGoldMAX;              // 이번 월간 버는 골드 최대
    private int _thisMonthGoldSara;             // 이번 월간 버는 잉여 골드

    /// <summary>
    /// _isAnimating stays true from InitMonthlyResultView until PlayResult finishes. _isActionClose
    /// is set by the first close and blocks any later close or detail request.
    /// </summary>
    private bool _isAnimating;
    private bool _isActionClose;

    #region Properties
    public static MonthlyResultView Instance => _instance;
    public override ViewType ViewType => ViewType.MonthlyResultView;

    private void Awake()
    {
        _instance = this;

        // 퀘스트 개수 표시부
        _objQuestNums.SetActive(false);

        // 월간목표 프린트
        _objStickers.gameObject.SetActive(false);

        // 월간목표 RANK
        foreach (var o in _objRanks)
        {
            o.SetActive(false);
        }

        // 성공 / 확인 블록 차례로 적어넣는 이펙트(임시)
        _objGauge.SetActive(false);
        _objButton.SetActive(false);

        // 마지막 월간 결과의 이미지차이 해결용 이미지
        _bgObject.SetActive(true);
        foreach (var icon in _monthlyRewardsIcon)
        {
            icon.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Override Main Methods
    /// <summary>
    /// PlayResult relies on the gold values and sprites set here, so OnLoad has to run before
    /// OnEnter.
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        InitMonthlyResultView();
    }

    public override void OnEnter()
    {
        StartCoroutine(PlayResult());
    }
    #endregion

    #region Init Methods
    /// <summary>
    /// 초기화
    /// </summary>
    private void InitMonthlyResultView()
    {
        // Both popups are reset before any result is shown, because OnSubmit and
        // ShowMonthlyGoalDetailed later read DialoguePortraitPopup.isEnd and show MGoalInfoPopup.
        DialoguePortraitPopup.Instance.Init();
        MGoalInfoPopup.Instance.InitPopup();
        _isActionClose = false;
        _isAnimating = true;
        InitValues();
        UpdateLabel();
    }

    private void InitValues()
    {
        // Stickers are initialised and all hidden here so that PlayResult can reveal them one by
        // one.
        _objStickers.InitMGoalStickerList();
        _objStickers.HideAllStickers();

        _thisMonthGoldEarn = RecordDataManager.Instance.RecordData.ThisMonthIncomeForMonthlyResult;
        _thisMonthGoldMIN = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
        _thisMonthGoldMAX = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;
        // The label and the slider start at zero, and PlayResult counts them up to
        // _thisMonthGoldEarn.
        UpdateGoldLabel(0);
        _monthIncomeSlider.SetSliderInfo(0, _thisMonthGoldMIN, _thisMonthGoldMAX);

        // Theme numbers start at 1, so theme 3 selects sprite index 2. A theme past the list, such
        // as 7 with five sprites, falls back to index 4.
        int index = RecordDataManager.Instance.RecordData.curThemeNum - 1;
        if (index >= _charactersSeqBefore.Count)
        {
            index = _charactersSeqBefore.Count - 1;
        }
        _charactersSeq[0].sprite = _charactersSeqBefore[index];
        _charactersSeq[1].sprite = _charactersSeqAfter[index];
        _charactersSeq[2].sprite = _charactersSeqAfterShadow[index];

        var themeInfo = CommonMethods.GetThemeInfoData(RecordDataManager.Instance.RecordData.curThemeNum);

        ThemeRank curThemeRank = RecordDataManager.Instance.RecordData.curThemeInfo.ThemeRank;

        // The trophy depends on the rank reached: the rank is cast to int and passed to
        // GetTrophyUID.
        MementoData mementoData = TableDataManager.Instance.FindMementoData(themeInfo.GetTrophyUID((int)curThemeRank));
        string imgTrophy = mementoData.imgThumbnail;
        _monthlyRewardsIcon[0].SetHappeningEffectIcon(new[]
        {
            imgTrophy,
            "",
            "0",
            Localization.Get(mementoData.strName)
        });
        Debug.Log($"{Localization.Get(mementoData.strName)}");

        _monthlyRewardsIcon[1].SetHappeningEffectIcon(new[]
        {
            themeInfo.rewardToken == 1 ? "h_token_all" : $"h_token_all_{themeInfo.rewardToken}",
            "",
            "0",
            Localization.Get("tooltip_token-Spc")
        });
    }

    private void UpdateLabel()
    {
        // 현재 진행된 주차(chapter) 0부터 시작
        ThemeInfo themeInfoSave = RecordDataManager.Instance.RecordData.curThemeInfo;

        _text_themeTitle.text = themeInfoSave.L10N_ThemeTitle;

        // Each pair is shown as successes over total, so 2 of 3 main quests reads 2/3.
        var (mainSuccess, mainTotal, subSuccess, subTotal) = themeInfoSave.GetOccuredQuestsOnThisMonth();
        _text_mainQuestsCount.text = $"{mainSuccess}/{mainTotal}";
        _text_subQuestsCount.text = $"{subSuccess}/{subTotal}";
    }
    #endregion

    private void UpdateGoldLabel(int curGoldEarn)
    {
        _text_EarnGold.text = TextEffect.AddPlusSign(curGoldEarn);

        // Surplus is only the part above the upper goal. With MAX 1000, 1200 earned gives 200,
        // while 900 earned gives 0 and is shown as a dash.
        _thisMonthGoldSara = curGoldEarn > _thisMonthGoldMAX ? curGoldEarn - _thisMonthGoldMAX : 0;
        _text_SaraGold.text = _thisMonthGoldSara == 0 ? "-" : TextEffect.AddPlusSign(_thisMonthGoldSara);

        // The value passed is the fraction of the upper goal, so any amount above MAX passes a
        // value over 1.
        _monthIncomeSlider.SetValue(((float)curGoldEarn) / (float)_thisMonthGoldMAX);
    }

    IEnumerator PlayResult()
    {
        yield return new WaitForSeconds(0.3f);

        _objStickers.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);

        // MGoal 스티커 전체 순차 적용
        for (int i = 0; i < _objStickers.MGoalStickers.Count; i++)
        {
            // Stickers are revealed in index order, and each reports its state. Succeeded stickers
            // play a scale sound indexed by position, failed ones play a fixed sound, and other
            // states stay silent.
            UIMgState stickerState = _objStickers.SetStickerActiveByIndex(i, true, true);
            if (stickerState == UIMgState.SUCCESSED)
            {
                SoundManager.Instance.PlaySoundWithIndexByName("sfx_stickers_scale", i);
            }
            else if (stickerState == UIMgState.FAILED)
            {
                SoundManager.Instance.PlaySoundByName("sfx_stickers_failed", 0f);
            }

            // The first three stickers wait 0.2 s each and later ones 0.1 s, so a longer list
            // speeds up after the third.
            if (i < 3)
            { yield return new WaitForSeconds(0.2f); }
            else
            { yield return new WaitForSeconds(0.1f); }
        }
        yield return new WaitForSeconds(0.2f);

        // S rank lights the first rank object, A the second, and any other rank the third.
        switch (RecordDataManager.Instance.RecordData.curThemeInfo.ThemeRank)
        {
            case ThemeRank.RANK_S:
                _objRanks[0].SetActive(true);
                break;
            case ThemeRank.RANK_A:
                _objRanks[1].SetActive(true);
                break;
            default:
                _objRanks[2].SetActive(true);
                break;
        }
        yield return new WaitForSeconds(0.2f);

        // '월간 수익 목표 달성' 게이지
        _objGauge.SetActive(true);
        _monthlyRewardsIcon[0].gameObject.SetActive(true);
        _monthlyRewardsIcon[1].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.4f);

        // The gold label is enlarged to 1.2x while counting and scaled back to 1 once the loop
        // ends.
        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one * 1.2f);
        int addGold = 0;
        // The step aims at roughly a hundred increments. For 4000 earned, 4000/800 = 5, times 8 =
        // 40 per tick, which gives about 101 ticks of 0.01 s. Incomes under 800 use the minimum
        // step of 8.
        int goldStep = Math.Max(1, _thisMonthGoldEarn / 800) * 8;
        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop", SoundType.SFX);
        // Counting stops at the last step not above the earned amount, and a negative amount skips
        // the loop entirely. In both cases the UpdateGoldLabel call after the loop sets the exact
        // final figure.
        while (addGold <= _thisMonthGoldEarn)
        {
            UpdateGoldLabel(addGold);
            // Each threshold effect turns on once, on the first tick where the running total is
            // strictly above MIN or MAX. The activeSelf check keeps it from being reactivated on
            // every tick.
            if (addGold > _thisMonthGoldMIN && !_earnGoldThumbFxs[0].activeSelf)
            {
                _earnGoldThumbFxs[0].SetActive(true);
            }
            if (addGold > _thisMonthGoldMAX && !_earnGoldThumbFxs[1].activeSelf)
            {
                _earnGoldThumbFxs[1].SetActive(true);
            }

            addGold += goldStep;
            yield return new WaitForSeconds(0.01f);
        }

        // The loop sound started before counting is stopped here by name once counting ends.
        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");

        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one);
        UpdateGoldLabel(_thisMonthGoldEarn);
        _charactersSeq[0].gameObject.SetActive(false);
        _charactersSeq[1].gameObject.SetActive(true);
        _charactersSeq[2].gameObject.SetActive(true);
        _objButton.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        // Input is attached only at this point, so Submit and ViewDetail cannot act during the
        // animation. OnQuit detaches the same handlers.
        _isAnimating = false;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;// 월간목표 상세 보기
    }

    /// <summary>
    /// close 버튼 클릭
    /// </summary>
    public void ClickButtonClose()
    {
        // The flag makes the close run once per load, even if both the button and Submit trigger
        // it.
        if (_isActionClose)
        { return; }
        _isActionClose = true;

        (int limitNum, string innEvents_, bool isLongHoliday) = DIConstants.LimitThemeInfos;
        // A limit of 0 sends the player straight to the title without touching theme data.
        if (limitNum == 0)
        {
            Debug.Log($"***** LimitThemeNum is 0 -> Go TitleView");
            ViewLoader.Instance.LoadView(ViewType.TitleView);
            return;
        }

        // This is read before InitNextTheme, so the prologue offset below uses the theme that just
        // ended. Theme 2 loads the view two entries after Theme01PrologueView.
        int curThemeNum = RecordDataManager.Instance.CurThemeNum;
        // 한계까지 테마를 달성한 경우
        if (curThemeNum == limitNum)
        {
            // 마지막 테마일 경우
            if (curThemeNum == DIConstants.MaxMonthCount)
            {
                // On the final theme, end-of-story data is written before the epilogue lobby
                // loads, and the inn events branch below is not reached.
                InitStoryEnd();
                ViewLoader.Instance.LoadView(ViewType.EpilogueLobbyView);

                return;
            }

            // 이벤트 에필로그로 넘어가기 전 InnEvents 종료
            if (!string.IsNullOrEmpty(innEvents_))
            {
                // Pending inn events are applied before leaving for either the trial epilogue or
                // the title.
                InnEventManager.Instance.ApplyInnEventsOnIntermission(innEvents_);
            }

            // trial일 경우
            if (isLongHoliday)
            {
                ViewLoader.Instance.LoadView(ViewType.EpilogueTrialView);
                
            }
            // 정상 종료할 때
            else
            {
                ViewLoader.Instance.LoadView(ViewType.TitleView);
            }
            return;
        }

        // 다음 주차 시작
        InitNextTheme();
        // Theme prologue views are laid out in enum order from Theme01PrologueView, so the current
        // theme number offsets to the next theme's prologue; reordering ViewType breaks this.
        ViewLoader.Instance.LoadView((ViewType)((int)ViewType.Theme01PrologueView + curThemeNum));
    }
    #region 월간목표 상세 보기
    public void ShowMonthlyGoalDetailed()
    {

        // Ignored while any popup is open, while the portrait dialogue is still running, during
        // the result animation, or after closing has started.
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        if (_isAnimating || _isActionClose)
        {
            return;
        }

        // Both handlers are detached while the detail popup is open and reattached by its close
        // callback, so Submit cannot close the view behind the popup.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;// 월간목표 상세 보기

        MGoalInfoPopup.Instance.Show(()=>
        {            
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;// 월간목표 상세 보기
        });
    }

    #endregion

    #region 데이터방식 관리
    /// <summary>
    /// 다음 주차 데이터값 초기화 하기
    /// </summary>
    private void InitNextTheme()
    {
        // Only reached from ClickButtonClose after the limit checks show that another theme
        // follows.
        RecordDataManager.Instance.SetNextThemeInfoAtMonthlyReview();
    }
    /// <summary>
    /// 스토리 종료 + 월간 결과 화면 이후 시점 데이터값 초기화 하기
    /// </summary>
    private void InitStoryEnd()
    {
        RecordDataManager.Instance.SetEndInfoAtMonthlyReview();
    }
    #endregion

    #region 버튼 액션 처리
    /// <summary>
    /// 뷰가 언로드 될때
    /// </summary>
    public override void OnQuit()
    {
        // Unhooks the handlers attached at the end of PlayResult and in the detail popup's
        // callback.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;
    }

    /// <summary>
    /// 입력키 처리 - 확정
    /// </summary>
    private void OnSubmit(InputAction.CallbackContext context)
    {
        // Uses the same gates as ShowMonthlyGoalDetailed. Only when all of them pass does the
        // confirm sound play before closing.
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        if (_isAnimating || _isActionClose)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm", 0f);
        ClickButtonClose();
    }

    /// <summary>
    /// 입력키 처리 - 월간목표 상세 보기 키
    /// </summary>
    private void OnShowMGoalDetail(InputAction.CallbackContext context)
    {
        ShowMonthlyGoalDetailed();
    }
    #endregion
}
