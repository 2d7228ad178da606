/*
 * Static entry point for sound that forwards each call to one AudioPlayer instance; every call
 * does nothing while audioPlayer is null, which lasts until MainMenuScene instantiates the player.
 */
using UnityEngine;
// 全局音效播放器

public static class GlobalAudioPlayer
{
    public static AudioPlayer audioPlayer = null;

    /// <summary>
    /// 播放程序中的音效
    /// </summary>
    /// <param name="sfxName"></param>
    public static void PlaySFX(string sfxName)
    {
        // An empty effect name is skipped before any lookup, so it never falls back to the default
        // audio.
        if (audioPlayer != null&&sfxName!="")
        {
            audioPlayer.playSFX(sfxName);
        }
    }

    /// <summary>
    /// 在指定位置播放音效
    /// </summary>
    /// <param name="sfxName"></param>
    /// <param name="position"></param>
    public static void PlaySFXAtPosition(string sfxName, Vector3 position)
    {
        if (audioPlayer != null && sfxName != "")
        {
            audioPlayer.playSFXAtPosition(sfxName, position);
        }
    }

    public static void PlaySFXAtPosition(string sfxName, Vector3 position,Transform parent)
    {
        if (audioPlayer != null && sfxName != "")
        {
            audioPlayer.playSFXAtPosition(sfxName, position,parent);
        }
    }
    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="musicName"></param>
    public static void PlayMusic(string musicName)
    {
        // Only the player is checked here; the music name is passed on even when empty.
        if (audioPlayer != null)
        {
            audioPlayer.playMusic(musicName);
        }
    }
}
