using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A happening's card in the stage's card list. It shows its case (title, text, art and camp from
/// UIHappeningCardBase) with the turns left, its state and its costs, drops in with a draw
/// animation, and leaves the list through its callback when its case is cleared.
/// </summary>
public class UIHappeningCard : UIHappeningCardBase
{
    public UIButton hpnCardButton;

    [SerializeField] private UILabel _labelRemainedTurn;
    [SerializeField] private GameObject _objReserved;
    [SerializeField] private GameObject _objDim;
    [SerializeField] private TweenPosition _twDraw;
    [SerializeField] private float _drawHeight = 200f;
    [SerializeField] private List<UIGoldItemForHpn> _goldItems = new List<UIGoldItemForHpn>();
    [SerializeField] private List<UIWorkerItemForHpn> _workerItems = new List<UIWorkerItemForHpn>();

    private HappeningCase _refHpnCase;
    private Action _callbackCleared;
    private bool _wasPlayed;

    public HappeningCase RefHpnCase { get { return _refHpnCase; } }
    public bool WasPlayed { get { return _wasPlayed; } }

    /// <summary>
    /// A card without a case counts as expired.
    /// </summary>
    public HpnCaseState CurState { get { return _refHpnCase != null ? _refHpnCase.State : HpnCaseState.EXPIRED; } }

    /// <summary>
    /// Puts a drawn case on this card; the card is shown by PlayCardDraw.
    /// </summary>
    public void SetHpnCase(HappeningCase hpnCase)
    {
        _refHpnCase = hpnCase;
        _wasPlayed = false;

        foreach (var item in _goldItems) item.Init();
        foreach (var item in _workerItems) item.InitWorkerItem();

        UpdateCardUI();
    }

    /// <summary>
    /// The callback runs when the card's case is cleared, so the list can drop the card.
    /// </summary>
    public void SetCallback(Action callbackCleared)
    {
        _callbackCleared = callbackCleared;
    }

    /// <summary>
    /// true drops the card into its grid slot from above; false only marks it not yet drawn.
    /// </summary>
    public void PlayCardDraw(bool isPlay)
    {
        if (!isPlay)
        {
            _wasPlayed = false;
            return;
        }

        _wasPlayed = true;
        gameObject.SetActive(true);

        Vector3 slotPos = transform.localPosition;
        if (_twDraw != null)
        {
            _twDraw.from = slotPos + new Vector3(0f, _drawHeight, 0f);
            _twDraw.to = slotPos;
            _twDraw.ResetToBeginning();
            _twDraw.PlayForward();
        }
        else
        {
            TweenPosition.Begin(gameObject, 0.2f, slotPos);
        }
    }

    public void ActivateCard(bool doActivate)
    {
        if (_objDim != null)
            _objDim.SetActive(!doActivate);
    }

    /// <summary>
    /// Redraws the case's texts, turns left, reservation mark and costs. An expired or coped case
    /// leaves its slot hidden.
    /// </summary>
    public void UpdateCardUI()
    {
        if (_refHpnCase == null)
            return;

        SetHpnCaseInfo(_refHpnCase);

        _labelRemainedTurn.text = _refHpnCase.RemainedTurn.ToString();
        _objReserved.SetActive(_refHpnCase.State == HpnCaseState.RESERVED);

        foreach (var item in _goldItems) item.ReflectRelatedHpnItemState();
        for (int i = 0; i < _workerItems.Count; i++) _workerItems[i].ReflectHpnItemToWorkerItem(i);

        bool isShown = (_refHpnCase.State == HpnCaseState.NORMAL || _refHpnCase.State == HpnCaseState.RESERVED)
            && !_refHpnCase.IsHidden;
        gameObject.SetActive(isShown);
    }

    /// <summary>
    /// Drops the case, tells the list (which removes the card) and hands the card back to the pool.
    /// </summary>
    public void ClearHpnCase()
    {
        _refHpnCase = null;
        _wasPlayed = false;

        Action callback = _callbackCleared;
        _callbackCleared = null;
        callback?.Invoke();

        UILoader.Despawn(transform);
    }

    /// <summary>
    /// Opens the decision popup of the card's case, or refreshes it in place when it is already
    /// open. Only an open case (normal or reserved) can be decided on.
    /// </summary>
    public void ClickHappeningCard()
    {
        if (_refHpnCase == null || !gameObject.activeInHierarchy)
            return;
        if (hpnCardButton != null && !hpnCardButton.isEnabled)
            return;
        if (CurState != HpnCaseState.NORMAL && CurState != HpnCaseState.RESERVED)
            return;

        HappeningDecisionPopup popup = HappeningDecisionPopup.Instance;
        HappeningCaseManager.Instance.ChangeHpnProgressBool(true);
        popup.ShowHpnDecisionPopup(_refHpnCase, popup.IsOpened);
    }

    /// <summary>
    /// Up leads to up (the card itself keeps the focus), down to the given object.
    /// </summary>
    public void SetKeyNavigation(GameObject up, GameObject down)
    {
        UIKeyNavigation keyNavigation = hpnCardButton.GetComponent<UIKeyNavigation>();
        if (keyNavigation == null)
            return;

        keyNavigation.onUp = up;
        keyNavigation.onDown = down;
    }
}
