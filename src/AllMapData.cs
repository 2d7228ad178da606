/*
 * Loads every level map for one game type into memory, behind a lazily created singleton. Init
 * first reads the id list in AllLevel.json. It then reads Level<id>.json for each id, in list
 * order, and turns each file into a MapData whose ItemData entries come from the JSON "data"
 * array. Normal levels are read from StreamingAssets, while custom levels go through
 * FileHelper.ReadFileOrCreat. Init must run before MapCount or GetMap, and each call replaces the
 * maps loaded before.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AllMapData
{
    private static AllMapData _it;

    private List<MapData> MapDatas;

    /// <summary>
    /// Level ids in the order listed in AllLevel.json; the map at index i in MapDatas belongs to
    /// AllLevelId[i].
    /// </summary>
    private List<int> AllLevelId;
    public static AllMapData It
    {
        get
        {
            if (_it == null)
            {
                _it = new AllMapData();
            }
            return _it;
        }
    }
    private AllMapData()
    {
        
    }

    public void Init(GamePanel.GameType gameType)
    {
        MapDatas = new List<MapData>();

        LoadLevelList(gameType);
        // Maps are added in list order, so list position, not the id value, decides the level
        // number: ids [5, 2] make level 1 the map from Level5.json.
        for (int i = 0; i < AllLevelId.Count; i++)
        {
            //加载该文件的数据
            string data = "";
            //加载关卡数据
            if (gameType == GamePanel.GameType.Normal)
            {
                data = FileHelper.ReadFileFromStreamingAsset("LevelData/Level" + AllLevelId[i] + ".json");
            }
            //自定义关卡数据
            else if(gameType == GamePanel.GameType.Custom)
            {
                data = FileHelper.ReadFileOrCreat("LevelData/Level" + AllLevelId[i] + ".json");
            }
            JsonData json = JsonMapper.ToObject(data);
            //解析出关卡地图

            MapDatas.Add(JsonToMap(json));

             
        }
    }

    /// <summary>
    /// 加载关卡列表
    /// </summary>
    private void LoadLevelList(GamePanel.GameType gameType)
    {
        AllLevelId = new List<int>();

        string data = "";
        if (gameType == GamePanel.GameType.Normal)
        {
            data=FileHelper.ReadFileFromStreamingAsset("LevelData/AllLevel.json");
        }
        else if(gameType == GamePanel.GameType.Custom)
        {
            data = FileHelper.ReadFileOrCreat("LevelData/AllLevel.json");
        }
        // An empty file leaves AllLevelId empty, so Init loads no maps and MapCount returns 0.
        if (data != "")
        {
            JsonData json = JsonMapper.ToObject(data);
            for (int i = 0; i < json.Count; i++)
            {
                // Each entry goes through its text form, so both numeric and quoted ids parse; any
                // other text makes int.Parse throw.
                int levelId = int.Parse(json[i].ToString());
                AllLevelId.Add(levelId);
            }
        }
        Debug.LogError("关卡目录文件  ：" + data);
    }

    private MapData JsonToMap(JsonData alldata)
    {
        MapData mapData = new MapData();
        mapData.width = int.Parse(alldata["width"].ToString());
        mapData.height = int.Parse(alldata["height"].ToString());
        // shuffle is optional: if it is missing or not a boolean, the exception is swallowed and
        // shuffle keeps its default false.
        try
        {
            mapData.shuffle = bool.Parse(alldata["shuffle"].ToString());
        }
        catch
        {
        }

        JsonData data = alldata["data"];

        mapData.ItemDatas = new ItemData[data.Count];
        int i = 0;
        // If one item fails to parse, its JSON and the error are logged and the loop stops; that
        // slot and every later one keep default ItemData values (zeros and false).
        try
        {
            for (i = 0; i < data.Count; i++)
            {
                var _data = JsonMapper.ToObject(data[i].ToJson());
                ItemData itemData = new ItemData();
                itemData.Parse(_data);
                mapData.ItemDatas[i] = itemData;
            }
        }
        catch (System.Exception ex)
        {

            Debug.LogError(data[i].ToJson()+" 出现错误 "+ex.Message);
        }
        return mapData;
    }

    /// <summary>
    /// 地图数量
    /// </summary>
    /// <returns></returns>
    public int MapCount()
    {
        return MapDatas.Count;
    }

    /// <summary>
    /// 获取某个关卡的地图
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public MapData GetMap(int level)
    {
        // Level numbers are 1-based: level 1 returns MapDatas[0], and 0 or a value above MapCount
        // throws ArgumentOutOfRangeException.
        return MapDatas[level - 1];
    }

    public struct MapData
    {
        public ItemData[] ItemDatas;
        public int width;
        public int height;
        public bool shuffle;//是否打乱

    }
    public struct ItemData
    {
        public int angle;
        public int type;
        public int x;
        public int y;
        public bool canRotate;
        public bool canDrag;
        public bool canMove;

        /// <summary>
        /// Writes the same seven keys that Parse reads, so an item survives a round trip through
        /// ToJson and Parse.
        /// </summary>
        public JsonData ToJson()
        {
            JsonData json = new JsonData();
            json["x"] = x;
            json["y"] = y;
            json["type"] = type;
            json["angle"] = angle;
            json["canRotate"] = canRotate;
            json["canDrag"] = canDrag;
            json["canMove"] = canMove;
            return json;
        }

        /// <summary>
        /// A value that int.Parse or bool.Parse rejects throws here, and JsonToMap catches and logs
        /// it.
        /// </summary>
        public void Parse(JsonData data)
        {
            x = int.Parse(data["x"].ToString());
            y = int.Parse(data["y"].ToString());
            type = int.Parse(data["type"].ToString());
            angle = int.Parse(data["angle"].ToString());
            canRotate = bool.Parse(data["canRotate"].ToString());
            canDrag = bool.Parse(data["canDrag"].ToString());
            canMove = bool.Parse(data["canMove"].ToString());
        }

        public override string ToString()
        {
            return "x=" + x + "，y=" + y + "，type=" + type + ",canRotate="+canRotate.ToString()+"canDrag="+canDrag.ToString()+"，canMove="+canMove +"";
        }
    }

}
