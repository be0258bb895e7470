/*
 * Places enemies inside a square area around this object whenever the scenario flags in
 * m_ScenarioFlags match, and removes them again once the flags stop matching. Update polls the
 * flags each frame and starts one of two coroutines: LoadSavedEnemy rebuilds enemies from the
 * character states already stored for this map and spawner, while SpawnNewEnemy rolls new enemies
 * and records the spawner with GameManager. m_IsSpawned and m_IsRunningSpawn are shared between
 * Update and both coroutines.
 */
using System.Collections;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    private GameManager GameManager;
    private CharacterManager CharacterManager;
    private ParamManager ParamManager;
    private MapManager MapManager;
    private bool m_IsSpawned = false;     //敵が既にスポーンしているかどうか
    /// <summary>
    /// Update keeps starting a coroutine every frame until m_IsSpawned becomes true, so this flag
    /// makes each later coroutine exit at once while one is still running.
    /// </summary>
    private bool m_IsRunningSpawn = false;//敵をスポーンする処理を実行中かどうか
    [SerializeField] private int m_Spawner_id; //スポーナーID
    [SerializeField] private Vector2Int m_Size; //スポーンエリアのサイズ
    [SerializeField] private Common.ScenarioFlagState[] m_ScenarioFlags; //スポーンさせるフラグ
    [SerializeField] private int[] m_SpawnEnemies_id; //スポーンさせる敵データのID
    [SerializeField] private int m_MinEnemyCount; //最小右ポーン敵数
    [SerializeField] private int m_MaxEnemyCount; //最大スポーン敵数
    [SerializeField] private float m_EliteProbability; //エリート種が出現する確率
    [SerializeField] private Common.DEFINE.MAPCHAR_DIR m_SpawnDir = Common.DEFINE.MAPCHAR_DIR.NONE; //出現時の方向

    //敵がスポーンしているかどうかを取得する
    public bool IsSpawned { get { return m_IsSpawned; } }

    //スポーナーIDを取得する
    public int SpawnerID { get { return m_Spawner_id; } }
    //================================================================================
    //!@brief     ゲームの起動時に1度だけの初期化処理
    //!@param		
    //!@retval		
    //!@attention	
    //================================================================================
    void Awake()
    {
        // Any value set in the inspector is replaced here; the real ID comes only from
        // CharacterManager in Start, and a spawner left at -1 destroys itself in Update.
        m_Spawner_id = -1;
    }


    //================================================================================
    //!@brief     オブジェクト生成後処理
    //!@param		無し
    //!@retval		無し
    //!@attention	
    //================================================================================
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        //スポーナーIDを取得する
        m_Spawner_id = CharacterManager.GetDefaultSpawnerID(Common.DEFINE.MAPCHAR_TYPE.ENEMY);
    }


    //================================================================================
    //!@brief     更新前処理
    //!@param		無し
    //!@retval		無し
    //!@attention	
    //================================================================================
    void Update()
    {
        if (m_Spawner_id == -1) Destroy(this.gameObject);
        if (GameManager.IsNowMapLoading()) return;
        // No spawning or removal happens while the map is loading or during any of the three ADV
        // steps.
        if (GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_START || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_END) return;

        //フラグステートが見つかる場合敵データをロードする
        if (m_IsSpawned == false && GameManager.CompareFlagState(m_ScenarioFlags) == true)
        {
            //現在のマップのスポーナーのステートがセットされている場合
            int map_id = GameManager.CurrentMapID;
            // SpawnNewEnemy stores this spawner with SaveEnemySpawnerStateList, and this check
            // picks between rebuilding stored enemies and rolling new ones.
            if (GameManager.CheckEnemySpawnerState(map_id, m_Spawner_id))
            {
                StartCoroutine(LoadSavedEnemy());
            }
            //セットされていない場合、新規に敵を生成する
            else
            {
                StartCoroutine(SpawnNewEnemy());
            }
        }
        //指定フラグ状態になっていない場合、敵を削除する
        if (m_IsSpawned == true && GameManager.CompareFlagState(m_ScenarioFlags) == false)
        {
            // Only the enemies are destroyed here, and m_IsSpawned is reset, so the next time the
            // flags match, Update will spawn again.
            CharacterManager.DestroyCharacters_SpawnerID(Common.DEFINE.MAPCHAR_TYPE.ENEMY, m_Spawner_id);
            m_IsSpawned = false;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The wire cube matches the tiles that SpawnNewEnemy can choose, and the small solid cube
        // marks the centre, where an elite appears.
        Gizmos.DrawWireCube(transform.position, GetGizmoSpawnAreaSize());
        Gizmos.DrawCube(transform.position, new Vector3(1.0f,1.0f,1.0f));
    }

    //================================================================================
    //!@brief     ギズモ表示用のスポーナーのサイズ取得
    //!@param		無し
    //!@retval		スポーンエリアのサイズ
    //!@attention	
    //================================================================================
    public Vector2 GetGizmoSpawnAreaSize()
    {
        Vector2 size;
        // Offsets range from -m_Size to +m_Size, so the width is twice the size plus the centre
        // tile; for example, a size of (2,3) gives a 5 by 7 box.
        size.x = (m_Size.x * 2) + 1;
        size.y = (m_Size.y * 2) + 1;
        return size;
    }
    //================================================================================
    //!@brief	登録されていた敵データをロードする
    //!@param	無し
    //!@retval	無し
    //!@attention	
    //================================================================================
    private IEnumerator LoadSavedEnemy()
    {
        if (m_IsRunningSpawn) yield break;
        m_IsRunningSpawn = true;

        int map_id = GameManager.CurrentMapID;
        foreach (Common.CharacterState state in GameManager.CharacterStateList)
        {
            //現在のマップで指定スポナ―IDの敵データはロードする
            if (state.map_id == map_id && state.spawner_id == m_Spawner_id && state.charType == Common.DEFINE.MAPCHAR_TYPE.ENEMY)
            {
                // Each stored enemy is awaited before the next one starts, so they load one at a
                // time.
                yield return StartCoroutine(CharacterManager.LoadEnemy(state));
            }
        }
        m_IsSpawned = true;
        m_IsRunningSpawn = false;
    }

    //================================================================================
    //!@brief	敵データを新規生成・ロードする
    //!@param	無し
    //!@retval	無し
    //!@attention	
    //================================================================================
    private IEnumerator SpawnNewEnemy()
    {
        if (m_IsRunningSpawn) yield break;
        m_IsRunningSpawn = true;

        int map_id = GameManager.CurrentMapID;

        // The integer Random.Range excludes its upper bound, so the +1 makes m_MaxEnemyCount
        // reachable; for example, min 2 and max 4 yields 2, 3 or 4.
        int enemyCount = UnityEngine.Random.Range(m_MinEnemyCount, m_MaxEnemyCount + 1); //指定の数の範囲内でスポーンさせる敵数を決める

        //出現数が10体以上の場合プレイヤーの近くに出現しないように、プレイヤーの位置をチェックする
        bool isNotPlayerNear = false;
        Vector2 playerPos = Vector2.zero;
        if (enemyCount >= 10)
        {
            isNotPlayerNear = true;
            MapCharacter player = CharacterManager.GetPlayerMapCharacter(); //プレイヤーを取得
            while (player.IsEndLoad == false) yield return null; //プレイヤーの位置が取れるまで待機
            playerPos = player.transform.position;
        }

        bool isCreatedEnemy = false; //エリート種が生成したかどうか

        //指定された敵数分生成する
        for (int i = 0; i < enemyCount; i++)
        {
            // With an empty ID list, no enemies are created, but the spawner is still saved and
            // marked as spawned below.
            if (m_SpawnEnemies_id.Length <= 0) break; //生成したい敵が登録されていない場合は抜ける

            int randSpawn = UnityEngine.Random.Range(0, m_SpawnEnemies_id.Length); //生成する敵をランダムに決める
            int enemy_id = m_SpawnEnemies_id[randSpawn];

            // Enemy IDs that have no character parameters are skipped, so fewer enemies than
            // enemyCount can appear.
            if (ParamManager.GetCharacterParam(enemy_id) == null) continue; //指定のキャラパラメータがない場合は生成しない

            Common.DEFINE.MAPCHAR_DIR dir;
            // The enum values 0 to 7 are chosen at random when no fixed facing is set.
            if (m_SpawnDir == Common.DEFINE.MAPCHAR_DIR.NONE) dir = (Common.DEFINE.MAPCHAR_DIR)UnityEngine.Random.Range(0,8);
            else dir = m_SpawnDir;

            //指定の範囲内でスポーンするためのランダムな座標を取得する
            Vector2 spawnPos = transform.position;
            bool isSpawnedPos = false;
            // Up to 128 random tiles are tried; candidates within distance 5.0 of the player (only
            // when ten or more enemies spawn) or on an obstacle are rejected.
            for (int j = 0; j < 128; j++)
            {
                spawnPos = transform.position;
                spawnPos.x += UnityEngine.Random.Range(m_Size.x * -1, (m_Size.x + 1));
                spawnPos.y += UnityEngine.Random.Range(m_Size.y * -1, (m_Size.y + 1));

                //プレイヤーの近くに出現しないのなら、プレイヤーから近い位置の場合は座標を取り直す
                if (isNotPlayerNear)
                {
                    float dis = MapManager.PosToDistance(playerPos,spawnPos);
                    if (dis <= 5.0f) continue;
                }

                //スポーン位置に障害物がなければループを抜ける
                if (MapManager.IsHitMapObstacle(spawnPos) == false)
                {
                    isSpawnedPos = true;
                    break;
                }
            }
            // If all tries fail, this enemy is dropped rather than placed on a blocked tile.
            if (isSpawnedPos == false) continue;

            //エリートかどうか抽選する
            bool isElite = false;
            // At most one elite is rolled per run, because isCreatedEnemy stays true after the
            // first success.
            if (isCreatedEnemy == false)
            {
                float score = m_EliteProbability;
                switch (GameManager.GameDiff)
                {
                    case Common.DEFINE.GAME_DIFF.NIGHTMARE:
                        // The base chance is doubled on NIGHTMARE and tripled on HELL; for
                        // example, 10 becomes 20 or 30, and other difficulties keep 10.
                        score *= 2.0f;
                        break;
                    case Common.DEFINE.GAME_DIFF.HELL:
                        score *= 3.0f;
                        break;
                }

                isElite = ProbabilityCalclator.DetectFromPercent(score);
                if (isElite)
                {
                    isCreatedEnemy = true;
                    // An elite ignores the random tile and spawns exactly at the spawner's
                    // position, without the obstacle or player-distance checks.
                    spawnPos = transform.position;
                }
            }
            
            //敵のステートを作成しリストに登録する
            Common.DEFINE.GAME_DIFF gameDiff = GameManager.GameDiff;
            // Every new enemy is recorded as a character state tagged with this map and spawner,
            // which is what LoadSavedEnemy later filters on.
            Common.CharacterState state = CharacterManager.CreateEnemyState(gameDiff, enemy_id, map_id, m_Spawner_id, spawnPos, dir, isElite);

            //ステート情報から敵をロードしていく
            StartCoroutine(CharacterManager.LoadEnemy(state));
        }

        //スポーナーの情報をマップのスポーナーステートとして管理リストに保存する。
        GameManager.SaveEnemySpawnerStateList(map_id, m_Spawner_id);

        // The loads started above are not awaited, so m_IsSpawned becomes true while enemies may
        // still be loading.
        m_IsSpawned = true;
        m_IsRunningSpawn = false;
    }

    //================================================================================
    //!@brief     イベントが対象のフラグ状態であるかどうか確認する
    //!@param	無し	
    //!@retval	対象のフラグ状態であればtrue
    //!@attention	
    //================================================================================
    public bool CheckScenarioFlag()
    {
        // Update uses the same comparison to decide whether enemies should be present.
        return GameManager.CompareFlagState(m_ScenarioFlags);
    }
}
