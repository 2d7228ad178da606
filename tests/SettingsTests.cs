/*
 * Turns music off and sets sound effects to half volume from the settings, then checks the slider,
 * the music source and the click sound. It then resets the host on the same data folder to check
 * both choices were kept, and turns music back on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : Play
{
    [Fact]
    public void MuteAndVolumeAreAppliedSavedAndKeptAfterARestart()
    {
        OpenLevelSelect();
        // Clicking a level while the settings are open does not open its board.
        Do("click SettingBtn", "wait 0.1", "click text#0", "wait 0.6");
        Assert.False(GamePanel.It.ShowPanel.gameObject.activeSelf);
        Do("click musicCloseToggle", "set sfxVolumeSlider 0.5", "click ExitBtn", "wait 0.1");

        var setting = LevelSelectPanel.It.SettingPanel.GetComponent<GameSetting>();
        Assert.Equal(0, setting.musicVolumeSlider.value);
        Assert.False(setting.musicVolumeSlider.interactable);
        Assert.Equal(0, GlobalAudioPlayer.audioPlayer.MusicAudio.volume);
        Assert.True(Printed("[audio] btn_click volume 0.5"));
        Assert.False(LevelSelectPanel.It.SettingPanel.activeSelf);

        // Resetting with the same folder reloads the saved settings, as a restart would.
        Host.Reset(DataPath);
        OpenLevelSelect();
        Do("click SettingBtn", "wait 0.1");
        setting = LevelSelectPanel.It.SettingPanel.GetComponent<GameSetting>();
        Assert.True(setting.musicCloseToggle.isOn);
        Assert.Equal(0.5f, GlobalAudioPlayer.audioPlayer.sfxVolume);

        // Turning music back on restores the slider and the music to volume 1 and makes the slider
        // usable again.
        Do("click musicCloseToggle");
        Assert.Equal(1, setting.musicVolumeSlider.value);
        Assert.True(setting.musicVolumeSlider.interactable);
        Assert.Equal(1, GlobalAudioPlayer.audioPlayer.MusicAudio.volume);
    }
}
