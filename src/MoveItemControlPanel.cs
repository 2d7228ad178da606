/*
 * Shows a control overlay on a grid item that lets the player rotate it or move it into an
 * adjacent empty cell. Show decides which directions are open and hides the overlay when none are;
 * a move animates a copy of the item to the destination, then swaps the two grid items and reruns
 * ItemCompute.Compute. Close finishes any running move before hiding the overlay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class MoveItemControlPanel : MonoBehaviour
{
    public Transform Center;
    public Button closeBtn;
    public Button rotateBtn, upBtn, rightBtn, downBtn, leftBtn;

    public ItemNew MoveAnimTarget;

    private ItemNew target;
    private ItemCompute itemCompute;

    private Tweener currentTween;

    void Start()
    {
        // Show re-reads ItemCompute too, since Show may run before Start.
        itemCompute = GamePanel.It.ItemCompute;

        rotateBtn.onClick.AddListener(() =>
        {
            target.AddRotateCount(1, true);
            itemCompute.Compute();
            Close();
        });
        // The grid is indexed [col, raw]; up is raw - 1. These buttons are only visible when Show
        // found that neighbour in bounds and of type 0.
        upBtn.onClick.AddListener(() => { ItemMoveAnim(target, itemCompute.Items[target.col, target.raw - 1]); });
        rightBtn.onClick.AddListener(() => { ItemMoveAnim(target, itemCompute.Items[target.col + 1, target.raw]); });
        downBtn.onClick.AddListener(() => { ItemMoveAnim(target, itemCompute.Items[target.col, target.raw + 1]); });
        leftBtn.onClick.AddListener(() => { ItemMoveAnim(target, itemCompute.Items[target.col - 1, target.raw]); });

        closeBtn.onClick.AddListener(Close);

    }
    void Close()
    {
        // Completing rather than dropping the tween runs its OnComplete, so closing mid-move still
        // performs the swap and recompute.
        if (currentTween != null)
            currentTween.Kill(true);
        gameObject.SetActive(false);
    }

    //显示控制器，返回是否能移动方块
    public bool Show(ItemNew _target)
    {
        target = _target;
        itemCompute = GamePanel.It.ItemCompute;

        Center.gameObject.SetActive(true);
        rotateBtn.gameObject.SetActive(target.CanRotate);
        // Each direction needs the neighbour inside the grid and of type 0; the bounds check comes
        // first so the array index is never out of range.
        if (target.col > 0 && itemCompute.Items[target.col - 1, target.raw].type == 0)
            leftBtn.gameObject.SetActive(true);
        else
            leftBtn.gameObject.SetActive(false);
        if (target.raw > 0 && itemCompute.Items[target.col, target.raw - 1].type == 0)
            upBtn.gameObject.SetActive(true);
        else
            upBtn.gameObject.SetActive(false);
        if (target.col < itemCompute.col - 1 && itemCompute.Items[target.col + 1, target.raw].type == 0)
            rightBtn.gameObject.SetActive(true);
        else
            rightBtn.gameObject.SetActive(false);
        if (target.raw < itemCompute.raw - 1 && itemCompute.Items[target.col, target.raw + 1].type == 0)
            downBtn.gameObject.SetActive(true);
        else
            downBtn.gameObject.SetActive(false);

        // Rotation does not count: an item that can rotate but has no free neighbour gets no
        // overlay.
        bool canMove = upBtn.gameObject.activeSelf || rightBtn.gameObject.activeSelf || leftBtn.gameObject.activeSelf || downBtn.gameObject.activeSelf;
        Center.position = target.transform.position;
        gameObject.SetActive(canMove);
        return canMove;
    }

    public void ItemMoveAnim(ItemNew target, ItemNew dest)
    {
        Center.gameObject.SetActive(false);
        // The real item is hidden while MoveAnimTarget, set up as a copy of it, flies to the
        // destination.
        target.CG.alpha = 0;
        MoveAnimTarget.gameObject.SetActive(true);

        MoveAnimTarget.SetItem(target.initItemData);
        MoveAnimTarget.IsTong = false;
        MoveAnimTarget.ItemRotation = target.ItemRotation;
        MoveAnimTarget.transform.position = target.transform.position;
        currentTween = MoveAnimTarget.transform.DOMove(dest.transform.position, 0.3f);
        currentTween.OnComplete(() =>
        {
            MoveAnimTarget.gameObject.SetActive(false);

            // The swap happens after the 0.3 second move, then the board is recomputed.
            target.ChangeWith(dest);
            GamePanel.It.ItemCompute.Compute();
            currentTween = null;

            Close();
        });

    }
}
