/*
 * Plays the pipe board from start to finish. Each test opens a level, either through the level
 * select screen or as a custom layout, and feeds in scripted clicks, swipes, drags and waits
 * through Do. The simulated clock moves forward with Host.Frame or Host.RunSeconds. Results are
 * read back from the board's cells (type, angle, openings, sprite), from GamePanel's texts, from
 * saved PlayerPrefs and from the lines the host printed for sounds and ads. Turns, slides and the
 * water fill all take time, so most checks come after a wait, and a few are taken partway through
 * an animation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests : Play
{
    /// <summary>
    /// Saves 3 as CurrentUnLockMaxLevel before the select screen opens, then opens the given level.
    /// The win test counts on this 3 when it checks that the value rises to 4.
    /// </summary>
    void OpenBuiltIn(int level)
    {
        PlayerPrefs.SetInt("CurrentUnLockMaxLevel", 3);
        OpenLevelSelect();
        OpenLevel(level);
    }

    [Fact]
    public void BoardIsTitledSizedShuffledAndFilledStepByStep()
    {
        PlayerPrefs.SetInt("CurrentUnLockMaxLevel", 3);
        OpenLevelSelect();
        Do("click text#2");
        // The level opens some frames after the click on the third entry (text#2), so frames run
        // until the title reads LV3. If the title never changes, this loop does not end.
        while (GamePanel.It.LevelTitleT.text != "LV3")
        {
            Host.Frame();
        }

        Assert.Equal("LV3", GamePanel.It.LevelTitleT.text);
        // These are level 3's layout values: a cell size of 173 and the entry item at x -86. Level
        // 2, opened at the end of this test, puts the entry item at 0.
        Assert.Equal(new Vector2(173, 173), GamePanel.It.Content.GetComponent<GridLayoutGroup>().cellSize);
        Assert.Equal(-86, GamePanel.It.EnterItem.anchoredPosition.x);
        // Water advances one pipe every 0.09 s. The pipe at (2,0) starts dry (sheet0). After each
        // step the pipe just reached shows sheet1 and the next one is still sheet0. By the third
        // step (1,1) and (2,2) are both wet while (3,1) is still dry.
        Assert.Equal("pipe_1-sheet0", Sprite(2, 0));
        Host.RunSeconds(0.09f);
        Assert.Equal(("pipe_1-sheet1", "pipe_4-sheet0"), (Sprite(2, 0), Sprite(2, 1)));
        Host.RunSeconds(0.09f);
        Assert.Equal(("pipe_4-sheet1", "pipe_5-sheet0"), (Sprite(2, 1), Sprite(1, 1)));
        Host.RunSeconds(0.09f);
        Assert.Equal(("pipe_5-sheet1", "pipe_5-sheet1", "pipe_1-sheet0"), (Sprite(1, 1), Sprite(2, 2), Sprite(3, 1)));
        // After the 0.27 s of fill steps and 2 s more, the timer text shows whole seconds: 0m 2s.
        Host.RunSeconds(2);
        Assert.Equal("0m 2s", GamePanel.It.TimeT.text);

        // Reopening through GamePanel itself puts level 2's entry item at x 0, and the shuffle
        // leaves the pipe at (2,0) turned away from 0 degrees.
        GamePanel.It.Close();
        GamePanel.It.OpenLevel(2);
        Assert.Equal(0, GamePanel.It.EnterItem.anchoredPosition.x);
        Assert.NotEqual(0, Angle(2, 0));
    }

    [Fact]
    public void TapTurnsARotatablePipeOnly()
    {
        OpenBuiltIn(3);
        // A tap on (2,1) or (0,0) turns nothing: no rotate sound is printed and (2,1) keeps 0
        // degrees.
        Do("click " + CellName(2, 1), "click " + CellName(0, 0));
        Assert.False(Printed("pipe_rotate"));
        Assert.Equal(0, Angle(2, 1));

        // Taken 0.1 s into the turn, the angle lies between 181 and 269. So a tap turns (3,1) from
        // 270 toward 180 over several frames. By 0.4 s it rests at 180, with openings to the left
        // and right.
        Do("click " + CellName(3, 1), "wait 0.1");
        Assert.InRange(Angle(3, 1), 181, 269);
        Do("wait 0.3");
        Assert.Equal(180, Angle(3, 1), 1);
        Assert.True(Printed("[audio] pipe_rotate"));
        Assert.True(Cell(3, 1).Left && Cell(3, 1).Right);

        Do("click " + CellName(3, 1), "wait 0.1");
        // Swaps cells while the turn is still running. The turn finishes on the moved pipe, which
        // now sits at (2,1) at 90 degrees with openings up and down. (3,1) holds the other pipe at
        // its 0 degrees.
        Cell(3, 1).ChangeWith(Cell(2, 1));
        Do("wait 0.3");
        Assert.Equal((0f, 90f), (Angle(3, 1), Angle(2, 1)));
        Assert.True(Cell(2, 1).Up && Cell(2, 1).Down);
    }

    [Fact]
    public void SwipeSlidesAMovablePipeIntoAnEmptyCellOnly()
    {
        OpenBuiltIn(3);
        // (2,1) is not moved by an up swipe, but (4,2) is. At 0.1 s the two cells' alphas add up
        // to 1, where two untouched cells would give 2.
        Do("swipe " + CellName(2, 1) + " up", "swipe " + CellName(4, 2) + " up", "wait 0.1");
        Assert.Equal(0, Cell(2, 1).CG.alpha + Cell(4, 2).CG.alpha - 1);
        Do("wait 0.3");
        // The type 5 pipe now sits at (4,1), (4,2) is empty (type 0), and only one move sound has
        // played.
        Assert.Equal((5, 0), (Cell(4, 1).type, Cell(4, 2).type));
        Assert.Equal(1, CountPrinted("pipe_move"));

        // From (4,1), a left swipe moves nothing and an up swipe moves the pipe to (4,0). The
        // further up swipe from (4,0) also moves nothing, so the move sound count reaches only 2.
        Do("swipe " + CellName(4, 1) + " left", "swipe " + CellName(4, 1) + " up", "swipe " + CellName(4, 0) + " up", "wait 0.5");
        Assert.Equal(5, Cell(4, 0).type);
        Assert.Equal(2, CountPrinted("pipe_move"));
    }

    [Fact]
    public void LongPressDragSwapsTwoDraggablePipes()
    {
        OpenBuiltIn(1);
        bool floating = false;
        // Runs after every frame and stays true once both drag tips have been shown at the same
        // time.
        Host.AfterFrame = () => floating |= GamePanel.It.DragTipsItem.gameObject.activeSelf && GamePanel.It.DragCurrentPosTipsItem.gameObject.activeSelf;
        Do("drag " + CellName(2, 1) + " " + CellName(1, 3));
        Assert.True(floating);
        Assert.False(GamePanel.It.DragTipsItem.gameObject.activeSelf);
        // The two pipes swap both type and angle: (2,1) now holds type 3 at 90, and (1,3) holds
        // type 1 at 270.
        Assert.Equal((3, 90f, 1, 270f), (Cell(2, 1).type, Angle(2, 1), Cell(1, 3).type, Angle(1, 3)));
        Assert.True(Printed("[audio] pipe_change"));

        // A drag onto (3,3), which holds type 0, swaps nothing and plays no second change sound.
        Do("drag " + CellName(2, 1) + " " + CellName(3, 3));
        Assert.Equal((3, 0), (Cell(2, 1).type, Cell(3, 3).type));
        Assert.Equal(1, CountPrinted("pipe_change"));
    }

    [Fact]
    public void WinKeepsTheFasterTimeOpensTheNextLevelAndPlaysTheAd()
    {
        // The saved time of 900 is slower than this win, so it is replaced.
        PlayerPrefs.SetInt("Level3Time", 900);
        OpenBuiltIn(3);
        // The winning moves are the tap on (3,1) and the up swipe from (4,2) used in the tests
        // above. Winning after about 1 s stores 1 as the level time and raises the unlock to 4.
        Do("wait 1", "click " + CellName(3, 1), "swipe " + CellName(4, 2) + " up", "wait 1");

        Assert.True(Printed("[audio] victory_sound"));
        Assert.True(GamePanel.It.GameOverPanel.gameObject.activeSelf);
        Assert.Equal("用时：0m 1s", GamePanel.It.GameOverPanel.TimeT.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Level3Time"));
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentUnLockMaxLevel"));
        // Right after the win the panel is not yet interactable and no ad has played. One more
        // second brings the rewarded video.
        Assert.False(GamePanel.It.GameOverPanel.CG.interactable);
        Assert.False(Printed("[ad] rewarded video"));
        Do("wait 1");
        Assert.True(Printed("[ad] rewarded video YOUR_REWARD_CODE_ID plays"));
    }

    [Fact]
    public void GameOverPanelReplaysOrGoesBack()
    {
        OpenBuiltIn(3);
        // A lost game followed by replay saves no time for level 3 and leaves the unlock at 3.
        GamePanel.It.GameOver(false);
        Do("wait 2", "click rePlayBtn");
        Assert.Equal((false, 3), (PlayerPrefs.HasKey("Level3Time"), PlayerPrefs.GetInt("CurrentUnLockMaxLevel")));
        // After a win, replay hides the panel and restores level 3's starting layout: (3,1) back
        // at 270 and the type 5 pipe back at (4,2).
        Do("click " + CellName(3, 1), "swipe " + CellName(4, 2) + " up", "wait 2", "click rePlayBtn");
        Assert.False(GamePanel.It.GameOverPanel.gameObject.activeSelf);
        Assert.Equal((270f, 5), (Angle(3, 1), Cell(4, 2).type));

        // Going back after a win hides the board's ShowPanel and slides the select screen's
        // CloseAnimTarget back to y 0.
        Do("click " + CellName(3, 1), "swipe " + CellName(4, 2) + " up", "wait 2", "click backSelectLevelBtn", "wait 1");
        Assert.False(GamePanel.It.ShowPanel.gameObject.activeSelf);
        Assert.Equal(0, LevelSelectPanel.It.CloseAnimTarget.localPosition.y, 2);
    }

    [Fact]
    public void PauseStopsTheTimerAndOffersContinueReplayAndBack()
    {
        OpenBuiltIn(3);
        // Pausing brings the buttons panel to y 0 and freezes both the timer text and the board: a
        // tap on (3,1) leaves it at 270.
        Do("wait 1", "click pauseBtn", "wait 1");
        Assert.Equal(0, GamePanel.It.pauseBtnsPanel.localPosition.y, 2);
        string paused = GamePanel.It.TimeT.text;
        Do("click " + CellName(3, 1), "wait 1");
        Assert.Equal(paused, GamePanel.It.TimeT.text);
        Assert.Equal(270, Angle(3, 1), 1);

        // Continue lets the timer text change again.
        Do("click continueBtn", "wait 1");
        Assert.NotEqual(paused, GamePanel.It.TimeT.text);

        // A turn made before pausing is undone by replay, and 0.6 s after replay the timer is
        // still under 0.2.
        Do("click " + CellName(3, 1), "wait 0.5", "click pauseBtn", "wait 1", "click rePlayBtn", "wait 0.6");
        Assert.Equal(270, Angle(3, 1), 1);
        Assert.True(GamePanel.It.timer < 0.2f);

        // Going back from the pause menu hides the board and plays the rewarded ad.
        Do("click pauseBtn", "wait 1", "click backSelectLevelBtn", "wait 1");
        Assert.False(GamePanel.It.ShowPanel.gameObject.activeSelf);
        Assert.True(Printed("[ad] rewarded video"));
    }

    [Theory]
    [InlineData("branch", true)]
    [InlineData("loop", true)]
    [InlineData("notFacing", false)]
    [InlineData("unjoinedTap", false)]
    public void WaterFollowsOpeningsThatFaceEachOther(string board, bool won)
    {
        // Each entry holds x, y, pipe type, angle and a flag. "dry" marks a pipe the water must
        // not reach, and every other listed pipe must end wet. Board "branch" has a type 3 pipe
        // feeding two type 5 pipes. Board "loop" has pipes that join back on themselves yet still
        // bring water to (3,1). Board "notFacing" has (2,1) turned away from (2,0), so it and
        // (1,1) stay dry. Board "unjoinedTap" adds a lone type 5 at (4,4) that stays dry and keeps
        // the game from being won.
        var boards = new System.Collections.Generic.Dictionary<string, (int x, int y, int type, int angle, string flags)[]>
        {
            ["branch"] = new[] { (2, 0, 3, 0, ""), (1, 0, 5, 0, ""), (3, 0, 5, 180, "") },
            ["loop"] = new[] { (2, 0, 4, 0, ""), (1, 0, 2, 90, ""), (1, 1, 2, 0, ""), (2, 1, 4, 0, ""), (3, 1, 5, 180, "") },
            ["notFacing"] = new[] { (2, 0, 1, 90, ""), (2, 1, 1, 0, "dry"), (1, 1, 5, 0, "dry") },
            ["unjoinedTap"] = new[] { (2, 0, 3, 0, ""), (1, 0, 5, 0, ""), (3, 0, 5, 180, ""), (4, 4, 5, 0, "dry") },
        };
        OpenCustomLevel(Level(5, 5, true, boards[board]));

        // Wet pipes end with sheet1 and dry ones with sheet0. The won value says whether the game
        // over panel opened.
        Assert.All(boards[board], i => Assert.EndsWith(i.flags == "dry" ? "sheet0" : "sheet1", Sprite(i.x, i.y)));
        Assert.Equal(won, GamePanel.It.GameOverPanel.gameObject.activeSelf);
    }

    [Fact]
    public void ShuffleTurnsEveryRotatablePipeAndMovesOthersIntoEmptyCellsOnly()
    {
        // (0,0) is flagged r, (2,2) is flagged m, and the two type 4 pipes have no flag. Twenty
        // reopenings check the shuffle each time: the r pipe is never left at 0 degrees and keeps
        // its type, the unflagged pipes stay in place, and the m pipe is found in exactly one of
        // the 25 cells.
        OpenCustomLevel(Level(5, 5, false, (0, 0, 1, 0, "r"), (2, 2, 2, 0, "m"), (2, 1, 4, 0, ""), (3, 2, 4, 0, "")));
        for (int i = 0; i < 20; i++)
        {
            GamePanel.It.Close();
            GamePanel.It.OpenLevel(2);
            Assert.NotEqual(0, Angle(0, 0));
            Assert.Equal((4, 4), (Cell(2, 1).type, Cell(3, 2).type));
            Assert.Single(Enumerable.Range(0, 25), c => Cell(c % 5, c / 5).type == 2);
            Assert.Equal(1, Cell(0, 0).type);
        }
    }
}
