/*
 * Gives every test a fresh engine. Construction resets Engine, points persistentDataPath at a temp
 * folder unique to the instance, and records Unity log messages. It also puts the static ad,
 * purchase and game-server flags and the GameConfig arena values back to fixed defaults. Logged
 * searches the recorded messages by substring. Dispose unsubscribes, resets the engine again and
 * deletes the folder. Parallel runs are disabled for the assembly because every test shares the
 * one engine and its statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One engine per process: each test starts from an empty scene, fresh statics and its own PlayerPrefs folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> logs = new List<string>();

    protected EngineTest()
    {
        Engine.Reset();
        Application.persistentDataPath = dataDir;
        Application.logMessageReceived += OnLog;
        PurchaseManager.isNoAds = false;
        AdServer.adConfigGetAlready = false;
        AdServer.TimeOut = false;
        AdServer.adConf = null;
        GameServer.GetAlready = false;
        GameServer.TimeOut = false;
        GameConfig.arenaActiveLevel = 11;
        GameConfig.arenaTime = 60;
        GameConfig.aiRevive = 0.5f;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (logs) logs.Add(condition);
    }

    protected bool Logged(string part)
    {
        lock (logs) return logs.Exists(l => l.Contains(part));
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
