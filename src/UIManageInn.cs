/*
 * Drives the inn management view, where tiles on the seaside and mountain boards are selected,
 * bought or refunded while the background zooms between the camps. Init prepares both boards,
 * StartManageInn opens the view, and QuitMenu closes it unless a tutorial holds it open. Tile
 * selection goes through SelectTileAndShowDetail, which fills the detail panel and calls
 * SetCampeInfo to tween the background and sky toward the chosen camp. It then calls
 * UpdateLodgeDescInfo to show each camp's predicted stats against a stored baseline. Update turns
 * held Execute and CancelExecute input into the expand and refund long presses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManageInn : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the seaside board and index 1 the mountain board; _campStatInfos and _campTab use
    /// the same order.
    /// </summary>
    [SerializeField] List<InnLobbyTileGroup> _innBoards = new List<InnLobbyTileGroup>();
    
    [SerializeField] UILabel _campName;
    [SerializeField] UISprite _campImg;
    [SerializeField] UIManageInnCampTab[] _campTab;
    [SerializeField] BoardTileDetail _boardTileDetail = null;
    [SerializeField] TweenScale _twScale = null;
    [SerializeField] TweenPosition _twPos = null;
    [SerializeField] TweenPosition _twPosSky = null;
    /// <summary>
    /// Zoomed-in x for each camp in the same order, 0 seaside and 1 mountain, paired with the
    /// single _zoomInY.
    /// </summary>
    [SerializeField] float[] _zoomInXPos = null;
    [SerializeField] float _zoomInY = 0;
    /// <summary>
    /// Each component is a separate uniform scale: x for the closed state, y for zoomed out and z
    /// for zoomed in.
    /// </summary>
    [SerializeField] Vector3 _bgScale;

    [SerializeField] Vector3 _zoomOutMaxPos = new Vector3(0, 0, 0);
    [SerializeField] Vector3 _zoomOutSkyPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Captured once in Init, so closing can tween the background and sky back to where they
    /// started.
    /// </summary>
    Vector3 _zoomOriginalPos;
    Vector3 _zoomOriginalSkyPos;

    [SerializeField] UIManageInnCampStat[] _campStatInfos = null;
    [SerializeField] UILobbyMenuHeader _lobbyCommonHeader = null;
    [SerializeField] UILongPressButton _expandLongPressBtn;
    [SerializeField] UILongPressButton _refundLongPressBtn;

    [SerializeField] GameObject _manageInnUI;
    public UIBoardTile SelectedUIBoardTile { get { return _selectedUIBoardtile; } }
    public BoardTileDetail BoardTileDetail { get { return _boardTileDetail; } }
    /// <summary>
    /// Reports whether the background position tween started by SetCampeInfo is still running.
    /// </summary>
    public bool IsAnimating { get { return _twPos.enabled; } }
    public bool IsOpened { get { return gameObject.activeSelf; } }
    public CampType SelectedCamp { get { return _selectedCamp; } }

    CampType _selectedCamp = CampType.NONE;

    /// <summary>
    /// Chooses in SetCampeInfo between the shared zoomed-out framing and a per-camp zoom-in; while
    /// it is true the camp tabs are hidden.
    /// </summary>
    bool _zoomOutMax = true;

    int _tileSetCostMAX = 0;

    /// <summary>
    /// Guards the one-time setup in Init, so later Init calls only reset the boards and baselines.
    /// </summary>
    bool _mStart = false;

    /// <summary>
    /// The first SelectCamp after startup always uses the seaside board, whatever index was asked
    /// for.
    /// </summary>
    bool _initialOpen = false;

    UIBoardTile _selectedUIBoardtile;

    System.Action _zoomOutAction;

    /// <summary>
    /// Cleared on a fresh press of Execute or CancelExecute; while it is set, neither long-press
    /// button starts.
    /// </summary>
    bool hadLongPressExecuted;

    public void Init()
    {
        _innBoards[0].Init(0, CampType.SEASIDE);
        _innBoards[1].Init(1, CampType.MOUNTAIN);

        // Passing isExpand false makes each stat panel take its baseline from the manager's
        // current totals rather than from its labels.
        _campStatInfos[0].UpdateInitWeekInfoValeus(false, true,CampType.SEASIDE);
        _campStatInfos[1].UpdateInitWeekInfoValeus(false, true,CampType.MOUNTAIN);

        _innBoards[0].ZoomAllTiles(false);
        _innBoards[1].ZoomAllTiles(false);

        // One-time part: the view is hidden, stat labels are zeroed and the original positions are
        // captured. Tab clicks are wired to SelectCamp, and each tab ignores a click on the camp
        // already selected.
        if (!_mStart)
        {
            gameObject.SetActive(false);

            _campStatInfos[0].Init();
            _campStatInfos[1].Init();
            _zoomOriginalPos = _twPos.transform.localPosition;
            _zoomOriginalSkyPos = _twPosSky.transform.localPosition;
            
            _campTab[0].SetCallbackClick(() =>
            {
                if (_selectedCamp != CampType.SEASIDE)
                {
                    SelectCamp(0);
                }
            });
            _campTab[1].SetCallbackClick(() =>
            {
                if (_selectedCamp != CampType.MOUNTAIN)
                {
                    SelectCamp(1);
                }
            });

            _mStart = true;
        }
    }

    /// <summary>
    /// 객실관리 UI를 엽니다.
    /// </summary>
    /// <param name="zoomOutAction">UI 비활성화 시 실행할 콜백함수 </param>
    public void StartManageInn(Action zoomOutAction)
    {
        _lobbyCommonHeader.ShowMenuHeader(Localization.Get("STRSYS_UI_LOBBY_BTN_MANAGELODGING"));

        gameObject.SetActive(true);

        _innBoards[0].ZoomAllTiles(true);
        _innBoards[1].ZoomAllTiles(true);

        // The index is taken modulo 2, so it stays at 0 or 1; on the first opening SelectCamp uses
        // board 0 regardless.
        SelectCamp(((int)_selectedCamp + 1) % 2);
        _twScale.PlayForward();

        _zoomOutAction = zoomOutAction;

        UpdateUI();
    }

    /// <summary>
    /// 객실관리 UI를 닫습니다.
    /// </summary>
    /// <returns>성공적으로 닫힐 경우 return true</returns>
    public bool QuitMenu()
    {
        // 성공적으로 닫혔는지 여부
        bool result = true;

        // A tutorial restriction leaves the view open and returns false without recording or
        // zooming anything.
        if (InnEventManager.Instance.HasRestrictionByTutorialAtExitManageInn())
        {
            return false;
        }

        // Tile spaces are recorded before the boards zoom out and before SetCampeInfo(-1) tweens
        // the background back to its original position and the closed scale.
        InnTileManager.Instance.RecordTileSpaceInfosForStage();
        _innBoards[0].ZoomAllTiles(false);
        _innBoards[1].ZoomAllTiles(false);
        SetCampeInfo(-1);
        // The callback runs once and is then cleared.
        _zoomOutAction?.Invoke();
        _zoomOutAction = null;

        gameObject.SetActive(false);
        return result;
    }

    void SelectCamp(int nState)
    {
        if (!_initialOpen)
        {
            _innBoards[0].SelectTileOnInitialize();
            _initialOpen = true;
            
        }
        else
        {
            _innBoards[nState].SelectTileOnInitialize();
        }
    }

    void SetCampeInfo(int nState)
    {
        // These defaults keep the sky at its original spot for the closed and zoomed-in cases;
        // only the zoomed-out framing moves it.
        Vector3 pos = _zoomOriginalPos;
        Vector3 posSky = _zoomOriginalSkyPos;
        Vector3 posScale = Vector3.one;
        switch (nState)
        {
            case -1:
                pos = _zoomOriginalPos;
                posScale *= _bgScale.x;
                break;
            case 0:
                if (_zoomOutMax)
                {
                    pos = _zoomOutMaxPos;
                    posSky = _zoomOutSkyPos;
                    posScale *= _bgScale.y;
                }
                else
                {
                    pos = new Vector3(_zoomInXPos[0], _zoomInY, 0);
                    posScale *= _bgScale.z;
                }
                // Choosing a camp refreshes header tokens and inn exp, and it changes
                // _selectedCamp only when the camp differs.
                UpdateTokenNumbers();
                UpdateAllInnExpUI();
                if (_selectedCamp != CampType.SEASIDE)
                {
                    _selectedCamp = CampType.SEASIDE;
                    UpdateUI();
                }
                break;
            case 1:
                if (_zoomOutMax)
                {
                    pos = _zoomOutMaxPos;
                    posSky = _zoomOutSkyPos;
                    posScale *= _bgScale.y;
                }
                else
                {
                    pos = new Vector3(_zoomInXPos[1], _zoomInY, 0);
                    posScale *= _bgScale.z;
                }
                UpdateTokenNumbers();
                UpdateAllInnExpUI();
                if (_selectedCamp != CampType.MOUNTAIN)
                {
                    _selectedCamp = CampType.MOUNTAIN;
                    UpdateUI();
                }
                break;
        }

        // Each tween restarts from the object's current transform, so a selection made
        // mid-animation continues from where the last one stopped instead of jumping.
        _twPos.from = _twPos.transform.localPosition;
        _twPos.to = pos;
        _twPos.ResetToBeginning();
        _twPos.PlayForward();

        _twScale.from = _twScale.transform.localScale;
        _twScale.to = posScale;
        _twScale.ResetToBeginning();
        _twScale.PlayForward();

        _twPosSky.from = _twPosSky.transform.localPosition;
        _twPosSky.to = posSky;
        _twPosSky.ResetToBeginning();
        _twPosSky.PlayForward();

        // When zoomed out the whole tab strip is hidden. Otherwise every tab is cleared, and for a
        // real camp index the matching tab is marked.
        if (_zoomOutMax)
        {
            _campTab[0].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _campTab[0].transform.parent.gameObject.SetActive(true);
            foreach (var tab in _campTab)
            {
                tab.SetSelected(false);
            }
        }

        if (nState != -1)
            _campTab[nState].SetSelected(true);
    }

    void UpdateUI()
    {

    }

    /// <summary>
    /// Update token numbers only
    /// </summary>
    public void UpdateTokenNumbers()
    {
        _lobbyCommonHeader.UpdateTokenNumbers();
    }

    void UpdateAllInnExpUI()
    {
        _lobbyCommonHeader.UpdateTokenAndAllInnExpUI();
    }
    void UpdateInnExpUI(AbilityType abilityType)
    {
        _lobbyCommonHeader.UpdateInnExpUI(abilityType);
    }

    /// <summary>
    /// 공간 확장(정비소), 철거로 생긴 변경 사항을 UI에 반영
    /// </summary>
    public void RefreshBoardInfAfterTrade(CampType targetCampBoard, bool isPurchased)
    {
        // After a purchase, the camp's baseline is taken from the totals currently shown, so the
        // last displayed prediction becomes the new baseline. After a refund it is recomputed from
        // the manager. Camps other than the two listed go straight to the detail refresh.
        switch (targetCampBoard)
        {
            case CampType.MOUNTAIN:
                _campStatInfos[1].UpdateInitWeekInfoValeus(true, isPurchased, CampType.MOUNTAIN);
                _innBoards[1].ReflectTiles(true, isPurchased);
                break;
            case CampType.SEASIDE:
                _campStatInfos[0].UpdateInitWeekInfoValeus(true, isPurchased, CampType.SEASIDE);
                _innBoards[0].ReflectTiles(true, isPurchased);
                break;
        }

        _boardTileDetail.RefreshInfoAfterTrade(isPurchased);

        // Effects follow only a purchase with a tile still selected. The set level (Item2) chooses
        // between the expand and check effects, and the purchasable level separately triggers the
        // new card.
        if (isPurchased && _selectedUIBoardtile != null)
        {
            _selectedUIBoardtile.ShowExpandEffect();

            if (_selectedUIBoardtile.RefSpace.GetTierAndLevelOfSet.Item2 == 1)
            {
                _boardTileDetail.PlayExpandFx();
            }
            //조식서비스룸 티어 3 판매중 & 이번주 판매 가능 없을 때
            else if (!_selectedUIBoardtile.RefSpace.IsRoomSpace && _selectedUIBoardtile.RefSpace.GetTierAndLevelOfSet.Item2 == 3 && !_selectedUIBoardtile.RefSpace.HasPurchasableThisWeek)
            {
                _boardTileDetail.PlayCheckFx();
            }

            if (_selectedUIBoardtile.RefSpace.GetTierAndLevelOfPurchasable.Item2 == 1)
            {
                _boardTileDetail.PlayNewPurchasableCard();
            }
        }

        UpdateLodgeDescInfo();
    }

    public void SelectTileAndShowDetail(TileSpace refSpace)
    {
        // Ignored while the view is closed.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Both boards are deselected first, so the previous selection on either camp is dropped
        // before the new one is made.
        _innBoards[0].DeselectTile();
        _innBoards[1].DeselectTile();

        // refSpace would not be null by system after camp is opened
        if (refSpace == null)
        {
            Debug.Log($"TileSpace Error");
            _selectedUIBoardtile = null;
            return;
        }

        _boardTileDetail.Show(refSpace);

        // Any camp other than MOUNTAIN is treated as seaside, both for the board and for the
        // camera framing.
        if (refSpace.CampType == CampType.MOUNTAIN)
        {
            _selectedUIBoardtile = _innBoards[1].SelectTileSpace(refSpace);
            SetCampeInfo(1);
        }
        else
        {
            _selectedUIBoardtile = _innBoards[0].SelectTileSpace(refSpace);
            SetCampeInfo(0);
        }

        UpdateLodgeDescInfo();
    }

    /// <summary>
    /// 두 캠프에 선택된 타일에 따른 정보 UI 갱신
    /// </summary>
    public void UpdateLodgeDescInfo()
    {
        if (_selectedUIBoardtile == null)
        {
            return;
        }

        // Both stat panels receive the same space name, and each one refreshes for its own camp.
        string selectedSpaceName = _selectedUIBoardtile?.RefSpace.UName;
        _campStatInfos[0].RefreshPredictedWeeklyInfo(selectedSpaceName, CampType.SEASIDE);
        _campStatInfos[1].RefreshPredictedWeeklyInfo(selectedSpaceName, CampType.MOUNTAIN);
    }

    /// <summary>
    /// ManageInn(UI)에서 하이라이트된 타일의 위치에 하이라이트 연출을 재생합니다.
    /// </summary>
    /// <param name="campeType">Mountain(1) | Seaside(0) </param>
    /// <param name="nTileIndex">Mountain(1, 2, 3) | Seaside(0, 1...9)</param>
    public void ShowHighlight(CampType campeType, int nTileIndex)
    {
        // Any camp other than SEASIDE, including INN or NONE, goes to the mountain board.
        _innBoards[campeType == CampType.SEASIDE ? 0 : 1].ShowHighlightTile(nTileIndex);
    }

    /// <summary>
    /// 객실 관리 튜토리얼 전용 함수
    /// </summary>
    private void OnEnable()
    {
       // Runs each time the view is enabled, so the tutorial highlights reappear on every opening
       // while their conditions hold.
       CheckDialogueOnEnable();

    }

    

    /// <summary>
    /// 모든 조건은 인원들,(로비) 이벤트에서 처리. 이 스크립트는 열리도록만
    /// </summary>
    private bool CheckDialogueOnEnable()
    {
        // Highlights appear only in this week code and after the given lobby event, and each one
        // only while its space is neither owned nor bought. The return value is whether that event
        // has occurred.
        if (RecordDataManager.Instance.CurWeekCode == "theme01_stage02")
        {
            bool condition = RecordDataManager.Instance.IsOccuredEvent("w02_lobby_03");

            if (condition)
            {
                if(!InnTileManager.Instance.IsOwnedOrBought("tavernM_Normal_lv1")) ShowHighlight(CampType.MOUNTAIN, 1);
                if(!InnTileManager.Instance.IsOwnedOrBought("standardTw08S_lv1")) ShowHighlight(CampType.SEASIDE, 8);
            }
            return condition;
        }
        else
        {
            return false;
        }
    }

    private bool HasRestrictionByTutorial
    {
        get
        {
            if (InnEventManager.Instance.HasRestrictionByTutorialAtExitManageInn())
            {
                return true;
            }
            return false;
        }
    }

    private void Update()
    {
        // Input is ignored while a portrait dialogue is running or any popup is open.
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }

        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        // A fresh press of either action resets the long-press flag.
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").WasPressedThisFrame()
            || Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").WasPressedThisFrame())
        {
            hadLongPressExecuted = false;
        }

        //Long press
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").IsPressed() && _boardTileDetail.IsAvailableToExpand && !hadLongPressExecuted)
        {
            // Expand takes priority: while Execute is held and expansion is possible, the expand
            // press continues. The method then returns before the refund button is touched that
            // frame.
            _expandLongPressBtn.StartPress();
            return;
        }
        else
        {
            _expandLongPressBtn.StopPress();
        }

        // Holding CancelExecute drives the refund long press when a refund is possible; otherwise
        // the press is stopped every frame.
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").IsPressed() && _boardTileDetail.IsAvailableToRefund && !hadLongPressExecuted)
        {
            _refundLongPressBtn.StartPress();
        }
        else
        {
            _refundLongPressBtn.StopPress();
        }
    }
}
