/*
 * Plays the level 1 guide step by step. At each step it checks the step number and the pointer's
 * cell, then performs the tap, swipe and drag. A click on the title then wins the level, which
 * unlocks level 2, and the continue button moves on to it.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : Play
{
    [Fact]
    public void GuideLeadsThroughTapSlideAndSwapThenAClickWinsLevelOne()
    {
        OpenLevelSelect();
        OpenLevel(1);
        GuideManager guide = GamePanel.It.GuideManager;
        // The guide stays hidden at first and appears within the next half second.
        Assert.False(guide.gameObject.activeSelf);
        Do("wait 0.5");
        Assert.Equal((1, Cell(2, 0).transform.position), (guide.CurrentGuideStep, guide.ItemPoint.transform.position));
        Assert.Contains("点击可以旋转", guide.TipTs.text);

        Do("click " + CellName(2, 0), "wait 0.6");
        Assert.Equal((2, Cell(3, 2).transform.position), (guide.CurrentGuideStep, guide.ItemPoint.transform.position));
        Do("swipe " + CellName(3, 2) + " down", "wait 0.2");
        Assert.Equal((3, Cell(2, 1).transform.position), (guide.CurrentGuideStep, guide.ItemPoint.transform.position));
        Do("drag " + CellName(2, 1) + " " + CellName(1, 3), "wait 1");
        Assert.Equal(4, guide.CurrentGuideStep);
        Assert.Contains("联通所有出水口到进水口", guide.TipTs.text);
        // After the drag the board is not yet won: there is no game-over panel and no victory
        // sound.
        Assert.Equal("pipe_5-sheet1", Sprite(3, 3));
        Assert.False(GamePanel.It.GameOverPanel.gameObject.activeSelf);
        Assert.False(Printed("victory_sound"));

        Do("click LevelTitleT", "wait 1.2");
        Assert.False(guide.gameObject.activeSelf);
        Assert.True(Printed("[audio] victory_sound"));
        Assert.True(GamePanel.It.GameOverPanel.gameObject.activeSelf);
        // Winning level 1 raises the unlocked maximum to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentUnLockMaxLevel"));

        Do("click continueBtn");
        Assert.Equal("LV2", GamePanel.It.LevelTitleT.text);
    }
}
