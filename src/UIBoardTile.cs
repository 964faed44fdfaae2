/*
 * Renders one inn board tile from a TileSpace: its image, name, level, category icon, price tag
 * and purchase-condition icons. Init takes the state of the space and picks a TileUIState: None
 * when the space is all locked, Normal when nothing is installed but an offer exists, and
 * otherwise Upgradable or Using. It then fills the visuals through SetTileInfo, which calls
 * UpdateConditionInfos and UpdateTagGrid. _refSpace and _isCannotBuyNowExceptToken are shared by
 * these methods, so Init must set both before SetTileInfo runs. Clicks forward the space to the
 * inn management view, and hover shows the name label.
 */
using Cysharp.Text;
using UnityEngine;
using static Define;
using static EnumDefine;

public class UIBoardTile : MonoBehaviour
{
    [SerializeField] private UILabel _tileName;
    [SerializeField] private UISprite _tileImage; 
    [SerializeField] private UISprite _categoryIcon; 
    [SerializeField] private GameObject _priceTagObj; 
    [SerializeField] private GameObject tileInfoUIObj; 

    /// <summary>
    /// Slot 0 of _price and _priceIcon holds the camp token cost and slot 1 the gold token cost, so
    /// each array needs at least two entries.
    /// </summary>
    [SerializeField] private UILabel[] _price; 
    [SerializeField] private UISprite[] _priceIcon; 
    [SerializeField] private UIGrid _priceGrid;
    [SerializeField] private UISprite _imgPriceTagBg;

    /// <summary>
    /// Icon slot 0 is kept for the fame tier requirement and slots 1 and 2 for up to two ability
    /// requirements.
    /// </summary>
    [SerializeField] private UISprite[] _conditionIcons;
    [SerializeField] private UITable _conditionTable;

    [SerializeField] private UISprite _tileBg; 

    [SerializeField] private UISprite _tileLvl;

    [SerializeField] private UISprite _tileRefundable;

    [SerializeField] private GameObject _tileObject; 
    [SerializeField] private GameObject _objSelected; 
    [SerializeField] private UIStateControl _tileUIState; 
    /// <summary>
    /// Set in the inspector and only exposed through PosIndex.
    /// </summary>
    [SerializeField] private int _posIndex; 

    public TileSpace RefSpace => _refSpace;
    public bool IsSelected => _isSelected;
    public int PosIndex => _posIndex;

    #region Private members
    /// <summary>
    /// Records the last state applied by SetStateForUI; Hide is never stored because that path
    /// returns early.
    /// </summary>
    private TileUIState _tileState = TileUIState.None; 

    private bool _isSelected = false;

    /// <summary>
    /// True only when the space has a purchase this week whose non-token conditions are unmet;
    /// cleared otherwise, and read by both SetTileInfo and UpdateConditionInfos.
    /// </summary>
    private bool _isCannotBuyNowExceptToken = false;

    /// <summary>
    /// Null after ResetTile or HideForClosedTile, which makes OnPress and UpdateConditionInfos do
    /// nothing.
    /// </summary>
    private TileSpace _refSpace = null; 
    #endregion
    
    /// <summary>
    /// Rebuilds the whole tile from the space; the room or facility variant is chosen by
    /// IsRoomSpace on every branch.
    /// </summary>
    public void Init(TileSpace refSpace)
    {
        // This flag is computed before any branch because the SetTileInfo overloads read it to
        // decide whether to show the price tag.
        if (refSpace.HasPurchasableThisWeek)
        {
            if (refSpace.IsRoomSpace)
                _isCannotBuyNowExceptToken = !InnTileManager.Instance.CheckEnoughToBuyExceptTokens(refSpace.PurchasableRoomTile);
            else
                _isCannotBuyNowExceptToken = !InnTileManager.Instance.CheckEnoughToBuyExceptTokens(refSpace.PurchasableFacilTile);
        }
        else
        {
            _isCannotBuyNowExceptToken = false;
        }

        // An all-locked space clears the tile and keeps no reference to the space.
        if (refSpace.IsAllLocked)
        {
            ResetTile();
        }
        else if (!refSpace.HasCurInnTile && refSpace.HasPurchasableThisWeek)
        {
            // _refSpace must be assigned before SetTileInfo, which reads the current tile and the
            // level from it.
            _refSpace = refSpace;
            SetStateForUI(TileUIState.Normal);
            if (refSpace.IsRoomSpace)
                SetTileInfo(refSpace.PurchasableRoomTile);
            else
                SetTileInfo(refSpace.PurchasableFacilTile);
        }
        else
        {
            _refSpace = refSpace;
            
            // 이번 주에 구매 가능하며 토큰 외 조건을 충족한 경우 => 업그레이드 상태 표시
            if (!_isCannotBuyNowExceptToken && refSpace.HasPurchasableThisWeek) 
            {
                SetStateForUI(TileUIState.Upgradable);

                if (refSpace.IsRoomSpace)
                    SetTileInfo(refSpace.PurchasableRoomTile);
                else
                    SetTileInfo(refSpace.PurchasableFacilTile);
            }
            else // 구매 불가(토큰 외 조건 미충족, 또는 이번 주에 업그레이드 없음) => 사용 중 상태 표시
            {
                // The Using branch shows the installed tile rather than the tile on offer.
                SetStateForUI(TileUIState.Using);

                if (refSpace.IsRoomSpace)
                    SetTileInfo(refSpace.CurSetRoomTile);
                else
                    SetTileInfo(refSpace.CurSetFacilTile);
            }
        }
    }

    /// <summary>
    /// Fills the tile from a room tile; the image comes from table data keyed by UName.
    /// </summary>
    private void SetTileInfo(RoomTile roomTile)
    {
        string imgName = TableDataManager.Instance.FindRoomTileData(roomTile.UName).tileImgName;
        
        // An installed room's name takes precedence over the name of the offered tile.
        _tileName.text = (_refSpace.CurSetRoomTile != null) ? _refSpace.CurSetRoomTile.L10N_Name : roomTile.L10N_Name;

        // 구매 여부에 따른 표시 변경 && 팻말 표시
        if (!_isCannotBuyNowExceptToken && _refSpace.HasPurchasableThisWeek)
        {
            _priceTagObj.SetActive(true);

            _price[0].text = roomTile.CostCampToken.ToString();
            _priceIcon[0].spriteName = DICommonResourceNames.GetSpriteName_TokenIcon((int)roomTile.PossibleCamp);

            // The gold price slot is shown only for a nonzero gold cost, and it is coloured red
            // when HasEnoughAllTokenToBuy fails.
            if (roomTile.CostGoldToken != 0)
            {
                _priceIcon[1].gameObject.SetActive(true);

                _price[1].text = roomTile.CostGoldToken.ToString();
                _price[1].color = InnTileManager.Instance.HasEnoughAllTokenToBuy(roomTile) ? UIColor.DarkBrown : UIColor.Red;
            }
            else
            {
                _priceIcon[1].gameObject.SetActive(false);
            }
            
            // The held token count is taken from the camp the tile belongs to; for example, a cost
            // of 5 with 3 held seaside tokens turns the camp price DarkRed.
            int curToken = (roomTile.PossibleCamp == CampType.SEASIDE ? LobbyManager.Instance.InnStatus.CurTokenSea : LobbyManager.Instance.InnStatus.CurTokenMou);
            if (roomTile.CostCampToken > curToken)
            {
                _price[0].color = UIColor.DarkRed;
            }
            else
            {
                _price[0].color = UIColor.DarkBrown;
            }

            // Relaying out the grid has to wait until the gold icon has been toggled, because the
            // grid's child count sets the tag width.
            UpdateTagGrid();
        }
        else
        {
            _priceTagObj.SetActive(false);
        }

        // Runs on both branches, after SetStateForUI, so it sees the new _tileState.
        UpdateConditionInfos();

        if (_tileImage != null)
        {
            _tileImage.spriteName = imgName;
        }

        // The sprite name uses the level part of the space's tier/level pair, so level 3 gives
        // "faciltile_lvl3".
        int spaceLvl = _refSpace.GetTierAndLevelOfSet.Item2;
        _tileLvl.spriteName = string.Format("faciltile_lvl{0}", spaceLvl );
        _categoryIcon.spriteName = "common_icon_bed";
    }

    /// <summary>
    /// Fills the tile from a facility tile by the same steps as the room overload, except that the
    /// category icon comes from the table row's iconImgName with the "icon_" prefix.
    /// </summary>
    private void SetTileInfo(FacilTile facilTile)
    {
        FacilTileData tileData = TableDataManager.Instance.FindFacilTileData(facilTile.UName);
        string imgName = tileData.tileImgName;
        
        _tileName.text = (_refSpace.CurSetFacilTile != null) ? _refSpace.CurSetFacilTile.L10N_Name : facilTile.L10N_Name;

        // 구매 여부에 따른 표시 변경 && 팻말 표시
        if (!_isCannotBuyNowExceptToken && _refSpace.HasPurchasableThisWeek)
        {
            _priceTagObj.SetActive(true);

            _price[0].text = facilTile.CostCampToken.ToString();
            _priceIcon[0].spriteName = DICommonResourceNames.GetSpriteName_TokenIcon((int)facilTile.PossibleCamp);

            if (facilTile.CostGoldToken != 0)
            {
                _priceIcon[1].gameObject.SetActive(true);

                _price[1].text = facilTile.CostGoldToken.ToString();
                _price[1].color = InnTileManager.Instance.HasEnoughAllTokenToBuy(facilTile) ? UIColor.DarkBrown : UIColor.Red;
            }
            else
            {
                _priceIcon[1].gameObject.SetActive(false);
            }

            int curToken = (facilTile.PossibleCamp == CampType.SEASIDE ? LobbyManager.Instance.InnStatus.CurTokenSea : LobbyManager.Instance.InnStatus.CurTokenMou);
            if (facilTile.CostCampToken > curToken)
            {
                _price[0].color = UIColor.DarkRed;
            }
            else
            {
                _price[0].color = UIColor.DarkBrown;
            }

            UpdateTagGrid();
        }
        else
        {
            _priceTagObj.SetActive(false);
        }

        UpdateConditionInfos();

        if (_tileImage != null)
        {
            _tileImage.spriteName = imgName;
        }

        int spaceLvl = _refSpace.GetTierAndLevelOfSet.Item2;
        _tileLvl.spriteName = string.Format("faciltile_lvl{0}", spaceLvl);
        
        _categoryIcon.spriteName = "icon_" + tileData.iconImgName;
    }

    /// <summary>
    /// Clears the space reference and shows the empty, non-clickable look.
    /// </summary>
    public void ResetTile()
    {
        _refSpace = null; // invalidate;
        SetStateForUI(TileUIState.None);
    }

    /// <summary>
    /// Clears the space reference and deactivates the whole tile object.
    /// </summary>
    public void HideForClosedTile()
    {
        _refSpace = null; // invalidate;
        SetStateForUI(TileUIState.Hide);
    }

    private void SetStateForUI(TileUIState state)
    {
        // Hide deactivates the object and returns before the switch, so neither _tileState nor
        // _tileUIState changes.
        if (state == TileUIState.Hide)
        {
            transform.gameObject.SetActive(false);
            return;
        }
        transform.gameObject.SetActive(true);
        
        // 타일에 Pointer Hovering에 대한 이벤트 처리
        UIButton btn = GetComponent<UIButton>();
        
        // Normal, Upgradable and Using set the same background and enable the button;
        // _tileUIState.SetState carries the visual difference between them.
        switch (state)
        {
            case TileUIState.Normal:
                {
                    _tileObject.SetActive(true);
                    _tileBg.spriteName = "common_box_s_bg";
                    _tileBg.color = UIColor.Brown;
                    
                    if (btn != null)
                        btn.isEnabled = true;
                    break;
                }

            case TileUIState.Upgradable:
                {
                    _tileObject.SetActive(true);
                    _tileBg.spriteName = "common_box_s_bg";
                    _tileBg.color = UIColor.Brown;

                    if(btn != null)
                        btn.isEnabled = true;  
                    break;
                }

            case TileUIState.Using:
                {
                    _tileBg.spriteName = "common_box_s_bg";
                    _tileObject.SetActive(true);
                    _tileBg.color = UIColor.Brown;

                    if(btn != null)
                        btn.isEnabled = true;
                    break;
                }

            // The empty state also hides the price tag and disables the button, so a cleared tile
            // gives no hover or click feedback.
            case TileUIState.None:
            case TileUIState.Hide:
                {
                    _tileObject.SetActive(false);
                    _tileBg.spriteName = "faciltile_empty_bg";
                    _tileBg.color = UIColor.White;
                    _priceTagObj.SetActive(false);

                    if(btn != null)
                        btn.isEnabled = false;
                    break;
                }
        }

        _tileState = state;
        // The state control is driven by the enum name, such as "Upgradable".
        _tileUIState.SetState(state.ToString());
    }
    
    // 선행 조건 ui 갱신
    private void UpdateConditionInfos()
    {
        // With no space there are no requirements to show.
        if (_refSpace == null)
        {
            _conditionTable.gameObject.SetActive(false);
            return;
        }
        
        // The refundable mark is updated before the early return, so it follows the space even
        // when the condition icons are hidden.
        _tileRefundable.gameObject.SetActive(_refSpace.IsRefundable);
        
        // The table stays visible only while _isCannotBuyNowExceptToken is set; the state
        // comparison joined with || holds for every state.
        if (!((_tileState != TileUIState.None || _tileState != TileUIState.Using) && _isCannotBuyNowExceptToken))
        {
            _conditionTable.gameObject.SetActive(false);
            return;
        }

        bool isLockedByNeedTier = false;
        // Indexes 0 to 2 line up with the three HasEnoughAbil*LvToBuy checks and with
        // DICommonResourceNames.ExpIconName.
        bool[] isLockedByNeedExps = new bool[3];
        FameTier needTier;
        
        if (_refSpace.IsRoomSpace)
        {
            isLockedByNeedTier = !InnTileManager.Instance.HasEnoughFameTierToBuy(_refSpace.PurchasableRoomTile);
            isLockedByNeedExps[0] = !InnTileManager.Instance.HasEnoughAbilOperLvToBuy(_refSpace.PurchasableRoomTile);
            isLockedByNeedExps[1] = !InnTileManager.Instance.HasEnoughAbilServLvToBuy(_refSpace.PurchasableRoomTile);
            isLockedByNeedExps[2] = !InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(_refSpace.PurchasableRoomTile);
            needTier = _refSpace.PurchasableRoomTile.NeedFameTier;
        }
        else
        {
            isLockedByNeedTier = !InnTileManager.Instance.HasEnoughFameTierToBuy(_refSpace.PurchasableFacilTile);
            isLockedByNeedExps[0] = !InnTileManager.Instance.HasEnoughAbilOperLvToBuy(_refSpace.PurchasableFacilTile);
            isLockedByNeedExps[1] = !InnTileManager.Instance.HasEnoughAbilServLvToBuy(_refSpace.PurchasableFacilTile);
            isLockedByNeedExps[2] = !InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(_refSpace.PurchasableFacilTile);
            needTier = _refSpace.PurchasableFacilTile.NeedFameTier;
        }

        // 명성 등급 수정했으면 갱신
        if (isLockedByNeedTier)
        {
            // The fame tier sprite is only replaced when that requirement blocks the purchase; the
            // next line hides the slot in the other case.
            _conditionIcons[0].spriteName = DICommonResourceNames.GetSpriteFameTierIconName(needTier, _refSpace.CampType);
        }

        _conditionIcons[0].gameObject.SetActive(isLockedByNeedTier);
        _conditionIcons[1].gameObject.SetActive(false);
        _conditionIcons[2].gameObject.SetActive(false);
        
        // Ability icons fill slots 1 and 2 in check order, and a third unmet ability gets no icon:
        // locks [true, false, true] give slot 1 the icon at index 0 and slot 2 the icon at index
        // 2.
        int showIdx = 1;
        for (int ability = 0; ability < 3; ability++)
        {
            if (showIdx > 2)
                break;
            
            if (isLockedByNeedExps[ability] == true)
            {
                _conditionIcons[showIdx].spriteName = DICommonResourceNames.ExpIconName[ability];
                _conditionIcons[showIdx].gameObject.SetActive(true);
                showIdx++;
            }
        }

        _conditionTable.gameObject.SetActive(true);
        _conditionTable.Reposition();
    }
    
    /// <summary>
    /// Sizes the tag background to the grid: 2 children with a cellWidth of 60 give a width of 2 ×
    /// 60 + 10 = 130.
    /// </summary>
    private void UpdateTagGrid()
    {
        _priceGrid.Reposition();
        _imgPriceTagBg.width = _priceGrid.GetChildList().Count * (int)_priceGrid.cellWidth + 10;
    }

    /// <summary>
    /// Spawns the expand effect as a child at the tile's origin with unit scale and plays it sized
    /// to the tile image width.
    /// </summary>
    public void ShowExpandEffect()
    {
        Transform effect = ((Component)UILoader.SpawnByPath("Prefabs/Effects/VfxTileExpand")).transform;
        effect.SetParent(transform); ;
        effect.localPosition = Vector3.zero;
        effect.localScale = Vector3.one;

        effect.GetComponent<TileExpandEffect>().Play(_tileImage.width);
    }

    /// <summary>
    /// Keeps the selection flag and the highlight object in step.
    /// </summary>
    public void SelectTile(bool beSelected)
    {
        _isSelected = beSelected;
        _objSelected.SetActive(beSelected);
    }
    
    /// <summary>
    /// Focus turns the info panel and the UIKeyNavigationToClick component on or off together.
    /// </summary>
    public void SetFocus(bool isFocus)
    {
        var btnNavigation = GetComponent<UIKeyNavigationToClick>();
        if (isFocus)
        {
            tileInfoUIObj.SetActive(true);
            btnNavigation.enabled = true;
        }
        else
        {
            tileInfoUIObj.SetActive(false);
            btnNavigation.enabled = false;
        }
    }
    
    // 타일에 Press/Hover 이벤트 핸들러 (엔진 자체 이벤트)
    private void OnPress(bool isPressed)
    {
        if (isPressed == true)
        {
            // Presses on an empty or cleared tile are ignored; any other press opens the detail
            // for this space.
            if (_refSpace == null || _tileState == TileUIState.None)
                return;
            
            InnLobbyView.Instance.manageInn.SelectTileAndShowDetail(_refSpace);
        }
    }

    // 툴팁 Show/Hide 처리
    private void OnHover(bool isOver)
    {
        // The name label serves as the tooltip: it is visible only while the pointer is over the
        // tile.
        if (isOver)
        {
            _tileName.gameObject.SetActive(true);
            return;
        }

        _tileName.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Hides the name label so that it does not stay visible when the tile is enabled again.
        _tileName.gameObject.SetActive(false);
    }

}
