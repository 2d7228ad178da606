/*
 * Checks the built-in level select against progress saved in PlayerPrefs. It covers lock states,
 * best times, clicks on locked and open levels, the settings button, and how saved times and
 * unlocking are updated.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests : Play
{
    /// <summary>
    /// Keeps only objects that carry LevelSelectItem and whose name ends in "(Clone)".
    /// </summary>
    static LevelSelectItem[] Items() => Host.Hierarchy(false).Select(o => o.GetComponent<LevelSelectItem>()).Where(i => i != null && i.name.EndsWith("(Clone)")).ToArray();

    [Fact]
    public void BuiltInGameListsTheLevelsWithSavedProgressAndBestTimes()
    {
        // With 2 unlocked, levels 1 and 2 are open and level 3 shows its lock.
        PlayerPrefs.SetInt("CurrentUnLockMaxLevel", 2);
        // 65 seconds is shown as "1m 5s". Level 2 has no saved time, so its time text is hidden.
        PlayerPrefs.SetInt("Level1Time", 65);

        OpenLevelSelect();

        LevelSelectItem[] items = Items();
        Assert.Equal(new[] { "1", "2", "3" }, items.Select(i => i.text.text));
        Assert.Equal(new[] { false, false, true }, items.Select(i => i.lockImg.gameObject.activeSelf));
        Assert.Equal("1m 5s", items[0].TimeT.text);
        Assert.False(items[1].TimeT.gameObject.activeSelf);
        // Opening the select starts the in-game music at volume 1 on loop.
        Assert.True(Printed("[audio] music_ingame volume 1 loop"));
    }

    [Fact]
    public void LockedLevelDoesNothingAndOpenOneStartsItsBoard()
    {
        OpenLevelSelect();
        // Level 2 is locked by default: the click plays one button sound but opens no board.
        Do("click text#1", "wait 1");
        Assert.Equal(1, CountPrinted("btn_click"));
        Assert.False(GamePanel.It.ShowPanel.gameObject.activeSelf);

        Do("click text#0", "wait 0.6");
        Assert.Equal(2, CountPrinted("btn_click"));
        Assert.Equal("LV1", GamePanel.It.LevelTitleT.text);
    }

    [Fact]
    public void SettingButtonOpensTheSettingsAndBackGoesToTheMenu()
    {
        OpenLevelSelect();
        Do("click SettingBtn");
        Assert.True(LevelSelectPanel.It.SettingPanel.activeSelf);

        Do("click ExitBtn", "click BackStartSceneBtn", "wait 0.6");
        Assert.NotNull(Object<MainMenuScene>("Canvas"));
    }

    [Fact]
    public void SlowerTimeIsNotKeptAndUnlockingPastTheLastMapOpensThemAll()
    {
        OpenLevelSelect();

        // The later, slower time of 80 does not replace 50.
        LevelSelectPanel.It.LevelSuccessTimeChange(2, 50);
        LevelSelectPanel.It.LevelSuccessTimeChange(2, 80);
        // Unlocking 9, more than the three listed levels, is saved as 9 and unlocks every item.
        LevelSelectPanel.It.LevelUnlock(9);

        Assert.Equal(50, PlayerPrefs.GetInt("Level2Time"));
        Assert.Equal("0m 50s", Items()[1].TimeT.text);
        Assert.Equal(9, PlayerPrefs.GetInt("CurrentUnLockMaxLevel"));
        Assert.All(Items(), i => Assert.False(i.lockImg.gameObject.activeSelf));
    }
}
