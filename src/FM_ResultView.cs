/*
 * Shows the free-mode final result screen as a timed reveal. OnLoad clears the continuable
 * free-mode flag, takes the gold total from InnManagerOnStage, resets the goal stickers and fills
 * or blanks the labels, hiding each section. OnEnter then starts PlayResult, which reveals
 * stickers, the theme rank, week count, counted-up gold, visitor counts, battle count and staff
 * max AP in turn, each after a short delay and with a sound. Only when that coroutine ends does
 * _isAnimating drop and Submit and ViewDetail get subscribed: Submit returns to the title view and
 * ViewDetail opens the goal detail popup, while OnQuit unsubscribes both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// ã‚´ãƒ¼ãƒ«ãƒªã‚¶ãƒ«ãƒˆç”»é¢
/// </summary>
public class FM_ResultView : ViewBase
{
    //--------------------------------------------------------
    //Fields
    //--------------------------------------------------------
    private static FM_ResultView _instance;

    //entity objects
    [SerializeField]
    private UILabel _text_weekCount;

    [SerializeField]
    private UIMGoalStickerList _objStickers;

    /// <summary>
    /// Rank badges picked in PlayResult: index 0 for rank S, 1 for rank A, 2 for any other rank;
    /// all are hidden in Awake.
    /// </summary>
    [SerializeField]
    private GameObject[] _objRanks;

    [SerializeField]
    private UILabel _text_EarnGold;

    [SerializeField]
    private GameObject _objEarnGold;

    [SerializeField]
    private UILabel _text_battleCount;

    /// <summary>
    /// Indexed by casting VisitersTownCategory values in UpdateLabel and by the literals 0 (sea)
    /// and 1 (mountain) in PlayResult.
    /// </summary>
    [SerializeField]
    private UILabel[] _text_visitorsCount;

    //å¸Œå°‘
    [SerializeField]
    private UILabel[] _text_visitorsCount_unique;
    //ãƒ¬ã‚¢
    [SerializeField]
    private UILabel[] _text_visitorsCount_rare;
    //ãƒŽãƒ¼ãƒžãƒ«
    [SerializeField]
    private UILabel[] _text_visitorsCount_normal;


    [SerializeField]
    private GameObject _objVisitors;

    /// <summary>
    /// Needs at least three entries; the end of PlayResult hides element 0 and shows elements 1 and
    /// 2.
    /// </summary>
    [SerializeField]
    private List<SpriteRenderer> _charactersSeq = new();
    [SerializeField]
    private List<Sprite> _charactersSeqBefore = new();
    [SerializeField]
    private List<Sprite> _charactersSeqAfter = new();
    [SerializeField]
    private List<Sprite> _charactersSeqAfterShadow = new();

    [SerializeField]
    private UILabel[] _text_goldByCamp;

    [SerializeField]
    private UILabel[] _text_doubtByCamp;

    [SerializeField]
    private UILabel[] _text_fameByCamp;

    /// <summary>
    /// Four labels, one per WorkerType 1 to 4, filled in PlayResult.
    /// </summary>
    [SerializeField]
    private UILabel[] _text_maxAPs;

    [SerializeField]
    private UILabel _text_difficulty;

    [SerializeField]
    private GameObject _objMaxAPs;

    [SerializeField]
    private UIButton _btn_close;

    [SerializeField]
    private GameObject _objButtons;

    /// <summary>
    /// Target of the gold count-up, copied from FM_curGoldSum in InitValues.
    /// </summary>
    private int _thisMonthGoldEarn = 0;
    private int _thisMonthGoldMIN = 0;
    private int _thisMonthGoldMAX = 0;
    /// <summary>
    /// Amount of the current count above _thisMonthGoldMAX, recomputed in UpdateGoldLabel; 0 when
    /// the count is at or below it.
    /// </summary>
    private int _thisMonthGoldSara = 0;

    /// <summary>
    /// True from InitFMResultView until PlayResult finishes; while true, Submit and the detail
    /// popup do nothing.
    /// </summary>
    private bool _isAnimating = false;
    /// <summary>
    /// Set once closing begins so repeated input loads the title view only once; reset on every
    /// load.
    /// </summary>
    private bool _isActionClose = false;
    
    //--------------------------------------------------------
    //Properities
    //--------------------------------------------------------
    public static FM_ResultView Instance
    {
        get { return _instance; }
    }

    public override ViewType ViewType
    {
        get { return ViewType.FM_ResultView; }
    }

    //--------------------------------------------------------
    //Methods
    //--------------------------------------------------------

    void Awake()
    {
        _instance = this;
        // Buttons, stickers and rank badges start hidden so PlayResult can reveal them one by one.
        _objButtons.SetActive(false);
        //æœ€çµ‚ãƒªã‚¶ãƒ«ãƒˆã®æ˜Ÿ
        _objStickers.gameObject.SetActive(false);

        foreach (var item in _objRanks)
        {
            item.SetActive(false);
        }
    }

    //================================================================================

    /// <summary>
    /// ã‚²ãƒ¼ãƒ æ™‚è¡¨ç¤º
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        InitFMResultView();
    }

    /// <summary>
    /// ã‚²ãƒ¼ãƒ é–‹å§‹æ™‚
    /// </summary>
    public override void OnEnter()
    {
        StartCoroutine(PlayResult());
    }

    /// <summary>
    /// æœˆæœ«ãƒªã‚¶ãƒ«ãƒˆã®åˆæœŸåŒ–
    /// </summary>
    private void InitFMResultView()
    {
        // Resetting both flags here means a reused instance stays locked until the new reveal
        // finishes.
        _isActionClose = false;
        _isAnimating = true;

        //ãƒ•ãƒªãƒ¼ã®ãƒ‡ãƒ¼ã‚¿ã‚¯ãƒªã‚¢
        CommonMethods.SetContinuableFmFlag(false);

        //å­£ç¯€æ åˆæœŸåŒ–(ãƒ•ãƒªãƒ¼ã¯3æžš)
        InitValues();

        //åˆæœŸåŒ–ã—ãŸå€¤ã§æ›´æ–°
        UpdateLabel();
    }

    private void InitValues()
    {
        _thisMonthGoldEarn = InnManagerOnStage.Instance.FM_curGoldSum;
        // The sticker list is rebuilt and fully hidden so every sticker can be shown again in
        // PlayResult.
        _objStickers.InitMGoalStickerList();
        _objStickers.HideAllStickers();
    }

    private void UpdateLabel()
    {
        //é€±æ•°è¡¨è¨˜
        _text_weekCount.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), FM_StageManager.Instance.CurWeek);   
        //ç²å¾—é‡‘è²¨                                                                                                                                       
        _text_EarnGold.text = "0";
        //æ¥åº—ãƒãƒˆãƒ«å›žæ•°
        _text_battleCount.text = "";

        // Visitor labels stay blank until PlayResult writes the totals.
        _text_visitorsCount[(int)VisitersTownCategory.TOWNTYPE_NORMAL].text = "";
        _text_visitorsCount[(int)VisitersTownCategory.TOWNTYPE_MOUNTAIN].text = "";

        // Any difficulty other than NORMAL or HARD, EASY included, shows the easy name.
        switch (FM_StageManager.Instance.Difficulty)
        {
            case DifficultyType.NORMAL:
                _text_difficulty.text = Localization.Get("STRSYS_UI_DIFFICULTY_NORMAL_NAME");
                break;
            case DifficultyType.HARD:
                _text_difficulty.text = Localization.Get("STRSYS_UI_DIFFICULTY_HARD_NAME");
                break;
            case DifficultyType.EASY:
            default:
                _text_difficulty.text = Localization.Get("STRSYS_UI_DIFFICULTY_EASY_NAME");
                break;
        }

        //å…¨ã¦éžè¡¨ç¤º
        _text_weekCount.gameObject.SetActive(false);
        // Each section starts hidden; PlayResult enables them in order.
        _objEarnGold.SetActive(false);
        _objVisitors.SetActive(false);
        _text_battleCount.gameObject.SetActive(false);
        _objMaxAPs.SetActive(false);
    }

    private void UpdateGoldLabel(int curGoldEarn)
    {
        _text_EarnGold.text = TextEffect.AddPlusSign(curGoldEarn);

        // Example: with _thisMonthGoldMAX at 100, a count of 250 gives 150 and a count of 80 gives
        // 0.
        _thisMonthGoldSara = curGoldEarn > _thisMonthGoldMAX 
                            ? curGoldEarn - _thisMonthGoldMAX
                            : 0;
    }

    IEnumerator PlayResult()
    {
        //å‘¼ã‚“ã§ã‹ã‚‰0.3ç§’å¾Œç‚¹æ»…
        yield return new WaitForSeconds(0.3f);

        #region æœ€çµ‚ç›®æ¨™è¡¨ç¤º

        _objStickers.gameObject.SetActive(true);

        // SetStickerActiveByIndex returns the state that picks the sound; success sounds are
        // varied by the sticker index.
        for (int i = 0; i < _objStickers.MGoalStickers.Count; i++)
        {
            var state = _objStickers.SetStickerActiveByIndex(i,true, true);

            if (state == UIMgState.SUCCESSED)
            {
                SoundManager.Instance.PlaySoundWithIndexByName("sfx_stickers_scale", i);
            }
            else if (state == UIMgState.FAILED)
            {
                SoundManager.Instance.PlaySoundByName("sfx_stickers_failed");
            }

            // The first three stickers wait 0.2 seconds each and later ones 0.1, so five stickers
            // take 0.2*3 + 0.1*2 = 0.8 seconds.
            if (i < 3)
            {
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        //å¨å?ã‚·ãƒ¼ãƒ«é¨’ã‚«ã‚‰ã‚’çœºã‚ã‚‹éžæ©Ÿã„æ¯Žã‚’è¦›ãå®´ã‚’è¦š
        yield return new WaitForSeconds(0.2f);

        // The theme rank decides which single badge is shown.
        var winningRank = FM_StageManager.Instance.CurFmThemeInfo.ThemeRank;

        switch (winningRank)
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

        #endregion

        yield return new WaitForSeconds(0.2f);
        _text_weekCount.gameObject.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        #region åŽå…¥è¡¨ç¤º

        yield return new WaitForSeconds(0.2f);

        _objEarnGold.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");
        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one * 1.15f);

        int addGold = 0;
        // Step per 0.02 second tick, using integer division: a total of 8000 gives 8000/800 = 10,
        // times 13 = 130; any total under 1600 gives the minimum step of 13.
        int con_add = Math.Max(1, _thisMonthGoldEarn / 800) * 13;
        //åŽå…¥éŸ³ã‚’æµã™
        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop", SoundType.SFX);

        // With a step of 130 and total 8000 the label shows 0, 130, up to 7930 in 62 ticks, then
        // stops; a total of 0 shows one tick, and a negative total skips the loop.
        while (addGold <= _thisMonthGoldEarn)
        {
            UpdateGoldLabel(addGold);

            addGold += con_add;
            yield return new WaitForSeconds(0.02f);
        }

        //åŽå…¥éŸ³ã‚’æ¶ˆã™
        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");

        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one * 1.0f);
        // The step rarely lands exactly on the total, so the exact total is written once after the
        // loop.
        UpdateGoldLabel(_thisMonthGoldEarn);

        #endregion

        #region æŽ¥åº—ãƒãƒˆãƒ«çµæžœè¡¨ç¤º

        yield return new WaitForSeconds(0.2f);

        _objVisitors.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        var countVisitorSea = FM_StageManager.Instance.TotalVisitorsCount_Sea;
        var countMountain = FM_StageManager.Instance.TotalVisitorsCount_Mou;

        // Sea and mountain visitor totals come from FM_StageManager at reveal time, not from the
        // load.
        _text_visitorsCount[0].text = string.Format("{0}", countVisitorSea);
        _text_visitorsCount[1].text = string.Format("{0}", countMountain);



        #endregion

        #region æŽ¥åº—ãƒãƒˆãƒ«å›žæ•°

        yield return new WaitForSeconds(0.2f);

        _text_battleCount.gameObject.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        var count = FM_StageManager.Instance.TotalBattleCount;

        _text_battleCount.text = string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT"), count);

        #endregion

        #region ãƒžãƒƒã‚¯ã‚¹APè¡¨ç¤º

        yield return new WaitForSeconds(0.2f);
        _objMaxAPs.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");
        // Label i shows staff WorkerType i + 1, so FindStaff must return a staff for each of types
        // 1 to 4.
        for (int i = 0; i < 4; i++)
        {
            int count_btl = WorkerManager.Instance.FindStaff((WorkerType)(i + 1)).MaxAP;

            _text_maxAPs[i].text = string.Format("x{0}", count_btl);
        }

        #endregion
        //ãƒªã‚¶ãƒ«ãƒˆçµ‚ã‚ã‚Šé³´ã‚‰ã™
        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.PlaySoundByName("sfx_monthlyResult_fin");

        #region è§’/äººã‚’è¡¨è¨˜ã™ã‚‹è¡¨ç¾
        // At the end of the reveal the first character sprite is swapped for the second and third.
        _charactersSeq[0].gameObject.SetActive(false);
        _charactersSeq[1].gameObject.SetActive(true);
        _charactersSeq[2].gameObject.SetActive(true);
        #endregion

        //TitleBackæœ‰åŠ¹
        _objButtons.SetActive(true);
        yield return new WaitForSeconds(0.7f);

        // Input is only hooked after the whole reveal, so Submit can't close the screen
        // mid-animation.
        _isAnimating = false;

        // Paired with the removals in OnQuit and around the goal popup in ShowMonthlyGoalDetailed.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;
    }

    /// <summary>
    /// (Button)æŽ¥åº—ãƒªã‚¶ãƒ«ãƒˆã®ç”»é¢ã‚’é–‰ã˜ã‚‹ãƒœã‚¿ãƒ³æŠ¼ä¸‹
    /// </summary>
    public void ClickButtonClose()
    {
        if (_isActionClose)
            return;

        _isActionClose = true;

        ViewLoader.Instance.LoadView(ViewType.TitleView);
    }

    public void ShowMonthlyGoalDetailed()
    {
        // Ignored while any popup is open or the portrait dialogue hasn't finished.
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        // Both handlers are detached while the goal popup is open and reattached in its close
        // callback, so Submit and ViewDetail don't act on this view behind the popup.
        if (!_isAnimating && !_isActionClose)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;

            MGoalInfoPopup.Instance.Show(() =>
            {
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;
            });
        }
    }

    public override void OnQuit()
    {
        // If the view quits before PlayResult subscribed, these removals simply do nothing.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;
    }

    private void OnSubmit(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        // Same gates as ShowMonthlyGoalDetailed; plays the confirm sound, then closes through
        // ClickButtonClose.
        if (!_isAnimating && !_isActionClose)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");
            ClickButtonClose();
        }
    }

    private void OnShowMGoalDetail(InputAction.CallbackContext context)
    {
        ShowMonthlyGoalDetailed();
    }
}
