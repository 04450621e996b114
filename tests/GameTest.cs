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

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, was {actual}");

    protected int Count(string line) => log.Count(l => l == line);

    protected static Transform Heroine => Find("Heroine(Clone)").transform;

    /// <summary>Opens the game from the menu and waits until a key press can start the first turn.</summary>
    protected void Play()
    {
        Run("click PlayButton");
        FramesUntil(() => Host.ActiveScene == "Game");
        Run("frames 10");
    }

    /// <summary>Holds WASD toward the target each frame until done() holds, then lets go.</summary>
    protected static void Steer(Transform mover, Func<Vector3> target, Func<bool> done, int limit = 900)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < limit, "the target was not reached");
            Vector3 d = target() - mover.position;
            Hold(KeyCode.D, d.x > 0.2f);
            Hold(KeyCode.A, d.x < -0.2f);
            Hold(KeyCode.W, d.y > 0.2f);
            Hold(KeyCode.S, d.y < -0.2f);
            Host.Frame();
        }
        foreach (KeyCode key in new[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D }) Host.Release(key);
    }

    private static void Hold(KeyCode key, bool down)
    {
        if (down) Host.Press(key);
        else Host.Release(key);
    }

    /// <summary>Starts the heroine's turn, waits, then walks her straight into the goal room's key.</summary>
    protected void HeroineWins(float wait)
    {
        int wins = Count("event: OnPlayerWin");
        Run("tap F", $"frames {(int)(wait * 30)}");
        Steer(Heroine, () => Find("Key").transform.position, () => Count("event: OnPlayerWin") > wins);
    }

    /// <summary>Starts the turn and waits until it is lost: the heroine runs out of time, or reaches the goal in a ghost's turn.</summary>
    protected void LoseTurn()
    {
        int losses = Count("event: OnPlayerLoose");
        Run("tap F");
        FramesUntil(() => Count("event: OnPlayerLoose") > losses);
    }

    /// <summary>
    /// The three turns of the first stage: the heroine wins, the ghost catches her, she wins again, waiting
    /// out the ghost's replayed tether. Gives that wait.
    /// </summary>
    protected float PlayFirstStage()
    {
        HeroineWins(0f);
        float wait = GhostWins("Ghost_2") + 3.5f;
        HeroineWins(wait);
        return wait;
    }

    /// <summary>Clicks the offered room whose icon is that room's.</summary>
    protected void Pick(string room)
    {
        GameObject button = Host.FindAll("RoomButton(Clone)").Find(b => b.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite.name == room + "_icon");
        Assert.NotNull(button);
        Host.Click(button);
    }

    /// <summary>
    /// Starts the ghost's turn; the ghost stays at its spawn point and, once the heroine's replay is under
    /// way, fires a tether at the point ahead on her way where the two meet, until she is caught.
    /// Gives the seconds into the turn of the last shot.
    /// </summary>
    protected float GhostWins(string ghostName)
    {
        int wins = Count("event: OnPlayerWin");
        Vector3 ghost = Find(ghostName).transform.position;
        Run("tap F");
        float start = Time.time, shot = 0f;
        Vector3 last = Heroine.position;
        for (int i = 0; Count("event: OnPlayerWin") == wins; i++)
        {
            Assert.True(i < 600, "the ghost did not catch the heroine");
            Run("frames 1");
            Vector3 step = Heroine.position - last;
            last = Heroine.position;
            if (step.magnitude < 0.01f || Find("deathC_" + ghostName) != null) continue;
            for (float ahead = 0.5f; ahead < 6f; ahead += 0.25f)
            {
                Vector3 meet = last + step.normalized * ahead;
                float reach = (meet - ghost).magnitude;
                if (reach / 10f + 0.1f > ahead / 5f || ahead / 5f > 1.9f + (20f - reach) / 20f) continue;
                Host.PointAt(meet);
                Run("tap Mouse0");
                shot = Time.time - start;
                break;
            }
        }
        return shot;
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
