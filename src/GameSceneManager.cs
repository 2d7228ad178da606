/*
 * Loads the three scenes by name and slides panels vertically with DOTween. A panel leaves by
 * moving up from its local origin to y 2220, and enters by dropping from 2220 back to 0 with a
 * bounce, then runs the given callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneManager
{

    public static void OpenEditorLevelScene()
    {
        SceneManager.LoadScene("LevelEditor");
    }
    public static void OpenGameScene()
    {
        SceneManager.LoadScene("GameScene");
    }
    public static void OpenMenuScene()
    {
        SceneManager.LoadScene("StartScene");
    }

    /// <summary>
    /// 关闭面板动画
    /// </summary>
    /// <param name="target"></param>
    /// <param name="callBack"></param>
    /// <param name="time"></param>
    public static void ClosePanelAnim(Transform target, DG.Tweening.TweenCallback callBack, float time = 0.5f)
    {
        target.localPosition = Vector3.zero;
        // The callback runs after the move ends, so MainMenuScene loads the next scene only once
        // the panel has left.
        target.DOLocalMoveY(2220, time).OnComplete(callBack);
    }

    /// <summary>
    /// 开启面板动画
    /// </summary>
    /// <param name="target"></param>
    /// <param name="callBack"></param>
    /// <param name="time"></param>
    public static void OpenPanelAnim(Transform target, DG.Tweening.TweenCallback callBack, float time = 1)
    {
        target.localPosition = new Vector3(0, 2220);
        target.DOLocalMoveY(0, time).SetEase(Ease.OutBounce).OnComplete(callBack);
    }

}
