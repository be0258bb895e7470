/*
 * A debug form that builds an item from typed ids and drops it near the player on the current map.
 * OnClick_Create resolves the base item and clamps the level. For a non-equipment item it creates
 * a plain item. For equipment it assembles rarity, durability and up to six affixes before
 * ItemManager builds and places the item. OnClick_Close returns the UI mode to NONE and asks the
 * parent UI_DebugItemCreate to close, which destroys this form.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_DebugItemCreatePrefab : MonoBehaviour
{
    // Manager系
    private UIManager UIManager;
    private ItemManager ItemManager;
    private GameManager GameManager;
    private CharacterManager CharacterManager;
    private ParamManager ParamManager;

    // UI系
    [SerializeField]
    InputField ItemID = default;
    [SerializeField]
    InputField ItemLv = default;
    [SerializeField]
    Toggle[] Rarity = default;
    [SerializeField]
    InputField HighGradeID = default;
    [SerializeField]
    InputField Affix00 = default;
    [SerializeField]
    InputField Affix01 = default;
    [SerializeField]
    InputField Affix02 = default;
    [SerializeField]
    InputField Affix03 = default;
    [SerializeField]
    InputField Affix04 = default;
    [SerializeField]
    InputField Affix05 = default;

    // Private変数
    UI_DebugItemCreate Parent;

    /// <summary>
    /// 起動時処理
    /// </summary>
    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

        // The parent is looked up in Start, so closing requires the form to sit under a
        // UI_DebugItemCreate.
        Parent = GetComponentInParent<UI_DebugItemCreate>();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 作成ボタン
    /// </summary>
    public void OnClick_Create()
    {
        // マップID取得
        int mapID = GameManager.CurrentMapID;

        // プレイヤーポジション取得
        Vector2 playerPos = CharacterManager.GetPlayerObjectPos();

        // アイテムID取得
        int itemID = int.Parse(ItemID.text);

        // 一点物ID取得
        int highGradeID = int.Parse(HighGradeID.text);

        // ID検索
        if (itemID == -1 && highGradeID == -1)
        {
            // Nothing is created when both ids are -1. The int.Parse calls above throw
            // FormatException for empty or non-numeric text, so both id fields must hold a number.
            return; 
        }

        // 一点物IDが存在するならアイテムIDを取得
        Data_HighGradeItem.Param highGradeParam = null;
        if (highGradeID != -1)
        {
            highGradeParam = ParamManager.GetHighGradeItemParam(highGradeID);
            // A high-grade id replaces the typed item id with its base item, so the item id field
            // is ignored whenever a high-grade id is given.
            itemID = highGradeParam.baseItem_id;
        }

        // アイテムパラメータを作成
        Data_Item.Param itemParam = ParamManager.GetItemParam(itemID);
        
        // アイテムレベル
        int itemLv = int.Parse(ItemLv.text);
        // The level is raised to the item's minimum, then to the high-grade minimum, then capped
        // at 65. Example: typing 3 with minimums of 10 and 20 gives 20, and typing 80 gives 65.
        if (itemLv < itemParam.minItemLv)
        {
            itemLv = itemParam.minItemLv;
        }

        // 一点物が存在するなら補正
        if (highGradeParam != null)
        {
            if (itemLv < highGradeParam.minItemLv)
            {
                itemLv = highGradeParam.minItemLv;
            }
        }
        
        // ★10以下に調整
        if (itemLv > 65)
        {
            itemLv = 65;
        }
        
        // カテゴリー取得
        Common.DEFINE.ITEM_CATEGORY category = ItemManager.GetItemCategory(itemParam);
        Common.DEFINE.ITEM_TYPE type = ItemManager.GetItemType(itemParam);

        // アイテムID,アイテムLvからStateを生成する
        Common.ItemState itemState = new Common.ItemState();
        if (category != Common.DEFINE.ITEM_CATEGORY.EQUIP)
        {
            // A non-equipment item is created from the id alone; the level, rarity and affix
            // fields are not read.
            itemState = ItemManager.CreateItem(itemID);
        }
        else
        {
            // アフィックスを格納
            List<int> affixs = new List<int>();
            // All six affix fields are parsed even when unused, so each must hold an integer, with
            // -1 for an empty slot.
            affixs.Add(int.Parse(Affix00.text));
            affixs.Add(int.Parse(Affix01.text));
            affixs.Add(int.Parse(Affix02.text));
            affixs.Add(int.Parse(Affix03.text));
            affixs.Add(int.Parse(Affix04.text));
            affixs.Add(int.Parse(Affix05.text));

            // 値段
            int itemValue = ItemManager.CalcItemValue(itemID, itemLv);

            // アフィックスを格納
            List<Common.Affix> sendAffix = new List<Common.Affix>();

            // レア度
            Common.DEFINE.ITEM_RARITY rarity = Common.DEFINE.ITEM_RARITY.COMMON;
            // The checks run in order and later ones overwrite earlier ones, so if several toggles
            // are on, the highest index wins. If none is on, the rarity stays COMMON.
            if (Rarity[0].isOn) { rarity = Common.DEFINE.ITEM_RARITY.COMMON; }
            if (Rarity[1].isOn) { rarity = Common.DEFINE.ITEM_RARITY.MAGIC; }
            if (Rarity[2].isOn) { rarity = Common.DEFINE.ITEM_RARITY.EPIC; }

            // 壊れ度
            int durability = UnityEngine.Random.Range(itemParam.minDurability, itemParam.maxDurability + 1);

            // 一点物ならレアリティをLEGENDにする
            if (highGradeID != -1 && highGradeParam != null)
            {
                // Affixが-1でなければ格納する
                rarity = Common.DEFINE.ITEM_RARITY.LEGEND;
                // High-grade affixes go in first, skipping -1 entries, and they are not limited by
                // the six-affix check below.
                foreach (int id in highGradeParam.affix_id)
                {
                    if (id == -1)
                    {
                        continue;
                    }

                    // アフィックス生成
                    Common.Affix affix = new Common.Affix();
                    affix.affix_id = id;
                    affix.primaryValue = ItemManager.CalcAffixPrimaryValue(id, itemLv);
                    affix.secondaryValue = ItemManager.CalcAffixSecondaryValue(id, itemLv);
                    
                    // 格納
                    sendAffix.Add(affix);
                }
            }

            foreach (int id in affixs)
            {
                // アフィックスデータが空である場合は飛ばす
                if (id == -1)
                {
                    continue;
                }

                // アフィックスが最大（６個所持していたらはじく）
                if (sendAffix.Count >= 6)
                {
                    // Example: a high-grade item with four affixes leaves room for two typed ones;
                    // with six or more, no typed affix is added.
                    break;
                }

                // アフィックス生成
                Common.Affix affix = new Common.Affix();
                affix.affix_id = id;
                affix.primaryValue = ItemManager.CalcAffixPrimaryValue(id, itemLv);
                affix.secondaryValue = ItemManager.CalcAffixSecondaryValue(id, itemLv);
                
                // 格納
                sendAffix.Add(affix);
            }
            // Durability is drawn once with maxDurability + 1 because the int Random.Range
            // excludes its upper bound. The same value is passed for both durability arguments.
            itemState = ItemManager.CreateItem(itemID, itemLv, itemValue, rarity, 1, durability, durability, false, sendAffix, highGradeID);
        }

        // アイテムの配置(今いる場所の10.0f以内に配置する)
        Common.MapItemState mapItemState = ItemManager.CreateMapItemState(itemState, mapID, playerPos);
        // The map item is built from the map id and player position read at the start of the
        // click.
        ItemManager.LoadMapItem(mapItemState, 10.0f, false);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnClick_Close()
    {
        // プレイヤーを操作できるようにする
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);

        // The UI mode is reset before Parent.Close destroys this form along with any other forms
        // under the panel.
        Parent.Close();
    }
}
