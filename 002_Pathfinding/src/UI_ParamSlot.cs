/*
 * Status slot that opens a tooltip describing one stat while the pointer is over it. On pointer
 * enter the mouse is turned into world space through the game map camera and then into the UI
 * camera and canvas space, and only the vertical part is used. The horizontal position comes from
 * the slot's type: 60 for STR and VIT, 164 for INT and MND, and 170 for the rest. The text ID is
 * 3100 plus the type's position in the enum, from STR at 3100 to MOVE_SPD at 3115. Pointer exit
 * closes the shared tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ステータススロット
/// </summary>
public class UI_ParamSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary> マップマネージャ </summary>
    private MapManager MapManager = null;
    /// <summary> UIマネージャ </summary>
    private UIManager UIManager = null;

    /// <summary>
    /// Stored by Unity as an integer, so reordering the enum changes the stat of existing slots.
    /// </summary>
    [SerializeField] private TYPE type = TYPE.STR;

    /// <summary>
    /// Camera and canvas for the space the tooltip lives in; the conversion in OnPointerEnter needs
    /// both.
    /// </summary>
    [SerializeField] private Camera uiCamera;
    [SerializeField] private Canvas uiCanvas;

    //---------------------------------------------------------
    // メソッド
    //---------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // 各マネージャの取得
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// マウスがUIに載った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // テキスト初期化
        string text_str = "!ERROR";
        // x is filled in by the switch and y by the mouse conversion below.
        Vector2 pos = Vector2.zero;

        // This is the camera the game map is drawn with, so the screen position of the mouse maps
        // to the world point under it.
        Camera main_camera = MapManager.GetGameMapCameraObj().GetComponent<Camera>();

        // マウスのワールド座標
        Vector2 worldMousePos = main_camera.ScreenToWorldPoint(Input.mousePosition);
        // The tooltip follows the mouse vertically, while its horizontal place stays fixed per
        // slot type.
        pos.y = UIManager.WorldToScreenCameraPos(uiCamera, uiCanvas, worldMousePos).y;



        // "!ERROR" and x = 0 remain only if type holds a value that none of the cases list.
        switch (type)
        {
            case TYPE.STR:
                // The left-column stats sit at 60.
                pos.x = 60;
                text_str = UIManager.GetUIText(3100);
                break;

            case TYPE.INT:
                // The right-column base stats sit at 164.
                pos.x = 164;
                text_str = UIManager.GetUIText(3101);
                break;

            case TYPE.VIT:
                pos.x = 60;
                text_str = UIManager.GetUIText(3102);
                break;

            case TYPE.MND:
                pos.x = 164;
                text_str = UIManager.GetUIText(3103);
                break;

            case TYPE.ATK:
                // All derived stats from ATK onward share x = 170.
                pos.x = 170;
                text_str = UIManager.GetUIText(3104);
                break;

            case TYPE.MATK:
                pos.x = 170;
                text_str = UIManager.GetUIText(3105);
                break;

            case TYPE.DEF:
                pos.x = 170;
                text_str = UIManager.GetUIText(3106);
                break;

            case TYPE.MDEF:
                pos.x = 170;
                text_str = UIManager.GetUIText(3107);
                break;

            case TYPE.FR:
                pos.x = 170;
                text_str = UIManager.GetUIText(3108);
                break;

            case TYPE.CR:
                pos.x = 170;
                text_str = UIManager.GetUIText(3109);
                break;

            case TYPE.LR:
                pos.x = 170;
                text_str = UIManager.GetUIText(3110);
                break;

            case TYPE.ATTACK_SPD:
                pos.x = 170;
                text_str = UIManager.GetUIText(3111);
                break;

            case TYPE.CAST_SPD:
                pos.x = 170;
                text_str = UIManager.GetUIText(3112);
                break;

            case TYPE.CRIT_CHANCE:
                pos.x = 170;
                text_str = UIManager.GetUIText(3113);
                break;

            case TYPE.CRIT_DAMAGE:
                pos.x = 170;
                text_str = UIManager.GetUIText(3114);
                break;

            case TYPE.MOVE_SPD:
                pos.x = 170;
                text_str = UIManager.GetUIText(3115);
                break;
        }


        // The width of 228 matches the menu button tooltips.
        UIManager.OpenOperationDescription(text_str, pos, 228f);
    }

    /// <summary>
    /// マウスがUIから離れた
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Closes the tooltip opened in OnPointerEnter.
        UIManager.CloseOperationDescription();
    }


    /// <summary>
    /// Each value's position in this order sets its text ID as 3100 plus its index, so inserting a
    /// value shifts every text after it.
    /// </summary>
    private enum TYPE
    {
        /// <summary>
        /// STR is index 0, which gives text 3100.
        /// </summary>
        STR,
        INT,
        VIT,
        MND,
        ATK,
        MATK,
        DEF,
        MDEF,
        FR,
        CR,
        LR,
        ATTACK_SPD,
        CAST_SPD,
        CRIT_CHANCE,
        CRIT_DAMAGE,
        /// <summary>
        /// MOVE_SPD is index 15, which gives text 3115.
        /// </summary>
        MOVE_SPD,
    }
}
