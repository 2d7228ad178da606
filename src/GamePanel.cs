/*
 * Runs the in-game screen. OpenLevel shows the board, passes the level number to ItemCompute.Init,
 * and resets the timer and the pause and game-over flags; Update then advances the on-screen clock
 * until either flag is set. Start wires the pause, continue, replay and back buttons, and all four
 * animate the pause panel through GameSceneManager; replay and back wait until that panel has
 * closed before they rebuild or leave the board. Board tiles and ItemCompute reach this panel
 * through the static It field, which Awake assigns. The drag-preview and slide methods reuse three
 * ItemNew objects set in the scene rather than creating new tiles.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// 控制游戏界面
/// </summary>
public class GamePanel : MonoBehaviour
{
    public enum GameType
    {
        Normal, Custom
    }

    public static GameType gameType;
    //承载UI
    public Transform ShowPanel;
    //棋盘Transform
    public Transform Content;
    //计时器文本
    public Text TimeT;
    //标题文本
    public Text LevelTitleT;
    //棋盘中应当展示的预制体
    public ItemNew ItemNewPrefab;
    //游戏结束界面
    public GameOverPanel GameOverPanel;
    //单例
    public static GamePanel It;
    /// <summary>
    /// Board logic. OpenLevel initializes it and Close clears it; the slide animation also reaches
    /// it through It.ItemCompute.
    /// </summary>
    public ItemCompute ItemCompute;
    /// <summary>
    /// Inlet marker. ItemCompute.Init makes it one cell wide and places it over the entry column.
    /// </summary>
    public RectTransform EnterItem;
    /// <summary>
    /// Floating copy of the tile being dragged. SetDragItemTarget shows it and DragItemUpdate moves
    /// it.
    /// </summary>
    public ItemNew DragTipsItem;
    /// <summary>
    /// Copy drawn over the tile under the pointer during a drag, marking the tile that would be
    /// swapped.
    /// </summary>
    public ItemNew DragCurrentPosTipsItem;
    /// <summary>
    /// Copy tile that slides between cells in ItemMoveAnim while the real source tile is hidden.
    /// </summary>
    public ItemNew MoveAnimTarget;
    //引导界面
    public GuideManager GuideManager;
    /// <summary>
    /// 游戏结束
    /// </summary>
    bool isGameover;
    /// <summary>
    /// 是否暂停
    /// </summary>
    bool isPause;
    //计时器
    public float timer = 0;
    public Button pauseBtn;
    public Transform pauseBtnsPanel;
    public Button backSelectLevelBtn;
    public Button rePlayBtn;
    public Button continueBtn;

    private void Awake()
    {
        It = this;
    }

    private void Start()
    {
        pauseBtn.onClick.AddListener(OnPauseBtnClick);
        backSelectLevelBtn.onClick.AddListener(OnBackSelectLevelClick);
        rePlayBtn.onClick.AddListener(OnRePlayClick);
        continueBtn.onClick.AddListener(OnContinueBtnClick);

        // Hides the board and the pause panel, so nothing shows until OpenLevel is called.
        Close();
        GameSceneManager.ClosePanelAnim(pauseBtnsPanel, null, 0);
        GlobalAudioPlayer.PlayMusic("music_ingame");
        DragTipsItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭所有UI界面
    /// </summary>
    public void Close()
    {
        // The tile objects are destroyed before the container is hidden, so reopening a level
        // always builds a fresh grid.
        ItemCompute.Close();
        ShowPanel.gameObject.SetActive(false);
    }

    //当前游戏所处关卡
    public int currentLevel { get; private set; }

    /// <summary>
    /// 重置游戏关卡
    /// </summary>
    /// <param name="level">游戏关卡ID</param>
    public void OpenLevel(int level)
    {
        ShowPanel.gameObject.SetActive(true);
        currentLevel = level;
        ItemCompute.Init(level);
        // The timer and flags are reset after Init, so the clock counts from zero on the next
        // Update.
        timer = 0f;
        isGameover = false;
        isPause = false;
    }

    /// <summary>
    /// Pause and game over both freeze the clock. The text shows whole seconds, because the timer
    /// is truncated to an int.
    /// </summary>
    private void Update()
    {
        //如果暂停，则终止计时器。
        if (isPause)
        {
            return;
        }

        if (isGameover)
        {
            return;
        }

        //计时器
        timer += Time.deltaTime;
        TimeT.text = IntToTime((int)timer);
    }

    /// <summary>
    /// 以时间格式输出整数
    /// </summary>
    public static string IntToTime(int time)
    {
        // Example: 3725 gives h = 1, leaving 125, then m = 2, so the text is "1h 2m" and seconds
        // are dropped once an hour has passed. For 125 the text is "2m 5s".
        int h = time / 3600;
        time -= h * 3600;
        int m = time / 60;
        int s = time % 60;
        string timeStr = "";
        if (h > 0)
        {
            timeStr = h + "h " + m + "m";
        }
        else
        {
            timeStr = m + "m " + s + "s";
        }
        return timeStr;
    }

    public void GameOver(bool success)
    {
        // While the guide is on step 4, the whole result is skipped: no panel appears, the clock
        // keeps running and nothing is unlocked.
        if (GuideManager.CurrentGuideStep != 4)
        {
            GlobalAudioPlayer.PlaySFX("victory_sound");
            GameOverPanel.GameOver(success);
            isGameover = true;
            // Only a success unlocks the level after the current one.
            if (success)
                LevelSelectPanel.It.LevelUnlock(currentLevel + 1);
        }
    }

    public void SetDragItemTarget(ItemNew target)
    {
        // The preview takes the target's map data and icon rotation but is always drawn
        // unconnected.
        DragTipsItem.gameObject.SetActive(true);
        DragTipsItem.SetItem(target.initItemData);
        DragTipsItem.IsTong = false;
        DragTipsItem.ItemRotation = target.ItemRotation;
        DragTipsItem.transform.position = target.transform.position;
    }

    public void HideDragItem()
    {
        DragTipsItem.gameObject.SetActive(false);
    }

    public void DragItemUpdate(Vector3 pos)
    {
        DragTipsItem.transform.position = pos;
    }

    public void ShowDragCurrentPointItem(ItemNew target)
    {
        DragCurrentPosTipsItem.gameObject.SetActive(true);
        DragCurrentPosTipsItem.SetItem(target.initItemData);
        // Unlike the drag preview, this copy keeps the hovered tile's connected look.
        DragCurrentPosTipsItem.IsTong = target.IsTong;
        DragCurrentPosTipsItem.ItemRotation = target.ItemRotation;
        DragCurrentPosTipsItem.transform.position = target.transform.position;
    }

    public void HideDragCurrentPointItem()
    {
        DragCurrentPosTipsItem.gameObject.SetActive(false);
    }

    void OnPauseBtnClick()
    {
        GameSceneManager.OpenPanelAnim(pauseBtnsPanel, null, 1);
        // isPause stops Update from advancing the clock until continue, or a later OpenLevel,
        // clears it.
        isPause = true;
        GlobalAudioPlayer.PlaySFX("btn_click");
    }

    void OnBackSelectLevelClick()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        GameSceneManager.ClosePanelAnim(pauseBtnsPanel, () =>
        {
            Close();
            LevelSelectPanel.It.Open();
        }, 0.5f);

        // The ad check runs at once rather than after the panel closes, and the ad is shown only
        // when a rewarded ad is already loaded.
        if (OpenAdNative.It.IsRewardAdLoaded())
        {
            OpenAdNative.It.ShowRewardAd();
        }
    }

    void OnContinueBtnClick()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        isPause = false;
        GameSceneManager.ClosePanelAnim(pauseBtnsPanel, null, 0.5f);
    }

    void OnRePlayClick()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        GameSceneManager.ClosePanelAnim(pauseBtnsPanel, () =>
        {
            Close();
            // OpenLevel also clears isPause, which the pause button left set.
            OpenLevel(currentLevel);
        }, 0.5f);
    }

    Tweener currentMoveItemTween;
    /// <summary>
    /// The real tile is hidden through its alpha while a copy slides to dest over 0.3 s. When the
    /// slide completes, ChangeWith swaps the two cells' data and Compute rechecks the water path.
    /// ChangeWith calls SetItem, which sets alpha back to 1 (or to 0 for an empty piece), so the
    /// source cell, now holding dest's empty data, stays invisible and dest shows the moved piece.
    /// </summary>
    public void ItemMoveAnim(ItemNew target, ItemNew dest)
    {
        target.CG.alpha = 0;

        MoveAnimTarget.gameObject.SetActive(true);
        MoveAnimTarget.SetItem(target.initItemData);
        MoveAnimTarget.IsTong = target.IsTong;
        MoveAnimTarget.ItemRotation = target.ItemRotation;
        MoveAnimTarget.transform.position = target.transform.position;

        currentMoveItemTween = MoveAnimTarget.transform.DOMove(dest.transform.position, 0.3f).OnComplete(() =>
        {
            MoveAnimTarget.gameObject.SetActive(false);
            target.ChangeWith(dest);
            It.ItemCompute.Compute();
            currentMoveItemTween = null;
        });
    }
}
