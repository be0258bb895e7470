/*
 * Controls a waypoint tile that the player unlocks by stepping on it. On start it waits for map
 * loading to end and resolves which map's waypoint save to use. It shows the tile as unlocked only
 * when the scenario flags match and a waypoint is already saved for that map. When the player
 * touches the trigger and the flags are met, it saves the waypoint, plays effects and unlocks the
 * tile; Update then keeps the collider off and the NPC spawner on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Nostalgia;

public class Waypoint : MonoBehaviour
{
    /*---------------------------------
     * 参照
     * --------------------------------*/
    private GameManager GameManager;
    private BattleEffectManager BattleEffectManager;

    /*---------------------------------
     * const
     * --------------------------------*/
    private readonly Color32 TILE_COLOR_LOCKED   = new Color32(0x00, 0x40, 0x40, 0xFF);
    private readonly Color32 TILE_COLOR_UNLOCKED = new Color32(0xFF, 0xFF, 0xFF, 0xFF);

    /*---------------------------------
     * SERIALIZE_FIELD
     * --------------------------------*/
    [SerializeField]
    private BoxCollider2D m_Collider;
    [SerializeField]
    private Map m_Tile;

    [SerializeField]
    private NPCSpawner m_NPCSpawner;

    [SerializeField]
    private bool m_IsUnlocked;

    [SerializeField]
    private ScenarioFlagState[] m_ScenarioFlags;

    /*---------------------------------
     * private
     * --------------------------------*/
    private int m_MapID = -1;
    private bool m_IsEndInit;

    /*---------------------------------
     * unity関数
     * --------------------------------*/
    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;

        StartCoroutine(_Start());
    }

    /*---------------------------------
     * coroutine
     * --------------------------------*/
    IEnumerator _Start()
    {
        while (GameManager.IsNowMapLoading()) { yield return null; }

        // Read once; the waypoint does not follow later changes of the current map.
        m_MapID = GameManager.CurrentMapID;

        //「経験値ハンド負け越し」と「経験値ハンド勝ち越し」は同一のワープポイント開放を共有とする
        if (m_MapID == 111 || m_MapID == 112)
        {
            m_MapID = 110;
        }

        // A saved waypoint only counts while the scenario flags still match; otherwise the tile
        // shows as locked.
        if (GameManager.CompareFlagState(m_ScenarioFlags) == true)
        {
            m_IsUnlocked = GameManager.IsMapWaypointSaved(m_MapID);
        }
        else
        {
            m_IsUnlocked = false;
        }

        //起動値がTrueならそのままロック解除
        if (m_IsUnlocked == true)
        {
            // Disabling the collider stops further trigger callbacks, so an unlocked waypoint
            // cannot be unlocked again.
            m_Collider.enabled = false;
            m_Tile.color = TILE_COLOR_UNLOCKED;
            yield return StartCoroutine(BattleEffectManager.PlayEffect(31, Vector2.zero, new Vector3(1f, 1f, 1f), this.gameObject));
        }
        else
        {
            m_Tile.color = TILE_COLOR_LOCKED;
        }

        m_IsEndInit = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_IsEndInit) return;

        //ロック解除状態にある？
        if (m_IsUnlocked == true)
        {
            if (m_Collider.enabled == true) m_Collider.enabled = false;
            // The spawner is switched on only after unlocking, and nothing here switches it off
            // again.
            if (m_NPCSpawner.enabled == false) m_NPCSpawner.enabled = true;
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (!m_IsEndInit) return;

        if (m_MapID == -1) return;

        //プレイヤー以外では動作しない
        if (col.tag != "Collider_CharHit") return;
        // The hit collider sits on a child of the character object, so MapCharacter is looked up
        // on the parent.
        MapCharacter chara = col.transform.parent.gameObject.GetComponent<MapCharacter>();
        if (chara == null || chara.CharType != DEFINE.MAPCHAR_TYPE.PLAYER) return;

        //フラグ条件が満たされていない場合はロックを解除しない
        if (GameManager.CompareFlagState(m_ScenarioFlags) == false) return;

        //ロック解除
        m_Tile.color = TILE_COLOR_UNLOCKED;
        // The saved position is offset from the tile rather than at its center, and effect 30
        // plays at that same point.
        GameManager.SaveWaypointMap(m_MapID, GetSavePos());

        //エフェクト
        Vector3 effectScale = new Vector3(1, 1, 1);
        StartCoroutine(BattleEffectManager.PlayEffect(30, GetSavePos(), effectScale));
        StartCoroutine(BattleEffectManager.PlayEffect(31, Vector2.zero, effectScale, this.gameObject));
        m_Collider.enabled = false;
        m_IsUnlocked = true;
    }

    Vector2 GetSavePos()
    {
        Vector2 pos = transform.position;
        // Example: a waypoint at (10, 4) saves and plays its effect at (12.5, 7).
        pos.x += 2.5f;
        pos.y += 3.0f;
        return pos;
    }
}
