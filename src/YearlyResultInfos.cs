/// <summary>
/// Read-only record of one year's results: a rank per chapter, the Sara gold collected, and the
/// rank for the year.
/// </summary>
public readonly struct YearlyResultInfos
{
    public ThemeRank[] ChapRanks { get; }     //챕터 수 
    public int SaraGolds { get; }             //모았던 사라골드 
    public ThemeRank YearRank { get; }        //연도별 결과 

    public YearlyResultInfos(ThemeRank[] chapRanks, int saraGolds, ThemeRank yearRank)
    {
        ChapRanks = chapRanks;
        SaraGolds = saraGolds;
        YearRank = yearRank;
    }
}
