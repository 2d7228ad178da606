/*
 * Plays sound effects and music from clips under Resources/Audio, caching each loaded clip as an
 * AudioItem so later calls reuse it. playSFX plays through the attached AudioSource.
 * playSFXAtPosition spawns a temporary 3D AudioSource object and skips calls that come too soon
 * after the last one. playMusic replaces the single looping music source. Each volume is the item
 * volume times the music or effect level read from PlayerPrefs in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AudioItem
{
    public string name;
    public float volume = 1f;
    public float MinTimeBetweenCall;
    public bool loop;
    public AudioClip clip;
    [HideInInspector]
    public float lastTimePlayed;
}

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    public AudioItem DefaultAudio;

    AudioSource source;

    List<AudioItem> clips;

    // 音乐播放器
    public AudioSource MusicAudio;

    // 音乐
    public float musicVolume = 1;

    // 音效
    public float sfxVolume = 1;

    void Awake()
    {
        // Kept across scene loads, so the instance GlobalAudioPlayer points to stays valid after
        // the menu scene unloads.
        DontDestroyOnLoad(gameObject);
        source = GetComponent<AudioSource>();
        clips = new List<AudioItem>();
        musicVolume = PlayerPrefs.GetFloat("musicVolumeSliderValue", 1f);
        sfxVolume = PlayerPrefs.GetFloat("sfxVolumeSliderValue", 1f);
    }

    public void playSFX(string name)
    {
        AudioItem item = GetAudio(name);

        source.PlayOneShot(item.clip);
        source.volume = item.volume*sfxVolume;
        source.loop = item.loop;
        
    }

    /// <summary>
    /// Checks the cache by name first; a name with no clip under Resources/Audio returns
    /// DefaultAudio, which is not cached, so each such call loads and logs again.
    /// </summary>
    AudioItem GetAudio(string name)
    {
         foreach (AudioItem a in clips)
        {
            if (a.name == name)
                return a;
        }

 
        // 尝试加载音效资源
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + name);

        AudioItem audio;
        if (clip != null)
        { 
            audio = new AudioItem();
            audio.name = name;
            audio.loop = false;
            audio.clip = clip;
        
            // A new clip counts as last played one length ago, so its first play is not held back.
            audio.lastTimePlayed = -clip.length;
            // The minimum gap between positioned plays equals the clip length, so a positioned
            // sound does not start again until its previous play has run its full length.
            audio.MinTimeBetweenCall = clip.length;

        
            clips.Add(audio);
        }
        else
        {
            audio = DefaultAudio;
            Debug.Log("no sfx found with name: " + name);
        }
        return audio;

    }
  
    // 立即播放
    public void playSFXAtPosition(string name, Vector3 worldPosition,Transform parent)
    {
        AudioItem item = GetAudio(name);    
        // 防止频繁播放
        if (Time.time - item.lastTimePlayed < item.MinTimeBetweenCall)
        { return; }
        item.lastTimePlayed = Time.time;


        // 立即播放
        GameObject go = new GameObject();
        go.transform.parent = parent;
        go.name = name;
        go.transform.position = worldPosition;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = item.clip;
        source.spatialBlend = 1;
        source.minDistance = 4;
        source.volume = item.volume*sfxVolume;

        // Copies the mixer group of the attached source, so positioned sounds are mixed like the
        // other effects.
        source.outputAudioMixerGroup = this.source.outputAudioMixerGroup;

        source.loop = item.loop;
        source.Play();


        // Looping sounds are not destroyed here; they keep playing under their parent.
        if (item.loop==false&&source.clip!=null)
        {
            Destroy(go, source.clip.length);
        }

    }
    public void playSFXAtPosition(string name,Vector3 worldPosition)
    {
         playSFXAtPosition(name, worldPosition,transform.root);
    }

    public void playMusic(string name)
    {
        if (MusicAudio)
        {
            // Only one music source exists at a time: the previous one is destroyed before the new
            // one is created.
            Destroy(MusicAudio.gameObject);
        }
        GameObject obj = new GameObject();
        obj.name = "Music";

        MusicAudio = obj.AddComponent<AudioSource>();

        AudioItem item = GetAudio(name);
        
        MusicAudio.clip = item.clip;
        MusicAudio.loop = true;
        MusicAudio.volume = item.volume*musicVolume;

        MusicAudio.Play();
    }
}
