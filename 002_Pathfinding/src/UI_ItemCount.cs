/*
 * Shows the item count line for either the inventory or the storage, chosen by m_Type in the
 * inspector. While the inventory screen is in repair or edit mode, the line shows a fixed mode
 * text that is written once. When leaving those modes, the line is redrawn. Otherwise Update
 * watches the matching filter in UIManager and the item list count in GameManager, and calls
 * Update_Draw only when either one changes. Update_Draw writes the label for the filter and,
 * except for VALUABLE, a "count/max" pair.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ItemCount : MonoBehaviour {

	private UIManager					UIManager;
	private GameManager					GameManager;
	private ItemManager					ItemManager;

	/// <summary>
	/// These flags record that the fixed mode text is already shown, so it is written only once per
	/// stay in that mode.
	/// </summary>
	private bool						m_IsRepairMode;
	private bool						m_IsEditMode;
	/// <summary>
	/// The filter and the raw list count were last seen by Update and are used for change
	/// detection.
	/// </summary>
	private Common.DEFINE.ITEM_CATEGORY	m_Filter;
	private int							m_Count;

	private enum TYPE {
		INVENTORY			= 0,
		STORAGE,
	}
	[SerializeField] private TYPE		m_Type;

	[SerializeField] private Text		m_Text;

	//========================================
	// Start is called before the first frame update
	//========================================
	private void Start () {
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;

		// The filter starts as VALUABLE and the count as 0, so a later filter or count that
		// differs triggers the first draw.
		m_Filter = Common.DEFINE.ITEM_CATEGORY.VALUABLE;
	}
	
	//========================================
	// Update is called once per frame
	//========================================
	private void Update () {
		// インベントリメインじゃない場合は処理しない
		if( GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN) {
			return;
		}

		// 修理モード時は先頭で一回だけ描画し、描画変更はしない
		if( this.UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.REAPIR) {
			// The mode text is written only on the frame the mode is entered. Update then returns
			// before checking the filter or count.
			if( !m_IsRepairMode) {
				m_Text.text = this.UIManager.GetUIText( 220, Common.DEFINE.LANG_SETTING.NONE);
				m_IsRepairMode = true;
			}
			return;
		}
		// 編集モード時は先頭で一回だけ描画し、描画変更はしない
		else if( this.UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.EDIT) {

			if( !m_IsEditMode) {
				m_Text.text = this.UIManager.GetUIText( 230, Common.DEFINE.LANG_SETTING.NONE);
				m_IsEditMode = true;
			}
			return;
		}
		else {
			// Leaving either mode clears both flags and redraws the count line at once, because
			// the mode text replaced it.
			if( m_IsRepairMode || m_IsEditMode) {
				m_IsEditMode = false;
				m_IsRepairMode = false;
				Update_Draw();
			}
		}

		// 以下、修理モード・編集モード時は処理しない

		// 表示を変化させるフラグ
		bool		IsChange = false;

		// フィルタや所持数が異なった場合は更新する
		switch( m_Type) {
		case TYPE.INVENTORY:
			if( m_Filter != this.UIManager.InventoryFilter) {
				m_Filter = this.UIManager.InventoryFilter;
				IsChange = true;
			}
			// This raw list count is used only to detect changes. The number drawn is counted
			// again in Update_Draw without VALUABLE items.
			if( m_Count != this.GameManager.GetInventoryList( m_Filter).Count) {
				m_Count = this.GameManager.GetInventoryList( m_Filter).Count;
				IsChange = true;
			}
			break;
		case TYPE.STORAGE:
			if( m_Filter != this.UIManager.StorageFilter) {
				m_Filter = this.UIManager.StorageFilter;
				IsChange = true;
			}
			if( m_Count != this.GameManager.GetStorageList( m_Filter).Count) {
				m_Count = this.GameManager.GetStorageList( m_Filter).Count;
				IsChange = true;
			}
			break;
		}

		// 描画更新
		if( IsChange) {
			Update_Draw();
		}
	}

	/// <summary>
	/// The label index is picked from the type and filter. Inventory counts every item in the
	/// filtered list except VALUABLE ones, while storage uses the list's Count as it is. For
	/// example, an EQUIP inventory filter with 3 equip items and a maximum of 20 draws the label,
	/// then " 3/20".
	/// </summary>
	private void Update_Draw() {
		// 描画用変数
		m_IsRepairMode = false;
		// The text is cleared so each draw replaces the line, including any mode text left over.
		m_Text.text = string.Empty;
		int		UiIndex = 0;
		int		Count = 0;
		int		MaxCount = 0;

		// 各描画
		switch( m_Type) {
		case TYPE.INVENTORY:
			{
				MaxCount = this.GameManager.GetMaxInventoryNum();

				List< Common.ItemState> PossessionList = this.GameManager.GetInventoryList( m_Filter);

				// 各UIのインデックスとか決め直す
				foreach( Common.ItemState ThisItemState in PossessionList) {
					// 大切なものは所持品数には足さない
					if( this.ItemManager.GetItemCategory( ThisItemState.item_id) != Common.DEFINE.ITEM_CATEGORY.VALUABLE) {
						// Inside the loop, each item's category is looked up, and only items
						// outside VALUABLE add to the number drawn.
						Count ++;
					}
				}

				// フィルターによって描画を変える
				switch( m_Filter) {
				case Common.DEFINE.ITEM_CATEGORY.NONE:
					UiIndex = 2000;
					break;
				case Common.DEFINE.ITEM_CATEGORY.CONSUMABLE:
					UiIndex = 2001;
					break;
				case Common.DEFINE.ITEM_CATEGORY.EQUIP:
					UiIndex = 2002;
					break;
				case Common.DEFINE.ITEM_CATEGORY.COLLECTABLE:
					UiIndex = 2003;
					break;
				case Common.DEFINE.ITEM_CATEGORY.VALUABLE:
					UiIndex = 2004;

					// 非表示
					MaxCount = -1;
					// For the VALUABLE filter, the maximum is set to -1, which is the value the
					// drawing code below shows as "---".
					break;
				}
			}
			break;
		case TYPE.STORAGE:
			{
				MaxCount = this.GameManager.GetMaxStorageNum();
				// The storage count includes every item in the filtered list, with no category
				// check.
				Count = this.GameManager.GetStorageList(m_Filter).Count;

				// フィルターによって描画を変える
				switch( m_Filter) {
				case Common.DEFINE.ITEM_CATEGORY.NONE:
					UiIndex = 2010;
					break;
				case Common.DEFINE.ITEM_CATEGORY.CONSUMABLE:
					UiIndex = 2011;
					break;
				case Common.DEFINE.ITEM_CATEGORY.EQUIP:
					UiIndex = 2012;
					break;
				case Common.DEFINE.ITEM_CATEGORY.COLLECTABLE:
					UiIndex = 2013;
					break;
				case Common.DEFINE.ITEM_CATEGORY.VALUABLE:
					UiIndex = 2014;
					break;
				}
			}
			break;
		default:
			break;
		}

		// When the filter matches no case, UiIndex stays 0 and that text id is shown as the label.
		m_Text.text += this.UIManager.GetUIText( UiIndex, Common.DEFINE.LANG_SETTING.NONE);

		// 大切なものでなければ描画
		if( m_Filter != Common.DEFINE.ITEM_CATEGORY.VALUABLE) {
			m_Text.text += " ";
			m_Text.text += Count;
			m_Text.text += "/";
			// A maximum of -1 is drawn as "---" instead of a number.
			if( MaxCount != -1) {
				m_Text.text += MaxCount;
			}
			else {
				m_Text.text += "---";
			}
		}
	}
}
