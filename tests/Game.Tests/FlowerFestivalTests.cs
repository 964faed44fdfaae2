using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The flower festival's week played once from the start, as the save view's new game starts it: the festival's story
/// events send guests who want the inn, and the player answers the inn's late happening as soon as it is drawn, taking
/// the choice whose result A closes the mountain cafe (its result B, an even roll, opens it instead). What the game did
/// is recorded for the tests below.
/// </summary>
public class FlowerFestivalPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public readonly Dictionary<string, HashSet<string>> GuestEffects = new(); // by the effect the guest was sent with
    public readonly SortedDictionary<int, (bool closed, bool cafeTakesGuests)> Turns = new();

    public FlowerFestivalPlay()
    {
        GamePlayer.Seed = 3; // a seed that draws it in time for the cafe to reopen within the week, and rolls its result A
        try { GamePlayer.NewGame(8); } finally { GamePlayer.Seed = 2; }
        GamePlayer.EnterStage();
        bool answered = false;
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            foreach (var guest in CharacterManager.Instance.Characters)
                foreach (var effect in guest.ActionController.SupFXsOnUnit.Where(x => x.GenID.Contains("mse_flowerFest_wantsToEnter_")))
                {
                    string sentWith = effect.GenID.Substring(effect.GenID.IndexOf("mse_"));
                    if (!GuestEffects.ContainsKey(sentWith)) GuestEffects[sentWith] = new HashSet<string>();
                    GuestEffects[sentWith].Add($"{effect.UName} {guest.WantToEnter} {guest.State}");
                }
            var phase = PhaseManager.Instance;
            if (phase.CurrentType != PhaseType.Move || !phase.IsRequireUserReady) return true;
            var cafe = InnTileManager.Instance.AllFacilTilesOnBoard.Find(x => x.FacilityType == FacilityType.CAFE && x.BelongingCamp == CampType.MOUNTAIN);
            Turns[StageManager.Instance.TurnCount] = (CafeClosed(), cafe.CanUseFacil(CampType.MOUNTAIN));
            // The inn's happening, answered (with its first choice, GamePlayer's part) the turn it comes.
            var card = System.Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), x => x.RefHpnCase?.UName == "HPN_INN_B" && x.RefHpnCase.State == HpnCaseState.NORMAL);
            if (!answered && card != null && Object.FindObjectOfType<HappeningDecisionPopup>() == null) { card.ClickHappeningCard(); answered = true; }
            return true;
        });
        Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString()));
    }

    // The happening's effect that closes the mountain cafe stands on the inn.
    public static bool CafeClosed() => InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.UName == "sup_Inn_NoFacil_Mou" && x.Param == "CAFE"
        && x.State == SupFxState.ACTIVED);
}

public class FlowerFestivalTests : GameTest, IClassFixture<FlowerFestivalPlay>
{
    readonly FlowerFestivalPlay _play;

    public FlowerFestivalTests(FlowerFestivalPlay play) { _play = play; }

    [Fact]
    public void TheFestivalsGuestsComeInWantingTheInn()
    {
        Assert.Empty(_play.Exceptions);
        // The festival's days send guests with the callback's effect, and its inn effect sends more with its own: each
        // wants the inn while it carries the effect, and some come in.
        foreach (var sentWith in new[] { "mse_flowerFest_wantsToEnter_00", "mse_flowerFest_wantsToEnter_01" })
        {
            Assert.All(_play.GuestEffects[sentWith], x => Assert.StartsWith("SUP_001 True ", x));
            Assert.Contains("SUP_001 True Staying", _play.GuestEffects[sentWith]);
        }
    }

    [Fact]
    public void AHappeningClosesTheCafeForItsTurnsAndItOpensAfter()
    {
        var closed = _play.Turns.Where(x => x.Value.closed).Select(x => x.Key).ToArray();
        Assert.Equal(2, closed.Length);
        Assert.Equal(closed[0] + 1, closed[1]);
        Assert.All(closed, turn => Assert.False(_play.Turns[turn].cafeTakesGuests));
        Assert.True(_play.Turns[closed[1] + 1].cafeTakesGuests);
    }

    [Fact]
    public void ALaterChoiceOpensTheCafeThatAHappeningClosed()
    {
        // The tenth week draws the inn's happening early and its story's portal happening at turn 3, both with the same
        // choice (result A closes the mountain cafe for two turns, B opens it). The player answers them on consecutive
        // turns; with this seed the first closes the cafe and the second's result opens it after one turn.
        GamePlayer.Seed = 4;
        try { GamePlayer.NewGame(10); } finally { GamePlayer.Seed = 2; }
        GamePlayer.EnterStage();
        var answered = new List<(int turn, HappeningCase hpnCase)>();
        var closed = new SortedDictionary<int, bool>();
        GamePlayer.PlayStage(() =>
        {
            var phase = PhaseManager.Instance;
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            if (phase.CurrentType != PhaseType.Move || !phase.IsRequireUserReady || Object.FindObjectOfType<HappeningDecisionPopup>() != null) return true;
            int turn = StageManager.Instance.TurnCount;
            closed[turn] = FlowerFestivalPlay.CafeClosed();
            var cards = Object.FindObjectsOfType<UIHappeningCard>().Where(x => x.RefHpnCase?.State == HpnCaseState.NORMAL
                && x.RefHpnCase.HpnWhenCoped.Any(item => item.UName == "HPNI_INN_B")).ToArray();
            bool first = answered.Count == 0 && cards.Length == 2, second = answered.Count == 1 && answered[0].turn < turn && cards.Length == 1;
            if (first || second)
            {
                answered.Add((turn, cards[0].RefHpnCase));
                cards[0].ClickHappeningCard();
            }
            return true;
        });
        Assert.Empty(UnityHost.Exceptions);
        Assert.Equal(new[] { false, true }, answered.Select(x => x.hpnCase.HpnWhenCoped[0].IsResultB));
        // Closed from the turn after the first answer's result, and open again on the next, a turn before its end.
        int closedTurn = Assert.Single(closed.Where(x => x.Value)).Key;
        Assert.Equal(answered[0].turn + 2, closedTurn);
        Assert.False(closed[closedTurn + 1]);
    }
}
