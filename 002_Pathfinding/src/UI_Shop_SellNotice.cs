/*
 * Confirmation popup for selling an item. UIManager requests it by setting IsOpenSellNotice along
 * with NoticeType and NoticeItem. Update opens the popup with those values and clears the flag, so
 * each request opens it once. OK adds the sell price to both money totals and removes the item
 * from the place the notice type names.
 */
using UnityEngine;

using Common;
using static Common.DEFINE;

public class UI_Shop_SellNotice : MonoBehaviour {
	
	//GameManager参照
	private GameManager GameManager = null;
	private ItemManager ItemManager = null;
	private UIManager UIManager = null;
	private AudioManager AudioManager = null;

	private UI_NOTICE_TYPE m_Type;
	private ItemState m_ItemState;


	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

		Close();
	}

	void Update (){
		if (this.UIManager.IsOpenSellNotice) {

			Open(this.UIManager.NoticeType, this.UIManager.NoticeItem);

			this.UIManager.IsOpenSellNotice = false;
		}

		
	}

	public void Open(UI_NOTICE_TYPE type, ItemState itemState) {
		m_ItemState = itemState;
		m_Type = type;

		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.blocksRaycasts = true;
		this.AudioManager.PlaySE("SE0080", 0.0f);
	}

	public void Close() {
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
	}

	public void OnClick_OK() {
		// お金を足す
		this.GameManager.Money += this.ItemManager.GetShopSellPrice(m_ItemState);
		this.GameManager.PlayingState.totalMoney += this.ItemManager.GetShopSellPrice(m_ItemState);


		switch (m_Type) {
			case UI_NOTICE_TYPE.SELL_RARE_ITEM_INVENTORY :
				this.GameManager.RemoveItemToInventory(m_ItemState);
				break;
			case UI_NOTICE_TYPE.SELL_RARE_ITEM_EQUIP :
				this.GameManager.RemoveItemToEquip(m_ItemState);
				break;
		}

		this.AudioManager.PlaySE("SE0060", 0.0f);
		Close();
	}
	public void OnClick_Cancel() {
		this.AudioManager.PlaySE("SE0010", 0.0f);
		Close();
	}
}
