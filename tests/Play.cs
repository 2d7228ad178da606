/*
 * Base class for every test: it gives each test a temporary data folder, passes it to Host.Reset
 * before and after the test, and deletes it afterwards. Helpers write and read data files, run
 * console commands, open menus and levels, reach board cells, search printed lines and build level
 * JSON.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh on the host, with its own persistent-data folder, and plays it
/// with the console's commands.
/// </summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder.
    /// </summary>
    protected readonly string DataPath = Directory.CreateTempSubdirectory("game-tests").FullName;

    /// <summary>
    /// Runs once per process, before the first test builds an instance.
    /// </summary>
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
        // Creates parent folders such as LevelData first, since they do not exist in a new folder.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(DataPath, path)));
        File.WriteAllText(Path.Combine(DataPath, path), text);
    }

    protected string ReadData(string path) => File.ReadAllText(Path.Combine(DataPath, path));

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Command(command);
        }
    }

    protected static void StartGame()
    {
        Host.Load("StartScene");
        // The menu panel finishes dropping in by about 1.1 s (see MenuTests), so buttons can be
        // clicked afterwards.
        Host.RunSeconds(1.1f);
    }

    /// <summary>
    /// From the menu to the level select of the built-in or the custom levels.
    /// </summary>
    protected static void OpenLevelSelect(string button = "StartGameBtn")
    {
        StartGame();
        Do("click " + button, "wait 1.6");
    }

    protected static void OpenLevel(int level)
    {
        // Level n is the button at text index n − 1, so level 1 is text#0.
        Do("click text#" + (level - 1), "wait 0.6");
    }

    /// <summary>
    /// The board array is indexed by column, then row.
    /// </summary>
    protected static ItemNew Cell(int col, int raw) => GamePanel.It.ItemCompute.Items[col, raw];

    /// <summary>
    /// Builds the cell object name used by click, swipe and drag commands. The comma is the
    /// full-width character.
    /// </summary>
    protected static string CellName(int col, int raw) => "col=" + col + "，raw=" + raw;

    /// <summary>
    /// Reads the private icon field by reflection.
    /// </summary>
    protected static Image Icon(ItemNew item) => (Image)typeof(ItemNew).GetField("icon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);

    protected static string Sprite(int col, int raw) => Icon(Cell(col, raw)).sprite.name;

    protected static float Angle(int col, int raw) => Cell(col, raw).ItemRotation.eulerAngles.z;

    protected static bool Printed(string text) => Host.Lines.Any(line => line.Contains(text));

    protected static int CountPrinted(string text) => Host.Lines.Count(line => line.Contains(text));

    protected static T Object<T>(string name) => Host.Hierarchy(false).First(o => o.name == name).GetComponent<T>();

    /// <summary>
    /// Each letter in flags switches one item flag on: r for canRotate, d for canDrag, m for
    /// canMove. For example, "rm" gives true, false, true. Booleans are lower-cased to be valid
    /// JSON.
    /// </summary>
    protected static string Level(int width, int height, bool shuffle, params (int x, int y, int type, int angle, string flags)[] items)
    {
        return "{\"width\":" + width + ",\"height\":" + height + ",\"shuffle\":" + shuffle.ToString().ToLower() + ",\"data\":["
            + string.Join(",", items.Select(i => "{\"x\":" + i.x + ",\"y\":" + i.y + ",\"type\":" + i.type + ",\"angle\":" + i.angle
                + ",\"canRotate\":" + i.flags.Contains('r').ToString().ToLower() + ",\"canDrag\":" + i.flags.Contains('d').ToString().ToLower()
                + ",\"canMove\":" + i.flags.Contains('m').ToString().ToLower() + "}")) + "]}";
    }

    /// <summary>
    /// Writes custom levels 1 and 2 (1 a blank, so that no tutorial starts) and opens level 2 on the
    /// game scene.
    /// </summary>
    protected void OpenCustomLevel(string level)
    {
        WriteData("LevelData/AllLevel.json", "[1,2]");
        WriteData("LevelData/Level1.json", Level(5, 5, true));
        WriteData("LevelData/Level2.json", level);
        // The game type is set before the scene loads.
        GamePanel.gameType = GamePanel.GameType.Custom;
        Host.Load("GameScene");
        Host.RunSeconds(1);
        GamePanel.It.OpenLevel(2);
        Host.RunSeconds(0.5f);
    }
}
