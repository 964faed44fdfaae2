/*
 * Tracks one camp's fame: the current value, the running delta and the fame tier, plus the table
 * rows for the current and next tier. Init loads the tier rows and, only in the inn lobby view,
 * tries one tier upgrade and reloads the rows if it succeeded. AddFame works only in the stage
 * view: fame that reaches the per-token cost of the current tier becomes tokens, and the remainder
 * is kept. The upgrade checks read the unlock chapter and the required rooms and facilities from
 * the next-tier row, and GetFameUpgradeInfoToNextTierForUI turns the same requirements into rows
 * for the UI.
 */
using Spine;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;



public class FameInfo
{
    /// <summary>
    /// Camp used for table lookups, token grants and UI updates; it is set once in the constructor.
    /// </summary>
    private CampType _camp;


    /// <summary>
    /// After AddFame this stays below the current tier's per-token cost, because whole multiples
    /// are turned into tokens, and it is never negative.
    /// </summary>
    private int _curFameValue;
    public int CurFameValue { get { return _curFameValue; } }
    /// <summary>
    /// Sum of the changes AddFame actually applied; a loss that would take fame below zero counts
    /// only down to zero.
    /// </summary>
    private int _deltaFameValue;
    public int DeltaFame { get { return _deltaFameValue; } }

    private FameTier _curFameTier;
    public FameTier CurFameTier { get { return _curFameTier; } }
    private FameTierInfoData _curFTierInfoData;
    /// <summary>
    /// Null when the current tier is PLATINUM; the upgrade checks and the UI list read their
    /// requirements from this row.
    /// </summary>
    private FameTierInfoData _nextFTierInfoData;


    // 생성자.
    public FameInfo(CampType camp)
    {
        _camp = camp;
    }

    public void Init(int curFame, sbyte intFameTier, int deltaFame)
    {
        // The tier arrives as a signed byte and is cast straight to FameTier.
        _curFameTier = (FameTier)intFameTier;
        _curFameValue = curFame;
        _deltaFameValue = deltaFame;
        // The tier rows must be loaded before the upgrade attempt, because TryToUpgradeFameTier
        // reads the next-tier row.
        InitFameTierInfoData(_curFameTier, _camp);
        if(IsUpgradableFameTierOnInit == true)
        {
            // A successful upgrade only raises _curFameTier, so the rows are reloaded to match. No
            // second attempt follows, so Init raises the tier by at most one step.
            if (TryToUpgradeFameTier() == true)
            {
                InitFameTierInfoData(_curFameTier, _camp);
            }
        }
    }

    // 로비씬에서 FameTier View가 시키지 않았는데도 자동으로 FameTier가 Upgrade 되어야 하는 경우(로비씬을 껏다키거나, 새 화에 입장하면 바로, 조건을 만족하는 등급으로 올라가야 함).
    // 그에 대한 조건 체크를 위한 bool 값.
    // 일단은 로비씬인 경우만 체크하여, true를 리턴, 로비씬이 아닌 경우, false를 리턴함.
    // 로비씬일 때, Fame Tier 전환 시, 규칙 : 최대로는 딱 1번만 Upgrade 할 수 있게.
    private bool IsUpgradableFameTierOnInit
    {
        get
        {
            // Only the inn lobby view allows the automatic upgrade during Init.
            if (ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView)
            {
                return true;
            }
            return false;
        }
    }



    // 현재 챕터
    // -1: 자유 출격 모드
    private int CurChapterNumber
    {
        // Returns the theme number in the lobby and in a stage outside free mode; free mode and
        // every other view give -1.
        get
        {
            ViewType curViewType = ViewLoader.Instance.CurrentViewType;
            switch (curViewType)
            {
                case ViewType.InnLobbyView:
                    return RecordDataManager.Instance.CurThemeNum;
                case ViewType.StageView:
                    if (StageView.Instance.IsFreeMode == true)
                    {
                        return -1;
                    }
                    else
                    {
                        return RecordDataManager.Instance.CurThemeNum;
                    }
            }
            return -1;
        }
    }
    // 변경된 Fame Tier에 따른 데이터 초기화.
    public void InitFameTierInfoData(FameTier curFameTier, CampType camp)
    {
        // The current row comes from the parameter, but the next row below is found from the
        // _curFameTier field; Init passes that same field.
        _curFTierInfoData = TableDataManager.Instance.FindFameTierInfoData(curFameTier, camp);
        // PLATINUM is the top tier, so it has no next row.
        if (_curFameTier < FameTier.PLATINUM)
        {
            _nextFTierInfoData = TableDataManager.Instance.FindFameTierInfoData(_curFameTier + 1, camp);
        }
        else
        {
            _nextFTierInfoData = null;
        }
    }

    // SendToMapView 참조.
    public int AddDirectlyFame(int variable)
    {
        // Gives the same result as AddFame, including the stage-view restriction.
        return AddFame(variable);
    }

    // FameUI LobbyShow, ViewMove, GameSetup 참조.
    // 내부 동작 : 인자로 넘어오는 값을 _curFameValue에 더하고, [_curFameTier] 단위로 초과하면, 다음 Fame Tier 값으로 갱신. -> Token 생성.
    public int AddFame(int variable)
    {
        // Outside the stage view nothing changes and the current value is returned.
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            Debug.Log("Only On Stage");
            return _curFameValue;
        }
        int tempValue = _curFameValue + variable;
        // Indexed by the tier's integer value, so the cost depends on the current tier.
        int fameCostPerToken = DIConstants.FameCostPerToken[(int)_curFameTier];
        int tokenCount = 0;
        
        // The delta is clamped: with fame 30 and variable -50 it drops by 30, not 50, which
        // matches the clamp to zero below.
        _deltaFameValue += ((_curFameValue + variable) < 0) ? (0 - _curFameValue) : variable;

        if (tempValue <= 0)
        {
            tempValue = 0;
        }
        else if (tempValue >= fameCostPerToken)
        {
            // With fame 30, variable 50 and cost 40, the sum is 80; DivRem gives 2 tokens and
            // stores the remainder 0 back in tempValue. A sum below the cost is kept whole and
            // makes no tokens.
            tokenCount = Math.DivRem(tempValue, fameCostPerToken, out tempValue);
        }

        if(tokenCount > 0)
        {
            InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(tokenCount, _camp);
            if (_camp == CampType.MOUNTAIN)
            {
                // The field has not been updated yet, so this prints the sum before conversion and
                // then the remainder.
                Debug.Log($"*** [토큰] Add Token: +{tokenCount}(결과 {InnManagerOnStage.Instance.CurTokenMou:D2}(MOU)) By Fame ({CurFameValue + variable} to {tempValue})");
            }
            else
            {
                Debug.Log($"*** [토큰] Add Token: +{tokenCount}(결과 {InnManagerOnStage.Instance.CurTokenSea:D2}(SEA)) By Fame ({CurFameValue + variable} to {tempValue})");

            }
            
        }

        // The field is written only after the log, so the log above still sees the old value.
        _curFameValue = tempValue;

        if (_camp == CampType.MOUNTAIN)
        {
            // The UI gets true, whether tokens were made, and the raw variable rather than the
            // clamped delta.
            InnManagerOnStage.Instance.CampStat_Mou.UpdateFameUI(true, tokenCount > 0, variable);
        }
        else
        {
            InnManagerOnStage.Instance.CampStat_Sea.UpdateFameUI(true, tokenCount > 0, variable);
        }
        return _curFameValue;
    }


    // Fame Tier를 승급하는 함수.
    public bool TryToUpgradeFameTier()
    {
        // FM > 소포클레스 챕터에서 Fame Tier가 상한선인 상태에서, 로비씬으로 돌아가면 Fame Tier 승급.
        // - 챕터가 끝나면 원판으로 돌아가는 일(Tier 강등)은 없는 것으로 추정. 실제 원작에서 그런 일이 발생했는지에 대한 여부를 모르기 때문.
        if ((_curFameTier >= CommonMethods.GetTierLimitAtThisTheme))
        {
            // The limit depends on the current theme, so the tier can stop below PLATINUM.
            Debug.Log($"*** [Fame] Already On Max Fame Tier - {_camp} / {_curFameTier}");
            return false;
        }

        // 챕터 조건 확인.
        if (IsSatisfiedChapCondForUpgrade(CurChapterNumber) == false)
        {
            // The chapter comes from CurChapterNumber. In free mode it is -1 and fails unless the
            // row's unlock chapter is -1 or lower.
            Debug.Log($"*** [Fame] Unlock chapter {_nextFTierInfoData.unlockChap} (cur: {CurChapterNumber})");
            return false;
        }

        // 보유한 방이 모자르다면 만족X.
        if (CheckOwnedInnTiles(_nextFTierInfoData) == false)
        {
            // Every room count and every listed facility in the next-tier row must be owned.
            Debug.Log($"*** [Fame] Not Enough Inn Tiles To Upgrade Tier - {_camp} / {_curFameTier} to Next Step");
            return false;
        }

        // Only the tier moves up one step and the fame value is left unchanged. The cached tier
        // rows stay on the old tier until InitFameTierInfoData runs again, as Init does.
        _curFameTier++;
        Managers.Instance.Achievments.Check_ByUpgradeFameTier();
        return true;
    }

    /// <summary>
    /// Free-mode upgrade that skips the theme limit, the chapter and tile checks and the
    /// achievement check, stopping only at PLATINUM; the cached rows are not reloaded here either.
    /// </summary>
    public bool TryToUpgradeFameTierOnFM()
    {
        // 자유 출격 모드에서만 승급 가능.
        if(StageView.Instance.IsFreeMode == false)
        {
            return false;
        }
        
        if(_curFameTier == FameTier.PLATINUM)
        {
            return false;
        }

        _curFameTier++;
        return true;
    }

    private bool IsSatisfiedChapCondForUpgrade(int curChapNumber)
    {
        // The current chapter must be at least the next tier's unlock chapter: chapter 3 passes
        // for unlock chapter 3 and fails for 4.
        if (curChapNumber < _nextFTierInfoData.unlockChap)
        {
            return false;
        }
        return true;
    }


    /*
    숙소 Tile 조건 체크
    */
    public bool CheckOwnedInnTiles(FameTierInfoData refFTierInfoData)
    {
        // A null row, as on PLATINUM, counts as not met.
        if(refFTierInfoData == null)
        {
            return false;
        }

        RoomInfoForUnlockFame[] unlockRooms = refFTierInfoData.UnlockRoomInfos;
        // Facility names come as one separated string with empty entries removed, so an empty
        // string means no facility is required.
        string[] unlockFacils = refFTierInfoData.unlockFacils.Split(DIConstants.SeparatorChar, StringSplitOptions.RemoveEmptyEntries);

        foreach (RoomInfoForUnlockFame roomInfo in unlockRooms)
        {
            // Called with false here; the UI list calls it with both false and true to fill its
            // two columns.
            if(InnTileManager.Instance.HasEnoughRoomsForUpgradeFameTier(roomInfo.refRoomUName, roomInfo.needOwnNum, false) == false)
            {
                return false;
            }
        }

        foreach (string facilTUName in unlockFacils)
        {
            if(InnTileManager.Instance.IsOwnedOrBought(facilTUName) == false)
            {
                return false;
            }
        }

        // When no rooms and no facilities are listed, the check passes.
        return true;
    }

    public FameUpgradeUIInfo[] GetFameUpgradeInfoToNextTierForUI()
    {
        // Null once the tier is PLATINUM, so callers must handle a null array.
        if(_nextFTierInfoData == null)
        {
            return null;
        }

        RoomInfoForUnlockFame[] unlockRooms = _nextFTierInfoData.UnlockRoomInfos;
        string[] unlockFacils = _nextFTierInfoData.unlockFacils.Split(DIConstants.SeparatorChar, StringSplitOptions.RemoveEmptyEntries);

        // The chapter row is left out when CurChapterNumber is -1, which happens in free mode or
        // outside the lobby and stage views.
        bool hasChapterRow = (CurChapterNumber != -1);

        // Row order is the optional chapter row at index 0, then one row per room requirement,
        // then one per facility. With a chapter row, 2 rooms and 1 facility, infoCount is 4: rooms
        // at 1 and 2, the facility at 3.
        int infoCount = unlockRooms.Length + unlockFacils.Length + (hasChapterRow ? 1 : 0);

        FameUpgradeUIInfo[] infos = new FameUpgradeUIInfo[infoCount];

        // Part 1
        if(hasChapterRow)
        {
            infos[0].category = 1;
            infos[0].l10nDesc = string.Format( Localization.Get("fTier_str_conditionChap", true), CommonMethods.GetMonthNameL10N(CommonMethods.ConvertChapNumToMonthNum(CurChapterNumber)) );
            infos[0].isSatisfied = IsSatisfiedChapCondForUpgrade(CurChapterNumber);
            // The chapter row has no weekly state, so its weekly flag is always false.
            infos[0].isSatisfiedOnThisWeek = false;
        }

        // Part 2
        int partIndex = hasChapterRow ? 1 : 0;
        int part2_endIndex = partIndex + unlockRooms.Length;
        for (int i = partIndex; i < infoCount; i++)
        {
            if (i < part2_endIndex)
            {
                infos[i].category = 2;
                RoomInfoForUnlockFame refRoom = unlockRooms[i - partIndex];
                RoomTileData refTileData = TableDataManager.Instance.FindRoomTileData(refRoom.refRoomUName);
                
                // A single room uses the plain tile string; larger counts use the string that also
                // shows the number.
                if (refRoom.needOwnNum == 1)
                {
                    infos[i].l10nDesc = string.Format(Localization.Get("fTier_str_conditionInnTile", true), Localization.Get(refTileData.strName, true));
                }
                else
                {
                    infos[i].l10nDesc = string.Format( Localization.Get("fTier_str_conditionInnTile_Rooms", true), Localization.Get(refTileData.strName, true), refRoom.needOwnNum);
                }
                infos[i].isSatisfied = InnTileManager.Instance.HasEnoughRoomsForUpgradeFameTier(refRoom.refRoomUName, refRoom.needOwnNum, false);
                // The same check with true fills the weekly column.
                infos[i].isSatisfiedOnThisWeek = InnTileManager.Instance.HasEnoughRoomsForUpgradeFameTier(refRoom.refRoomUName, refRoom.needOwnNum, true);
            }
            else
            {
                // The offset is taken from part2_endIndex: in the example above, index 3 minus 3
                // picks the first facility.
                FacilTileData refTileData = TableDataManager.Instance.FindFacilTileData(unlockFacils[i - part2_endIndex]);
                infos[i].category = 3;
                infos[i].l10nDesc = string.Format(Localization.Get("fTier_str_conditionInnTile", true), Localization.Get(refTileData.strName, true));
                infos[i].isSatisfied = InnTileManager.Instance.IsOwnedOrBought(refTileData.uName);
                infos[i].isSatisfiedOnThisWeek = InnTileManager.Instance.IsBoughtOnThisWeek(refTileData.uName);
            }
        }

        return infos;
    }

    /// <summary>
    /// Looks at every room tile on the board that has the data's room type and camp. It reports
    /// whether any of them is owned or bought and whether any was bought this week; null data gives
    /// (false, false).
    /// </summary>
    private (bool, bool) IsSatisfiedForRooms(RoomTileData refRoomData)
    {
        if (refRoomData == null)
        {
            return (false, false);
        }

        IEnumerable<RoomTile> findRooms = InnTileManager.Instance.AllRoomTilesOnBoard.Where(x =>
        {
            return x.RoomType == refRoomData.roomType && x.BelongingCamp == refRoomData.campType;
        });

        bool isSatisfied = false;
        bool isSatisfiedOnThisWeek = false;
        bool isBought, isBoughtOnThisWeek;
        bool hasNotBoughtOne = false;

        foreach (RoomTile room in findRooms)
        {
            isBought = InnTileManager.Instance.IsOwnedOrBought(room.UName);
            isBoughtOnThisWeek = InnTileManager.Instance.IsBoughtOnThisWeek(room.UName);
            if(isBought == true && isBought == false)
            {
                hasNotBoughtOne = true;
            }

            // 구매할 수 있는 룸이 존재하면, 다시 안사짐.
            if (hasNotBoughtOne == true)
            {
                return (true, false);
            }
            if (isBought == true)
            {
                isSatisfied = true;
            }
            if (isBoughtOnThisWeek == true)
            {
                isSatisfiedOnThisWeek = true;
            }
        }
        return (isSatisfied, isSatisfiedOnThisWeek);
    }



    /// <summary>
    /// Developer control that moves the tier one step and resets the fame value to 0. Upgrades stop
    /// at the theme limit or PLATINUM, downgrades at WOOD.
    /// </summary>
    public void Dev_ChangeCurFameTierInLobby(bool isUpgrade)
    {
        if (isUpgrade)
        {
            if (_curFameTier >= CommonMethods.GetTierLimitAtThisTheme)
            {
                Debug.Log($"*** [Fame] Already on Max fame tier at this chap - {_camp} / {_curFameTier}");
                return;
            }

            if (_curFameTier == FameTier.PLATINUM)
            {
                Debug.Log($"*** [Fame] Already On Max Fame Tier - {_camp} / {_curFameTier}");
                return;
            }
            _curFameTier++;
            _curFameValue = 0;
        }
        else
        {
            if (_curFameTier == FameTier.WOOD)
            {
                Debug.Log($"*** [Fame] Already On Min Fame Tier - {_camp} / {_curFameTier}");
                return;
            }
            _curFameTier--;
            _curFameValue = 0;
        }
    }
}
