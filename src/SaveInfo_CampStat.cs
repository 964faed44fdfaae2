/// <summary>
/// Autosave of one camp's stats on a day. isError marks a slot that was never written.
/// </summary>
public class SaveInfo_CampStat
{
    public bool     isError = true;
    public int      curDoubt;
    public int      curFame;
    public sbyte    curFameTier;
    public int      deltaFame;
    public int      totalVisit;
    public int      totalDeath;
    public int      totalBreakAway;
    public int      sumIncomeOnDay;
    public int      sumDirectIncome;
    /// <summary>
    /// Visits counted per character grade.
    /// </summary>
    public int[]    totalVisitOfEachGrade;
}
