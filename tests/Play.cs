// Test helper: starts a scene through the host as a player would, with a fresh save, and runs host commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    readonly Commands host = new Commands();
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "test-prefs-" + Guid.NewGuid() + ".json");

    /// <summary>Starts the scene; setup runs on the save before the scene starts.</summary>
    public Play(string scene, Action setup = null, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        host.Start(null, PrefsFile);
        setup?.Invoke();
        if (scene != null) UnityEngine.SceneManagement.SceneManager.LoadNow(scene);
    }

    public string Do(params string[] lines)
    {
        string last = "";
        foreach (var l in lines) last = host.Execute(l);
        return last;
    }

    public static GameObject Find(string name) => Commands.Find(name);

    public void Dispose()
    {
        host.Stop();
        Engine.Reset();
        PlayerPrefs.FilePath = null;
        if (File.Exists(PrefsFile)) File.Delete(PrefsFile);
    }
}

