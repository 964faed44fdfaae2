using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine's state is static, as Unity's is: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine and a fresh save folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        UnityHost.Reset();
        GamePlayer.NewRun();
    }

    protected static void Seconds(float seconds) => UnityHost.RunFrames((int)(seconds * 60));

    public void Dispose()
    {
        UnityHost.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
