/*
 * Presents the end-of-year result. OnLoad resets the flags, fills in the reward memento chosen by
 * the year rank, and records the achievement check and the collection entry. OnEnter either plays
 * the reveal coroutine or, once the reveal has finished, asks about leaving a review. The reveal
 * shows each chapter sticker, the year rank, the reward and the close button with timed sounds,
 * then clears _isAnimating and hooks Submit. Closing goes to the title when story-clear data is
 * set; otherwise it saves the collection and opens save/load with parameter 10. OnQuit removes the
 * Submit hook.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

public class YearlyResultView : ViewBase 
{
    public override ViewType ViewType
    {
        get { return ViewType.YearlyResultView; }
    }

    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one exposed.
    /// </summary>
    static YearlyResultView _instance;
    public static YearlyResultView Instance => _instance;

    [SerializeField] private UILabel _text_SaraGold;
    [SerializeField] private UISprite[] _objMonthlyRanks;
    [SerializeField] private GameObject[] _objRanks;
    [SerializeField] private GameObject _objRewards;
    [SerializeField] private GameObject _objButton;
    [SerializeField] private UIHappeningEffectIcon _yearlyRewardsIcon;
    [SerializeField] private UIButton _btn_close;
    [SerializeField] private SpriteRenderer _finalFadeOut;

    private bool _isExit;
    private bool _isAnimating;
    private bool _isActionClose; // 엑션을 취한지?
    private bool _isFinished;

    /// <summary>
    /// Every reveal element starts hidden, so PlayResult can switch them on one by one.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        foreach (GameObject item in _objRanks)
        {
            item.SetActive(false);
        }
        _objButton.SetActive(false);
        for (int i = 0; i < _objMonthlyRanks.Length; i++)
        {
            _objMonthlyRanks[i].gameObject.SetActive(false);
        }
        _objRewards.SetActive(false);
    }

    public override void OnLoad(int paramKeyInt = -1)
    {
        InitUI();
    }

    public override void OnEnter()
    {
        MouseControl.SetCursor(MouseCursorType.Default);

        if(!_isFinished)
        {
            StartCoroutine(PlayResult());
        }
        else
        {
            AskToLeaveReview();
        }
    }

    private void InitUI()
    {
        _isActionClose = false;
        _isAnimating = true;
        InitValues();
    }

    private void InitValues()
    {
        _text_SaraGold.text = "";

        YearlyResultInfos yearlyResultInfos = RecordDataManager.Instance.GetYearylResultInfos();

        // The reward memento UID is 711037 offset by the rank's enum value; an enum value of 2,
        // for example, gives 711039.
        int mementoUid = 711037 + (int)yearlyResultInfos.YearRank;
        MementoData rankMemento = TableDataManager.Instance.FindMementoData(mementoUid);

        _yearlyRewardsIcon.SetHappeningEffectIcon(new[] { rankMemento.imgThumbnail, "", "0", Localization.Get(rankMemento.strName) });

        // The achievement check and memento recording happen at load time, before any animation
        // plays.
        Managers.Instance.Achievments.Check_ByClearLastChapter(yearlyResultInfos.YearRank);
        Managers.Instance.CurTotalCollection.RecordTotalCollection_Memento(rankMemento.uid);

    }

    private IEnumerator PlayResult()
    {
        YearlyResultInfos yearlyResultInfos = RecordDataManager.Instance.GetYearylResultInfos();

        SoundManager.Instance.PlaySoundByName("sfx_yearlyresult");
        yield return new WaitForSeconds(1.5f);

        // There is one sticker per _objMonthlyRanks entry, indexed into ChapRanks, so ChapRanks
        // needs at least that many entries. A value named RANK_A yields the sprite
        // "monthlyresult_rank_a".
        for (int i = 0; i < _objMonthlyRanks.Length; i++)
        {
            _objMonthlyRanks[i].gameObject.SetActive(true);
            _objMonthlyRanks[i].spriteName = $"monthlyresult_{yearlyResultInfos.ChapRanks[i].ToString().ToLower()}";

            SoundManager.Instance.PlaySoundWithIndexByName("sfx_stickers_scale", i);

            // This is set on each pass with the same value; zero shows "-" instead of a signed
            // amount.
            _text_SaraGold.text = yearlyResultInfos.SaraGolds == 0 ? "-" : TextEffect.AddPlusSign(yearlyResultInfos.SaraGolds);

            // The first three stickers appear 0.2 s apart, and later ones 0.1 s apart.
            if (i < 3)
            {
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }


        yield return new WaitForSeconds(0.2f);

        // S and A each have their own object, and every other rank shares _objRanks[2].
        switch (yearlyResultInfos.YearRank)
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

        yield return new WaitForSeconds(0.1f);
        SoundManager.Instance.PlaySoundByName("sfx_card_executed");
        yield return new WaitForSeconds(0.5f);

        _objRewards.SetActive(true);
        SoundManager.Instance.PlaySoundByName("sfx_getReward");
        yield return new WaitForSeconds(0.2f);
        _objButton.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        _isAnimating = false;

        _isFinished = true;



        InputActionMap actions = Managers.Instance.InputActions.FindActionMap("UI");
        InputAction submitAction = actions.FindAction("Submit");

        // Submit is hooked only after the reveal ends, so pressing it mid-animation has no effect
        // here; OnQuit unhooks it.
        submitAction.performed += OnSubmit;

    }

    /// <summary>
    /// The _isActionClose guard limits closing to once per load, and InitUI clears it again.
    /// </summary>
    public void ClickButtonClose()
    {
        if (_isActionClose) return;

        _isActionClose = true;

        if (RecordDataManager.Instance.RecordData.isStoryClearData)
        {
            ViewLoader.Instance.LoadView(ViewType.TitleView);
        }
        else
        {
            CommonMethods.SaveCurTotalCollection();
            ViewLoader.Instance.LoadView(ViewType.SaveLoadView, 10);
        }
    }

    /// <summary>
    /// Ok goes to the title. Cancel first opens the store page for the STEAM or STOVE platform and
    /// then also goes to the title.
    /// </summary>
    private void AskToLeaveReview()
    {
        OkCancelPopup.Show(
            Localization.Get("STRSYS_UI_EPILOGUE_STEAMREVIEW_TITLE"),
            Localization.Get("STRSYS_UI_EPILOGUE_STEAMREVIEW_DESC"),
            Localization.Get("STRSYS_UI_BACKTITLE_TITLE"),
            Localization.Get("STRSYS_UI_EPILOGUE_STEAM"),
            (result) =>
            {
                if (result == PopupResultType.Ok)
                {
                    GoTitle();
                }
                else if (result == PopupResultType.Cancel)
                {
                    switch (DIConstants.CurPlatform)
                    {
                        case PlatformType.STEAM:
                            GoToSteam();
                            break;
                        case PlatformType.STOVE:
                            GoToStove();
                            break;
                    }
                    GoTitle();
                }
            });
    }

    private void GoToSteam()
    {
        Application.OpenURL("https://store.example/app/studio-game");
    }

    private void GoToStove()
    {
        Application.OpenURL("https://games.example/studio-game");
    }

    /// <summary>
    /// Stops the music, shows the fade overlay and loads the title after 0.3 s.
    /// </summary>
    private void GoTitle()
    {
        _isExit = true;

        SoundManager.Instance.StopBGM();
        _finalFadeOut.gameObject.SetActive(true);

        StartCoroutine(DelayExit());
    }

    private IEnumerator DelayExit()
    {
        yield return new WaitForSeconds(0.3f);
        ViewLoader.Instance.LoadView(ViewType.TitleView);
    }

    public override void OnQuit()
    {
        InputActionMap actions = Managers.Instance.InputActions.FindActionMap("UI");
        InputAction submitAction = actions.FindAction("Submit");
        submitAction.performed -= OnSubmit;
    }

    /// <summary>
    /// Ignored while any popup is open, while the portrait dialogue has not ended, during the
    /// reveal, or once closing has started. Otherwise it acts like the close button, with a confirm
    /// sound.
    /// </summary>
    private void OnSubmit(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
            return;

        if (!_isAnimating && !_isActionClose)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");
            ClickButtonClose();
        }
    }

}
