using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 素材値表示
/// </summary>
public class UI_MaterialValue : MonoBehaviour
{
    //--------------------------------------------------------
    // 宣言
    //--------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;
    /// <summary> UIマネージャー </summary>
    private UIManager UIManager = null;

    /// <summary> 数値 </summary>
    private int m_Value = default;

    /// <summary> レアリティ </summary>
    [SerializeField] private Common.DEFINE.ITEM_RARITY m_Rarity = default;

    /// <summary> テキスト </summary>
    [SerializeField] private Text m_Text = null;

    //--------------------------------------------------------
    // メソッド
    //--------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // 各マネージャの取得
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        // The first draw shows 0 until the edit screen is active and a real value is read.
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        m_Value = 0;
        Update_Draw();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // ゲームステップが
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN)
        {
            // Only polled on the main UI step in edit mode; elsewhere the last shown value stays.
            return;
        }

        // インベントリモードが
        if (UIManager.InventoryMode != Common.DEFINE.UI_INVENTORY_MODE.EDIT)
        {
            return;
        }

        int value = GameManager.GetEditAffixMaterial(m_Rarity);
        if (m_Value != value)
        {
            m_Value = value;
            Update_Draw();
        }
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    private void Update_Draw()
    {
        // "N0" adds group separators with no decimals for the current culture, e.g. 12345 becomes
        // "12,345".
        m_Text.text = m_Value.ToString("N0");
    }
}
