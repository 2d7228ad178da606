/*
 * Shows the end-of-level panel with the elapsed time and records the time when the level was won.
 * It lets the player return to level select, replay the level, or go on to the next one. GameOver
 * pops the panel in with a bouncing scale and keeps the buttons non-interactable until the
 * animation ends, then shows a reward ad if one is loaded. Each button plays a click sound and
 * closes this panel and the game panel before opening the next screen.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// 游戏结束界面
/// </summary>
public class GameOverPanel : MonoBehaviour
{

    /// <summary>
    /// 广告类型
    /// </summary>
    public enum AdsTyep
    {
        nextLevel,
        backSelectLevel
    }

    public Transform AnimTarget;
    public Text OverT;
    public Text TimeT;
    public CanvasGroup CG;

    public Button backSelectLevelBtn;//返回选关界面
    public Button rePlayBtn;//重玩
    public Button continueBtn;//下一关

    private void Start()
    {
        backSelectLevelBtn.onClick.AddListener(OnBackSelectLevelClick);
        rePlayBtn.onClick.AddListener(OnRePlayClick);
        continueBtn.onClick.AddListener(OnContinueBtnClick);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <param name="success"></param>
    public void GameOver(bool success)
    {
        gameObject.SetActive(true);
        // The timer is recorded as the level's time only when success is true.
        TimeT.text = "用时：" + GamePanel.IntToTime((int)GamePanel.It.timer);
        if (success)
            LevelSelectPanel.It.LevelSuccessTimeChange(GamePanel.It.currentLevel, (int)GamePanel.It.timer);
        CG.interactable = false;
        AnimTarget.localScale = Vector3.zero;
        AnimTarget.DOScale(Vector3.one, 1f).SetEase(Ease.OutBounce).OnComplete(() => { CG.interactable = true;
            OpenAds();
        });

    }
    /// <summary>
    /// 延迟返回选关界面
    /// </summary>
    private IEnumerator GameOverIE()
    {
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
        LevelSelectPanel.It.Open();
        GamePanel.It.Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 返回选关界面
    /// </summary>
    private void OnBackSelectLevelClick()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        Close();
        GamePanel.It.Close();
        LevelSelectPanel.It.Open();
    }
    /// <summary>
    /// 继续游戏
    /// </summary>
    private void OnContinueBtnClick()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        Close();
        GamePanel.It.Close();
        GamePanel.It.OpenLevel(GamePanel.It.currentLevel + 1);
    }

    private void OnRePlayClick()
    {
        GlobalAudioPlayer.PlaySFX("btn_click");
        Close();
        GamePanel.It.Close();
        GamePanel.It.OpenLevel(GamePanel.It.currentLevel);
    }

    /// <summary>
    /// 开启广告
    /// </summary>
    private void OpenAds()
    {
        // When no reward ad has loaded nothing is shown, and the panel stays usable either way.
        if (OpenAdNative.It.IsRewardAdLoaded())
        {
            OpenAdNative.It.ShowRewardAd();
        }
    }

    /// <summary>
    /// Empty Unity Ads callbacks; only the finish callback does any work.
    /// </summary>
    public void OnUnityAdsReady(string placementId)
    {
    }

    public void OnUnityAdsDidError(string message)
    {
    }

    public void OnUnityAdsDidStart(string placementId)
    {
    }

    /// <summary>
    /// Reloads the placement after every finished show so another ad can be ready; Failed and
    /// Skipped results are only logged.
    /// </summary>
    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        Advertisement.Load(placementId);
        if (showResult == ShowResult.Failed)
        {
           
            Debug.LogWarning("The ad did not finish due to an error.");
        }
        else if (showResult == ShowResult.Skipped)
        {
            Debug.LogWarning("The ad did not finish due to an error.");
        }
    }
}
