/*
 * Drives one spawned skill hit area from setup to destruction. A caller starts the Setup
 * coroutine, which waits until Start has fetched the managers. Setup then positions the object,
 * sizes its collider, plays its shot effect and sets its movement and lifetime, and only then
 * marks setup finished. Afterwards Update cycles through MAIN, HIT and INTERVAL: during a short
 * MAIN window OnTriggerStay2D collects valid colliders, HIT hands them to SkillManager.HitSkill,
 * and INTERVAL waits out the hit interval before clearing the list and reopening MAIN, so a target
 * is collected at most once per cycle. The object destroys itself when its lifetime runs out or
 * its creator's HP drops to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//スキルObject
public class SkillObject : MonoBehaviour
{

    /*---------------------------------
     * enum
     * --------------------------------*/
    //ステップ
    private enum SKILLOBJ_STEP
    {
        /// <summary>
        /// INIT lasts until Setup finishes, and Update_Pos does not move the object in this step.
        /// </summary>
        INIT = 0,
        MAIN,       //通常
        HIT,        //設置処理(当たり判定作成)
        INTERVAL,   //設置処理が終わり、設置者が生きている場合のファンクション
    }

    /*---------------------------------
    * const
    * --------------------------------*/
    const float STEPTIME_MAIN = 0.05f;

    /*---------------------------------
     * private
     * --------------------------------*/
    private SKILLOBJ_STEP m_Step;       //ステップ
    private GameManager GameManager;
    private SkillManager SkillManager;
    private BattleEffectManager BattleEffectManager;
    private MapManager      MapManager;
    private CharacterManager CharacterManager;
    private Vector2 m_MoveVector = Vector2.zero;
    /// <summary>
    /// Stays false until the end of Setup. Update and OnTriggerStay2D do nothing before then,
    /// because the creator and skill data are not yet assigned.
    /// </summary>
    private bool m_IsEndSetup = false;         //セットアップ終了判定
    /// <summary>
    /// Counts down only while the game step is GAME_MAIN, so time spent outside the main step does
    /// not shorten the skill.
    /// </summary>
    private float m_LifeTime;                  //生存時間
    private float m_MainStepTime;              // ヒット判定用疑似フレーム
    /// <summary>
    /// The wait between a hit and the reopening of the MAIN collection window, reloaded from
    /// SkillManager each cycle.
    /// </summary>
    private float m_IntervalStepTime;
    /// <summary>
    /// When set, an expired skill is neither destroyed nor moved; it stays in INTERVAL until this
    /// is cleared.
    /// </summary>
    private bool m_IsDestroyStop = false;       //破棄前の停止

    /*---------------------SERIALIZE_FIELD-----------------------*/
    [SerializeField]
    private GameObject m_CreateCharObj;     // 生成者
    [SerializeField]
    private MapCharacter m_CreateChar;      // 生成者
    [SerializeField]
    private Data_Skill.Param m_SkillParam;  // スキルパラメータ
    [SerializeField]
    private List<Collider2D> m_HitColList;  // 当たった判定
    [SerializeField]
    private List<Collider2D> m_HitProcessedColList;  // 当たった判定
    [SerializeField]
    private BoxCollider2D Collider;         // コライダ


    /*---------------------------------
    * getter/setter
    * --------------------------------*/
    public bool IsDestroyStop
    {
        set { m_IsDestroyStop = value; }
    }
    public GameObject CreateCharObj
    {
        get { return m_CreateCharObj; }
    }
    public Data_Skill.Param SkillParam
    {
        get { return m_SkillParam; }
    }
    /// <summary>
    /// Assigning to this property appends the value to the processed list instead of replacing
    /// anything.
    /// </summary>
    public Collider2D AddHitProcessedColList
    {
        set { m_HitProcessedColList.Add(value); }
    }
    public List<Collider2D> HitProcessedColList
    {
        get { return m_HitProcessedColList; }
    }

    /*---------------------------------
     * unity関数
     * --------------------------------*/
    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
        BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_IsEndSetup == false) return;

        // Checked before the game-step check, so the skill is removed with a dead creator even
        // while the game is outside its main step.
        if (m_CreateChar.LocalState.nowHP <= 0)
        {
            Collider.enabled = false;
            Destroy(gameObject);
            return;
        }

        //ゲーム進行チェック
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN) return;

        //生存時間更新
        if (m_LifeTime > 0) m_LifeTime -= Time.deltaTime;

        //ステップ別更新
        switch (m_Step)
        {
            case SKILLOBJ_STEP.MAIN:        //ステップ：MAIN
                //ヒット判定制御用疑似フレーム
                if (m_MainStepTime <= 0)
                {
                    // The 0.05 s window is reloaded here, so every MAIN that follows an INTERVAL
                    // again collects for about 0.05 s before the next hit.
                    m_MainStepTime = STEPTIME_MAIN;
                    m_Step = SKILLOBJ_STEP.HIT; //ヒット判定を行う
                }
                else
                {
                    m_MainStepTime -= Time.deltaTime;
                }
                break;

            case SKILLOBJ_STEP.HIT:        //ステップ：HIT
                // The step advances in the same frame as HitSkill, so each collected list is
                // passed to it exactly once.
                m_Step = SKILLOBJ_STEP.INTERVAL; //続ける

                SkillManager.HitSkill(gameObject, m_HitColList);

                break;

            case SKILLOBJ_STEP.INTERVAL:    //ステップ：INTERVAL
                if (m_LifeTime <= 0)
                {
                    // Returning here also skips Update_Pos, so a held skill stays in place.
                    if (m_IsDestroyStop == true) return;

                    // Caster-teleport skills play effect 1031 at the creator's position, scaled
                    // for that character, as they end.
                    if(SkillManager.GetSkillType(m_SkillParam) == Common.DEFINE.SKILL_TYPE.CASTER_TELEPORT)
                    {
                        Vector2 pos = m_CreateCharObj.transform.position;
                        Vector3 scale = CharacterManager.GetEffectScale(m_CreateChar.LocalState);
                        BattleEffectManager.PlayEffect_NotCoroutine(1031, pos, scale);
                    }

                    Destroy(gameObject);
                }
                else
                {
                    m_IntervalStepTime -= Time.deltaTime;
                    if (m_IntervalStepTime <= 0)
                    {
                        // A new list is created rather than calling Clear, so the list already
                        // passed to HitSkill is left as it was.
                        m_HitColList = new List<Collider2D>();
                        m_IntervalStepTime = SkillManager.GetHitIntervalTime(m_SkillParam.id, m_CreateCharObj);
                        m_Step = SKILLOBJ_STEP.MAIN; //続ける
                    }
                }
                break;

            default: break;
        }

        Update_Pos();
    }

    void Update_Pos()
    {
        // Compares against INIT, whose value is 0.
        if (m_Step == 0) return;   //初期位置は動かさない

        //移動
        Vector3 pos = transform.position;
         pos.x += m_MoveVector.x * Time.deltaTime;
         pos.y += m_MoveVector.y * Time.deltaTime;
        transform.position = pos;
    }

    //エディタで可視化
    void OnDrawGizmos()
    {
        BoxCollider2D col = GetComponent<BoxCollider2D>();
        if (col != null)
        {
            //対象をMagentaの枠線で表示
            Gizmos.color = Color.magenta;
            // Draws the collider's size centered on the transform, without applying the collider
            // offset.
            Gizmos.DrawWireCube(transform.position, col.size);
        }
    }

    /*---------------------------------
     * coroutine
     * --------------------------------*/
    //初期化
    public IEnumerator Setup(Data_Skill.Param param, GameObject createCharObj, Vector2 targetPos, int createCnt)
    {
        m_Step = SKILLOBJ_STEP.INIT;

        // Start sets these fields. If Setup begins in the same frame the object is instantiated,
        // Start may not have run yet, so Setup waits one frame at a time.
        while (GameManager == null) { yield return new WaitForEndOfFrame(); }
        while (SkillManager == null) { yield return new WaitForEndOfFrame(); }
        while (BattleEffectManager == null) { yield return new WaitForEndOfFrame(); }
        while(MapManager == null) { yield return new WaitForEndOfFrame(); }

        m_CreateChar = createCharObj.GetComponent<MapCharacter>();

        //スキルの初期位置取得(基本はcreateCharObj.transform.position、一部特殊なスキルだけ差異がある)
        Vector2 startPos = SkillManager.GetStartPos(param, createCharObj, targetPos);
        transform.position = new Vector3(startPos.x, startPos.y, transform.position.z);

        //forward専用
        if(SkillManager.Is3WayShot(param.id, m_CreateChar.LocalState) == true)
        {
            // Each of the three shots keeps the caster-to-target distance but turns its aim around
            // the caster. Example: an aim of 90 degrees at distance 5 with createCnt 1 gives a
            // target at 112.5 degrees, 5 units from the caster; createCnt 2 gives 67.5 degrees;
            // any other count keeps the original aim.
            float Distance = MapManager.PosToDistance(createCharObj.transform.position, targetPos);
            float Degree = MapManager.PosToDegree(startPos, targetPos);
            switch (createCnt)
            {
                default:
                case 0:
                    break;
                case 1:
                    Degree += 22.5f;
                    break;
                case 2:
                    Degree -= 22.5f;
                    break;
            }
            targetPos = MapManager.DegreeAndDistanceToPos(createCharObj.transform.position, Degree, Distance);
        }

        //コライダ設定
        Collider.size = SkillManager.GetColliderSize(param, createCharObj);

        //ショットエフェクトサイズ
       int shotEffect_id = SkillManager.GetShotEffectID(param, createCharObj);
        // An id of -1 means there is no shot effect. Otherwise Setup waits for the effect
        // coroutine to finish, so m_IsEndSetup stays false until it completes.
        if (shotEffect_id != -1)
        {
            Vector3 shotEffect_scale = new Vector3(1, 1, 1);
            switch (SkillManager.GetSkillType(param))
            {
                case Common.DEFINE.SKILL_TYPE.MELEE_AREA_DMG:
                case Common.DEFINE.SKILL_TYPE.MELEE_AREA_DMG_ADD_BUFF:
                case Common.DEFINE.SKILL_TYPE.MELEE_AREA_ADD_BUFF:
                case Common.DEFINE.SKILL_TYPE.MELEE_AREA_DMG_REVENGE:
                case Common.DEFINE.SKILL_TYPE.TARGET_ADD_BUFF:
                case Common.DEFINE.SKILL_TYPE.CASTER_TARGET_AREA_DMG:
                case Common.DEFINE.SKILL_TYPE.CASTER_AREA_DMG:
                case Common.DEFINE.SKILL_TYPE.CASTER_FIRE_TRAP:
                case Common.DEFINE.SKILL_TYPE.BUFF_SELF_ENEMYCNT_ATK_MATK_UP:
                case Common.DEFINE.SKILL_TYPE.BUFF_SELF_ENEMYCNT_DEF_MDEF_UP:
                case Common.DEFINE.SKILL_TYPE.FIRE_DMG_REVIVE:
                case Common.DEFINE.SKILL_TYPE.FIRE_DMG_TRAP:
                    // Area skills stretch their effect to the collider size, reusing x for depth;
                    // every other type keeps scale 1.
                    shotEffect_scale.x = Collider.size.x;
                    shotEffect_scale.y = Collider.size.y;
                    shotEffect_scale.z = Collider.size.x;
                    break;
            }

            //エフェクトセットアップ
            yield return StartCoroutine(BattleEffectManager.PlayEffect(shotEffect_id, Vector2.zero, shotEffect_scale, gameObject));
        }

        float moveSpeed = SkillManager.GetMoveSpeed(param.id, createCharObj);
        // The velocity points from startPos toward targetPos. Example: speed 10 at 0 radians gives
        // (10, 0), which moves the object 10 units per second along x. Skills with zero speed stay
        // where they were placed.
        if (moveSpeed > 0)
        {
            float Radian = MapManager.PosToRadian(startPos, targetPos);
            m_MoveVector.x = Mathf.Cos(Radian) * moveSpeed;
            m_MoveVector.y = Mathf.Sin(Radian) * moveSpeed;

            Rigidbody2D rig2d = GetComponent<Rigidbody2D>();
            rig2d.AddForce(new Vector2(100, 100));
        }

        m_HitColList = new List<Collider2D>();
        m_LifeTime = SkillManager.GetLifeTime(param.id, createCharObj);
        m_CreateCharObj = createCharObj;
        m_SkillParam = param;
        m_IntervalStepTime = SkillManager.GetHitIntervalTime(m_SkillParam.id, m_CreateCharObj);
        // Set only after every field above is assigned, so Update and collision handling never see
        // partly set data.
        m_IsEndSetup = true;
        m_MainStepTime = STEPTIME_MAIN;
        m_Step = SKILLOBJ_STEP.MAIN;
    }

    /*---------------------------------
     * イベント/コールバック関数
     * --------------------------------*/
    //対象が当たった時
    void OnTriggerStay2D(Collider2D col)
    {
        if (m_IsEndSetup == false) return;

        // Contacts are ignored while the creator is dead or the step is not MAIN, so nothing is
        // recorded between hits.
        if (m_CreateChar.LocalState.nowHP <= 0) return;

        //ステップチェック
        if (m_Step != SKILLOBJ_STEP.MAIN) return;

        //登録済みチェック
        if (IsAddedListHitCol(col) == true) return;

        //有効チェック
        if (SkillManager.IsColliderValidSkill(gameObject, col) == false) return;

        //登録
        m_HitColList.Add(col);
    }

    /*---------------------------------
     * function
     * --------------------------------*/
    //衝突判定が投げたリストに登録されているかどうかの確認
    private bool IsAddedListHitCol(Collider2D hitCol)
    {
        //すでに登録されている場合
        foreach (Collider2D col in m_HitColList)
        {
            // Matches by instance ID, so a collider that stays in contact across frames is
            // recorded only once per cycle.
            if (col.GetInstanceID() == hitCol.GetInstanceID()) return true;
        }
        return false;
    }
}
