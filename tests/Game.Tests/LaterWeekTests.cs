using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Played from the start at a later week: a leader's skill unlocked
/// mid-week, whose staff member joins the stage; the third week's log of the day; the thirteenth week's lobby, the first to exchange tokens.
/// </summary>
public class LaterWeekTests : GameTest
{
    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    [Fact]
    public void ALeadersSkillUnlockedMidWeekBringsItsStaffMemberOntoTheStage()
    {
        GamePlayer.NewGame(6);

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

    [Fact]
    public void TheStageMenusTodayLogDrawsEachTilesGuestsInTheirOrder()
    {
        GamePlayer.NewGame(3);
        GamePlayer.EnterStage();
        // The player plays on until a tile held two guests in the period before, with nothing open over the stage.
        static bool TwoOnATile() => new[] { InnManagerOnStage.Instance.CampStat_Mou, InnManagerOnStage.Instance.CampStat_Sea }.Any(camp =>
            camp.RoomTiles.Any(room => CharacterManager.Instance.GetCharactersStayedRoomOnPrevPeriod(room.BelongingCamp, (sbyte)room.PosIndex)?.Count >= 2)
            || camp.FacilTiles.Any(facil => facil.VisitorsInPrevPeriod?.Count >= 2));
        GamePlayer.PlayStage(() => ViewLoader.Instance.CurrentViewType == ViewType.StageView
            && !(PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.IsRequireUserReady && TwoOnATile()
                 && PopupBase.Popups.Count == 0 && DialoguePortraitPopup.Instance.isEnd));
        Assert.Equal(ViewType.StageView, ViewLoader.Instance.CurrentViewType);

        // Each tile's guests are sorted by their place in its list, from 10.
        StageView.Instance.OpenMenuPopup(StageMenuTab.TODAY_LOG);
        Seconds(1);
        var tiles = Object.FindObjectsOfType<CharacterForTodayLog>().GroupBy(guest => guest.transform.parent).ToList();
        Assert.NotEmpty(tiles);
        Assert.All(tiles, tile => Assert.Equal(Enumerable.Range(10, tile.Count()), tile.Select(guest => guest.GetComponent<MeshRenderer>().sortingOrder).OrderBy(x => x)));
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void TheLobbyExchangesTokensOnceAWeekFromTheThirteenthWeek()
    {
        GamePlayer.NewGame(13);
        for (int i = 0; i < 60 && GamePlayer.AnswerDialogue(); i++) Seconds(0.5f);
        var lobby = Live<InnLobbyView>();
        lobby.ClickToPreparations();
        Seconds(2);
        for (int i = 0; i < 60 && GamePlayer.AnswerDialogue(); i++) Seconds(0.5f);

        // With four of the mountain's tokens left, the exchange is refused: nothing is taken or counted, the button is off
        // and the mountain's cost red. (The week's builds, knowhow and reservation cost one token each and leave more than
        // twenty of the week's 42, so the tokens are taken as a reservation takes them, and given back as its cancel does.)
        var inn = LobbyManager.Instance.InnStatus;
        int mountain = inn.CurTokenMou, seaside = inn.CurTokenSea, all = inn.CurTokenAll;
        T Field<T>(string name) => (T)typeof(UIExchangeToken).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lobby.exchangeToken);
        inn.SpendDirectlyToken(CampType.MOUNTAIN, mountain - 4, true);
        lobby.ShowExchangeTokenMenu();
        Seconds(1);
        Assert.True(lobby.exchangeToken.gameObject.activeInHierarchy);
        lobby.exchangeToken.ClickExchange();
        Assert.Equal((4, seaside, all, 0), (inn.CurTokenMou, inn.CurTokenSea, inn.CurTokenAll, (int)LobbyManager.Instance.ExchangeTokenManager.CurExchangeCount));
        Assert.False(Field<UIButton>("_btnExchange").isEnabled);
        Assert.Equal((UIColor.LightRed, UIColor.White), (Field<UILabel>("_labelCostMou").color, Field<UILabel>("_labelCostSea").color));
        inn.SpendDirectlyToken(CampType.MOUNTAIN, 4 - mountain, true);
        lobby.GoBack();
        Seconds(1);

        // Five tokens of each camp for one of the inn's, and the first exchange's achievement; a second one this week is
        // refused, its button off.
        lobby.ShowExchangeTokenMenu();
        Seconds(1);
        Assert.True(Field<UIButton>("_btnExchange").isEnabled);
        lobby.exchangeToken.ClickExchange();
        Assert.Equal((mountain - 5, seaside - 5, all + 1), (inn.CurTokenMou, inn.CurTokenSea, inn.CurTokenAll));
        Assert.True(Steamworks.SteamUserStats.GetAchievement("exchangeToken", out bool achieved) && achieved);
        lobby.exchangeToken.ClickExchange();
        Assert.Equal((mountain - 5, seaside - 5, all + 1), (inn.CurTokenMou, inn.CurTokenSea, inn.CurTokenAll));
        Assert.False(Field<UIButton>("_btnExchange").isEnabled);
        Assert.Empty(UnityHost.Exceptions);
    }
}
