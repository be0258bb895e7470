/*
 * One row of the waypoint list: it shows a saved map's name and, when clicked, closes the UI and
 * travels there. SetData waits for Start to fetch the managers and mark init. It then fills in the
 * name and disables the button for the map the player is currently in. OnClick hands the saved map
 * to MapManager, starts the map change and plays an effect at the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_WaypointEntry : MonoBehaviour
{
    MapManager MapManager;
    BattleEffectManager BattleEffectManager;
    CharacterManager CharacterManager;
    UIManager UIManager;
    GameManager GameManager;

    Common.SavedMap m_SavedMap;
    /// <summary>
    /// Set at the end of Start; SetData polls it.
    /// </summary>
    bool m_IsEndInit = false;

    [SerializeField] Text m_MapName;
    [SerializeField] Button m_Button;

    readonly Color32 FONT_COLOR_ENABLE = new Color32(255, 255, 255, 255);
    readonly Color32 FONT_COLOR_DISABLE = new Color32(128, 128, 128, 255);

    void Start()
    {
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        // Textの初期値を設定
        m_MapName.text = string.Empty;

        m_IsEndInit = true;
    }

    void Update()
    {
    }

    /// <summary>
    /// データ設定
    /// </summary>
    public IEnumerator SetData(Common.SavedMap savedMap)
    {
        // yield null re-checks once per frame until Start has run.
        while (!m_IsEndInit)
        {
            yield return null;  // Startの処理が完了するまでループ
        }

        // SavedMapを記憶
        m_SavedMap = savedMap;

        // マップ名を設定
        m_MapName.text = MapManager.GetMapName(savedMap.map_id);

        // 現在いるフィールドのマップならインタラクションを無効にする
        int currentID = GameManager.CurrentMapID;

        // マップIDが111、112の場合は110として扱う
        if (currentID == 111 || currentID == 112)
        {
            // Example: at current map 112 the ID becomes 110, so an entry for map 110 is greyed
            // out and disabled.
            currentID = 110;
        }

        // Only the entry for the player's own map is disabled.
        if (currentID != savedMap.map_id)
        {
            // 文字色白、インタラクション有効
            m_MapName.color = FONT_COLOR_ENABLE;
            m_Button.interactable = true;
        }
        else
        {
            // 文字色グレー、インタラクション無効
            m_MapName.color = FONT_COLOR_DISABLE;
            m_Button.interactable = false;
        }
    }

    /// <summary>
    /// クリック時処理
    /// </summary>
    public void OnClick()
    {
        // UIを消す
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);

        // 移動するウェイポイントの情報を記憶
        MapManager.SavedWaypoint = m_SavedMap;

        // マップ移動を実施する
        MapManager.ExecMapChange(m_SavedMap.map_id, 1.5f);

        // エフェクトを表示
        MapCharacter playerMapCharacter = CharacterManager.GetPlayerMapCharacter();
        playerMapCharacter.HiddenChar(false);

        // Plays effect 10 at the player's current position with the vector (1, 1).
        BattleEffectManager.PlayEffect_NotCoroutine(10, playerMapCharacter.transform.position, new Vector2(1, 1));
    }
}
