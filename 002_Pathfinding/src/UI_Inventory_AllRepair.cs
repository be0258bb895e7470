/*
 * Shows the total price of repairing everything and enables the repair button only when
 * GameManager.Money covers it. The price is read from ItemManager in Start and checked again each
 * frame. OnClick repairs inventory and equipment items and deducts the cached price.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory_AllRepair : MonoBehaviour {
  GameManager GameManager;
  ItemManager ItemManager;
  UIManager UIManager;
  AudioManager AudioManager;

  int m_Price;

  [SerializeField] Text m_Title;

  [SerializeField] Text m_Value;

  [SerializeField] Button m_Button;

  #region 定数
  /// <summary>
  /// When money is short, the title turns gray and the value turns reddish.
  /// </summary>
  readonly Color32 COLOR_ENABLE = new Color32(255, 255, 255, 255);
  readonly Color32 COLOR_DISABLE = new Color32(128, 128, 128, 255);
  readonly Color32 COLOR_NOT_ENOUGH_MONEY = new Color32(255, 128, 128, 255);
  #endregion

  void Start() {
    GameManager = GameManager.Instance;
    ItemManager = ItemManager.Instance;
    UIManager = UIManager.Instance;
    AudioManager = AudioManager.Instance;

    m_Price = ItemManager.GetAllRepairPrice();
    Update_Draw();
  }

  /// <summary>
  /// Redraws when the price changes or when the held money no longer matches the button state.
  /// </summary>
  void Update() {
    // Example: with a price of 1,200 and money of 1,000 the button is off. Once money reaches
    // 1,500, the button state no longer matches, so the text and colors are redrawn.
    if (m_Price != ItemManager.GetAllRepairPrice() || m_Button.interactable != (GameManager.Money >= m_Price)) {
      m_Price = ItemManager.GetAllRepairPrice();
      Update_Draw();
    }
  }

  void Update_Draw() {
    // N0 adds group separators and drops decimals, so 1200 becomes 1,200 under an English culture.
    // UI text 110 is then appended after a space.
    m_Value.text = m_Price.ToString("N0");
    m_Value.text += " ";
    m_Value.text += UIManager.GetUIText(110, Common.DEFINE.LANG_SETTING.NONE);

    if (GameManager.Money >= m_Price) {
      m_Title.color = COLOR_ENABLE;
      m_Value.color = COLOR_ENABLE;
      m_Button.interactable = true;
    }
    else {
      m_Title.color = COLOR_DISABLE;
      m_Value.color = COLOR_NOT_ENOUGH_MONEY;
      m_Button.interactable = false;
    }
  }

  // ボタンを押したら一括修繕を行う
  public void OnClick() {
    GameManager.ExecAllRepairInventory();
    GameManager.ExecAllRepairEquip();
    // Deducts the price cached at the last check rather than reading it again from ItemManager.
    GameManager.Money -= m_Price;
    AudioManager.PlaySE("SE0050");
  }

}
