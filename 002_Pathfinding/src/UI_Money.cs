using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 所持金
/// </summary>
public class UI_Money : MonoBehaviour
{
    //--------------------------------------------------------
    // 宣言
    //--------------------------------------------------------
    /// <summary> 金 </summary>
    private int m_Money;

    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;

    /// <summary> 値 </summary>
    [SerializeField] private Text m_Value = null;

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
        // Draws 0 at start, since m_Money is not read from GameManager until Update.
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
            // The amount is only refreshed on the main UI step; elsewhere the last value stays.
            return;
        }

        // 所持金が更新されていたら
        if (m_Money != GameManager.Money)
        {
            // データ更新と描画更新
            m_Money = GameManager.Money;
            Update_Draw();
        }
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    private void Update_Draw()
    {
        // "N0" adds group separators with no decimals for the current culture, e.g. 1500 becomes
        // "1,500".
        m_Value.text = m_Money.ToString("N0");
    }
}
