using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マップビュー マップ名
/// </summary>
public class UI_MapView_MapName : MonoBehaviour
{
    //--------------------------------------------------------
    // 宣言
    //--------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;
    /// <summary> マップマネージャー </summary>
    private MapManager MapManager = null;

    /// <summary> テキスト </summary>
    private Text m_Text;

    /// <summary> マップID </summary>
    private int m_MapID = -1;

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
        // m_MapID starts at -1, so the first draw in Start asks for the name of map -1 until
        // Update sees the real ID.
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        if (m_Text == null)
        {
            // Falls back to a Text on this object when no text was assigned beforehand.
            m_Text = GetComponent<Text>();
        }

        Update_Draw();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // The text is redrawn only when the map ID changes, not every frame.
        int map_id = GameManager.CurrentMapID;
        if (m_MapID != map_id)
        {
            m_MapID = map_id;
            Update_Draw();
        }
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    private void Update_Draw()
    {
        // マップ名取得
        string map_name = MapManager.GetMapName(m_MapID, Common.DEFINE.LANG_SETTING.NONE);

        // 描画
        m_Text.text = map_name;
    }
}
