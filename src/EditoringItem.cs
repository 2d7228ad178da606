/*
 * One cell of the editor grid. It holds the cell's ItemData and shows the pipe sprite for that
 * type, rotated by the angle, or an empty marker when the type is 0 or below. Clicking the cell
 * opens the scene's item panel for it.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class EditoringItem : MonoBehaviour
{
    public Image Icon;
    public Button btn;
    public GameObject NullTips;
    public AllMapData.ItemData itemData;
    void Start()
    {
        btn.onClick.AddListener(()=> {
            EditorItemScene.It.EditorItemPanel.Init(this);
        });
    }

    public void SetItem(AllMapData.ItemData _itemData)
    {
        itemData = _itemData;
        if(itemData.type > 0)
        {
            SpriteAtlas atlas = Resources.Load<SpriteAtlas>("UIAtlas");
            Icon.sprite = atlas.GetSprite("pipe_" + itemData.type + "-sheet0");
            NullTips.SetActive(false);
        }else
        {
            Icon.sprite = null;
            NullTips.SetActive(true);
        }
        Icon.transform.localRotation = Quaternion.identity;
        Icon.transform.Rotate(-Vector3.forward, itemData.angle);
    }


    public void Init(int x,int y)
    {
        itemData = new AllMapData.ItemData();
        itemData.x = x;
        itemData.y = y;
        SetItem(itemData);
    }


    /// <summary>
    /// Clears the item but keeps x and y, which gives the same result as Init at that position.
    /// </summary>
    public void Reset()
    {
        int _x = itemData.x;
        int _y = itemData.y;
        itemData = new AllMapData.ItemData();
        itemData.x = _x;
        itemData.y = _y;
        SetItem(itemData);
    }
}
