using UnityEngine;
using Xunit;

/// <summary>Wispies on a stage: one use each, busy while picked or out, back after the use's turns.</summary>
public class WorkerTests : GameTest
{
    [Fact]
    public void WispiesPickedForAUseAreBusyUntilTheyComeBack()
    {
        UnityHost.AddSceneObject<StageView>();
        UnityHost.AddSceneObject<InnManagerOnStage>();
        WorkerManager workers = WorkerManager.Instance;
        workers.CreateWispiesOnStage(3);
        Assert.True(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 3));
        Assert.False(workers.HasEnoughWorkerCost(WorkerType.WISPIE, 4));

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
