/*
 * Fills a detail panel for one board space (a room or a facility slot) and runs its buy and refund
 * buttons. Show is the single entry point: it clears the panel, then fills the stat rows, the
 * purchase conditions and costs, the button states, the tile card with its step tags, and the
 * weighted Hpn list, and finally stores the space. The stored space is what RefreshInfoAfterTrade
 * redraws and what the two click handlers act on. Clicking a step tag redraws only the tile card
 * through SetInnTileCardInfoByClickTag. Most values are read from TileSpace, TableDataManager and
 * InnTileManager, which this class reads but does not own.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoardTileDetail : MonoBehaviour
{

    /// <summary>
    /// Upgrade tweeners. PlayNewPurchasableCard plays at most one of them per call.
    /// </summary>
    [SerializeField] private UITweener[] _twUpgrades;
    [SerializeField] private BoardTileDetailCard _tileCard;
    /// <summary>
    /// One tag per upgrade step, indexed from 0. Tags beyond the space's step count are hidden, and
    /// a clicked tag is highlighted by its 1-based step number minus one.
    /// </summary>
    [SerializeField] private BoardTileTierTag[] _tileGradeTags;
    [SerializeField] private UITable _tableTags;

    /// <summary>
    /// Indices 3, 4 and 5 of this array and of the two below it hold the oper, serv and food rows
    /// that SetAndShowValues fills.
    /// </summary>
    [SerializeField] private UILabel[] _labelValues;    // order gold/fame/doubt
    [SerializeField] private UILabel[] _labelValueVars; // order gold/fame/doubt
    [SerializeField] private UISprite[] _imgValueIcons; // order gold/fame/doubt
    [SerializeField] private UILabel _labelBonusName;
    [SerializeField] private GameObject _costInfoObj;
    [SerializeField] private UILabel _labelCostAllToken;
    [SerializeField] private UISprite _imgCostAllToken;
    [SerializeField] private UILabel _labelCostCampToken;
    [SerializeField] private UISprite _imgCostCampToken;
    [SerializeField] private UITable _tableCost;

    [SerializeField] private GameObject _objCondition;
    [SerializeField] private UITable _tableCondition;
    [SerializeField] private UIFameTierIcon _fameCondition;
    /// <summary>
    /// Indices 0, 1 and 2 are the oper, serv and food level requirements. ShowConditionInfos and
    /// both SetConditionLabelsColor overloads rely on this order.
    /// </summary>
    [SerializeField] private UISprite[] _imgAbilConditions;
    [SerializeField] private UILabel[] _labelAbilConditions;

    [SerializeField] private BoardTileStatGraph _statGraphCur;
    [SerializeField] private BoardTileStatGraph _statGraphNext;

    [SerializeField] private UIButton _btnExpand;
    [SerializeField] private UILabel _labelExpandBtn;
    [SerializeField] private UIButton _btnRefund;

    /// <summary>
    /// The space currently shown. Show sets it, ResetContents clears it, and RefreshInfoAfterTrade
    /// and the two click handlers read it. It stays null until the first Show.
    /// </summary>
    private TileSpace _refSpace;

    // Conponent UnityFuncs
    #region
    private void Awake()
    {
    }
    #endregion



    /// <summary>
    /// Redraws the whole panel for refSpace. The steps run in a fixed order: reset, bonus label,
    /// stat values, purchase conditions, buttons, tile card, Hpn list, and table layout.
    /// </summary>
    public void Show(TileSpace refSpace)
    {
        gameObject.SetActive(true);
        // ResetContents sets _refSpace to null, so the new space can only be stored after this
        // call, as is done further down.
        ResetContents();

        //부가효과 명 
        _labelBonusName.text = refSpace.IsRoomSpace
            ? Localization.Get("STRSYS_UI_BOARDTILE_FACIL_MAINBONUS", true)
            : Localization.Get("STRSYS_UI_BOARDTILE_FACIL_SUBBONUS", true);

        // Values 세팅
        SetAndShowValues(refSpace);

        // 도전/구매 조건에 대한 정보
        ShowInfosForPurchase(refSpace);

        // 구매/환불 버튼 상태
        SetupBuySellBtnsInfo(refSpace);

        // 타일 카드 정보
        SetInnTileCardInfo(refSpace);

        // Stored after every fill step. It must stay below ResetContents, which would otherwise
        // wipe it.
        _refSpace = refSpace;

        //히스토리에 추가되어 있는 HPN정보 생성
        string innTileUID;
        // The Hpn list follows the purchasable tile when one exists and the installed tile
        // otherwise. When neither exists, the name passed on is null.
        if (refSpace.IsRoomSpace)
        {
            innTileUID = refSpace.PurchasableRoomTile == null ? refSpace.CurSetRoomTile?.UName : refSpace.PurchasableRoomTile.UName;
        }
        else
        {
            innTileUID = refSpace.PurchasableFacilTile == null ? refSpace.CurSetFacilTile?.UName : refSpace.PurchasableFacilTile.UName;
        }
        ShowHpnInfos(innTileUID, refSpace.CampType);

        // UITable 재배치
        _tableCost.Reposition();
        // Both tables are laid out again once all their children have been shown or hidden above,
        // so hidden rows leave no gaps.
        _tableCondition.Reposition();
    }



    /// <summary>
    /// Shows what buying needs, but only while the space has something purchasable this week;
    /// otherwise the whole condition block is hidden.
    /// </summary>
    private void ShowInfosForPurchase(TileSpace refSpace)
    {
        if (refSpace.HasPurchasableThisWeek == false)
        {
            _objCondition.SetActive(false);
            return;
        }
        _objCondition.SetActive(true);

        // From here on, the purchasable room or facility tile (whichever matches IsRoomSpace) is
        // read without a null check. The code relies on HasPurchasableThisWeek being true only
        // when that tile exists.
        CampType camp = refSpace.CampType;
        FameTier fameTier = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedFameTier : refSpace.PurchasableFacilTile.NeedFameTier;
        int opLv = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedOperLv : refSpace.PurchasableFacilTile.NeedOperLv;
        int serLv = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedServLv : refSpace.PurchasableFacilTile.NeedServLv;
        int fodLv = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedFoodLv : refSpace.PurchasableFacilTile.NeedFoodLv;
        int costCampToken = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.CostCampToken : refSpace.PurchasableFacilTile.CostCampToken;
        int costGoldToken = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.CostGoldToken : refSpace.PurchasableFacilTile.CostGoldToken;

        // The array order oper, serv, food must match _imgAbilConditions and _labelAbilConditions.
        ShowConditionInfos(camp, fameTier, new int[] { opLv, serLv, fodLv });
        ShowCostInfos(camp, costCampToken, costGoldToken);

        //잔액 부족 표시에 대한 로직
        if (refSpace.IsRoomSpace)
        {
            SetConditionLabelsColor(refSpace.PurchasableRoomTile);
        }
        else
        {
            SetConditionLabelsColor(refSpace.PurchasableFacilTile);
        }
    }


    /// <summary>
    /// Fills the tile card and the row of step tags. GetTierAndLevel*.Item1 is used as the 1-based
    /// step and Item2 as the level within that step, which runs up to 3.
    /// </summary>
    private void SetInnTileCardInfo(TileSpace refSpace)
    {
        // 0 for a room space and 1 for a facility space. The card receives this as its object
        // type.
        int objType = refSpace.IsRoomSpace ? 0 : 1;
        // -- HAS CUR INN TILE -- //
        string curTileName = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.L10N_Name : refSpace.CurSetFacilTile?.L10N_Name;
        string curTileDesc = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.L10N_Desc : refSpace.CurSetFacilTile?.L10N_Desc;
        string curTileUIName = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.UName : refSpace.CurSetFacilTile?.UName;
        string curModelResName = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.PrefabName : refSpace.CurSetFacilTile?.PrefabName;

        int curTierNum = refSpace.GetTierAndLevelOfSet.Item2;
        // Only rooms show a capacity icon and value here. Facilities get their bonus values
        // further down.
        string curCapacityIconName = refSpace.IsRoomSpace ? DICommonResourceNames.SpriteName_CapacityIcon : "";
        string curCaCapacity = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.Capacity.ToString() : "";

        // -- HAS UPGRADABLE INN TILE -- //
        string nextTileName = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.L10N_Name : refSpace.PurchasableFacilTile?.L10N_Name;
        string nextTileDesc = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.L10N_Desc : refSpace.PurchasableFacilTile?.L10N_Desc;
        string nextTileUIName = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.UName : refSpace.PurchasableFacilTile?.UName;
        string nextModelResName = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.PrefabName : refSpace.PurchasableFacilTile?.PrefabName;

        int nextTierNum = refSpace.GetTierAndLevelOfPurchasable.Item2;
        string nextCapacityIconName = refSpace.IsRoomSpace ? DICommonResourceNames.SpriteName_CapacityIcon : "";
        string nextCaCapacity = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.Capacity.ToString() : "";

        // -- ELSE -- //
        string bonusIconName = "";
        string bonusDiffStat = "";
        string iconName = "";
        // Slot 0 is the current level and slot 1 the next level shown on the card. -1 means that
        // side has no level.
        int[] tierAndOj = { -1, -1 };//tier, Obj





        // 업그레이드 가능 타일이 있을 때.
        if (refSpace.IsRoomSpace)
        {
            // For rooms the bonus is simply the purchasable tile's capacity. It is an empty string
            // when there is no purchasable room.
            bonusIconName = nextCapacityIconName;
            bonusDiffStat = nextCaCapacity;
        }
        else
        {
            // A facility at level 3 shows its own bonus. At lower levels the bonus is read from
            // the table entry found at UID + (3 − level): level 1 adds 2 and level 2 adds 1.
            if (nextTierNum == 3)
            {
                bonusIconName = refSpace.IsRoomSpace ? nextCapacityIconName : refSpace.PurchasableFacilTile?.BonusIconName;
                bonusDiffStat = refSpace.IsRoomSpace ? nextCaCapacity : refSpace.PurchasableFacilTile.StrBonusDiffDesc;
            }
            else if (refSpace.PurchasableFacilTile != null)
            {
                FacilTileData facilTile = TableDataManager.Instance.FindFacilTileData(refSpace.PurchasableFacilTile.UID + (3 - nextTierNum));

                bonusIconName = facilTile?.bonusIconName;
                bonusDiffStat = facilTile?.strBonusDiffDesc;
            }
        }

        //내부타일이 비어있는상태에서 구매 가능
        if (refSpace.HasCurInnTile == false)
        {
            tierAndOj[0] = curTierNum;
            tierAndOj[1] = nextTierNum;

            FacilTileData facilTileIcon = TableDataManager.Instance.FindFacilTileData(refSpace.PurchasableFacilTile?.UName);
            // The table entry looked up above is read only on facility spaces. Rooms always use
            // the bed icon.
            iconName = refSpace.IsRoomSpace ? "common_icon_bed" : "icon_" + facilTileIcon.iconImgName;

            _tileCard.SetCard(nextTileUIName, nextModelResName, objType, iconName
                             , nextTileName, nextTileDesc, tierAndOj, bonusIconName, bonusDiffStat);

            _tileCard.SetState(2);
        }
        else
        { //내부타일에 타일이 있다면.

            //구매 가능한 타일이 있다면.
            if (refSpace.HasPurchasableThisWeek == true)
            {
                //구매 가능한 타일이 있지만.
                if (curModelResName != nextModelResName)
                { //Obj가 다르다면.. 다른 타일
                    FacilTileData facilTileIcon = TableDataManager.Instance.FindFacilTileData(refSpace.PurchasableFacilTile?.UName);
                    iconName = refSpace.IsRoomSpace ? "common_icon_bed" : "icon_" + facilTileIcon.iconImgName;

                    tierAndOj[0] = -1;
                    tierAndOj[1] = nextTierNum;

                    _tileCard.SetCard(nextTileUIName, nextModelResName, objType, iconName
                                     , nextTileName, nextTileDesc, tierAndOj, bonusIconName, bonusDiffStat);

                    _tileCard.SetState(2);
                }
                else
                { //Obj가 같다면.. 상위 타일

                    FacilTileData facilTileIcon = TableDataManager.Instance.FindFacilTileData(refSpace.PurchasableFacilTile?.UName);
                    iconName = refSpace.IsRoomSpace ? "common_icon_bed" : "icon_" + facilTileIcon.iconImgName;

                    tierAndOj[0] = curTierNum;
                    tierAndOj[1] = nextTierNum;

                    _tileCard.SetCard(nextTileUIName, nextModelResName, objType, iconName
                                     , nextTileName, nextTileDesc, tierAndOj, bonusIconName, bonusDiffStat);

                    _tileCard.SetState(1);
                }
            }
            else
            { // 구매 가능한 항목이 없다면, 현재 설치된 정보를 노출
                FacilTileData facilTileIcon = TableDataManager.Instance.FindFacilTileData(refSpace.CurSetFacilTile?.UName);
                iconName = refSpace.IsRoomSpace ? "common_icon_bed" : "icon_" + facilTileIcon.iconImgName;

                tierAndOj[0] = curTierNum;
                if (!refSpace.IsRoomSpace)
                {
                    if (curTierNum == 3)
                    {
                        curCapacityIconName = refSpace.CurSetFacilTile?.BonusIconName;
                        curCaCapacity = refSpace.CurSetFacilTile.StrBonusDiffDesc;
                    }
                    else if (refSpace.CurSetFacilTile != null)
                    {
                        FacilTileData facilTile = TableDataManager.Instance.FindFacilTileData(refSpace.CurSetFacilTile.UID + (3 - curTierNum));
                        curCapacityIconName = facilTile?.bonusIconName;
                        curCaCapacity = facilTile?.strBonusDiffDesc;
                    }
                }
                _tileCard.SetCard(curTileUIName, curModelResName, objType, iconName
                                 , curTileName, curTileDesc, tierAndOj, curCapacityIconName, curCaCapacity);

                _tileCard.SetState(1);
            }
        }

        // InnTileUIDList holds three entries per step. For example, 9 UIDs give 3 steps, and tags
        // from index 3 up are hidden.
        int maxUpgradableStep = refSpace.InnTileUIDList.Length / 3;                         //UI 단계수
        // The highlighted step is the purchasable tile's step when one exists, otherwise the
        // installed tile's step.
        int curCanUpgradableStep = refSpace.HasPurchasableThisWeek ?
            refSpace.GetTierAndLevelOfPurchasable.Item1
            : refSpace.GetTierAndLevelOfSet.Item1;                   // Current Step


        for (int g = 0; g < _tileGradeTags.Length; g++)
        {
            // With maxUpgradableStep 2, tags 0 and 1 stay active and tag 2 and above are hidden.
            if (g > maxUpgradableStep - 1)
            {
                _tileGradeTags[g].gameObject.SetActive(false);
                continue;
            }
            _tileGradeTags[g].gameObject.SetActive(true);

            // This is the current step's tag, given kind 1. Every tag's callback redraws the card
            // for the clicked step number.
            if (curCanUpgradableStep - 1 == g)
            {
                _tileGradeTags[g].SetSelect(true);
                _tileGradeTags[g].SetTag(1, maxUpgradableStep, (n) => { SetInnTileCardInfoByClickTag(n, refSpace); });

                // On a facility's current step, the effect appears only when nothing is
                // purchasable and the installed tile is at level 3. InnTileUIDList[(g + 1) * 3 -
                // 1] is the step's last entry, for example index 2 for g = 0 and index 5 for g =
                // 1.
                if (!refSpace.IsRoomSpace && (refSpace.HasPurchasableThisWeek == false && refSpace.GetTierAndLevelOfSet.Item2 == 3))
                {
                    //이펙트 표시
                    FacilTileData effectTile = TableDataManager.Instance.FindFacilTileData(refSpace.InnTileUIDList[(g + 1) * 3 - 1]);
                    _tileGradeTags[g].ShowEffect(effectTile.bonusIconName);
                }
            }
            else if (curCanUpgradableStep - 1 > g)
            {
                _tileGradeTags[g].SetSelect(false);
                _tileGradeTags[g].SetTag(0, maxUpgradableStep, (n) => { SetInnTileCardInfoByClickTag(n, refSpace); });

                if (!refSpace.IsRoomSpace)
                {
                    //이펙트 표시
                    FacilTileData effectTile = TableDataManager.Instance.FindFacilTileData(refSpace.InnTileUIDList[(g + 1) * 3 - 1]);
                    _tileGradeTags[g].ShowEffect(effectTile.bonusIconName);
                }
            }
            else
            {
                _tileGradeTags[g].SetSelect(false);
                // Later steps get kind 2 while they are within UnlockStep / 3 steps, and kind 3
                // after that. For example, UnlockStep 6 gives 6 / 3 − 1 = 1, so tags 0 and 1 get
                // kind 2.
                if ((refSpace.UnlockStep / 3 - 1) >= g)
                {
                    _tileGradeTags[g].SetTag(2, maxUpgradableStep, (n) => { SetInnTileCardInfoByClickTag(n, refSpace); });
                }
                else
                {
                    _tileGradeTags[g].SetTag(3, maxUpgradableStep, (n) => { SetInnTileCardInfoByClickTag(n, refSpace); });
                }
            }
        }
        _tableTags.Reposition();
    }

    /// <summary>
    /// Redraws the card for the step the player clicked. nTierIndex is treated as a 1-based step
    /// number, so step 1 reads InnTileUIDList[2] and highlights tag 0.
    /// </summary>
    private void SetInnTileCardInfoByClickTag(int nTierIndex, TileSpace refSpace)
    {
        int objType = refSpace.IsRoomSpace ? 0 : 1;

        //현재값
        (int, int) curTierAndLv = refSpace.HasPurchasableThisWeek == false ? refSpace.GetTierAndLevelOfSet : refSpace.GetTierAndLevelOfPurchasable;
        int curTier = curTierAndLv.Item1;
        int curLevel = curTierAndLv.Item2;

        int[] tierAndOj = { -1, -1 };

        string iconName, tileName, tileDesc, tileUIName, modelResName, bonusIconName, bonusDiffStat;

        if (refSpace.IsRoomSpace)
        {
            // nTierIndex * 3 - 1 picks the last of the step's three entries. For example, step 2
            // reads index 5.
            RoomTileData nextRoomTile = TableDataManager.Instance.FindRoomTileData(refSpace.InnTileUIDList[nTierIndex * 3 - 1]);
            iconName = "common_icon_bed";
            tileName = Localization.Get(nextRoomTile.strName, true);
            tileDesc = Localization.Get(nextRoomTile.strDesc, true);
            tileUIName = nextRoomTile.uName;
            modelResName = nextRoomTile.prefabName;
            bonusIconName = DICommonResourceNames.SpriteName_CapacityIcon;
            bonusDiffStat = nextRoomTile.capacity.ToString();
        }
        else
        {
            FacilTileData nextFacilTile = TableDataManager.Instance.FindFacilTileData(refSpace.InnTileUIDList[nTierIndex * 3 - 1]);
            iconName = "icon_" + nextFacilTile.iconImgName;
            tileName = Localization.Get(nextFacilTile.strName, true);
            tileDesc = Localization.Get(nextFacilTile.strDesc, true);
            tileUIName = nextFacilTile.uName;
            modelResName = nextFacilTile.prefabName;
            bonusIconName = nextFacilTile.bonusIconName;
            bonusDiffStat = Localization.Get(nextFacilTile.strBonusDiffDesc, true);
            // The Hpn key depends on the current difficulty. Any difficulty other than NORMAL,
            // HARD and EASY falls back to the easy key.
            DifficultyType diffType = RecordDataManager.Instance.GetCurDifficulty;
            FacilityHpns nFacilityHpn;
            switch (diffType)
            {
                case DifficultyType.NORMAL:
                    nFacilityHpn = TableDataManager.Instance.FindFacilityHpn(nextFacilTile.hpnKeyNormal);
                    break;
                case DifficultyType.HARD:
                    nFacilityHpn = TableDataManager.Instance.FindFacilityHpn(nextFacilTile.hpnKeyHard);
                    break;
                case DifficultyType.EASY:
                    nFacilityHpn = TableDataManager.Instance.FindFacilityHpn(nextFacilTile.hpnKeyEasy);
                    break;
                default:
                    nFacilityHpn = TableDataManager.Instance.FindFacilityHpn(nextFacilTile.hpnKeyEasy);
                    break;
            }


            //elements
            System.Collections.Generic.List<HappeningCaseData> elements = new System.Collections.Generic.List<HappeningCaseData>();

            // Without Hpn data an error is logged and the card's Hpn list is left as it was.
            if (nFacilityHpn == null)
            {
                Debug.LogError("No HpnCaseData in #Tile : " + nextFacilTile.uName);
            }
            else
            {
                // Each of the four slots is added only if its weight is positive and its name is
                // non-empty, so the list can hold anywhere from 0 to 4 cases. No weights are
                // passed on here, unlike ShowHpnInfos.
                if (nFacilityHpn.hpnWt1 > 0 && !string.IsNullOrEmpty(nFacilityHpn.hpnUName1))
                {
                    var targetData = TableDataManager.Instance.FindHappeningCaseData(nFacilityHpn.hpnUName1);
                    elements.Add(targetData);
                }
                if (nFacilityHpn.hpnWt2 > 0 && !string.IsNullOrEmpty(nFacilityHpn.hpnUName2))
                {
                    var targetData = TableDataManager.Instance.FindHappeningCaseData(nFacilityHpn.hpnUName2);
                    elements.Add(targetData);
                }
                if (nFacilityHpn.hpnWt3 > 0 && !string.IsNullOrEmpty(nFacilityHpn.hpnUName3))
                {
                    var targetData = TableDataManager.Instance.FindHappeningCaseData(nFacilityHpn.hpnUName3);
                    elements.Add(targetData);
                }
                if (nFacilityHpn.hpnWt4 > 0 && !string.IsNullOrEmpty(nFacilityHpn.hpnUName4))
                {
                    var targetData = TableDataManager.Instance.FindHappeningCaseData(nFacilityHpn.hpnUName4);
                    elements.Add(targetData);
                }

                _tileCard.SetHpnCardsList(elements.ToArray(), null, refSpace.CampType, tileUIName);
            }
        }

        int condType = 0;
        // A clicked step below the current step shows level 3 with state 0. The current step shows
        // its levels with state 1. A higher step shows no levels with state 2. For example, if the
        // current level is 2 and something is purchasable, the card gets {1, 2}.
        if (nTierIndex < curTier)
        {
            tierAndOj = new int[] { 3, -1 };
            condType = 0;
        }
        else if (nTierIndex == curTier)
        {
            tierAndOj = refSpace.HasPurchasableThisWeek == true ? new int[] { curLevel - 1, curLevel } : new int[] { curLevel, -1 };
            condType = 1;
        }
        else
        {
            tierAndOj = new int[] { -1, -1 };
            condType = 2;
        }

        _tileCard.SetCard(tileUIName, modelResName, objType, iconName
                  , tileName, tileDesc, tierAndOj, bonusIconName, bonusDiffStat);

        _tileCard.SetState(condType);

        //선택 표시 숨기기
        for (int i = 0; i < _tileGradeTags.Length; i++)
        {
            _tileGradeTags[i].SetSelect(false);
        }
        _tileGradeTags[nTierIndex - 1].SetSelect(true);
    }

    /// <summary>
    /// Fills the value rows with the installed tile on the base label and the purchasable tile on
    /// the variation label. The row indices are 0 gold, 1 fame, 2 doubt, 3 oper, 4 serv and 5 food.
    /// </summary>
    private void SetAndShowValues(TileSpace refSpace)
    {

        bool isUpdatable = refSpace.HasPurchasableThisWeek;
        bool hasCurRoom = refSpace.CurSetRoomTile != null;
        bool hasUpgrdRoom = refSpace.PurchasableRoomTile != null;
        bool hasCurFacil = refSpace.CurSetFacilTile != null;
        bool hasUpgrdFacil = refSpace.PurchasableFacilTile != null;


        // 기본 상태로 초기화
        for (int i = 0; i < _labelValues.Length; i++)
        {
            // The parent rows were hidden by ResetContents and are turned back on here. Variation
            // labels stay hidden when nothing is purchasable. Otherwise the loop at the end
            // decides.
            _labelValues[i].transform.parent.gameObject.SetActive(true);

            if (isUpdatable == false) _labelValueVars[i].gameObject.SetActive(false);
        }

        _imgValueIcons[0].spriteName = DICommonResourceNames.SpriteName_GoldIcon;
        // Gold는 호스트 시설여부와 무관
        if (refSpace.IsRoomSpace)
        {
            // A missing tile falls back to a {0, 0} range. The hasCur and hasUpgrd flags still
            // decide whether "-" or an empty string is shown.
            byte[] gold = refSpace.CurSetRoomTile?.ChargeRange ?? new byte[2] { 0, 0 };
            SetLabelValues(0, hasCurRoom, gold[0], gold[1]);
            byte[] golddd = refSpace.PurchasableRoomTile?.ChargeRange ?? new byte[2] { 0, 0 };
            SetLabelValueVars(0, hasUpgrdRoom, golddd[0], golddd[1]);
        }
        else
        {
            byte[] gold = refSpace.CurSetFacilTile?.ChargeRange ?? new byte[2] { 0, 0 };
            SetLabelValues(0, hasCurFacil, gold[0], gold[1]);
            byte[] golddd = refSpace.PurchasableFacilTile?.ChargeRange ?? new byte[2] { 0, 0 };
            SetLabelValueVars(0, hasUpgrdFacil, golddd[0], golddd[1]);
        }

        // Index 1 picks the mountain variant of the fame and doubt icons, and 0 every other camp.
        int camp = refSpace.CampType == CampType.MOUNTAIN ? 1 : 0;
        // The fame and doubt icons both use the camp index computed above.
        _imgValueIcons[1].spriteName = DICommonResourceNames.SpriteName_FameIcon_Color[camp];
        if (refSpace.IsRoomSpace)
        {
            byte[] fame = refSpace.CurSetRoomTile?.FameRange ?? new byte[2] { 0, 0 };
            SetLabelValues(1, hasCurRoom, fame[0], fame[1]);
            byte[] fameee = refSpace.PurchasableRoomTile?.FameRange ?? new byte[2] { 0, 0 };
            SetLabelValueVars(1, hasUpgrdRoom, fameee[0], fameee[1]);
        }
        else
        {
            byte[] fame = refSpace.CurSetFacilTile?.FameRange ?? new byte[2] { 0, 0 };
            SetLabelValues(1, hasCurFacil, fame[0], fame[1]);
            byte[] fameee = refSpace.PurchasableFacilTile?.FameRange ?? new byte[2] { 0, 0 };
            SetLabelValueVars(1, hasUpgrdFacil, fameee[0], fameee[1]);
        }


        _imgValueIcons[2].spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[camp];
        if (refSpace.IsRoomSpace)
        {
            if (refSpace.CurSetRoomTile != null)
            {
                byte[] tmpDrop = refSpace.CurSetRoomTile.DoubtInfos;
                // DoubtInfos is printed as the larger and then the smaller drop, followed by a
                // percent. For example, {2, 5, 30} becomes "-5 ~ -2 (30%)".
                _labelValues[2].text = string.Format("-{0} ~ -{1} ({2}%)", tmpDrop[1], tmpDrop[0], tmpDrop[2]);
            }
            else _labelValues[2].text = "-";

            if (refSpace.PurchasableRoomTile != null)
            {
                byte[] tmpDrop = refSpace.PurchasableRoomTile.DoubtInfos;
                _labelValueVars[2].text = string.Format("-{0} ~ -{1} ({2}%)", tmpDrop[1], tmpDrop[0], tmpDrop[2]);
            }
            else _labelValueVars[2].text = "";
        }
        else
        {    // 시설이면
            // Facilities have no doubt value, so both labels show "-".
            _labelValues[2].text = "-";
            _labelValueVars[2].text = "-";
        }

        if (refSpace.IsRoomSpace)
        {
            byte[] oper = refSpace.CurSetRoomTile?.OperRange ?? new byte[2] { 0, 0 };
            byte[] serv = refSpace.CurSetRoomTile?.ServRange ?? new byte[2] { 0, 0 };
            byte[] food = refSpace.CurSetRoomTile?.FoodRange ?? new byte[2] { 0, 0 };
            SetLabelValues(3, hasCurRoom, oper[0], oper[1]);
            SetLabelValues(4, hasCurRoom, serv[0], serv[1]);
            SetLabelValues(5, hasCurRoom, food[0], food[1]);

            byte[] opeeer = refSpace.PurchasableRoomTile?.OperRange ?? new byte[2] { 0, 0 };
            byte[] serverv = refSpace.PurchasableRoomTile?.ServRange ?? new byte[2] { 0, 0 };
            byte[] foddd = refSpace.PurchasableRoomTile?.FoodRange ?? new byte[2] { 0, 0 };
            SetLabelValueVars(3, hasUpgrdRoom, opeeer[0], opeeer[1]);
            SetLabelValueVars(4, hasUpgrdRoom, serverv[0], serverv[1]);
            SetLabelValueVars(5, hasUpgrdRoom, foddd[0], foddd[1]);
        }
        else
        {
            byte[] oper = refSpace.CurSetFacilTile?.OperRange ?? new byte[2] { 0, 0 };
            byte[] serv = refSpace.CurSetFacilTile?.ServRange ?? new byte[2] { 0, 0 };
            byte[] food = refSpace.CurSetFacilTile?.FoodRange ?? new byte[2] { 0, 0 };
            SetLabelValues(3, hasCurFacil, oper[0], oper[1]);
            SetLabelValues(4, hasCurFacil, serv[0], serv[1]);
            SetLabelValues(5, hasCurFacil, food[0], food[1]);

            byte[] opeeer = refSpace.PurchasableFacilTile?.OperRange ?? new byte[2] { 0, 0 };
            byte[] serverv = refSpace.PurchasableFacilTile?.ServRange ?? new byte[2] { 0, 0 };
            byte[] foddd = refSpace.PurchasableFacilTile?.FoodRange ?? new byte[2] { 0, 0 };
            SetLabelValueVars(3, hasUpgrdFacil, opeeer[0], opeeer[1]);
            SetLabelValueVars(4, hasUpgrdFacil, serverv[0], serverv[1]);
            SetLabelValueVars(5, hasUpgrdFacil, foddd[0], foddd[1]);
        }

        // The current graph draws the installed tile, and the next graph below draws the
        // purchasable tile. Either one is cleared when its tile is missing.
        if (hasCurRoom || hasCurFacil)
        {
            if (refSpace.IsRoomSpace)
                _statGraphCur.SetGraph(refSpace.CurSetRoomTile);
            else _statGraphCur.SetGraph(refSpace.CurSetFacilTile);
        }
        else
        {
            _statGraphCur.SetEmpty();
        }

        if (hasUpgrdRoom || hasUpgrdFacil)
        {
            if (refSpace.IsRoomSpace)
                _statGraphNext.SetGraph(refSpace.PurchasableRoomTile);
            else _statGraphNext.SetGraph(refSpace.PurchasableFacilTile);
        }
        else
        {
            _statGraphNext.SetEmpty();
        }

        // 구매 가능한 항목이 있을 때 업그레이드와 (같지않거나)(빈 타일이 아닐 경우) 의 값을 출력
        if (isUpdatable)
        {
            // A variation label is shown only if its text differs from the base label and the base
            // label is not empty. For example, "+3 ~ +5" against "+3 ~ +5" stays hidden.
            for (int i = 0; i < _labelValueVars.Length; i++)
            {
                _labelValueVars[i].gameObject.SetActive(_labelValueVars[i].text != _labelValues[i].text &&
                    _labelValues[i].text != "");
            }
        }
    }



    /// <summary>
    /// isNotUse is passed the "has tile" flag, so false prints "-". Equal bounds print one value: 4
    /// and 4 give "+4", while 2 and 6 give "+2 ~ +6".
    /// </summary>
    private void SetLabelValues(int labelIndex, bool isNotUse, byte minValue = 0, byte maxValue = 0)
    {
        if (!isNotUse)
        {
            _labelValues[labelIndex].text = "-";
            return;
        }

        if (minValue == maxValue)
        {
            _labelValues[labelIndex].text = string.Format("+{0}", minValue);
            return;
        }
        _labelValues[labelIndex].text = string.Format("+{0} ~ +{1}", minValue, maxValue);
    }


    /// <summary>
    /// Same formatting as SetLabelValues, but for the variation label. The caller passes the "has
    /// purchasable tile" flag.
    /// </summary>
    private void SetLabelValueVars(int labelIndex, bool isNotUse, byte minValue = 0, byte maxValue = 0)
    {
        if (!isNotUse)
        {
            _labelValueVars[labelIndex].text = "";
        }
        if (minValue == maxValue)
        {
            _labelValueVars[labelIndex].text = string.Format("+{0}", minValue);
            return;
        }
        _labelValueVars[labelIndex].text = string.Format("+{0} ~ +{1}", minValue, maxValue);

    }




    /// <summary>
    /// Reads the encoded Hpn string stored for the tile and camp, and sends the decoded cases with
    /// their weights to the card. An empty result clears the card's list instead.
    /// </summary>
    private void ShowHpnInfos(string selectedTileName, CampType camp)
    {
        string curHpnCaseLowData = InnTileManager.Instance.GetHpnCaseDataInfosAtTiles(selectedTileName, camp);
        if (string.IsNullOrEmpty(curHpnCaseLowData))
        {
            DisableHpnList();
            return;
        }

        var localHpnCaseLowData = DecodingHpnCaseDataLowInfos(curHpnCaseLowData);
        HappeningCaseData[] elements = new HappeningCaseData[localHpnCaseLowData.Count];
        int[] weights = new int[localHpnCaseLowData.Count];

        // Elements and weights are filled in the same key order, so index i in one array pairs
        // with index i in the other.
        var keyArray = localHpnCaseLowData.Keys.ToList();
        for (int i = 0; i < keyArray.Count; i++)
        {
            elements[i] = TableDataManager.Instance.FindHappeningCaseData(keyArray[i]);
            weights[i] = localHpnCaseLowData[keyArray[i]];
        }
        _tileCard.SetHpnCardsList(elements, weights, camp, selectedTileName);
    }

    /// <summary>
    /// Splits the string on SeparatorChar into entries, then splits each entry on
    /// SeparatorForHpnAtFacil into a case name and an integer weight. Dictionary.Add throws on a
    /// repeated name, and int.Parse throws on a weight that is not a number.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int> DecodingHpnCaseDataLowInfos(string lowData)
    {
        System.Collections.Generic.Dictionary<string, int> rtnDictionary = new System.Collections.Generic.Dictionary<string, int>();
        string[] splitBox1 = lowData.Split(DIConstants.SeparatorChar);

        for (int i = 0; i < splitBox1.Length; i++)
        {
            string[] splitBox2 = splitBox1[i].Split(DIConstants.SeparatorForHpnAtFacil);
            rtnDictionary.Add(splitBox2[0], int.Parse(splitBox2[1]));
        }
        return rtnDictionary;
    }

    /// <summary>
    /// Hides every value row, variation label and the tile card, and forgets the stored space. Show
    /// relies on this to start each redraw from a blank panel.
    /// </summary>
    private void ResetContents()
    {
        // PanelCondition reset
        foreach (var icon in _imgValueIcons) icon.transform.parent.gameObject.SetActive(false);
        foreach (var lb in _labelValues) lb.transform.parent.gameObject.SetActive(false);
        foreach (var lb in _labelValueVars) lb.gameObject.SetActive(false);

        // TileCard reset
        _tileCard.DisableHpnList();
        _tileCard.gameObject.SetActive(false);

        _refSpace = null;
    }

    /// <summary>
    /// Redraws with the space stored by the last Show, because token counts and this week's tile
    /// state may have changed after a trade. It does nothing if Show has never run.
    /// </summary>
    public void RefreshInfoAfterTrade(bool isPurchased)
    {
        // 타일 갯수(골드) / 이번주 타일 상태 FameTier가 변경되었을 수 있으므로, UI 갱신.
        if (_refSpace == null) return;

        Show(_refSpace);
    }

    ///////////////////////////////////////////////////////////////////////
    // 도전 조건에 대해 표시 & 업그레이드, 구매 및 환불

    private void ShowConditionInfos(CampType camp, FameTier fameTier, int[] abilLVs)
    {
        // FameTier는 Camp에 종속된 값
        _fameCondition.SetFameTier(fameTier, true);
        _fameCondition.SetCampType(camp);

        // A level of 0 hides that ability requirement. The old label text is then left as it was.
        for (int i = 0; i < _imgAbilConditions.Length; i++)
        {
            if (abilLVs[i] == 0)
            {
                _imgAbilConditions[i].gameObject.SetActive(false);
            }
            else
            {
                _imgAbilConditions[i].gameObject.SetActive(true);
                _labelAbilConditions[i].text = string.Format("Lv.{0}", abilLVs[i]);
            }
        }

        _tableCondition.Reposition();
    }

    private void ShowCostInfos(CampType camp, int costCampToken, int costGoldToken)
    {
        // Mountain camps get the mountain token sprite, and every other camp the sea token sprite.
        _imgCostCampToken.spriteName = (camp == CampType.MOUNTAIN) ? "h_token_mou" : "h_token_sea";
        _labelCostCampToken.text = costCampToken.ToString();

        // 추가 비용(혼합형, 모두형) 재화가 있을 때만 보여질 수 있도록
        _labelCostAllToken.transform.parent.gameObject.SetActive(costGoldToken != 0);
        _labelCostAllToken.text = costGoldToken.ToString();
    }

    /// <summary>
    /// Returns true only if a purchasable tile exists and the fame tier, all three ability levels
    /// and both token costs are satisfied. The first check that fails returns false.
    /// </summary>
    private bool CheckExpandable(TileSpace refSpace)
    {
        if (refSpace.IsRoomSpace)
        {
            RoomTile ntile = refSpace.PurchasableRoomTile;
            if (ntile == null) return false;

            if (InnTileManager.Instance.HasEnoughFameTierToBuy(ntile) == false) return false;

            if (InnTileManager.Instance.HasEnoughAbilOperLvToBuy(ntile) == false) return false;
            if (InnTileManager.Instance.HasEnoughAbilServLvToBuy(ntile) == false) return false;
            if (InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(ntile) == false) return false;
            if (InnTileManager.Instance.HasEnoughCampTokenToBuy(ntile) == false ||
                InnTileManager.Instance.HasEnoughAllTokenToBuy(ntile) == false) return false;
        }
        else
        {
            FacilTile ntile = refSpace.PurchasableFacilTile;
            if (ntile == null) return false;

            if (InnTileManager.Instance.HasEnoughFameTierToBuy(ntile) == false) return false;

            if (InnTileManager.Instance.HasEnoughAbilOperLvToBuy(ntile) == false) return false;
            if (InnTileManager.Instance.HasEnoughAbilServLvToBuy(ntile) == false) return false;
            if (InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(ntile) == false) return false;
            if (InnTileManager.Instance.HasEnoughCampTokenToBuy(ntile) == false ||
                InnTileManager.Instance.HasEnoughAllTokenToBuy(ntile) == false) return false;
        }

        return true;
    }

    private void SetConditionLabelsColor(RoomTile refRoomTile)
    {
        // Each label is dark brown when the requirement is met and red when it is not. Fame tier
        // is not colored here.
        _labelCostCampToken.color =
           (InnTileManager.Instance.HasEnoughCampTokenToBuy(refRoomTile) == true) ? UIColor.DarkBrown :
            UIColor.Red;

        _labelCostAllToken.color =
            (InnTileManager.Instance.HasEnoughAllTokenToBuy(refRoomTile) == true) ? UIColor.DarkBrown :
            UIColor.Red;

        _labelAbilConditions[0].color =
            (InnTileManager.Instance.HasEnoughAbilOperLvToBuy(refRoomTile) == true) ?
            UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[1].color =
            (InnTileManager.Instance.HasEnoughAbilServLvToBuy(refRoomTile) == true) ?
            UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[2].color =
            (InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(refRoomTile) == true) ?
            UIColor.DarkBrown : UIColor.Red;
    }

    private void SetConditionLabelsColor(FacilTile refFacilTile)
    {
        _labelCostCampToken.color =
            (InnTileManager.Instance.HasEnoughCampTokenToBuy(refFacilTile) == true) ? UIColor.DarkBrown :
            UIColor.Red;

        _labelCostAllToken.color =
            (InnTileManager.Instance.HasEnoughAllTokenToBuy(refFacilTile) == true) ? UIColor.DarkBrown :
            UIColor.Red;

        _labelAbilConditions[0].color =
            (InnTileManager.Instance.HasEnoughAbilOperLvToBuy(refFacilTile) == true) ?
            UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[1].color =
            (InnTileManager.Instance.HasEnoughAbilServLvToBuy(refFacilTile) == true) ?
            UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[2].color =
            (InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(refFacilTile) == true) ?
            UIColor.DarkBrown : UIColor.Red;
    }


    /// <summary>
    /// The cost block follows the purchasable flag. Both buttons are always shown, but expand is
    /// enabled only when CheckExpandable passes, and refund follows IsRefundable.
    /// </summary>
    private void SetupBuySellBtnsInfo(TileSpace refTileSpace)
    {
        bool hasPurchasable = refTileSpace.HasPurchasableThisWeek;
        bool isRefundable = refTileSpace.IsRefundable;

        _costInfoObj.SetActive(hasPurchasable);
        _btnExpand.gameObject.SetActive(true);
        _btnExpand.isEnabled = hasPurchasable ? CheckExpandable(refTileSpace) : false;
        _labelExpandBtn.text = Localization.Get("STRSYS_UI_INNBOARD_PURCHASE_BTN_DOEXPAND", true);
        _btnRefund.gameObject.SetActive(true);
        _btnRefund.isEnabled = isRefundable;
    }

    private void DisableHpnList()
    {
        _tileCard.DisableHpnList();
    }

    ///////////////////////////////////////////////////////////////////////
    // 기타 함수들
    public bool IsAvailableToExpand
    {
        // True only when the expand button is both active and enabled, which means after
        // SetupBuySellBtnsInfo has allowed a purchase.
        get
        {
            if (_btnExpand.gameObject.activeSelf == true &&
                _btnExpand.isEnabled == true) return true;
            return false;
        }
    }

    public bool IsAvailableToRefund
    {
        get
        {
            if (_btnRefund.gameObject.activeSelf == true &&
                _btnRefund.isEnabled == true) return true;
            return false;
        }
    }

    /// <summary>
    /// Plays the first tweener whose object is inactive, starting it from the beginning, and then
    /// stops. If every object is active, nothing plays.
    /// </summary>
    public void PlayNewPurchasableCard()
    {
        for (int i = 0; i < _twUpgrades.Length; i++)
        {
            if (_twUpgrades[i].gameObject.activeSelf == false)
            {
                _twUpgrades[i].ResetToBeginning();
                _twUpgrades[i].PlayForward();
                return;
            }
        }
    }

    public void PlayExpandFx()
    {
        _tileCard.PlayExpandFx();
    }

    public void PlayCheckFx()
    {
        _tileCard.PlayCheckFx();
    }
    #region Buttons
    /// <summary>
    /// The guards run in order: a stored space, something purchasable, and no story event
    /// restriction. Only the token costs are checked again here. Fame and ability levels are gated
    /// through the button's enabled state set by CheckExpandable.
    /// </summary>
    public void ClickExpandButton()
    {
        if (_refSpace == null)
        {
            Debug.Log("Error - _refSpace null");
            return;
        }

        if (_refSpace?.HasPurchasableThisWeek == false)
        {
            Debug.Log("Error - Can not Purchase");
            return;
        }

        //StoryEvent에서 Purchase 제한
        if (_refSpace?.HasRestrictByStoryEvent == true)
        {
            Debug.Log("Not Valid for Event");
            return;
        }

        if (_refSpace?.IsRoomSpace == true)
        {
            RoomTile tileBuyInHand = _refSpace.PurchasableRoomTile;
            if (tileBuyInHand == null)
            {
                Debug.Log("Error - Has No PurchasableRoom");
                return;
            }

            if (InnTileManager.Instance.HasEnoughCampTokenToBuy(tileBuyInHand) == false ||
                InnTileManager.Instance.HasEnoughAllTokenToBuy(tileBuyInHand) == false)
            {
                CommonToastMsg.Show(ToastMsgType.Default,
                    Localization.Get("STRSYS_UI_TOASTMSG_ROOMBOARD_ERROR_COST", true));
                return;
            }

            // After buying, the lobby refreshes the board for the tile's camp, with true marking a
            // purchase.
            InnTileManager.Instance.BuyInnTileInHand(tileBuyInHand);

            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(tileBuyInHand.BelongingCamp, true);
        }
        else
        {
            FacilTile tileBuyInHand = _refSpace.PurchasableFacilTile;
            if (tileBuyInHand == null)
            {
                Debug.Log("Error - Has No PurchasableFacil");
                return;
            }

            if (InnTileManager.Instance.HasEnoughCampTokenToBuy(tileBuyInHand) == false ||
                InnTileManager.Instance.HasEnoughAllTokenToBuy(tileBuyInHand) == false)
            {
                CommonToastMsg.Show(ToastMsgType.Default,
                    Localization.Get("STRSYS_UI_TOASTMSG_ROOMBOARD_ERROR_COST", true));
                return;
            }

            InnTileManager.Instance.BuyInnTileInHand(tileBuyInHand);

            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(tileBuyInHand.BelongingCamp, true);
        }
    }

    /// <summary>
    /// Refunds the installed room or facility tile, refreshes the board for its PossibleCamp with
    /// false marking a refund, and then plays the refund sound.
    /// </summary>
    public void ClickRefundButton()
    {
        if (_refSpace == null)
        {
            Debug.Log("Error - _refSpace null");
            return;
        }

        if (_refSpace?.IsRefundable == false)
        {
            Debug.Log("Error - Can not Refundable");
            return;
        }

        if (_refSpace?.IsRoomSpace == true)
        {
            RoomTile tileBuyInHand = _refSpace.CurSetRoomTile;
            if (tileBuyInHand == null)
            {
                Debug.Log("Error - Has No CurSetRoom");
                return;
            }

            InnTileManager.Instance.RefundFacilityTileInHand(tileBuyInHand);

            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(tileBuyInHand.PossibleCamp, false);

            SoundManager.Instance.PlaySoundByName("sfx_tile_refund", 0f);
        }
        else
        {
            FacilTile tileBuyInHand = _refSpace.CurSetFacilTile;
            if (tileBuyInHand == null)
            {
                Debug.Log("Error - Has No CurSetFacil");
                return;
            }

            InnTileManager.Instance.RefundFacilityTileInHand(tileBuyInHand);
            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(tileBuyInHand.PossibleCamp, false);

            SoundManager.Instance.PlaySoundByName("sfx_tile_refund", 0f);
        }
    }
    #endregion
}
