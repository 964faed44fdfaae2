/*
 * Models one space in a camp and the numbered steps of tiles it can hold; step n is
 * _innTileUidList[n-1], and step 0 means empty. Init expands each level's tile name into three
 * consecutive uids, derives the unlocked step from the current stage number, and loads the owned
 * and bought steps from the purchase record. In the lobby it lists settable tiles from the owned
 * step up to the unlocked step and buys or refunds one step at a time, keeping _setIndex at bought
 * minus owned. On a stage it builds only the bought tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileSpace
{
    //----------------
    // Params
    //----------------
    protected int _uid;
    public int UID => _uid;

    protected string _uName;
    public string UName => _uName;

    protected CampType _campType;
    public CampType CampType => _campType;
    
    //
    protected int _posIndex;
    public int PosIndex => _posIndex;

    /// <summary>
    /// Holds three consecutive uids per named level, in level order; its length is the highest step
    /// the space can reach, so two named levels give six entries.
    /// </summary>
    private int[] _innTileUidList; // MAX array length 12
    public int[] InnTileUIDList => _innTileUidList;

    /// <summary>
    /// Highest step unlocked so far by the stage count; buying never passes it.
    /// </summary>
    protected sbyte _unlockStep; // enconomy step
    public sbyte UnlockStep => _unlockStep;
    
    //
    protected sbyte _ownedStep; // enconomy step
    public sbyte OwnedStep => _ownedStep;

    /// <summary>
    /// Step currently bought, including steps bought this session in the lobby; RefundInnTile never
    /// takes it below _ownedStep.
    /// </summary>
    private sbyte _boughtStep; // enconomy step
    public sbyte BoughtStep => _boughtStep;

    /// <summary>
    /// Equals _unlockStep when that step opened at exactly the current stage, and 0 otherwise.
    /// </summary>
    private sbyte _justUnlockStep;

    /// <summary>
    /// Raised during unlock scanning for the two office-section positions so that InitPurchasedInfo
    /// can grant step 1 when nothing is owned.
    /// </summary>
    private bool _defaultBought;

    /// <summary>
    /// In the lobby this indexes the settable list and equals _boughtStep minus _ownedStep; on a
    /// stage it is -1.
    /// </summary>
    protected sbyte _setIndex; // setIndex for unit list of setting
    
    //
    protected bool _isInLobby;
    
    protected bool _isRoomSpace;
    public bool IsRoomSpace => _isRoomSpace;
    
    /// <summary>
    /// Lobby only: entry k is the tile for step _ownedStep + k, and a null entry stands for step 0.
    /// </summary>
    protected List<RoomTile> _settableRooms;
    
    protected List<FacilTile> _settableFacils;
    
    //
    protected RoomTile _curSetRoom;
    
    /// <summary>
    /// Stage only: holds the tile at _boughtStep, or null when nothing is bought; in the lobby both
    /// current-tile fields stay null.
    /// </summary>
    protected FacilTile _curSetFacil;

    //----------------
    // Init
    //----------------
    public TileSpace Init(TileSpaceData baseData, bool isInLobby)
    {
        {
            _uid = baseData.uid;
            _uName = baseData.uName;
            _campType = baseData.campType;
            _posIndex = baseData.tilePos;
            //
            _isInLobby = isInLobby;
            //
            _settableRooms = null; // clear
            _settableFacils = null; // clear
            
        }
        //
        InitInnTileInfoForThisSpace(baseData, isInLobby);
        
        // Returns the instance so that construction and Init can be chained.
        return this;
    }
    /// <summary>
    /// The order matters. Unlock info reads _posIndex and sets _defaultBought, purchase info needs
    /// that flag, and the lobby or stage setup needs the uid list and all three steps.
    /// </summary>
    private void InitInnTileInfoForThisSpace(TileSpaceData baseData, bool isInLobby)
    {
        //
        InitInnTileUidList(baseData);
        
        InitUnlockInfo(baseData);
        
        InitPurchasedInfo();
        
        //
        if (isInLobby)
        {
            InitSettableInnTilesForInLobby();
        }
        else // In Stage
        {
            InitCurSetInnTileForStage();
        }
    }
    private void InitInnTileUidList(TileSpaceData baseData)
    {
        // lv1~4 tileName -> tile_uid
        string[] tileNames = baseData.GetAllTileNames;
        
        int tileNameCount =  0;
        int resultArraryIndex = 0;
        
        // Counting stops at the first empty name, so any names after a gap are ignored.
        foreach (var tileName in tileNames)
        {
            if(string.IsNullOrEmpty(tileName)) break;
            tileNameCount++;
        }
        
        // check category of space by first string of tileName
        _isRoomSpace = (TableDataManager.Instance.FindRoomTileData(tileNames[0]) != null);
         
        // Three slots per named level: names A, B and then an empty one give six entries, A's uid,
        // uid+1 and uid+2, followed by B's three. The check above decides for the whole space
        // whether every name is looked up as a room tile or as a facility tile.
        _innTileUidList = new int[tileNameCount * 3]; // max 4*3=12

        // string to uid
        foreach (var tileName in tileNames)
        {
            if(string.IsNullOrEmpty(tileName)) break;
            
            //
            int tileUid = _isRoomSpace ? 
                TableDataManager.Instance.FindRoomTileData(tileName).uid : 
                TableDataManager.Instance.FindFacilTileData(tileName).uid;
            
            // setup inner 3 tiles
            for (int i = 0; i < RoomTile.IndivDataCount; i++)
            {
                // The named tile's own uid is the first of its run and the next ones are uid+1 and
                // uid+2, so a tile name matches only the first step of its tier.
                _innTileUidList[resultArraryIndex] = tileUid + i;
                resultArraryIndex++;
            }
        }
    }

    private void InitUnlockInfo(TileSpaceData baseData)
    {
        _justUnlockStep = 0;
        
        int[] unlockStageNums_Tmp = baseData.GetOpenStageNums;
        // Scans levels from highest to lowest and stops at the first whose opening stage has been
        // reached. Unopened levels carry 99 and fail this test unless the stage number reaches
        // that value. If no level qualifies, _unlockStep keeps its previous value.
        for (int i = unlockStageNums_Tmp.Length - 1; i >= 0; i--)
        {
            if (unlockStageNums_Tmp[i] <= RecordDataManager.Instance.CurStageNum)
            {
                int diffStageNum = RecordDataManager.Instance.CurStageNum - unlockStageNums_Tmp[i];
                
                // Each stage after a level opens unlocks one more step of that tier, capped at the
                // tier's last step. For example, the second level opened at stage 10 with the
                // current stage at 11 gives diff 1, so _unlockStep is 1*3+1+1 = 5. An opening
                // stage of -1 gives a diff of at least 2 from stage 1 on, which unlocks the whole
                // tier.
                sbyte lv = (sbyte) System.Math.Min(diffStageNum, RoomTile.IndivDataCount - 1);
                _unlockStep = (sbyte)(i * 3 + lv + 1);
                
                // The two office-section positions are flagged as default-bought once the stage
                // reaches the threshold; the flag is only ever raised here.
                if(_posIndex == (int) InnTilePos.C3_officeSection_lowerFloor || _posIndex == (int) InnTilePos.C3_officeSection_upperFloor)
                {
                    if(RecordDataManager.Instance.CurStageNum >= 17)
                    {
                        _defaultBought = true;
                    }
                }

                // A diff of 0 means this step opened at the current stage, and
                // HasNewUnlockedOnThisWeek reports that.
                if (diffStageNum == 0) // is it same with latest stagenum
                {
                    _justUnlockStep = _unlockStep;
                }
                
                break;
            }
        }
    }

    private void InitPurchasedInfo()
    {
        // 0 -> _ownedStep / 1 -> _boughtStep
        if (!RecordDataManager.Instance.PurchaseInfoOnSpaces.TryGetValue(_uName, out var purchaseInfo))
        {
            // trouble shooting
            Debug.Log("Error - Failed to Get PurchaseInfo");
            
            // A space with no purchase record starts with nothing owned and nothing bought.
            _ownedStep = 0;
            _boughtStep = 0;

            return;
        }
        else
        {
            _ownedStep = purchaseInfo.ownedStep;
            _boughtStep = purchaseInfo.boughtStep;
            
            // need to add default bought
            if(_ownedStep == 0 && _defaultBought)
            {
                // A default-bought office space with nothing owned gets step 1 as both owned and
                // bought, so the refund check keeps it from being refunded.
                _ownedStep = 1;
                _boughtStep = 1;
            }
        }
    }
    
    
    
    //
    private void InitSettableInnTilesForInLobby()
    {
        //
        _settableRooms  = new List<RoomTile>();
        
        _settableFacils = new List<FacilTile>();
        
        //
        _curSetRoom = null;
        _curSetFacil = null;
        
        //
        for (int i = _ownedStep; i <= _unlockStep; i++)
        {
            // For example, owned 2 and unlocked 5 give entries for steps 2, 3, 4 and 5, and owned
            // 0 makes the first entry null for the empty space. If the owned step exceeds the
            // unlocked step, the list stays empty.
            if (_isRoomSpace)
            {
                if(i == 0) 
                {
                    _settableRooms.Add(null);
                    continue;
                }
                
                // Step i is stored at index i-1 of the uid list.
                int tileUid = _innTileUidList[i - 1];
                
                RoomTileData curRoomTileData = TableDataManager.Instance.FindRoomTileData(tileUid);
                
                _settableRooms.Add(new RoomTile().InitOnIntermission(curRoomTileData, _campType));
            }
            else
            {
                if(i == 0) 
                {
                    _settableFacils.Add(null);
                    continue;
                }
                
                int tileUid = _innTileUidList[i - 1];
                
                FacilTileData curRoomTileData = TableDataManager.Instance.FindFacilTileData(tileUid);
                
                _settableFacils.Add(new FacilTile().InitOnIntermission(curRoomTileData, _campType));
            }
        }

        // setIndex of boughtInfo -> count ownllyed step as setIndex 0
        _setIndex = (sbyte) (_boughtStep - _ownedStep);
    }
    
    /// <summary>
    /// Logs the steps, the expanded uid list and the settable entries, tagging room spaces R1/R2
    /// and facility spaces F1/F2; null entries print as empty parentheses.
    /// </summary>
    private void ShowDebugLogForCheckSettableInfos()
    {
        Debug.Log($"[TileSpace] {_uName} / OS {_ownedStep} US {_unlockStep}");
                
        string debugMsg = "[TileSpace] " + _uName + " ";
        if (_isRoomSpace)
        {
            debugMsg += "<R1> ";
            foreach (var innTileUID in _innTileUidList)
            {
                debugMsg += $"{innTileUID} / ";
            }
        }
        else
        {
            debugMsg += "<F1> ";
            foreach (var innTileUID in _innTileUidList)
            {
                debugMsg += $"{innTileUID} / ";
            }
        }
        Debug.Log(debugMsg);
                
        // debug
        debugMsg = "[TileSpace] " + _uName + " ";

        if (_isRoomSpace)
        {
            debugMsg += "<R2> ";
            foreach (var innTile in _settableRooms)
            {
                debugMsg += $"({innTile?.UID}){innTile?.UName} / ";
            }
        }
        else
        {
            debugMsg += "<F2> ";
            foreach (var innTile in _settableFacils)
            {
                debugMsg += $"({innTile?.UID}){innTile?.UName} / ";
            }
        }
        Debug.Log(debugMsg);
    }
    
    
    private void InitCurSetInnTileForStage()
    {
        _settableRooms = null; // clear
        _settableFacils = null; // clear
        
        _curSetRoom = null;
        _curSetFacil = null;
        
        _setIndex = -1; // clear -> "-1" is the same meaning with null
        
        // With nothing bought, the space has no tile on the stage.
        if(_boughtStep == 0)
        {
            return;
        }
        
        //
        int tileUid = InnTileUIDList[_boughtStep - 1];
        
        //
        RoomTileData curRoomTileData;

        // On a stage only the bought step is instantiated, placed by _posIndex.
        if (_isRoomSpace)
        {
            curRoomTileData = TableDataManager.Instance.FindRoomTileData(tileUid);
            _curSetRoom  = new RoomTile().InitOnStage(curRoomTileData, _campType, _posIndex);
        }
        else
        {
            FacilTileData curFacilTileData = TableDataManager.Instance.FindFacilTileData(tileUid);
            _curSetFacil = new FacilTile().InitOnStage(curFacilTileData, _campType, _posIndex);
        }
    }

    //----------------
    // Control
    //----------------
    public void InitForLoadInLobby()
    {
        
    }

    public void InitForReloadInLobby()
    {
        
    }

    //
    public void BuyInnTile()
    {
        // The bought step and the set index move together, so _setIndex keeps pointing at the
        // bought tile in the settable list; InnTileManager is told after the change.
        if (!_isNextPurchasable)
        {
            return;
        }
        
        _boughtStep++;
        _setIndex++;
        
        // debug
        Debug.Log($"[Expand] BS {_boughtStep} SI {_setIndex}");
        
        InnTileManager.Instance.UpdatePurchasedInfos(this);
    }
    
    /// <summary>
    /// The checks run in order: the tutorial cap, lobby only, not already at the last entry of the
    /// uid list, the next step already unlocked, and room spaces that must be hidden stay closed.
    /// For example, bought 4 with unlocked 4 fails the unlock check.
    /// </summary>
    private bool _isNextPurchasable
    {
        get
        {
            if(_isTutorialLock) return false;
            
            if (!_isInLobby)
            {
                return false;
            }
            
            if (_boughtStep == _innTileUidList.Length)
            {
                return false;
            }
            
            if(_boughtStep + 1 > _unlockStep)
            {
                return false;
            }
            
            if(_isRoomSpace && NeedsToSetHideClosed)
            {
                return false;
            }
            
            return true;
        }
    }

    public void RefundInnTile()
    {
        if (!_isRefundable)
        {
            return;
        }
        
        // Mirrors BuyInnTile by decrementing both counters and then informing InnTileManager.
        _boughtStep--;
        _setIndex--;

        InnTileManager.Instance.UpdatePurchasedInfos(this);
    }
    
    private bool _isRefundable
    {
        get
        {
            // used only in inLobby func doesn't need to use anotherOne

            if (!_isInLobby) // check current state
            {
                return false;
            }
            
            // Refunds stop at the owned step. For example, owned 2 and bought 3 gives 2 < 2, which
            // is false, so one refund is allowed; after it, bought 2 gives 1 < 2 and blocks any
            // further refund.
            if (_boughtStep-1 < _ownedStep) // has own tile
            {
                return false;
            }
            
            return true;
        }
    }
    
    public bool IsRefundable => _isRefundable;

    //----------------
    // Upgrade
    //----------------
    public RoomTile CurSetRoomTile
    {
        get
        {
            // In the lobby a room space reads the settable list at _setIndex, which is null when
            // step 0 is bought. A facility space in the lobby falls through to _curSetRoom, which
            // lobby init leaves null.
            if (_isInLobby && _isRoomSpace)
            {
                return _settableRooms[_setIndex];
            }

            return _curSetRoom; // On Stage
        }
    }
    
    public FacilTile CurSetFacilTile
    {
        get
        {
            // Same selection as CurSetRoomTile, applied to facility spaces.
            if (_isInLobby && !IsRoomSpace)
            {
                return _settableFacils[_setIndex];
            }

            return _curSetFacil; // On Stage
        }
    }
    
    public bool NeedsToSetHideClosed
    {
        get
        {
            var posIdx = (InnTilePos)_posIndex;
            switch(posIdx)
            {
                case InnTilePos.C3_officeSection_lowerFloor:
                case InnTilePos.C3_officeSection_upperFloor:
                case InnTilePos.CenterLowerLob_rightPart:
                    {
                        // When the dormitory is split into rooms, only the right part of the lower
                        // lobby is hidden; otherwise only the two office-section floors are
                        // hidden. No other position is ever hidden.
                        if(CommonMethods.IsSplitIntoRoomInDormitory)
                        {
                            return posIdx == InnTilePos.CenterLowerLob_rightPart;
                        }
                        else
                        {
                            return posIdx != InnTilePos.CenterLowerLob_rightPart;
                        }
                    }
            }

            return false;
        }
    }
    
    //
    public bool HasBoughtTile(string tileUName)
    {
        // find uid
        int uid = _isRoomSpace ? 
            TableDataManager.Instance.FindRoomTileData(tileUName)?.uid ?? 0 : 
            TableDataManager.Instance.FindFacilTileData(tileUName)?.uid ?? 0;
        
        // Unknown names resolve to uid 0 and return false. The scan covers bought steps only and
        // matches the name's own uid, which is the first step of its tier.
        if(uid == 0)
        {
            return false;
        }
        
        // check bought
        for (int i = 0; i < _boughtStep; i++)
        {
            if (_innTileUidList[i] == uid)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// The next step sits one past _setIndex in the settable list; the result is null when nothing
    /// can be bought or when the space holds facilities.
    /// </summary>
    public RoomTile PurchasableRoomTile
    {
        get
        {
            return !_isNextPurchasable || !_isRoomSpace ? null : _settableRooms[_setIndex + 1];
        }
    }
    
    public FacilTile PurchasableFacilTile
    {
        get
        {
            return !_isNextPurchasable || _isRoomSpace ? null : _settableFacils[_setIndex + 1];
        }
    }

    /// <summary>
    /// Null for facility spaces and when no step opened at the current stage; for example, owned 2
    /// with a just-unlocked step of 4 reads entry 2.
    /// </summary>
    public RoomTile NewUnlockedRoomTileOnThisWeek
    {
        get
        {
            // Indexes the lobby list by step minus the owned step, since index 0 is the owned step.
            return !_isRoomSpace || _justUnlockStep == 0 ? null : _settableRooms[_justUnlockStep - _ownedStep];
        }
    }
    
    public FacilTile NewUnlockedFacilTileOnThisWeek
    {
        get
        {
            return _isRoomSpace || _justUnlockStep == 0 ? null : _settableFacils[_justUnlockStep - _ownedStep];
        }
    }
    
    public bool HasNewUnlockedOnThisWeek => _justUnlockStep != 0;

    public bool IsJustOpenedWithName(string tileUName)
    {
        // True only for an empty space whose next purchasable tile has the given name.
        if (_isRoomSpace)
        {
            if (CurSetRoomTile != null || PurchasableRoomTile == null)
            {
                return false;
            }

            return PurchasableRoomTile.UName == tileUName;
        }
        else
        {
            if (CurSetFacilTile != null || PurchasableFacilTile == null)
            {
                return false;
            }

            return PurchasableFacilTile.UName == tileUName;
        }
    }
    
    
    /// <summary>
    /// An empty space that has something purchasable.
    /// </summary>
    public bool IsJustOpened
    {
        get
        {
            return _isRoomSpace ? 
                (CurSetRoomTile == null && PurchasableRoomTile != null) : 
                (CurSetFacilTile == null && PurchasableFacilTile != null);
        }
    }
    
    /// <summary>
    /// An empty space with nothing purchasable, for example on a stage or while the next step is
    /// still locked.
    /// </summary>
    public bool IsAllLocked
    {
        get
        {
            return _isRoomSpace ? 
                (CurSetRoomTile == null && PurchasableRoomTile == null) : 
                (CurSetFacilTile == null && PurchasableFacilTile == null);
        }
    }
    
    //
    public bool HasCurInnTile => CurSetRoomTile != null || CurSetFacilTile != null;

    /// <summary>
    /// Converts the next step into a 1-based tier and level. Bought 3 makes the next step 4, and
    /// DivRem gives 1 remainder 1, so the result is (2, 1). Bought 2 makes the next step 3 with
    /// remainder 0, so the result is (1, 3). Returns (-1, -1) when nothing is purchasable.
    /// </summary>
    public (int tier, int level) GetTierAndLevelOfPurchasable
    {
        get
        {
            if (!_isNextPurchasable)
            {
                return (-1, -1);
            }
            
            //
            var tier = System.Math.DivRem(_boughtStep + 1, RoomTile.IndivDataCount, out var level);
            tier = level == 0 ? tier : tier + 1;
            level = level == 0 ? RoomTile.IndivDataCount : level;
            
            return (tier, level);
        }
    }
    
    /// <summary>
    /// Applies the same conversion to the bought step itself, so bought 6 gives (2, 3); step 0
    /// returns (-1, -1).
    /// </summary>
    public (int tier, int level) GetTierAndLevelOfSet
    {
        get
        {
            if (_boughtStep == 0)
            {
                return (-1, -1);
            }
            
            //
            var tier = System.Math.DivRem(_boughtStep, RoomTile.IndivDataCount, out var level);
            tier = level == 0 ? tier : tier + 1;
            level = level == 0 ? 3 : level;
            
            return (tier, level);
        }
    }

    //
    public bool HasBoughtThisWeek => _ownedStep < _boughtStep;
    
    public bool HasBoughtSameTileOnThisWeek(string tileUName)
    {
        if(!HasBoughtThisWeek)
        {
            return false;
        }
        
        // find uid
        int uid = _isRoomSpace ? 
            TableDataManager.Instance.FindRoomTileData(tileUName)?.uid ?? 0 : 
            TableDataManager.Instance.FindFacilTileData(tileUName)?.uid ?? 0;
        
        if(uid == 0)
        {
            return false;
        }
        
        // Compares only the most recently bought step, so this is true when this week's last
        // purchase is the first step of the named tier.
        return _innTileUidList[_boughtStep - 1] == uid;
    }
    
    public bool IsBoughtThisWeekForUpgaredFameTier(string refRoomUName)
    {
        if (_isRoomSpace == false) return false;
        
        // find refTile
        var refDatum = TableDataManager.Instance.FindRoomTileData(refRoomUName);
        if (refDatum == null) return false;
        
        for (int i = 0; i < _boughtStep; i++)
        {
            var curDatum = TableDataManager.Instance.FindRoomTileData(_innTileUidList[i]);
                
            if (curDatum.roomType == refDatum.roomType && 
                curDatum.capacity == refDatum.capacity)
            {
                // Only the first match decides. It is true when that match is the latest bought
                // step, is the first step of a tier and was bought this week; for example, owned 3
                // and bought 4 with a match at index 3 gives 3 % 3 = 0 and returns true.
                if(i == _boughtStep - 1 && (i % RoomTile.IndivDataCount) == 0 && _ownedStep < _boughtStep)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return false;
    }
    
    public bool IsBoughtOrOwnedForUpgaredFameTier(string refRoomUName)
    {
        if (_isRoomSpace == false) return false;
        
        // find refTile
        var refDatum = TableDataManager.Instance.FindRoomTileData(refRoomUName);
        if (refDatum == null) return false;
        
        // True if any bought step has the same room type and capacity as the reference room,
        // whether it was owned earlier or bought this week.
        for (int i = 0; i < _boughtStep; i++)
        {
            var curDatum = TableDataManager.Instance.FindRoomTileData(_innTileUidList[i]);
                
            if (curDatum.roomType == refDatum.roomType && 
                curDatum.capacity == refDatum.capacity)
            {
                return true;
            }
        }
        
        return false;
    }
    
    public bool HasPurchasableThisWeek => _isNextPurchasable;

    //
    public bool HasRestrictByStoryEvent
    {
        get
        {
            // This is an exact runtime type check, so only instances whose type is FM_TileSpace
            // itself skip the story-event restriction; every other instance asks InnEventManager
            // with its current steps.
            if(GetType() == typeof(FM_TileSpace))
            {
                return false;
            }

            return InnEventManager.Instance.HasRestrictByStoryEvent(_posIndex, _boughtStep, _ownedStep, _unlockStep, _campType);
        }
    }

    //
    public bool IsMaxBought => _boughtStep == _innTileUidList.Length && !_isTutorialLock;
    
    //
    public bool HasNoTileAndNoUnlocked => _ownedStep == 0 && !_isNextPurchasable;
    
    /// <summary>
    /// Caps the bought step by tutorial stage: one step before FindFriend, two before DrawLot and
    /// three before CheckEvent. For example, bought 2 at a stage below DrawLot blocks further
    /// buying and also keeps IsMaxBought false.
    /// </summary>
    private bool _isTutorialLock
    {
        get
        {
            if(_boughtStep >= 1 && RecordDataManager.Instance.CurStageNum < (int) TutorialFuncStage.FindFriend)
            {
                return true;
            }
            
            if(_boughtStep >= 2 && RecordDataManager.Instance.CurStageNum < (int) TutorialFuncStage.DrawLot)
            {
                return true;
            }
            
            if(_boughtStep >= 3 && RecordDataManager.Instance.CurStageNum < (int) TutorialFuncStage.CheckEvent)
            {
                return true;
            }
            
            return false;
        }
    }

    //
    public bool HasBonusSkillOnThisSpace(int skillUID)
    {
        if (IsRoomSpace) return false; // only for facil-tile
        
        // check bought
        for (int i = 0; i < _boughtStep; i++)
        {
            // Every bought step up to _boughtStep is checked, including steps bought this week.
            var tileData = TableDataManager.Instance.FindFacilTileData(_innTileUidList[i]);
            if (tileData.bonusType == FacilBonus.SKILL && tileData.bonusParam == skillUID)
            {
                return true;
            }
        }
        
        return false;
    }
    
    public int GetCountBonusWorkerOnThisSpace(int intWokrerType)
    {
        if (IsRoomSpace) return 0; // only for facil-tile
        
        // check bought
        var countBonusWorker = 0;
        
        // Counts each bought step that has a MAX_AP bonus for this worker type, so two such steps
        // give 2.
        for (int i = 0; i < _boughtStep; i++)
        {
            var facilData = TableDataManager.Instance.FindFacilTileData(_innTileUidList[i]);
            if (facilData.bonusType == FacilBonus.MAX_AP && facilData.bonusParam == intWokrerType)
            {
                countBonusWorker++;
            }
        }
        
        return countBonusWorker;
    }
}
