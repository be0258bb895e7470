/*
 * Pause menu button. A click switches the UI manager to the pause menu mode. Hovering builds a
 * tooltip from a localized label followed by the "OpenPauseMenu" key setting in angle brackets,
 * and opens it at a fixed point. Leaving the button closes that tooltip. Start caches the UI and
 * config manager singletons, and every handler uses them, so Start must run before any pointer or
 * click event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ポーズメニューボタン
/// </summary>
public class UI_Menu_PauseMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary> UIマネージャ </summary>
    private UIManager UIManager = null;
    /// <summary> コンフィグマネージャー </summary>
    private ConfigManager ConfigManager = null;

    //---------------------------------------------------------
    // メソッド
    //---------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // 各マネージャの取得
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void ClickButton()
    {
        // UIモードの変更(ポーズメニュー)
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.PAUSE_MENU);
    }

    /// <summary>
    /// カーソル入った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        string text_str = string.Empty;
        string setting_input_key = ConfigManager.GetSettingKey("OpenPauseMenu");

        // The key is rewritten in place through ref into its displayable form before it is added
        // to the text.
        UIManager.ConvertInputTextToUIText(ref setting_input_key, true, Common.DEFINE.LANG_SETTING.NONE);

        Vector2 pos = Vector2.zero;
        // Every menu button of this kind puts the tooltip at (378, -276) with width 228.
        pos.x = 378;
        pos.y = -276;

        // テキスト作成
        text_str += UIManager.GetUIText(3065, Common.DEFINE.LANG_SETTING.NONE);
        // With a label L and key K, the result is "L<K>".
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
        // Closing here ends the tooltip that OnPointerEnter opened.
        UIManager.CloseOperationDescription();
    }
}
