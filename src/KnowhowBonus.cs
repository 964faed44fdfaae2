/*
 * Holds one purchasable know-how bonus built from a table row looked up by uid, and tracks whether
 * it is unbought, bought or owned. The constructor copies costs, requirements, category placement
 * and three signed parameters. The type-specific getters and the localized description then read
 * those parameters according to the bonus type. Purchase and refund methods move the status only
 * along allowed transitions, and HasValidAndOwned lets callers match a held bonus by camp,
 * category and order.
 */
using UnityEngine;

public class KnowhowBonus
{
    private int _uid;
    private string _uName;

    private CampType _camp;
    private int _costCampToken;
    private int _costGoldToken;
    private FameTier _needTier;
    /// <summary>
    /// Required levels in constructor order needOper, needServ, needFood, read by GetNeedAbilLVs
    /// through the ability enum's integer value.
    /// </summary>
    private byte[] _needAbilLVs;

    private byte _category;
    private byte _orderByCategory;

    private KhBonusType _khBonusType;
    private sbyte[] _params;

    private string _strName;
    private string _strDesc;
    private string _iconImgName;

    private KhBuyStatus _buyStatus;

    private enum KhBuyStatus : int
    {
        NOT_BUY = 1
        ,
        BOUGHT = 2
        ,
        OWNED = 3
    }

    public int UID => _uid;
    public CampType Camp => _camp;
    public int CostCampToken => _costCampToken;
    public int CostGoldToken => _costGoldToken;
    public FameTier NeedFameTier => _needTier;

    /// <summary>
    /// NONE yields 0 without touching the array; any other value indexes _needAbilLVs directly, so
    /// it must fall within its three entries.
    /// </summary>
    public byte GetNeedAbilLVs(AbilityType refAbilType) => (refAbilType != AbilityType.NONE) ? _needAbilLVs[(int)refAbilType] : (byte)0;

    public KhBonusType KhBonusType => _khBonusType;

    public byte Category => _category;
    public byte OrderByCategory => _orderByCategory;

    public string IconImgName => _iconImgName;
    public byte PurchaseStatus => (byte)_buyStatus;
    /// <summary>
    /// True for both the bought and the owned state; only NOT_BUY counts as unavailable.
    /// </summary>
    public bool IsBonusAvailable => (IsBought || IsOwned);

    /// <summary>
    /// MOUNTAIN and SEASIDE names get an emblem tag prepended to the localized text; any other camp
    /// gets the plain text, which L10N_Name_FM returns for every camp.
    /// </summary>
    public string L10N_Name
    {
        get
        {
            switch (_camp)
            {
                case CampType.MOUNTAIN:
                                    return "[EMBLEM_M] " + Localization.Get(_strName);

                case CampType.SEASIDE:
                                    return "[EMBLEM_S] " + Localization.Get(_strName);

                default:
                                    return Localization.Get(_strName);
            }
        }
    }
    public string L10N_Name_FM => Localization.Get(_strName);
    /// <summary>
    /// Fills the localized description's placeholders with values from
    /// GetArgsForL10nDescByBonusType; BT_SUP_FX, INC_TIP_RATIO and R_DOUBT_BONUS use the text
    /// unformatted, and unlisted types give an empty string.
    /// </summary>
    public string L10N_Desc
    {
        get
        {
            switch (_khBonusType)
            {
                case KhBonusType.VISITOR:
                                    return string.Format(Localization.Get(_strDesc)
                                                                                    , GetArgsForL10nDescByBonusType(paramNumber: 1));

                case KhBonusType.DOUBT_MAX:
                                    return string.Format(Localization.Get(_strDesc)
                                                                                    , GetArgsForL10nDescByBonusType(paramNumber: 1));

                case KhBonusType.BT_SUP_FX:
                                    return Localization.Get(_strDesc);

                case KhBonusType.FACIL_BONUS:
                                    // Turns the percent offset into a multiplier: with _params[2]
                                    // of 25, argument 3 is 125 and the ratio becomes 1.25, shown
                                    // next to _params[1].
                                    float adaptedFacilBonusRatio = GetArgsForL10nDescByBonusType(paramNumber: 3) * 0.01f;
                                    return string.Format(Localization.Get(_strDesc)
                                                                                    , GetArgsForL10nDescByBonusType(paramNumber: 2), adaptedFacilBonusRatio);

                case KhBonusType.DOUBLE_TIP:
                                    return string.Format(Localization.Get(_strDesc)
                                                                                    , GetArgsForL10nDescByBonusType(paramNumber: 1));

                case KhBonusType.INC_TIP_RATIO:
                                    return Localization.Get(_strDesc);

                case KhBonusType.R_DOUBT_BONUS:
                                    return Localization.Get(_strDesc);

                default:
                                    return "";
            }
        }
    }

    #region ========== Behaviours ==========
    /// <summary>
    /// Maps a one-based argument number to a parameter slot: 2 reads _params[1], 3 reads _params[2]
    /// (offset by 100 for FACIL_BONUS), and anything else reads _params[0].
    /// </summary>
    private int GetArgsForL10nDescByBonusType(sbyte paramNumber)
    {
        switch (paramNumber)
        {
            case 2:
                            return _params[1];

            case 3:
                            return (_khBonusType == KhBonusType.FACIL_BONUS)
                                                                    ? (100 + _params[2])
                                                                    : _params[2];
            // For DOUBT_MAX the first parameter is a percentage of the default maximum, multiplied
            // before the integer division: with a default of 200 and _params[0] of 15 the result
            // is 200*15/100 = 30.
            default:    // 기본 혹은 case 1:
                            return (_khBonusType == KhBonusType.DOUBT_MAX)
                                                                    ? (DIConstants.DefaultDoubtMAX * _params[0] / 100)
                                                                    : _params[0];
        }
    }
    #endregion ========== Behaviours end ==========

    #region ========== Constructor(s) & Init ========== 
    public KnowhowBonus(int uid)
    {
        KnowhowBonusData baseData = TableDataManager.Instance.FindKnowhowBonusData(uid);
        // When the uid has no table row, the constructor logs and stops, leaving every field at
        // its default.
        if (baseData == null)
        {
            Debug.Log(string.Format("Failed To Find KnowhowBonus BaseData - {0}", uid));
            return;
        }

        _uid = baseData.uid;
        _uName = baseData.uName;

        _camp = baseData.camp;
        _costCampToken = baseData.costCamp;
        _costGoldToken = baseData.costGold;
        _needTier = baseData.needFTier;
        _needAbilLVs = new byte[] { baseData.needOper, baseData.needServ, baseData.needFood };

        _category = baseData.category;
        _orderByCategory = baseData.upgOrder;

        _khBonusType = baseData.kbType;

        _params = new sbyte[]
        {
            baseData.paramA, baseData.paramB, baseData.paramC
        };

        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _iconImgName = baseData.iconImgName;

        // Every bonus starts unbought until SetBuyStatus or a purchase method changes it.
        _buyStatus = KhBuyStatus.NOT_BUY;       // 초기화
    }

    /// <summary>
    /// Accepts a byte such as one produced by PurchaseStatus; a value with no matching status, for
    /// example 0 or 4, is logged as an error and falls back to NOT_BUY.
    /// </summary>
    public void SetBuyStatus(byte statusInfo)
    {
        if (System.Enum.IsDefined(typeof(KhBuyStatus), (int)statusInfo))
        {
            _buyStatus = (KhBuyStatus)statusInfo;
        }
        else
        {
            Debug.LogError("ERROR - Not Definded Enum For KnowhowBuyStatus");
            _buyStatus = KhBuyStatus.NOT_BUY;
        }
    }
    #endregion ========== Constructor(s) & Init end ========== 

    /// <summary>
    /// Only NOT_BUY moves to BOUGHT; calls in any other state do nothing.
    /// </summary>
    public void BuyKnowhowBonus()
    {
        // 미구매 상태에서만 구매 기능 작동
        if (_buyStatus != KhBuyStatus.NOT_BUY)
        {
            return;
        }

        // 구매 데이터 갱신
        _buyStatus = KhBuyStatus.BOUGHT;

        Debug.Log("***** Buy KnowhowBonus - " + L10N_Name);
    }
    /// <summary>
    /// Same guard as BuyKnowhowBonus but goes straight to OWNED, which RefundKnowhowBonus cannot
    /// undo because it only returns BOUGHT to NOT_BUY.
    /// </summary>
    public void BuyKnowhowBonusFM()
    {
        // 미구매 상태에서만 구매 기능 작동
        if (_buyStatus != KhBuyStatus.NOT_BUY)
        {
            return;
        }

        // 구매 데이터 갱신
        _buyStatus = KhBuyStatus.OWNED;
    }
    public void RefundKnowhowBonus()
    {
        // 구매상태에서만 환불 기능 작동
        if (_buyStatus != KhBuyStatus.BOUGHT)
        {
            return;
        }

        // 구매 데이터 갱신
        _buyStatus = KhBuyStatus.NOT_BUY;

        Debug.Log("***** Refund KnowhowBonus - " + L10N_Name);
    }
    public bool IsBought => (_buyStatus == KhBuyStatus.BOUGHT);
    public bool IsOwned => (_buyStatus == KhBuyStatus.OWNED);
    public bool IsNotBuy => (_buyStatus == KhBuyStatus.NOT_BUY);

    /// <summary>
    /// With isOnFM set, BOUGHT and OWNED both pass the status check; without it only OWNED does.
    /// Camp, category and order must then all match to return true.
    /// </summary>
    public bool HasValidAndOwned(byte refCategory, byte refOrder, CampType refCamp, bool isOnFM = false)
    {
        if (isOnFM && _buyStatus == KhBuyStatus.NOT_BUY)
        {
            return false;
        }
        else if (!isOnFM && _buyStatus != KhBuyStatus.OWNED)
        {
            return false;
        }

        if (_camp != refCamp)
        {
            return false;
        }
        if (refCategory != _category)
        {
            return false;
        }
        if (refOrder != _orderByCategory)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each typed getter returns its parameters only when _khBonusType matches and zeros otherwise,
    /// so a zero result cannot tell a wrong type from a zero parameter.
    /// </summary>
    public (sbyte, sbyte, sbyte) GetParamsOnVisitorType
        => _khBonusType == KhBonusType.VISITOR ? (_params[0], _params[1], _params[2]) : ((sbyte)0, (sbyte)0, (sbyte)0);

    public sbyte GetParamOnDoutbMaxType
        => (_khBonusType == KhBonusType.DOUBT_MAX) ? (_params[0]) : (sbyte)0;

    public sbyte GetParamOnBtSupFxType
        => (_khBonusType == KhBonusType.BT_SUP_FX) ? (_params[0]) : (sbyte)0;

    /// <summary>
    /// For FACIL_BONUS, _params[0] is compared against the given value; other bonus types never
    /// match.
    /// </summary>
    public bool IsFacilBonusTypeAndMatchedFacilType(sbyte sbyteFacilType)
    {
        if (_khBonusType != KhBonusType.FACIL_BONUS)
        {
            return false;
        }

        return sbyteFacilType == _params[0];
    }

    public sbyte GetParamOnDoubleTip => (_khBonusType == KhBonusType.DOUBLE_TIP) ? _params[0] : (sbyte)0;

    /// <summary>
    /// Returns a pair of -1 instead of zeros for other types, and gives the raw _params[2] without
    /// the +100 offset that the description applies.
    /// </summary>
    public (sbyte, sbyte) GetParamsOnFacilBonusType =>
           _khBonusType == KhBonusType.FACIL_BONUS ? (_params[1], _params[2]) : (((sbyte)-1), ((sbyte)-1));

    public sbyte GetParamOnDoubtBonusType => (_khBonusType == KhBonusType.R_DOUBT_BONUS) ? (_params[0]) : (sbyte)0;
}
