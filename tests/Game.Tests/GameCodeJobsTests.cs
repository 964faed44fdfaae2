using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Parts of the game's own code that its jobs join, played from the start: a leader's skill unlocked mid-week, whose
/// staff member joins the stage.
/// </summary>
public class GameCodeJobsTests : GameTest
{
    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    [Fact]
    public void ALeadersSkillUnlockedMidWeekBringsItsStaffMemberOntoTheStage()
    {
        GamePlayer.Boot();
        CommonMethods.StartNewGame(6);
        Seconds(3);
        Live<NewGameView>().ClickDifficultyNormal();
        Seconds(10);

        // Sara's first skill is locked when the week's stage is set up, and the first turn's event unlocks it: she
        // joins the stage with the points that pay for it.
        GamePlayer.EnterStage();
        Assert.Contains("mSkill_Sara_Promote", RecordDataManager.Instance.LockedMoveSkillUNames);
        GamePlayer.PlayStage(() => !StageManager.Instance.IsOccuredEvent("w06_stage_t0"));
        MoveSkill promote = SkillManager.Instance.MoveSkills.Find(s => s.UName == "mSkill_Sara_Promote");
        Assert.Equal(SkillState.NORMAL, promote.State);
        Assert.Equal(promote.CostValue, WorkerManager.Instance.FindStaff(WorkerType.SARA).CurAP);
        Assert.True(CommonMethods.HasEnoughCost(promote.CostType, promote.CostValue));
        Assert.Empty(UnityHost.Exceptions);
    }
}
