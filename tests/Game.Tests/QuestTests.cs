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
        // Both marks came off the courier, and their quests' checks off its events.
        Assert.Empty(courier.ActionController.MarkedQuestsOnUnit);
        Assert.All(new[] { courier.OnEnterInn, courier.OnBattleReady, courier.OnDie, courier.OnBreakAway, courier.OnGoAway }, handlers => Assert.Null(handlers));
        Assert.Empty(UnityHost.Exceptions);
    }
}

/// <summary>
/// The weeks that hold the quest kinds that count guests by what they are or carry, each played once from the title's
/// test week until its quests of those kinds are decided: the forty-first (a rare guest, and a suite, which the player
/// builds in the lobby before the stage), the thirty-ninth and fortieth (a full lodge, both lodges full at once), the
/// twenty-third (a group) and the forty-fifth (guests carrying a move skill's effect); and a free run's second week (a
/// rare guest, whom the player draws in with the food stall on the guest's way). What each quest came to is recorded.
/// </summary>
public class QuestKindsPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public readonly Dictionary<string, (QuestState state, QuestDoneType done, string progress, int turn)> Quests = new();

    static int Turn => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;

    // Plays the stage until the named quests are decided (or the stage is left), recording each as it last stood.
    void PlayUntilDecided(string[] names, Action player = null, Func<bool> inStage = null)
    {
        inStage ??= () => ViewLoader.Instance.CurrentViewType == ViewType.StageView;
        GamePlayer.PlayStage(() =>
        {
            if (!inStage()) return false;
            player?.Invoke();
            var quests = names.Select(name => QuestManager.Instance.AllQuestItems.Find(q => q.UName == name)).ToList();
            foreach (var q in quests.Where(q => q != null))
                Quests[q.UName] = (q.State, q.QDoneType, q.CheckAction?.ParamForCheck, Turn);
            return !quests.TrueForAll(q => q != null && q.State != QuestState.NOT_DRAW && q.State != QuestState.IN_PROGRESS);
        }, lastChoice: StageView.Instance.IsFreeMode);
    }

    // Each play is a new run, as a new process starts it.
    void NewRun()
    {
        Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString()));
        UnityHost.Reset();
    }

    void PlayWeek(int week, params string[] quests)
    {
        NewRun();
        GamePlayer.NewGame(week);
        if (week == 41)
        {
            // The seaside's suite, built in the lobby.
            var lobby = Object.FindObjectOfType<InnLobbyView>();
            lobby.ShowManageInnMenu();
            Seconds(1);
            lobby.manageInn.SelectTileAndShowDetail(InnTileManager.Instance.FindTileSpaceForUIInnBoard(11, CampType.SEASIDE));
            lobby.manageInn.BoardTileDetail.ClickExpandButton();
            Seconds(1);
            lobby.GoBack();
            Seconds(1);
        }
        GamePlayer.EnterStage();
        PlayUntilDecided(quests);
    }

    // Where a rare guest who passes the inn by reaches the tenth or eleventh row this move (a turn from the inn, so that
    // the guest comes in before the stall's effect ends), the player sets the food stall on the first of those rows whose
    // skill tile is free: a guest who stops there or walks past it drops in and turns in to the inn.
    static void DrawInARareGuest()
    {
        if (PhaseManager.Instance.CurrentType != PhaseType.Move || !PhaseManager.Instance.IsRequireUserReady || Object.FindObjectOfType<HappeningDecisionPopup>() != null) return;
        var stop = CharacterManager.Instance.CurCharactersOnField.Where(c => c.Grade >= CharacterGrade.RARE && !c.WantToEnter && c.ActionController.ArrivalTile != null)
            .SelectMany(c => Enumerable.Range(c.TilePosition.row + 1, Math.Max(0, c.ActionController.ArrivalTile.tilePos.row - c.TilePosition.row))
                .Where(row => row >= 10).Select(row => StageView.Instance.SkillTileMap.FindSkillTile(row, c.Camp)))
            .FirstOrDefault(tile => tile != null && tile.RefSkillOnTile == null);
        var stall = SkillManager.Instance.MoveSkills.Find(s => s.UName == "mSkill_Inn_FoodStall" && s.State == SkillState.NORMAL && s.IsSelectable(true));
        if (stop == null || stall == null) return;
        SkillManager.Instance.TryToExcuteMoveSkill(stall);
        Seconds(0.5f);
        if (stop.IsSelectable) stop.TryToReserveInnMoveSkillOnRow(); else SkillManager.Instance.TryToExcuteMoveSkill(stall);
        Seconds(0.5f);
    }

    public QuestKindsPlay()
    {
        try
        {
            PlayWeek(41, "QUEST_RAREPLUS", "QUEST_CHKINSUITE");
            PlayWeek(39, "QUEST_FULLBOOK");
            PlayWeek(40, "QUEST_FULLBOOK_SAME");
            PlayWeek(23, "QUEST_VISITGROUP");
            PlayWeek(45, "QUEST_VISITMSE");

            // A free run: its first week played through, then the second, with its rare guests' quest.
            NewRun();
            GamePlayer.Boot();
            FreeRunPlay.OpenFreeMode(false);
            GamePlayer.PlayStage(() => FM_StageManager.Instance.CurWeek < 2 && ViewLoader.Instance.CurrentViewType == ViewType.StageView, lastChoice: true);
            PlayUntilDecided(new[] { "QUEST_RAREPLUS_FM" }, DrawInARareGuest, () => FM_StageManager.Instance.CurWeek == 2);
        }
        finally { NewRun(); }
    }
}

/// <summary>Quest kinds counted and decided in play, from the plays above.</summary>
public class QuestKindsTests : GameTest, IClassFixture<QuestKindsPlay>
{
    readonly QuestKindsPlay _play;

    public QuestKindsTests(QuestKindsPlay play) { _play = play; }

    // Decided a success during the week, before the last turn's judgement, with the count it saves.
    void SucceededInPlay(string quest, string count)
    {
        Assert.True(_play.Quests.TryGetValue(quest, out var q), quest);
        Assert.Equal(QuestDoneType.SUCCESS, q.done);
        Assert.StartsWith(count, q.progress);
        Assert.InRange(q.turn, 1, 19);
    }

    // The check-in report reaches a camp's rare-guest and suite quests as a check-in: a rare seaside guest who checks in
    // counts, and the suite seeker among them gets the suite.
    [Fact]
    public void ARareGuestsCheckInAndASuiteSeekersCountForTheirQuests()
    {
        Assert.Empty(_play.Exceptions);
        SucceededInPlay("QUEST_RAREPLUS", "1/1/");
        SucceededInPlay("QUEST_CHKINSUITE", "1,0");
    }

    // Its judgement fails what was not met, so a success is a count that reached the target, on whichever turn.
    [Fact]
    public void AFreeWeeksRareGuestsMakeItsTargetAndThoseDrawnInCount()
    {
        Assert.True(_play.Quests.TryGetValue("QUEST_RAREPLUS_FM", out var q));
        Assert.Equal(QuestDoneType.SUCCESS, q.done);
        int[] targetAndCount = q.progress.Split(',').Select(int.Parse).ToArray();
        Assert.InRange(targetAndCount[0], 1, targetAndCount[1]);
    }

    [Fact]
    public void AFullLodgeAndBothLodgesFullAtOnceCount()
    {
        SucceededInPlay("QUEST_FULLBOOK", "1");
        SucceededInPlay("QUEST_FULLBOOK_SAME", "1");
    }

    // The group's two guests carry the group's effects and check in; guests carrying a move skill's effect count.
    [Fact]
    public void AGroupAndGuestsCarryingAnEffectCountWhenTheyCheckIn()
    {
        SucceededInPlay("QUEST_VISITGROUP", "2~");
        SucceededInPlay("QUEST_VISITMSE", "2,0");
    }
}
