/*
 * Builds every scene of the game in code and starts it. Main gives Host a builder for each of
 * three scene names, then asks Host to run StartScene. Each builder creates a parentless Canvas
 * and adds the scene's behaviours. It fills their fields with children made by the helper methods,
 * which all go through Make for name, parent, position and size. Templates and hidden panels are
 * switched off once their children exist, while MakePipe sets activity from whether it got a
 * parent.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the three scenes, each made in code with the objects its scene file holds,
/// and plays StartScene on the console.
/// </summary>
public static class GameStart
{
    public static void Main()
    {
        // Registration comes first, so every scene name is known to Host before Run is asked for
        // StartScene.
        RegisterScenes();
        Host.Run("StartScene");
    }

    public static void RegisterScenes()
    {
        Host.RegisterScene("StartScene", BuildStartScene);
        Host.RegisterScene("GameScene", BuildGameScene);
        Host.RegisterScene("LevelEditor", BuildLevelEditor);
    }

    static void BuildStartScene()
    {
        // The canvas has no parent and sits at half its own size, (540, 960) for a 1080 by 1920
        // area. Children's positions are offsets from it, so y = 860 lies 100 below the top edge,
        // since half the height is 960.
        GameObject canvas = Make("Canvas", null, 540, 960, 1080, 1920);
        var menu = canvas.AddComponent<MainMenuScene>();
        // The three menu buttons are children of CloseAnimTarget, not of the canvas, so whatever
        // moves or scales that object carries them along.
        menu.CloseAnimTarget = Make("CloseAnimTarget", canvas.transform, 0, 0, 1080, 1920).transform;
        // The menu buttons are stacked 200 apart, at y = 200, 0 and -200.
        menu.StartGameBtn = MakeButton("StartGameBtn", menu.CloseAnimTarget, 0, 200);
        menu.StartCustomGameBtn = MakeButton("StartCustomGameBtn", menu.CloseAnimTarget, 0, 0);
        menu.EditorLevelBtn = MakeButton("EditorLevelBtn", menu.CloseAnimTarget, 0, -200);

        // The AudioPlayer object is made with no parent and handed through Host.Prefab before its
        // DefaultAudio is set and the menu gets it.
        var audioPlayer = Host.Prefab(new GameObject("AudioPlayer").AddComponent<AudioPlayer>());
        audioPlayer.DefaultAudio = new AudioItem();
        menu.AudioPlayerPrefab = audioPlayer;
    }

    static void BuildGameScene()
    {
        GameObject canvas = Make("Canvas", null, 540, 960, 1080, 1920);

        // GamePanel's children are ShowPanel, then pauseBtnsPanel, then GameOverPanel, in that
        // order. Under Unity UI a later sibling is drawn above an earlier one, so the two overlays
        // cover the play area.
        var game = Make("GamePanel", canvas.transform, 0, 0, 1080, 1920).AddComponent<GamePanel>();
        game.ShowPanel = Make("ShowPanel", game.transform, 0, 0, 1080, 1920).transform;
        game.LevelTitleT = MakeText("LevelTitleT", game.ShowPanel, 0, 860);
        game.TimeT = MakeText("TimeT", game.ShowPanel, 300, 860);
        game.pauseBtn = MakeButton("pauseBtn", game.ShowPanel, -400, 860);
        game.EnterItem = MakeImage("EnterItem", game.ShowPanel, 0, 600, 200, 100, true).rectTransform;
        // The board is 1040 by 1260 and centred 100 below the canvas centre, so it spans y from
        // -730 to 530 and leaves room above for the title row and EnterItem.
        game.Content = Make("Content", game.ShowPanel, 0, -100, 1040, 1260).transform;
        game.Content.gameObject.AddComponent<GridLayoutGroup>();
        // Zero size: this object only carries the ItemCompute component.
        game.ItemCompute = Make("ItemCompute", game.ShowPanel, 0, 0, 0, 0).AddComponent<ItemCompute>();
        // MakePipe gets no parent here, so this template stays active. The three pipes below are
        // parented to ShowPanel and so start inactive.
        game.ItemNewPrefab = Host.Prefab(MakePipe("ItemNewPrefab", null, true));
        game.DragCurrentPosTipsItem = MakePipe("DragCurrentPosTipsItem", game.ShowPanel, false);
        game.MoveAnimTarget = MakePipe("MoveAnimTarget", game.ShowPanel, false);
        game.DragTipsItem = MakePipe("DragTipsItem", game.ShowPanel, false);

        // GuideManager is built active so its children can be added, and is only switched off
        // afterwards.
        var guide = Make("GuideManager", game.ShowPanel, 0, 0, 1080, 1920).AddComponent<GuideManager>();
        guide.ItemPoint = MakeImage("ItemPoint", guide.transform, 0, 0, 200, 200, false);
        guide.TipTs = MakeText("TipTs", guide.transform, 0, 700);
        guide.ClickEffect = MakeImage("ClickEffect", guide.transform, 0, 0, 100, 100, false);
        guide.gameObject.SetActive(false);
        game.GuideManager = guide;

        // A full-screen image that is a raycast target, so while shown it catches pointer input
        // over the whole screen and keeps it from the board beneath. Unlike the other overlays, it
        // is not switched off here.
        game.pauseBtnsPanel = MakeImage("pauseBtnsPanel", game.transform, 0, 0, 1080, 1920, true).transform;
        game.backSelectLevelBtn = MakeButton("backSelectLevelBtn", game.pauseBtnsPanel, 0, 200);
        game.rePlayBtn = MakeButton("rePlayBtn", game.pauseBtnsPanel, 0, 0);
        game.continueBtn = MakeButton("continueBtn", game.pauseBtnsPanel, 0, -200);

        // The game-over buttons sit under the CanvasGroup on AnimTarget, so the group's settings
        // apply to all the panel's text and buttons at once.
        var over = MakeImage("GameOverPanel", game.transform, 0, 0, 1080, 1920, true).gameObject.AddComponent<GameOverPanel>();
        over.AnimTarget = Make("AnimTarget", over.transform, 0, 0, 1080, 1920).transform;
        over.CG = Make("CG", over.AnimTarget, 0, 0, 1080, 1920).AddComponent<CanvasGroup>();
        over.OverT = MakeText("OverT", over.CG.transform, 0, 400);
        over.TimeT = MakeText("TimeT", over.CG.transform, 0, 250);
        over.backSelectLevelBtn = MakeButton("backSelectLevelBtn", over.CG.transform, 0, 0);
        over.rePlayBtn = MakeButton("rePlayBtn", over.CG.transform, 0, -200);
        over.continueBtn = MakeButton("continueBtn", over.CG.transform, 0, -400);
        over.gameObject.SetActive(false);
        game.GameOverPanel = over;

        // LevelSelectPanel is a later sibling of GamePanel under the canvas, so it is drawn over
        // the game.
        var select = Make("LevelSelectPanel", canvas.transform, 0, 0, 1080, 1920).AddComponent<LevelSelectPanel>();
        select.CloseAnimTarget = Make("CloseAnimTarget", select.transform, 0, 0, 1080, 1920).transform;
        select.Content = Make("Content", select.CloseAnimTarget, 0, 0, 1000, 1400).transform;
        // With the default zero spacing and padding, 200-wide cells in the 1000-wide content give
        // five level items per row.
        select.Content.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(200, 200);
        select.BackStartSceneBtn = MakeButton("BackStartSceneBtn", select.CloseAnimTarget, -300, 820);
        select.SettingBtn = MakeButton("SettingBtn", select.CloseAnimTarget, 300, 820);
        // The level item template has its Image and Button on one object, with the lock image and
        // time text as children. The time text and the template itself start hidden.
        var levelItem = Make("LevelSelectItemPrefab", select.transform, 0, 0, 200, 200).AddComponent<LevelSelectItem>();
        levelItem.img = levelItem.gameObject.AddComponent<Image>();
        levelItem.btn = levelItem.gameObject.AddComponent<Button>();
        levelItem.text = MakeText("text", levelItem.transform, 0, 20);
        levelItem.lockImg = MakeImage("lockImg", levelItem.transform, 0, 0, 200, 200, false);
        levelItem.TimeT = MakeText("TimeT", levelItem.transform, 0, -60);
        levelItem.TimeT.gameObject.SetActive(false);
        levelItem.gameObject.SetActive(false);
        select.LevelSelectItemPrefab = levelItem;

        // SettingPanel is a child of LevelSelectPanel, full screen and blocking input while shown.
        // It starts hidden.
        var setting = MakeImage("SettingPanel", select.transform, 0, 0, 1080, 1920, true).gameObject.AddComponent<GameSetting>();
        setting.musicCloseToggle = MakeToggle("musicCloseToggle", setting.transform, -300, 300);
        // MakeSlider sets each slider to 1 at build time.
        setting.musicVolumeSlider = MakeSlider("musicVolumeSlider", setting.transform, 150, 300);
        setting.sfxCloseToggle = MakeToggle("sfxCloseToggle", setting.transform, -300, 100);
        setting.sfxVolumeSlider = MakeSlider("sfxVolumeSlider", setting.transform, 150, 100);
        setting.ExitBtn = MakeButton("ExitBtn", setting.transform, 0, -200);
        setting.gameObject.SetActive(false);
        select.SettingPanel = setting.gameObject;

        // ItemFinger gets a zero-size object of its own; no field of another behaviour refers to
        // it.
        Make("ItemFinger", canvas.transform, 0, 0, 0, 0).AddComponent<ItemFinger>();

        // The move control panel is the canvas's last child, so it is drawn above everything else,
        // and starts hidden.
        var control = MakeImage("MoveItemControlPanel", canvas.transform, 0, 0, 1080, 1920, true).gameObject.AddComponent<MoveItemControlPanel>();
        // Around Center, the four arrows sit 200 from the middle in each direction, rotate is at
        // the centre and close is in the upper right corner.
        control.Center = Make("Center", control.transform, 0, 0, 600, 600).transform;
        control.closeBtn = MakeButton("closeBtn", control.Center, 200, 200);
        control.rotateBtn = MakeButton("rotateBtn", control.Center, 0, 0);
        control.upBtn = MakeButton("upBtn", control.Center, 0, 200);
        control.rightBtn = MakeButton("rightBtn", control.Center, 200, 0);
        control.downBtn = MakeButton("downBtn", control.Center, 0, -200);
        control.leftBtn = MakeButton("leftBtn", control.Center, -200, 0);
        control.MoveAnimTarget = MakePipe("MoveAnimTarget", control.transform, false);
        control.gameObject.SetActive(false);
    }

    static void BuildLevelEditor()
    {
        GameObject canvas = Make("Canvas", null, 540, 960, 1080, 1920);
        var editor = canvas.AddComponent<EditorItemScene>();

        editor.SelectPanel = Make("SelectPanel", canvas.transform, 0, 0, 1080, 1920);
        editor.LevelBtnContent = Make("LevelBtnContent", editor.SelectPanel.transform, 0, 0, 1000, 1400).transform;
        // Cells of 250 by 150 in 1000-wide content give four level buttons per row.
        editor.LevelBtnContent.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(250, 150);
        // The level button template gets a Text child and is hidden. AddOneLevelBtn is a visible
        // child of the same grid, made after the template.
        editor.LevelBtnPrefab = MakeButton("LevelBtnPrefab", editor.LevelBtnContent, 0, 0);
        MakeText("Text", editor.LevelBtnPrefab.transform, 0, 0);
        editor.LevelBtnPrefab.gameObject.SetActive(false);
        editor.AddOneLevelBtn = MakeButton("AddOneLevelBtn", editor.LevelBtnContent, 0, 0);
        // BackBtn is held in no field; its only link is this listener, added at build time.
        MakeButton("BackBtn", editor.SelectPanel.transform, -300, 820).onClick.AddListener(editor.BackMainMenuScene);

        editor.EditorPanel = Make("EditorPanel", canvas.transform, 0, 0, 1080, 1920);
        Transform panel = editor.EditorPanel.transform;
        editor.CurrentLevelT = MakeText("CurrentLevelT", panel, 0, 860);
        editor.EnterItem = MakeImage("EnterItem", panel, 0, 600, 200, 100, true).rectTransform;
        editor.EditoringItemContent = Make("EditoringItemContent", panel, 0, -100, 1040, 1260).transform;
        editor.gridLayout = editor.EditoringItemContent.gameObject.AddComponent<GridLayoutGroup>();
        // The cell template is a child of the editor panel, not of the grid, and is hidden after
        // its Button, Icon and NullTips child are added.
        var cell = MakeImage("EditoringItemPrefab", panel, 0, 0, 200, 200, true).gameObject.AddComponent<EditoringItem>();
        cell.btn = cell.gameObject.AddComponent<Button>();
        cell.Icon = MakeImage("Icon", cell.transform, 0, 0, 200, 200, false);
        cell.NullTips = MakeText("NullTips", cell.transform, 0, 0, "空").gameObject;
        cell.gameObject.SetActive(false);
        editor.EditoringItemPrefab = cell;
        editor.SaveLevelDataBtn = MakeButton("SaveLevelDataBtn", panel, 300, 860);
        editor.CancleEditorBtn = MakeButton("CancleEditorBtn", panel, -300, 860);
        // The four default toggles run along the bottom edge, 250 apart, from x = -400 to 350.
        editor.UseDefaultTog = MakeToggle("UseDefaultTog", panel, -400, -850);
        editor.DefaultRotateTog = MakeToggle("DefaultRotateTog", panel, -150, -850);
        editor.DefaultDragTog = MakeToggle("DefaultDragTog", panel, 100, -850);
        editor.DefaultMoveTog = MakeToggle("DefaultMoveTog", panel, 350, -850);

        var itemPanel = MakeImage("EditorItemPanel", canvas.transform, 0, 0, 1080, 1920, true).gameObject.AddComponent<EditorItemPanel>();
        itemPanel.Icon = MakeImage("Icon", itemPanel.transform, 0, 500, 200, 200, false);
        itemPanel.PointT = MakeText("PointT", itemPanel.transform, 0, 700);
        itemPanel.RotateT = MakeText("RotateT", itemPanel.transform, 0, 300);
        itemPanel.RotateBtn = MakeButton("RotateBtn", itemPanel.transform, 300, 300);
        var group = itemPanel.gameObject.AddComponent<ToggleGroup>();
        // Six type toggles sit at x = -375 + 150 * i, which gives -375, -225, -75, 75, 225 and
        // 375, an even row centred on the panel. All share the panel's ToggleGroup, so turning one
        // on turns the others off.
        itemPanel.ItemTypeToggles = new Toggle[6];
        for (int i = 0; i < 6; i++)
        {
            // All six toggles carry the same object name, so they are told apart only by their
            // index in ItemTypeToggles.
            itemPanel.ItemTypeToggles[i] = MakeToggle("ItemTypeToggles", itemPanel.transform, -375 + 150 * i, 100);
            itemPanel.ItemTypeToggles[i].group = group;
        }
        itemPanel.CanRotateTo = MakeToggle("CanRotateTo", itemPanel.transform, -300, -100);
        itemPanel.CanDragTo = MakeToggle("CanDragTo", itemPanel.transform, 0, -100);
        itemPanel.CanMoveTo = MakeToggle("CanMoveTo", itemPanel.transform, 300, -100);
        itemPanel.ApplyBtn = MakeButton("ApplyBtn", itemPanel.transform, -200, -400);
        itemPanel.CancleBtn = MakeButton("CancleBtn", itemPanel.transform, 200, -400);
        itemPanel.gameObject.SetActive(false);
        editor.EditorItemPanel = itemPanel;

        var addPanel = MakeImage("AddNewLevelPanel", canvas.transform, 0, 0, 1080, 1920, true).gameObject.AddComponent<AddNewLevelPanel>();
        // Both size dropdowns offer the four options 5, 6, 7 and 8.
        addPanel.widthDD = MakeDropdown("widthDD", addPanel.transform, -200, 200);
        addPanel.heightDD = MakeDropdown("heightDD", addPanel.transform, 200, 200);
        addPanel.OkBtn = MakeButton("OkBtn", addPanel.transform, -200, -200);
        addPanel.CloseBtn = MakeButton("CloseBtn", addPanel.transform, 200, -200);
        addPanel.gameObject.SetActive(false);
        editor.AddNewLevelPanel = addPanel;
    }

    /// <summary>
    /// A pipe as the prefab holds it: the root's Image is the raycast target where asked, the icon
    /// child never is.
    /// </summary>
    static ItemNew MakePipe(string name, Transform parent, bool raycastTarget)
    {
        GameObject root = MakeImage(name, parent, 0, 0, 200, 200, raycastTarget).gameObject;
        var item = root.AddComponent<ItemNew>();
        item.CG = root.AddComponent<CanvasGroup>();
        Image icon = MakeImage("icon", root.transform, 0, 0, 200, 200, false);
        // ItemNew's icon field is not public, so it is set by reflection. If the field is renamed,
        // GetField gives null and SetValue throws.
        typeof(ItemNew).GetField("icon", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(item, icon);
        // Three 50 by 50 badges sit across the top of the pipe, at x = -70, 0 and 70 and y = 70.
        item.CanRotateGo = MakeImage("CanRotateGo", root.transform, -70, 70, 50, 50, false).gameObject;
        item.CanDragGo = MakeImage("CanDragGo", root.transform, 0, 70, 50, 50, false).gameObject;
        item.CanMoveGo = MakeImage("CanMoveGo", root.transform, 70, 70, 50, 50, false).gameObject;
        // Only an unparented pipe, the template, stays active; pipes placed in a panel start
        // hidden.
        root.SetActive(parent == null);
        return item;
    }

    static GameObject Make(string name, Transform parent, float x, float y, float width, float height)
    {
        var go = new GameObject(name);
        var rect = (RectTransform)go.transform;
        // The parent is set before the position, so x and y end up as local offsets from the
        // parent.
        rect.parent = parent;
        rect.localPosition = new Vector3(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    static Image MakeImage(string name, Transform parent, float x, float y, float width, float height, bool raycastTarget)
    {
        var image = Make(name, parent, x, y, width, height).AddComponent<Image>();
        image.raycastTarget = raycastTarget;
        return image;
    }

    static Text MakeText(string name, Transform parent, float x, float y, string text = "")
    {
        // Every label is 400 by 100 and never a raycast target, so text never takes a click from
        // the control under it.
        var label = Make(name, parent, x, y, 400, 100).AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    static Button MakeButton(string name, Transform parent, float x, float y)
    {
        // A button's own Image is its raycast target, which is what lets it receive clicks. Each
        // button is 240 by 120.
        return MakeImage(name, parent, x, y, 240, 120, true).gameObject.AddComponent<Button>();
    }

    static Toggle MakeToggle(string name, Transform parent, float x, float y)
    {
        return MakeImage(name, parent, x, y, 100, 100, true).gameObject.AddComponent<Toggle>();
    }

    static Slider MakeSlider(string name, Transform parent, float x, float y)
    {
        var slider = MakeImage(name, parent, x, y, 400, 60, true).gameObject.AddComponent<Slider>();
        slider.value = 1;
        return slider;
    }

    static Dropdown MakeDropdown(string name, Transform parent, float x, float y)
    {
        var dropdown = MakeImage(name, parent, x, y, 240, 100, true).gameObject.AddComponent<Dropdown>();
        dropdown.options.AddRange(new[] { "5", "6", "7", "8" });
        return dropdown;
    }
}
