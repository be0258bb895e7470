/*
 * Shows the item chosen for editing: its icon, rarity background, name and level, plus the
 * material needed against the amount owned for its rarity. Update keeps a copy of
 * UIManager.EditItemState and the cached material numbers. It calls Update_Draw only when the
 * item, its editCount or either number changes. An item_id of -1 means nothing is selected, and
 * the view then hides its parts and shows placeholder text.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

/// <summary>
/// 装備画面時の選択アイテムビュー
/// </summary>
public class UI_Edit_TargetItem : MonoBehaviour
{
    // 各種ManagerクラスへのReference
    private UIManager UIManager = null;
    private ItemManager ItemManager = null;
    private GameManager GameManager = null;

    private ItemState m_EditItem;
    private int m_MaterialCount;
    private int m_NeedMaterialCount;
    private readonly Color32 COLOR_ENABLE              = new Color32(255, 255, 255, 255);
    private readonly Color32 COLOR_DISABLE             = new Color32(128, 128, 128, 255);
    private readonly Color32 COLOR_NOT_ENOUGH_MATERIAL = new Color32(255, 128, 128, 255);

    [SerializeField] private Image m_Icon;
    [SerializeField] private Image m_RarityBG;
    [SerializeField] private Image[] m_MaterialIcon;
    [SerializeField] private Text m_ItemName;
    [SerializeField] private Text m_NeedMaterial;
    [SerializeField] private Text m_MaterialValue;
    [SerializeField] private Text m_ItemLv;

    // Use this for initialization
    private void Start()
    {
        // 各種Managerクラスの取得
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        m_EditItem = this.UIManager.EditItemState;

        Update_Draw();
    }

    // Update is called once per frame
    private void Update()
    {
        bool b_Update = false;
        // Also compares editCount, so an edit applied to the same item triggers a redraw.
        if (this.ItemManager.IsSameItems(m_EditItem, this.UIManager.EditItemState) == false || m_EditItem.editCount != this.UIManager.EditItemState.editCount)
        {
            m_EditItem = this.UIManager.EditItemState;
            b_Update = true;
        }

        // Material numbers are refreshed only while an item is selected, and otherwise they keep
        // their last values.
        if(m_EditItem.item_id != -1)
        {
            if (m_MaterialCount != this.GameManager.GetEditAffixMaterial(m_EditItem.rarity))
            {
                m_MaterialCount = this.GameManager.GetEditAffixMaterial(m_EditItem.rarity);
                b_Update = true;
            }
            if (m_NeedMaterialCount != this.ItemManager.GetEditMaterialCost(m_EditItem))
            {
                m_NeedMaterialCount = this.ItemManager.GetEditMaterialCost(m_EditItem);
                b_Update = true;
            }
        }

        if(b_Update == true)
        {
            Update_Draw();
        }
    }

    private void Update_Draw()
    {
        // All material icons are hidden first, so at most the one for the current rarity is shown.
        for(int i = 0; i < m_MaterialIcon.Length; i++)
        {
            m_MaterialIcon[i].enabled = false;
        }

        if(m_EditItem.item_id == -1)
        {
            m_Icon.enabled = false;
            m_RarityBG.enabled = false;
            m_NeedMaterial.enabled = false;
            m_MaterialValue.enabled = false;
            m_ItemLv.enabled = false;
            m_ItemName.text = this.UIManager.GetUIText(270, DEFINE.LANG_SETTING.NONE);
            m_ItemName.color = COLOR_DISABLE;
            return;
        }

        this.ItemManager.SetItemIconToUIImage(m_EditItem, ref m_Icon);
        this.ItemManager.SetRarityBGToUIImage(m_EditItem.rarity, ref m_RarityBG);
        m_ItemName.text = this.ItemManager.GetItemName(m_EditItem.item_id, m_EditItem.highGrade_id, DEFINE.LANG_SETTING.NONE);
        m_ItemName.color = this.ItemManager.GetItemColor(m_EditItem);

        // Reads "need / owned". For example, a cost of 5 with 3 owned shows "5 / 3" in the warning
        // colour.
        m_MaterialValue.text = m_NeedMaterialCount + " / " + m_MaterialCount;
        if (m_MaterialCount >= m_NeedMaterialCount)
        {
            m_NeedMaterial.color = COLOR_ENABLE;
            m_MaterialValue.color = COLOR_ENABLE;
        }
        else
        {
            m_NeedMaterial.color = COLOR_NOT_ENOUGH_MATERIAL;
            m_MaterialValue.color = COLOR_NOT_ENOUGH_MATERIAL;
        }

        m_ItemLv.text = this.UIManager.GetUIText(2150, DEFINE.LANG_SETTING.NONE) + m_EditItem.item_lv;

        m_Icon.enabled = true;
        m_RarityBG.enabled = true;
        // Only this branch enables the name, because the empty state above also displays its
        // placeholder text in it.
        m_ItemName.enabled = true;
        m_NeedMaterial.enabled = true;
        m_MaterialValue.enabled = true;
        m_ItemLv.enabled = true;

        // The rarity is used as an array index, so m_MaterialIcon needs an entry for every rarity
        // value.
        m_MaterialIcon[(int)m_EditItem.rarity].enabled = true;
    }
}
