/// <summary>
/// Free mode's weekly save: the theme and week setup, difficulty, the upgrades bought and the
/// totals carried to the next week.
/// </summary>
public class FmWeeklyRecordData
{
    public VerInfoMigration curVerInfo;
    public int      curFmThemeInfoUID;
    public int[]    weekInitUIDs;
    public int      spawnNumsOnWeekMou;
    public int      spawnNumsOnWeekSea;

    /// <summary>
    /// DifficultyType as byte.
    /// </summary>
    public byte     curDifficulty;
    public short    defaultQUidOnWeek;

    public byte     curWeekTotal;
    public short    curTurnTotal;

    public int[]    upgradedWrUids;
    public int      curTotalVisitorsCount_Mou;
    public int      curTotalVisitorsCount_Sea;
    public int      curTotalBattleCount;

    /// <summary>
    /// The skill whose upgrade waits for the next day (0 for none).
    /// </summary>
    public int      beUpgradeSkillUID;
    /// <summary>
    /// Equipped skill uNames joined by DIConstants.SeparatorChar.
    /// </summary>
    public string   equipMoveSkillUNames;
    public string   equipBattleSkillUNames;
    /// <summary>
    /// The free-mode theme's running parameter (ThemeInfo.RefParam).
    /// </summary>
    public string   refParam;
}
