/*
 * Drives one clickable item slot in the inventory, equipment or storage grid, keeping its icon in
 * step with GameManager's lists and turning mouse clicks into item actions. A caller starts the
 * SetData coroutine to bind the slot to a type, index and filter. Once that finishes, Update runs
 * each frame while the game step is UI_MAIN. Each frame it handles mouse buttons through
 * Update_Input, then re-reads the bound entry in Update_State, which rebinds the slot or destroys
 * it when the list has changed. IsEnable and SetOperationDescription repeat the click handler's
 * per-mode conditions to grey out slots and to build the hover hint, so the three must be changed
 * together. Pointer events set the hover flag that gates all input and open or close the
 * description panels through UIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Only the two pointer interfaces are implemented, so the EventSystem reports hover alone; clicks
/// are polled through cInput in Update_Input while the slot is hovered.
/// </summary>
public class UI_ItemSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // Start is called before the first frame update
    void Start()
    {
        // SetData waits in its loops until ItemManager, GameManager and ParamManager are set here,
        // so it can be started before this method has run.
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // Both gates must pass. Nothing happens outside the UI_MAIN step, and nothing runs until
        // SetData has bound the slot once, because Update_State and IsEnable read m_Type, m_Index
        // and m_ItemState.
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN){ return; }
        if (m_IsEndSetData == false){ return; }

        // Input runs before Update_State, so a click acts on the item drawn in the previous frame.
        // Update_State then sees the changed list in the same frame and rebinds or destroys the
        // slot.
        Update_Input();
        Update_State();

        // The slot is redrawn only when its enabled state changes, and IsEnable is evaluated a
        // second time for the assignment. Because m_IsEnable starts true, a slot whose first check
        // returns false is greyed here on its first bound frame.
        if (m_IsEnable != IsEnable())
        {
            m_IsEnable = IsEnable();
            Update_Draw();
        }
    }

    void Update_Input()
    {
        // All input requires the hover flag. OnPointerEnter sets it only for slots holding an
        // item, so empty slots ignore clicks.
        if (m_IsPointerEnter)
        {
            // Category and type are looked up once from item_id and reused by every branch below.
            Common.ItemState itemState = m_ItemState;
            Common.DEFINE.ITEM_CATEGORY category = ItemManager.GetItemCategory(itemState.item_id);
            Common.DEFINE.ITEM_TYPE type = ItemManager.GetItemType(itemState.item_id);

            // Left click performs the mode's main action: use, identify or equip in NORMAL, moving
            // between containers in STORAGE, selling in SHOP, repairing in REAPIR and opening the
            // affix editor in EDIT.
            if (cInput.GetButtonDown("LeftClick") == true)
            {
                switch (UIManager.InventoryMode)
                {
                    case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:
                    {
                        switch (m_Type)
                        {
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
                            {
                                // The three NORMAL checks are separate ifs rather than else-ifs,
                                // so each is tested in turn against the same itemState. A usable
                                // consumable is applied first and then removed from the inventory.
                                if (category == Common.DEFINE.ITEM_CATEGORY.CONSUMABLE && ItemManager.IsUsableItem(itemState) == true)
                                {
                                    ItemManager.ExecUseItem(itemState);
                                    GameManager.RemoveItemToInventory(itemState);
                                    AudioManager.PlaySE("SE0030");
                                }
                                // Identifying an unidentified item costs one inventory item of
                                // type EQUIP_IDENT. The target is identified first, then the item
                                // that GetItemTypeToInventoryItem returns for that type is
                                // removed.
                                if (itemState.isUnidentified == true && GameManager.GetItemTypeToInventoryCount(Common.DEFINE.ITEM_TYPE.EQUIP_IDENT) > 0)
                                {
                                    GameManager.ExecIdentifyInventoryItem(itemState);

                                    Common.ItemState itemStateIdentify = GameManager.GetItemTypeToInventoryItem(Common.DEFINE.ITEM_TYPE.EQUIP_IDENT);
                                    GameManager.RemoveItemToInventory(itemStateIdentify);
                                    AudioManager.PlaySE("SE0030");
                                }
                                // The equip swap runs in this order: the clicked item leaves the
                                // inventory, and the item worn in the same part goes back into the
                                // inventory unless that part is empty (item_id -1). Only then is
                                // the clicked item equipped in that part.
                                if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP && ItemManager.IsEquipableItem(itemState) == true)
                                {
                                    Common.DEFINE.ITEM_EQUIP_PARTS parts = ItemManager.ItemTypeToEquipParts(itemState);
                                    GameManager.RemoveItemToInventory(itemState);

                                    Common.ItemState itemState_parts = GameManager.GetEquipState(parts);
                                    if (itemState_parts.item_id != -1) { GameManager.AddItemToInventory(itemState_parts); }

                                    GameManager.AddItemToEquip(itemState, parts);
                                    AudioManager.PlaySE("SE0040");
                                }
                            }break;
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
                            {
                                // Unequipping needs a non-empty part and IsInventoryEmpty()
                                // returning true. The operation hint is closed because this slot
                                // no longer holds an item to describe.
                                if (itemState.item_id != -1 && GameManager.IsInventoryEmpty() == true)
                                {
                                    GameManager.RemoveItemToEquip(m_Index);
                                    GameManager.AddItemToInventory(itemState);
                                    UIManager.CloseOperationDescription();
                                    AudioManager.PlaySE("SE0040");
                                }
                            }break;
                        }
                    }break;
                    // In STORAGE mode items move one at a time between containers. Each move
                    // checks the destination with IsStorageEmpty or IsInventoryEmpty before
                    // removing from the source, so a refused move leaves both containers
                    // untouched.
                    case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
                    {
                        switch (m_Type)
                        {
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
                            {
                                // VALUABLE items can never go from the inventory into storage.
                                if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE && GameManager.IsStorageEmpty() == true)
                                {
                                    GameManager.RemoveItemToInventory(itemState);
                                    GameManager.AddItemToStorage(itemState);
                                    AudioManager.PlaySE("SE0030");
                                }
                            }break;
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
                            {
                                if (itemState.item_id != -1 && GameManager.IsStorageEmpty() == true)
                                {
                                    GameManager.RemoveItemToEquip(m_Index);
                                    GameManager.AddItemToStorage(itemState);
                                    AudioManager.PlaySE("SE0040");
                                }
                            }break;
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:
                            {
                                if (GameManager.IsInventoryEmpty() == true)
                                {
                                    GameManager.RemoveItemToStorage(itemState);
                                    GameManager.AddItemToInventory(itemState);
                                    AudioManager.PlaySE("SE0030");
                                }
                            }break;
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.SHOP:
                    {
                        switch (m_Type)
                        {
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
                            {
                                // VALUABLE items can't be sold. Items of LEGEND or SET rarity, and
                                // items of type MATERIAL_MINION, are not sold on this path.
                                // Instead they fill UIManager's sell notice with the item and a
                                // notice type, and no money changes here.
                                if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE)
                                {
                                    bool openNotice = false;
                                    if (itemState.rarity == Common.DEFINE.ITEM_RARITY.LEGEND ||
                                        itemState.rarity == Common.DEFINE.ITEM_RARITY.SET)
                                    {
                                        openNotice = true;
                                    }
                                    if (type == Common.DEFINE.ITEM_TYPE.MATERIAL_MINION) { openNotice = true; }

                                    if (openNotice)
                                    {
                                        UIManager.IsOpenSellNotice  = true;
                                        UIManager.NoticeItem        = itemState;
                                        UIManager.NoticeType        = Common.DEFINE.UI_NOTICE_TYPE.SELL_RARE_ITEM_INVENTORY;
                                    }
                                    else
                                    {
                                        // 売却処理
                                        int price = ItemManager.GetShopSellPrice(itemState);
                                        // The price from GetShopSellPrice is added both to the
                                        // spendable Money and to PlayingState.totalMoney before
                                        // the item is removed from the inventory.
                                        GameManager.Money += price;
                                        GameManager.PlayingState.totalMoney += price;
                                        GameManager.RemoveItemToInventory(itemState);
                                        AudioManager.PlaySE("SE0060");
                                    }
                                }
                            }break;
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
                            {
                                // Equipped items use the same rarity rule without the
                                // MATERIAL_MINION check. On a direct sale the price is added to
                                // Money and the part at m_Index is emptied.
                                if (itemState.item_id != -1)
                                {
                                    bool openNotice = false;
                                    if (itemState.rarity == Common.DEFINE.ITEM_RARITY.LEGEND ||
                                        itemState.rarity == Common.DEFINE.ITEM_RARITY.SET)
                                    {
                                        openNotice = true;
                                    }

                                    if (openNotice)
                                    {
                                        UIManager.IsOpenSellNotice  = true;
                                        UIManager.NoticeItem        = itemState;
                                        UIManager.NoticeType        = Common.DEFINE.UI_NOTICE_TYPE.SELL_RARE_ITEM_EQUIP;
                                    }
                                    else
                                    {
                                        // 売却処理
                                        int price = ItemManager.GetShopSellPrice(itemState);
                                        GameManager.Money += price;
                                        GameManager.RemoveItemToEquip(m_Index);
                                        AudioManager.PlaySE("SE0060");
                                    }
                                }
                            }break;
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.REAPIR:
                    {
                        // The repair price is read once for either slot type. A repair needs a
                        // price of at least 1, enough Money and an identified item. For example,
                        // with Money 50 and a price of 30 the item is repaired and Money drops to
                        // 20, while a price of 0 does nothing.
                        int repairPrice = ItemManager.GetRepairPrice(itemState);

                        switch (m_Type)
                        {
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
                            {
                                // In the inventory only EQUIP category items can be repaired; the
                                // EQUIP slot branch below has no category test.
                                if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP &&
                                    GameManager.Money >= repairPrice &&
                                    itemState.isUnidentified == false && repairPrice >= 1)
                                {
                                    GameManager.ExecRepairInventory(itemState);
                                    GameManager.Money -= repairPrice;
                                    AudioManager.PlaySE("SE0050");
                                }
                            }break;
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
                            {
                                if (GameManager.Money >= repairPrice &&
                                    itemState.isUnidentified == false && repairPrice >= 1)
                                {
                                    GameManager.ExecRepairEquip(m_Index);
                                    GameManager.Money -= repairPrice;
                                    AudioManager.PlaySE("SE0050");
                                }
                            }break;
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
                    {
                        // Editing needs at least one editable affix on an identified item. The
                        // click only hands the item to UIManager.EditItemState with the AFFIX edit
                        // type.
                        if (ItemManager.GetEditableAffixCount(itemState) > 0 &&
                            itemState.isUnidentified == false)
                        {
                            UIManager.EditItemState  = itemState;
                            UIManager.EditAffixType  = Common.DEFINE.UI_AFFIX_EDIT_TYPE.AFFIX;
                            AudioManager.PlaySE("SE0030");
                        }
                    }break;
                }
            }

            // Right click drops the item onto the map in NORMAL and STORAGE modes and converts
            // equipment in EDIT mode. SHOP and REAPIR have no right-click action.
            if (cInput.GetButtonDown("RightClick") == true)
            {
                switch (UIManager.InventoryMode)
                {
                    case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:
                    case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
                    {
                        switch (m_Type)
                        {
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:
                            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
                            {
                                // The source container decides how the item is removed: by state
                                // for inventory and storage, and by part index for equipment.
                                if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY)
                                {
                                    // This return leaves Update_Input entirely, so a VALUABLE
                                    // inventory item is never dropped.
                                    if (category == Common.DEFINE.ITEM_CATEGORY.VALUABLE) { return; }

                                    GameManager.RemoveItemToInventory(itemState);  
                                }
                                else if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE)
                                {
                                    GameManager.RemoveItemToStorage(itemState);
                                }
                                else if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP)
                                {
                                    // An empty part has nothing to drop, and returning here skips
                                    // the map spawn below.
                                    if (itemState.item_id == -1) { return; }
                                
                                    GameManager.RemoveItemToEquip(m_Index);

                                    UIManager.CloseOperationDescription();
                                }

                                // The removed item is rebuilt as a map item on the current map at
                                // the player's current position, then loaded with the arguments
                                // 10.0f and false.
                                int mapID           = GameManager.CurrentMapID;
                                Vector2 playerPos   = CharacterManager.GetPlayerObjectPos();

                                Common.MapItemState mapItemState = ItemManager.CreateMapItemState(itemState, mapID, playerPos);
                                ItemManager.LoadMapItem(mapItemState, 10.0f, false);
                                AudioManager.PlaySE("SE0031");
                            }break;
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
                    {
                        if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP)
                        {
                            // LEGEND and above is an ordered comparison on the rarity enum, so any
                            // rarity declared after LEGEND also asks for confirmation before
                            // conversion. Storage slots have no notice type here, so the
                            // NoticeType left over from before is kept.
                            if (itemState.rarity >= Common.DEFINE.ITEM_RARITY.LEGEND)
                            {
                                UIManager.IsOpenConversionNotice    = true;
                                UIManager.NoticeItem                = itemState;
                                switch (m_Type)
                                {
                                    case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:  UIManager.NoticeType = Common.DEFINE.UI_NOTICE_TYPE.CONVERSION_HIGHGRADE_INVENTORTY;    break;
                                    case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:      UIManager.NoticeType = Common.DEFINE.UI_NOTICE_TYPE.CONVERSION_HIGHGRADE_EQUIP;         break;
                                }
                            }
                            else
                            {
                                // Below LEGEND, conversion runs at once, passing m_Type with the
                                // item so GameManager receives the slot type the item came from.
                                GameManager.ExecConversionMaterial(m_Type, itemState);
                                AudioManager.PlaySE("SE0071");
                            }
                        }
                    }break;
                }
            }
        }
    }

    /// <summary>
    /// Opens the description panels for the hovered item. Inventory items get the main panel. In
    /// NORMAL mode an equipable piece also shows the item worn in the same part in the sub panel
    /// and sets compare parameters. Equip slots use the main panel with true, and storage slots use
    /// only the sub panel.
    /// </summary>
    void CallOpenItemDescription()
    {
        bool open = false;
        
        // Empty slots open nothing, and this return also skips the sub-panel close at the end.
        if (m_ItemState.item_id == -1) { return; }

        switch (m_Type)
        {
            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
            {
                UIManager.OpenItemDescription_Main(m_ItemState);

                if (UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.NORMAL &&
                    ItemManager.GetItemCategory(m_ItemState.item_id) == Common.DEFINE.ITEM_CATEGORY.EQUIP && ItemManager.IsEquipableItem(m_ItemState) == true)
                {
                    Common.DEFINE.ITEM_EQUIP_PARTS parts    = ItemManager.ItemTypeToEquipParts(m_ItemState);
                    Common.ItemState itemState_parts        = GameManager.GetEquipState(parts);

                    if (itemState_parts.item_id != -1)
                    {
                        UIManager.OpenItemDescription_Sub(itemState_parts, true);
                        open = true;
                    }

                    // SetCompareParam runs whether or not something is worn in that part.
                    UIManager.SetCompareParam(m_ItemState);
                }
            }break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
            {
                UIManager.OpenItemDescription_Main(m_ItemState, true);
            }break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:
            {
                UIManager.OpenItemDescription_Sub(m_ItemState);
                open = true;
            }break;
        }

        // open records whether this call filled the sub panel. If it did not, a sub panel left
        // from an earlier hover is closed so it can't show an unrelated item.
        if (open == false) { UIManager.CloseItemDescription_Sub(); }
    }

    /// <summary>
    /// Closes both panels and clears the compare parameters. It is called on pointer exit and when
    /// the hovered slot empties or is destroyed.
    /// </summary>
    void CallCloseItemDescription()
    {
        UIManager.CloseItemDescription_Main();
        UIManager.CloseItemDescription_Sub();
        UIManager.RemoveCompareParam();
    }

    /// <summary>
    /// Keeps the slot in step with GameManager's data each frame. It resolves the same filter
    /// SetData uses, so m_Index points into the same list.
    /// </summary>
    void Update_State()
    {
        int itemCount = 0;
        Common.DEFINE.ITEM_CATEGORY filter = Common.DEFINE.ITEM_CATEGORY.NONE;
        switch (m_Type)
        {
            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
            {
                filter = UIManager.InventoryFilter;
                // In REAPIR and EDIT the inventory is indexed through the EQUIP filter regardless
                // of UIManager.InventoryFilter, so indices count only equipment.
                if (UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.REAPIR ||
                    UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.EDIT)
                {
                    filter = Common.DEFINE.ITEM_CATEGORY.EQUIP;
                }

                itemCount       = GameManager.GetInventoryList(filter).Count;
            }break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:
            {
                filter          = UIManager.StorageFilter;
                itemCount       = GameManager.GetStorageList(filter).Count;
            }break;
            // Equip slots always have MAX parts, so only an index beyond the part enum removes
            // them.
            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP: { itemCount = (int)Common.DEFINE.ITEM_EQUIP_PARTS.MAX; }break;
        }

        // A slot whose index no longer fits destroys itself. For example, a storage list of six
        // items shown in slots 0 to 5 shrinks to five after one is taken out, so the slot with
        // index 5 finds 5 >= 5 and is removed.
        if (m_Index >= itemCount)
        {
            // Closing here keeps the description and hint from outliving the hovered slot.
            if (m_IsPointerEnter == true && UIManager.IsOpenItemDescription == true)
            {
                CallCloseItemDescription();
                UIManager.CloseOperationDescription();
            }
            Destroy(gameObject);
            return;
        }

        Common.ItemState itemState = new Common.ItemState();
        switch (m_Type)
        {
            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:  itemState = GameManager.GetInventoryList(filter)[m_Index];   break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:    itemState = GameManager.GetStorageList(filter)[m_Index];     break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:      itemState = GameManager.GetEquipState(m_Index);              break;
        }

        // A rebind is triggered by a different item or by a change in identification, durability
        // or edit count. Changes to those three fields therefore redraw the slot even when the
        // item itself is the same.
        if (ItemManager.IsSameItems(m_ItemState, itemState) == false ||
            m_ItemState.isUnidentified != itemState.isUnidentified ||
            m_ItemState.nowDurability != itemState.nowDurability ||
            m_ItemState.editCount != itemState.editCount)
        {
            // SetData is a coroutine and may finish frames later, so m_ItemState is updated at
            // once to stop this comparison firing again next frame. If a SetData run is already
            // active, its guard makes this new call end immediately.
            StartCoroutine(SetData(m_Type, m_Index, filter));
            m_ItemState = itemState;

            // A hovered slot with an open description follows its new content: the description
            // reopens for an item and closes for an empty part.
            if (m_IsPointerEnter == true && UIManager.IsOpenItemDescription == true)
            {
                if (m_ItemState.item_id != -1)
                {
                    CallOpenItemDescription();
                }
                else
                {
                    CallCloseItemDescription();
                }
            }
        }
    }

    /// <summary>
    /// Tints the icon. An empty equipment part is always black, whatever m_IsEnable says. Otherwise
    /// the icon is white when enabled and grey (96, 96, 96) when disabled.
    /// </summary>
    void Update_Draw()
    {
        if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP && m_ItemState.item_id == -1)
        {
            m_Icon.color = new Color32(0, 0, 0, 255);
        }
        else if (m_IsEnable == true)    { m_Icon.color = COLOR_ENABLE; }
        else                            { m_Icon.color = COLOR_DISABLE; }
    }

    /// <summary>
    /// Binds the slot to a container type, index and filter, then draws it. The m_IsRunningSetData
    /// guard allows only one active run; a call made while one runs ends at once, and its arguments
    /// are dropped.
    /// </summary>
    public IEnumerator SetData(Common.DEFINE.UI_ITEMSLOT_TYPE type, int index, Common.DEFINE.ITEM_CATEGORY filter)
    {
        if (m_IsRunningSetData){ yield break; }
        m_IsRunningSetData = true;

        // The images are hidden while the slot is filled so a half-drawn slot is never shown.
        m_Icon.enabled = false;
        m_BG.enabled = false;
        m_State.enabled = false;
        // Waits one frame at a time until Start has cached the managers this method needs.
        while (ItemManager == null){ yield return new WaitForEndOfFrame(); }
        while (GameManager == null){ yield return new WaitForEndOfFrame(); }
        while (ParamManager == null){ yield return new WaitForEndOfFrame(); }

        // For the SHOP type no entry is read, so the default-constructed state is used.
        Common.ItemState itemState = new Common.ItemState();
        switch (type)
        {
            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:  itemState = GameManager.GetInventoryList(filter)[index];    break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:      itemState = GameManager.GetEquipState(index);               break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:    itemState = GameManager.GetStorageList(filter)[index];      break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.SHOP:       break;
        }

        // When the entry has no item param and the slot is EQUIP, a placeholder is drawn for the
        // empty part. The index is read as an ITEM_EQUIP_PARTS value, and a fixed param id is
        // chosen per part. For weapon, armor, glove and shoes the id also depends on the player
        // role (MELEE or CASTER). Ring, amulet and minion use one id each.
        Data_Item.Param itemParam = ParamManager.GetItemParam(itemState.item_id);
        if (itemParam == null && type == Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP)
        {
            Common.DEFINE.ITEM_EQUIP_PARTS part = (Common.DEFINE.ITEM_EQUIP_PARTS)index;
            switch (part)
            {
                case Common.DEFINE.ITEM_EQUIP_PARTS.WEAPON:
                {
                    switch (GameManager.GetPlayerRole())
                    {
                        case Common.DEFINE.PLAYER_ROLE.MELEE:   itemParam = ParamManager.GetItemParam(1000);    break;
                        case Common.DEFINE.PLAYER_ROLE.CASTER:  itemParam = ParamManager.GetItemParam(1001);    break;
                    }
                }break;
                case Common.DEFINE.ITEM_EQUIP_PARTS.ARMOR:
                {
                    switch (GameManager.GetPlayerRole())
                    {
                        case Common.DEFINE.PLAYER_ROLE.MELEE:   itemParam = ParamManager.GetItemParam(1100);    break;
                        case Common.DEFINE.PLAYER_ROLE.CASTER:  itemParam = ParamManager.GetItemParam(1101);    break;
                    }
                }break;
                case Common.DEFINE.ITEM_EQUIP_PARTS.GLOVE:
                {
                    switch (GameManager.GetPlayerRole())
                    {
                        case Common.DEFINE.PLAYER_ROLE.MELEE:   itemParam = ParamManager.GetItemParam(1200);    break;
                        case Common.DEFINE.PLAYER_ROLE.CASTER:  itemParam = ParamManager.GetItemParam(1201);    break;
                    }
                }break;
                case Common.DEFINE.ITEM_EQUIP_PARTS.SHOES:
                {
                    switch (GameManager.GetPlayerRole())
                    {
                        case Common.DEFINE.PLAYER_ROLE.MELEE:   itemParam = ParamManager.GetItemParam(1300);    break;
                        case Common.DEFINE.PLAYER_ROLE.CASTER:  itemParam = ParamManager.GetItemParam(1301);    break;
                    }
                }break;
                case Common.DEFINE.ITEM_EQUIP_PARTS.RING:   itemParam = ParamManager.GetItemParam(1400);    break;
                case Common.DEFINE.ITEM_EQUIP_PARTS.AMULET: itemParam = ParamManager.GetItemParam(1500);    break;
                case Common.DEFINE.ITEM_EQUIP_PARTS.MINION: itemParam = ParamManager.GetItemParam(1600);    break;
            }
            // The placeholder is tinted black, matching Update_Draw's empty-part tint.
            // GetIconSprite is called with -1, and the placeholder param's icon scale is applied
            // to the icon transform.
            m_Icon.color        = new Color32(0, 0, 0, 255);
            m_Icon.sprite       = ItemManager.GetIconSprite(itemParam.id, -1);
            Vector3 iconSize    = Vector3.one;
            iconSize.x          = itemParam.iconScale_x;
            iconSize.y          = itemParam.iconScale_y;
            m_Icon.transform.localScale = iconSize;
        }
        else
        {
            // A real item gets a white icon, and SetItemIconToUIImage fills m_Icon through the ref
            // parameter.
            m_Icon.color = new Color32(255, 255, 255, 255);
            ItemManager.SetItemIconToUIImage(itemState, ref m_Icon);
        }

        // An entry with item_id -1 gets the COMMON rarity background at half alpha (128 of 255).
        if (itemState.item_id != -1)    { ItemManager.SetRarityBGToUIImage(itemState.rarity, ref m_BG); }
        else
        {
            ItemManager.SetRarityBGToUIImage(Common.DEFINE.ITEM_RARITY.COMMON, ref m_BG);
            m_BG.color = new Color32(255, 255, 255, 128);
        }
        ItemManager.SetStateIconToUIImage(itemState, ref m_State);

        switch (type)
        {
            // The object name carries the item id. For example, an inventory slot holding item 42
            // becomes "UI_InventorySlot_42", and an empty equipment part becomes
            // "UI_EquipSlot_-1".
            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:  gameObject.name = "UI_InventorySlot_" + itemState.item_id;   break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:      gameObject.name = "UI_EquipSlot_" + itemState.item_id;       break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:    gameObject.name = "UI_StorageSlot_" + itemState.item_id;     break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.SHOP:       gameObject.name = "UI_ShopSlot_" + itemState.item_id;        break;
        }

        m_Icon.enabled = true;
        m_BG.enabled = true;

        // Type and index are committed only after all waits. m_IsEndSetData then lets Update start
        // running for this slot.
        m_Type              = type;
        m_Index             = index;
        m_ItemState         = itemState;
        m_IsRunningSetData  = false;
        m_IsEndSetData      = true;

        // The draw uses the current m_IsEnable. Update corrects the tint on a later frame if
        // IsEnable disagrees.
        Update_Draw();

        // If the pointer is already over the slot, the hint is rebuilt for the new content.
        if (m_IsPointerEnter == true)
        {
            SetOperationDescription();
        }
    }

    /// <summary>
    /// Only a slot holding an item (item_id not -1) opens its description, records the hover and
    /// shows the hint. Hovering an empty slot leaves m_IsPointerEnter false, so that slot takes no
    /// clicks.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_ItemState.item_id != -1)
        {
            CallOpenItemDescription();
        
            m_IsPointerEnter = true;

            SetOperationDescription();
        }
    }

    /// <summary>
    /// Exit always closes the panels and the hint and clears the flag, even when enter did nothing.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        CallCloseItemDescription();
        m_IsPointerEnter = false;

        UIManager.CloseOperationDescription();
    }

    /// <summary>
    /// Decides whether the slot is drawn bright: true when the current mode offers something for
    /// this item in this slot type. The conditions follow Update_Input, but NORMAL mode also keeps
    /// some items bright that have no left-click action there.
    /// </summary>
    public bool IsEnable()
    {
        Data_Item.Param itemParam = ParamManager.GetItemParam(m_ItemState.item_id);
        // An item without a param is greyed, whatever the slot type.
        if (itemParam == null) { return false; }

        Common.DEFINE.ITEM_CATEGORY category   = ItemManager.GetItemCategory(itemParam);
        Common.DEFINE.ITEM_TYPE type            = ItemManager.GetItemType(itemParam);

        int repairPrice = 0;

        // インベントリ状態
        if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY)
        {
            switch (UIManager.InventoryMode)
            {
                case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:
                {
                    if (category == Common.DEFINE.ITEM_CATEGORY.CONSUMABLE && ItemManager.IsUsableItem(m_ItemState) == true)                                                   { return true; }
                    if (m_ItemState.isUnidentified == true && GameManager.GetItemTypeToInventoryCount(Common.DEFINE.ITEM_TYPE.EQUIP_IDENT) > 0)                               { return true; }
                    if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP && ItemManager.IsEquipableItem(m_ItemState) == true)                                                      { return true; }
                    // VALUABLE and COLLECTABLE categories and the EQUIP_IDENT and MATERIAL_MINION
                    // types stay bright in NORMAL mode, although the left-click branch has no
                    // action for them.
                    if (category == Common.DEFINE.ITEM_CATEGORY.VALUABLE || category == Common.DEFINE.ITEM_CATEGORY.COLLECTABLE)                                               { return true; }
                    switch (type)
                    {
                        case Common.DEFINE.ITEM_TYPE.EQUIP_IDENT:       return true;
                        case Common.DEFINE.ITEM_TYPE.MATERIAL_MINION:   return true;
                    }
                }break;
                case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
                {
                    if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE && GameManager.IsStorageEmpty() == true)       { return true; }
                }break;
                case Common.DEFINE.UI_INVENTORY_MODE.SHOP:   if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE)     { return true; }   break;
                // Uses the same repair test as the click handler: an identified EQUIP item whose
                // price is at least 1 and no more than Money.
                case Common.DEFINE.UI_INVENTORY_MODE.REAPIR: repairPrice = ItemManager.GetRepairPrice(m_ItemState); if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP && m_ItemState.isUnidentified == false && GameManager.Money >= repairPrice && repairPrice >= 1) { return true; } break;
                case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
                {
                    if (ItemManager.GetEditableAffixCount(m_ItemState) > 0 && m_ItemState.isUnidentified == false)  { return true; }
                }break;
            }
        }

        // ストレージ状態
        if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE && GameManager.IsInventoryEmpty())                     { return true; }
        // A SHOP-type slot is always bright. Inventory slots that leave the switch above without
        // returning fail these type checks and end at false.
        if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.SHOP)                                                          { return true; }

        // 装備状態
        if (m_Type == Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP)
        {
            // An empty part returns true, and Update_Draw paints it black regardless. SHOP mode
            // and any mode without its own case reach default and return true.
            if (m_ItemState.item_id == -1)  { return true; }
            switch (UIManager.InventoryMode)
            {
                case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:    return true;
                case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
                {
                    if (GameManager.IsStorageEmpty())                                                               { return true; }
                }break;
                case Common.DEFINE.UI_INVENTORY_MODE.REAPIR:
                {
                    repairPrice = ItemManager.GetRepairPrice(m_ItemState);
                    if (m_ItemState.isUnidentified == false && GameManager.Money >= repairPrice && repairPrice >= 1)    { return true; }
                }break;
                case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
                {
                    if (ItemManager.GetEditableAffixCount(m_ItemState) > 0)                                         { return true; }
                }break;
                default: return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the small operation hint shown near the cursor. Each slot type and mode picks UI text
    /// ids. When an action is available, its text comes first, followed by a newline and a second
    /// line (3300, or 3301 in EDIT). The string "NONE" marks that nothing applies, and then no hint
    /// opens.
    /// </summary>
    public void SetOperationDescription()
    {
        bool viewDescription    = false;
        string description      = "NONE";

        Data_Item.Param itemParam = ParamManager.GetItemParam(m_ItemState.item_id);
        // No param means no hint, and a hint that is already open is not closed here.
        if (itemParam == null) { return; }

        Common.DEFINE.ITEM_CATEGORY category   = ItemManager.GetItemCategory(itemParam);
        Common.DEFINE.ITEM_TYPE type            = ItemManager.GetItemType(itemParam);
        int repairPrice = 0;

        // インベントリ状態
        switch (m_Type)
        {
            case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
            {
                switch (UIManager.InventoryMode)
                {
                    case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:
                    {
                        // Unlike the click handler, this does not check for CONSUMABLE category.
                        // It relies on IsUsableItem alone.
                        if (ItemManager.IsUsableItem(m_ItemState) == true)
                        {
                            description  = UIManager.GetUIText(3200);
                            description += "\n";
                            description += UIManager.GetUIText(3300);
                        }
                        else if (m_ItemState.isUnidentified == true && GameManager.GetItemTypeToInventoryCount(Common.DEFINE.ITEM_TYPE.EQUIP_IDENT) > 0)
                        {
                            description  = UIManager.GetUIText(3201);
                            description += "\n";
                            description += UIManager.GetUIText(3300);
                        }
                        else if (ItemManager.IsEquipableItem(m_ItemState) == true)
                        {
                            description  = UIManager.GetUIText(3202);
                            description += "\n";
                            description += UIManager.GetUIText(3300);
                        }
                        else if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE)
                        {
                            // Non-valuable inventory items with no other action still get the
                            // second line alone.
                            description = UIManager.GetUIText(3300);
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
                    {
                        if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE)
                        {
                            // The first line appears only when IsStorageEmpty() allows the move,
                            // matching the click handler's check.
                            if (GameManager.IsStorageEmpty())
                            {
                                description  = UIManager.GetUIText(3204);
                                description += "\n";
                                description += UIManager.GetUIText(3300);
                            }
                            else { description = UIManager.GetUIText(3300); }
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.SHOP:
                    {
                        if (category != Common.DEFINE.ITEM_CATEGORY.VALUABLE)
                        {
                            description = UIManager.GetUIText(3207);
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.REAPIR:
                    {
                        repairPrice = ItemManager.GetRepairPrice(m_ItemState);
                        if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP &&
                            GameManager.Money >= repairPrice &&
                            repairPrice >= 1 &&
                            m_ItemState.isUnidentified == false)
                        {
                            // Repair shows a single line with no second text.
                            description = UIManager.GetUIText(3208);
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
                    {
                        // Non-equipment inventory items get no hint at all in EDIT mode.
                        if (category == Common.DEFINE.ITEM_CATEGORY.EQUIP)
                        {
                            if (ItemManager.GetEditableAffixCount(m_ItemState) > 0 &&
                                m_ItemState.isUnidentified == false)
                            {
                                description  = UIManager.GetUIText(3209);
                                description += "\n";
                                description += UIManager.GetUIText(3301);
                            }
                            else { description = UIManager.GetUIText(3301); }
                        }
                    }break;
                }
            }break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP:
            {
                switch (UIManager.InventoryMode)
                {
                    case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:
                    {
                        if (m_ItemState.item_id != -1)
                        {
                            // The unequip line is shown only when IsInventoryEmpty() returns true,
                            // matching the click handler's gate.
                            if (GameManager.IsInventoryEmpty())
                            {
                                description  = UIManager.GetUIText(3203);
                                description += "\n";
                                description += UIManager.GetUIText(3300);
                            }
                            else { description = UIManager.GetUIText(3300); }
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.REAPIR:
                    {
                        repairPrice = ItemManager.GetRepairPrice(m_ItemState);
                        if (m_ItemState.item_id != -1 &&
                            GameManager.Money >= repairPrice &&
                            repairPrice >= 1)
                        {
                            description = UIManager.GetUIText(3208);
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
                    {
                        if (m_ItemState.item_id != -1)
                        {
                            if (GameManager.IsStorageEmpty())
                            {
                                description  = UIManager.GetUIText(3204);
                                description += "\n";
                                description += UIManager.GetUIText(3300);
                            }
                            else { description = UIManager.GetUIText(3300); }
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.SHOP:
                    {
                        if (m_ItemState.item_id != -1)
                        {
                            description = UIManager.GetUIText(3207);
                        }
                    }break;
                    case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
                    {
                        if (m_ItemState.item_id != -1)
                        {
                            if (ItemManager.GetEditableAffixCount(m_ItemState) > 0)
                            {
                                description  = UIManager.GetUIText(3209);
                                description += "\n";
                                description += UIManager.GetUIText(3301);
                            }
                            else { description = UIManager.GetUIText(3301); }
                        }
                    }break;
                }
            }break;
            case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:
            {
                // Storage slots show the first line only when IsInventoryEmpty() allows the move
                // back to the inventory.
                if (GameManager.IsInventoryEmpty())
                {
                    description  = UIManager.GetUIText(3205);
                    description += "\n";
                    description += UIManager.GetUIText(3300);
                }
                else { description = UIManager.GetUIText(3300); }
            }break;
        }

        if (description != "NONE") { viewDescription = true; }

        if (viewDescription == true)
        {
            // The mouse position is converted to world space with the game-map camera, then to UI
            // coordinates through WorldToScreenCameraPos. 100 is subtracted from x and 20 from y
            // before the position is passed with 160.0f to OpenOperationDescription.
            Camera cameraGameMap        = MapManager.GetGameMapCameraObj().GetComponent<Camera>();
            Vector2 viewGameMapMousePos = cameraGameMap.ScreenToWorldPoint(Input.mousePosition);

            Camera cameraUI             = UIManager.GetUICamera();
            Canvas canvasUI             = UIManager.GetUICanvas();

            Vector2 uiMousePos          = UIManager.WorldToScreenCameraPos(cameraUI, canvasUI, viewGameMapMousePos);
            uiMousePos.x                -= 100.0f;
            uiMousePos.y                -= 20.0f;
            UIManager.OpenOperationDescription(description, uiMousePos, 160.0f);
        }
    }

    /// <summary>
    /// Cached manager singletons, set in Start and null until then.
    /// </summary>
    ItemManager ItemManager;
    GameManager GameManager;
    ParamManager ParamManager;
    UIManager UIManager;
    CharacterManager CharacterManager;
    MapManager MapManager;
    AudioManager AudioManager;

    /// <summary>
    /// Guards SetData against overlapping runs.
    /// </summary>
    bool m_IsRunningSetData = false;

    /// <summary>
    /// Last item state the slot was bound to. Update_State compares it each frame, and the input
    /// and draw code read it.
    /// </summary>
    Common.ItemState m_ItemState;

    /// <summary>
    /// Set only while hovering a slot that holds an item. It gates all input and description
    /// refreshes.
    /// </summary>
    bool m_IsPointerEnter = false;

    /// <summary>
    /// Starts true so that a slot whose first IsEnable check is false gets a redraw from Update.
    /// </summary>
    bool m_IsEnable = true;
    /// <summary>
    /// Stays false until SetData completes, and Update does nothing before then.
    /// </summary>
    bool m_IsEndSetData = false;

    readonly Color32 COLOR_ENABLE   = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Grey tint for slots whose IsEnable returns false.
    /// </summary>
    readonly Color32 COLOR_DISABLE  = new Color32(96, 96, 96, 255);

    /// <summary>
    /// Serialized, but SetData overwrites both. m_Index is a position in the filtered inventory or
    /// storage list, or an ITEM_EQUIP_PARTS value for equipment.
    /// </summary>
    [SerializeField] Common.DEFINE.UI_ITEMSLOT_TYPE         m_Type;
    [SerializeField] int                                    m_Index;

    /// <summary>
    /// The icon, rarity background and state icon images. SetData hides and refills them on each
    /// bind.
    /// </summary>
    [SerializeField] Image                                  m_Icon;
    [SerializeField] Image                                  m_BG;
    [SerializeField] Image                                  m_State;

}
