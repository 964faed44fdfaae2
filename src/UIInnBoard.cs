/*
 * Shows one camp's side of the inn board. This covers the camp name and icon, fame tier, doubt
 * gauge, projected daily totals with their change from a baseline, predicted happening cards, and
 * the room and facility tiles. Init stores the camp and fills everything. ReflectTiles,
 * DeselectTile and SelectTileSpace all end in SetBoardInfos, which asks InnTileManager for
 * facility totals for the selected tile and redraws the totals, cards and tiles. The _fixed fields
 * hold the baseline that the change labels compare against; UpdateInitWeekInfoValeus sets them at
 * the start of each ReflectTiles call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 여관 보드 UI - Board 10 씬에서 좌상단에서 우하단으로 이동하는 상단부 UI
/// 각 캠프를 구분하는 역할을 한다.
/// </summary>
public class UIInnBoard : MonoBehaviour
{
    #region Inspector Properties

    [Header("캠프 설명부")]
    [SerializeField] private UILabel _campName;
    [SerializeField] private UISprite _gaugeDoubtDummy;
    [SerializeField] private UISprite[] _imgSuspicionMeters;
    [SerializeField] private UIShowToolip _tooltipDoubtDesc;
    [SerializeField] private UILabel _capacityNumber;
    [SerializeField] private UILabel _totalGoldCharge;
    [SerializeField] private UILabel _totalDoubtBonus;
    [SerializeField] private UILabel _totalFameBonus;
    [SerializeField] private UILabel _totalOperExp;
    [SerializeField] private UILabel _totalServExp;
    [SerializeField] private UILabel _totalFoodExp;
    [Space(10f)]
    [SerializeField] private UILabel _varCapacityNumber;
    [SerializeField] private UILabel _varGoldCharge;
    [SerializeField] private UILabel _varDoubtBonus;
    [SerializeField] private UILabel _varFameBonus;
    [SerializeField] private UILabel _varOperExp;
    [SerializeField] private UILabel _varServExp;
    [SerializeField] private UILabel _varFoodExp;
    [Space(10f)]
    [SerializeField] private UILabel _labelDesc;
    [SerializeField] private UISprite _campImg;

    [Header("아래의 요소들도 UI로 변경")]
    [SerializeField] private UIBoardTile[] _arrayRoomTiles;
    [SerializeField] private UIBoardTile[] _arrayfacilTiles;
    [SerializeField] private UIHappeningCardInLobby[] arrayHpnCards;
    [SerializeField] private UIGrid gridHpnCards;
    [SerializeField] private UILabel _labelExtraHpnNum;

    [Header("명성등급 그룹 : _fameTier")]
    [SerializeField] private UIInnBoardFameTier _fameTier;
    #endregion Inspector Properties

    private int campIndex;
    private CampType _refCamp;

    private int _tileSetCostMAX;
    private int _fixedCapacity = 0;
    private int _fixedIncome = 0;
    private int _fixedFame = 0;
    private int _fixedOperExp = 0;
    private int _fixedServExp = 0;
    private int _fixedFoodExp = 0;

    private void Awake()
    {
        // The totals start at 0 so they parse as integers if UpdateInitWeekInfoValeus reads them
        // before any refresh has written them.
        _capacityNumber.text = "0";
        _totalGoldCharge.text = "0";
        _totalFameBonus.text = "0";
        _totalOperExp.text = "0";
        _totalServExp.text = "0";
        _totalFoodExp.text = "0";
    }

    public void Init(int _nIndex, CampType _camp)
    {
        campIndex = _nIndex;
        _refCamp = _camp;

        // Any camp other than MOUNTAIN gets the seaside name and icon.
        _campName.text = _refCamp == CampType.MOUNTAIN ? Localization.Get("STRSYS_UI_INNBOARD_CAMP_MOUNTAIN")
                                                   : Localization.Get("STRSYS_UI_INNBOARD_CAMP_SEASIDE");
        _campImg.spriteName = _refCamp == CampType.MOUNTAIN ? "camp_icon_2" : "camp_icon_1";
        _labelDesc.text = Localization.Get("STRSYS_UI_INNBOARD_EXPECT_DESC_FACIL");
        
        // With isForExpand false, the baseline is taken from the totals with no selected space. If
        // no tile is selected, SetBoardInfos requests the same totals, so every change label
        // starts hidden.
        ReflectTiles(false, true);

        // 명성과 캠프의 불신도 정보 갱신
        CampStatInLobby refStat = _refCamp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou
            : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea;
        _fameTier.SetFameValue(refStat.Camp, refStat.CurFameInfo);

        int valueDoubt = refStat.CurDoubt;
        int valueDoubtMax = refStat.CurMaxDoubt;
        _tooltipDoubtDesc.tooltipDesc = $"{Localization.Get("STRSYS_UI_TERM_DOUBT")} {valueDoubt}/{valueDoubtMax}";
        // The gauge fills by the share left below the maximum: doubt 30 of 100 gives a ratio of
        // 0.3 and a fill of 0.7.
        float valueDoubtRatio = (float)valueDoubt / (float)valueDoubtMax;
        _gaugeDoubtDummy.fillAmount = 1 - valueDoubtRatio;

        // 2025-04-14 : 불신도 수치를 그래픽으로 표현하는 것들은 숨김.
        foreach (UISprite suspicictionMeter in _imgSuspicionMeters)
        {
            // The parent of each meter sprite is deactivated, hiding the whole meter group.
            suspicictionMeter.transform.parent.gameObject.SetActive(false);
        }
    }

    public void ReflectTiles(bool isForExpand, bool isPurchased)
    {
        // The baseline must be set before SetBoardInfos, because the change labels are computed
        // against it.
        UpdateInitWeekInfoValeus(isForExpand, isPurchased);
        SetBoardInfos();
    }

    public void DeselectTile()
    {
        // All selections are cleared, so the following refresh requests totals with no selected
        // space.
        for (int i = 0; i < _arrayRoomTiles.Length; i++)
        {
            _arrayRoomTiles[i].SelectTile(false);
        }

        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            _arrayfacilTiles[i].SelectTile(false);
        }

        SetBoardInfos();
    }

    public void ShowHighlightTile(int nIndex)
    {
        if (nIndex < 0)
        {
            Debug.Log("(!) Wrong Range");
            return;
        }

        // Indices count facility tiles first, then room tiles: with 4 facility and 6 room tiles,
        // index 2 is facility tile 2, index 5 is room tile 1, and 10 or more only logs.
        if (nIndex < _arrayfacilTiles.Length)
        {
            CommonTutorialEffect.Show(_arrayfacilTiles[nIndex].transform.position, TutorialPointerType.TOP, 1f);
        }
        else if (nIndex < _arrayfacilTiles.Length + _arrayRoomTiles.Length)
        {
            CommonTutorialEffect.Show(_arrayRoomTiles[nIndex - _arrayfacilTiles.Length].transform.position, TutorialPointerType.TOP, 1f);
        }
        else
        {
            Debug.Log("(!) Wrong Range");
        }
    }

    /// <summary>
    /// 입력한 칸을 보드에서 찾아 선택된 상태로 변경하고 해당 UI를 반환한다.
    /// </summary>
    /// <param name="beSelectedSpace"></param>
    /// <returns></returns>
    public UIBoardTile SelectTileSpace(TileSpace beSelectedSpace)
    {
        if (beSelectedSpace == null)
        {
            // A null space returns before any refresh; a space not found on the board still
            // refreshes the board and returns null.
            return null;
        }

        UIBoardTile resultTile = null;

        // Only the array matching the space's kind is searched, comparing RefSpace by reference.
        if (beSelectedSpace.IsRoomSpace)
        {
            int fullTileIndex = System.Array.FindIndex<UIBoardTile>(_arrayRoomTiles, x => x.RefSpace == beSelectedSpace);
            if (fullTileIndex != -1)
            {
                _arrayRoomTiles[fullTileIndex].SelectTile(true);
                resultTile = _arrayRoomTiles[fullTileIndex];
            }
        }
        else
        {
            int facilTileIndex = System.Array.FindIndex<UIBoardTile>(_arrayfacilTiles, x => x.RefSpace == beSelectedSpace);
            if (facilTileIndex != -1)
            {
                _arrayfacilTiles[facilTileIndex].SelectTile(true);
                resultTile = _arrayfacilTiles[facilTileIndex];
            }
        }

        SetBoardInfos();
        return resultTile;
    }

    /// <summary>
    /// 여관보드 UI 최초 초기화시 처리 메서드 - 2024.07.11 기준 사용되지 않음
    /// </summary>
    public void SelectTileOnInitialize()
    {
        // The first room tile is chosen when rooms are split in the dormitory, otherwise the last
        // one.
        int selectedIndex = CommonMethods.IsSplitIntoRoomInDormitory ? 0 : _arrayRoomTiles.Length - 1;
        _arrayRoomTiles[selectedIndex].SelectTile(true);
        // Besides the visual selection, the tile becomes NGUI's selected object, and the
        // manage-inn view shows its detail. Key navigation also marks it as starting selected when
        // that component exists.
        UICamera.selectedObject = _arrayRoomTiles[selectedIndex].gameObject;
        InnLobbyView.Instance.manageInn.SelectTileAndShowDetail(_arrayRoomTiles[selectedIndex].RefSpace);

        if (_arrayRoomTiles[selectedIndex].GetComponent<UIKeyNavigationToClick>() != null)
        {
            _arrayRoomTiles[selectedIndex].GetComponent<UIKeyNavigationToClick>().startsSelected = true;
        }
    }

    #region Functions - Inners



    private void SetBoardInfos()
    {
        // 선택된 온타일/오프타일의 SpaceName을 찾기
        string selectedUName = null;

        // A selected room tile takes precedence over a selected facility tile; with neither
        // selected, the name stays null and totals are requested without a selection.
        if (System.Array.Exists(_arrayRoomTiles, x => x.IsSelected))
        {
            var selectedTileOn = System.Array.Find(_arrayRoomTiles, x => x.IsSelected);
            selectedUName = selectedTileOn != null ? selectedTileOn.RefSpace?.UName : "";
        }
        else if (System.Array.Exists(_arrayfacilTiles, x => x.IsSelected))
        {
            var selectedTileOff = System.Array.Find(_arrayfacilTiles, x => x.IsSelected);
            selectedUName = selectedTileOff != null ? selectedTileOff.RefSpace?.UName : "";
        }

        AllFacilityInfoForInnBoard refFacilityInfos
            = InnTileManager.Instance.GetFacilityInfoStruct(selectedUName, _refCamp);
        // This array's order is fixed: RefreshPredictedWeeklyInfo reads index 0 as capacity, 1 as
        // income, 2 as fame, and 3 to 5 as the three experience values.
        int[] varWeekInfos = new int[] {
            refFacilityInfos.TotalBedNum,
            refFacilityInfos.TotalIncomeInDay,
            refFacilityInfos.TotalFameInDay,
            refFacilityInfos.TotalAbilExpOperOnDay,
            refFacilityInfos.TotalAbilExpServOnDay,
            refFacilityInfos.TotalAbilExpFoodOnDay,
        };
        Dictionary<string, int> hpnWithProb = DecodingHpnCaseDataLowInfos(refFacilityInfos.AllHpnCaseDataInfos);

        RefreshPredictedWeeklyInfo(varWeekInfos, hpnWithProb);
        // Tiles are re-initialised from InnTileManager after the totals on every selection change.
        SetRoomTilesOnBoard();
        SetFacilTilesOnBoard();
    }

    private Dictionary<string, int> DecodingHpnCaseDataLowInfos(string lowData)
    {
        Dictionary<string, int> hpnWithProb = new();

        // The text holds a list of entries, each split into a case name and an integer
        // probability. When a name appears twice, the first probability is kept and later ones are
        // dropped.
        var hpnInfos = lowData.Split(DIConstants.SeparatorChar);

        foreach (var hpnInfo in hpnInfos)
        {
            var hpnNameAndProb = hpnInfo.Split(DIConstants.SeparatorForHpnAtFacil);
            if (!hpnWithProb.ContainsKey(hpnNameAndProb[0]))
            {
                hpnWithProb.Add(hpnNameAndProb[0], int.Parse(hpnNameAndProb[1]));
            }
        }

        return hpnWithProb;
    }

    private void RefreshPredictedWeeklyInfo(int[] varInfos, Dictionary<string, int> hpnCaseDataLowInfos)
    {
        int varCapacity = varInfos[0];
        int varIncome = varInfos[1];
        int varFame = varInfos[2];
        int varOperExp = varInfos[3];
        int varServExp = varInfos[4];
        int varFoodExp = varInfos[5];

        // Each total label is animated to its new value by its own coroutine started on this
        // board.
        StartCoroutine(TextEffect.StartChangeValue(_capacityNumber, 0.2f, varCapacity, false, null, 1.5f));
        StartCoroutine(TextEffect.StartChangeValue(_totalGoldCharge, 0.2f, varIncome, true, null, 1.5f));
        StartCoroutine(TextEffect.StartChangeValue(_totalFameBonus, 0.2f, varFame, true, null, 1.5f));
        StartCoroutine(TextEffect.StartChangeValue(_totalOperExp, 0.2f, varOperExp, true, null, 1.5f));
        StartCoroutine(TextEffect.StartChangeValue(_totalServExp, 0.2f, varServExp, true, null, 1.5f));
        StartCoroutine(TextEffect.StartChangeValue(_totalFoodExp, 0.2f, varFoodExp, true, null, 1.5f));

        _totalDoubtBonus.text = "-";

        // hpnCaseDataLowInfos 정보를 이용해 발생 예상 이벤트 정보를 갱신하는 코드
        List<HappeningCaseData> listHappeningCaseData = new List<HappeningCaseData>();
        // Dictionary keys and values enumerate in the same order, so listProb[i] is the
        // probability of listHappeningCaseData[i].
        foreach(string hpnCaseUName in hpnCaseDataLowInfos.Keys.ToList())
        {
            listHappeningCaseData.Add(TableDataManager.Instance.FindHappeningCaseData(hpnCaseUName));
        }
        List<int> listProb = hpnCaseDataLowInfos.Values.ToList();
        // Cards fill in list order and the rest are hidden: with 5 cases and 3 cards, cards 0 to 2
        // show the first three cases and the label reads +2.
        for (int i = 0; i < arrayHpnCards.Length; i++)
        {
            arrayHpnCards[i].gameObject.SetActive(false);

            if (i < listHappeningCaseData.Count)
            {
                arrayHpnCards[i].gameObject.SetActive(true);
                arrayHpnCards[i].Init(listHappeningCaseData[i], listProb[i], _refCamp);
            }
            else
            {
                arrayHpnCards[i].gameObject.SetActive(false);
            }
        }

        // The grid is repositioned after card visibility changes, so the shown cards close up.
        gridHpnCards.Reposition();

        if (arrayHpnCards.Length < listHappeningCaseData.Count)
        {
            _labelExtraHpnNum.text = $"+{listHappeningCaseData.Count - arrayHpnCards.Length}";
        }
        else
        {
            _labelExtraHpnNum.text = "";
        }

        // delta 표시에 관한 코드
        _varCapacityNumber.text = TextEffect.AddPlusSign(varCapacity - _fixedCapacity);
        // Each change is the new total minus its baseline, formatted by AddPlusSign; a baseline
        // income of 100 and a new income of 120 pass 20.
        _varGoldCharge.text = TextEffect.AddPlusSign(varIncome - _fixedIncome);
        _varFameBonus.text = TextEffect.AddPlusSign(varFame - _fixedFame);
        _varOperExp.text = TextEffect.AddPlusSign(varOperExp - _fixedOperExp);
        _varServExp.text = TextEffect.AddPlusSign(varServExp - _fixedServExp);
        _varFoodExp.text = TextEffect.AddPlusSign(varFoodExp - _fixedFoodExp);

        // A change label is shown only when its total differs from the baseline.
        _varCapacityNumber.gameObject.SetActive(varCapacity != _fixedCapacity);
        _varGoldCharge.gameObject.SetActive(varIncome != _fixedIncome);
        _varFameBonus.gameObject.SetActive(varFame != _fixedFame);
        _varOperExp.gameObject.SetActive(varOperExp != _fixedOperExp);
        _varServExp.gameObject.SetActive(varServExp != _fixedServExp);
        _varFoodExp.gameObject.SetActive(varFoodExp != _fixedFoodExp);
    }

    private void SetRoomTilesOnBoard()
    {
        for (int i = 0; i < _arrayRoomTiles.Length; i++)
        {
            TileSpace refSpace = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayRoomTiles[i].PosIndex, _refCamp);

            // Spaces flagged to be hidden as closed skip Init and are hidden instead; facility
            // tiles have no such check.
            if (refSpace.NeedsToSetHideClosed)
            {
                //StageClosed_Loading 전용
                _arrayRoomTiles[i].HideForClosedTile();
                continue;
            }
            _arrayRoomTiles[i].Init(refSpace);
        }
    }

    private void SetFacilTilesOnBoard()
    {
        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            TileSpace refSpace = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayfacilTiles[i].PosIndex, _refCamp);
            _arrayfacilTiles[i].Init(refSpace);
        }
    }

    private void UpdateInitWeekInfoValeus(bool isExpand, bool isPurchased)
    {
        // After a purchased expansion, the baseline is the totals currently shown on the labels,
        // so changes are measured from what was on screen. Otherwise it is the facility totals
        // with no selected space.
        if (isExpand && isPurchased)
        {
            _fixedCapacity = int.Parse(_capacityNumber.text);
            _fixedIncome = int.Parse(_totalGoldCharge.text);
            _fixedFame = int.Parse(_totalFameBonus.text);
            _fixedOperExp = int.Parse(_totalOperExp.text);
            _fixedServExp = int.Parse(_totalServExp.text);
            _fixedFoodExp = int.Parse(_totalFoodExp.text);
        }
        else
        {
            AllFacilityInfoForInnBoard refInfos
                = InnTileManager.Instance.GetFacilityInfoStruct(null, _refCamp);
            _fixedCapacity = refInfos.TotalBedNum;
            _fixedIncome = refInfos.TotalIncomeInDay;
            _fixedFame = refInfos.TotalFameInDay;
            _fixedOperExp = refInfos.TotalAbilExpOperOnDay;
            _fixedServExp = refInfos.TotalAbilExpServOnDay;
            _fixedFoodExp = refInfos.TotalAbilExpFoodOnDay;
        }
    }
    #endregion Functions - Inners
}
