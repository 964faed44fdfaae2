using UnityEngine;
using Xunit;

/// <summary>
/// Jobs that rest on the host's scene and prefab contents: the lobby's room management and know-how, played from the
/// start as the player plays them.
/// </summary>
public class SceneJobsTests : GameTest
{
    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    static InnStatusInLobby Inn => LobbyManager.Instance.InnStatus;

    // A new game played through its first two weeks into the third week's lobby; the second week's stage pays the
    // tokens given (as a quest's or a battle's reward does).
    static void IntoTheThirdWeeksLobby(int seaside, int mountain, int all)
    {
        GamePlayer.NewGame();
        GamePlayer.EnterStage();
        GamePlayer.PlayStage();
        GamePlayer.EnterStage();
        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(seaside, CampType.SEASIDE);
        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(mountain, CampType.MOUNTAIN);
        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(all, CampType.INN);
        GamePlayer.PlayStage();
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(3, RecordDataManager.Instance.CurStageNum);
    }

    [Fact]
    public void TheLobbyExpandsAndRefundsRoomsAndKnowhowWithCampTokensAndRefusesWithout()
    {
        IntoTheThirdWeeksLobby(seaside: 2, mountain: 0, all: 1);
        var lobby = Live<InnLobbyView>();

        // Managing the rooms opens on the seaside board's last room, which can take its next level.
        lobby.ShowManageInnMenu();
        Seconds(1);
        var detail = lobby.manageInn.BoardTileDetail;
        var room = lobby.manageInn.SelectedUIBoardTile.RefSpace;
        Assert.Equal(CampType.SEASIDE, room.CampType);
        sbyte step = room.BoughtStep;
        detail.ClickExpandButton();
        Seconds(1);
        Assert.Equal(step + 1, room.BoughtStep);
        Assert.Equal((1, 0), (Inn.CurTokenSea, Inn.CurTokenAll));

        // The mountain board's first facility: no mountain token, refused.
        var facility = InnTileManager.Instance.FindTileSpaceForUIInnBoard(0, CampType.MOUNTAIN);
        Assert.True(facility.HasPurchasableThisWeek);
        lobby.manageInn.SelectTileAndShowDetail(facility);
        detail.ClickExpandButton();
        Seconds(1);
        Assert.Equal(facility.OwnedStep, facility.BoughtStep);

        // The room's new level is refunded: its tokens come back.
        lobby.manageInn.SelectTileAndShowDetail(room);
        detail.ClickRefundButton();
        Seconds(1);
        Assert.Equal(step, room.BoughtStep);
        Assert.Equal((2, 1), (Inn.CurTokenSea, Inn.CurTokenAll));

        // Know-how: the seaside board's first step is bought and refunded; the mountain one is refused.
        lobby.ShowPurchaseKnowhowMenu();
        Seconds(1);
        var knowhow = lobby.purchaseKnowhow;
        var seaside = KnowhowBonusManager.Instance.KnowhowBonus.Find(x => x.Camp == CampType.SEASIDE && x.Category == 1 && x.OrderByCategory == 1);
        knowhow.ClickToBuy();
        Seconds(1);
        Assert.True(seaside.IsBought);
        Assert.Equal(2 - seaside.CostCampToken, Inn.CurTokenSea);
        knowhow.ClickToRefund();
        Seconds(1);
        Assert.True(seaside.IsNotBuy);
        Assert.Equal(2, Inn.CurTokenSea);
        knowhow.ClickToMountainTab();
        knowhow.ClickToBuy();
        Seconds(1);
        Assert.True(KnowhowBonusManager.Instance.KnowhowBonus.Find(x => x.Camp == CampType.MOUNTAIN && x.Category == 1 && x.OrderByCategory == 1).IsNotBuy);
        Assert.Empty(UnityHost.Exceptions);
    }
}
