/*
 * Drives the end-of-week result popup in two steps. Show_FM resets the labels, fills the shop
 * slots while keeping them hidden, and starts PlayResultAnimation. That coroutine counts the
 * week's income up, ticks the token counter, fills in the final totals from InnManagerOnStage and
 * then enables Next. ClickToNext then moves from step 0 to the shop step, where PlayShopAnimation
 * reveals the reward slots and fame info. On the last week it closes instead. _isAnimating blocks
 * clicks while a coroutine runs, and the key handlers are attached only after each animation ends
 * and are detached again on step change and Close.
 */
using MoreMountains.Feedbacks;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;

public class GameResultPopup_FM : FunctionPopupBase
{
    /// <summary>
    /// Single cached instance, created from the popup prefab on first access to Instance and reused
    /// afterwards.
    /// </summary>
    static GameResultPopup_FM _instance;

    [SerializeField] private GameObject _famePointObj;
    [SerializeField] private UILabel _labelFameTierS;
    [SerializeField] private UILabel _labelFameTierM;
    [SerializeField] private UILabel _labelFamePointsInfoS;
    [SerializeField] private UILabel _labelFamePointsInfoM;
    [SerializeField] private UILabel _labelResultTitle;
    [SerializeField] private UILabel _labelIncomeThisWeek;
    [SerializeField] private UILabel _labelIncomeTotal;
    [SerializeField] private UILabel _labelAcquiredToken;
    [SerializeField] private GameObject _acquiredTokenFx;
    [SerializeField] private UILabel _labelRemainedGold;
    [SerializeField] private UILabel _labelReRollCost;
    [SerializeField] private UILabel _labelRemainedReRollCount;
    [SerializeField] private UILabel _labelRewardDesc1;
    [SerializeField] private UILabel _labelRewardDesc2;
    [SerializeField] private UIMGoalGroup _uIMGoalGroup;
    [SerializeField] private UIStatusGold _fmTokenInfo;
    [SerializeField] private UIButton _btnNext;
    [SerializeField] private UIButton _btnViewReport;
    [SerializeField] private UIButton _btnClose;
    [SerializeField] private UIButton _btnReroll;
    [SerializeField] private UIGameResultShopItem_FM[] _shopItemList;
    [SerializeField] private GameObject[] _resultObjs;
    [SerializeField] private UIGrid _gridShopItems;

    /// <summary>
    /// True while either coroutine runs. ClickToNext and ClickToReroll return early while it is
    /// set, so input cannot skip an animation or start one on top of another.
    /// </summary>
    private bool _isAnimating = false;
    /// <summary>
    /// Set once closing starts, so repeated Next presses cannot call Close twice. ResetUI, called
    /// inside Close, clears it again.
    /// </summary>
    private bool _isActionClose = false;

    /// <summary>
    /// Index of the active entry in _resultObjs: 0 is the income view and 1 is the shop view, as
    /// ClickToNext sets them.
    /// </summary>
    private int _resultStep = 0;

    /// <summary>
    /// Gold and token values from before this week's result. The animation counts up to
    /// _beforeGold, and the final token gain is computed against _beforeToken.
    /// </summary>
    private int _beforeGold;
    private int _beforeToken;

    /// <summary>
    /// When true, the shop step is skipped: the slots stay hidden and Next closes the popup
    /// directly.
    /// </summary>
    private bool _isOnLastWeek;

    public static GameResultPopup_FM Instance
    {
        get
        {
            if (_instance == null)
                _instance = FunctionPopupBase.CreateWindow<GameResultPopup_FM>("Prefabs/UI/Popups/GameResultPopup_FM");
            return _instance;
        }
    }

    /// <summary>
    /// Starts hidden, so the popup appears only once Show_FM runs base.Show.
    /// </summary>
    private void Awake()
    {
        this.gameObject.SetActive(false);
    }

    public void Init()
    {
        this.gameObject.SetActive(false);
    }

    public void Show_FM(int beforeGold, int beforeToken, bool isLastWeek, Action callback = null)
    {
        // Step 0 is set first, so the income view is the visible one when the base show runs.
        SetResultStep(0);

        base.Show(callback);

        _isOnLastWeek = isLastWeek;

        _beforeGold = beforeGold;
        _beforeToken = beforeToken;

        // The token display begins at the old value, and PlayResultAnimation raises it as income
        // counts up.
        _fmTokenInfo.Set(beforeToken);
        _famePointObj.SetActive(false);

        _labelResultTitle.text = string.Format(Localization.Get(DIConstants.LOC.STRSYS_UI_STAGE_MSG_SUCCESSSTAGE), FM_StageManager.Instance.CurWeek);
        _labelIncomeTotal.text = "0";
        _labelAcquiredToken.text = "0";
        _labelRemainedGold.text = "0";
        _labelRewardDesc1.text = Localization.Get(DIConstants.LOC.STRSYS_UI_FM_GAMERESULT_REWARD_DESC1);
        // The second description is filled with the reroll limit and with the three reroll costs
        // for the current difficulty.
        _labelRewardDesc2.text = string.Format(Localization.Get(DIConstants.LOC.STRSYS_UI_FM_GAMERESULT_REWARD_DESC2), DIConstants.FM_REROLL_MAX, GetReRollCostByDiffForDesc2);

        _uIMGoalGroup.Init();
        _labelIncomeThisWeek.gameObject.SetActive(false);
        _labelIncomeTotal.gameObject.SetActive(false);
        _labelAcquiredToken.gameObject.SetActive(false);
        _labelRemainedGold.gameObject.SetActive(false);
        _btnNext.gameObject.SetActive(false);
        _btnViewReport.gameObject.SetActive(false);
        _btnClose.gameObject.SetActive(false);

        UpdateRerollButton();

        _uIMGoalGroup.HideGroup();
        // Slots are filled now but kept inactive; PlayShopAnimation later activates each inactive
        // slot that holds an item. _shopItemList needs at least as many entries as the weekly
        // reward array.
        if (!_isOnLastWeek)
        {
            FmWeeeklyRewardInfos[] datas = FM_StageManager.Instance.GetThisWeeklyRewardInfos;

            for (int i = 0; i < datas.Length; i++)
            {
                _shopItemList[i].SetShopItem(datas[i], i);
                _shopItemList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (var item in _shopItemList)
            {
                item.gameObject.SetActive(false);
            }
        }

        // Set before the coroutine starts, so a Next press in the same frame is ignored.
        _isAnimating = true;
        StartCoroutine(PlayResultAnimation());
    }

    IEnumerator PlayResultAnimation()
    {
        yield return new WaitForSeconds(0.4f);
        int income = _beforeGold;
        _labelIncomeThisWeek.gameObject.SetActive(true);
        _labelAcquiredToken.gameObject.SetActive(true);
        int tempNum = 0;

        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop");
        TweenScale.Begin(_labelIncomeTotal.gameObject, 0.2f, Vector3.one * 1.3f);

        int prevAcquiredToken = 0;

        // Counting speed scales with income: each tick adds 13 times income/800, and at least 13.
        // For income 4000, con is 5, so each 0.02 s tick adds 65, about 62 ticks. For income 500,
        // con is 0, so the step is 13, about 39 ticks. Income of zero or less skips the loop.
        var con = income / 800;
        int con_max = Math.Max(1, con);
        int con_add = con_max * 13;

        while (tempNum < income)
        {
            // The token gain shown is the running value divided by 100, so 260 shows +2. The FX is
            // set active again only when this whole number changes.
            int acquirex = Math.DivRem(tempNum, 100, out _);
            _labelIncomeThisWeek.text = tempNum.ToString();
            if (prevAcquiredToken != acquirex)
            {
                _labelAcquiredToken.text = TextEffect.AddPlusSign(acquirex);
                _acquiredTokenFx.SetActive(true);
                prevAcquiredToken = acquirex;
            }

            _fmTokenInfo.Set(_beforeToken + acquirex);
            tempNum += con_add;
            yield return new WaitForSeconds(0.02f);
        }

        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");
        // The last value the loop shows is below income, so the exact figure is written once the
        // loop ends.
        _labelIncomeThisWeek.text = income.ToString();

        _labelIncomeTotal.gameObject.SetActive(true);
        _labelRemainedGold.gameObject.SetActive(true);

        _labelIncomeTotal.text = InnManagerOnStage.Instance.FM_curGoldSum.ToString();
        // The final token gain comes from the actual current token count and replaces the estimate
        // shown during counting.
        _labelAcquiredToken.text = TextEffect.AddPlusSign(InnManagerOnStage.Instance.FM_curToken - _beforeToken);
        _labelRemainedGold.text = InnManagerOnStage.Instance.FM_curGold.ToString();
        _labelReRollCost.text = FM_StageManager.Instance.GetCurRerollCost.ToString();

        TweenScale.Begin(_labelIncomeTotal.gameObject, 0.2f, Vector3.one);

        yield return new WaitForSeconds(0.2f);

        _fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken);

        SoundManager.Instance.PlaySoundByName("sfx_cashRegister");

        yield return new WaitForSeconds(0.2f);

        _uIMGoalGroup.ShowGroup();

        yield return new WaitForSeconds(0.2f);

        _btnViewReport.gameObject.SetActive(true);
        _btnNext.gameObject.SetActive(true);
        // Only Execute is attached here. CancelExecute for reroll is attached only after the shop
        // animation, through SetKeyInputActive.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnNext;
        _isAnimating = false;
    }

    /// <summary>
    /// Runs both when entering the shop step and after a reroll. Keys stay detached and clicks stay
    /// blocked until every pending slot has appeared.
    /// </summary>
    IEnumerator PlayShopAnimation(float delayTime)
    {
        SetKeyInputActive(false);
        _isAnimating = true;
        yield return new WaitForSeconds(delayTime);

        SoundManager.Instance.PlaySoundByName("sfx_weeklyreward_fm");

        for (int i = 0; i < _shopItemList.Length; i++)
        {
            // Only hidden slots that hold an item are revealed, so bought slots a reroll leaves
            // visible do not play again.
            if (!_shopItemList[i].gameObject.activeSelf && !_shopItemList[i].IsEmpty)
            {
                _shopItemList[i].gameObject.SetActive(true);
                // The grid is repositioned after each activation so it lays out the slots shown so
                // far.
                _gridShopItems.Reposition();
                yield return new WaitForSeconds(0.1f);
            }
        }
        _gridShopItems.Reposition();

        yield return new WaitForSeconds(0.4f);

        UpdateFameInfoLabels();
        _famePointObj.SetActive(true);

        _btnClose.gameObject.SetActive(true);
        SetKeyInputActive(true);
        _isAnimating = false;
    }

    /// <summary>
    /// Adds or removes the Execute and CancelExecute handlers together. Adds and removes need to
    /// alternate, because each add without a matching remove attaches the handler once more.
    /// </summary>
    private void SetKeyInputActive(bool isActive)
    {
        if (isActive)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnNext;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").performed += OnReroll;
        }
        else
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed -= OnNext;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").performed -= OnReroll;
        }
    }

    /// <summary>
    /// The difficulty is cast to a row index into FM_ReRollCost, and the row's three columns are
    /// joined with slashes for the description text.
    /// </summary>
    private string GetReRollCostByDiffForDesc2
    {
        get 
        {
            int diffIndex = (int)FM_StageManager.Instance.Difficulty;
            return $"{DIConstants.FM_ReRollCost[diffIndex, 0]}/{DIConstants.FM_ReRollCost[diffIndex, 1]}/{DIConstants.FM_ReRollCost[diffIndex, 2]}";
        }
    }

    private void UpdateFameInfoLabels()
    {
        FmCurFameInfos fameInfos = FM_StageManager.Instance.GetCurFameInfos;

        _labelFameTierS.text = fameInfos.fameLevelS.ToString();
        _labelFameTierM.text = fameInfos.fameLevelM.ToString();

        // Tier 4 is shown as MAX in white. Below it the label shows current/needed points and
        // turns yellow once current reaches the needed amount, so 120/100 is yellow.
        if(fameInfos.fameLevelS == 4)
        {
            _labelFamePointsInfoS.text = "MAX";
            _labelFamePointsInfoS.color = UIColor.White;
        }
        else
        {
            _labelFamePointsInfoS.text = $"{fameInfos.curfPointS}/{fameInfos.curfPointMaxS}";
            _labelFamePointsInfoS.color = (fameInfos.curfPointS >= fameInfos.curfPointMaxS)?UIColor.Yellow:UIColor.White;
        }

        if (fameInfos.fameLevelM == 4)
        {
            _labelFamePointsInfoM.text = "MAX";
            _labelFamePointsInfoM.color = UIColor.White;
        }
        else
        {
            _labelFamePointsInfoM.text = $"{fameInfos.curfPointM}/{fameInfos.curfPointMaxM}";
            _labelFamePointsInfoM.color = (fameInfos.curfPointM >= fameInfos.curfPointMaxM)?UIColor.Yellow:UIColor.White;
        }
    }

    /// <summary>
    /// Returns to the income view and allows closing again, so the next Show_FM starts from step 0.
    /// </summary>
    private void ResetUI()
    {
        _isActionClose = false;
        SetResultStep(0);
    }

    public void ClickToNext(Action callback = null)
    {
        if (_isActionClose)
            return;

        if (_isAnimating)
            return;

        // From the income step, Next opens the shop unless it is the last week. From the shop
        // step, or on the last week, Next closes the popup.
        if (_resultStep == 0 && !_isOnLastWeek)
        {
            SetResultStep(1);
            StartCoroutine(PlayShopAnimation(0.3f));
            _btnNext.gameObject.SetActive(false);
            _btnViewReport.gameObject.SetActive(false);
            // Keys are detached, so Execute does nothing until PlayShopAnimation attaches them
            // again.
            SetKeyInputActive(false);
            return;
        }

        _isActionClose = true;
        Close();
    }

    public void ClickToReroll()
    {
        if (_isAnimating)
            return;

        // TryToReRollRewards decides whether the reroll happens. On success the token display is
        // refreshed and the unbought slots are filled again and replayed.
        if(FM_StageManager.Instance.TryToReRollRewards())
        {
            RefreshToken();
            RefreshShopItem(true);
        }
        else
        {
            Debug.Log("Failed To Re-Roll Rewards");
        }
    }

    public void ShowMonthlyGoalDetailed()
    {
        MGoalInfoPopup.Instance.Show(() => { });
    }

    /// <summary>
    /// Only unbought slots take the new data. On a reroll they are also hidden so PlayShopAnimation
    /// reveals them again, while bought slots keep their current display.
    /// </summary>
    public void RefreshShopItem(bool isReroll = false)
    {
        FmWeeeklyRewardInfos[] datas = FM_StageManager.Instance.GetThisWeeklyRewardInfos;

        for (int i = 0; i < datas.Length; i++)
        {
            if (!datas[i].isBought)
            {
                _shopItemList[i].SetShopItem(datas[i], i);
                if(isReroll)
                    _shopItemList[i].gameObject.SetActive(false);
            }
            
        }
        _gridShopItems.Reposition();
        UpdateFameInfoLabels();
        UpdateRerollButton();

        if(isReroll)
            StartCoroutine(PlayShopAnimation(0.1f));
    }

    public void RefreshToken()
    {
        _fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken);
    }

    private void UpdateRerollButton()
    {
        _labelRemainedReRollCount.text = string.Format(Localization.Get(DIConstants.LOC.STRSYS_UI_QUESTCARD_REMAINCOUNT), FM_StageManager.Instance.GetRemainedReRollCount);
        _labelReRollCost.text = FM_StageManager.Instance.GetCurRerollCost.ToString();

        // The button's enabled state follows IsReRollable and is rechecked whenever the count and
        // cost labels are updated.
        if (FM_StageManager.Instance.IsReRollable)
        {
            _btnReroll.isEnabled = true;
        }
        else
        {
            Debug.Log("Reroll Button Disabled!");
            _btnReroll.isEnabled = false;
        }
    }
    /// <summary>
    /// After the base close it resets to step 0 and detaches the keys, so a later Show_FM starts at
    /// the income view.
    /// </summary>
    public override void Close(Action callback = null)
    {
        base.Close(callback);
        ResetUI();
        SetKeyInputActive(false);
    }

    /// <summary>
    /// Exactly one result object is active afterwards, so step has to be a valid index into
    /// _resultObjs.
    /// </summary>
    private void SetResultStep(int step)
    {
        foreach (GameObject obj in _resultObjs)
        {
            obj.SetActive(false);
        }
        _resultObjs[step].SetActive(true);
        _resultStep = step;
    }

    /// <summary>
    /// Input System callbacks go to the same methods as the buttons, so the same _isAnimating and
    /// closing guards apply.
    /// </summary>
    private void OnNext(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        ClickToNext();
    }

    private void OnReroll(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        ClickToReroll();
    }
}
