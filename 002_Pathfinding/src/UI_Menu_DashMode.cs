/*
 * Dash mode menu button. Update tints the icon white while the game manager reports dash mode and
 * dark grey otherwise. A click asks the UI manager for the dash mode UI. Hovering opens a tooltip
 * that joins a localized label with the "ChangeMode_Dash" key setting in angle brackets, at a
 * fixed spot, and leaving closes it. Start caches three manager singletons, which Update and the
 * handlers use, so Update's reads of the game manager depend on Start having run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 残像モードボタン
/// </summary>
public class UI_Menu_DashMode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;
    /// <summary> UIマネージャ </summary>
    private UIManager UIManager = null;
    /// <summary> コンフィグマネージャー </summary>
    private ConfigManager ConfigManager = null;

    /// <summary> メインゲーム用UI スクリプト </summary>
    [SerializeField] private Game_UI_Main m_MainScript = null;
    /// <summary> アイコン </summary>
    [SerializeField] private Image m_Icon = null;


    // カラーコード
    private readonly Color32 COLOR_ON = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Dark grey marks the icon as off, and full white marks it as on.
    /// </summary>
    private readonly Color32 COLOR_OFF = new Color32(64, 64, 64, 255);

    //---------------------------------------------------------
    // メソッド
    //---------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // 各マネージャの取得
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // アイコン更新
        if(GameManager.IsDashMode == true & m_Icon.color != COLOR_ON)
        {
            // The color is written only when it differs, so an icon that already matches the mode
            // is not reassigned every frame.
            m_Icon.color = COLOR_ON;
        }
        else if (GameManager.IsDashMode == false & m_Icon.color != COLOR_OFF)
        {
            // Once dash mode turns off, the icon dims to grey on the next frame.
            m_Icon.color = COLOR_OFF;
        }
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void ClickButton()
    {
        // UIモードの変更(DASHモード)
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.DASH_MODE);
    }

    /// <summary>
    /// カーソル入った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        string text_str = string.Empty;
        string setting_input_key = ConfigManager.GetSettingKey("ChangeMode_Dash");

        // The key is converted in place through ref, so the displayable form replaces the raw
        // setting.
        UIManager.ConvertInputTextToUIText(ref setting_input_key, true, Common.DEFINE.LANG_SETTING.NONE);

        Vector2 pos = Vector2.zero;
        // Same fixed tooltip point (378, -276) and width 228 as the other menu buttons.
        pos.x = 378;
        pos.y = -276;

        // テキスト作成
        text_str += UIManager.GetUIText(3059, Common.DEFINE.LANG_SETTING.NONE);
        // With a label L and key K, the tooltip text becomes "L<K>".
        text_str += "<";
        text_str += setting_input_key;
        text_str += ">";

        UIManager.OpenOperationDescription(text_str, pos, 228f);
    }

    /// <summary>
    /// カーソルが離れた
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Pairs with OnPointerEnter, so the tooltip disappears as soon as the pointer leaves.
        UIManager.CloseOperationDescription();
    }
}
