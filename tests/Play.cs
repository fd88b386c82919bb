// The one shared test helper: starts the game in a fresh data folder and runs player commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Starts the game at the main menu in a new temp data folder (or the given one).</summary>
    public static string Start(string dataPath = null)
    {
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "cargame-" + Guid.NewGuid().ToString("N"));
        Player.Start(dataPath);
        return dataPath;
    }

    /// <summary>Runs command lines and returns the log lines they printed.</summary>
    public static string Run(params string[] lines) { return Log(() => { foreach (string line in lines) Player.Run(line); }); }

    /// <summary>Runs an action and returns the log lines it printed.</summary>
    public static string Log(Action action)
    {
        int from = Host.Lines.Count;
        action();
        return string.Join("\n", Host.Lines.Skip(from));
    }

    public static T Get<T>(string name) where T : Component { return Host.Find(name, false).GetComponent<T>(); }
}
