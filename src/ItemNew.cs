/*
 * Represents one board cell: the piece type, its four open sides, whether it may be rotated,
 * dragged or slid, and a sprite that switches between an unconnected and a connected look. SetItem
 * loads a map entry and sets the unrotated open sides for its type; each rotation then shifts
 * those sides one quarter turn and turns only the icon to match. Clicks rotate the piece, the drag
 * methods swap it with another draggable piece, and MoveDir slides it into an empty neighbour.
 * Every change exchanges data between cells through ChangeWith rather than moving objects, and
 * then asks ItemCompute to recompute. ItemCompute writes IsTong during its fill animation.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;

public class ItemNew : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// 方块的类型
    /// </summary>
    public int type { get; private set; }
    /// <summary>
    /// 方块的图标
    /// </summary>
    [SerializeField] Image icon;
    /// <summary>
    /// 存储该方块朝向
    /// </summary>
    public bool[] values = new bool[4];
    //该方块的行、列
    public int raw, col;
    //该方块是否连通
    [SerializeField] bool _istong;
    //该方块是否能够旋转
    public bool CanRotate;
    /// <summary>
    /// Allows the piece to be dragged and swapped with another draggable piece.
    /// </summary>
    public bool CanDrag;
    //该方块是否能够移动
    public bool CanMove;
    //Atlas精灵图组件
    SpriteAtlas atlas;
    //Item的透明度组件
    public CanvasGroup CG;

    /// <summary>
    /// Markers that SetItem shows or hides to match the three permission flags.
    /// </summary>
    public GameObject CanRotateGo;
    public GameObject CanDragGo;
    public GameObject CanMoveGo;
    /// <summary>
    /// The running rotation tween. It is ended before any new rotation, reset or swap.
    /// </summary>
    Tween currentTween;

    //当前旋转次数
    [SerializeField] int rotateCount;

    /// <summary>
    /// Reads and writes the icon's rotation only, so the cell's layout is unaffected. Preview tiles
    /// copy this value.
    /// </summary>
    public Quaternion ItemRotation
    {
        get => icon.transform.rotation;
        set => icon.transform.rotation = value;
    }

    //当前方块是否向上
    public bool Up => values[0];
    //当前方块是否向右
    public bool Right => values[1];
    //当前方块是否向下
    public bool Down => values[2];
    //当前方块是否向左
    public bool Left => values[3];

    /// <summary>
    /// 记录初始化物体的地图参数
    /// </summary>
    public AllMapData.ItemData initItemData { get; private set; }

    /// <summary>
    /// 是否连通，变换精灵图
    /// </summary>
    public bool IsTong
    {
        get => _istong;
        // The atlas is loaded on first use. The sprite changes only when the state actually
        // changes; sheet1 is the connected look and sheet0 the unconnected one.
        set
        {
            if (atlas == null)
            {
                atlas = Resources.Load<SpriteAtlas>("UIAtlas");
            }

            //判定连通状态和非连通状态，加载不同精灵图
            if (_istong != value)
            {
                if (value)
                {
                    icon.sprite = atlas.GetSprite("pipe_" + type + "-sheet1");
                }
                else
                {
                    icon.sprite = atlas.GetSprite("pipe_" + type + "-sheet0");
                }
            }
            _istong = value;
        }
    }

    private void Start()
    {
        DigitalRubyShared.FingersScript.Instance.PassThroughObjects.Add(gameObject);
    }

    /// <summary>
    /// Grid coordinates are set once here. Swaps exchange data between cells rather than moving
    /// them, so these coordinates never change afterwards.
    /// </summary>
    public void Init(int _col, int _raw)
    {
        col = _col;
        raw = _raw;
    }

    #region Item设置
    /// <summary>
    /// 设置物体
    /// </summary>
    /// <param name="_itemdata">传入方块的地图数据</param>
    public void SetItem(AllMapData.ItemData _itemdata)
    {
        //记录数据
        initItemData = _itemdata;

        // Only the type and the flags are taken from the data; rotateCount and the icon rotation
        // are left unchanged, so ChangeWith and Init follow this call with InitRotateCount.
        type = _itemdata.type;
        CanRotate = _itemdata.canRotate;
        CanDrag = _itemdata.canDrag;
        CanMove = _itemdata.canMove;

        CanRotateGo.SetActive(CanRotate);
        CanDragGo.SetActive(CanDrag);
        CanMoveGo.SetActive(CanMove);
        // Alpha is reset to 1 here and set to 0 for an empty piece, which makes empty cells
        // invisible.
        CG.alpha = 1;

        switch (type)
        {
            case 0://空
                CG.alpha = 0;
                values = new bool[4];
                break;

            case 1:
                // Layouts are in the order up, right, down, left and are unrotated; rotation is
                // applied afterwards by shifting these arrays.
                values = new bool[] { false, true, false, true };
                break;

            case 2:
                values = new bool[] { true, true, false, false };
                break;

            case 3:
                values = new bool[] { true, true, false, true };
                break;

            case 4:
                values = new bool[] { true, true, true, true };
                break;

            case 5://水龙头
                values = new bool[] { false, true, false, false };
                break;
        }

        if (atlas == null)
        {
            atlas = Resources.Load<SpriteAtlas>("UIAtlas");
        }

        // The sprite is picked from the current _istong, because the IsTong setter changes the
        // sprite only when the flag changes.
        if (_istong)
        {
            icon.sprite = atlas.GetSprite($"pipe_{type}-sheet1");
        }
        else
        {
            icon.sprite = atlas.GetSprite($"pipe_{type}-sheet0");
        }
    }

    public void InitRotateCount(int _RotateCount)
    {
        // A running turn is stopped first, so it cannot carry the icon past the reset.
        currentTween?.Kill();
        ItemRotation = Quaternion.identity;
        rotateCount = 0;
        AddRotateCount(_RotateCount, false);
    }

    /// <summary>
    /// Shifts the open sides once per quarter turn, then turns the icon by count × 90 degrees.
    /// Kill(true) completes any running turn first, so the new end angle starts from that turn's
    /// final angle. Example: an icon at 0 degrees with one animated turn tweens to -90 degrees over
    /// 0.3 s.
    /// </summary>
    public void AddRotateCount(int _RotateCount, bool hasAnim)
    {
        for (int i = 0; i < _RotateCount; i++)
        {
            RotateOnce();
        }

        if (currentTween != null)
        {
            currentTween.Kill(true);
        }

        if (hasAnim)
        {
            var endPos = icon.transform.rotation.eulerAngles;
            endPos -= new Vector3(0, 0, _RotateCount * 90);
            currentTween = icon.transform.DORotate(endPos, 0.3f);
        }
        else
        {
            icon.transform.Rotate(-icon.transform.forward, _RotateCount * 90);
        }
    }

    /// <summary>
    /// A clockwise quarter turn: left moves to up, up to right, right to down and down to left.
    /// Example: type 2 starts open up and right, [T, T, F, F], and becomes open right and down, [F,
    /// T, T, F]. rotateCount has no upper bound.
    /// </summary>
    private void RotateOnce()
    {
        rotateCount++;
        bool UpValue = values[0];
        values[0] = values[3];
        values[3] = values[2];
        values[2] = values[1];
        values[1] = UpValue;
    }

    /// <summary>
    /// Returns the cell to default data with no rotation and no running tween.
    /// </summary>
    public void Reset()
    {
        SetItem(new AllMapData.ItemData());
        rotateCount = 0;
        currentTween?.Kill();
        icon.transform.rotation = Quaternion.identity;
    }
    #endregion

    #region 拖拽交换

    /// <summary>
    /// Stores the world-space offset between the tile and the pointer, so the preview keeps its
    /// grip point instead of jumping its centre onto the pointer.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (CanDrag)
        {
            CG.alpha = 0.5f;
            GamePanel.It.SetDragItemTarget(this);

            Vector3 globalMousePos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out globalMousePos);
            DragOffset = transform.position - globalMousePos;
        }
    }

    /// <summary>
    /// The topmost raycast hit decides the swap target. The target is cleared only when that hit is
    /// a tile, so it becomes null over this tile or a non-draggable tile but stays unchanged over a
    /// non-tile object.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (CanDrag)
        {
            Vector3 globalMousePos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out globalMousePos);
            GamePanel.It.DragItemUpdate(globalMousePos + DragOffset);

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            if (results.Count > 0)
            {
                if (results[0].gameObject.GetComponent<ItemNew>() != null)
                {
                    var item = results[0].gameObject.GetComponent<ItemNew>();
                    DragChangeTarget = null;
                    if (item != null && item != this && item.CanDrag)
                    {
                        DragChangeTarget = item;
                    }
                }
            }

            if (DragChangeTarget != null)
            {
                GamePanel.It.ShowDragCurrentPointItem(DragChangeTarget);
            }
            else
            {
                GamePanel.It.HideDragCurrentPointItem();
            }

        }
    }

    /// <summary>
    /// Restores the tile and hides both previews. If a target was chosen, it swaps with it,
    /// advances the level 1 guide from step 3, and recomputes the water path.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (CanDrag)
        {
            CG.alpha = 1;
            GamePanel.It.HideDragItem();
            GamePanel.It.HideDragCurrentPointItem();

            if (DragChangeTarget != null)
            {
                GlobalAudioPlayer.PlaySFX("pipe_change");
                ChangeWith(DragChangeTarget);

                if (GamePanel.It.currentLevel == 1 && GamePanel.It.GuideManager.CurrentGuideStep == 3)
                {
                    GamePanel.It.GuideManager.RunNextStep(0.1f);
                }
                GamePanel.It.ItemCompute.Compute();
            }
        }
    }

    Vector3 DragOffset;
    ItemNew DragChangeTarget;//当前拖拽中替换的目标物体

    /// <summary>
    /// 交换两个对象
    /// </summary>
    /// <param name="target"></param>
    public void ChangeWith(ItemNew target)
    {
        // The current data and count are saved first, because SetItem and InitRotateCount
        // overwrite them. Each side's rotation is reapplied from zero, so the open sides and the
        // icon match the count. The connected flag is not exchanged; the Compute call that follows
        // sets it.
        AllMapData.ItemData tempItemData = initItemData;
        int tempRotateCount = rotateCount;

        SetItem(target.initItemData);
        InitRotateCount(target.rotateCount);

        target.SetItem(tempItemData);
        target.InitRotateCount(tempRotateCount);
    }

    #endregion

    #region 移动
    /// <summary>
    /// Only a non-empty, rotatable piece turns, and only once the lockout after a slide has run
    /// out. On level 1, the guide advances from step 1.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (type > 0 && moveTimer <= 0 && CanRotate)
        {
            AddRotateCount(1, true);
            GamePanel.It.ItemCompute.Compute();
            GlobalAudioPlayer.PlaySFX("pipe_rotate");

            if (GamePanel.It.currentLevel == 1 && GamePanel.It.GuideManager.CurrentGuideStep == 1)
            {
                GamePanel.It.GuideManager.RunNextStep(0.5f);
            }
        }
    }

    /// <summary>
    /// Counts down in Update after a slide. It is set to 0.4 s, longer than the 0.3 s slide, so a
    /// click cannot rotate a piece while it is moving.
    /// </summary>
    float moveTimer;

    /// <summary>
    /// 根据方向 移动直到遇到阻碍停止
    /// </summary>
    /// <param name="dir"></param>
    public void MoveDir(DigitalRubyShared.SwipeGestureRecognizerDirection dir)
    {
        // Moves one cell into an adjacent empty (type 0) cell in the swipe direction. raw counts
        // from the top, so Down means raw + 1.
        if (!CanMove)
        {
            return;
        }

        ItemNew MoveDest = null;
        switch (dir)
        {
            case DigitalRubyShared.SwipeGestureRecognizerDirection.Down://下滑动
                if (raw < GamePanel.It.ItemCompute.raw - 1 && //不在下边缘
                    GamePanel.It.ItemCompute.Items[col, raw + 1].type == 0)//下边是None
                {
                    MoveDest = GamePanel.It.ItemCompute.Items[col, raw + 1];
                }
                break;
            case DigitalRubyShared.SwipeGestureRecognizerDirection.Up://上滑动
                if (raw > 0 && //不在上边缘
                    GamePanel.It.ItemCompute.Items[col, raw - 1].type == 0)
                {
                    MoveDest = GamePanel.It.ItemCompute.Items[col, raw - 1];
                }
                break;
            case DigitalRubyShared.SwipeGestureRecognizerDirection.Left://左滑动
                if (col > 0 && //不在左边缘
                    GamePanel.It.ItemCompute.Items[col - 1, raw].type == 0)
                {
                    MoveDest = GamePanel.It.ItemCompute.Items[col - 1, raw];
                }
                break;
            case DigitalRubyShared.SwipeGestureRecognizerDirection.Right:
                if (col < GamePanel.It.ItemCompute.col - 1 && //不在右边缘
                    GamePanel.It.ItemCompute.Items[col + 1, raw].type == 0)
                {
                    MoveDest = GamePanel.It.ItemCompute.Items[col + 1, raw];
                }
                break;
        }

        // The slide plays through GamePanel, and the data swap happens only when that tween
        // completes. On level 1, the guide advances from step 2.
        if (MoveDest != null)
        {
            GamePanel.It.ItemMoveAnim(this, MoveDest);
            moveTimer = 0.4f;
            GlobalAudioPlayer.PlaySFX("pipe_move");

            if (GamePanel.It.currentLevel == 1 && GamePanel.It.GuideManager.CurrentGuideStep == 2)
            {
                GamePanel.It.GuideManager.RunNextStep(0.1f);
            }
        }
    }

    private void Update()
    {
        if (moveTimer > 0)
        {
            moveTimer -= Time.deltaTime;
        }
    }
    #endregion
}
