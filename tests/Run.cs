// Test helpers: each test starts the engine afresh with its own PlayerPrefs file. The engine is
// one global player, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Run
{
    public static string Prefs() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    /// <summary>The game's scene through the start program's host.</summary>
    public static Host Scene(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        EngineHost.Output = null;
        return new Host(platform, Prefs());
    }

    /// <summary>A scene of the test's own small objects.</summary>
    public static void Objects(Action build)
    {
        EngineHost.Output = null;
        EngineHost.Start(build, "Test", RuntimePlatform.LinuxPlayer, Prefs());
    }

    public static T Get<T>(string name) => EngineHost.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
    public static bool Logged(string text) => EngineHost.Log.Any(l => l.Contains(text));
}
