/*
 * Tests single components outside a full game: the panel of move and turn buttons on a board cell,
 * the MyFinger swipe and drag, the ByteDance ad wrappers and listeners, the Unity Ads finish
 * callback on GameOverPanel, and GlobalAudioPlayer. Results are read from scene objects and from
 * Host.Lines, the printed log, sound, ad and Java call lines. Sounds are printed only at the end
 * of a frame, so the audio checks follow a call to Host.Frame.
 */
using System.Linq;
using System.Threading;
using ByteDance.Union;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : Play
{
    static GameObject Make(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    [Fact]
    public void MoveControlPanelOffersTheFreeDirectionsAndMovesOrTurnsThePipe()
    {
        PlayerPrefs.SetInt("CurrentUnLockMaxLevel", 3);
        OpenLevelSelect();
        OpenLevel(3);
        var panel = Object<MoveItemControlPanel>("MoveItemControlPanel");

        // The panel has nothing to offer for (2,1), so Show returns false and the panel stays
        // hidden. For (4,2) it shows the up and left buttons but no rotate button.
        Assert.False(panel.Show(Cell(2, 1)));
        Assert.False(panel.gameObject.activeSelf);

        Assert.True(panel.Show(Cell(4, 2)));
        Assert.Equal((false, true, true), (panel.rotateBtn.gameObject.activeSelf, panel.upBtn.gameObject.activeSelf, panel.leftBtn.gameObject.activeSelf));
        // Waits 0.1 s, clicks up, then waits 0.4 s for the slide. The type 5 pipe is now at (4,1)
        // and the panel has closed.
        Do("wait 0.1", "click upBtn", "wait 0.4");
        Assert.Equal((5, 0), (Cell(4, 1).type, Cell(4, 2).type));
        Assert.False(panel.gameObject.activeSelf);

        // On (3,1) the rotate button turns the pipe from 270 to 180. Later, closeBtn hides the
        // panel.
        Assert.True(panel.Show(Cell(3, 1)));
        Do("click rotateBtn", "wait 0.4");
        Assert.Equal(180, Angle(3, 1), 1);
        panel.Show(Cell(4, 1));
        Do("click closeBtn");
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void MyFingerSwipesAnAsteroidAndDragsIt()
    {
        GameObject asteroid = Make("Asteroid", 300, 300);
        // Spot gets no Image, so of the two only the asteroid can be hit by the event system's
        // raycast.
        asteroid.AddComponent<Image>();
        Make("Spot", 600, 900);
        new GameObject("Finger").AddComponent<MyFinger>();
        // One frame runs before any input is sent.
        Host.Frame();

        // A right swipe moves the asteroid 150 along x, from 300 to 450. The drag then leaves it
        // exactly at Spot's position.
        Do("swipe Asteroid right");
        Assert.Equal(450, asteroid.transform.position.x, 1);
        Do("drag Asteroid Spot");
        Assert.Equal((600f, 900f), (asteroid.transform.position.x, asteroid.transform.position.y));
    }

    [Fact]
    public void UnionTestLoadsTheBannerAndPlaysTheRewardedVideo()
    {
        // The first frame loads the banner, and the button handler then plays the rewarded video.
        var union = new GameObject("UnionTest").AddComponent<UnionTest>();
        Host.Frame();
        Assert.True(Printed("[ad] banner"));

        union.OnBtnClick();
        Assert.True(Printed("[ad] rewarded video YOUR_REWARD_CODE_ID plays"));
    }

    [Fact]
    public void RewardedVideoReportsAndReloadsAndBannerCallbacksScheduleANewLoad()
    {
        // The reward handler is set only around this show and counts one reward. The first two
        // printed lines are not checked, only the four after them.
        Assert.True(OpenAdNative.It.IsRewardAdLoaded());
        int rewards = 0;
        OpenAdNative.OnRewardedAdReceivedRewardEvent = () => rewards++;
        OpenAdNative.It.ShowRewardAd();
        new RewardAdInteractionListener().OnRewardVerify(false, 1, "奖励的名称");
        OpenAdNative.OnRewardedAdReceivedRewardEvent = null;
        Assert.Equal(1, rewards);
        Assert.Equal(new[] { "rewardVideoAd show", "rewardVideoAd complete", "verify:True amount:1 name:奖励的名称", "rewardVideoAd close" }, Host.Lines.Skip(2).Take(4));
        // After the lines are cleared, a second show plays a rewarded video again.
        Host.Lines.Clear();
        OpenAdNative.It.ShowRewardAd();
        Assert.True(Printed("[ad] rewarded video"));

        // Runs the banner close and dislike cancel callbacks with no SynchronizationContext set,
        // then puts the previous one back. Each callback prints the new banner load line once, so
        // it appears twice.
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        new ExpressAdInteractionListener().OnAdClose(null);
        new DislikeInteractionListener().OnCancel();
        SynchronizationContext.SetSynchronizationContext(context);
        Assert.Equal(2, CountPrinted("开始加载新的banner"));

        // Through the stub Java bridge each call is printed under the chained name
        // ads.Java.dislike, and the callback argument appears by its type name.
        var dislike = new AdDislike(new AndroidJavaClass("ads.Java").GetStatic<AndroidJavaObject>("dislike"));
        dislike.ShowDislikeDialog();
        dislike.SetDislikeInteractionCallback(new DislikeInteractionListener());
        Assert.True(Printed("[java] ads.Java.dislike.showDislikeDialog()"));
        Assert.True(Printed("[java] ads.Java.dislike.setDislikeInteractionCallback(ByteDance.Union.DislikeInteractionCallback)"));
    }

    [Fact]
    public void UnityAdsCallbackReloadsAndWarnsOnAFailedOrSkippedAd()
    {
        // The GameOverPanel sits on an empty object. A finished ad prints only the placement
        // reload, while a skipped ad and a failed ad each print one warning.
        var panel = new GameObject().AddComponent<GameOverPanel>();
        panel.OnUnityAdsDidFinish("video", ShowResult.Finished);
        Assert.Equal(new[] { "[ad] placement video loads" }, Host.Lines);
        panel.OnUnityAdsDidFinish("video", ShowResult.Skipped);
        panel.OnUnityAdsDidFinish("video", ShowResult.Failed);
        Assert.Equal(2, CountPrinted("[warning] The ad did not finish"));
    }

    [Fact]
    public void SoundsPlayAtTheirVolumeAndMusicLoopsOnePieceAtATime()
    {
        // With sfxVolume at 0.5, effects play at that volume and an unknown name logs that no
        // effect was found. Music plays at volume 1 and loops. Two PlayMusic calls print twice but
        // leave a single Music object.
        StartGame();
        GlobalAudioPlayer.audioPlayer.sfxVolume = 0.5f;
        GlobalAudioPlayer.PlaySFX("pipe_move");
        GlobalAudioPlayer.PlaySFX("nothing");
        GlobalAudioPlayer.PlaySFXAtPosition("pipe_change", Vector3.zero);
        GlobalAudioPlayer.PlayMusic("music_ingame");
        GlobalAudioPlayer.PlayMusic("music_ingame");
        Host.Frame();

        Assert.True(Printed("[audio] pipe_move volume 0.5"));
        Assert.True(Printed("[audio] pipe_change volume 0.5"));
        Assert.True(Printed("no sfx found with name: nothing"));
        Assert.True(Printed("[audio] none volume 0.5"));
        Assert.Equal(2, CountPrinted("[audio] music_ingame volume 1 loop"));
        Assert.Single(Host.Hierarchy(false), o => o.name == "Music");
    }
}
