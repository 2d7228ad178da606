/*
 * One button in the level list. Init labels it with its level number and hooks up its click,
 * SetUnlock shows the lock icon when the level is locked, and a click opens that level only when
 * it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectItem : MonoBehaviour
{
    public Image img;
    public Image lockImg;
    public Button btn;
    public Text text;
    public Text TimeT;
    int level;
    bool IsUnlock;

    public void Init(int _level)
    {
        level = _level;
        text.text = level.ToString();
        btn.onClick.AddListener(OnBtnClick);
        gameObject.SetActive(true);
    }

    public void SetUnlock(bool isUnlock)
    {
        IsUnlock = isUnlock;
        lockImg.gameObject.SetActive(!IsUnlock);
    }

    public void SetTimeT(string time)
    {
        TimeT.gameObject.SetActive(true);
        TimeT.text = time;
    }

    void OnBtnClick()
    {
        // A click on a locked level does nothing; not even the click sound plays.
        if (IsUnlock)
        {
            LevelSelectPanel.It.OpenGamePanel(level);
            GlobalAudioPlayer.PlaySFX("btn_click");
        }
    }
}
