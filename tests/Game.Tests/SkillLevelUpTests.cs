using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The fifth week played once from the start, as the save view's new game starts it: its lobby tutorial has the player
/// step the seaside cafe up (the board points at it, and the stage won't start without it), and in the stage the player
/// places the handout on the row of a guest who passes the inn by. What the game did is recorded for the test below.
/// </summary>
public class CafeStepPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public (sbyte before, sbyte after) CafeSteps;
    public string[] Handouts;          // the stage's handout cards
    public SkillState Placed;          // the state the placed card is left in
    public bool Drew;                  // its guest wants the inn after it

    public CafeStepPlay()
    {
        SkillBattleWeatherPlay.SkillSlotsInTheHost();
        GamePlayer.NewGame(5);
        var lobby = Object.FindObjectOfType<InnLobbyView>();
        AnswerDialogues();
        lobby.ClickToPreparations();
        Seconds(1);
        AnswerDialogues();
        lobby.ShowManageInnMenu();
        Seconds(1);
        AnswerDialogues();
        var cafe = InnTileManager.Instance.FindTileSpaceForUIInnBoard(0, CampType.SEASIDE);
        sbyte before = cafe.BoughtStep;
        lobby.manageInn.SelectTileAndShowDetail(cafe);
        lobby.manageInn.BoardTileDetail.ClickExpandButton();
        Seconds(1);
        CafeSteps = (before, InnTileManager.Instance.FindTileSpaceForUIInnBoard(0, CampType.SEASIDE).BoughtStep);
        lobby.GoBack();
        Seconds(1);
        GamePlayer.EnterStage();
        Handouts = SkillManager.Instance.MoveSkills.Where(x => x.UName.StartsWith("mSkill_Inn_Handout")).Select(x => x.UName).ToArray();
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            var phase = PhaseManager.Instance;
            var handout = SkillBattleWeatherPlay.Move("mSkill_Inn_Handout_lv2");
            if (Placed != SkillState.NOT_USE || handout?.State != SkillState.NORMAL || phase.CurrentType != PhaseType.Move || !phase.IsRequireUserReady
                || DialogueManager.isActive || Object.FindObjectOfType<HappeningDecisionPopup>() != null) return true;
            var guest = SkillBattleWeatherPlay.GuestOnRoad(x => !x.WantToEnter && SkillBattleWeatherPlay.FreeTile(x.Camp, x.TilePosition.row) != null);
            if (guest == null) return true;
            Placed = SkillBattleWeatherPlay.PlaceOn(handout, SkillBattleWeatherPlay.FreeTile(guest.Camp, guest.TilePosition.row));
            Drew = guest.WantToEnter;
            return true;
        });
        Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString()));
    }

    static void AnswerDialogues()
    {
        for (int i = 0; i < 60 && GamePlayer.AnswerDialogue(); i++) Seconds(0.5f);
        Seconds(1);
    }
}

public class SkillLevelUpTests : GameTest, IClassFixture<CafeStepPlay>
{
    readonly CafeStepPlay _play;

    public SkillLevelUpTests(CafeStepPlay play) { _play = play; }

    // The cafe's second step gives the handout's second level: the stage deals it in place of the first, and it works.
    [Fact]
    public void TheCafesStepThatTheTutorialAsksForGivesTheHandoutsSecondLevel()
    {
        Assert.Empty(_play.Exceptions);
        Assert.Equal((1, 2), _play.CafeSteps);
        Assert.Equal(new[] { "mSkill_Inn_Handout_lv2" }, _play.Handouts);
        Assert.Equal(SkillState.RESERVED, _play.Placed);
        Assert.True(_play.Drew);
    }
}
