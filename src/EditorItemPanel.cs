/*
 * Edits one grid cell's item in a popup. Init takes the clicked cell's ItemData and fills the
 * widgets from it. The rotate button and the type toggles change that data. Apply writes the three
 * flag toggles back and hands the data to the cell's SetItem, while Cancel only hides the panel.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class EditorItemPanel : MonoBehaviour
{
    public Image Icon;
    public Toggle[] ItemTypeToggles;
    public Button ApplyBtn;
    public Button CancleBtn;
    public Button RotateBtn;
    public Text PointT;
    public Text RotateT;
    public Toggle CanRotateTo;
    public Toggle CanDragTo;
    public Toggle CanMoveTo;
    EditoringItem Target;
    AllMapData.ItemData itemData;

    void Start()
    {
        ApplyBtn.onClick.AddListener(()=> {
            itemData.canDrag = CanDragTo.isOn;
            itemData.canMove = CanMoveTo.isOn;
            itemData.canRotate = CanRotateTo.isOn;
            Target.SetItem(itemData);
            Close();
        });

        CancleBtn.onClick.AddListener(Close);

        RotateBtn.onClick.AddListener(()=> {
            // The angle steps through 0, 90, 180 and 270 and then wraps to 0. The icon is first
            // reset to identity and then rotated about the negative forward axis by the full
            // angle, so repeated presses don't add up.
            itemData.angle += 90;
            itemData.angle %= 360;
            RotateT.text = "旋转角：" + itemData.angle;
            Icon.transform.localRotation = Quaternion.identity;
            Icon.transform.Rotate(-Vector3.forward, itemData.angle);
        });
        for (int i = 0; i < ItemTypeToggles.Length; i++)
        {
            ItemTypeToggles[i].onValueChanged.AddListener(ItemTypeChange);
        }

    }

    /// <summary>
    /// Every type toggle calls this, and the bool argument is ignored. The first toggle that is on
    /// sets the type to its array index, so the third toggle sets type 2. If no toggle is on, the
    /// type stays as it was.
    /// </summary>
    void ItemTypeChange(bool value)
    {
        for (int i = 0; i < ItemTypeToggles.Length; i++)
        {
            if(ItemTypeToggles[i].isOn)
            {
                itemData.type = i;
                SpriteAtlas atlas = Resources.Load<SpriteAtlas>("UIAtlas");
                Icon.sprite = atlas.GetSprite("pipe_" + itemData.type + "-sheet0");
                break;
            }
        }
    }

    public void Init(EditoringItem editoringItem)
    {
        gameObject.SetActive(true);
        Target = editoringItem;
        itemData = Target.itemData;
        Refresh();
    }

    void Refresh()
    {
        PointT.text = "坐标   x=" + itemData.x+":y=" + itemData.y;
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>("UIAtlas");
        Icon.sprite = atlas.GetSprite("pipe_" + itemData.type + "-sheet0");
        RotateT.text = "旋转角：" + itemData.angle;
        Icon.transform.localRotation = Quaternion.identity;
        Icon.transform.Rotate(-Vector3.forward, itemData.angle);
        CanRotateTo.isOn = itemData.canRotate;
        CanDragTo.isOn = itemData.canDrag;
        CanMoveTo.isOn = itemData.canMove;
        // The type must be a valid toggle index, or this lookup goes out of range.
        ItemTypeToggles[itemData.type].isOn = true;
        // When the scene's default toggle is on, the scene's default flags replace the flags just
        // read from the item.
        if(EditorItemScene.It.UseDefaultTog.isOn)
        {
            CanRotateTo.isOn = EditorItemScene.It.DefaultRotateTog.isOn;
            CanDragTo.isOn = EditorItemScene.It.DefaultDragTog.isOn;
            CanMoveTo.isOn = EditorItemScene.It.DefaultMoveTog.isOn;
        }
    }

    void Close()
    {
        gameObject.SetActive(false);
    }
}
