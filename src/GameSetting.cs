/*
 * Binds the settings panel's music and sound-effect toggles and sliders to PlayerPrefs and
 * GlobalAudioPlayer. Each toggle mutes its channel by disabling its slider and driving it to 0,
 * and each slider change saves the value and applies it to the player. The exit button hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameSetting : MonoBehaviour
{
    public Toggle musicCloseToggle;
    public Slider musicVolumeSlider;
    public Toggle sfxCloseToggle;
    public Slider sfxVolumeSlider;

    public Button ExitBtn;

    void Start()
    {
        musicCloseToggle.onValueChanged.AddListener(musicCloseToggleChange);
        musicVolumeSlider.onValueChanged.AddListener(musicVolumeSliderChange);
        sfxCloseToggle.onValueChanged.AddListener(sfxCloseToggleChange);
        sfxVolumeSlider.onValueChanged.AddListener(sfxVolumeSliderChange);

        // Listeners are attached before saved values are restored, so restoring a value that
        // differs from the control's current one runs its handler and applies the volume to
        // GlobalAudioPlayer.
        musicCloseToggle.isOn = PlayerPrefs.GetInt("musicCloseToggleValue", 0) > 0;
        musicVolumeSlider.value = PlayerPrefs.GetFloat("musicVolumeSliderValue", 1);
        musicVolumeSlider.interactable = !musicCloseToggle.isOn;
        sfxCloseToggle.isOn = PlayerPrefs.GetInt("sfxCloseToggleValue", 0) > 0;
        sfxVolumeSlider.value = PlayerPrefs.GetFloat("sfxVolumeSliderValue", 1);
        sfxVolumeSlider.interactable = !sfxCloseToggle.isOn;

        ExitBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            GlobalAudioPlayer.PlaySFX("btn_click");
        });
    }
    void musicCloseToggleChange(bool value)
    {
        PlayerPrefs.SetInt("musicCloseToggleValue", value ? 1 : 0);

        musicVolumeSlider.interactable = !value;
        // Muting sets the slider to 0 and unmuting resets it to 1, not to the earlier level; the
        // slider change then runs the volume handler, which saves and applies it.
        if (value)
            musicVolumeSlider.value = 0;
        else
            musicVolumeSlider.value = 1;
    }
    void musicVolumeSliderChange(float value)
    {
        // The slider's value equals the passed value here, so this saves the new volume.
        PlayerPrefs.SetFloat("musicVolumeSliderValue", musicVolumeSlider.value);
        GlobalAudioPlayer.audioPlayer.musicVolume = value;
        // MusicAudio may be unset; then only musicVolume is stored and no playing source is
        // changed.
        if (GlobalAudioPlayer.audioPlayer.MusicAudio)
            GlobalAudioPlayer.audioPlayer.MusicAudio.volume = value;
    }
    void sfxCloseToggleChange(bool value)
    {
        PlayerPrefs.SetInt("sfxCloseToggleValue", value ? 1 : 0);

        sfxVolumeSlider.interactable = !value;
        if (value)
            sfxVolumeSlider.value = 0;
        else
            sfxVolumeSlider.value = 1;
    }
    void sfxVolumeSliderChange(float value)
    {
        PlayerPrefs.SetFloat("sfxVolumeSliderValue", sfxVolumeSlider.value);
        // Only the stored sfxVolume changes; no audio source is updated here.
        GlobalAudioPlayer.audioPlayer.sfxVolume = value;
    }
}
