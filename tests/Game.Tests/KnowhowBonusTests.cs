using Xunit;

/// <summary>
/// Buying know-how in the lobby. KH_MOU_001 and KH_SEA_001 each cost one token of their camp, need the
/// wood tier and are the first step of their category.
/// </summary>
public class KnowhowBonusTests : GameTest
{
    [Fact]
    public void ABonusIsBoughtOnlyWithItsCampsTokenAndARefundGivesTheTokenBack()
    {
        BootScene.Make();
        RecordDataManager.Instance.InitNewGame();
        RecordDataManager.Instance.RecordData.token_MOU = 1;
        LobbyManager.Instance.InitForNewWeek(true);
        KnowhowBonusManager manager = KnowhowBonusManager.Instance;
        KnowhowBonus mountain = manager.KnowhowBonus.Find(x => x.UID == 310001);
        KnowhowBonus seaside = manager.KnowhowBonus.Find(x => x.UID == 310002);
        InnStatusInLobby inn = LobbyManager.Instance.InnStatus;

        // No seaside token: refused, nothing changes.
        Assert.False(manager.BuyKnowhowBonus(seaside));
        Assert.True(seaside.IsNotBuy);
        Assert.Equal(UIkhbBuyState.PURCHASABLE, manager.GetPurchasableInfoForUI(seaside));

        Assert.True(manager.BuyKnowhowBonus(mountain));
        Assert.True(mountain.IsBought);
        Assert.Equal(0, inn.CurTokenMou);
        Assert.Equal(0, RecordDataManager.Instance.RecordData.token_MOU);
        Assert.False(manager.BuyKnowhowBonus(mountain));
        manager.RecordKnowhowBonusInfosForStage();
        Assert.Equal(mountain.PurchaseStatus, RecordDataManager.Instance.PurchasedInfoOnKhBonuses[310001]);

        Assert.True(manager.RefundKnowhowBonus(mountain));
        Assert.True(mountain.IsNotBuy);
        Assert.Equal(1, inn.CurTokenMou);
        Assert.False(manager.RefundKnowhowBonus(mountain));
    }
}
