/*
 * Drives the level editor with console commands: making a level, editing and saving its cells, and
 * choosing the id for a new level. It also checks that the custom game lists and opens editor
 * levels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : Play
{
    [Fact]
    public void EditorMakesALevelEditsItsCellsAndSavesOnlyFilledOnes()
    {
        StartGame();
        // Dropdown choices 1 and 3 give the 6 by 8 size that the saved file shows below.
        Do("click EditorLevelBtn", "wait 1", "click AddOneLevelBtn", "set widthDD 1", "set heightDD 3", "click OkBtn");
        Assert.Equal("[0]", ReadData("LevelData/AllLevel.json"));
        Assert.Equal("{\"width\":6,\"height\":8,\"data\":[]}", ReadData("LevelData/Level0.json"));
        Assert.Equal("LV1", Host.Find("Text").GetComponent<UnityEngine.UI.Text>().text);

        // Cells are numbered row by row across the six-wide grid, so clone #8 is x=2, y=1 (8 = 1×6
        // + 2) and #10 is x=4, y=1. These are the two cells saved below.
        Do("click LevelBtnPrefab(Clone)", "wait 0.1", "click EditoringItemPrefab(Clone)#8");
        // The second click, on #20, leaves the panel on the first cell, as the coordinate text
        // shows.
        Do("wait 0.1", "click EditoringItemPrefab(Clone)#20");
        Assert.Equal("坐标   x=2:y=1", Object<EditorItemPanel>("EditorItemPanel").PointT.text);
        // Toggle #5 sets type 5, the rotate button sets angle 90 and CanMoveTo sets canMove, all
        // of which appear in the first saved item.
        Do("click ItemTypeToggles#5", "click RotateBtn", "click CanMoveTo", "click ApplyBtn", "wait 0.1");
        // Cell #9 (x=3) is edited and then cancelled, so it is not saved.
        Do("click EditoringItemPrefab(Clone)#9", "wait 0.1", "click ItemTypeToggles#3", "click CancleBtn", "wait 0.1");
        // With the defaults on, a newly opened cell starts with dragging allowed, and the second
        // saved item shows this as canDrag true.
        Do("click UseDefaultTog", "click DefaultDragTog", "click EditoringItemPrefab(Clone)#10", "wait 0.1");
        Assert.True(Object<EditorItemPanel>("EditorItemPanel").CanDragTo.isOn);
        Do("click ItemTypeToggles#1", "click ApplyBtn", "click SaveLevelDataBtn");

        // Only the two applied cells are written, in order of their cell number.
        Assert.Equal("{\"width\":6,\"height\":8,\"data\":["
            + "{\"x\":2,\"y\":1,\"type\":5,\"angle\":90,\"canRotate\":false,\"canDrag\":false,\"canMove\":true},"
            + "{\"x\":4,\"y\":1,\"type\":1,\"angle\":0,\"canRotate\":false,\"canDrag\":true,\"canMove\":false}]}", ReadData("LevelData/Level0.json"));
        Assert.True(Object<EditorItemScene>("Canvas").SelectPanel.activeSelf);

        // An edit applied to cell #0 is dropped when the level editor is cancelled instead of
        // saved.
        Do("click LevelBtnPrefab(Clone)", "wait 0.1", "click EditoringItemPrefab(Clone)#0", "wait 0.1", "click ItemTypeToggles#2", "click ApplyBtn", "click CancleEditorBtn");
        Assert.DoesNotContain("\"x\":0", ReadData("LevelData/Level0.json"));

        Do("click BackBtn", "wait 1");
        Assert.NotNull(Object<MainMenuScene>("Canvas"));
    }

    [Fact]
    public void NewLevelIdIsOneAboveTheLastListed()
    {
        // The list holds ids 4 and then 2.
        WriteData("LevelData/AllLevel.json", "[4,2]");
        StartGame();
        Do("click EditorLevelBtn", "wait 1");
        EditorItemScene.It.AddOneLevel(5, 5);
        // The new id is one above the last listed id (2), not above the largest (4).
        Assert.Equal("[4,2,3]", ReadData("LevelData/AllLevel.json"));
        // Buttons are labelled by their position in the list, not by their id.
        Assert.Equal(new[] { "LV1", "LV2", "LV3" }, Host.Hierarchy(true).Where(o => o.name == "Text").Select(o => o.GetComponent<UnityEngine.UI.Text>().text));
    }

    [Fact]
    public void CustomGameOpensEveryEditorLevel()
    {
        OpenLevelSelect("StartCustomGameBtn");
        // With no level files, the custom select shows no level items.
        Assert.Null(Host.Hierarchy(false).FirstOrDefault(o => o.name == "LevelSelectItemPrefab(Clone)"));

        WriteData("LevelData/AllLevel.json", "[0,1]");
        WriteData("LevelData/Level0.json", Level(6, 8, true, (2, 1, 5, 90, "")));
        WriteData("LevelData/Level1.json", Level(5, 5, true));
        OpenLevelSelect("StartCustomGameBtn");
        Assert.All(Host.Hierarchy(false).Where(o => o.name == "LevelSelectItemPrefab(Clone)"), o => Assert.False(o.GetComponent<LevelSelectItem>().lockImg.gameObject.activeSelf));
        Do("click text#0", "wait 0.6");
        // col equals the written width of 6, and cell (2,1) has the written type 5.
        Assert.Equal((6, 5), (GamePanel.It.ItemCompute.col, Cell(2, 1).type));
    }
}
