/*
 * Shows one item for sale in the shop and buys it on click. SetData keeps the entry hidden until
 * Start has fetched the managers. It then stores the item, caches its buy price, draws the entry
 * and shows it. Update redraws whenever GameManager.Money changes, so a purchase through any entry
 * refreshes every entry's enabled state. Update_Draw greys out the entry and disables its button
 * when IsInventoryEmpty returns false or the price exceeds the cached money.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DEFINE = Common.DEFINE;

public class UI_ShopEntry : MonoBehaviour
{
    private ItemManager ItemManager;
    private GameManager GameManager;
    private AudioManager AudioManager; 
    /// <summary>
    /// Set at the end of Start. SetData waits on it because drawing needs the manager references.
    /// </summary>
    bool m_IsEndInit = false;
    Common.ItemState m_ItemState;
    /// <summary>
    /// Money as of the last draw, compared with GameManager.Money every frame.
    /// </summary>
    int m_PlayerMoney = 0;
    int m_PriceValue = 0;

    // UIのバーション差分でUI要素に差があるので鍵→Only変数で対応
    // UIバーション変更対象UI[↓]↓↓↓↓↓↓↓↓↓
    [SerializeField] private Image m_Icon = null;
    [SerializeField] private Text m_ItemName = null;
    [SerializeField] private Text m_Description = null;
    [SerializeField] private Text m_Price = null;
    [SerializeField] private Button m_Button = null;
    // UIバーション変更対象UI[↑]↑↑↑↑↑↑↑↑↑

    readonly Color32 COLOR_ENABLE = new Color32(255, 255, 255, 255);
    readonly Color32 COLOR_DISABLE = new Color32(128, 128, 128, 255);
    readonly Color32 COLOR_NOT_ENOUGH_MONEY = new Color32(255, 128, 128, 255);

    void Start()
    {
        // 各種取得
        this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        m_PlayerMoney = GameManager.Money;
        m_IsEndInit = true;
    }

    void Update()
    {
        if(m_PlayerMoney != GameManager.Money)
        {
            m_PlayerMoney = GameManager.Money;
            this.Update_Draw();
        }
    }

    public IEnumerator SetData(Common.ItemState itemState)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;

        // SetData can be started from another object's coroutine before this entry's Start has
        // run. It yields one frame at a time until Start has finished.
        while(!m_IsEndInit)
        {
            yield return null;
        }

        m_ItemState = itemState;
        m_PriceValue = ItemManager.GetShopBuyPrice(m_ItemState);

        // 描画
        this.Update_Draw();

        cg.alpha = 1.0f;
        cg.blocksRaycasts = true;

    }

    private void Update_Draw()
    {
        // アイコン
        m_Icon.sprite = this.ItemManager.GetIconSprite(m_ItemState.item_id, m_ItemState.highGrade_id);

        // アイテム名
        m_ItemName.text = this.ItemManager.GetItemName(m_ItemState.item_id, -1, DEFINE.LANG_SETTING.NONE);

        // 説明文
        m_Description.text = this.ItemManager.GetTypeDescription(m_ItemState, DEFINE.LANG_SETTING.NONE);

        // 値段
        m_Price.text = this.ItemManager.GetShopBuyPrice(m_ItemState).ToString("N0");

        bool isEnable = true;
        // 所持数が満杯の場合
        if(!GameManager.IsInventoryEmpty())
        {
            isEnable = false;
        }

        // 金額が足りない場合
        if(m_PriceValue > m_PlayerMoney)
        {
            // m_PriceValue is the price cached in SetData. For example, a price of 500 with 300
            // money disables the entry.
            isEnable = false;
        }

        if(isEnable)
        {
            // 購入可能
            m_Button.interactable = true;
            m_Icon.color = COLOR_ENABLE;
            m_ItemName.color = COLOR_ENABLE;
            m_Description.color = COLOR_ENABLE;
            m_Price.color = COLOR_ENABLE;
        }
        else
        {
            // 購入不能
            m_Button.interactable = false;
            m_Icon.color = COLOR_DISABLE;
            m_ItemName.color = COLOR_DISABLE;
            m_Description.color = COLOR_DISABLE;

            // 金額が足りない場合
            if(m_PriceValue > m_PlayerMoney)
            {
                // When the entry is disabled, a money shortfall decides the price colour:
                // red-tinted when money is short, plain grey when only the inventory check failed.
                m_Price.color = COLOR_NOT_ENOUGH_MONEY;
            }
            else
            {
                // 所持数不足
                m_Price.color = COLOR_DISABLE;
            }
        }
    }

    //-------------------------------------------------------
    // ボタン
    //-------------------------------------------------------
    public void OnClick()
    {
        // Lowering Money makes every entry's Update see a changed balance on the next frame and
        // redraw.
        GameManager.Money -= this.ItemManager.GetShopBuyPrice(m_ItemState);
        GameManager.AddItemToInventory(m_ItemState);

        // SEの再生
        this.AudioManager.PlaySE("SE0060");
    }

}
