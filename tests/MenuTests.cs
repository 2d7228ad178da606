/*
 * Loads the menu and checks that its panel drops to y=0 within 1.1 s and a banner ad is requested.
 * It then checks that a trip to the editor leaves a single AudioPlayer and that Escape quits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void MenuDropsInShowsTheBannerKeepsOneAudioPlayerAndQuitsOnEscape()
    {
        Host.Load("StartScene");
        Host.RunSeconds(0.3f);
        Transform panel = Object<MainMenuScene>("Canvas").CloseAnimTarget;
        Assert.True(panel.localPosition.y > 0);
        Host.RunSeconds(0.8f);
        Assert.Equal(0, panel.localPosition.y, 2);
        Assert.True(Printed("[ad] banner"));

        Do("click EditorLevelBtn", "wait 1", "click BackBtn", "wait 1");
        Assert.Single(Host.Hierarchy(false), o => o.GetComponent<AudioPlayer>() != null);

        Do("key Escape");
        Assert.True(Host.Quitting);
    }
}
