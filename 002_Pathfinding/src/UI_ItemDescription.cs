/*
 * Fills an item-detail panel from an ItemState and fades it in and out through its CanvasGroup.
 * Open runs SetData to fill the texts, icons and price line from ItemManager and UIManager, then
 * tweens the alpha to 1. Close tweens it back to 0 after a short delay. Update watches
 * UIManager.IsOpenItemDescription and closes the panel once that flag goes false, so other code
 * can hide it just by clearing the flag. The manager references are cached in Start, and Open does
 * nothing until that has happened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;
using static Common.DEFINE;

public class UI_ItemDescription : MonoBehaviour
{
    private ItemManager ItemManager;
    private UIManager UIManager;
    private GameManager GameManager;

    // 현재 오픈상태 플래그.
    private bool m_IsOpened;
    /// <summary>
    /// Guards against Open being re-entered while its SetData coroutine is still being waited on.
    /// </summary>
    private bool m_IsNowRunningOpen;

    // 데이터 세팅 중 플래그.
    private bool m_IsNowRunningSetData;

    /* ui parameter */
    #region

    [SerializeField] Image m_Icon = null;
    [SerializeField] Image m_BG = null;
    [SerializeField] Text m_ItemName = null;
    [SerializeField] Text m_Category = null;
    [SerializeField] Text m_Type = null;
    [SerializeField] Text m_Flavor = null;
    [SerializeField] Text m_Rarity = null;
    /// <summary>
    /// Text slots for affix lines; an item with more affixes than slots only shows the first Length
    /// of them.
    /// </summary>
    [SerializeField] Text[] m_Affixes = null;
    [SerializeField] Text m_ItemLv = null;
    [SerializeField] Text m_Durability = null;
    [SerializeField] Text m_NowEquip = null;

    [SerializeField] GameObject m_ParentEquipDescriptionObj = null;

    [SerializeField] GameObject m_PriceObj = null;
    [SerializeField] Image m_MoneyIcon = null;
    [SerializeField] Text m_PriceValue = null;

    #endregion

    /* private parameter */
    #region

    private readonly Color32 COLOR_ENABLE = new Color32(255, 255, 255, 255);
    private readonly Color32 COLOR_DISABLE = new Color32(128, 128, 128, 255);
    private readonly Color32 COLOR_NOT_ENOUGH_MONEY = new Color32(255, 128, 128, 255);
    /// <summary>
    /// The broken, not-equipable and not-enough-money tints share one value, so they look alike on
    /// screen.
    /// </summary>
    private readonly Color32 COLOR_BROKEN = new Color32(255, 128, 128, 255);
    private readonly Color32 COLOR_NOT_EQUIP = new Color32(255, 128, 128, 255);

    #endregion

    private void Start()
    {
        ItemManager = ItemManager.Instance;
        UIManager = UIManager.Instance;
        GameManager = GameManager.Instance;

        // 첫 실행시 숨는 처리.
        Close();
    }

    private void Update()
    {
        if (m_IsOpened == false) return;

        // 설명 창 열림 상태가 해제되었다면 같이 닫음.
        if (m_IsOpened == true && UIManager.IsOpenItemDescription == false) Close();
    }

    public IEnumerator Open(ItemState item, bool isNowEquip)
    {
        // 아이템 매니저가 아직 등록되지 않았다면 중단.
        while (ItemManager == null) yield break;

        // 열기 처리중이라면 스킵한다.
        if (m_IsNowRunningOpen == true) yield break;
        m_IsNowRunningOpen = true;

        // 아이템 매니저로 부터 데이터를 받아 세팅한다.
        yield return StartCoroutine(SetData(item, isNowEquip));

        // 창 열기.
        var cg = GetComponent<CanvasGroup>();
        SetTween_Open(cg);

        // The panel never takes raycasts, even when fully visible, so clicks pass through to the
        // UI below it.
        cg.blocksRaycasts = false;

        m_IsNowRunningOpen = false;
        // m_IsOpened is set only after the fill and tween start, so Update cannot close a
        // half-filled panel.
        m_IsOpened = true;
    }

    public IEnumerator SetData(ItemState item, bool isNowEquip)
    {
        // 데이터 세팅중이라면 스킵한다.
        if (m_IsNowRunningSetData == true) yield break;
        m_IsNowRunningSetData = true;

        // 어펙 gameObject 전부 숨기기.
        foreach (var at in m_Affixes) at.gameObject.SetActive(false);

        ItemManager.SetItemIconToUIImage(item, ref m_Icon);
        ItemManager.SetRarityBGToUIImage(item, ref m_BG);

        // 카테고리 (장비, 소비, 퀘스트)
        m_Category.text = ItemManager.GetCategoryDescription(item);

        // 타입 (검, 돌...)
        m_Type.text = ItemManager.GetTypeDescription(item, LANG_SETTING.NONE);
        // 풍미 텍스트.
        m_Flavor.text = ItemManager.GetFlavorDescription(item, LANG_SETTING.NONE);

        // 식별 상태에 따른 이름 처리.
        if (item.isUnidentified == false)
        {
            m_ItemName.text = ItemManager.GetItemName(item.item_id, item.highGrade_id, LANG_SETTING.NONE);
        }
        else
        {
            m_ItemName.text = ItemManager.GetUnidentifiedItemName(item.item_id, LANG_SETTING.NONE);
        }

        // Non-equipment items hide the equipment block only by setting alpha 0, so its texts keep
        // the previous item's values while invisible.
        var cg = m_ParentEquipDescriptionObj.GetComponent<CanvasGroup>();
        cg.blocksRaycasts = false;

        // 장비 품목일 경우에만 장비 설명 UI 표시
        if (ItemManager.GetItemCategory(item.item_id) == ITEM_CATEGORY.EQUIP)
        {
            cg.alpha = 1;

            // 등급.
            m_Rarity.text = ItemManager.GetRarityDescription(item, LANG_SETTING.NONE);

            // 아이템 레벨.
            m_ItemLv.text = ItemManager.GetItemLvDescription(item, LANG_SETTING.NONE);

            // 내구도.
            m_Durability.text = ItemManager.GetDurabilityDescription(item, LANG_SETTING.NONE);
            if (ItemManager.IsBroken(item) == true) m_Durability.color = COLOR_BROKEN;
            else m_Durability.color = COLOR_ENABLE;

            // 현재 착용중인가?
            if (isNowEquip == true)
            {
                m_NowEquip.gameObject.SetActive(true);
                m_NowEquip.text = UIManager.GetUIText(2152, LANG_SETTING.NONE);
            }
            else
            {
                m_NowEquip.gameObject.SetActive(false);
            }

            // 마법 부여
            int index = 0;
            foreach (var al in item.affixList)
            {
                // For example, with 3 slots and 5 affixes, the loop stops after index 2.
                if (index >= m_Affixes.Length) break;
                m_Affixes[index].gameObject.SetActive(true);

                m_Affixes[index].text = ItemManager.GetAffixDescription(al, item.isUnidentified, LANG_SETTING.NONE);
                ++index;
            }
        }
        else
        {
            cg.alpha = 0;
        }

        m_ItemName.color = ItemManager.GetItemColor(item);
        // Category gets the item colour first, so the not-equipable tint below can override it.
        m_Category.color = ItemManager.GetItemColor(item);

        // 장착 가능 여부.
        if (ItemManager.GetItemCategory(item.item_id) == ITEM_CATEGORY.EQUIP && ItemManager.IsEquipableItem(item) == false)
        {
            m_Category.color = COLOR_NOT_EQUIP;
        }

        m_Type.color = ItemManager.GetItemColor(item);
        m_Rarity.color = ItemManager.GetItemColor(item);
        foreach(var af in m_Affixes)
        {
            // isActiveAndEnabled is true only for the slots switched on in this call, so hidden
            // slots keep their old colour.
            if (af.isActiveAndEnabled == true) af.color = ItemManager.GetItemColor(item);
        }

        // 가격 표시
        // 상점 오픈 상태일 경우.
        if (UIManager.InventoryMode == UI_INVENTORY_MODE.SHOP)
        {
            m_PriceObj.SetActive(true);
            // Colours are reset at the start of each branch, because a previous item may have left
            // them grey or tinted.
            m_MoneyIcon.color = COLOR_ENABLE;
            m_PriceValue.color = COLOR_ENABLE;
            m_PriceValue.text = UIManager.GetUIText(170, LANG_SETTING.NONE);
            m_PriceValue.text += " ";

            // 판매 불가 아이템이 아닐 경우.
            if (ItemManager.GetItemCategory(item.item_id) != ITEM_CATEGORY.VALUABLE)
            {
                // N0 formats with no decimals and culture group separators, e.g. 12345 becomes
                // "12,345" in an English culture.
                m_PriceValue.text += ItemManager.GetShopSellPrice(item).ToString("N0");
            }
            else
            {
                m_PriceValue.text += "----";
                m_MoneyIcon.color = COLOR_DISABLE;
                m_PriceValue.color = COLOR_DISABLE;
            }
            m_PriceValue.text += " " + UIManager.GetUIText(110, LANG_SETTING.NONE);
        }
        else if (UIManager.InventoryMode == UI_INVENTORY_MODE.REAPIR)
        {
            m_PriceObj.SetActive(true);
            m_MoneyIcon.color = COLOR_ENABLE;
            m_PriceValue.color = COLOR_ENABLE;
            m_PriceValue.text = UIManager.GetUIText(222, LANG_SETTING.NONE);
            m_PriceValue.text += " ";

            // 수리가 필요하고, 식별된 아이템일 경우.
            if (item.maxDurability > item.nowDurability && item.isUnidentified == false)
            {
                var price = ItemManager.GetRepairPrice(item);
                m_PriceValue.text += price.ToString("N0");

                // When the price is higher than the player's money, the amount stays visible but
                // is tinted as unaffordable.
                if (price > GameManager.Money)
                {
                    m_MoneyIcon.color = COLOR_DISABLE;
                    m_PriceValue.color = COLOR_NOT_ENOUGH_MONEY;
                }
            }
            else
            {
                m_PriceValue.text += "----";
                m_MoneyIcon.color = COLOR_DISABLE;
                m_PriceValue.color = COLOR_DISABLE;
            }

            m_PriceValue.text += " " + UIManager.GetUIText(110, LANG_SETTING.NONE);
        }
        else
        {
            m_PriceObj.SetActive(false);
        }

        // 데이터 세팅중 상태 종료.
        m_IsNowRunningSetData = false;
    }

    public void Close()
    {
        var cg = GetComponent<CanvasGroup>();

        cg.blocksRaycasts = false;
        
        SetTween_Close(cg);

        m_IsOpened = false;
    }

    private void SetTween_Open(CanvasGroup cg)
    {
        // Stops any running open or close tween on this object, so the two never fight over the
        // alpha.
        iTween.Stop(gameObject);

        iTween.ValueTo(
            gameObject, iTween.Hash(
                "from", cg.alpha,
                "to", 1.0f,
                "time", 0.01f,
                "onupdatetarget", gameObject,
                "onupdate", "UpdateTween_Alpha",
                "easeType", iTween.EaseType.linear));
    }

    private void SetTween_Close(CanvasGroup cg)
    {
        iTween.Stop(gameObject);

        iTween.ValueTo(
            gameObject, iTween.Hash(
                "from", cg.alpha,
                "to", 0.0f,
                "delay", 0.1f,
                "time", 0.01f,
                "onupdatetarget", gameObject,
                "onupdate", "UpdateTween_Alpha",
                "easeType", iTween.EaseType.linear));
    }

    private void UpdateTween_Alpha(float value)
    {
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = value;
    }

    private void OnDestroy()
    {
        // Stops tweens so iTween does not call back into a destroyed object.
        iTween.Stop(gameObject);
    }
}
