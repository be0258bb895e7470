/*
 * Return-to-town menu button that is gated on a scenario flag. Each frame Update checks the flag
 * through the game manager: while it is set, the button is interactable with a white icon, and
 * while it is not, the button is disabled with a black icon. A click asks the UI manager for the
 * return town mode. Hovering shows a label plus the "ReturnTown" key setting in angle brackets,
 * but only once the flag is set, and leaving closes the shared tooltip. Start caches the three
 * managers that Update and the handlers rely on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 町へ帰るボタン
/// </summary>
public class UI_Menu_ReturnTown : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary> 帰還システムが解禁されるシナリオフラグ </summary>
    private const int UNLOCK_SCENARIO_FLAG = 26;

    /// <summary> UIマネージャ </summary>
    private UIManager UIManager = null;
    /// <summary> コンフィグマネージャー </summary>
    private ConfigManager ConfigManager = null;
    /// <summary> GameManager </summary>
    private GameManager GameManager = null;

    /// <summary> ボタン（INSPECTOR用） </summary>
    [SerializeField] private Button button;
    /// <summary> アイコン（INSPECTOR用） </summary>
    [SerializeField] private Image icon;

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
        // Update reads this reference every frame, so a frame that runs before Start would have no
        // game manager to query.
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // 帰還システムが解禁されているか
        bool b = GameManager.GetScenarioFlagState(UNLOCK_SCENARIO_FLAG);

        // 解禁されていれば
        if (b && !button.interactable)
        {
            // ボタンを押せるように・アイコンを白に
            button.interactable = true;
            // The interactable check means the button and icon are written only when the unlock
            // state changes, not on every frame.
            icon.color = new Color32(255, 255, 255, 255);
        }
        // 解禁されていなければ
        else if(!b && button.interactable)
        {
            // ボタンを押せなく・アイコンを黒に
            button.interactable = false;
            // While the flag is unset the button stays disabled, so the click handler cannot fire
            // from it.
            icon.color = new Color32(0, 0, 0, 255);
        }
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void ClickButton()
    {
        // UIモードの変更(帰還システム)
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.RETURN_TOWN);
    }

    /// <summary>
    /// カーソル入った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // 帰還システムが解禁されていなければ出ない
        bool b = GameManager.GetScenarioFlagState(UNLOCK_SCENARIO_FLAG);
        // A disabled button still receives pointer events, so the tooltip has to be blocked here
        // separately.
        if (!b)
        {
            // Returning without opening a tooltip keeps the pointer exit close harmless, since
            // nothing is shown.
            return;
        }

        string text_str = string.Empty;
        string setting_input_key = ConfigManager.GetSettingKey("ReturnTown");

        // The key is converted in place through ref into its displayable form.
        UIManager.ConvertInputTextToUIText(ref setting_input_key, true, Common.DEFINE.LANG_SETTING.NONE);

        Vector2 pos = Vector2.zero;
        // Same fixed tooltip point (378, -276) and width 228 as the other menu buttons.
        pos.x = 378;
        pos.y = -276;

        // テキスト作成
        text_str += UIManager.GetUIText(3060, Common.DEFINE.LANG_SETTING.NONE);
        // With a label L and key K, the tooltip reads "L<K>".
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
        // This runs even when no tooltip was opened; it only closes the shared description.
        UIManager.CloseOperationDescription();
    }
}
