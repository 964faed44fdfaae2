using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Quests and their conditions, on a stage scene with blank art. QUEST_001 is a mountain VISIT_SUM quest
/// asking for 3 visitors on EASY, optional, costing gold on failure.
/// </summary>
public class QuestTests : GameTest
{
    // A story week entered from the lobby: the record, the lobby's inn and the stage view.
    static void EnterStage()
    {
        BootScene.Make();
        RecordDataManager.Instance.InitNewGame();
        LobbyManager.Instance.InitForNewWeek(true);
        UnityHost.AddSceneObject<StageView>();
        InnTileManager.Instance.InitOnEnterStage();
    }

    // A drawn, running QUEST_001 as a day's autosave holds it.
    static Quest RunningQuest(string visitorsSoFar, int remainedTurn)
    {
        var quest = new Quest();
        quest.Init(new SaveInfo_Quest
        {
            uName = "QUEST_001", questState = (int)QuestState.IN_PROGRESS, questDoneType = (int)QuestDoneType.NOT_YET,
            deadline = 8, curRemainedTurn = remainedTurn, qCondition = new SaveInfo_QuestCondition { paramForCheck = visitorsSoFar },
        });
        return quest;
    }

    static CharacterInStage Visitor(string uName)
    {
        var character = UnityHost.AddSceneObject<CharacterInStage>();
        character.Init(new CharacterSpawnData(TableDataManager.Instance.FindCharacterData(uName), false));
        return character;
    }

    [Fact]
    public void AVisitQuestCountsVisitorsOfItsCampAndSucceedsAtItsCriterion()
    {
        EnterStage();
        Quest quest = RunningQuest("1", 5);
        Assert.IsType<QCondition_VisitSum>(quest.CheckAction);
        Assert.Equal("1/3", quest.CheckAction.RefProgressInfo);

        CharacterInStage seaside = Visitor("CHAR_SEA_NORMAL_01");
        CharacterInStage mountain = Visitor("CHAR_MOU_NORMAL_01");

        Assert.Equal(QuestDoneType.NOT_YET, quest.CheckAction.CheckQuestProgressState(seaside, "EnterInn"));
        Assert.Equal("1/3", quest.CheckAction.RefProgressInfo);
        Assert.Equal(QuestDoneType.NOT_YET, quest.CheckAction.CheckQuestProgressState(mountain, "EnterInn"));
        Assert.Equal(QuestDoneType.SUCCESS, quest.CheckAction.CheckQuestProgressState(mountain, "EnterInn"));
        Assert.Equal("3", quest.CheckAction.ParamForCheck);
    }

    [Fact]
    public void AQuestJudgedUnfinishedFailsAndTheThemeRecordsItAsAFailedSubQuest()
    {
        EnterStage();
        UnityHost.AddSceneObject<StageManager>();
        // Its last turn to run out (the blank stage manager also reads as the stage's last turn).
        Quest quest = RunningQuest("2", 0);

        quest.WrapUpData();

        Assert.Equal(QuestState.RESULT, quest.State);
        Assert.Equal(QuestDoneType.FAILED, quest.QDoneType);
        ThemeInfo theme = RecordDataManager.Instance.CurThemeInfo;
        Assert.False(theme.OccuredQuestInfos[300001]);
        Assert.Equal((0, 0, 0, 1), theme.GetOccuredQuestsOnThisMonth());

        // A judged quest ignores later events.
        quest.CheckCondition(Visitor("CHAR_MOU_NORMAL_01"), "EnterInn");
        Assert.Equal(QuestDoneType.FAILED, quest.QDoneType);
    }

    // The fifth week is the first to draw the inn's courier happening mid-week (the fourth draws it too late for its
    // courier's quest to fit in the stage). The player answers it; its result B calls courier A, whose courier walks the
    // road marked and can't reach the inn in its two turns unhindered: courier B takes over the same courier, made immune,
    // and pays part of the stock into the anise event when it enters.
    [Fact]
    public void TheCourierHappeningCallsACourierWhoseQuestsPayTheAniseStock()
    {
        GamePlayer.Seed = 6; // a seed whose roll gives the happening's result B
        try { GamePlayer.NewGame(5); } finally { GamePlayer.Seed = 2; }
        GamePlayer.EnterStage();
        HappeningItem answered = null;
        CharacterInStage courier = null;
        var marks = new HashSet<string>();
        var effects = new HashSet<string>();
        int stock = 0;
        Quest questA = null, questB = null;
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            var card = Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), c => c.RefHpnCase?.UName == "HPN_INN_C" && c.RefHpnCase.State == HpnCaseState.NORMAL);
            if (answered == null && card != null && PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.IsRequireUserReady)
            {
                card.ClickHappeningCard();
                var decision = Object.FindObjectOfType<HappeningDecisionPopup>();
                int choice = Array.FindIndex(decision.RefHpnCase.HpnWhenCoped, item => item.UName == "HPNI_INN_C");
                answered = decision.RefHpnCase.HpnWhenCoped[choice];
                decision.ClickHpnItem(choice);
                decision.Close();
            }
            questA ??= QuestManager.Instance.AllQuestItems.Find(q => q.UName == "goal_t02s01_courierS1");
            questB ??= QuestManager.Instance.AllQuestItems.Find(q => q.UName == "goal_t02s01_courierS2");
            courier ??= CharacterManager.Instance.CurCharactersOnField.Find(c => c.UName == "cowN01_Chap");
            if (courier != null)
            {
                marks.UnionWith(courier.ActionController.MarkedQuestsOnUnit.Select(q => q.UName));
                effects.UnionWith(courier.ActionController.SupFXsOnUnit.Select(fx => fx.UName));
            }
            stock = Mathf.Max(stock, InnManagerOnStage.Instance.AniseEventCon.AeCount_CbStock);
            return true;
        });

        Assert.True(answered.IsResultB);
        Assert.Equal((QuestState.DONE, QuestDoneType.FAILED), (questA.State, questA.QDoneType));
        Assert.True(((QCondition_CourierCB)questA.CheckAction).IsFailedByDelayed);
        Assert.Equal((QuestState.DONE, QuestDoneType.SUCCESS), (questB.State, questB.QDoneType));
        Assert.Equal(new[] { "goal_t02s01_courierS1", "goal_t02s01_courierS2" }, marks.OrderBy(x => x));
        Assert.Superset(new HashSet<string> { "sup_UnitStockCourier", "sup_UnitEnter1st", "sup_UnitImmune" }, effects);
        // Courier B pays 61 to 75% of grade S's stock of 10; the stock is sold from there on.
        int paid = int.Parse(questB.RewardsOnResult[0].QuestResultParam);
        Assert.InRange(paid, 6, 7);
        Assert.Equal(paid, stock);
        Assert.Empty(UnityHost.Exceptions);
    }
}
