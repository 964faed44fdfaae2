/*
 * Shows one camp's predicted daily totals on the sky board of the inn view: beds, income, fame and
 * three ability exp values. Each total comes with its change against a stored baseline.
 * UpdateInitWeekInfoValeus sets that baseline, either from the manager's current totals or from
 * the numbers on the labels. RefreshPredictedWeeklyInfo fills the totals for a candidate space and
 * shows a change label only where a value differs from the baseline.
 */
using UnityEngine;

/// <summary>
/// 객실 관리 UI의 하늘 배경 현황판 UI 제어 스크립트
/// </summary>

public class UIManageInnCampStat : MonoBehaviour
{
    [SerializeField] UILabel _capacityNumber;
    [SerializeField] UILabel _varCapacityNumber;
    [SerializeField] UILabel _totalGoldCharge;
    [SerializeField] UILabel _varGoldCharge;
    [SerializeField] UILabel _totalDoubtBonus;
    [SerializeField] UILabel _varDoubtBonus;
    [SerializeField] UILabel _totalFameBonus;
    [SerializeField] UILabel _varFameBonus;
    [SerializeField] UILabel _totalOperExp;
    [SerializeField] UILabel _totalServExp;
    [SerializeField] UILabel _totalFoodExp;
    [SerializeField] UILabel _varOperExp;
    [SerializeField] UILabel _varServExp;
    [SerializeField] UILabel _varFoodExp;
    /// <summary>
    /// Total labels start as "0" rather than empty because UpdateInitWeekInfoValeus may parse them
    /// with int.Parse before any refresh; change labels start blank.
    /// </summary>
    public void Init()
    {
        _capacityNumber.text = "0";
        _totalGoldCharge.text = "0";
        _totalFameBonus.text = "0";
        _totalOperExp.text = "0";
        _totalServExp.text = "0";
        _totalFoodExp.text = "0";

        _varCapacityNumber.text = "";
        _varGoldCharge.text = "";
        _varFameBonus.text = "";
        _varOperExp.text = "";
        _varServExp.text = "";
        _varFoodExp.text = "";
    }

    /// <summary>
    /// Baseline that changes are measured against; all zero until UpdateInitWeekInfoValeus first
    /// runs.
    /// </summary>
    int _fixedCapacity;
    int _fixedIncome;
    int _fixedFame;
    int _fixedOperExp;
    int _fixedServExp;
    int _fixedFoodExp;

    public void RefreshPredictedWeeklyInfo(string selectedSpaceName, CampType camp)
    {
        // An inactive panel is left untouched, so its labels keep whatever they showed before.
        if (!gameObject.activeSelf)
            return;

        // Totals come from the manager for this camp, given the candidate space name.
        AllFacilityInfoForInnBoard allFacilityInfoStruct = InnTileManager.Instance.GetFacilityInfoStruct(selectedSpaceName, camp);  //clear, buy, preset 정보가 반영된
        int[] vals = { allFacilityInfoStruct.TotalBedNum, allFacilityInfoStruct.TotalIncomeInDay, allFacilityInfoStruct.TotalFameInDay, allFacilityInfoStruct.TotalAbilExpOperOnDay, allFacilityInfoStruct.TotalAbilExpServOnDay, allFacilityInfoStruct.TotalAbilExpFoodOnDay };

        int capacity = vals[0];
        int income = vals[1];
        int fameBonus = vals[2];
        int operExp = vals[3];
        int servExp = vals[4];
        int foodExp = vals[5];

        _capacityNumber.text = $"{capacity}";
        _totalGoldCharge.text = $"{income}";
        _totalFameBonus.text = $"{fameBonus}";
        _totalOperExp.text = $"{operExp}";
        _totalServExp.text = $"{servExp}";
        _totalFoodExp.text = $"{foodExp}";
        // The doubt total is always shown as a dash, and its change label is not touched here.
        _totalDoubtBonus.text = $"-";

        // Each change is the predicted value minus the baseline. For example, 14 beds against a
        // baseline of 12 gives 2, which is passed to TextEffect.AddPlusSign.
        _varCapacityNumber.text = TextEffect.AddPlusSign(capacity - _fixedCapacity);
        _varGoldCharge.text = TextEffect.AddPlusSign(income - _fixedIncome);
        _varFameBonus.text = TextEffect.AddPlusSign(fameBonus - _fixedFame);
        _varOperExp.text = TextEffect.AddPlusSign(operExp - _fixedOperExp);
        _varServExp.text = TextEffect.AddPlusSign(servExp - _fixedServExp);
        _varFoodExp.text = TextEffect.AddPlusSign(foodExp - _fixedFoodExp);

        // A change label is shown only when the value differs from its baseline, so a zero change
        // hides it.
        _varCapacityNumber.gameObject.SetActive(!(capacity == _fixedCapacity));
        _varGoldCharge.gameObject.SetActive(!(income == _fixedIncome));
        _varFameBonus.gameObject.SetActive(!(fameBonus == _fixedFame));
        _varOperExp.gameObject.SetActive(!(operExp == _fixedOperExp));
        _varServExp.gameObject.SetActive(!(servExp == _fixedServExp));
        _varFoodExp.gameObject.SetActive(!(foodExp == _fixedFoodExp));
    }

    public void UpdateInitWeekInfoValeus(bool isExpand, bool isPurchased, CampType camp)
    {
        // Only when both flags are true is the baseline taken from the labels, making the last
        // displayed prediction the new baseline. This needs every total label to hold a plain
        // integer, or int.Parse throws.
        if ((isExpand == true) & (isPurchased == true))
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
            // Every other case, including setup and refunds, reads the manager's totals with a
            // null space name.
            AllFacilityInfoForInnBoard allFacilityInfoForInnBoard = InnTileManager.Instance.GetFacilityInfoStruct(null, camp);
            _fixedCapacity = allFacilityInfoForInnBoard.TotalBedNum;
            _fixedIncome = allFacilityInfoForInnBoard.TotalIncomeInDay;
            _fixedFame = allFacilityInfoForInnBoard.TotalFameInDay;
            _fixedOperExp = allFacilityInfoForInnBoard.TotalAbilExpOperOnDay;
            _fixedServExp = allFacilityInfoForInnBoard.TotalAbilExpServOnDay;
            _fixedFoodExp = allFacilityInfoForInnBoard.TotalAbilExpFoodOnDay;
        }
    }
}
