using Xunit;

/// <summary>
/// The monthly goals of a theme (theme 1: MG_001 and MG_003 count visitors, MG_002 rare visitors; the
/// counts asked differ by difficulty) and the theme rank they give (ThemeInfoData critRankB/A/S).
/// </summary>
public class MonthlyGoalTests : GameTest
{
    static ThemeInfo Theme => RecordDataManager.Instance.CurThemeInfo;
    static MonthlyGoal Goal(int uid) => Theme.CurMonGoals.Find(x => x.UID == uid);
    static int Asked(int uid, DifficultyType difficulty)
    {
        MonthlyGoalData data = TableDataManager.Instance.FindMonthlyGoalData(uid);
        return int.Parse(difficulty == DifficultyType.NORMAL ? data.checkParamNormal : data.checkParamEasy);
    }

    // Puts a goal where a day's autosave would have it: open, with this verdict and visitor count.
    static MonthlyGoal Restore(int uid, MgCondState condState, string count)
    {
        MonthlyGoal goal = Goal(uid);
        goal.InitByQuickLoad(new SaveInfo_MonthlyGoal
        {
            uid = uid, mgState = (byte)MgState.IN_PROGRESS, mgCondState = (byte)condState, mgCond_curValue = count,
        });
        return goal;
    }

    [Fact]
    public void AVisitGoalSucceedsExactlyAtTheCriterionOfTheCurrentDifficulty()
    {
        RecordDataManager.Instance.InitNewGame();

        int easy = Asked(600001, DifficultyType.EASY), normal = Asked(600001, DifficultyType.NORMAL);
        Assert.True(easy < normal);

        MonthlyGoal goal = Restore(600001, MgCondState.NOT_YET, (easy - 1).ToString());
        goal.ReloadByChangeDifficulty(DifficultyType.EASY);
        Assert.Equal(MgCondState.NOT_YET, goal.MgCondState);

        goal = Restore(600001, MgCondState.NOT_YET, easy.ToString());
        goal.ReloadByChangeDifficulty(DifficultyType.EASY);
        Assert.Equal(MgCondState.SUCCESS, goal.MgCondState);

        // A harder month asks for more: the same count is no longer enough.
        goal.ReloadByChangeDifficulty(DifficultyType.NORMAL);
        Assert.Equal(MgCondState.NOT_YET, goal.MgCondState);
        Assert.Equal($"{easy}/{normal}", goal.CheckAction.RefStrForProgressInfo);
    }

    [Fact]
    public void AtTheMonthsEndAnUnreachedGoalFailsAndAJudgedGoalNoLongerChanges()
    {
        RecordDataManager.Instance.InitNewGame();
        MonthlyGoal reached = Restore(600001, MgCondState.SUCCESS, Asked(600001, DifficultyType.EASY).ToString());
        MonthlyGoal pending = Restore(600003, MgCondState.NOT_YET, (Asked(600003, DifficultyType.EASY) - 1).ToString());

        reached.FinalJudge();
        pending.FinalJudge();
        Assert.Equal(MgCondState.SUCCESS, reached.MgCondState);
        Assert.Equal(MgCondState.FAILED, pending.MgCondState);
        Assert.Equal(MgState.DONE, pending.State);

        // Neither an easier difficulty nor later events reopen a judged goal.
        pending.ReloadByChangeDifficulty(DifficultyType.EASY);
        pending.CheckGoal(null, "");
        Assert.Equal(MgCondState.FAILED, pending.MgCondState);
    }

    [Fact]
    public void TheThemeSettlesAfterItsFourthWeekWithTheRankItsSuccessesEarn()
    {
        RecordDataManager.Instance.InitNewGame();
        Restore(600001, MgCondState.SUCCESS, "10");
        Restore(600002, MgCondState.SUCCESS, "1");
        Restore(600003, MgCondState.NOT_YET, "3");
        Assert.Equal(WeekProgress.WEEK1, Theme.CurWeekProgress);

        for (int week = 1; week < DIConstants.WeekCountPerMonth; week++) Theme.UpdateInfoWhenClearStage();
        Assert.Equal(4, Theme.WeeklyNum);
        Assert.Equal(MgState.IN_PROGRESS, Goal(600003).State);

        Theme.UpdateInfoWhenClearStage();
        Assert.Equal(WeekProgress.DONE, Theme.CurWeekProgress);
        Assert.Equal(4, Theme.WeeklyNum);
        Assert.All(Theme.CurMonGoals, g => Assert.Equal(MgState.DONE, g.State));
        Assert.Equal(MgCondState.FAILED, Goal(600003).MgCondState);
        Assert.Equal(new[] { 1, 2, 3 }, Theme.CritRanks);
        Assert.Equal(ThemeRank.RANK_A, Theme.ThemeRank);
    }
}
