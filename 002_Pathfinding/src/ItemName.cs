/*
 * Shows the name of one map item below its sprite, as a label over a half-transparent background.
 * Each frame it reads UIManager.ViewNameInstanceID and searches the items under the "MapItems"
 * object for a MapItem with that instance ID. If it finds one, it fills in the text, color, size
 * and position and makes the label visible; otherwise it hides the label. m_IsDisplay tracks
 * visibility, so Display and Hidden change the alpha only when the state flips, unless the hide is
 * forced.
 */
using UnityEngine;
using UnityEngine.UI;
using DEFINE = Common.DEFINE;

public class ItemName : MonoBehaviour
{
    //-------------------------------------
    /// Define
    //-------------------------------------
    readonly string MAPITEM_PARENT_OBJ_NAME = "MapItems";

    //-------------------------------------
    /// Serialize
    //-------------------------------------
    [SerializeField]
    Image m_BG;
    [SerializeField]
    Text m_ItemName;

    //-------------------------------------
    /// Ohter
    //-------------------------------------
    GameManager         GameManager;
    ParamManager        ParamManager;
    UIManager           UIManager;
    ItemManager         ItemManager;
    bool                m_IsDisplay;

    //-------------------------------------
    /// Function
    //-------------------------------------
    private void Start()
    {
        GameManager     = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager    = SingletonMonoBehaviour<ParamManager>.Instance;
        UIManager       = SingletonMonoBehaviour<UIManager>.Instance;
        ItemManager     = SingletonMonoBehaviour<ItemManager>.Instance;

        // A forced hide makes the label start invisible, whatever alpha values were serialized.
        Hidden(true);
    }

    private void Update()
    {
        // A value of -1 means no item is selected for name display.
        if (UIManager.ViewNameInstanceID != -1)
        {
            GameObject mapItemsParentObj = GameObject.Find(MAPITEM_PARENT_OBJ_NAME);
            MapItem[] mapItems = mapItemsParentObj.GetComponentsInChildren<MapItem>();
            bool isFind = false;
            foreach(MapItem mapItem in mapItems)
            {
                if(UIManager.ViewNameInstanceID == mapItem.GetInstanceID())
                {
                    SetName(mapItem);
                    Display();
                    isFind = true;
                    break;
                }
            }
            if(!isFind)
            {
                Hidden();
            }
        }
        else
        {
            Hidden();
        }
    }

    private void SetName(MapItem mapItem)
    {
        int itemId          = mapItem.LocalState.item.item_id;
        int highGradeId     = mapItem.LocalState.item.highGrade_id;

        if(!mapItem.LocalState.item.isUnidentified)
        {
            m_ItemName.text = ItemManager.GetItemName(itemId, highGradeId);
        }
        else
        {
            m_ItemName.text = ItemManager.GetUnidentifiedItemName(itemId);
        }

        m_ItemName.color = ItemManager.GetItemColor(mapItem.LocalState.item);

        Vector2 size = Vector2.zero;
        // The width is the character count times the font size plus 6; for example, 5 characters
        // at size 14 give 76. The height is fixed at 18.
        size.x = m_ItemName.text.Length * m_ItemName.fontSize + 6;
        size.y = 18;
        m_BG.rectTransform.sizeDelta = size;

        Vector3 pos = mapItem.transform.position;
        // Places the label below the item, lowered by three quarters of the sprite's height.
        pos.y = pos.y - mapItem.Sprite.sprite.bounds.size.y * 0.75f;
        transform.localPosition = pos;

        // GetItemColor also set the text's alpha. The forced hide zeroes that alpha and clears
        // m_IsDisplay, so the Display call that follows is not skipped and restores full alpha.
        Hidden(true);
    }

    //-------------------------------------
    /// Public Function
    //-------------------------------------
    public void Hidden(bool isUnconditional = false)
    {
        // Without isUnconditional, a label that is already hidden is left alone.
        if (!m_IsDisplay && !isUnconditional) return;

        m_BG.color = new Color(m_BG.color.r, m_BG.color.g, m_BG.color.b, 0.0f);
        m_ItemName.color = new Color(m_ItemName.color.r, m_ItemName.color.g, m_ItemName.color.b, 0.0f);
        m_IsDisplay = false;
    }

    public void Display()
    {
        if (m_IsDisplay) return;

        // Sets the background to half alpha and the text to fully opaque.
        m_BG.color = new Color(m_BG.color.r, m_BG.color.g, m_BG.color.b, 0.5f);
        m_ItemName.color = new Color(m_ItemName.color.r, m_ItemName.color.g, m_ItemName.color.b, 1.0f);
        m_IsDisplay = true;
    }
}
