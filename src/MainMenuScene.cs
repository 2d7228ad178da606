/*
 * Drives the start menu. Each button sets the game type where needed, plays the click sound and
 * slides the menu panel away, and the game or editor scene loads when the slide ends. Start also
 * slides the panel in and sets up the objects that outlive this scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Advertisements;

public class MainMenuScene : MonoBehaviour
{
    public Transform CloseAnimTarget;
    public Button StartGameBtn;
    public Button StartCustomGameBtn;
    public Button EditorLevelBtn;

    public AudioPlayer AudioPlayerPrefab;

    void Start()
    {
        StartGameBtn.onClick.AddListener(() =>
        {
            GamePanel.gameType = GamePanel.GameType.Normal;
            GameSceneManager.ClosePanelAnim(CloseAnimTarget, GameSceneManager.OpenGameScene);
            GlobalAudioPlayer.PlaySFX("btn_click");
        });
        EditorLevelBtn.onClick.AddListener(() =>
        {
            GameSceneManager.ClosePanelAnim(CloseAnimTarget, GameSceneManager.OpenEditorLevelScene);
            GlobalAudioPlayer.PlaySFX("btn_click");
        });
        StartCustomGameBtn.onClick.AddListener(() =>
        {
            GamePanel.gameType = GamePanel.GameType.Custom;
            GameSceneManager.ClosePanelAnim(CloseAnimTarget, GameSceneManager.OpenGameScene);
            GlobalAudioPlayer.PlaySFX("btn_click");
        });
        GameSceneManager.OpenPanelAnim(CloseAnimTarget, null);
        DontDestroyComponentAdd();
    }

    private void DontDestroyComponentAdd()
    {
        OpenAdNative.It.LoadExpressBannerAd();
        

        // The AudioPlayer survives scene loads, so on a return to the menu the existing one is
        // reused and no second one is created.
        if (GlobalAudioPlayer.audioPlayer == null)
        {
            GlobalAudioPlayer.audioPlayer = Instantiate(AudioPlayerPrefab);
        }
    }

    private void Update()
    {
        // Escape, which Unity also reports for the Android back button, quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

 

   
}
