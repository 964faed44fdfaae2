/// <summary>
/// A camp's inn board totals for one day: beds, income, fame and the three ability exps, plus the
/// happenings its facilities may cause, as one encoded string.
/// </summary>
public struct AllFacilityInfoForInnBoard
{
    public int TotalBedNum;
    public int TotalIncomeInDay;
    public int TotalFameInDay;
    public int TotalAbilExpOperOnDay;
    public int TotalAbilExpServOnDay;
    public int TotalAbilExpFoodOnDay;
    public string AllHpnCaseDataInfos;
}
