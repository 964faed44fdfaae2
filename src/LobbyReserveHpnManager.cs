/*
 * Manages the weekly reservation of one local happening, either at the mountain camp or the
 * seaside camp, paid for in that camp's tokens. The candidate case for each camp is picked from
 * fixed table uids by the camp's current fame tier and cached, so InitForNewWeek or
 * InitForLoadWeek must run before reserving. A reserved uid of 0 means nothing is reserved, which
 * the code treats as the INN camp. Switching the reservation charges the new camp and gives back
 * the cost paid to the previous one. The UI method re-reads the cases and reports cost, reward and
 * whether each camp can be reserved.
 */
using UnityEngine;

public class LobbyReserveHpnManager // 지역해프닝 담당
{
    private HappeningCaseData _curRefHpnCaseMou;
    private HappeningCaseData _curRefHpnCaseSea;
    /// <summary>
    /// Holds the uid of the reserved happening case, or 0 when none is reserved; it is restored
    /// from record data on load and written back by RecordReservedHpnInfo.
    /// </summary>
    private int _curReservedHpnUID;
    public int CurReservedHpnUID { get { return _curReservedHpnUID; } }

    public void InitForNewWeek()
    {
        InitRefHpnCases();
        _curReservedHpnUID = 0;
    }

    public void InitForLoadWeek()
    {
        InitRefHpnCases();
        _curReservedHpnUID = RecordDataManager.Instance.RecordData.reservedHpnUID;
        Debug.Log($"[TEST] InitForLoadWeek - ImageControl 예약 해프닝 {_curReservedHpnUID}");
    }

    /// <summary>
    /// The current reservation's camp and paid cost are read from its cope item, with INN and 0
    /// when nothing is reserved. A request for the camp that is already reserved returns false; in
    /// particular, INN with nothing reserved does nothing.
    /// </summary>
    public bool TryToReserveLocalHpn(CampType targetCamp)
    {
        var curHpnItemdata = _curReservedHpnUID == 0 ? null : TableDataManager.Instance.FindHappeningItemData(TableDataManager.Instance.FindHappeningCaseData(_curReservedHpnUID).copeItems);
        HappeningItemData newHpnItemdata;
        if (targetCamp == CampType.MOUNTAIN) newHpnItemdata = TableDataManager.Instance.FindHappeningItemData(_curRefHpnCaseMou.copeItems);
        else if (targetCamp == CampType.SEASIDE) newHpnItemdata = TableDataManager.Instance.FindHappeningItemData(_curRefHpnCaseSea.copeItems);
        else newHpnItemdata = null; // INN
        var curCampForReservedHpn = _curReservedHpnUID == 0 ? CampType.INN : curHpnItemdata.campType;
        var curCostToken = _curReservedHpnUID == 0 ? 0 : curHpnItemdata.GetCostValue(curCampForReservedHpn == CampType.MOUNTAIN ? CostType.TOKEN_MOU : CostType.TOKEN_SEA);

        if (curCampForReservedHpn == targetCamp) return false;

        int curTokenForReserve, costTokenForReserve;
        switch (targetCamp)
        {
            // The balance check uses the mountain balance only. Any seaside refund is applied
            // afterwards to the other pool, so it does not affect whether the new reservation is
            // affordable.
            case CampType.MOUNTAIN:
                curTokenForReserve = LobbyManager.Instance.InnStatus.CurTokenMou;
                costTokenForReserve = newHpnItemdata.GetCostValue(CostType.TOKEN_MOU);
                if (curTokenForReserve < costTokenForReserve) return false;
                _curReservedHpnUID = _curRefHpnCaseMou.uid;
                LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.MOUNTAIN, costTokenForReserve, true);
                // Spending a negative amount returns the cost previously paid for the seaside
                // reservation.
                if (curCampForReservedHpn == CampType.SEASIDE) LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.SEASIDE, (-1 * curCostToken), true);
                return true;
            case CampType.SEASIDE:
                curTokenForReserve = LobbyManager.Instance.InnStatus.CurTokenSea;
                costTokenForReserve = newHpnItemdata.GetCostValue(CostType.TOKEN_SEA);
                if (curTokenForReserve < costTokenForReserve) return false;
                _curReservedHpnUID = _curRefHpnCaseSea.uid;
                LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.SEASIDE, costTokenForReserve, true);
                if (curCampForReservedHpn == CampType.MOUNTAIN) LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.MOUNTAIN, (-1 * curCostToken), true);
                return true;
            // Reached only when a camp is reserved, because INN with nothing reserved returned
            // earlier. The reservation is cleared and its cost is given back to the camp it came
            // from.
            case CampType.INN:
                _curReservedHpnUID = 0;
                if (curCampForReservedHpn == CampType.MOUNTAIN) LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.MOUNTAIN, (-1 * curCostToken), true);
                else LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.SEASIDE, (-1 * curCostToken), true);
                return true;
            default: return false;
        }
    }

    public HpnInfoForUIManageImage InitRefHpnCasesAndGetHpnInfoForUIMangeImage()
    {
        // The reference cases are re-read first, so they follow the current fame tiers.
        InitRefHpnCases();
        var hpnMouInfo = GetHpnInfo(CampType.MOUNTAIN);
        var hpnSeaInfo = GetHpnInfo(CampType.SEASIDE);
        CampType reservedCamp;
        // If the fame tier changed after reserving, the stored uid matches neither current case
        // and the reservation is reported as INN.
        if (_curReservedHpnUID == _curRefHpnCaseMou.uid) reservedCamp = CampType.MOUNTAIN;
        else if (_curReservedHpnUID == _curRefHpnCaseSea.uid) reservedCamp = CampType.SEASIDE;
        else reservedCamp = CampType.INN;
        return new HpnInfoForUIManageImage()
        {
            costMou = hpnMouInfo.cost,
            rewardMou = hpnMouInfo.reward,
            isReservableMou = hpnMouInfo.isReservable,
            costSea = hpnSeaInfo.cost,
            rewardSea = hpnSeaInfo.reward,
            isReservableSea = hpnSeaInfo.isReservable,
            reservedCamp = reservedCamp
        };
    }

    public void RecordReservedHpnInfo()
    {
        RecordDataManager.Instance.RecordReservedHpnInfo(_curReservedHpnUID);
    }

    private void InitRefHpnCases()
    {
        _curRefHpnCaseMou = GetHpnCaseData(CampType.MOUNTAIN);
        _curRefHpnCaseSea = GetHpnCaseData(CampType.SEASIDE);
    }


    private (int cost, int reward, bool isReservable) GetHpnInfo(CampType camp)
    {
        var hpnCaseData = camp == CampType.MOUNTAIN ? _curRefHpnCaseMou : _curRefHpnCaseSea;
        var hpnItemData = TableDataManager.Instance.FindHappeningItemData(hpnCaseData.copeItems);
        var hpnEfct = TableDataManager.Instance.FindHappeningEffectData(hpnItemData.hpnEffects);
        int cost = hpnItemData.GetCostValue(camp == CampType.MOUNTAIN ? CostType.TOKEN_MOU : CostType.TOKEN_SEA);
        // On a parse failure, int.TryParse leaves reward at 0, and only a log line is written.
        if (!int.TryParse(hpnEfct.param1, out int reward)) Debug.Log($"Failed Parse - Need To Change HpnEffect Param1 Value");
        bool isReservable;
        // A camp already holding the reservation counts as reservable whatever its balance, so the
        // UI can still show it as chosen.
        if (hpnCaseData.uid == _curReservedHpnUID) isReservable = true;
        else
        {
            int curToken = camp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CurTokenMou : LobbyManager.Instance.InnStatus.CurTokenSea;
            isReservable = curToken >= cost;
        }
        return (cost, reward, isReservable);
    }

    private HappeningCaseData GetHpnCaseData(CampType refCamp)
    {
        // Each fame tier maps to a fixed pair of case uids, one per camp; SILVER, GOLD and
        // PLATINUM have their own pairs and any other tier uses the default pair.
        var fTier = LobbyManager.Instance.GetFameInfo(refCamp).CurFameTier;
        int uid = 0;
        switch (fTier)
        {
            case FameTier.SILVER: uid = refCamp == CampType.MOUNTAIN ? 402017 : 402018; break;
            case FameTier.GOLD: uid = refCamp == CampType.MOUNTAIN ? 402019 : 402020; break;
            case FameTier.PLATINUM: uid = refCamp == CampType.MOUNTAIN ? 402021 : 402022; break;
            default: uid = refCamp == CampType.MOUNTAIN ? 402015 : 402016; break;
        }

        return TableDataManager.Instance.FindHappeningCaseData(uid);
    }
}
