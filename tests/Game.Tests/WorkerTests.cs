using UnityEngine;
using Xunit;

/// <summary>Wispies on a stage: one use each, busy while picked or out, back after the use's turns.</summary>
public class WorkerTests : GameTest
{
    [Fact]
    public void WispiesPickedForAUseAreBusyUntilTheyComeBack()
    {
        var stageView = UnityHost.AddSceneObject<StageView>();
        // The wisp tokens of the stage prefab carry the scale tween their emphasis plays.
        foreach (var token in stageView.GetComponentsInChildren<UIWorkerToken>(true)) token.gameObject.AddComponent<TweenScale>();
        UnityHost.AddSceneObject<InnManagerOnStage>();
        WorkerManager workers = WorkerManager.Instance;
        workers.CreateWispiesOnStage(3);
        // The cost check a skill or happening choice makes.
        Assert.True(CommonMethods.HasEnoughCost(CostType.WISPIE, 3));
        Assert.False(CommonMethods.HasEnoughCost(CostType.WISPIE, 4));
        // Story mode never runs short of gold; a doubt cost needs a camp.
        Assert.True(CommonMethods.HasEnoughCost(CostType.GOLD, 1_000_000));
        Assert.False(CommonMethods.HasEnoughCost(CostType.DOUBT, 0));

        var use = new object();
        workers.SelectWorker(use, WorkerType.WISPIE, 2);
        Assert.False(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 2));
        workers.CancelSelectedWorker(use);
        Assert.True(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 3));

        workers.SelectWorker(use, WorkerType.WISPIE, 2);
        workers.ReserveWorker(use);
        workers.WrapupWispsData(PhaseType.WrapupData);
        Assert.Equal(2, workers.WispieWorkers.FindAll(x => x.WorkerState == WorkerState.USING).Count);
        Assert.False(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 2));

        // Another phase passes no turn; the next wrap-up brings them back.
        workers.WrapupWispsData(PhaseType.SetupTurn);
        Assert.False(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 2));
        workers.WrapupWispsData(PhaseType.WrapupData);
        Assert.True(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 3));
    }
}
