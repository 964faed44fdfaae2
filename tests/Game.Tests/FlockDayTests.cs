using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The forty-second week's flock days (the mountain's on day 4, the seaside's on day 5), played from the title's test week:
/// from each flock day's morning the camp's flock effect stands on the inn, and the turn's setup fills that day's free lanes
/// with flock guests, who walk the road to the inn (this week's ordinary ones drawn from the whole character table).
/// </summary>
public class FlockDayTests : GameTest
{
    [Fact]
    public void AFlockDayFillsItsCampsLanesWithGuestsWhoWalkTheRoad()
    {
        GamePlayer.NewGame(42);
        GamePlayer.EnterStage();
        var flocks = new SortedDictionary<int, string>();                   // the flock effects on the inn, by turn
        var spawned = new SortedDictionary<int, (int mou, int sea)>();      // the turn's spawns, by camp
        var farthest = new Dictionary<string, (CampType camp, int row)>();  // each guest's farthest row on the road
        int lanes = 0;
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            foreach (var guest in CharacterManager.Instance.Characters)
                farthest[guest.SpawnID] = (guest.Camp, System.Math.Max(farthest.GetValueOrDefault(guest.SpawnID).row, guest.TilePosition.row));
            var phase = PhaseManager.Instance;
            if (phase.CurrentType != PhaseType.Move || !phase.IsRequireUserReady) return true;
            int turn = StageManager.Instance.TurnCount;
            lanes = StageTileConfig.Instance.numOfTilesPerRow[0];
            flocks[turn] = string.Join(",", InnManagerOnStage.Instance.SupFXsOnInn.Where(x => x.State == SupFxState.ACTIVED
                && CommonMethods.IsFlock_SupFX((int)x.SupType)).Select(x => x.UName));
            spawned[turn] = (SpawnManager.Instance.SpawnTimeTable_Forest[turn - 1].Count, SpawnManager.Instance.SpawnTimeTable_Seaside[turn - 1].Count);
            return true;
        });
        Assert.Empty(UnityHost.Exceptions);
        Assert.Equal(Enumerable.Range(1, 20), flocks.Keys);
        Assert.All(flocks, x => Assert.Equal(x.Key <= 12 ? "" : x.Key <= 16 ? "sup_Inn_Flock_Mou" : "sup_Inn_Flock_Sea", x.Value));
        for (int turn = 13; turn <= 20; turn++)
        {
            var camp = turn <= 16 ? CampType.MOUNTAIN : CampType.SEASIDE;
            Assert.Equal(lanes, camp == CampType.MOUNTAIN ? spawned[turn].mou : spawned[turn].sea);
            // Each of the turn's guests of the flock's camp came onto the road and walked it, the last turn's a row or more.
            var guests = farthest.Where(x => x.Key.StartsWith($"{turn:D2}T") && x.Value.camp == camp).ToArray();
            Assert.Equal(lanes, guests.Length);
            Assert.All(guests, x => Assert.True(x.Value.row > 1, x.Key));
        }
    }
}
