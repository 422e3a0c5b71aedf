using System;
using UnityEngine;

/// <summary>
/// Each test starts from an empty scene, no player state and a fresh stand-in server.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly GameServerStub server = new GameServerStub();

    protected SceneTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
        ProgressLogic.levels.Clear();
        Wealth.balance.Clear();
        Auth.currentAuth = null;
        Auth.ready = false;
        Auth.authorized = false;
        The.levelAbstract = null;
        The.gameLogic = null;
    }

    /// <summary>The start object with the given purchase service, pointed at the test's server.</summary>
    protected T Setup<T>(params Flag[] flags) where T : UnibillPurchaseService, new()
    {
        var go = new GameObject("GlobalSetup");
        GlobalSetup setup = go.AddComponent<GlobalSetup>();
        setup.serverUrl = server.url;
        setup.config.flags.AddRange(flags);
        return go.AddComponent<T>();
    }

    public void Dispose()
    {
        server.Dispose();
    }
}
