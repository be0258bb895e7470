/*
 * Acts as a trigger zone that sends the player to another map. While the flags in m_ScenarioFlags
 * are met, it shows a particle effect sized to its BoxCollider2D and a minimap symbol; it stops or
 * hides them when the flags are not met, or stops the particles during ADV steps. When the living
 * player, not in skill-move mode, stays in the trigger during GAME_MAIN with the flags met, it
 * optionally plays a sound effect. It then records m_NextMapChangerID on MapManager and starts the
 * scene's map change to m_NextMapID. GetOnStartPlayerPos and GetStartPlayerDir give the position
 * and facing for a player arriving at this changer.
 */
using UnityEngine;
using Common;
using DEFINE = Common.DEFINE;

public class MapChanger : MonoBehaviour
{
    //-------------------------------------
    /// Local Variable
    //-------------------------------------
    [SerializeField]
    int m_ID;

    [SerializeField]
    DEFINE.MAPCHAR_DIR m_OnStartPlayerDir;

    [SerializeField]
    ScenarioFlagState[] m_ScenarioFlags;

    [SerializeField]
    int m_NextMapID;

    [SerializeField]
    int m_NextMapChangerID;

    /// <summary>
    /// The value "NONE" turns off the sound effect on map change.
    /// </summary>
    [SerializeField]
    string PlaySEName = "NONE";

    [SerializeField]
    UnityEngine.UI.Image MiniMapSymbol;

    //-------------------------------------
    /// Other
    //-------------------------------------
    GameManager             GameManager;
    MapManager              MapManager;
    BattleEffectManager     BattleEffectManager;
    CharacterManager        CharacterManager;
    AudioManager            AudioManager;
    Game_Map_Main           SceneMain;
    /// <summary>
    /// This is set at the end of Start, and Update and the trigger wait for it so that the manager
    /// references are filled before use.
    /// </summary>
    bool                    m_IsEndInit;
    /// <summary>
    /// Set once the effect has been spawned, so each changer spawns it at most once; later flag or
    /// step changes only stop or replay its particles.
    /// </summary>
    bool                    m_IsMakedEffect;

    //-------------------------------------
    /// Function
    //-------------------------------------
    private void Start()
    {
        GameManager         = SingletonMonoBehaviour<GameManager>.Instance;
        MapManager          = SingletonMonoBehaviour<MapManager>.Instance;
        BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
        CharacterManager    = SingletonMonoBehaviour<CharacterManager>.Instance;
        AudioManager        = SingletonMonoBehaviour<AudioManager>.Instance;
        // SceneMain stays null if no object has this tag or the object lacks Game_Map_Main. The
        // minimap symbol is hidden only when the tagged object exists.
        GameObject sceneMain = GameObject.FindGameObjectWithTag("SceneScript_Main");
        if (sceneMain != null)
        {
            Game_Map_Main script = sceneMain.GetComponent<Game_Map_Main>();
            if (script != null)
            {
                SceneMain = script;
            }
            if(MiniMapSymbol != null)
            {
                MiniMapSymbol.enabled = false;
            }
        }
        m_IsEndInit         = true;
    }

    private void Update()
    {
        if (!m_IsEndInit) return;

        switch (GameManager.GetGameStep())
        {
            case DEFINE.GAME_STEP.ADV_START:
            case DEFINE.GAME_STEP.ADV_MAIN:
                {
                    // During ADV steps the effect's particles, including those on child objects,
                    // are stopped. The default branch replays them once the flags hold again.
                    if (m_IsMakedEffect)
                    {
                        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem ps in pss)
                        {
                            ps.Stop(true);
                        }
                    }
                }
                break;

            default:
                {
                    if (GameManager.CompareFlagState(m_ScenarioFlags) && !m_IsMakedEffect)
                    {
                        // The effect's scale uses the collider's width and height, with the width
                        // reused for z; for example, a 2×1 collider gives (2, 1, 2). Effect 40 is
                        // parented to this object at zero offset.
                        BoxCollider2D col = GetComponent<BoxCollider2D>();
                        Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);
                        size.x = col.size.x;
                        size.y = col.size.y;
                        size.z = col.size.x;
                        StartCoroutine(
                            BattleEffectManager.PlayEffect(40, Vector2.zero, size, gameObject.transform.gameObject, false));
                        m_IsMakedEffect = true;
                    }
                    else if (!GameManager.CompareFlagState(m_ScenarioFlags) && m_IsMakedEffect)
                    {
                        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem ps in pss)
                        {
                            ps.Stop(true);
                        }
                    }

                    // The minimap symbol follows the flags only outside ADV steps.
                    if (MiniMapSymbol != null)
                    {
                        if (GameManager.CompareFlagState(m_ScenarioFlags) && !MiniMapSymbol.enabled)
                        {
                            MiniMapSymbol.enabled = true;
                        }
                        else if (!GameManager.CompareFlagState(m_ScenarioFlags) && MiniMapSymbol.enabled)
                        {
                            MiniMapSymbol.enabled = false;
                        }
                    }

                    // Restarts particles that were stopped here or during ADV steps, and leaves
                    // particles that are still running as they are.
                    if (GameManager.CompareFlagState(m_ScenarioFlags) && m_IsMakedEffect)
                    {
                        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem ps in pss)
                        {
                            if(ps.isStopped)
                            {
                                ps.Play();
                            }
                        }
                    }
                }
                break;
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (!m_IsEndInit) return;

        // Only the player's hit collider, tagged "Collider_CharHit", counts, and its parent must
        // carry a MapCharacter.
        if (GameManager.GetGameStep() != DEFINE.GAME_STEP.GAME_MAIN) return;
        if (col.tag != "Collider_CharHit") return;

        MapCharacter character = col.transform.parent.gameObject.GetComponent<MapCharacter>();
        if (character == null) return;

        if (!CharacterManager.IsPlayer(character.LocalState)) return;
        if (character.IsSkillMoveMode) return;

        if (!GameManager.CompareFlagState(m_ScenarioFlags)) return;
        // A player with 0 HP or less does not change map.
        if (character.LocalState.nowHP <= 0) return;

        if (PlaySEName != "NONE")
        {
            AudioManager.PlaySE(PlaySEName);
        }
        // Stores the destination changer ID on MapManager before SceneMain's map-change coroutine
        // to m_NextMapID starts.
        MapManager.PlayerSetChangerID = m_NextMapChangerID;
        StartCoroutine(SceneMain.ExecMapChange(m_NextMapID, 0.0f, 0.2f, true));
    }

    public int GetID()
    {
        return m_ID;
    }

    /// <summary>
    /// マップ開始時のプレイヤーの座標
    /// 実際は自身の変えてから一定距離進んだ位置
    /// </summary>
    /// <returns></returns>
    public Vector2 GetOnStartPlayerPos()
    {
        // The arrival point lies 1.5 units from this changer in the direction m_OnStartPlayerDir;
        // for example, a changer at (10, 4) facing L gives (8.5, 4). Directions other than U, L, D
        // and R leave the position at the changer itself.
        Vector2 pos = transform.position;
        float dist = 1.5f;
        switch (m_OnStartPlayerDir)
        {
            case DEFINE.MAPCHAR_DIR.U: pos.y += dist; break;
            case DEFINE.MAPCHAR_DIR.L: pos.x -= dist; break;
            case DEFINE.MAPCHAR_DIR.D: pos.y -= dist; break;
            case DEFINE.MAPCHAR_DIR.R: pos.x += dist; break;
        }
        return pos;
    }

    /// <summary>
    /// マップ開始時のプレイヤーの向き
    /// </summary>
    /// <returns></returns>
    public DEFINE.MAPCHAR_DIR GetStartPlayerDir()
    {
        return m_OnStartPlayerDir;
    }

    private void OnDrawGizmos()
    {
        // In the editor, draws the trigger area as a yellow wire box placed at the collider's
        // offset.
        BoxCollider2D col = GetComponent<BoxCollider2D>();
        if (col != null)
        {
            Vector3 pos = transform.position;
            pos.x += col.offset.x;
            pos.y += col.offset.y;
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(pos, col.size);
        }
    }

}
