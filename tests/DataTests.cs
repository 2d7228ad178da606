/*
 * Loads level data, files and helper output from files written straight into the test's data
 * folder, without loading any scene. It covers the custom level list, parsing of single level
 * files, file creation and two formatting helpers.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

public class DataTests : Play
{
    [Fact]
    public void CustomLevelsAreReadInTheirListedOrder()
    {
        // The listed ids are 7 then 2, and maps are numbered by their place in this list from 1,
        // so GetMap(1) is Level7 and GetMap(2) is Level2.
        WriteData("LevelData/AllLevel.json", "[7,2]");
        WriteData("LevelData/Level7.json", Level(6, 5, true, (1, 2, 3, 90, "r")));
        WriteData("LevelData/Level2.json", "{\"width\":5,\"height\":8,\"data\":[]}");

        AllMapData.It.Init(GamePanel.GameType.Custom);

        Assert.Equal(2, AllMapData.It.MapCount());
        AllMapData.MapData first = AllMapData.It.GetMap(1);
        Assert.Equal((6, 5), (first.width, first.height));
        // The "r" flag makes the Level helper write canRotate true, so only that flag is expected
        // to be set.
        Assert.Equal((1, 2, 3, 90, true), (first.ItemDatas[0].x, first.ItemDatas[0].y, first.ItemDatas[0].type, first.ItemDatas[0].angle, first.ItemDatas[0].canRotate));
        Assert.Equal(8, AllMapData.It.GetMap(2).height);
        Assert.False(AllMapData.It.GetMap(2).shuffle);
        Assert.Empty(AllMapData.It.GetMap(2).ItemDatas);
    }

    [Fact]
    public void ABadItemStopsParsingAndIdsMayBeStrings()
    {
        // The id is given as a JSON string, yet it still finds Level3.json.
        WriteData("LevelData/AllLevel.json", "[\"3\"]");
        // The second item has only x. The map keeps all three entries, but the second and the
        // complete third one both stay at type 0, so parsing stops at the bad item.
        WriteData("LevelData/Level3.json", "{\"width\":5,\"height\":5,\"shuffle\":true,\"data\":[{\"x\":1,\"y\":1,\"type\":2,\"angle\":0,\"canRotate\":false,\"canDrag\":false,\"canMove\":false},{\"x\":2},{\"x\":3,\"y\":3,\"type\":4,\"angle\":0,\"canRotate\":false,\"canDrag\":false,\"canMove\":false}]}");

        AllMapData.It.Init(GamePanel.GameType.Custom);

        AllMapData.MapData map = AllMapData.It.GetMap(1);
        Assert.True(map.shuffle);
        Assert.Equal(3, map.ItemDatas.Length);
        Assert.Equal(2, map.ItemDatas[0].type);
        Assert.Equal(0, map.ItemDatas[1].type);
        Assert.Equal(0, map.ItemDatas[2].type);
    }

    [Fact]
    public void FileHelperCreatesAMissingFileAndKeepsAnExistingOne()
    {
        // A missing file reads as an empty string and is created in the data folder, as the next
        // line checks.
        Assert.Equal("", FileHelper.ReadFileOrCreat("LevelData/AllLevel.json"));
        Assert.True(File.Exists(Path.Combine(DataPath, "LevelData/AllLevel.json")));

        FileHelper.WriteFile("LevelData/AllLevel.json", "[1]");
        // Creating a file that already exists leaves its content untouched.
        FileHelper.CreateFileInPersistentData("LevelData/AllLevel.json");
        Assert.Equal("[1]", FileHelper.ReadFileOrCreat("LevelData/AllLevel.json"));
    }

    [Fact]
    public void ListToJsonJoinsTheItems()
    {
        Assert.Equal("[]", ConvertTools.ListToJson(new List<int>()));
        // Items are joined with commas and no spaces, and an empty list gives "[]".
        Assert.Equal("[1,2]", ConvertTools.ListToJson(new List<int> { 1, 2 }));
    }

    [Fact]
    public void IntToTimeShowsMinutesAndSecondsOrHoursAndMinutes()
    {
        // 125 s is 2 min 5 s. For 3725 s (3600 + 120 + 5) hours appear and the seconds are
        // dropped.
        Assert.Equal("2m 5s", GamePanel.IntToTime(125));
        Assert.Equal("1h 2m", GamePanel.IntToTime(3725));
    }
}
