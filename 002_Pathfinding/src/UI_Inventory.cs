/*
 * Drives the inventory window. It switches the layout among normal, storage, shop, repair and edit
 * modes and keeps item slot objects in step with the item lists held by GameManager. Open reads
 * UIManager.InventoryMode, moves the panels to that mode's positions, spawns that mode's extra UI
 * and a character figure, and then shows the window through its CanvasGroup. While the window is
 * open, Update adds slots whenever a list grows, using counters of the slots already requested.
 * Close hides everything, destroys what was spawned, resets both filters to NONE and zeroes the
 * counters, so the next Open rebuilds slots from index 0. Start fills the equip slots and then
 * calls Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory : MonoBehaviour {
  /// <summary>
  /// These are cached from each manager's Instance in Start, and every other method here uses them,
  /// so Start must have run first.
  /// </summary>
  GameManager GameManager;
  UIManager UIManager;
  AudioManager AudioManager;

  /// <summary>
  /// Gates Update. It is set at the end of Open and cleared at the end of Close.
  /// </summary>
  bool m_IsOpenedInventory;
  float m_UpdateItemSlotTime;
  /// <summary>
  /// Counts the storage slots whose creation has been started, not those already filled.
  /// Update_Storage compares it with the size of the filtered storage list.
  /// </summary>
  int m_StorageCount;
  /// <summary>
  /// Counts the inventory slots whose creation has been started. Update_Inventory compares it with
  /// the size of the filtered inventory list.
  /// </summary>
  int m_InventoryCount;
  /// <summary>
  /// Holds the mode saved at the end of Open. Close reads this field rather than
  /// UIManager.InventoryMode to pick the closing voice.
  /// </summary>
  Common.DEFINE.UI_INVENTORY_MODE m_Mode;

  // インベントリーウィンドウ本体
  [SerializeField] GameObject m_InventoryObj;

  // 倉庫ウィンドウ本体
  [SerializeField] GameObject m_StorageObj;

  // アイテムスロットプレハブ
  [SerializeField] GameObject m_ItemSlotPrefab;

  // インベントリーのアイテムスロットの親
  [SerializeField] GameObject m_InventorySlotParentObj;

  // 倉庫のアイテムスロットの親
  [SerializeField] GameObject m_StorageSlotParentObj;

  // 装備欄
  [SerializeField] UI_ItemSlot[] m_EquipSlots;

  // アイテム説明欄_メイン
  [SerializeField] UI_ItemDescription m_ItemDescription_Main;

  // アイテム説明欄_サブ
  [SerializeField] UI_ItemDescription m_ItemDescription_Sub;

  // 装備キャラプレハブ
  [SerializeField] GameObject m_EquipCharacterPrefab;

  // 装備キャラのポジション
  [SerializeField] GameObject m_EquipCharacterParent;

  // ショップ用UIの親
  [SerializeField] GameObject m_ShopParent;

  // ショップ用UIのプレハブ
  [SerializeField] GameObject m_ShopPrefab;

  // フィルタタブ
  [SerializeField] GameObject m_FilterTab;

  // 修繕用UIの親
  [SerializeField] GameObject m_RepairParent;

  // 修繕用UIのプレハブ
  [SerializeField] GameObject m_RepairPrefab;

  /// <summary>
  /// Parent for the edit UI spawned by Open_Edit. Its CanvasGroup shows and hides that UI.
  /// </summary>
  [SerializeField] GameObject m_EditParent;

  [SerializeField] GameObject m_EditPrefab;

  // 所持金額
  [SerializeField] GameObject m_MoneyCount;

  /// <summary>
  /// Shown instead of the money count only in edit mode, and Close swaps the two back.
  /// </summary>
  [SerializeField] GameObject m_MaterialCount;

  #region 定数
  /// <summary>
  /// Local positions for each mode. Repair mode uses the same inventory position as normal mode.
  /// Repair and edit modes place only the main description, so the sub description stays wherever
  /// it was last put.
  /// </summary>
  readonly Vector2 POS_INVENTORY_NORMALMODE = new Vector2(-348, 112);
  readonly Vector2 POS_INVENTORY_STORAGEMODE = new Vector2(-92, 112);
  readonly Vector2 POS_INVENTORY_SHOPMODE = new Vector2(-92, 42);
  readonly Vector2 POS_INVENTORY_REPAIRMODE = new Vector2(-348, 112);
  readonly Vector2 POS_INVENTORY_EDITMODE = new Vector2(-92, 112);
  readonly Vector2 POS_MAIN_DESCRIPTION_NORMALMODE = new Vector2(112, 236);
  readonly Vector2 POS_SUB_DESCRIPTION_NORMALMODE = new Vector2(364, 236);
  readonly Vector2 POS_MAIN_DESCRIPTION_STORAGEMODE = new Vector2(364, 236);
  readonly Vector2 POS_SUB_DESCRIPTION_STORAGEMODE = new Vector2(-576, 236);
  readonly Vector2 POS_MAIN_DESCRIPTION_SHOPMODE = new Vector2(364, 200);
  readonly Vector2 POS_SUB_DESCRIPTION_SHOPMODE = new Vector2(-576, 200);
  readonly Vector2 POS_MAIN_DESCRIPTION_REPAIRMODE = new Vector2(112, 272);
  readonly Vector2 POS_MAIN_DESCRIPTION_EDITMODE = new Vector2(364, 272);
  #endregion

  /// <summary>
  /// The equip slots are filled by a coroutine running alongside. Close runs right away, so the
  /// window starts hidden with both counters at zero.
  /// </summary>
  void Start() {
    GameManager = GameManager.Instance;
    UIManager = UIManager.Instance;
    AudioManager = AudioManager.Instance;

    StartCoroutine(SetDataEquipSlot());

    Close();
  }

  void Update() {
    // Work happens only in the UI_MAIN game step and while the window is open. Close hides the
    // window through its CanvasGroup without deactivating the object, so this Update keeps being
    // called and these checks are what stop it.
    if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN) { return; }
    if (!m_IsOpenedInventory) { return; }

    Update_Inventory();

    // Storage and repair modes need work each frame on top of the inventory list.
    switch (UIManager.InventoryMode) {
      case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
        Update_Storage();
        break;
      case Common.DEFINE.UI_INVENTORY_MODE.REAPIR:
        Update_Repair();
        break;
    }
  }

  /// <summary>
  /// Adds inventory slots when the filtered list grows. For example, with 3 slots started and 5
  /// items, slots for indices 3 and 4 are started in the same frame. When the list shrinks, only
  /// the counter is lowered and no slot is destroyed here.
  /// </summary>
  void Update_Inventory() {
    Common.DEFINE.ITEM_CATEGORY filter = UIManager.InventoryFilter;
    // Repair and edit modes ignore the chosen filter and always list equipment.
    if (UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.REAPIR || UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.EDIT) {
      filter = Common.DEFINE.ITEM_CATEGORY.EQUIP;
    }

    int count = GameManager.GetInventoryList(filter).Count;
    if (m_InventoryCount != count) {
      if (m_InventoryCount > count) {
        m_InventoryCount = count;
      }
      else {
        int old_count = m_InventoryCount;
        int value = count - m_InventoryCount;
        m_InventoryCount = count;
        for (int i = 0; i < value; i++) {
          int index = i + old_count;
          StartCoroutine(CreateSlot(Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY, index, filter));
        }
      }
    }
  }

  /// <summary>
  /// 倉庫欄のアイテム枠を更新
  /// </summary>
  void Update_Storage() {
    Common.DEFINE.ITEM_CATEGORY filter = UIManager.StorageFilter;

    int count = GameManager.GetStorageList(filter).Count;
    if (m_StorageCount != count) {
      if (m_StorageCount > count) {
        m_StorageCount = count;
      }
      else {
        int old_count = m_StorageCount;
        int value = count - m_StorageCount;
        // At most 6 storage slots are started per frame. With 20 items and none shown, indices 0
        // to 5 start this frame, 6 to 11 the next, and so on until the counter reaches 20.
        if (value > 6) { value = 6; }
        m_StorageCount += value;
        for (int i = 0; i < value; i++) {
          int index = i + old_count;
          StartCoroutine(CreateSlot(Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE, index, filter));
        }
      }
    }
  }

  /// <summary>
  /// 修理用UIの適切な表示数を確認
  /// </summary>
  void Update_Repair() {
    // Adds up the repair targets in the inventory and in equipment. When none remain, the UI mode
    // is switched to NONE.
    int total = 0;
    total += GameManager.CountRepairTargetInventoryItem();
    total += GameManager.CountRepairTargetEquipItem();

    if (total < 1) {
      UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
    }
  }

  public void Open() {
    // モードごとに位置を変更する
    Common.DEFINE.UI_INVENTORY_MODE mode = UIManager.InventoryMode;
    // Each case sets the window and description positions. Storage, shop, repair and edit also
    // show their extra UI, and shop and edit set IsOpenTopUI to false, which Close sets back to
    // true.
    switch (mode) {
      case Common.DEFINE.UI_INVENTORY_MODE.NORMAL:
        m_InventoryObj.transform.localPosition = POS_INVENTORY_NORMALMODE;
        m_ItemDescription_Main.transform.localPosition = POS_MAIN_DESCRIPTION_NORMALMODE;
        m_ItemDescription_Sub.transform.localPosition = POS_SUB_DESCRIPTION_NORMALMODE;
        break;
      case Common.DEFINE.UI_INVENTORY_MODE.STORAGE:
        m_InventoryObj.transform.localPosition = POS_INVENTORY_STORAGEMODE;
        m_ItemDescription_Main.transform.localPosition = POS_MAIN_DESCRIPTION_STORAGEMODE;
        m_ItemDescription_Sub.transform.localPosition = POS_SUB_DESCRIPTION_STORAGEMODE;
        Open_Storage();
        break;
      case Common.DEFINE.UI_INVENTORY_MODE.SHOP:
        UIManager.IsOpenTopUI = false;
        m_InventoryObj.transform.localPosition = POS_INVENTORY_SHOPMODE;
        m_ItemDescription_Main.transform.localPosition = POS_MAIN_DESCRIPTION_SHOPMODE;
        m_ItemDescription_Sub.transform.localPosition = POS_SUB_DESCRIPTION_SHOPMODE;
        Open_Shop();
        break;
      case Common.DEFINE.UI_INVENTORY_MODE.REAPIR:
        // The filter tab is hidden because Update_Inventory forces the EQUIP filter in this mode.
        // Close shows it again.
        m_FilterTab.SetActive(false);
        m_InventoryObj.transform.localPosition = POS_INVENTORY_REPAIRMODE;
        m_ItemDescription_Main.transform.localPosition = POS_MAIN_DESCRIPTION_REPAIRMODE;
        Open_Repair();
        break;
      case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
        // Edit mode shows the material count in place of money.
        m_MoneyCount.SetActive(false);
        m_MaterialCount.SetActive(true);
        UIManager.IsOpenTopUI = false;
        m_FilterTab.SetActive(false);
        m_InventoryObj.transform.localPosition = POS_INVENTORY_EDITMODE;
        m_ItemDescription_Main.transform.localPosition = POS_MAIN_DESCRIPTION_EDITMODE;
        Open_Edit();
        break;
    }

    // 立ち絵を表示
    GameObject equipCharacter = Instantiate(m_EquipCharacterPrefab, m_EquipCharacterParent.transform);

    // Makes the window visible and clickable. Close reverses both settings.
    CanvasGroup cg = GetComponent<CanvasGroup>();
    cg.alpha = 1f;
    cg.blocksRaycasts = true;

    m_IsOpenedInventory = true;
    m_Mode = UIManager.InventoryMode;
  }

  void Open_Storage() {
    CanvasGroup cg = m_StorageObj.GetComponent<CanvasGroup>();
    cg.alpha = 1f;
    cg.blocksRaycasts = true;
  }

  void Open_Shop() {
    // Plays a voice clip by ID on entering the shop, and Close plays another one when the shop
    // mode ends.
    AudioManager.PlayGameVoice("cmnv_soph_0104");

    // A new shop UI is created on each Open, and Close_Shop destroys every child of m_ShopParent.
    GameObject shop = Instantiate(m_ShopPrefab, m_ShopParent.transform);

    // ショップ用UIの親を有効化
    CanvasGroup cg = m_ShopParent.GetComponent<CanvasGroup>();
    cg.alpha = 1f;
    cg.blocksRaycasts = true;
  }

  void Open_Repair() {
    GameObject repair = Instantiate(m_RepairPrefab, m_RepairParent.transform);

    // 修繕用UIの親を有効化
    CanvasGroup cg = m_RepairParent.GetComponent<CanvasGroup>();
    cg.alpha = 1f;
    cg.blocksRaycasts = true;
  }

  void Open_Edit() {
    AudioManager.PlayGameVoice("cmnv_mimi_0108");

    GameObject edit = Instantiate(m_EditPrefab, m_EditParent.transform);

    // エディット用UIの親を有効化
    CanvasGroup cg = m_EditParent.GetComponent<CanvasGroup>();
    cg.alpha = 1f;
    cg.blocksRaycasts = true;
  }

  public void Close() {
    CanvasGroup cg = GetComponent<CanvasGroup>();
    cg.alpha = 0f;
    cg.blocksRaycasts = false;

    // On the call from Start, before any Open, this holds the enum's default value.
    Common.DEFINE.UI_INVENTORY_MODE mode = m_Mode;
    switch (mode) {
      case Common.DEFINE.UI_INVENTORY_MODE.SHOP:
        AudioManager.PlayGameVoice("cmnv_soph_0105");
        break;
      case Common.DEFINE.UI_INVENTORY_MODE.EDIT:
        AudioManager.PlayGameVoice("cmnv_mimi_0110");
        break;
    }

    // Clears the comparison data and all three description panels held by UIManager.
    UIManager.RemoveCompareParam();
    UIManager.CloseItemDescription_Main();
    UIManager.CloseItemDescription_Sub();
    UIManager.CloseOperationDescription();

    // Zeroing the counter after destroying the slots lets Update_Inventory rebuild them from index
    // 0 on the next open.
    DestroyItemSlot(m_InventorySlotParentObj);
    m_InventoryCount = 0;
    // Removes the character figure made by Open. The parent itself is skipped in case
    // GetChildrenObj returns it in the list.
    GameObject[] list = GameManager.GetChildrenObj(m_EquipCharacterParent.name);
    foreach (GameObject child in list) {
      if (child == m_EquipCharacterParent) { continue; }
      Destroy(child);
    }

    // 倉庫UIの親を非表示
    Close_Storage();

    // ショップUIの親を非表示
    Close_Shop();

    // 修繕用UIの親を非表示
    Close_Repair();

    // エディット用UIの親を非表示
    Close_Edit();

    // フィルタータブを表示
    m_FilterTab.SetActive(true);

    UIManager.IsOpenTopUI = true;

    m_MoneyCount.SetActive(true);
    m_MaterialCount.SetActive(false);

    // Both filters go back to NONE, so each Open starts unfiltered.
    UIManager.InventoryFilter = Common.DEFINE.ITEM_CATEGORY.NONE;
    UIManager.StorageFilter = Common.DEFINE.ITEM_CATEGORY.NONE;

    m_IsOpenedInventory = false;
  }

  void Close_Storage() {
    // Storage slots and their counter are reset the same way as the inventory ones in Close.
    DestroyItemSlot(m_StorageSlotParentObj);
    m_StorageCount = 0;

    CanvasGroup cg = m_StorageObj.GetComponent<CanvasGroup>();
    cg.alpha = 0f;
    cg.blocksRaycasts = false;
  }

  void Close_Shop() {
    CanvasGroup cg = m_ShopParent.GetComponent<CanvasGroup>();
    cg.alpha = 0;
    cg.blocksRaycasts = false;

    GameObject[] list = GameManager.GetChildrenObj(m_ShopParent.name);
    foreach (GameObject child in list) {
      if (child == m_ShopParent) { continue; }
      Destroy(child);
    }
  }

  void Close_Repair() {
    CanvasGroup cg = m_RepairParent.GetComponent<CanvasGroup>();
    cg.alpha = 0f;
    cg.blocksRaycasts = false;

    GameObject[] list = GameManager.GetChildrenObj(m_RepairParent.name);
    foreach (GameObject child in list) {
      if (child == m_RepairParent) { continue; }
      Destroy(child);
    }
  }

  void Close_Edit() {
    CanvasGroup cg = m_EditParent.GetComponent<CanvasGroup>();
    cg.alpha = 0f;
    cg.blocksRaycasts = false;

    GameObject[] list = GameManager.GetChildrenObj(m_EditParent.name);
    foreach (GameObject child in list) {
      if (child == m_EditParent) { continue; }
      Destroy(child);
    }

    // Resets the edit state in UIManager after the edit UI children are destroyed.
    UIManager.InitEditItemState();
  }

  /// <summary>
  /// Fills each equip slot in order and waits for each SetData to finish before starting the next.
  /// The index equals the slot position for positions 0 to 6, and any later position gets index 0.
  /// </summary>
  IEnumerator SetDataEquipSlot() {
    // 装備欄にアイテムを装着した状態にする
    for (int i = 0; i < m_EquipSlots.Length; i++) {
      int index = 0;
      switch (i) {
        case 0: index = 0; break;
        case 1: index = 1; break;
        case 2: index = 2; break;
        case 3: index = 3; break;
        case 4: index = 4; break;
        case 5: index = 5; break;
        case 6: index = 6; break;
      }

      yield return StartCoroutine(m_EquipSlots[i].SetData(Common.DEFINE.UI_ITEMSLOT_TYPE.EQUIP, index, Common.DEFINE.ITEM_CATEGORY.NONE));
    }
  }

  /// <summary>
  /// アイテムスロットを生成
  /// </summary>
  /// <param name="type">アイテムスロットのタイプ</param>
  /// <param name="index">インデックス</param>
  /// <param name="filter">フィルター</param>
  /// <returns></returns>
  public IEnumerator CreateSlot(Common.DEFINE.UI_ITEMSLOT_TYPE type, int index, Common.DEFINE.ITEM_CATEGORY filter) {
    // Only INVENTORY and STORAGE have a parent. Any other type ends the coroutine without creating
    // anything.
    GameObject parentObj = null;
    switch (type) {
      case Common.DEFINE.UI_ITEMSLOT_TYPE.INVENTORY:
        parentObj = m_InventorySlotParentObj;
        break;
      case Common.DEFINE.UI_ITEMSLOT_TYPE.STORAGE:
        parentObj = m_StorageSlotParentObj;
        break;
    }

    if (parentObj == null) { yield break; }

    GameObject itemSlotObj = Instantiate(m_ItemSlotPrefab, parentObj.transform);
    // The new slot is activated before SetData runs on it.
    itemSlotObj.SetActive(true);
    UI_ItemSlot itemSlot = itemSlotObj.GetComponent<UI_ItemSlot>();
    // Waiting on SetData lets a caller that yields on CreateSlot resume only after the slot is
    // filled. Update_Inventory and Update_Storage start it without waiting.
    yield return StartCoroutine(itemSlot.SetData(type, index, filter));
  }

  /// <summary>
  /// 親オブジェクトの配下にアイテムスロットがあれば全て削除
  /// </summary>
  /// <param name="parentObj">親オブジェクト</param>
  public void DestroyItemSlot(GameObject parentObj) {
    if (parentObj == null) { return; }

    // Without arguments, GetComponentsInChildren skips inactive objects and also includes
    // parentObj itself if it has a UI_ItemSlot.
    UI_ItemSlot[] itemSlots = parentObj.GetComponentsInChildren<UI_ItemSlot>();
    foreach (UI_ItemSlot itemSlot in itemSlots) {
      // Unity carries out Destroy at the end of the frame, so the slots still exist for the rest
      // of this frame.
      Destroy(itemSlot.gameObject);
    }
  }

}
