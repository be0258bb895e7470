/*
 * Minimap caption showing the current map's name and the player's whole-number position. Update
 * keeps both texts hidden until a map ID other than -1 has been recorded. During map loading and
 * outside the main play step it does nothing. Otherwise it compares the map ID and the truncated
 * player coordinates against cached copies and redraws only when either has changed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミニマップ
/// </summary>
public class UI_Minimap : MonoBehaviour
{
    //--------------------------------------------------------
    // 宣言
    //--------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;
    /// <summary> マップマネージャー </summary>
    private MapManager MapManager = null;

    /// <summary> プレイヤー座標 </summary>
    private Vector2Int m_Pos = default;
    /// <summary> マップID </summary>
    private int m_MapID = -1;

    /// <summary> マップ名テキスト </summary>
    [SerializeField] private Text m_MapNameTxt = null;

    /// <summary> 座標テキスト </summary>
    [SerializeField] private Text m_PosTxt = null;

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
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // 初めての更新ならその場で消す
        if(m_MapID == -1)
        {
            // m_MapID stays at -1 until a real ID arrives, so the texts are forced off every frame
            // until then; Update_Draw turns them back on.
            m_MapNameTxt.enabled = false;
            m_PosTxt.enabled = false;
        }

        // マップロード中は処理しない
        if (GameManager.IsNowMapLoading())
        {
            // The cached ID and position are left untouched during loading, so the first frame
            // afterwards compares against the pre-load values.
            return;
        }

        // 実プレイ以外はとばす
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN)
        {
            return;
        }

        // 更新済みマークのフラグ
        bool is_update = false;

        // マップID
        int map_id = GameManager.CurrentMapID;
        // A change of map forces a redraw even when the player's coordinates happen to match the
        // cached ones, such as (0,0) on the very first frame.
        if (m_MapID != map_id)
        {
            m_MapID = map_id;

            // 更新済みマークつける
            is_update = true;
        }

        // 座標
        Vector2Int pos = new Vector2Int();
        Common.CharacterState cs = GameManager.GetPlayerState();
        // The int cast truncates toward zero, so 12.7 becomes 12 and -0.5 becomes 0; movement
        // within one unit does not trigger a redraw.
        pos.x = (int)cs.pos_x;
        pos.y = (int)GameManager.GetPlayerState().pos_y;

        // 座標が更新されていれば
        if (m_Pos.x != pos.x || m_Pos.y != pos.y)
        {
            // 更新
            m_Pos = pos;

            // 更新済みマークつける
            is_update = true;
        }

        // 更新済みマークついていれば
        if (is_update)
        {
            // 描画更新
            Update_Draw();
        }
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    private void Update_Draw()
    {
        // マップIDが決まっていれば表示する
        if (m_MapID != -1)
        {
            // If the game manager itself reports -1, the texts stay hidden while still being
            // rewritten.
            m_MapNameTxt.enabled = true;
            m_PosTxt.enabled = true;
        }

        // マップ名
        m_MapNameTxt.text = MapManager.GetMapName(m_MapID, Common.DEFINE.LANG_SETTING.NONE);
        // 座標
        m_PosTxt.text = "(X: " + m_Pos.x + " , Y:" + m_Pos.y + ")";
    }
}
