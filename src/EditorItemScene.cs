/*
 * Runs the level editor, which has a list of level buttons and a grid editor. Level ids are kept
 * as a JSON array in LevelData/AllLevel.json. Each level is stored in LevelData/Level{id}.json
 * with width, height and a data array holding only the non-empty cells. A level button calls
 * LoadLevel, which builds the EditoringItem grid from that file; SaveLevel writes the grid back,
 * and BackToList destroys the grid. The static It, set in Awake, is how the panels and cells reach
 * this instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class EditorItemScene : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the last instance that woke.
    /// </summary>
    public static EditorItemScene It;
    /// <summary>
    /// Level ids in list order; button index i maps to AllLevelId[i].
    /// </summary>
    List<int> AllLevelId;
    public int CurrentSelectedIndex;
    public Text CurrentLevelT;
    public GameObject EditorPanel;
    public Transform EditoringItemContent;
    public EditoringItem EditoringItemPrefab;
    public GameObject SelectPanel;
    public Transform LevelBtnContent;
    public Button LevelBtnPrefab;
    public Button SaveLevelDataBtn;
    public Button CancleEditorBtn;
    public EditorItemPanel EditorItemPanel;
    public AddNewLevelPanel AddNewLevelPanel;
    public Button AddOneLevelBtn;
    public GridLayoutGroup gridLayout;
    public int currentMapWidth;
    public int currentMapHeight;
    public Toggle UseDefaultTog;
    public  Toggle DefaultRotateTog;
    public  Toggle DefaultDragTog;
    public  Toggle DefaultMoveTog;
    public RectTransform EnterItem;
    /// <summary>
    /// Grid indexed [x, y] and sized currentMapWidth by currentMapHeight; it is null while the list
    /// is shown.
    /// </summary>
    EditoringItem[,] editoringItems;
    private void Awake()
    {
        It = this;
        Debug.LogError(Application.persistentDataPath);
    }
    void Start()
    {
        LoadLevelList();
        // Button indexes are zero-based, so the loop passes i - 1.
        for (int i = 1; i <= AllLevelId.Count; i++)
        {
            CreateLevelListBtnUI(i - 1);
        }
        AddOneLevelBtn.onClick.AddListener(AddOneLevelBtnClick);
        SaveLevelDataBtn.onClick.AddListener(SaveLevel);
        CancleEditorBtn.onClick.AddListener(()=> { BackToList(); });
        BackToList();
    }

    public void AddOneLevel(int width,int height)
    {
        // The new id is the last id plus 1, or 0 for an empty list, so ids [0, 1, 4] give 5. The
        // list file is saved before the level file is written.
        int newLevelIndex = AllLevelId.Count;

        int newLevelId = 0;
        if (AllLevelId.Count > 0)
        {
            newLevelId = AllLevelId[AllLevelId.Count - 1] + 1;
        }
        AllLevelId.Add(newLevelId);

        CreateLevelListBtnUI(newLevelIndex);
        SaveLevelList();
        string _path = "LevelData/Level" + newLevelId + ".json";
        FileHelper.CreateFileInPersistentData(_path);
        JsonData newLevelData = new JsonData();
        newLevelData["width"] = width;
        newLevelData["height"] = height;
        newLevelData["data"] = new JsonData();
        newLevelData["data"].SetJsonType(JsonType.Array);
        FileHelper.WriteFile(_path, newLevelData.ToJson());
    }

    void AddOneLevelBtnClick()
    {
        AddNewLevelPanel.Open();
    }

    void BackToList()
    {
        // The null check matters because Start calls BackToList before any level is loaded.
        if(editoringItems!=null)
        for (int y = 0; y < currentMapHeight; y++)
        {
            for (int x = 0; x < currentMapWidth; x++)
            {
                // Unity's bool test on the object skips cells that are already destroyed.
                if(editoringItems[x, y])
                Destroy(editoringItems[x, y].gameObject);

            }
        }
        editoringItems = null;
        EditorPanel.gameObject.SetActive(false);
        SelectPanel.gameObject.SetActive(true);
    }

    void CreateLevelListBtnUI(int _levelIndex)
    {
        Button newBtn = Instantiate(LevelBtnPrefab, LevelBtnContent);
        // After Instantiate the new button is the last child. Moving it to childCount - 2 keeps
        // one existing child after it: with 4 children, it moves from index 3 to index 2.
        newBtn.transform.SetSiblingIndex(LevelBtnContent.childCount-2);
        newBtn.gameObject.SetActive(true);
        newBtn.GetComponentInChildren<Text>().text = "LV" + (_levelIndex + 1);
        // The lambda captures _levelIndex, so each button keeps its own index.
        newBtn.onClick.AddListener(() =>
        {
            LoadLevel(_levelIndex);
        });
    }

    void LoadLevelList()
    {
        AllLevelId = new List<int>();
        string _path = "LevelData/AllLevel.json";
        string result = FileHelper.ReadFileOrCreat(_path);
        // An empty file leaves the list empty; otherwise each array element is parsed as an int
        // id.
        if (result != "")
        {
            JsonData _alllevelData = JsonMapper.ToObject(result);
            for (int i = 0; i < _alllevelData.Count; i++)
            {
                int _levelId = int.Parse(_alllevelData[i].ToString());
                AllLevelId.Add(_levelId);
            }
        }
    }
    void SaveLevelList()
    {
        string _path = "LevelData/AllLevel.json";
        string result = ConvertTools.ListToJson(AllLevelId);
        FileHelper.CreateFileInPersistentData(_path);
        FileHelper.WriteFile(_path, result);
    }
    public void SaveLevel()
    {
        JsonData newLevelData = new JsonData();
        newLevelData["width"] = currentMapWidth;
        newLevelData["height"] = currentMapHeight;
        newLevelData["data"] = new JsonData();
        newLevelData["data"].SetJsonType(JsonType.Array);
        int index = 0;
        for (int y = 0; y < currentMapHeight; y++)
        {
            for (int x = 0; x < currentMapWidth; x++)
            {
                // Only cells with a type above 0 are saved, and index counts the saved entries.
                if (editoringItems[x,y].itemData.type>0)
                {
                    // Add appends a placeholder so that element index exists; the next line
                    // replaces it with the cell's JSON.
                    newLevelData["data"].Add(index);
                    newLevelData["data"][index] = editoringItems[x, y].itemData.ToJson();
                    index++;
                }

            }
        }

        // The file name uses the level id, not the list index.
        FileHelper.WriteFile("LevelData/Level" + AllLevelId[CurrentSelectedIndex] + ".json", newLevelData.ToJson());
        BackToList();
    }

    public void LoadLevel(int levelIndex)
    {
        CurrentSelectedIndex = levelIndex;
        CurrentLevelT.text = "LEVEL " + (CurrentSelectedIndex+1);
        EditorPanel.gameObject.SetActive(true);
        SelectPanel.gameObject.SetActive(false);
        JsonData _data = JsonMapper.ToObject(FileHelper.ReadFileOrCreat("LevelData/Level" + AllLevelId[CurrentSelectedIndex] + ".json"));
        currentMapWidth = int.Parse(_data["width"].ToString());
      
        currentMapHeight = int.Parse(_data["height"].ToString());
        editoringItems = new EditoringItem[currentMapWidth, currentMapHeight];
        // Square cells are sized to fit the grid into 1040 by 1260 units. A grid 7 wide and 9 high
        // gives min(148, 140) = 140.
        int cellW = 1040 / currentMapWidth;
        int cellH = 1260 / currentMapHeight;
        int size = Mathf.Min(cellW,cellH);
        gridLayout.cellSize = new Vector2(size, size);
        EnterItem.sizeDelta = new Vector2(size, size);
        // With an even width, EnterItem is shifted left by half a cell, so size 140 puts it at x =
        // -70; with an odd width it sits at x = 0.
        if(currentMapWidth%2==1)
        {
            EnterItem.anchoredPosition = new Vector2(0, EnterItem.anchoredPosition.y);
        }else
        {
            EnterItem.anchoredPosition = new Vector2(-size/2, EnterItem.anchoredPosition.y);
        }
        // Cells are created row by row, so child order under the layout runs through x within each
        // y.
        for (int y = 0; y < currentMapHeight; y++)
        {
            for (int x = 0; x < currentMapWidth; x++)
            {
                EditoringItem newItem = Instantiate(EditoringItemPrefab, EditoringItemContent);
                newItem.Init(x,y);
                newItem.gameObject.SetActive(true);
                editoringItems[x, y] = newItem;
            }
        }

        // Saved entries overwrite cells at their stored x and y; coordinates outside the grid
        // throw.
        JsonData _DataArr = _data["data"];
        for (int i = 0; i < _DataArr.Count; i++)
        {
            JsonData _itemData = _DataArr[i];
            AllMapData.ItemData data = new AllMapData.ItemData();
            data.Parse(_itemData);
            editoringItems[data.x,data.y].SetItem(data);
        }
    }

    public void BackMainMenuScene()
    {
        GameSceneManager.OpenMenuScene();
    }
}
