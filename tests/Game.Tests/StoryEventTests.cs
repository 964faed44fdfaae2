using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The story's events, played from the start: the first week's lobby dialogue and its choice, the tutorial's timed
/// dialogues and what their callbacks do (skills unlocked, the week's guests in the inn), the second week's lobby
/// events; and a later theme's week, started as the save view's new game starts one.
/// </summary>
public class StoryEventTests : GameTest
{
    static readonly string[] InnSkills = { "mSkill_Inn_Handout", "mSkill_Inn_FoodStall", "mSkill_Inn_Caffeine", "mSkill_Inn_Wheel" };

    static bool Occured(string innEvent) => RecordDataManager.Instance.IsOccuredEvent(innEvent);

    [Fact]
    public void TheFirstWeeksTutorialAndTheSecondWeeksLobbyPlayTheirEvents()
    {
        GamePlayer.NewGame();

        // The first week's lobby dialogue: its line, then the choice, where the player takes the second answer.
        Assert.True(DialogueManager.isActive);
        Assert.True(Occured("w01_lobby_01"));
        for (int i = 0; i < 10 && !DialogueManager.nodeData.isPlayer; i++) { GamePlayer.AnswerDialogue(); Seconds(1); }
        GamePlayer.AnswerDialogue(1);
        Seconds(1);
        Assert.Equal(3, DialogueManager.nodeData.nodeID);

        // Its end takes the week into the stage, where the inn's skills wait for the tutorial to unlock them.
        GamePlayer.EnterStage();
        Assert.Equal(ViewType.StageView, ViewLoader.Instance.CurrentViewType);
        Assert.All(InnSkills, name => Assert.Equal(SkillState.LOCKED, SkillManager.Instance.MoveSkills.Find(s => s.UName == name).State));
        bool unlocked = false;
        int guests = 0, staying = 0;
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            unlocked = InnSkills.All(name => SkillManager.Instance.MoveSkills.Find(s => s.UName == name).State != SkillState.LOCKED);
            guests = System.Math.Max(guests, CharacterManager.Instance.Characters.Count);
            staying = System.Math.Max(staying, CharacterManager.Instance.FindVisitorsInStayingCurPeriod()?.Count ?? 0);
            return true;
        });
        Assert.True(unlocked);
        Assert.True(guests > 0 && staying > 0);
        Assert.All(new[] { "w01_stage_t01a", "w01_stage_t01b", "w01_stage_t03a", "w01_stage_t04a", "w01_stage_t05", "w01_stage_t06a", "w01_stage_t07" },
            innEvent => Assert.True(Occured(innEvent), innEvent));

        // The second week's lobby: its entry dialogue, then the one of the lobby's own view on the way to the stage.
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(2, RecordDataManager.Instance.CurStageNum);
        Assert.True(Occured("w02_lobby_01"));
        Assert.False(Occured("w02_lobby_01T"));
        GamePlayer.EnterStage();
        Assert.True(Occured("w02_lobby_01T"));
        Assert.Equal(ViewType.StageView, ViewLoader.Instance.CurrentViewType);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void ALaterThemesWeekPlaysItsLobbyAndStageEvents()
    {
        GamePlayer.Boot();
        CommonMethods.StartNewGame(13);
        Seconds(3);
        Object.FindObjectOfType<NewGameView>().ClickDifficultyNormal();
        Seconds(10);

        // The lobby's entry events chain into each other; the stage's timed ones do the same.
        Assert.Equal(13, RecordDataManager.Instance.CurStageNum);
        GamePlayer.EnterStage();
        Assert.True(Occured("w13_lobby_01") && Occured("w13_lobby_t1") && Occured("w13_lobby_t2"));
        GamePlayer.PlayStage();
        Assert.Equal(14, RecordDataManager.Instance.CurStageNum);
        Assert.True(Occured("w13_stage_01") && Occured("w13_stage_t1") && Occured("w13_stage_02"));
        Assert.Empty(UnityHost.Exceptions);
    }
}
