/*
 * Runs the tutorial as numbered steps over a live level. Show starts step 1, and each RunNextStep
 * ends the current step at once, waits the given delay, then starts the next one. Steps 1 to 3 put
 * the pointer image on fixed grid cells and loop a DOTween hint animation on the click effect.
 * Step 4 waits for any click or touch in Update, and step 5 ends the game as won and hides the
 * guide. The cell indices assume the tutorial level's layout.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏引导管理
/// </summary>
public class GuideManager : MonoBehaviour
{
    public int CurrentGuideStep { get; private set; }
    /// <summary>
    /// 提示点的物体（用于指出要点击，滑动的物体）
    /// </summary>
    public Image ItemPoint;
    /// <summary>
    /// 提示点击的文字
    /// </summary>
    public Text TipTs;
    /// <summary>
    /// 点击的动画（可以点击的流程需要这个东西）
    /// </summary>
    public Image ClickEffect;

    private Sequence clickSeq;
    private Sequence moveSeq;
    private Sequence dragSeq;
    /// <summary>
    /// 是否拖拽水管
    /// </summary>
    private bool isDragging = false;
    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        CurrentGuideStep = 1;
        gameObject.SetActive(true);
        StartGuideStep(CurrentGuideStep);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void StartGuideStep(int index)
    {
        switch (index)
        {
            case 1:
                ShowTipsT("带有旋转标志的水管\r\n                \r\n点击可以旋转");
                SetPosition(GamePanel.It.ItemCompute.Items[2, 0]);
                ClickEffect.gameObject.SetActive(true);
                ClickEffect.transform.position = ItemPoint.transform.position;
                // Loops forever (-1) as a quick press and release followed by a 0.8 s hold at full
                // size, until EndGuideStep kills it.
                clickSeq = DOTween.Sequence();
                clickSeq.Append(ClickEffect.transform.DOScale(0.8f, 0.1f));
                clickSeq.Append(ClickEffect.transform.DOScale(1, 0.1f));
                clickSeq.Append(ClickEffect.transform.DOScale(1, 0.8f));
                clickSeq.SetLoops(-1);
                // Runs when EndGuideStep kills the sequence, restoring the scale and hiding the
                // effect before the next step.
                clickSeq.onKill += () =>
                {
                    ClickEffect.transform.localScale = Vector3.one;
                    ClickEffect.gameObject.SetActive(false);
                };
                break;
            case 2:
                SetPosition(GamePanel.It.ItemCompute.Items[3, 2]);
                ShowTipsT("带有滑动标志的水管\r\n                \r\n可以通过手势滑动");
                ClickEffect.gameObject.SetActive(true);
                ClickEffect.transform.position = ItemPoint.transform.position;
                moveSeq = DOTween.Sequence();
                // Scaling to the current scale changes nothing visible, so this tween and the one
                // after the move act as pauses of 0.5 s and 0.3 s around a 150-unit downward
                // swipe.
                moveSeq.Append(ClickEffect.transform.DOScale(ClickEffect.transform.localScale, 0.5f));
                moveSeq.Append(ClickEffect.transform.DOMoveY(ClickEffect.transform.position.y - 150, 0.4f));
                moveSeq.Append(ClickEffect.transform.DOScale(ClickEffect.transform.localScale, 0.3f));
                moveSeq.SetLoops(-1);
                moveSeq.onKill += () =>
                {
                    ClickEffect.gameObject.SetActive(false);
                };
                break;
            case 3:
                SetPosition(GamePanel.It.ItemCompute.Items[2, 1]);
                ShowTipsT("带有交换标志的水管可以长按拖动到\r\n另一个带有交换标识的水管\r\n交换两个水管");
                ClickEffect.gameObject.SetActive(true);
                ClickEffect.transform.position = ItemPoint.transform.position;


                dragSeq = DOTween.Sequence();
                dragSeq.Append(ClickEffect.transform.DOScale(1, 0.5f));
                dragSeq.Append(ClickEffect.transform.DOScale(0.8f, 0.5f));
                // SetEase is chained on the Append result, which is the sequence itself, so the
                // linear ease applies to the whole looping sequence.
                dragSeq.Append(ClickEffect.transform.DOMove(ClickEffect.transform.position + new Vector3(-200, -400, 0), 2f)).SetEase(Ease.Linear);
                dragSeq.Append(ClickEffect.transform.DOScale(0.8f, 0.5f));
                dragSeq.SetLoops(-1);
                dragSeq.onKill += () =>
                {
                    ClickEffect.transform.localScale = Vector3.one;
                    ClickEffect.gameObject.SetActive(false);
                };
                break;
            case 4:
                ShowTipsT("联通所有出水口到进水口\r\n则游戏胜利\r\n请点击屏幕继续！");
                // A zero-size pointer hides the highlight while the player reads the final tip.
                ItemPoint.rectTransform.sizeDelta = Vector2.zero;
                break;
            case 5:
                GamePanel.It.GameOver(true);
                Close();
                break;
        }


    }

    private void EndGuideStep(int index)
    {
        switch (index)
        {
            case 1:
                // Kill(true) completes the sequence before killing it, and its onKill handler then
                // hides the click effect.
                clickSeq.Kill(true);
                CloseTipsT();
                break;
            case 2:
                moveSeq.Kill(true);
                CloseTipsT();
                break;
            case 3:
                dragSeq.Kill(true);
                CloseTipsT();
                break;
            case 4:
                // Restores the pointer to 200 by 200 after a short delay, undoing the zero size
                // set when step 4 began.
                IEHelp.It.DelayRunAction(0.1f, () =>
                {
                    ItemPoint.rectTransform.sizeDelta = new Vector2(200, 200);
                });
                break;
        }

    }

    public void RunNextStep(float delayTime)
    {
        StartCoroutine(DelayToRunNextStepIE(delayTime));
    }

    /// <summary>
    /// The step ends before the wait, so the old hint disappears at once; the step number rises
    /// only after the wait, so Update keeps seeing the old step during the delay.
    /// </summary>
    private IEnumerator DelayToRunNextStepIE(float delayTime)
    {
        EndGuideStep(CurrentGuideStep);
        yield return new WaitForSeconds(delayTime);
        CurrentGuideStep++;
        StartGuideStep(CurrentGuideStep);
    }



    private void SetPosition(ItemNew item)
    {
        ItemPoint.transform.position = item.transform.position;
    }

    private void ShowTipsT(string str)
    {
        TipTs.gameObject.SetActive(true);
        TipTs.text = str;
    }

    private void CloseTipsT()
    {
        TipTs.gameObject.SetActive(false);
    }


    private void Update()
    {
        if (CurrentGuideStep == 3)
        {
            // While the drag copy is active, the pointer follows it; after release, the pointer
            // goes back to cell [2, 1] 0.1 s later.
            if (GamePanel.It.DragTipsItem.gameObject.activeSelf)
            {
                SetPosition(GamePanel.It.DragTipsItem);
                isDragging = true;
            }
            else
            {
                if (isDragging)
                {
                    isDragging = false;
                    IEHelp.It.DelayRunAction(0.1f, () =>
                     {
                         SetPosition(GamePanel.It.ItemCompute.Items[2, 1]);
                     });
                }
            }
        }
        else if (CurrentGuideStep == 4)
        {
            // Any mouse click or touch during step 4 moves on to step 5 with no delay.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                RunNextStep(0f);
            }
        }
    }


}
