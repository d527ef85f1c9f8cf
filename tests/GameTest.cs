using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene with the save in a new temporary folder. The engine is shared, so
/// tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Application.persistentDataPath = dataPath;
        Input.SetKey(KeyCode.Space, false);
        Program.Start();
    }

    protected static GameScene Scene => GameScene.Current;

    protected static Transform Player => Scene.player.transform;

    protected static void Play(params string[] commands)
    {
        Array.ForEach(commands, Program.Run);
    }

    /// <summary>
    /// A private field of a script, as the scene holds it.
    /// </summary>
    protected static T Get<T>(object target, string field) => (T)GameScene.Field(target, field).GetValue(target);

    /// <summary>
    /// The save file's two numbers: total length, then best score.
    /// </summary>
    protected (int length, int best) Saved()
    {
        byte[] file = File.ReadAllBytes(Path.Combine(dataPath, "SwingKingSave"));
        Assert.Equal(8, file.Length);
        return (BitConverter.ToInt32(file, 0), BitConverter.ToInt32(file, 4));
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }
}
