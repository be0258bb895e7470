/*
 * Spawns an NPC for a set of scenario flags and removes it when those flags stop matching. Nothing
 * happens during map loading, a map change or the ADV steps. Otherwise, each frame the spawner
 * starts SpawnNewNPC until it has spawned. Once the flags no longer match, it removes the NPCs
 * that carry its spawner ID, and spawning is tried again. SpawnNewNPC creates an NPC state at this
 * position and facing, then waits for CharacterManager to load it with this spawner's menu list.
 * The spawner ID comes from CharacterManager at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Common.DEFINE;
using Common;

public class NPCSpawner : MonoBehaviour
{
    private ParamManager ParamManager = null;
    private CharacterManager CharacterManager = null;
    private GameManager GameManager = null;

    /// <summary>
    /// m_IsSpawned can also be changed from outside through IsSpawned; clearing it makes Update
    /// spawn again.
    /// </summary>
    private bool m_IsSpawned = false;
    private bool m_IsRunningSpawn = false;
    //-----------------------------------------------

    [SerializeField]
    private int m_Spawner_id = 0;    //スポナーID
    [SerializeField]
    private int m_SpawnNPC_id = 0;   //スポーンするNPC_ID

    [SerializeField]
    private MAPCHAR_DIR m_Dir;  //出現時の方向

    [SerializeField]
    private ScenarioFlagState[] m_ScenarioFlags = null;  //出現条件に使うフラグ情報（列挙）

    [SerializeField]
    private List<NPC_Menu> m_MenuList = null; //NPCメニュー情報のリスト（NPCスポーン時に親スクリプトへ受け渡し）

    //-----------------------------------------------

    public bool IsSpawned {
        get { return m_IsSpawned; }
        set { m_IsSpawned = value; }
    }

    public int SpawnerID {
        get { return m_Spawner_id; }
    }

    //-----------------------------------------------
    private void Awake()
    {
        // Any serialized ID is overwritten with -1 here, so the ID actually used is the one
        // assigned in Start.
        m_Spawner_id = -1;
    }

    //-----------------------------------------------
    private void Start()
    {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        //スポナーIDを割り当てる
        m_Spawner_id = CharacterManager.GetDefaultSpawnerID(MAPCHAR_TYPE.NPC);

        //メニュー情報の整理
        for (int i = 0; i < m_MenuList.Count; i++)
        {
            // Entries with an empty adv_label get NONE. Each entry is copied out, changed and
            // stored back, so the list itself holds the new label.
            if (m_MenuList[i].adv_label == string.Empty)
            {
                NPC_Menu modify = m_MenuList[i];
                modify.adv_label = "NONE";
                m_MenuList[i] = modify;
            }
        }
    }

    //-----------------------------------------------
    private void Update()
    {
        //初期値（エディタ上で初期化忘れている場合の対策）
        if (m_Spawner_id == -1)
        {
            // An ID still at -1 after Start means none was assigned, so the spawner object is
            // destroyed.
            Destroy(gameObject);
        }

        //状態チェック
        if (GameManager.IsNowMapLoading()                               ||
            GameManager.GetGameStep() == GAME_STEP.GAME_MAPCHANGE ||
            GameManager.GetGameStep() == GAME_STEP.ADV_START          ||
            GameManager.GetGameStep() == GAME_STEP.ADV_MAIN           ||
            GameManager.GetGameStep() == GAME_STEP.ADV_END
            )
        {
            return;
        }

        //NPCをスポーンさせていない場合にスポーン
        if (!m_IsSpawned)
        {
            // This starts every frame until the NPC has spawned. While a run is in progress, the
            // extra starts return at once because of m_IsRunningSpawn.
            StartCoroutine(SpawnNewNPC());
        }

        //スポーンさせたNPCが出現条件に該当しなくなったた場合に、NPCを削除する
        if (m_IsSpawned && !GameManager.CompareFlagState(m_ScenarioFlags))
        {
            // Removal works by spawner ID, so it affects only NPCs created by this spawner.
            CharacterManager.DestroyCharacters_SpawnerID(MAPCHAR_TYPE.NPC, m_Spawner_id);
            m_IsSpawned = false;
        }
    }

    //-----------------------------------------------
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, new Vector3(1f, 1f, 1f));
    }

    //-----------------------------------------------
    
    //設定したNPCを生成する
    private IEnumerator SpawnNewNPC()
    {
        //二重起動防止
        if (m_IsRunningSpawn)
        {
            yield break;
        }
        m_IsRunningSpawn = true;

        //出現条件のチェック
        if (!GameManager.CompareFlagState(m_ScenarioFlags))
        {
            // Each early exit clears the running flag, so the next frame can try again.
            m_IsRunningSpawn = false;
            yield break;
        }

        //エディタ上でスポーンさせるNPC_IDの設定が行われていない場合はスルー
        if (ParamManager.GetCharacterParam(m_SpawnNPC_id) == null)
        {
            m_IsRunningSpawn = false;
            yield break;
        }

        //NPCをスポーンさせる
        Vector2 pos = transform.position;
        CharacterState npcState = CharacterManager.CreateNPCState(m_SpawnNPC_id, m_Spawner_id, pos, m_Dir, -1);
        // m_IsSpawned is set only after loading finishes, so the despawn check in Update cannot
        // act while the NPC is still loading.
        yield return StartCoroutine(CharacterManager.LoadNPC(npcState, m_MenuList));

        m_IsSpawned = true;
        m_IsRunningSpawn = false;
    }
}
