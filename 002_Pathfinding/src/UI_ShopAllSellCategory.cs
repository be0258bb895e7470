/*
 * Shows a sell-all button for one item category in the shop, with the combined sell price of that
 * category's items in the inventory. Each frame, Update compares the category's inventory count
 * and the quest-item toggle with cached values and redraws only when one changes. Update_Draw
 * hides the panel when the category is empty. GetTotalSellPrice and OnClick walk the inventory
 * with the same sort-and-count loop and skip rules, so the price shown and the items removed
 * follow the same choices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DEFINE = Common.DEFINE;

public class UI_ShopAllSellCategory : MonoBehaviour
{
    private GameManager GameManager;
    private ItemManager ItemManager;
    private UIManager UIManager;
    private AudioManager AudioManager;

    // カテゴリー所持数
    private int m_CategoryCount = 0;

    // このエントリーの登録カテゴリー
    [SerializeField] private DEFINE.ITEM_CATEGORY m_Category;

    // UIのバーション差分でUI要素に差があるので鍵→Only変数で対応
    // UIバーション変更対象UI[↓]↓↓↓↓↓↓↓↓↓
    [SerializeField] private Text m_Value = null;
    [SerializeField] private Toggle m_Toggle = null;
    // UIバーション変更対象UI[↑]↑↑↑↑↑↑↑↑↑↑

    void Start()
    {
        // 各種取得
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        // The toggle starts from the stored setting. After that, Update copies any change the user
        // makes back into GameManager.
        m_Toggle.isOn = GameManager.IsNotSaleQuestItems;
        this.Close();
    }
    void Update()
    {
        // m_CategoryCount starts at 0, so a category that stays empty never triggers Update_Draw,
        // and the panel stays hidden as Close left it in Start.
        int category = this.GameManager.GetItemCategoryToInventoryCount(m_Category);
        if (m_CategoryCount != category)
        {
            // 所持カテゴリー数変化
            // カテゴリー数取得
            m_CategoryCount = category;
            this.Update_Draw();
        }
        // After Start the toggle is the source of truth. A change is written to
        // GameManager.IsNotSaleQuestItems and the total is redrawn, because skipping quest items
        // changes the price.
        if (GameManager.IsNotSaleQuestItems != m_Toggle.isOn)
        {
            GameManager.IsNotSaleQuestItems = m_Toggle.isOn;
            this.Update_Draw();
        }
    }

    private void Update_Draw()
    {
        if(m_CategoryCount < 1)
        {
            // アイテムが所持数0
            this.Close();
            return;
        }
        this.Open();

        // 売却価格の描画
        int totalSellPrice = GetTotalSellPrice();
        // N0 adds group separators and no decimals, so 12345 becomes "12,345". A space and UI text
        // 110 follow it.
        m_Value.text = totalSellPrice.ToString("N0");
        m_Value.text += " ";
        m_Value.text += UIManager.GetUIText(110, DEFINE.LANG_SETTING.NONE);
    }
    private void Open()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1.0f;
        cg.blocksRaycasts = true;
    }
    private void Close()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;
    }
    private int GetTotalSellPrice()
    {
        int sellPrice = 0;
        List<Common.ItemState> list = this.GameManager.GetInventoryList(m_Category);
        // Sorting by item_id puts copies of the same item next to each other, which the running
        // serial count below relies on.
        list.Sort((Common.ItemState a, Common.ItemState b) => a.item_id - b.item_id);
        int before_item_id = -1;
        // own_serial_num is the 1-based position of a copy among items with the same id. For
        // example, ids [5,3,5] sort to [3,5,5] and get serials 1, 1, 2, so IsQuestCollectItem is
        // asked about each copy separately.
        int own_serial_num = 0;
        foreach (Common.ItemState item in list)
        {
            if(item.item_id == before_item_id)
            {
                own_serial_num ++;
            }
            else
            {
                own_serial_num = 1;
            }
            before_item_id = item.item_id;

            // クエストアイテムを売却しない設定の場合
            if (GameManager.IsNotSaleQuestItems)
            {
                // クエストアイテムの場合
                if (GameManager.IsQuestCollectItem(item.item_id, own_serial_num))
                {
                    continue;
                }
            }

            sellPrice += this.ItemManager.GetShopSellPrice(item);
        }
        return sellPrice;
    }

    //-------------------------------------------------------
    // ボタン
    //-------------------------------------------------------
    public void OnClick()
    {
        // The payout is computed from the inventory before any item is removed. It is called once
        // for Money and once for the running total, both before removal.
        GameManager.Money += GetTotalSellPrice();
        GameManager.PlayingState.totalMoney += GetTotalSellPrice();

        // インベントリリストから削除
        List<Common.ItemState> list = this.GameManager.GetInventoryList(m_Category);
        // Uses the same ordering, serial counting and quest-item check as GetTotalSellPrice, so
        // removal follows the same choices as the price.
        list.Sort((Common.ItemState a, Common.ItemState b) => a.item_id - b.item_id);

        int before_item_id = -1;
        int own_serial_num = 0;
        foreach (Common.ItemState item in list)
        {
            if(item.item_id == before_item_id)
            {
                own_serial_num ++;
            }
            else
            {
                own_serial_num = 1;
            }
            before_item_id = item.item_id;

            // クエストアイテムを売却しない設定の場合
            if (GameManager.IsNotSaleQuestItems)
            {
                // クエストアイテムの場合
                if (GameManager.IsQuestCollectItem(item.item_id, own_serial_num))
                {
                    continue;
                }
            }

            this.GameManager.RemoveItemToInventory(item);
        }

        // SEの再生
        this.AudioManager.PlaySE("SE0060");
    }

}
