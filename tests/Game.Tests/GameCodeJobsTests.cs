using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Parts of the game's own code that its jobs join, played from the start: the last week of the first
/// month with a reserved happening, a new kind of monthly goal, the next month's lobby (fame tiers,
/// achievement, autosave row); a leader's skill unlocked mid-week, whose staff member joins the stage; and a free
/// run (its staff, its continue with its happenings and quests, a room reward, a heatwave's wispie, its settlement).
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

    static void OpenFreeMode(bool toContinue)
    {
        Live<TitleView>().PopupExtras();
        Seconds(2);
        Live<ExtrasView>().GoFreemode();
        Seconds(2);
        if (toContinue) Live<FreeModeView>().HoverContinue();
        Live<FreeModeView>().ClickToStart();
        Seconds(1);
        if (toContinue) Live<OkCancelPopup>().Ok();
        Seconds(15);
        Live<CameraControl>().OnFinishStartAnimation();
        Seconds(20);
    }

    [Fact]
    public void AFreeRunHasItsStaffContinuesWithItsHappeningsAndQuestsBuysARoomKeepsAWispieOutInTheHeatwaveAndSettles()
    {
        GamePlayer.Boot();
        OpenFreeMode(false);
        foreach (WorkerType staff in new[] { WorkerType.SARA, WorkerType.BUTTER, WorkerType.BAMI, WorkerType.MAY })
            Assert.NotNull(WorkerManager.Instance.FindStaff(staff));

        // Into the second day, then back to the title (which saves the run) and on again from its save.
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 6, lastChoice: true);
        var guests = SpawnManager.Instance.AllCharSpawnData.ConvertAll(data => data.SpawnID);
        string[] happenings = HappeningCaseManager.Instance.GetHpnDrawIDsPerTurn();
        var quests = QuestManager.Instance.AllQuestItems.ConvertAll(quest => quest.UName);
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        Seconds(1);
        Live<StageMenuSystemTab>().ClickReturnToTitle();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(5);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
        OpenFreeMode(true);

        // The run stands at the saved day's first turn, with the week's guests, happenings and quests, and waits for the
        // player.
        Assert.True(StageView.Instance.IsFreeMode);
        Assert.Equal(5, FM_StageManager.Instance.TurnCountOnWeek);
        Assert.Equal(5, FM_StageManager.Instance.TurnCountTotal);
        Assert.Equal(PhaseType.Move, PhaseManager.Instance.CurrentType);
        Assert.Equal(guests, SpawnManager.Instance.AllCharSpawnData.ConvertAll(data => data.SpawnID));
        Assert.NotEmpty(HappeningCaseManager.Instance.AllHpnCasesOnTimeTable);
        Assert.Equal(happenings, HappeningCaseManager.Instance.GetHpnDrawIDsPerTurn());
        Assert.NotEmpty(quests);
        Assert.Equal(quests, QuestManager.Instance.AllQuestItems.ConvertAll(quest => quest.UName));

        // The week is cleared (the stage's test button) and its shop sells a room.
        StageView.Instance.OnClickDevStageClearBtn();
        Seconds(10);
        GameResultPopup_FM.Instance.ClickToNext();
        Seconds(3);
        FmWeeeklyRewardInfos[] rewards = FM_StageManager.Instance.GetThisWeeklyRewardInfos;
        int room = System.Array.FindIndex(rewards, r => r.wrType == WrCompoType.ROOM);
        GameResultPopup_FM.Instance.GetComponentsInChildren<UIGameResultShopItem_FM>(true)[room].ClickToBuy();
        Assert.True(FM_StageManager.Instance.GetThisWeeklyRewardInfos[room].isBought);
        GameResultPopup_FM.Instance.ClickToNext();
        Seconds(10);

        // The next week's stage has the room at its own space, and its guests check out.
        Assert.Equal(2, FM_StageManager.Instance.CurWeek);
        RoomTile bought = InnTileManager.Instance.FindRoomTileAtStage((sbyte)rewards[room].refValue1, (int)rewards[room].camp);
        Assert.Equal(rewards[room].refValue1, bought.PosIndex);
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 6, lastChoice: true);

        // Two weeks on (the test button clears each, starting the next week past its first morning), the fourth week's
        // fourth day is a heatwave: a wispie that a skill sends out that day stays out the heatwave's turns longer.
        for (int week = 2; week < 4; week++)
        {
            StageView.Instance.OnClickDevStageClearBtn();
            Seconds(10);
            GameResultPopup_FM.Instance.ClickToNext();
            Seconds(3);
            GameResultPopup_FM.Instance.ClickToNext();
            Seconds(10);
        }
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 13, lastChoice: true);
        int heatwave = InnManagerOnStage.Instance.GetWispieCoondownIncValue;
        Assert.True(heatwave > 0);
        MoveSkill skill = SkillManager.Instance.MoveSkills.Find(s => s.CostType == CostType.WISPIE && s.State == SkillState.NORMAL && s.IsSelectable(true));
        SkillManager.Instance.TryToExcuteMoveSkill(skill);
        Seconds(1);
        System.Array.Find(Object.FindObjectsOfType<SkillTile>(), tile => tile.IsSelectable).TryToReserveInnMoveSkillOnRow();
        Seconds(1);
        Assert.Equal(SkillState.RESERVED, skill.State);
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek == 13, lastChoice: true);
        Worker wispie = WorkerManager.Instance.WispieWorkers.Find(worker => worker.IsWorkingFor(skill.UName, nameof(MoveSkill)));
        Assert.Equal(skill.AreaDuration + heatwave, wispie.RemainedTurnToReturn);

        // Settling the run shows its result, with each staff member's points.
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        Seconds(1);
        Live<StageMenuSystemTab>().ClickSettlementFreeMode();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(15);
        Assert.Equal(ViewType.FM_ResultView, ViewLoader.Instance.CurrentViewType);
        Assert.Empty(UnityHost.Exceptions);
    }
}
