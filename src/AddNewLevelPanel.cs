/*
 * Shows a popup that asks for a new level's size: OK passes each dropdown's index plus 5 to
 * EditorItemScene.AddOneLevel, so index 0 means 5 cells, and then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddNewLevelPanel : MonoBehaviour
{
    public Button OkBtn;
    public Dropdown widthDD;
    public Dropdown heightDD;
    public Button CloseBtn;
    public void Open()
    {
        gameObject.SetActive(true);
    }
    void Start()
    {
        OkBtn.onClick.AddListener(()=> {
            EditorItemScene.It.AddOneLevel(widthDD.value+5,heightDD.value+5);
            gameObject.SetActive(false);
        });

        CloseBtn.onClick.AddListener(()=> {
            gameObject.SetActive(false);
        });
    }
}
