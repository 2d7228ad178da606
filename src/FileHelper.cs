using System.IO;
using UnityEngine;

/// <summary>
/// Reads the built-in levels from StreamingAssets and the editor's levels from persistent data.
/// </summary>
public static class FileHelper
{
    public static string ReadFileFromStreamingAsset(string path)
    {
        return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, path));
    }

    /// <summary>
    /// A missing file is created empty, with its folders, and gives "".
    /// </summary>
    public static string ReadFileOrCreat(string path)
    {
        CreateFileInPersistentData(path);
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, path));
    }

    public static void CreateFileInPersistentData(string path)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, path);
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        if (!File.Exists(fullPath))
        {
            File.WriteAllText(fullPath, "");
        }
    }

    public static void WriteFile(string path, string text)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, path), text);
    }
}
