using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example as its user does, with saved data in a folder of its own, and drives it with the
/// example's commands. The engine stand-in is one per process, so tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Restart();
    }

    /// <summary>A new start of the program on the same saved data.</summary>
    protected void Restart()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Host.Log = log.Add;
        Program.Start();
        Run("frames 2");
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Execute(command);
    }

    protected static GameObject Find(string name) => Host.FindAll(name).FirstOrDefault();

    protected static T Service<T>() where T : class => ServiceLocator.Get<T>();

    /// <summary>Runs frames until the condition holds, failing after the limit.</summary>
    protected static void FramesUntil(Func<bool> condition, int limit = 600)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < limit, "the condition did not come about");
            Host.Frame();
        }
    }

    protected bool Logged(string line) => log.Contains(line);

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
