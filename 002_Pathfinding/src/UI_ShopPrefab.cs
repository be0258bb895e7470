/*
 * Fills the shop list with one UI_ShopEntry per shop item. CreateEntry asks ItemManager to build
 * the shop list and waits frame by frame until IsEndCreateShopItems is set. It then instantiates
 * each entry under m_EntryParent and waits for that entry's SetData to finish before creating the
 * next, so entries fill in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ShopPrefab : MonoBehaviour
{
    private ItemManager ItemManager;

    [SerializeField] GameObject m_EntryParent = null;
    [SerializeField] GameObject m_EntryPrefab = null;

    void Start()
    {
        this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;

        // エントリー生成
        StartCoroutine(CreateEntry());
    }

    void Update()
    {
    }

    private IEnumerator CreateEntry()
    {
        // ショップアイテムリスト初期化
        ItemManager.CreateShopList();

        // アイテムリスト生成待機
        while (!this.ItemManager.IsEndCreateShopItems)
        {
            yield return null;
        }

        foreach (Common.ItemState shopItemState in this.ItemManager.ShopItemStateList)
        {
            // エントリーを生成
            GameObject entryObj =
                Instantiate(m_EntryPrefab, m_EntryParent.transform);
            
            // エントリーのデータを設定
            UI_ShopEntry shopEntry = entryObj.GetComponent<UI_ShopEntry>();
            yield return StartCoroutine(shopEntry.SetData(shopItemState));
        }
    }
}
