/*
 * Builds the pipe board and works out which pipes carry water. Init reads the map data for a
 * level, sizes square cells to fit a 1040 by 1260 area, creates one ItemNew per cell, applies the
 * placed pieces and their angles, scrambles them when the map's shuffle flag is false, and then
 * calls Compute. Compute walks from the inlet cell at the top of the entry column through pairs of
 * facing open sides, marks every unreached cell as unconnected, and starts a coroutine that lights
 * newly reached cells wave by wave. When the waves finish, the coroutine reports success to
 * GamePanel if every type 5 cell is connected. ItemNew reads Items directly to decide its moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 方块计算，当前地图生成，以及方块连接和动画
/// </summary>
public class ItemCompute : MonoBehaviour
{
    //地图的横纵格数
    public int col = 8;
    /// <summary>
    /// Row count. Init overwrites both col and raw from the map data, and they bound every loop
    /// over Items.
    /// </summary>
    public int raw = 10;
    /// <summary>
    /// Indexed [x, y], with x the column and y the row. Row 0 is the top row, where the inlet sits.
    /// </summary>
    public ItemNew[,] Items;
    //入水处为棋盘中间列
    int enterColIndex;
    //当前次连通的所有方块列表
    List<ItemNew> TongedItem;
    //动画顺序的字典，每帧的item list
    Dictionary<int, List<ItemNew>> AnimDic;
    //连通动画协程
    Coroutine TongAnim;

    /// <summary>
    /// 关闭界面，销毁所有方块
    /// </summary>
    public void Close()
    {
        // Items is null only before the first Init.
        if (Items != null)
        {
            for (int y = 0; y < raw; y++)
            {
                for (int x = 0; x < col; x++)
                {
                    Destroy(Items[x, y].gameObject);
                }
            }
        }
    }

    public void Init(int level)
    {
        AllMapData.MapData data = AllMapData.It.GetMap(level);
        col = data.width;
        raw = data.height;
        GamePanel.It.LevelTitleT.text = "LV" + level;
        // Integer division. Example: a width of 8 and a height of 10 give cellW = 130 and cellH =
        // 126, so every cell is 126 by 126.
        int cellW = 1040 / col;
        int cellH = 1260 / raw;

        int size = Mathf.Min(cellW, cellH);
        Vector2 vec = new Vector2(size, size);
        GamePanel.It.Content.GetComponent<GridLayoutGroup>().cellSize = vec;
        GamePanel.It.DragTipsItem.transform.GetComponent<RectTransform>().sizeDelta = vec;
        GamePanel.It.DragCurrentPosTipsItem.transform.GetComponent<RectTransform>().sizeDelta = vec;
        GamePanel.It.MoveAnimTarget.transform.GetComponent<RectTransform>().sizeDelta = vec;

        // Example: col 7 gives 3, the exact middle column; col 8 also gives 3, the left of the two
        // middle columns.
        enterColIndex = (col - 1) / 2;
        GamePanel.It.EnterItem.gameObject.SetActive(true);
        GamePanel.It.EnterItem.sizeDelta = new Vector2(vec.x, GamePanel.It.EnterItem.sizeDelta.y);
        if (col % 2 == 1)
        {
            GamePanel.It.EnterItem.anchoredPosition = new Vector2(0, GamePanel.It.EnterItem.anchoredPosition.y);
        }
        else
        {
            // For an even width the inlet is moved half a cell left to line up over the left
            // middle column.
            GamePanel.It.EnterItem.anchoredPosition = new Vector2(-size / 2, GamePanel.It.EnterItem.anchoredPosition.y);
        }

        //初始化Item集合
        Items = new ItemNew[col, raw];
        // Every cell first receives a fresh default ItemData; the pieces listed in the map then
        // overwrite their own cells.
        for (int y = 0; y < raw; y++)
        {
            for (int x = 0; x < col; x++)
            {
                //初始化方块生成方块，生成时重命名，生成后初始化并隐藏，初始物理信息。
                var item = Instantiate(GamePanel.It.ItemNewPrefab, GamePanel.It.Content);
                item.name = "col=" + x + "，raw=" + y;
                Items[x, y] = item;
                Items[x, y].Init(x, y);
                Items[x, y].SetItem(new AllMapData.ItemData());
            }
        }

        for (int i = 0; i < data.ItemDatas.Length; i++)
        {
            Items[data.ItemDatas[i].x, data.ItemDatas[i].y].SetItem(data.ItemDatas[i]);
            // angle / 90 gives the number of quarter turns, applied without animation; an angle of
            // 270 gives 3 turns.
            Items[data.ItemDatas[i].x, data.ItemDatas[i].y].InitRotateCount(data.ItemDatas[i].angle / 90);
            // Clearing IsTong makes the first Compute treat each placed piece as newly reached, so
            // it takes part in the fill animation.
            Items[data.ItemDatas[i].x, data.ItemDatas[i].y].IsTong = false;
        }

        //如果关卡不能自定义打乱，则手动打乱
        if (!data.shuffle)
        {
            Shuffle();
        }
        Compute();

        //自动开始引导
        if (level == 1)
        {
            // Level 1 starts the guide automatically after a 0.5 s delay.
            IEHelp.It.DelayRunAction(0.5f, GamePanel.It.GuideManager.Show);
        }
    }

    /// <summary>
    /// Collects every rotatable, movable and draggable cell in one pass over the grid, then
    /// scrambles them. Rotation comes first, then sliding, then swapping.
    /// </summary>
    private void Shuffle()
    {
        List<ShuffleMoveData> shuffItems = new List<ShuffleMoveData>();
        List<ItemNew> SwitchItem = new List<ItemNew>();
        for (int x = 0; x < col; x++)
        {
            for (int y = 0; y < raw; y++)
            {
                //需要旋转的
                if (Items[x, y].CanRotate)
                {
                    // The integer form of Random.Range excludes its upper bound, so each rotatable
                    // piece gets 1 to 3 quarter turns and never keeps its mapped orientation.
                    Items[x, y].AddRotateCount(Random.Range(1, 4), false);
                }

                //需要移动的
                if (Items[x, y].CanMove)
                {
                    shuffItems.Add(new ShuffleMoveData() { item = Items[x, y] });
                }

                //需要位置置换的
                if (Items[x, y].CanDrag)
                {
                    SwitchItem.Add(Items[x, y]);
                }
            }
        }
        //随机移动 需要移动的物体 3 遍
        for (int i = 0; i < shuffItems.Count; i++)
        {
            for (int j = 0; j < shuffItems.Count; j++)
            {
                for (int m = 0; m < 3; m++)
                {
                    ItemRandomMove(shuffItems[j]);
                }
            }

        }

        //随机交换 会替换的 ， 遍历数量次数， 每次自己与随机位置交换
        for (int i = 0; i < SwitchItem.Count - 1; i++)
        {
            int index = Random.Range(i + 1, SwitchItem.Count);
            SwitchItem[i].ChangeWith(SwitchItem[index]);
        }
    }

    /// <summary>
    /// 随机移动
    /// </summary>
    /// <param name="shuffItem"></param>
    /// <returns>如果无法移动，则返回false</returns>
    bool ItemRandomMove(ShuffleMoveData shuffItem)
    {
        // Picks up-or-left or down-or-right with about equal chance.
        bool isUpOrLeft = Random.Range(0f, 2f) > 1f;
        ItemNew item = shuffItem.item;
        bool isMoved = false;
        if (isUpOrLeft)
        {
            //若未处于当前列的顶端，且其上方位置值为None，则与上方交换
            if (shuffItem.lastMoveDir != Direction.down && item.raw > 0 && Items[item.col, item.raw - 1].type == 0)
            {
                item.ChangeWith(Items[item.col, item.raw - 1]);
                isMoved = true;
                shuffItem.lastMoveDir = Direction.up;
            }

            //若未处于当前行的左端，且其原来所在位置左侧值为None，则向左移动交换
            if (shuffItem.lastMoveDir != Direction.right && item.col > 0 && Items[item.col - 1, item.raw].type == 0)
            {
                item.ChangeWith(Items[item.col - 1, item.raw]);
                isMoved = true;
                shuffItem.lastMoveDir = Direction.left;
            }
        }
        else
        {
            //若未处于当前列的底端，且其下方位置值为None，则与下方交换
            if (shuffItem.lastMoveDir != Direction.up && item.raw < raw - 1 && Items[item.col, item.raw + 1].type == 0)
            {
                item.ChangeWith(Items[item.col, item.raw + 1]);
                isMoved = true;
                shuffItem.lastMoveDir = Direction.down;
            }

            //若未处于当前行的右端，且其原来所处位置右侧值为None，则向右移动交换
            if (shuffItem.lastMoveDir != Direction.left && item.col < col - 1 && Items[item.col + 1, item.raw].type == 0)
            {
                item.ChangeWith(Items[item.col + 1, item.raw]);
                isMoved = true;
                shuffItem.lastMoveDir = Direction.right;
            }
        }
        return isMoved;
    }

    /// <summary>
    /// 计算当前连通状况，播放水流动画
    /// </summary>
    public void Compute()
    {
        // The visited list and the wave table are rebuilt on every call, so each walk starts
        // clean.
        TongedItem = new List<ItemNew>();
        AnimDic = new Dictionary<int, List<ItemNew>>();
        //如果方块 = 水、方块为开始点， 逻辑连通链接
        if (Items[enterColIndex, 0].Up)
        {
            ItemTong(Items[enterColIndex, 0], 0, 0);
        }

        //没连接到的修复
        for (int i = 0; i < col; i++)
        {
            for (int j = 0; j < raw; j++)
            {
                if (!TongedItem.Contains(Items[i, j]))
                {
                    Items[i, j].IsTong = false;
                }
            }
        }

        // Any earlier fill animation is stopped first, so two runs never write IsTong at the same
        // time.
        if (TongAnim != null)
        {
            StopCoroutine(TongAnim);
        }
        TongAnim = StartCoroutine(TongAnimIE());
    }

    /// <summary>
    /// 判定item连通
    /// </summary>
    void ItemTong(ItemNew target, int enter, int index)
    {
        // Depth-first walk. enter is the side the water came in through and is skipped; index is
        // the animation wave. Sides are numbered 0 up, 1 right, 2 down, 3 left. A neighbour is
        // followed only if its facing side is open and it has not been visited yet, and that
        // facing side becomes the neighbour's enter. Example: the inlet is wave 0, a fresh pipe
        // below it is wave 1, and the next fresh pipe is wave 2.
        TongedItem.Add(target);

        //动效处理
        if (!target.IsTong)
        {
            if (!AnimDic.ContainsKey(index))
            {
                AnimDic[index] = new List<ItemNew>();
            }
            AnimDic[index].Add(target);
        }

        for (int i = 0; i < 4; i++)
        {
            if (i != enter)
            {
                ItemNew dest = null;
                int destEntry = 0;
                if (target.values[i])
                {
                    switch (i)
                    {
                        case 0://上
                            if (target.raw > 0 && Items[target.col, target.raw - 1].Down && !TongedItem.Contains(Items[target.col, target.raw - 1]))
                            {
                                dest = Items[target.col, target.raw - 1];
                                destEntry = 2;
                            }
                            break;
                        case 1://右
                            if (target.col < col - 1 && Items[target.col + 1, target.raw].Left && !TongedItem.Contains(Items[target.col + 1, target.raw]))
                            {
                                dest = Items[target.col + 1, target.raw];
                                destEntry = 3;
                            }
                            break;
                        case 2://下
                            if (target.raw < raw - 1 && Items[target.col, target.raw + 1].Up && !TongedItem.Contains(Items[target.col, target.raw + 1]))
                            {
                                dest = Items[target.col, target.raw + 1];
                                destEntry = 0;
                            }
                            break;
                        case 3://左
                            if (target.col > 0 && Items[target.col - 1, target.raw].Right && !TongedItem.Contains(Items[target.col - 1, target.raw]))
                            {
                                dest = Items[target.col - 1, target.raw];
                                destEntry = 1;
                            }
                            break;
                    }

                    //如果有连接
                    if (dest)
                    {
                        // Passing through a cell that is already connected restarts the count at
                        // 0, so fresh pipes beyond it animate from the start of the sequence
                        // rather than waiting behind the older ones.
                        if (dest.IsTong)
                        {
                            ItemTong(dest, destEntry, 0);
                            continue;
                        }
                        else
                        {
                            ItemTong(dest, destEntry, index + 1);
                            continue;
                        }
                    }
                }
            }
        }
    }

    IEnumerator TongAnimIE()
    {
        // After a first 0.07 s wait, each wave in turn switches its cells to connected, with 0.07
        // s between waves. Index 0 is always stepped past, because it can be empty when the inlet
        // was already connected; the loop ends at the first missing index after it.
        yield return new WaitForSeconds(0.07f);
        int index = 0;
        while (index == 0 || AnimDic.ContainsKey(index))
        {
            if (AnimDic.ContainsKey(index))
            {
                for (int i = 0; i < AnimDic[index].Count; i++)
                {
                    AnimDic[index][i].IsTong = true;
                }
                yield return new WaitForSeconds(0.07f);
            }
            index++;
        }

        // Success is checked only after the last wave. A run stopped by a newer Compute never
        // reaches this check.
        if (Success())
        {
            GamePanel.It.GameOver(true);
        }
    }

    /// <summary>
    /// 判定游戏结束
    /// </summary>
    /// <returns></returns>
    bool Success()
    {
        // A board with no type 5 cells counts as solved.
        for (int x = 0; x < col; x++)
        {
            for (int y = 0; y < raw; y++)
            {
                if (Items[x, y].type == 5  //为水龙头
                    && !Items[x, y].IsTong) //无法连通
                {
                    return false;//代表无法成功。
                }
            }
        }
        return true;//代表为真True也就是成功，反之失败
    }

    /// <summary>
    /// Pairs a movable cell with the direction it last moved during the shuffle; that direction
    /// starts as none.
    /// </summary>
    private class ShuffleMoveData
    {
        public ItemNew item;
        public Direction lastMoveDir;
    }

    enum Direction
    {
        none, left, right, up, down
    }
}
