/*
 * Keeps the knowhow bonuses for both camps in two forms: a dictionary from uid to a
 * purchase-status byte, and a list of KnowhowBonus objects rebuilt from it. It answers purchase
 * checks and effect queries from that list. The lobby and stage entry points fill the dictionary,
 * from record data or, in free mode, by marking every table entry owned, and then rebuild the
 * list. Those calls must run before any query, because every query reads _khBonuses directly.
 * Purchase checks read tokens, ability levels and fame tiers from either the lobby inn status or
 * the stage inn manager, chosen by an isInLobby flag. Buying and refunding change a bonus object
 * and copy its new status back into the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.ComponentModel;

public class KnowhowBonusManager : MonoBehaviour
{
    /// <summary>
    /// Lazily created singleton: on first access a new GameObject named "~KnowhowBonusManager" is
    /// made and this component is added to it, so no scene setup is needed.
    /// </summary>
    public static KnowhowBonusManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("~KnowhowBonusManager");
                _instance = go.AddComponent<KnowhowBonusManager>();
            }
            return _instance;
        }
    }
    private static KnowhowBonusManager _instance;


    /// <summary>
    /// Set false by the lobby initializers and otherwise only through SetFreeModeFlag; it gates
    /// FindKnowhowBonus and the stage-based visitor default in GetBaseDataForSpawnVisitor.
    /// </summary>
    private bool _isFreeMode;
    private List<KnowhowBonus> _khBonuses;
    public List<KnowhowBonus> KnowhowBonus { get { return _khBonuses; } }
    /// <summary>
    /// Maps bonus uid to its stored purchase status; SetKnowhowBonuses builds the list from it, and
    /// buy and refund write each new status back so the two stay in step.
    /// </summary>
    private Dictionary<int, byte> _purcahsedInfoForKnowhowBonus;
  

    /// <summary>
    /// Same sequence as loading a save: merge the recorded purchase states, rebuild the list, then
    /// record the rebuilt list back.
    /// </summary>
    public void InitForNewWeekInLobby()
    {
        _isFreeMode = false;
        InitPurcahsedInfoByRecordData();
        SetKnowhowBonuses(true);
        RecordKnowhowBonusInfosForStage();
    }
    public void InitOnLoadSavedataInLobby()
    {
        _isFreeMode = false;
        InitPurcahsedInfoByRecordData();
        SetKnowhowBonuses(true);
        RecordKnowhowBonusInfosForStage();
    }
    /// <summary>
    /// The dictionary is only replaced when it is null or empty, so on later calls recorded entries
    /// overwrite or add keys while keys absent from the record keep their previous status.
    /// </summary>
    private void InitPurcahsedInfoByRecordData()
    {
        var recordDatas = RecordDataManager.Instance.PurchasedInfoOnKhBonuses;
        if (_purcahsedInfoForKnowhowBonus == null || _purcahsedInfoForKnowhowBonus.Count == 0) _purcahsedInfoForKnowhowBonus = new Dictionary<int, byte>();
        int uid;
        byte purchased;
        for (int i = 0; i < recordDatas.Count; i++)
        {
            uid = recordDatas.Keys.ToArray()[i];
            purchased = recordDatas[uid];
            if (_purcahsedInfoForKnowhowBonus.ContainsKey(uid)) _purcahsedInfoForKnowhowBonus[uid] = purchased;
            else _purcahsedInfoForKnowhowBonus.Add(uid, purchased);
        }
    }

    /// <summary>
    /// Always replaces _khBonuses with a new list, so KnowhowBonus objects handed out before this
    /// call are no longer the ones queried or updated. The isInLobby argument is not read here.
    /// </summary>
    private void SetKnowhowBonuses(bool isInLobby)
    {
        _khBonuses = new List<KnowhowBonus>();

        int uid;
        KnowhowBonus bonus;
        for (int i= 0; i <_purcahsedInfoForKnowhowBonus.Count; i++)
        {
            uid = _purcahsedInfoForKnowhowBonus.Keys.ToArray()[i];
            bonus = new KnowhowBonus(uid);
            bonus.SetBuyStatus(_purcahsedInfoForKnowhowBonus[uid]);
            _khBonuses.Add(bonus);
        }
    }

    /// <summary>
    /// Uses the full lobby purchase check, including abilities and tokens, so one affordable bonus
    /// is enough to make this true.
    /// </summary>
    public bool HasPurchasableKhBonusInLobby
    {
        get
        {
            foreach(var bonus in _khBonuses)
            {
                if (IsPurchasableKhBonus(bonus, true)) return true;
            }
            return false;
        }
    }

    public bool HasRefundableKhBonusInLobby
    {
        get
        {
            foreach (var bonus in _khBonuses)
            {
                // Any bought bonus counts, because RefundKnowhowBonus only requires IsBought.
                if (bonus.IsBought) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The check order sets which state is shown. A bonus that is both bought and owned reports
    /// BOUGHT, and one missing both fame tier and the previous step reports NEED_FTIER. Abilities
    /// and tokens are not checked here, so PURCHASABLE can still fail in BuyKnowhowBonus.
    /// </summary>
    public UIkhbBuyState GetPurchasableInfoForUI(KnowhowBonus khBonus, bool isInLobby = true)
    {
        if (khBonus == null) return UIkhbBuyState.FAILED;
        if (khBonus.IsBought) return UIkhbBuyState.BOUGHT;
        if (khBonus.IsOwned) return UIkhbBuyState.OWNED;
        if (!HasEnoughFameTier(khBonus, isInLobby)) return UIkhbBuyState.NEED_FTIER;
        if (!IsOwnedPreviousStepKhBonus(khBonus)) return UIkhbBuyState.NEED_PREV;

        return UIkhbBuyState.PURCHASABLE;
    }
    /// <summary>
    /// Every gate must pass in turn: not yet bought, previous step owned, fame tier, all three
    /// ability levels, camp tokens and gold tokens. isInLobby picks the lobby inn status or the
    /// stage inn manager as the source of current values.
    /// </summary>
    public bool IsPurchasableKhBonus(KnowhowBonus khBonus, bool isInLobby)
    {
        if (khBonus == null) return false;
        if (!khBonus.IsNotBuy) return false;
        if (!IsOwnedPreviousStepKhBonus(khBonus)) return false;
        if (!HasEnoughFameTier(khBonus, isInLobby)) return false;
        if (!HasEnoughAbility(khBonus, AbilityType.OPERATION, isInLobby)) return false;
        if (!HasEnoughAbility(khBonus, AbilityType.SERVICE, isInLobby)) return false;
        if (!HasEnoughAbility(khBonus, AbilityType.FOOD, isInLobby)) return false;
        if (!HasEnoughCampToken(khBonus, isInLobby)) return false;
        if (!HasEnoughGoldToken(khBonus, isInLobby)) return false;
        return true;
    }

    public bool HasEnoughGoldToken(KnowhowBonus khBonus, bool isInLobby)
    {
        if (khBonus == null) return false;
        int curTokenAll = isInLobby ? LobbyManager.Instance.InnStatus.CurTokenAll : InnManagerOnStage.Instance.CurTokenAll;
        bool result = curTokenAll >= khBonus.CostGoldToken;
        return result;
    }

    public bool HasEnoughCampToken(KnowhowBonus khBonus, bool isInLobby)
    {
        if (khBonus == null) return false;
        int curTokenForHkBonus;
        switch (khBonus.Camp)
        {
            // Only MOUNTAIN and SEASIDE have a camp token pool; any other camp fails the check.
            case CampType.MOUNTAIN: curTokenForHkBonus = isInLobby ? LobbyManager.Instance.InnStatus.CurTokenMou : InnManagerOnStage.Instance.CurTokenMou; break;
            case CampType.SEASIDE: curTokenForHkBonus = isInLobby ? LobbyManager.Instance.InnStatus.CurTokenSea : InnManagerOnStage.Instance.CurTokenSea; break;
            default: return false;
        }
        bool result =  curTokenForHkBonus >= khBonus.CostCampToken;
        return result;
    }
    public bool HasEnoughAbility(KnowhowBonus khBonus, AbilityType abilType, bool isInLobby)
    {
        if (khBonus == null) return false;
        int curLv;
        switch (abilType)
        {
            case AbilityType.OPERATION: curLv = isInLobby ? LobbyManager.Instance.InnStatus.CurAbility_OperLV : InnManagerOnStage.Instance.CurAbility_OperLV; break;
            case AbilityType.SERVICE: curLv = isInLobby ? LobbyManager.Instance.InnStatus.CurAbility_ServLV : InnManagerOnStage.Instance.CurAbility_ServLV; break;
            case AbilityType.FOOD: curLv = isInLobby ? LobbyManager.Instance.InnStatus.CurAbility_FoodLV : InnManagerOnStage.Instance.CurAbility_FoodLV; break;
            default: return false;
        }
        // Each ability type is compared with the bonus's own requirement; for example, a current
        // operation level of 3 against a requirement of 4 fails.
        bool result = curLv >= khBonus.GetNeedAbilLVs(abilType);
        return result;
    }

    public bool HasEnoughFameTier(KnowhowBonus khBonus, bool isInLobby)
    {
        if (khBonus == null) return false;
        FameTier curFTier;
        switch (khBonus.Camp)
        {
            case CampType.MOUNTAIN: curFTier = isInLobby ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier : InnManagerOnStage.Instance.CampStat_Mou.CurFameTier; break;
            case CampType.SEASIDE: curFTier = isInLobby ? LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier : InnManagerOnStage.Instance.CampStat_Sea.CurFameTier; break;
            default: return false;
        }

        // Compares the enums' underlying values, so a higher FameTier value counts as a higher
        // tier.
        bool result = (int)curFTier >= (int)khBonus.NeedFameTier;
        return result;
    }

    /// <summary>
    /// Step 1 of a category has no prerequisite. For any other step, a bonus in the same category
    /// and camp with order one lower must be valid and owned; for example, step 3 needs step 2. A
    /// step value of 0 would wrap to 255 in the byte cast. isOnFM is passed through to
    /// HasValidAndOwned.
    /// </summary>
    public bool IsOwnedPreviousStepKhBonus(KnowhowBonus targetKhBonus, bool isOnFM = false)
    {
        if (targetKhBonus.OrderByCategory == 1) return true;
        var category = targetKhBonus.Category;
        var order = (byte)(targetKhBonus.OrderByCategory - 1);
        var camp = targetKhBonus.Camp;
        return _khBonuses.Exists(x => x.HasValidAndOwned(category, order, camp, isOnFM));
    }
    public bool IsLastStepKhBonus(KnowhowBonus targetKhBonus)
    {
        // Takes the highest OrderByCategory among bonuses sharing the target's category and camp.
        // OrderByDescending is stable, so among equal orders the earliest in the list wins.
        var orderKhBonus = _khBonuses.Where(x => x.Category == targetKhBonus.Category && x.Camp == targetKhBonus.Camp).OrderByDescending(x => x.OrderByCategory);
        var foundKhBonus = orderKhBonus.FirstOrDefault();
        if (foundKhBonus == null) return false;
        Debug.Log($"** target : {targetKhBonus.UID}  , last : {foundKhBonus.UID}");
        return targetKhBonus.UID == foundKhBonus.UID;
    }

    /// <summary>
    /// Tokens are spent through LobbyManager before the bonus is marked bought. A failed spend
    /// therefore returns false with the bonus and the dictionary unchanged.
    /// </summary>
    public bool BuyKnowhowBonus(KnowhowBonus targetKhBonus, bool isInLobby = true)
    {
        bool isPurchasable = IsPurchasableKhBonus(targetKhBonus, isInLobby);
        if (!isPurchasable) return false;
        bool isSpendSuccess = LobbyManager.Instance.SpendTokenForBuyKnowhowBonus(targetKhBonus.Camp, targetKhBonus.CostCampToken, targetKhBonus.CostGoldToken);
        if (!isSpendSuccess) return false;
        targetKhBonus.BuyKnowhowBonus();
        // Copies the new status into the dictionary so a later rebuild or record keeps the
        // purchase.
        _purcahsedInfoForKnowhowBonus[targetKhBonus.UID] = targetKhBonus.PurchaseStatus;

        Managers.Instance.Achievments.Check_ByLearnKnowhow();
        return true;
    }

    public bool RefundKnowhowBonus(KnowhowBonus targetKhBonus)
    {
        if (!targetKhBonus.IsBought) return false;
        // Returns the bonus's camp and gold token costs through LobbyManager before clearing the
        // purchase, then writes the new status back to the dictionary.
        LobbyManager.Instance.GetTokenForRefund(targetKhBonus.Camp, targetKhBonus.CostCampToken, targetKhBonus.CostGoldToken, false);
        targetKhBonus.RefundKnowhowBonus();
        _purcahsedInfoForKnowhowBonus[targetKhBonus.UID] = targetKhBonus.PurchaseStatus;
        return true;
    }

    public void RecordKnowhowBonusInfosForStage()
    {
        RecordDataManager.Instance.RecordPurchasedKnowhowBonusInfos(_khBonuses);
    }

    /// <summary>
    /// Unlike the lobby initializers, this neither resets _isFreeMode nor records the list back.
    /// </summary>
    public void InitOnEnterStage()
    {
        InitPurcahsedInfoByRecordData();
        SetKnowhowBonuses(false);
    }

    public void InitOnEnterStageFM()
    {
        // Every table bonus is set to the OWNED UI state in the dictionary, so all steps start
        // owned in free mode.
        InitPurcahsedInfoFM();
        SetKnowhowBonuses(false);
    }

    public void SetFreeModeFlag(bool isFreeMode) => _isFreeMode = isFreeMode;

    /// <summary>
    /// True only when every bonus reports IsBonusAvailable, and also true for an empty list.
    /// </summary>
    public bool IsAllUpgradedMAX
    {
        get
        {
            foreach(var khBonus in _khBonuses)
            {
                if (!khBonus.IsBonusAvailable) return false;
            }
            return true;
        }
    }

    public (sbyte visLvType, sbyte careerLv) GetBaseDataForSpawnVisitor(CampType camp)
    {
        sbyte visLvType = 0;
        sbyte careerLv = 0;

        // Only available VISITOR bonuses of the requested camp take part.
        var khBonusesForEffet = _khBonuses.FindAll(x => x.IsBonusAvailable && x.KhBonusType == KhBonusType.VISITOR && x.Camp == camp);
        if (khBonusesForEffet.Count == 0)
        {
            // With no such bonus the result is (0, 0), except that outside free mode stages 2
            // through 4 give visLvType 7.
            if (!_isFreeMode)
            {
                var curstageNum = RecordDataManager.Instance.CurStageNum;
                if (curstageNum >= 2 && curstageNum <= 4) visLvType = 7;
            }
            return (visLvType, careerLv);
        }
        // The highest-order matching bonus wins, and the first two values of its visitor
        // parameters are used.
        var khBonus = khBonusesForEffet.OrderByDescending(x => x.OrderByCategory).FirstOrDefault();
        (visLvType, careerLv, _) = khBonus.GetParamsOnVisitorType;

        UnityEngine.Debug.Log($"*** [KnowhowBonus][Spawn] {camp} {khBonus.L10N_Name} | {visLvType} {(CharacterGrade)careerLv}");
        return (visLvType, careerLv);
    }

    public int GetBonusDoubtMaxValue(CampType camp)
    {
        sbyte doubtIncreaseRatio = 0;
        var khBonusesForEffet = _khBonuses.FindAll(x => x.IsBonusAvailable && x.KhBonusType == KhBonusType.DOUBT_MAX && x.Camp == camp);
        if (khBonusesForEffet.Count == 0) return doubtIncreaseRatio;
        var khBonus = khBonusesForEffet.OrderByDescending(x => x.OrderByCategory).FirstOrDefault();
        doubtIncreaseRatio = khBonus.GetParamOnDoutbMaxType;
        // The bonus parameter is a percentage of DefaultDoubtMAX; for example, with a default of
        // 200 and a ratio of 15, the result is 200 × 15 × 0.01 = 30. Mathf.RoundToInt sends exact
        // halves to the even integer.
        int result = Mathf.RoundToInt(DIConstants.DefaultDoubtMAX * doubtIncreaseRatio * 0.01f);
        return result;
    }

    public sbyte GetBattleSupportBonusLevel(CampType camp)
    {
        sbyte paramOnBtSupFxType = 0;
        var khBonusesForEffet = _khBonuses.FindAll(x => x.IsBonusAvailable && x.KhBonusType == KhBonusType.BT_SUP_FX && x.Camp == camp);
        if (khBonusesForEffet.Count == 0) return paramOnBtSupFxType;
        var khBonus = khBonusesForEffet.OrderByDescending(x => x.OrderByCategory).FirstOrDefault();
        paramOnBtSupFxType = khBonus.GetParamOnBtSupFxType;
        return paramOnBtSupFxType;
    }


    public (sbyte moreCounterGame, sbyte moreBonusGame) GetMoreChargeInfosOnFacil(CampType camp, FacilityType facilType)
    {
        sbyte moreChargeCount = 0, moreChargeBonusCount = 0;
        // Uses Find, so the first matching bonus in list order is used rather than the highest
        // order.
        var khBonus = _khBonuses.Find(x => x.IsBonusAvailable && x.Camp == camp && x.IsFacilBonusTypeAndMatchedFacilType((sbyte)facilType));
        if (khBonus == null) return (moreChargeCount, moreChargeBonusCount);
        var fomatedParams = khBonus.GetParamsOnFacilBonusType;
        return (fomatedParams.Item1, fomatedParams.Item2);
    }

    public sbyte GetDoubleTipRatio(CampType camp)
    {
        sbyte doubleTipRatio = 0;
        // As with the other ratio getters, no available bonus gives 0 and several give the value
        // of the highest-order one.
        var khBonusesForEffet = _khBonuses.FindAll(x => x.IsBonusAvailable && x.KhBonusType == KhBonusType.DOUBLE_TIP && x.Camp == camp);
        if (khBonusesForEffet.Count == 0) return doubleTipRatio;
        var khBonus = khBonusesForEffet.OrderByDescending(x => x.OrderByCategory).FirstOrDefault();
        doubleTipRatio = khBonus.GetParamOnDoubleTip;
        return doubleTipRatio;
    }

    public bool HasIncTipRatio(CampType camp)
    {
        var hasIncTipRatio = _khBonuses.Exists(x => x.IsBonusAvailable && x.KhBonusType == KhBonusType.INC_TIP_RATIO && x.Camp == camp);
        return hasIncTipRatio;
    }

    public sbyte GetDecDoubtBonusValue(CampType camp)
    {
        sbyte decDoubtBonus = 0;
        // The first available R_DOUBT_BONUS bonus for the camp in list order is used, and 0 is
        // returned when none exists.
        var khBonus = _khBonuses.Find(x => x.IsBonusAvailable && x.Camp == camp && x.KhBonusType == KhBonusType.R_DOUBT_BONUS);
        if (khBonus == null) return decDoubtBonus;
        decDoubtBonus = khBonus.GetParamOnDoubtBonusType;
        return decDoubtBonus;
    }


    private void MakeFameBonusTableAndUnlockInfos(CampType camp)
    {
    }

    public bool TryToUnlockFameBonus()
    {
        return false;
    }


    private void InitUnlockInfosAllFameBonus(FameTier curFameTier, int curFameValue)
    {
    }


    /// <summary>
    /// Returns null outside free mode. Otherwise it matches category against wrRefData cast to
    /// byte, taking the first hit in list order regardless of step.
    /// </summary>
    public KnowhowBonus FindKnowhowBonus(int wrRefData, CampType camp)
    {
        if (!_isFreeMode) return null;
        return _khBonuses.Find(x => x.Category == (byte)wrRefData && x.Camp == camp);
    }

    private void InitPurcahsedInfoFM()
    {
        if (_purcahsedInfoForKnowhowBonus == null || _purcahsedInfoForKnowhowBonus.Count == 0) _purcahsedInfoForKnowhowBonus = new Dictionary<int, byte>();
        foreach (var data in TableDataManager.Instance.AllKnowhowBonusDatas) _purcahsedInfoForKnowhowBonus.Add(data.uid, (byte)UIkhbBuyState.OWNED);
    }

    public void RefreshKnowhowsFmOnNextWeek()
    {
    }

    /// <summary>
    /// The free-mode purchase skips fame, ability and token checks and spends nothing. It only
    /// needs an existing, unbought bonus whose previous step passes the free-mode ownership test.
    /// </summary>
    public bool BuyKnowhowBonusFM(CampType camp, int category, int level)
    {
        var khBonus = _khBonuses.Find(x => x.Camp == camp && x.Category == (byte)category && x.OrderByCategory == (byte)level);
        if (khBonus == null)
        {
            UnityEngine.Debug.LogError($"Not Found Target KnowhowBonus On FreeMode");
            return false;
        }
        if (!khBonus.IsNotBuy)
        {
            UnityEngine.Debug.LogError($"Is Not Buy: false");
            return false;
        }
        if (!IsOwnedPreviousStepKhBonus(khBonus, true))
        {
            UnityEngine.Debug.LogError($"##### IsOwnedPreviousStepKhBonus: false");
            return false;
        }
        khBonus.BuyKnowhowBonusFM();
        _purcahsedInfoForKnowhowBonus[khBonus.UID] = khBonus.PurchaseStatus;
        return true;
    }


}
