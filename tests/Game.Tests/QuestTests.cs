using UnityEngine;
using Xunit;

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
}
