using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>A fresh stand-in engine, with saved data in a folder of its own, and one fixed step per frame.</summary>
public abstract class Rig : IDisposable
{
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "rig-test-" + Guid.NewGuid().ToString("N"));

    protected Rig()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Host.Reset();
        Application.targetFrameRate = 50;
    }

    public virtual void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>Sets a field as the inspector would, private ones and those of base classes included.</summary>
    protected static void Set(object target, string field, object value) => Example.Scenes.Set(target, field, value);

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    /// <summary>A room on the object, sides given as up, right, down, left: 'D' door, 'W' wall, 'E' empty.</summary>
    protected static Block MakeBlock(GameObject go, string urdl)
    {
        go.AddComponent<RectTransform>();
        var block = go.AddComponent<Block>();
        SetSides(block, urdl);
        Set(block, "outlinerPrefab", Host.Prefab("Outline").AddComponent<RectTransform>());
        Set(block, "wallPrefab", Host.Prefab("Wall"));
        Set(block, "doorPrefab", Host.Prefab("Door"));
        return block;
    }

    protected static void SetSides(Block block, string urdl)
    {
        CellState[] s = urdl.Select(c => c == 'D' ? CellState.Door : c == 'W' ? CellState.Wall : CellState.Empty).ToArray();
        (block.Up, block.Right, block.Down, block.Left) = (s[0], s[1], s[2], s[3]);
    }

    /// <summary>The sides the room shows in its current rotation, up, right, down, left.</summary>
    protected static string Sides(Block block) =>
        string.Concat(new[] { block.GetUp(), block.GetRight(), block.GetDown(), block.GetLeft() }.Select(s => s.ToString()[0]));
}
