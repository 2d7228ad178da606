using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh on the host, with its own persistent-data folder.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string DataPath = Directory.CreateTempSubdirectory("game-tests").FullName;

    static Play()
    {
        GameStart.RegisterScenes();
    }

    protected Play()
    {
        Host.Reset(DataPath);
    }

    public void Dispose()
    {
        Host.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }

    protected void WriteData(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(DataPath, path)));
        File.WriteAllText(Path.Combine(DataPath, path), text);
    }
}
