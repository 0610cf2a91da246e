using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with an empty scene and its own persistent data folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
