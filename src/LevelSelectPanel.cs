/*
 * Runs the level-select screen: on wake it loads map data for the current game type and works out
 * the highest unlocked level, then Start animates the panel in and builds one item per map,
 * marking lock state and any saved best time. LevelUnlock and LevelSuccessTimeChange update those
 * items and PlayerPrefs later, and the buttons close the panel with an animation before switching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelectPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts reach the panel through LevelSelectPanel.It.
    /// </summary>
    public static LevelSelectPanel It;
    public Transform CloseAnimTarget;
    public int CurrentUnLockMaxLevel = 100;
    public LevelSelectItem LevelSelectItemPrefab;
    public Transform Content;
    public Button BackStartSceneBtn;
    public Button SettingBtn;
    public GameObject SettingPanel;

    private List<LevelSelectItem> AllItems;

    private void Awake()
    {
        It = this;
        AllMapData.It.Init(GamePanel.gameType);
        // Normal mode reads the saved unlock level, defaulting to 1; the other mode unlocks every
        // map.
        if (GamePanel.gameType == GamePanel.GameType.Normal)//认知
        {
            CurrentUnLockMaxLevel = PlayerPrefs.GetInt("CurrentUnLockMaxLevel", 1);
        }
        else//挑战
        {
            CurrentUnLockMaxLevel = AllMapData.It.MapCount();
        }
    }

    //解锁下一关
    public void LevelUnlock(int level)
    {
        // Only raises the unlock level. Example: unlocked 3, level 5 unlocks items 4 and 5 (list
        // indexes 3 and 4); the loop stops at MapCount.
        if (level > CurrentUnLockMaxLevel)
        {
            for (int i = CurrentUnLockMaxLevel + 1; i <= level && i <= AllMapData.It.MapCount(); i++)
            {
                AllItems[i - 1].SetUnlock(true);
            }

            CurrentUnLockMaxLevel = level;
            PlayerPrefs.SetInt("CurrentUnLockMaxLevel", CurrentUnLockMaxLevel);
        }
    }

    /// <summary>
    /// Items are built one per frame after a 0.4 second wait, so AllItems stays null until then and
    /// LevelUnlock or LevelSuccessTimeChange called earlier would fail.
    /// </summary>
    IEnumerator Start()
    {
        Open();
        yield return new WaitForSeconds(0.4f);

        AllItems = new List<LevelSelectItem>();
        for (int i = 1; i < AllMapData.It.MapCount() + 1; i++)
        {
            LevelSelectItem item = Instantiate(LevelSelectItemPrefab, Content);
            item.Init(i);
            item.SetUnlock(i <= CurrentUnLockMaxLevel);
            // Best times are stored per level under keys like Level3Time.
            string key = "Level" + i + "Time";
            if (PlayerPrefs.HasKey(key))
            {
                int intTime = PlayerPrefs.GetInt(key, 999999);
                item.SetTimeT(GamePanel.IntToTime(intTime));
            }
            AllItems.Add(item);

            yield return null;
        }

        BackStartSceneBtn.onClick.AddListener(BackMainMenuScene);
        SettingBtn.onClick.AddListener(() =>
        {
            SettingPanel.SetActive(true);
            GlobalAudioPlayer.PlaySFX("btn_click");
        });
    }

    //关卡通关时间发生变更
    public void LevelSuccessTimeChange(int level, int time)
    {
        string key = "Level" + level + "Time";
        // With no saved time, 999999 lets any first time win. Example: nothing saved and time 120
        // gives 120 < 999999, so 120 is saved and shown.
        int intTime = PlayerPrefs.GetInt(key, 999999);
        if (time < intTime)
        {
            PlayerPrefs.SetInt(key, time);
            AllItems[level - 1].SetTimeT(GamePanel.IntToTime(time));
        }
    }

    public void Open()
    {
        GameSceneManager.OpenPanelAnim(CloseAnimTarget, null, 1f);
    }

    public void OpenGamePanel(int level)
    {
        // The game panel opens only after the close animation finishes.
        GameSceneManager.ClosePanelAnim(CloseAnimTarget, () =>
        {
            GamePanel.It.OpenLevel(level);
        }, 0.5f);
    }

    //返回主界面场景
    void BackMainMenuScene()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        GameSceneManager.ClosePanelAnim(CloseAnimTarget, GameSceneManager.OpenMenuScene, 0.5f);
    }
}
