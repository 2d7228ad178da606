using Xunit;

public class AllMapDataTests : Play
{
    [Fact]
    public void CustomLevelsAreReadInTheirListedOrder()
    {
        WriteData("LevelData/AllLevel.json", "[7,2]");
        WriteData("LevelData/Level7.json", "{\"width\":6,\"height\":5,\"data\":[{\"x\":1,\"y\":2,\"type\":3,\"angle\":90,\"canRotate\":true,\"canDrag\":false,\"canMove\":false}]}");
        WriteData("LevelData/Level2.json", "{\"width\":5,\"height\":8,\"data\":[]}");

        AllMapData.It.Init(GamePanel.GameType.Custom);

        Assert.Equal(2, AllMapData.It.MapCount());
        AllMapData.MapData first = AllMapData.It.GetMap(1);
        Assert.Equal((6, 5), (first.width, first.height));
        Assert.Equal((1, 2, 3, 90, true), (first.ItemDatas[0].x, first.ItemDatas[0].y, first.ItemDatas[0].type, first.ItemDatas[0].angle, first.ItemDatas[0].canRotate));
        Assert.Equal(8, AllMapData.It.GetMap(2).height);
        Assert.Empty(AllMapData.It.GetMap(2).ItemDatas);
    }
}
