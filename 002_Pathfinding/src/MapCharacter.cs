/*
 * Drives one map character (player, enemy, NPC, summon or minion). Start fetches the singleton
 * managers and runs Init, an outside caller then runs LoadCharacter with a CharacterState, and
 * Update waits until both have finished. In a normal frame, AI thinking picks a command slot
 * through SetCommand, Update_State ticks the timers, Update_Cmd turns m_ExecCmdIndex into
 * m_ExecSkillID or a chase, and Update_Action runs the MAPCHAR_ACTION state machine. Every move
 * goes through the MoveTarget object that AIDestinationSetter follows, while ExecSearchPath and
 * ExecMovePath switch the A* agent's canSearch and canMove. HP and MP changes are clamped against
 * CharacterManager maxima.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Pathfinding;

public class MapCharacter : MonoBehaviour {
    public bool IsEndInit { get { return m_IsEndInit; } }
    public bool IsEndLoad { get { return m_IsEndLoad; } }
    public float SearchRadius { get { return m_SearchRadius; } }
    public Common.CharacterState LocalState { get { return m_LocalState; } }
    public Common.DEFINE.MAPCHAR_DIR Dir { get { return m_LocalState.dir; } }
    public Common.DEFINE.MAPCHAR_TYPE CharType { get { return m_LocalState.charType; } set { m_LocalState.charType = value; } }
    public Common.DEFINE.MAPCHAR_SUBTYPE CharSubType { get { return m_LocalState.charSubType; } set { m_LocalState.charSubType = value; } }
    public List<int> ElitePropList { get { return m_LocalState.elitePropertyList; } set { m_LocalState.elitePropertyList = value; } }
    public SpriteRenderer CharSprite { get { return m_CharSprite; } }
    public GameObject _CharShadow { get { return CharShadow; } }
    public Common.DEFINE.MAPCHAR_ACTION Action { get { return m_Action; } }
    public GameObject AccesingNPCObj { get { return m_AccessingNPCObj; } }
    public CharacterAccessMenu AccessMenu { get { return m_AccessMenu; } }
    public List<Common.NPC_Menu> NPCMenuList { get { return m_NPCMenuList; } set { m_NPCMenuList = value; } }
    public int NPCMenuListCount { get { return m_NPCMenuList.Count; } }
    public GameObject ParentCharObj { get { return m_ParentCharObj; } set { m_ParentCharObj = value; } }
    public float ReturnTownCastTime { get { return m_ReturnTownCastTime; } }
    public bool IsSkillMoveMode { get { return m_IsSkillMoveMode; } }

    // 定数
    private const float AI_THINKING_DELAY = 1f;
    /// <summary>
    /// Minimum gap in seconds between voices started by PlayGameVoice. A caller can skip the gap by
    /// passing isIgnoreDelay.
    /// </summary>
    private const float PLAY_GAMEVOICE_DELAY = 0.5f;

    // マネージャ
    private GameManager GameMng;
    private MapManager MapMng;
    private CharacterManager CharMng;
    private ParamManager ParamMng;
    private SkillManager SkillMng;
    private BattleEffectManager BattleEftMng;
    private AnimationManager AnimMng;
    private UIManager UIMng;
    private ItemManager ItemMng;
    private AdvDirectManager AdvMng;
    private AudioManager AudioMng;

    // コンポーネント関連
    [SerializeField] private GameObject MoveTargetPrefab = null; // 移動ターゲットのプレハブ
    /// <summary>
    /// Instance of MoveTargetPrefab created in LoadCharacter. AIDestinationSetter.target points at
    /// it, so moving this transform is how every path destination is chosen. ExecDestroy destroys
    /// it together with the character.
    /// </summary>
    private GameObject MoveTarget = null;
    private AIDestinationSetter AIDestinationSetter;
    private IAstarAI AstarAI;
    private Seeker Seeker;
    private SimpleAnimator SimpleAnimator;
    [SerializeField] private AnimationClip CurrentClip = null;

    // 制御関連
    private bool m_IsEndInit;
    private bool m_IsEndLoad;
    private GameObject m_SkillTarget;
    /// <summary>
    /// Guards that stop either coroutine from running twice at once. ExecMovePath also spins while
    /// the search flag is set. SetKnockBackMode clears both flags so a waiting coroutine cannot go
    /// on to start a move.
    /// </summary>
    private bool m_IsRunningExecSearchPath;
    private bool m_IsRunningExecMovePath;
    /// <summary>
    /// Counts up in Update_State while the character is not moving. IsAIMoveDelayCompleted compares
    /// it to the character's move-delay parameter, and every AI move order resets it to 0.
    /// </summary>
    private float m_AIMoveDelay; // メインのディレイ（処理をまわす）
    /// <summary>
    /// Counts down in Update_State. When it reaches 0, Update_AIThinking rerolls it to a value
    /// between 0.75 and 1.25 seconds and picks a new command slot.
    /// </summary>
    private float m_AIThinkingDelay; // サブのディレイ（[sec]ごとにコマンド選択）
    private float m_SkillDelay; // スキル有効のディレイ
    /// <summary>
    /// Seconds of hit stun left. While it is positive, IsConfirmDamage keeps the character in
    /// DAMAGE. Once it runs out, Update_Action also ends any knockback.
    /// </summary>
    private float m_RigorTime; // 硬直タイム
    /// <summary>
    /// Only counts down after m_RigorTime has reached 0. The 0.15 s set by SetRigorInvincibleTime
    /// therefore starts when the stun ends, not when it begins.
    /// </summary>
    private float m_RigorInvincibleTime; // 硬直後の無敵タイム
    private float m_AutoRecoveryTime_HP; // 自動回復の[sec]ディレイ
    private float m_AutoRecoveryTime_MP; // 自動回復の[sec]ディレイ
    private float m_PlayGameVoiceDelay; // ゲーム中ボイスのディレイ
    private float m_SkillErrorSEDelay; // スキル失敗SEのディレイ
    /// <summary>
    /// -1 means the animation is not paused. PauseAnim stores the playing speed here before setting
    /// the speed to 0, and ResumeAnim restores it and resets this to -1.
    /// </summary>
    private double m_PausedAnimSpeed = -1; // アニメ一時停止してたときに適用するアニメスピード
    /// <summary>
    /// -1 means no slot has been chosen. AISelectCmdIndex sets it; that method returns -1 only when
    /// the command list holds no SKILL command at all.
    /// </summary>
    private int m_AISelectCmdIndex = -1; // 処理をまわしたときに確定したコマンド配列番号
    /// <summary>
    /// Slot handed from SetCommand to Update_Cmd. Update_Cmd resets it to -1 as soon as it reads
    /// it, so each accepted command is acted on at most once.
    /// </summary>
    private int m_ExecCmdIndex = -1; // 移動中確定のコマンド配列番号
    /// <summary>
    /// Point the pending command aims at. CheckSkillRange also uses it when there is no
    /// m_SkillTarget, and SetSkillMoveMode uses it as the charge or teleport reference.
    /// </summary>
    private Vector2 m_ExecCmdPos = Vector2.zero; // 確定のコマンドを使用する座標
    /// <summary>
    /// Skill waiting to fire. Update_Cmd sets it, and Update_Action consumes it (resetting it to
    /// -1) once IsConfirmSkill passes.
    /// </summary>
    private int m_ExecSkillID = -1;
    private string m_SkillAnimName = string.Empty;
    private double m_AnimSpeed;
    /// <summary>
    /// Position at the end of the last LateUpdate. Update_Dir compares it with the current position
    /// to face the way the character walked, and LateUpdate uses it to measure the player's walked
    /// distance.
    /// </summary>
    private Vector2 m_PrevPos; // 前の座標（アニメ切替えに利用）

    // ステータス関連
    [SerializeField] private GameObject Player = null;
    /// <summary>
    /// Radius used by every SearchTarget check in this class. Update_State overwrites it every
    /// frame from CharacterManager, so the serialized value only matters before loading and for the
    /// editor gizmo.
    /// </summary>
    [SerializeField] private float m_SearchRadius; // 索敵範囲の半径
    /// <summary>
    /// Holds HP, MP, direction, commands and buffs. LoadCharacter replaces it with the passed
    /// state, and Update_State writes the transform position back into pos_x and pos_y every frame.
    /// </summary>
    [SerializeField] private Common.CharacterState m_LocalState;
    [SerializeField] private SpriteRenderer m_CharSprite;
    [SerializeField] private GameObject CharShadow = null;
    [SerializeField] private BoxCollider2D HitCollider = null;
    [SerializeField] private BoxCollider2D MouseCollider = null;
    [SerializeField] private Common.DEFINE.MAPCHAR_ACTION m_Action; // アクション状態

    // 表示物関連
    [SerializeField] private GameObject ValueTextPrefab = null;
    [SerializeField] private GameObject ValueCanvas;
    [SerializeField] private GameObject HPGaugeCanvas;
    [SerializeField] private AssetBundle AnimationBundle;
    [SerializeField] private GameObject TrackingItemObj;
    [SerializeField] private GameObject TrackingNPCObj;
    /// <summary>
    /// Update_AccessNPC sets this when a menu opens. Other characters read it from the player
    /// through IsAccessPlayerInMe, which freezes the NPC being talked to. EndAccessNPC clears it.
    /// </summary>
    [SerializeField] private GameObject m_AccessingNPCObj; // アクセス中のNPCオブジェクト
    [SerializeField] private CharacterAccessMenu m_AccessMenu = null;
    [SerializeField] private List<Common.NPC_Menu> m_NPCMenuList = null;
    /// <summary>
    /// For minions, this is the elite that spawned them. While that elite is alive and no target is
    /// found, the minion wanders within one unit of it on each axis.
    /// </summary>
    [SerializeField] private GameObject m_ParentCharObj; // 納品依頼の依頼者

    // 帰還の巻物関連
    private float m_ReturnTownCastTime = 0;

    // スキル特殊
    private bool m_IsSkillMoveMode; // 突撃・テレポートを実行するモード
    /// <summary>
    /// While this is true, AI thinking is skipped, both path coroutines abort, and Update_State
    /// sets the agent speed to a fixed 7.
    /// </summary>
    private bool m_IsKnockBackMode; // ノックバックモード
    /// <summary>
    /// Agent speed used while m_IsSkillMoveMode is set. It is read from the skill's secondary value
    /// when the skill fires.
    /// </summary>
    private float m_SkillMoveSpeed; // スキル特殊で発動中のスピード

    // その他
    public float SummonLifeTime = 0; // 召喚獣の残り時間
    /// <summary>
    /// Ensures LoadCharacter calls LoadBuffEffect only the first time it runs on this component.
    /// </summary>
    private bool m_IsLoadedBuffEft; // バフ事前ロード行った

    // 2022/5/6追加 クエストの納品先のシンボル
    float updateQuestSymbolDelay = 0;
    [SerializeField] Image questSymbolSprite = null;
    [SerializeField] Image miniMapQuestSymbolSprite = null;

    // 2022/6/5追加 ボス敵フラグ
    public bool IsBossEnemy = false;

    // 2022/6/30追加 ヒットスキルの影響を受けた（一度だけフラグ）
    public bool IsHitSkill = false;

    /// <summary>
    /// Draws a wire sphere in the editor showing m_SearchRadius around the character.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, m_SearchRadius);
    }

    /// <summary>
    /// Caches the singleton managers before starting Init. Every Update path relies on them, and
    /// Update does nothing until Init sets m_IsEndInit.
    /// </summary>
    private void Start() {
        GameMng = SingletonMonoBehaviour<GameManager>.Instance;
        MapMng = SingletonMonoBehaviour<MapManager>.Instance;
        CharMng = SingletonMonoBehaviour<CharacterManager>.Instance;
        ParamMng = SingletonMonoBehaviour<ParamManager>.Instance;
        SkillMng = SingletonMonoBehaviour<SkillManager>.Instance;
        BattleEftMng = SingletonMonoBehaviour<BattleEffectManager>.Instance;
        AnimMng = SingletonMonoBehaviour<AnimationManager>.Instance;
        UIMng = SingletonMonoBehaviour<UIManager>.Instance;
        ItemMng = SingletonMonoBehaviour<ItemManager>.Instance;
        AdvMng = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        AudioMng = SingletonMonoBehaviour<AudioManager>.Instance;
        StartCoroutine(Init());
    }

    /// <summary>
    /// 初期化(Instantiateされたときに呼ばれる)
    /// </summary>
    private IEnumerator Init() {
        // 初期化しとく
        m_LocalState = new Common.CharacterState();
        // Placeholder state: one empty NONE command in slot 0, id and map id -1, and 1 HP and 1
        // MP. Code that reads m_LocalState before LoadCharacter therefore finds defined values;
        // LoadCharacter later replaces the whole state.
        m_LocalState.cmdList = new List<Common.Command>();
        Common.Command cmd = new Common.Command();
        cmd.Type = Common.DEFINE.CMD_TYPE.NONE;
        cmd.id = -1;
        cmd.CurrentRecastTime = 0;
        m_LocalState.cmdList.Add(cmd);
        m_LocalState.id = -1;
        m_LocalState.map_id = -1;
        m_LocalState.charType = Common.DEFINE.MAPCHAR_TYPE.NONE;
        m_LocalState.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.NONE;
        m_LocalState.dir = Common.DEFINE.MAPCHAR_DIR.U;
        m_LocalState.pos_x = -1;
        m_LocalState.pos_y = -1;
        m_LocalState.nowHP = 1;
        m_LocalState.nowMP = 1;

        // コンポーネントをとってくる
        AIDestinationSetter = GetComponent<AIDestinationSetter>();
        while (AIDestinationSetter == null) {
            yield return new WaitForEndOfFrame();
        }
        AstarAI = GetComponent<IAstarAI>();
        while (AstarAI == null) {
            yield return new WaitForEndOfFrame();
        }
        // A speed of 0 keeps the A* agent still until Update_State sets the real move speed after
        // loading.
        AstarAI.maxSpeed = 0;
        Seeker = GetComponent<Seeker>();
        while (Seeker == null) {
            yield return new WaitForEndOfFrame();
        }
        SimpleAnimator = m_CharSprite.gameObject.GetComponent<SimpleAnimator>();
        while (SimpleAnimator == null) {
            yield return new WaitForEndOfFrame();
        }
        // Seeds m_PrevPos so the first Update_Dir and the first walked-distance measurement start
        // from the spawn point.
        m_PrevPos = transform.position;

        m_IsEndInit = true;
    }

    /// <summary>
    /// キャラクターをロードする
    /// </summary>
    /// <param name="charState"></param>
    public IEnumerator LoadCharacter(Common.CharacterState charState) {
        // Clearing the flag stops Update while the character is being reloaded. If the parameter
        // lookup below fails, the object is destroyed and the flag stays false.
        m_IsEndLoad = false;

        // 情報を読み込む
        m_LocalState = charState;

        // Every size, shadow offset, collider size and animation speed applied below comes from
        // this per-id parameter row.
        Data_Character.Param param = ParamMng.GetCharacterParam(m_LocalState.id);
        if(param == null) {
            Destroy(gameObject);
            yield break;
        }

        // 見た目を調整する
        Vector3 pos; Vector3 scale;

        // 移動ターゲットを呼び出す
        string moveTargetParentName = "MoveTargets";
        var moveTargetParentObj = GameObject.Find(moveTargetParentName);
        // At most one MoveTarget is created per character, and only when a scene object named
        // MoveTargets exists. It starts on the character so the agent has nothing to walk to, is
        // named after this object and is given this CharType.
        if (this.MoveTarget == null && moveTargetParentObj != null) {
            this.MoveTarget = Instantiate(MoveTargetPrefab, moveTargetParentObj.transform);
            while (this.MoveTarget == null) {
                yield return new WaitForEndOfFrame();
            }
            this.MoveTarget.transform.position = this.transform.position;
            this.MoveTarget.name = "MoveTarget_" + this.gameObject.name;
            this.MoveTarget.GetComponent<MoveTarget>().m_CharType = this.CharType;
        }

        pos = transform.position;
        // The saved position is applied only when both coordinates are greater than 0. For
        // example, pos_x 3.2 with pos_y 0 leaves the object where it already is.
        if (charState.pos_x > 0 && charState.pos_y > 0) {
            pos.x = charState.pos_x;
            pos.y = charState.pos_y;
        }
        transform.position = pos;

        if(m_CharSprite != null) {
            scale = m_CharSprite.transform.localScale;
            scale.x = (float)(param.scale_x);
            scale.y = (float)(param.scale_y);
            m_CharSprite.transform.localScale = scale;
        }
        
        if(CharShadow != null) {
            pos = CharShadow.transform.localPosition;
            pos.y = (float)(param.shadowPos_y);
            CharShadow.transform.localPosition = pos;

            scale = CharShadow.transform.localScale;
            scale.x = (float)(param.shadowScale_x);
            scale.y = (float)(param.shadowScale_y);
            CharShadow.transform.localScale = scale;
        }

        // アクション状態をIDLEにする
        m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;

        // The mouse area is 2.5 times the hit box on each axis. For example, a 0.4 by 0.6 hit box
        // gives a 1.0 by 1.5 mouse collider.
        Vector2 colliderSize = new Vector2(param.colliderSize_x, param.colliderSize_y);
        
        if(HitCollider != null) {
            HitCollider.size = colliderSize;
        }
        if(MouseCollider != null) {
            MouseCollider.size = colliderSize * 2.5f;
        }

        // エリート敵のときは敵をスポーンさせる
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY &&
            CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {

            // An elite first plays its effect and waits for it to finish. It then spawns minions:
            // Random.Range with int bounds excludes its upper bound, so min 2 and max + 1 = 4 give
            // 2 or 3 minions, and id 1500 always gets exactly 2.
            int effect_id = CharMng.GetEliteEffectID(m_LocalState);
            Vector3 effect_scale = CharMng.GetEffectScale(m_LocalState);
            yield return StartCoroutine(BattleEftMng.PlayEffect(effect_id, CharShadow.transform.localPosition, effect_scale, gameObject));

            int min = 2; int max = 3;
            int minionCount = UnityEngine.Random.Range(min, max + 1);
            if(m_LocalState.id == 1500) {
                minionCount = 2;
            }

            for (int i = 0; i < minionCount; i++) {
                // Picks a direction value from 0 through (int)DR inclusive, which gives a random
                // facing for each minion.
                Common.DEFINE.MAPCHAR_DIR dir = (Common.DEFINE.MAPCHAR_DIR)UnityEngine.Random.Range(0, (int)Common.DEFINE.MAPCHAR_DIR.DR + 1);
                Vector2 minionPos = Vector2.zero;
                // Makes up to 256 tries to find an obstacle-free spot within 0.5 of the elite on
                // each axis. If every try hits an obstacle, the last random point is used anyway.
                for(int j = 0; j < 256; j++) {
                    minionPos = transform.position;
                    minionPos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
                    minionPos.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                    if(MapMng.IsHitMapObstacle(minionPos) == false) {
                        break;
                    }
                }

                Common.DEFINE.GAME_DIFF gameDiff = GameMng.GameDiff;
                // The minion reuses the elite's id and map id and is loaded with this object
                // passed in. Yielding on LoadEnemy makes each minion finish loading before the
                // next one starts.
                var enemyState = CharMng.CreateEnemyState(gameDiff, m_LocalState.id, m_LocalState.map_id, -1, minionPos, dir);
                enemyState.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.MINION;
                yield return CharMng.LoadEnemy(enemyState, gameObject);
            }
        }

        // NPCスライムの場合
        if(m_LocalState.id == 1500 &&
            CharType == Common.DEFINE.MAPCHAR_TYPE.NPC) {

            int effect_id = CharMng.GetEliteEffectID(m_LocalState);
            Vector3 effect_scale = CharMng.GetEffectScale(m_LocalState);
            yield return StartCoroutine(BattleEftMng.PlayEffect(effect_id, CharShadow.transform.localPosition, effect_scale, gameObject));
        }

        // 簡易タウンから出発の看板の場合
        if (m_LocalState.id == 1004) {
            int effect_id = 7001;
            Vector3 effect_scale = CharMng.GetEffectScale(m_LocalState);
            yield return StartCoroutine(BattleEftMng.PlayEffect(effect_id, CharShadow.transform.localPosition, effect_scale, gameObject));
        }

        // 移動AI周り
        if (!CharMng.IsPlayerMinion(m_LocalState)) {
            if (AIDestinationSetter != null) {
                AIDestinationSetter.target = MoveTarget.transform;
                this.ClearPathMove();
            }
        } else {
            // プレイヤーの召喚獣の場合はフリー移動にしとく
            AIDestinationSetter.enabled = false;
            Seeker.enabled = false;
            if(GetComponent<AILerp>() != null) {
                GetComponent<AILerp>().enabled = false;
            }
        }

        // アニメーション速度
        m_AnimSpeed = param.animSpeed;

        // プレイヤーゲームオブジェクトの参照を取ってくる
        Player = CharMng.GetPlayerObject();

        // 移動開始までのディレイを設定する
        m_AIMoveDelay = UnityEngine.Random.Range(0f, CharMng.GetCharParam_MoveDelay(m_LocalState, false));

        // アニメーションが使用可能になるまで待つ
        while (!AnimMng.IsCreatedCharAnimList()) {
            yield return new WaitForEndOfFrame();
        }

        // アニメーションをセット
        if(AnimationBundle == null) {
            AnimationBundle = AnimMng.GetCharAnimBundle(charState.id);
        }
        if(CurrentClip != null) {
            CurrentClip = null;
        }

        // アニメーションを再生
        string spriteName = CharMng.GetSpriteName(charState.id);
        // A sprite name of "NONE" marks characters without animation. For them the wait is
        // skipped, because CurrentClip would never be set.
        if(spriteName != "NONE" && SimpleAnimator != null) {
            Update_Anim();

            while(CurrentClip == null) {
                yield return new WaitForEndOfFrame();
            }
        }

        // バフをかける
        foreach(Common.BuffState buffState in charState.buffStateList) {
            this.CharMng.PlayBuffEffect(buffState.effect_id, this);
        }

        // 自動回復のディレイを設定する
        m_AutoRecoveryTime_HP = 6.5f;
        m_AutoRecoveryTime_MP = 6.5f;

        if(m_IsLoadedBuffEft == false) {
            CharMng.LoadBuffEffect(this);
            m_IsLoadedBuffEft = true;
        }

        // 学習の深淵なら全回復しとく
        if (m_LocalState.id == 8000) {
            // SetNowHP clamps to the maximum HP, so 999999 simply means a full heal. For example,
            // a max HP of 800 gives 800.
            SetNowHP(999999);
        }

        // ボスならフラグあげとく
        if(m_LocalState.charType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
            if(param.isBoss == true) {
                IsBossEnemy = true;
            }
        }

        m_IsEndLoad = true;
    }

    /// <summary>
    /// 更新関数
    /// </summary>
    private void Update() {
        // Nothing runs until both Init and LoadCharacter have finished. During a return-to-town
        // map change the character stops updating entirely.
        if (!m_IsEndInit) { return; }
        if (!m_IsEndLoad) { return; }

        // マップチェンジ中
        if (MapMng.IsCastReturnTown) {
            return;
        }

        // ゲームフェイズごとに処理を変更する
        if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.UI_START ||
            GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.UI_MAIN ||
            GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.UI_END) {

            bool isPause = false;
            // Only costume change, rest and the inventory's storage mode force characters into
            // IDLE. Every UI step still turns off canMove below.
            switch(UIMng.UIMode) {
                case Common.DEFINE.UI_MODE.COSTUME_CHANGE: 
                case Common.DEFINE.UI_MODE.REST:
                    isPause = true;
                    break;
                case Common.DEFINE.UI_MODE.INVENTORY:
                    if(UIMng.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.STORAGE) {
                        isPause = true;
                    }
                    break;
            }

            if(isPause) {
                // 移動中なら移動中止
                if (m_Action == Common.DEFINE.MAPCHAR_ACTION.MOVE) {
                    ClearPathMove();
                }

                // 死んでなかったらIDLEにしとく
                if (m_Action != Common.DEFINE.MAPCHAR_ACTION.DEAD) {
                    m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
                }

                // スキル特殊でドタドタしてたら通常移動に戻しとく
                if(m_IsSkillMoveMode) {
                    EndSkillMoveMode();
                }
            }

            AstarAI.canMove = false; // ここでは動けない

            Update_Anim(); // アニメ更新されるようにしとく

        } else if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_START ||
            GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN ||
            GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_END) {
           

            // 移動中なら移動中止
            if (m_Action == Common.DEFINE.MAPCHAR_ACTION.MOVE) {
                // During ADV steps every character drops movement, knockback and skill movement,
                // and goes IDLE unless dead. Only enemies, NPCs that are not ADV actors, and the
                // normal player during ADV_START keep their animation updated.
                ClearPathMove();
            }

            // ノックバック中なら移動中止
            if (m_IsKnockBackMode) {
                EndKnockBackMode();
            }

            // スキル特殊でドタドタしてたら通常移動に戻しとく
            if (m_IsSkillMoveMode) {
                EndSkillMoveMode();
            }

            // 死んでなかったらIDLEにしとく
            if (m_Action != Common.DEFINE.MAPCHAR_ACTION.DEAD) {
                m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
            }

            // ストーリー映像の場合のみ、アニメーション更新しとく
            if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_START &&
                CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
                CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
                Update_Anim();
            }

            // 敵キャラクターはアニメーション更新する
            if (CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
                Update_Anim();
            }

            // ADVで操作できないNPCは動かす
            if(CharType == Common.DEFINE.MAPCHAR_TYPE.NPC &&
                CharSubType != Common.DEFINE.MAPCHAR_SUBTYPE.ADV) {
                Update_Anim();
            }

            // The action was just forced to IDLE (or is DEAD), so this only reapplies the current
            // direction and its sprite flip.
            Update_Dir();

        } else if(IsAccessPlayerInMe() == true) {

            // プレイヤーがNPCにアクセス中は動けない
            if(m_Action != Common.DEFINE.MAPCHAR_ACTION.IDLE) {
                // While the player talks to this NPC, any action other than IDLE is ended along
                // with its path.
                ClearPathMove();
                m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
            }

            Update_Anim();
        } else if(CharMng.GetBuffValue(m_LocalState, Common.DEFINE.BUFF_TYPE.FROZEN) > 0 ||
            CharMng.GetBuffValue(m_LocalState, Common.DEFINE.BUFF_TYPE.STUN) > 0) {

            // Frozen or stunned: the path is dropped and DAMAGE is set once. Buffs keep ticking so
            // the status can run out and release the character.
            AstarAI.canMove = false;

            if(m_Action != Common.DEFINE.MAPCHAR_ACTION.DAMAGE) {
                ClearPathMove();
                m_Action = Common.DEFINE.MAPCHAR_ACTION.DAMAGE;
            }

            // スキル特殊でドタドタしてたら通常移動に戻しとく
            if (m_IsSkillMoveMode) {
                EndSkillMoveMode();
            }

            Update_Anim();
            Update_Buff();
        } else {

            // Order matters. A command chosen by Update_AIThinking is read by Update_Cmd in the
            // same frame, and Update_Action fires it. Update_Anim runs after Update_Action and
            // Update_Dir so the clip matches this frame's action and facing.
            Update_AIThinking();
            Update_State();
            Update_Cmd();
            Update_Action();
            Update_Dir();
            Update_Anim();
            Update_AccessNPC();
            Update_AccessItem();
            Update_Buff();

        }

    }

    /// <summary>
    /// アップデート後関数
    /// </summary>
    private void LateUpdate() {
        if (!m_IsEndInit) { return; }
        if (!m_IsEndLoad) { return; }

        float distance;
        // Only the player adds to the walked-distance statistic, and only in GAME_MAIN. The
        // distance is measured from m_PrevPos before that field is overwritten below; for example,
        // a measured 1.0 adds 0.9.
        if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAIN &&
            CharMng.IsPlayer(m_LocalState)) {
            // 歩いた距離を算出
            distance = MapMng.PosToDistance(this.transform.position, m_PrevPos);
            // ちょっとだけ補正しとく
            distance *= 0.9f;
            // 歩いた距離を加算
            GameMng.PlayingState.moveDistance += distance;
        }

        Update_QuestSymbol();

        // m_PrevPos is stored before LateUpdate_PosFix runs. Any overlap nudges made below
        // therefore count as movement in the next frame's facing and distance checks.
        m_PrevPos = transform.position;
        LateUpdate_PosFix();

        Vector3 pos = transform.position;
        // Z is reassigned from CharacterManager by character id after all of this frame's position
        // changes.
        pos.z = CharMng.GetZPosition(m_LocalState.id);
        transform.position = pos;

        // Adding 0 reapplies the HP and MP clamps every frame. For example, if max HP drops from
        // 300 to 250 while HP is 280, HP becomes 250. No damage statistic is recorded, because
        // only values of -1 or lower count.
        CalcNowHP(0); CalcNowMP(0);
    }

    /// <summary>
    /// AI思考更新
    /// </summary>
    private void Update_AIThinking() {
        // The normal player is driven by input rather than here. Knockback also suspends thinking
        // until it ends.
        if(m_LocalState.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
            m_LocalState.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
            return;
        }

        if (m_IsKnockBackMode) {
            return;
        }

        /* 有効コマンド番号を決める */
        if (m_AIThinkingDelay <= 0) {
            m_AIThinkingDelay = UnityEngine.Random.Range(0.75f, 1.25f);

            // The slot chosen here stays in m_AISelectCmdIndex between rerolls. Every branch below
            // reads it each frame, not only on reroll frames.
            m_AISelectCmdIndex = AISelectCmdIndex();
        }

        /* プレイヤーの召喚獣の行動 */
        if(CharMng.IsPlayerMinion(m_LocalState) && m_AISelectCmdIndex != -1) {
            bool IsNormalAtk = false;
            bool IsHeal = false;
            bool IsBuff = false;

            int skill_id = LocalState.cmdList[m_AISelectCmdIndex].id;
            Common.DEFINE.SKILL_TYPE skillType = SkillMng.GetSkillType(skill_id);
            switch(skillType) {

                case Common.DEFINE.SKILL_TYPE.MINION_SHOT_NORMAL:
                    IsNormalAtk = true;
                    break;

                case Common.DEFINE.SKILL_TYPE.MINION_HEAL_HP:
                case Common.DEFINE.SKILL_TYPE.MINION_HEAL_MP:
                    IsHeal = true;
                    break;

                case Common.DEFINE.SKILL_TYPE.MINION_BUFF_ATK_MATK_UP:
                case Common.DEFINE.SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP:
                case Common.DEFINE.SKILL_TYPE.MINION_BUFF_MOVESPEED_UP:
                    IsBuff = true;
                    break;
            }

            /* 通常攻撃系 */
            if(IsNormalAtk == true) {
                // Casts a 1 by 1 box along the facing direction, out to the search radius. The
                // last enemy among the hits becomes the target point; if no enemy is hit, no
                // command is set.
                bool IsHitMonster = false;
                var selfPos = (Vector2)this.transform.position;
                var size = new Vector2(1f, 1f);
                var radius = m_SearchRadius;
                var degree = MapMng.CharDirToDegree(m_LocalState.dir);
                var targetPos = MapMng.DegreeAndDistanceToPos(selfPos, degree, radius);
                var dir = (targetPos - selfPos).normalized;

                var hits = Physics2D.BoxCastAll(origin: selfPos, size: size, angle: degree, direction: dir, distance: radius);
                foreach(var hit in hits) {
                    if(hit.collider.tag != "Collider_CharHit") {
                        continue;
                    }

                    MapCharacter hitCharacter = hit.collider.GetComponentInParent<MapCharacter>();
                    if(hitCharacter == null) { continue; }
                    if(hitCharacter.CharType != Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
                        continue;
                    }

                    IsHitMonster = true;
                    targetPos = hitCharacter.transform.position;
                }

                if(IsHitMonster) {
                    SetCommand(m_AISelectCmdIndex, targetPos, false);
                }
            }

            /* 回復系 */
            if(IsHeal == true) {
                // rigorValue here is the player's HP or MP fraction. For example, 130 of 200 HP
                // gives 0.65 and casts the heal, while 131 gives 0.655 and does not.
                float rigorValue = 1.0f;
                Common.CharacterState playerState = GameMng.GetPlayerState();
                // HP回復の場合
                if (skillType == Common.DEFINE.SKILL_TYPE.MINION_HEAL_HP) {
                    float maxHP = CharMng.GetCharParam_MaxHP(playerState);
                    float nowHP = playerState.nowHP;
                    rigorValue = nowHP / maxHP;
                }
                // MP回復の場合
                else if (skillType == Common.DEFINE.SKILL_TYPE.MINION_HEAL_MP) {
                    float maxMP = CharMng.GetCharParam_MaxMP(playerState);
                    float nowMP = playerState.nowMP;
                    rigorValue = nowMP / maxMP;
                }

                if(rigorValue <= 0.65f) {
                    SetCommand(m_AISelectCmdIndex, transform.position, false);
                }
            }

            /* バフ系 */
            if (IsBuff == true) {
                // For paired buffs the larger stack count decides. For example, ATK_UP 2 and
                // MATK_UP 4 give 4, which is above 3, so no buff is cast; 3 or fewer stacks allow
                // a cast.
                int haveBuffCount = 0;
                Common.CharacterState playerState = GameMng.GetPlayerState();

                // 攻撃力アップの場合
                if(skillType == Common.DEFINE.SKILL_TYPE.MINION_BUFF_ATK_MATK_UP) {
                    haveBuffCount = CharMng.GetBuffCount(playerState, Common.DEFINE.BUFF_TYPE.ATK_UP);
                    int haveBuffCount2 = CharMng.GetBuffCount(playerState, Common.DEFINE.BUFF_TYPE.MATK_UP);
                    if(haveBuffCount2 > haveBuffCount) {
                        haveBuffCount = haveBuffCount2;
                    }
                }

                // 防御力アップの場合
                if(skillType == Common.DEFINE.SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP) {
                    haveBuffCount = CharMng.GetBuffCount(playerState, Common.DEFINE.BUFF_TYPE.DEF_UP);
                    int haveBuffCount2 = CharMng.GetBuffCount(playerState, Common.DEFINE.BUFF_TYPE.MDEF_UP);
                    if (haveBuffCount2 > haveBuffCount) {
                        haveBuffCount = haveBuffCount2;
                    }
                }

                // 移動速度アップの場合
                if(skillType == Common.DEFINE.SKILL_TYPE.MINION_BUFF_MOVESPEED_UP) {
                    haveBuffCount = CharMng.GetBuffCount(playerState, Common.DEFINE.BUFF_TYPE.MOVE_SPD_PERCENT_UP);
                }

                if(haveBuffCount <= 3) {
                    SetCommand(m_AISelectCmdIndex, transform.position, false);
                }
            }
        }

        /* 敵キャラの行動 */
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
            // デコイコールがあったらそっち優先で探索リセットしとく
            List<MapCharacter> decoys = CharMng.GetMapCharList(Common.DEFINE.MAPCHAR_TYPE.PLAYER, Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_DECOY);
            // Enemies prefer the first living decoy in range, then the player, and otherwise
            // wander. With a chosen slot they set a tracking command at the target. Without one,
            // they move once the found-target delay has elapsed.
            bool isFindDecoy = false;
            foreach (MapCharacter val in decoys) {
                if (CharMng.SearchTarget(gameObject, val.gameObject, m_SearchRadius) == true) {
                    if(val.Action != Common.DEFINE.MAPCHAR_ACTION.DEAD) {
                        isFindDecoy = true;
                        if (m_AISelectCmdIndex != -1) {
                            SetCommand(m_AISelectCmdIndex, val.transform.position, true);
                        }
                        else if (IsAIMoveDelayCompleted(true)) {
                            m_AIMoveDelay = 0;
                            SetMoveTarget(val.transform.position);
                        }
                        break;
                    }
                }
            }

            // プレイヤーが見つかる場合は移動命令
            if (isFindDecoy == false &&
                CharMng.SearchTarget(gameObject, Player, m_SearchRadius) == true) {
                // Reached only when no decoy was found. SetCommand may still reject the slot
                // (recast, skill delay), in which case this frame does nothing for the enemy.
                if(m_AISelectCmdIndex != -1) {
                    SetCommand(m_AISelectCmdIndex, Player.transform.position, true);
                }
                else if (IsAIMoveDelayCompleted(true)) {
                    m_AIMoveDelay = 0;
                    SetMoveTarget_AtPlayer();
                }
            }
            // プレイヤーが見つからない場合
            else {
                // 移動中でない場合
                if(m_Action != Common.DEFINE.MAPCHAR_ACTION.MOVE) {
                    // 小物の場合はボスと一緒に動く
                    if (IsAIMoveDelayCompleted(false)) {
                        // Wandering happens only while not already moving, and only after the
                        // no-target delay. Minions of a living elite stay within one unit of it on
                        // each axis; everyone else picks a point up to four units from itself.
                        m_AIMoveDelay = 0;
                        bool isExecMoveAtParent = false;
                        if(CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.MINION && ParentCharObj != null) {
                            MapCharacter mapChar = ParentCharObj.GetComponent<MapCharacter>();
                            if(mapChar.Action != Common.DEFINE.MAPCHAR_ACTION.DEAD) {
                                isExecMoveAtParent = true;
                            }
                        }
                        if (isExecMoveAtParent) {
                            SetMoveTarget_AtParent();
                        }
                        else {
                            SetMoveTarget_AtRandom();
                        }
                    }
                }
            }
        }

        /* プレイヤーの召喚獣の行動 */
        if(CharMng.IsPlayerSummon(m_LocalState)) {
            // 敵キャラが見つかる場合は移動命令
            List<MapCharacter> enemies = CharMng.GetMapCharList(Common.DEFINE.MAPCHAR_TYPE.ENEMY);
            // Summons go for the first enemy in range that has at least 1 HP. If none is found,
            // they wander around their own position when idle and the no-target delay has passed.
            bool isFindEnemy = false;
            foreach(MapCharacter val in enemies) {
                if (CharMng.SearchTarget(gameObject, val.gameObject, m_SearchRadius) == true) {
                    if(val.LocalState.nowHP >= 1) {
                        isFindEnemy = true;
                        if (m_AISelectCmdIndex != -1) {
                            SetCommand(m_AISelectCmdIndex, val.transform.position, true);
                        }
                        else if (IsAIMoveDelayCompleted(true)) {
                            m_AIMoveDelay = 0;
                            SetMoveTarget(val.transform.position);
                        }
                        break;
                    }
                }
            }

            // 見つからない場合はプレイヤーの周りを徘徊する
            if (m_Action != Common.DEFINE.MAPCHAR_ACTION.MOVE &&
                isFindEnemy == false &&
                IsAIMoveDelayCompleted(false)) {
                m_AIMoveDelay = 0;
                SetMoveTarget_AtRandom();
            }
        }

        /* NPCの行動 */
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.NPC) {
            // NPCs whose max speed is 0 never wander. This reads the speed that Update_State set
            // on the previous frame, since Update_State runs after this method.
            if(AstarAI.maxSpeed <= 0) {
                return;
            }
            if(IsAIMoveDelayCompleted(false)) {
                m_AIMoveDelay = 0;
                SetMoveTarget_AtRandom();
            }
        }
    }

    /// <summary>
    /// AI行動用のCmdIndexを算出する
    /// </summary>
    private int AISelectCmdIndex() {
        // Returns -1 when the list has no SKILL command. Otherwise it makes 32 random picks and
        // takes the first SKILL whose recast is over. If all 32 miss, it returns slot 0 whatever
        // that slot holds, and SetCommand's checks decide whether it can be used.
        int cmdIndex = -1;

        // まずスキルのコマンドを持っているか確認する
        bool isNoSkillCmd = true;
        foreach(var cmd in m_LocalState.cmdList) {
            if(cmd.Type == Common.DEFINE.CMD_TYPE.SKILL) {
                isNoSkillCmd = false;
                break;
            }
        }
        // スキルのコマンドがないなら処理を返す
        if(isNoSkillCmd) {
            return cmdIndex;
        }

        // ランダムにスキル使用試みる（32回）
        for (int i = 0; i < 32; i++) {
            int idx = UnityEngine.Random.Range(0, m_LocalState.cmdList.Count);
            var cmd = m_LocalState.cmdList[idx];
            // コマンドがスキルであったら乱数で使用を試みる
            if (cmd.Type == Common.DEFINE.CMD_TYPE.SKILL) {
                // コマンドがリキャストタイムになかったら乱数で使用を試みる
                if (m_LocalState.cmdList[idx].CurrentRecastTime <= 0f) {
                    cmdIndex = idx;
                    break;
                }
            }
        }

        if(cmdIndex == -1) {
            // 乱数ガチャ失敗してたらガチャなしでなんかしら入れとく
            cmdIndex = 0;
        }

        return cmdIndex;
    }

    /// <summary>
    /// プレイヤーの付近座標に移動AIターゲットを設定する
    /// </summary>
    private void SetMoveTarget_AtPlayer() {
        // Aims within 0.65 of the player on each axis, so chasers do not all converge on the exact
        // same point.
        Vector2 targetPos = Player.transform.position;
        targetPos.x += UnityEngine.Random.Range(-0.65f, 0.65f);
        targetPos.y += UnityEngine.Random.Range(-0.65f, 0.65f);
        this.SetMoveTarget(targetPos);
    }

    /// <summary>
    /// ランダムな座標に移動AIターゲットを設定する
    /// </summary>
    private void SetMoveTarget_AtRandom() {
        Vector2 targetPos = this.transform.position;
        // Random.Range with int arguments excludes the upper bound, so each axis shifts by a whole
        // number from -4 to 4. A result of 0,0 targets the current position.
        targetPos.x += UnityEngine.Random.Range(-4, 5);
        targetPos.y += UnityEngine.Random.Range(-4, 5);
        this.SetMoveTarget(targetPos);
    }

    /// <summary>
    /// 親キャラの付近座標に移動AIターゲットを設定する
    /// </summary>
    private void SetMoveTarget_AtParent() {
        Vector2 parentPos = ParentCharObj.transform.position;
        // Int Range again: offsets of -1, 0 or 1 on each axis around the parent.
        parentPos.x += UnityEngine.Random.Range(-1, 2);
        parentPos.y += UnityEngine.Random.Range(-1, 2);
        this.SetMoveTarget(parentPos);
    }

    /// <summary>
    /// 移動AIの動作ディレイが完了しているか
    /// </summary>
    /// <param name="isFindTarget"></param>
    /// <returns></returns>
    private bool IsAIMoveDelayCompleted(bool isFindTarget) {
        float delay = CharMng.GetCharParam_MoveDelay(m_LocalState, isFindTarget);
        // A delay of exactly -1 from CharacterManager disables this kind of AI movement. Otherwise
        // movement is allowed once the counted time reaches the delay; for example, delay 2.0
        // passes at 2.1 s of counted time.
        if (delay == -1f) {
            return false;
        }
        if (m_AIMoveDelay >= delay) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// クエストのシンボルをアップデートする
    /// </summary>
    private void Update_QuestSymbol() {
        // Both images must be assigned. The check runs from LateUpdate at most every 0.15 s, and
        // enabled is written only when the wanted state differs from the current one.
        if(questSymbolSprite == null ||
            miniMapQuestSymbolSprite == null) {
            return;
        }

        updateQuestSymbolDelay -= Time.deltaTime;
        if(updateQuestSymbolDelay <= 0) {
            updateQuestSymbolDelay = 0.15f;

            bool isEnableSymbol = CheckQuestSymbol();
            if(isEnableSymbol) {
                if(questSymbolSprite.enabled == false) {
                    questSymbolSprite.enabled = true;
                }
                if(miniMapQuestSymbolSprite.enabled == false) {
                    miniMapQuestSymbolSprite.enabled = true;
                }
            }
            else {
                if (questSymbolSprite.enabled == true) {
                    questSymbolSprite.enabled = false;
                }
                if (miniMapQuestSymbolSprite.enabled == true) {
                    miniMapQuestSymbolSprite.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// ステートをアップデートする
    /// </summary>
    private void Update_State() {
        // プレイヤーが死んでるときはなにもしない
        if (GameMng.IsPlayerDead()) {
            // While the player is dead, no timer of any character advances, and position
            // write-back and auto recovery stop as well.
            return;
        }

        // Counts up only while not moving and only from a non-negative value.
        if (m_Action != Common.DEFINE.MAPCHAR_ACTION.MOVE &&
            m_AIMoveDelay >= 0) {
            m_AIMoveDelay += Time.deltaTime;
        }
        if(m_SkillDelay > 0) {
            m_SkillDelay -= Time.deltaTime;
        }
        if (m_AIThinkingDelay > 0) {
            m_AIThinkingDelay -= Time.deltaTime;
        }
        if (m_RigorTime > 0) {
            m_RigorTime -= Time.deltaTime;
        }
        if(m_RigorInvincibleTime > 0 &&
            m_RigorTime <= 0) {
            m_RigorInvincibleTime -= Time.deltaTime;
        }
        if (m_AutoRecoveryTime_HP > 0) {
            m_AutoRecoveryTime_HP -= Time.deltaTime;
        }
        if (m_AutoRecoveryTime_MP > 0) {
            m_AutoRecoveryTime_MP -= Time.deltaTime;
        }
        if (m_PlayGameVoiceDelay > 0) {
            m_PlayGameVoiceDelay -= Time.deltaTime;
        }
        if (m_SkillErrorSEDelay > 0) {
            m_SkillErrorSEDelay -= Time.deltaTime;
        }
        // アイテムを使ったときのリキャストタイム
        if (m_LocalState.itemRecastTime > 0) {
            m_LocalState.itemRecastTime -= Time.deltaTime;
        }

        // プレイヤーの召喚獣の生存時間を動かす
        if(CharMng.IsPlayerSummon(m_LocalState)) {
            SummonLifeTime -= Time.deltaTime;
        }

        // コマンドのリキャストタイムの時間を経過させる
        for (int i = 0; i < m_LocalState.cmdList.Count; i++) {
            var cmd = m_LocalState.cmdList[i];
            if (cmd.Type != Common.DEFINE.CMD_TYPE.NONE && cmd.id != -1) {
                if (cmd.Type == Common.DEFINE.CMD_TYPE.SKILL && cmd.CurrentRecastTime > 0) {
                    cmd.CurrentRecastTime -= Time.deltaTime;
                }
                // アイテムの場合はアイテムと同時に進行
                else if(cmd.Type == Common.DEFINE.CMD_TYPE.ITEM) {
                    cmd.CurrentRecastTime = m_LocalState.itemRecastTime;
                }
            }
            m_LocalState.cmdList[i] = cmd;
        }

        // 移動速度の設定する
        if (m_IsSkillMoveMode) {
            AstarAI.maxSpeed = m_SkillMoveSpeed;
        }
        else if(m_IsKnockBackMode) {
            AstarAI.maxSpeed = 7.0f;
        }
        else {
            AstarAI.maxSpeed = CharMng.GetCharParam_MoveSpeed(m_LocalState, true);
        }

        // 索敵範囲を動的に変更できるようにしとく
        m_SearchRadius = CharMng.GetCharParam_SearchRadius(m_LocalState);

        // 相手の猛攻とか喰らってたら索敵範囲広く
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY &&
            IsHitSkill == true) {
            m_SearchRadius *= 3.0f;
        }

        // 生きていたらHPやMPを自動回復させる
        if (m_LocalState.nowHP > 0) {
            // Every 6.5 s, a living normal player regains 4% of max HP (at least 1) unless
            // poisoned. Everyone else gets 0 but the timer still resets. For example, max HP 200
            // gives 8, and max HP 20 gives 0.8, which is raised to 1.
            float autoRecovery = 0f;

            // HP回復のディレイが0以下なら
            if (m_AutoRecoveryTime_HP <= 0) {
                if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
                    CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL &&
                    CharMng.GetBuffValue(m_LocalState, Common.DEFINE.BUFF_TYPE.POISON) <= 0) {
                    autoRecovery = (float)CharMng.GetCharParam_MaxHP(m_LocalState) * 0.04f;
                    if(autoRecovery < 1) {
                        autoRecovery = 1;
                    }
                }
                else {
                    autoRecovery = 0;
                }
                CalcNowHP(autoRecovery);
                m_AutoRecoveryTime_HP = 6.5f;
            }

            // MP回復のディレイが0以下なら
            if (m_AutoRecoveryTime_MP <= 0) {
                if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
                    CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
                    // MP recovery is 4% of max MP plus the AUTORECV_MP_UP passive total, at least
                    // 1. For example, max MP 50 with a passive of 2 gives 4. CalcNowMP truncates
                    // fractional results.
                    autoRecovery = (float)CharMng.GetCharParam_MaxMP(m_LocalState) * 0.04f;
                    autoRecovery += SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.AUTORECV_MP_UP, Common.DEFINE.SKILL_VALUE_TYPE.PRIMARY);

                    if (autoRecovery < 1) {
                        autoRecovery = 1;
                    }
                }
                else {
                    autoRecovery = 0;
                }
                CalcNowMP(autoRecovery);
                m_AutoRecoveryTime_MP = 6.5f;
            }
        }

        m_LocalState.pos_x = transform.position.x;
        m_LocalState.pos_y = transform.position.y;
    }

    /// <summary>
    /// コマンドをアップデートする
    /// </summary>
    private void Update_Cmd() {
        
        // AIが実行コマンドを決めていたら実行する
        if (m_ExecCmdIndex != -1) {
            // Read and reset together, so a command rejected below is not retried on later frames.
            int execIdx = m_ExecCmdIndex;
            m_ExecCmdIndex = -1; // 即リセットしとく

            var cmd = m_LocalState.cmdList[execIdx];

            // 念のためリキャストタイム確認する
            if (cmd.CurrentRecastTime > 0) {
                return;
            }

            // アイテムの処理
            if(cmd.Type == Common.DEFINE.CMD_TYPE.ITEM) {
                // The item is used and removed from the inventory at once, then the shared 4.5 s
                // item recast starts.
                Common.ItemState inventoryItem = GameMng.GetItemIDToInventoryItem(cmd.id);
                ItemMng.ExecUseItem(inventoryItem);
                GameMng.RemoveItemToInventory(inventoryItem);
                SetItemCmdRecastTime();
                return;
            }

            // スキル以外は何もしない
            if(cmd.Type != Common.DEFINE.CMD_TYPE.SKILL) {
                return;
            }

            // スキルの場合は使用するスキルIDを記録しとく
            m_ExecSkillID = cmd.id;

            // 敵がいる場合は敵を追跡することもある
            if (m_SkillTarget != null &&
                IsAIMoveDelayCompleted(true) == true &&
                CheckSkillRange(m_ExecSkillID) == false) {

                // If a target was picked and the skill cannot reach it yet, the character chases
                // instead. The skill stays pending in m_ExecSkillID, because IsConfirmSkill fails
                // while the target is out of range.
                m_AIMoveDelay = 0;

                // Enemies chase the command point if any decoy exists, and otherwise a point near
                // the player. Other character types always chase the command point.
                if(CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
                    // プレイヤーページにデコイコールが実行されている場合はそっち優先で追跡する
                    List<MapCharacter> decoys = CharMng.GetMapCharList(Common.DEFINE.MAPCHAR_TYPE.PLAYER, Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_DECOY);
                    if(decoys.Count > 0) {
                        SetMoveTarget(m_ExecCmdPos);
                    }
                    else {
                        // プレイヤーの付近に移動ターゲットをセットする
                        SetMoveTarget_AtPlayer();
                    }
                }
                else {
                    SetMoveTarget(m_ExecCmdPos);
                }
            }
        }
    }

    /// <summary>
    /// アクションをアップデートする
    /// </summary>
    private void Update_Action() {

        // 攻撃対象が死んでいるならIDLE状態にする
        if(Player.GetComponent<MapCharacter>().Action == Common.DEFINE.MAPCHAR_ACTION.DEAD &&
            gameObject != Player) {
            // While the player is dead, every other character drops its path, goes IDLE and skips
            // the rest of this method, including its own death check.
            ClearPathMove();
            m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
            return;
        }

        // 死亡確認
        if (IsConfirmDead() == true) {
            // IsConfirmDead returns false once the action is DEAD, so this block runs once per
            // death; the action is set to DEAD at its end.
            ClearPathMove();
            AstarAI.canSearch = false;
            m_RigorTime = 0; // 死んだら硬直キャンセルしとく
            
            // 自分にくっついてるバフを消す
            MapCharacter mapChar = this;
            CharMng.RemoveAllBuff(ref mapChar);

            // スキル特殊でドタドタしてたら通常移動に戻しとく
            if (m_IsSkillMoveMode) {
                EndSkillMoveMode();
            }

            // 敵キャラクターが死んだ場合
            if(CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {

                // 死んだ時のエフェクトを呼び出す
                int effect_id = CharMng.GetDeadEffectID(m_LocalState);
                if(effect_id != -1) {
                    Vector3 effect_scale = CharMng.GetEffectScale(m_LocalState);
                    StartCoroutine(BattleEftMng.PlayEffect(effect_id, transform.position, effect_scale));
                }
                // Enemy death: the object is destroyed after 5 s. HiddenChar(true) keeps the
                // sprite visible for the death animation but hides the shadow and gauge, and
                // disabling both colliders stops further hits and clicks.
                ExecDestroy(5.0f);
                HiddenChar(true);
                HitCollider.enabled = false;
                MouseCollider.enabled = false;

                // アイテムを弾く
                StartCoroutine(
                    ItemMng.JudgeEnemyDropItem(m_LocalState, IsBossEnemy)
                    );
                
                // 経験値を算出して付与する
                float exp = CharMng.GetEnemyKilledExp(m_LocalState);
                // Level is read before and after adding experience, so a kill that causes a
                // level-up triggers the effect, full recovery and announcement. The skill points
                // shown come from the parameter row of the old level.
                int oldPlayerLv = GameMng.GetPlayerLv();
                GameMng.AddPlayerExp((int)exp);
                int nowPlayerLv = GameMng.GetPlayerLv();
                if (nowPlayerLv > oldPlayerLv) {
                    // レベルアップエフェクト呼び出し
                    StartCoroutine(
                        BattleEftMng.PlayEffect(
                            20,
                            Player.transform.position,
                            new Vector3(1.0f, 1.0f, 1.0f)
                            )
                        );
                    CharMng.AllRecoveryPlayer(); // 全回復しとく

                    CharMng.GetPlayerMapCharacter().DrawLvupText();

                    PlayGameVoice("cmnv_riru_0330", true);

                    string announceText = UIMng.GetUIText(4000) + nowPlayerLv + UIMng.GetUIText(4001);

                    var annoudnceColor = new Color32(255, 255, 128, 255);
                    announceText += "\n";
                    Data_PlayerLv.Param playerLvParam = ParamMng.GetPlayerLvParam(oldPlayerLv);
                    int sptAdd = playerLvParam.addSkillPoint;
                    announceText += UIMng.GetUIText(4002) + sptAdd;

                    // お知らせ表示
                    UIMng.SendAnnounce(announceText, annoudnceColor);
                }

                // クエストシステムのコアに登録する
                GameMng.QuestUpdate_KillEnemy(m_LocalState.id);

                // エネミー撃破系のパッシブスキルの処理する
                float activePro = 0;
                float activeVal = 0;
                bool isActiveEffect = false;
                MapCharacter player = CharMng.GetPlayerMapCharacter();

                // 攻撃力、攻撃速度
                activePro = SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.KILL_ENEMY_ATK_ATKSPD_UP, Common.DEFINE.SKILL_VALUE_TYPE.SECONDARY);
                if(ProbabilityCalclator.DetectFromPercent(activePro) == true) {
                    activeVal = SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.KILL_ENEMY_ATK_ATKSPD_UP, Common.DEFINE.SKILL_VALUE_TYPE.PRIMARY);
                    CharMng.AddBuff(ref player, (int)Common.DEFINE.BUFF_TYPE.ATK_UP, activeVal, -1);
                    CharMng.AddBuff(ref player, (int)Common.DEFINE.BUFF_TYPE.ATK_SPD_UP, activeVal, -1);
                    isActiveEffect = true;
                }

                // 防御力、回避力
                activePro = SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.KILL_ENEMY_DEF_MOVESPD_UP, Common.DEFINE.SKILL_VALUE_TYPE.SECONDARY);
                if (ProbabilityCalclator.DetectFromPercent(activePro) == true) {
                    activeVal = SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.KILL_ENEMY_DEF_MOVESPD_UP, Common.DEFINE.SKILL_VALUE_TYPE.PRIMARY);
                    CharMng.AddBuff(ref player, (int)Common.DEFINE.BUFF_TYPE.DEF_UP, activeVal, -1);
                    CharMng.AddBuff(ref player, (int)Common.DEFINE.BUFF_TYPE.MOVE_SPD_PERCENT_UP, activeVal, -1);
                    isActiveEffect = true;
                }

                // 魔法攻撃力、魔法防御力
                activePro = SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.KILL_ENEMY_DEF_MOVESPD_UP, Common.DEFINE.SKILL_VALUE_TYPE.SECONDARY);

                // If any kill passive triggered, one effect plays at a zero position passed
                // together with the Player object.
                if(isActiveEffect == true) {
                    // 何かしらのパッシブが発動したならエフェクト再生
                    Vector2 effPos = Vector2.zero;
                    Vector3 effScale = CharMng.GetEffectScale(player.LocalState);
                    BattleEftMng.PlayEffect_NotCoroutine(400, effPos, effScale, Player);
                }

                // ボスデーモンだったらのシナリオ進捗フラグ
                if(m_LocalState.id == 8000) {
                    GameMng.SetScenarioFlag(999, true);
                }

                // Every enemy death counts as a kill; elites also raise the elite kill count.
                GameMng.PlayingState.killEnemyCount++;
                if (CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
                    GameMng.PlayingState.killEliteCount++;
                }
            }

            // プレイヤーキャラクターの場合
            if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
                CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {

                string voice = "NONE";
                // Random.Range(0, 2) returns 0 or 1, choosing one of the two death voices. The
                // voice ignores the voice throttle, and then the game-over UI opens.
                int randValue = UnityEngine.Random.Range(0, 2);
                switch(randValue) {
                    case 0:
                        voice = "cmnv_riru_0320";
                        break;
                    case 1:
                        voice = "cmnv_riru_0321";
                        break;
                }
                PlayGameVoice(voice, true);

                // GameOverにしとく
                GameMng.IsGameOver = true;
                UIMng.ChangeUIMode(Common.DEFINE.UI_MODE.GAMEOVER);

                GameMng.PlayingState.gameOverCount++;
            }

            // 死んだ召喚獣の場合
            if(CharMng.IsPlayerSummon(m_LocalState) == true ) {
                // 死んだ時のエフェクトを呼び出す
                int effect_id = CharMng.GetDeadEffectID(m_LocalState);
                // Summons get the same death effect, delayed destroy, hiding and collider shutdown
                // as enemies, but grant no rewards.
                if (effect_id != -1) {
                    Vector3 effect_scale = CharMng.GetEffectScale(m_LocalState);
                    StartCoroutine(BattleEftMng.PlayEffect(effect_id, transform.position, effect_scale));
                }
                ExecDestroy(5.0f);
                HiddenChar(true);
                HitCollider.enabled = false;
                MouseCollider.enabled = false;
            }

            // HPを0にしとく
            SetNowHP(0);
            m_Action = Common.DEFINE.MAPCHAR_ACTION.DEAD; // 死亡アクションにする
        }

        // スキルを実行可能か確認する
        if (IsConfirmSkill() == true) {
            // Firing clears the target and consumes the pending id, stops movement, faces the
            // command point, starts the skill coroutine, and sets the recast, skill delay and
            // animation name before switching to SKILL.
            m_SkillTarget = null;

            int exec_skill_id = m_ExecSkillID;
            m_ExecSkillID = -1;

            ClearPathMove();
            float degree = MapMng.PosToDegree(transform.position, m_ExecCmdPos);
            SetDir(MapMng.DegreeToCharDir(degree));

            StartCoroutine(SkillMng.ExecSkill(exec_skill_id, this.gameObject, m_ExecCmdPos));
            SetSkillCmdRecastTime(exec_skill_id);
            m_SkillDelay = SkillMng.GetDelayTime(exec_skill_id, this.gameObject);
            m_SkillAnimName = SkillMng.GetSkillAnimName(exec_skill_id, this.gameObject);
            m_Action = Common.DEFINE.MAPCHAR_ACTION.SKILL;

            Common.DEFINE.SKILL_TYPE skillType = SkillMng.GetSkillType(exec_skill_id);

            // 突撃・テレポート
            if(skillType == Common.DEFINE.SKILL_TYPE.MELEE_CHARGE_ATTACK ||
                skillType == Common.DEFINE.SKILL_TYPE.CASTER_TELEPORT) {

                // Charge and teleport take over the agent through skill movement mode. Teleport
                // also hides the sprite until EndSkillMoveMode calls DisplayChar.
                SetSkillMoveMode(skillType);
                m_SkillMoveSpeed = SkillMng.GetSecondaryValue(exec_skill_id, this.gameObject);

                // テレポートするならキャラ非表示にする
                if(SkillMng.GetSkillType(exec_skill_id) == Common.DEFINE.SKILL_TYPE.CASTER_TELEPORT) {
                    HiddenChar(false);
                }
            }
        }

        // ダメージ硬直を開始できるか確認する
        if(IsConfirmDamage() == true) {

            // プレイヤーの場合
            if(CharMng.IsPlayer(m_LocalState)) {
                // The player's hurt voice plays only when not already in SKILL or DAMAGE.
                // PlayGameVoice's 0.5 s throttle still applies here.
                if (m_Action != Common.DEFINE.MAPCHAR_ACTION.SKILL &&
                    m_Action != Common.DEFINE.MAPCHAR_ACTION.DAMAGE) {

                    string voice = "NONE";
                    int randVal = UnityEngine.Random.Range(0, 3);
                    switch(randVal) {
                        case 0:
                            voice = "cmnv_riru_0310";
                            break;
                        case 1:
                            voice = "cmnv_riru_0311";
                            break;
                        case 2:
                            voice = "cmnv_riru_0312";
                            break;
                    }
                    PlayGameVoice(voice);
                }
            }

            m_Action = Common.DEFINE.MAPCHAR_ACTION.DAMAGE;

            // ノックバック中の場合は移動出来るようにしとく
            if(m_IsKnockBackMode == false) {
                // During knockback canMove stays on, so the push toward the knockback target
                // continues through the stun.
                AstarAI.canMove = false;
            }
        }

        // 指定の場所まで移動できるか確認する
        if (IsConfirmMove() == true) {
            // Knockback ends first, because ExecMovePath aborts while knockback is active.
            // IsConfirmMove is true every frame until the target is reached, and the coroutine's
            // guard flag stops duplicate starts.
            if(m_IsKnockBackMode) {
                EndKnockBackMode();
            }

            StartCoroutine(ExecMovePath());
        }

        // 帰還の巻物の行動を確認する
        if (IsConfirmReturnCast() == true) {
            // Holds RETURN_CAST while the cast time is still positive and no higher-ranked action
            // is active.
            m_Action = Common.DEFINE.MAPCHAR_ACTION.RETURN_CAST;
        }


        // スキル特殊中は経路探索を有効にしとく
        if (this.m_Action == Common.DEFINE.MAPCHAR_ACTION.SKILL) {
            // Skill movement needs path searching on for its whole duration, since SetMoveTarget's
            // short search window may already have closed.
            if(m_IsSkillMoveMode == true && AstarAI.canSearch == false) {
                AstarAI.canSearch = true;
            }
        }

        // 死んだら持ってるバフは溶かす
        if (this.m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            // Catches buffs added after the death block's removal, for as long as the character
            // stays DEAD.
            if(m_LocalState.buffStateList.Count > 0) {
                MapCharacter mapChar = this;
                CharMng.RemoveAllBuff(ref mapChar);
            }
        }

        // アクションごとにアップデートする
        switch (this.m_Action) {
            case Common.DEFINE.MAPCHAR_ACTION.RETURN_CAST:
                // When the cast finishes, the return map change starts, the sprite is hidden, the
                // portal position is saved for the current map, and the action passes through
                // RETURN_EXEC back to IDLE on the next frame.
                m_ReturnTownCastTime -= Time.deltaTime;
                if(m_ReturnTownCastTime <= 0) {
                    Debug.Log("ExecReturnToTown");
                    MapMng.IsCastReturnTown = true;
                    MapMng.ExecMapChange(110, 1.5f);
                    HiddenChar(false);
                    StartCoroutine(BattleEftMng.PlayEffect(10, transform.position, new Vector3(1, 1, 1)));
                    int mapID = GameMng.CurrentMapID;
                    GameMng.SavePortalMap(mapID, transform.position);
                    m_Action = Common.DEFINE.MAPCHAR_ACTION.RETURN_EXEC;
                }
                break;
            case Common.DEFINE.MAPCHAR_ACTION.MOVE:
                // The move ends when IsConfirmMove fails (for example, within 0.5 of the target)
                // or the agent reports the end of its path.
                if (IsConfirmMove() == false || AstarAI.reachedEndOfPath) {
                    AstarAI.canMove = false;
                    m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
                }
                // マップチェンジ中は移動を止める
                if(GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAPCHANGE) {
                    AstarAI.canMove = false;
                }
                break;
            case Common.DEFINE.MAPCHAR_ACTION.SKILL:
                // スキルディレイの秒数以上経過しているか
                if (m_SkillDelay <= 0) {
                    if(m_IsSkillMoveMode) {
                        EndSkillMoveMode();
                    }
                    m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
                }
                break;
            case Common.DEFINE.MAPCHAR_ACTION.DAMAGE:
                // ダメージ硬直してフリーズする
                if(m_RigorTime <= 0) {
                    m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
                }
                break;
            case Common.DEFINE.MAPCHAR_ACTION.RETURN_EXEC:
                m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
                break;
        }

        // ダメージ硬直終わってたらノックバックも終わる
        if(m_RigorTime <= 0) {
            // Knockback lasts exactly as long as the hit stun.
            if(m_IsKnockBackMode == true) {
                EndKnockBackMode();
            }
        }

        // アクションがCast以外になったら帰還の巻物のリセット
        if(m_Action != Common.DEFINE.MAPCHAR_ACTION.RETURN_CAST) {
            // Any frame that ends in another action, such as DAMAGE, clears the cast, so it must
            // be started again with SetReturnTownCast.
            m_ReturnTownCastTime = 0;
        }
    }

    /// <summary>
    /// ゴールへ行けるか
    /// </summary>
    /// <returns></returns>
    private IEnumerator ExecSearchPath() {
        // Lets the agent search for paths for 0.1 s and then stops searching, so paths are
        // computed only right after SetMoveTarget. Knockback, before or after the wait, cancels
        // this and clears the guard flag.
        if (m_IsKnockBackMode) {
            m_IsRunningExecSearchPath = false;
            yield break;
        }

        // 実行中の場合はreturnして重複起動を避ける
        if (m_IsRunningExecSearchPath == true) {
            yield break;
        }
        m_IsRunningExecSearchPath = true;

        // 検索開始を宣言する
        AstarAI.canSearch = true;

        // 0.1秒の間にゴールへ道が出来上がる事を祈る
        yield return new WaitForSeconds(0.1f);

        if (m_IsKnockBackMode) {
            m_IsRunningExecSearchPath = false;
            yield break;
        }

        // 検索終了を宣言する
        AstarAI.canSearch = false;

        m_IsRunningExecSearchPath = false; // 実行しました
    }

    /// <summary>
    /// 移動を開始できるか
    /// </summary>
    /// <returns></returns>
    private IEnumerator ExecMovePath() {
        // ノックバック中は移動禁止
        if (m_IsKnockBackMode) {
            m_IsRunningExecSearchPath = false;
            yield break;
        }

        // 実行中の場合はreturnして重複起動を避ける
        if (m_IsRunningExecMovePath == true) {
            yield break;
        }
        m_IsRunningExecMovePath = true;

        // ExecSearchPath() が実行中なら終わるまで待つ
        while(m_IsRunningExecSearchPath) {
            yield return new WaitForEndOfFrame();
        }

        // ゴールへ道が出来て、スキルディレイが終わるまで待つ
        if(m_SkillDelay > 0) {
            m_IsRunningExecMovePath = false;
            yield break;
        }
        // 死んでいたら動作出来ない
        if (m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            m_IsRunningExecMovePath = false;
            yield break;
        }
        // ゲームの状態がメインゲーム以外ならうごけない
        if (GameMng.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN) {
            m_IsRunningExecMovePath = false;
            yield break;
        }
        // ノックバック中なら処理を返す
        if(m_IsKnockBackMode) {
            m_IsRunningExecMovePath = false;
            yield break;
        }

        // 動いていいよ
        AstarAI.canMove = true;

        m_Action = Common.DEFINE.MAPCHAR_ACTION.MOVE;
        m_IsRunningExecMovePath = false; // 実行しました
    }

    /// <summary>
    /// 方角を更新する
    /// </summary>
    private void Update_Dir() {
        // プレイヤーの召喚獣の場合は無視する
        if(CharMng.IsPlayerMinion(m_LocalState)) {
            return;
        }

        // Only MOVE with a changed position updates the facing. In every other case the current
        // direction is reapplied. Player minions keep their direction here.
        Common.DEFINE.MAPCHAR_DIR tmpDir = Dir;

        switch (m_Action) {
            case Common.DEFINE.MAPCHAR_ACTION.MOVE:
                // 移動中に前フレームと現在フレームで座標が変わってる時MAIN
                if(m_PrevPos.x != transform.position.x || m_PrevPos.y != transform.position.y) {

                    // 座標をdegreeに変換して移動方向degreeに変換しキャラの向きを設定する
                    float degree = MapMng.PosToDegree(m_PrevPos, transform.position);
                    tmpDir = MapMng.DegreeToCharDir(degree); // 使用可能なキャラdirに変換
                }
                break;
        }

        SetDir(tmpDir);
    }

    /// <summary>
    /// アニメを更新する
    /// </summary>
    private void Update_Anim() {

        // もしスプライト名が設定されてなかったら処理返すぞ
        if (CharMng.GetSpriteName(m_LocalState.id) == "NONE") {
            return;
        }

        string animName;

        switch (m_Action) {
            case Common.DEFINE.MAPCHAR_ACTION.IDLE:
                // 戦闘マップでてきが呼吸してるの嫌だからそこだけ除外しような
                var isBattleMap = MapMng.IsBattleMap(GameMng.CurrentMapID);
                if(isBattleMap) {
                    if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER ||
                        CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
                        animName = "SET";
                        break;
                    }
                }
                animName = "IDLE";
                break;
            case Common.DEFINE.MAPCHAR_ACTION.MOVE:
                // Only the player switches to DASH, and only while the game is in dash mode.
                if (CharMng.IsPlayer(m_LocalState) && GameMng.IsDashMode) {
                    animName = "DASH";
                } else {
                    animName = "WALK";
                }
                break;
            case Common.DEFINE.MAPCHAR_ACTION.DAMAGE:
                animName = "DAMAGE";
                break;
            case Common.DEFINE.MAPCHAR_ACTION.SKILL:
                animName = m_SkillAnimName;
                break;
            case Common.DEFINE.MAPCHAR_ACTION.DEAD:
                // A dead player uses DOWN_00. PlayAnim also drops the direction suffix for it;
                // other characters reuse DAMAGE when dead.
                if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER) {
                    animName = "DOWN_00";
                } else {
                    animName = "DAMAGE";
                }
                break;
            default:
                animName = "IDLE";
                break;
        }

        // 指定のアニメを再生する
        StartCoroutine(PlayAnim(Dir, animName));

        // 指定の方角を向いた状態で画像更新が行われるっぽい？
        // 画像が更新されるとアニメ止まることがあるので再生させとく
        // あと敵の値表示とかでもマップチェン中はアニメが回るようにしような？
        if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAPCHANGE ||
            GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.UI_MAIN) {

            // Animation is paused during a map change and UI_MAIN, and resumed in every other
            // step.
            PauseAnim();
        }
        else {
            ResumeAnim();
        }
    }

    /// <summary>
    /// NPCにアクセスする
    /// <para>クエスト所持状況で会話内容変わります</para>
    /// </summary>
    private void Update_AccessNPC() {
        if (TrackingNPCObj == null) {
            return;
        }
        // メニューを持っていないと押せない
        if (m_AccessMenu == null) {
            return;
        }

        // Runs when the tracked NPC comes within the search radius. Both characters stop and face
        // each other, then either a pending report or the menu is handled. Tracking is then
        // cleared, so this happens once per SetTrackingNPC.
        if (CharMng.SearchTarget(gameObject, TrackingNPCObj, m_SearchRadius)) {
            // 自分もNPCも移動を止めて、お互いの方にまたを向く
            ClearPathMove();
            var mapChar = TrackingNPCObj.GetComponent<MapCharacter>();
            mapChar.ClearPathMove();

            float degree = MapMng.PosToDegree(transform.position, TrackingNPCObj.transform.position);
            Common.DEFINE.MAPCHAR_DIR dir = MapMng.DegreeToCharDir(degree); // 使用可能なキャラdirに変換
            SetDir(dir);

            degree = MapMng.PosToDegree(TrackingNPCObj.transform.position, transform.position);
            dir = MapMng.DegreeToCharDir(degree); // 使用可能なキャラdirに変換
            mapChar.SetDir(dir);

            UIMng.ViewNameInstanceID = -1; // 名前表示を全部消す

            List<Common.NPC_Menu> menuList = mapChar.NPCMenuList;
            if (menuList == null) {
                Debug.Log("ERROR!! NPC MenuList is NULLPOOOOOOO!!");
                return;
            }

            // 報告の依頼があるか確認する
            int questID = GameMng.GetReportCharQuestID(mapChar.LocalState.id);
            // あったらADV呼んで終わる
            string EvLabel = "NONE";
            // -1 means no report is pending for this NPC. Quests 1000 to 1003 take their label
            // from the quest parameter rather than the quest state. A label of "NONE" clears the
            // quest right away, without an ADV scene.
            if (questID != -1) {
                // クリアした直後の場合
                EvLabel = GameMng.GetQuestState(questID).clearedAdv_label;
                // 色依頼のやつ属性はクリアしたメッセージまだもらってないので、専用のラベルに書き換える
                switch (questID) {
                    case 1000:
                    case 1001:
                    case 1002:
                    case 1003:
                        EvLabel = ParamMng.GetQuestParam(questID).clearedAdv_label;
                        break;
                }

                if (EvLabel != "NONE") {
                    AdvMng.SetEVLabel(EvLabel); // 表示するラベルを追加する
                    AdvMng.ClearedQuestID = questID; // クリアオペレーションに追加する
                } else {
                    // クリアADVが設定されていない場合はクリアしちゃおう
                    GameMng.ExecQuestClear(questID);
                }
            }

            // 報告の依頼なかった場合は通常操作
            else {
                StartCoroutine(m_AccessMenu.Setup(mapChar));

                // Only menus whose scenario flags match are counted. Two or more open the menu,
                // exactly one acts like clicking index 0, and zero only logs an error.
                int activeMenuCount = 0;
                foreach (Common.NPC_Menu val in menuList) {
                    // 有効フラグの条件にマッチしてないなら処理省く
                    if (!GameMng.CompareFlagState(val.scenarioFlags)) {
                        continue;
                    }
                    activeMenuCount++;
                }
                // 複数メニューがあったなら、表示状態の入口にする
                if (activeMenuCount >= 2) {
                    m_AccessMenu.Open();
                }
                // メニューが1つの場合は、メニューの1番目をクリックしたとみなして処理お願い
                else if (activeMenuCount == 1) {
                    m_AccessMenu.OnClickMenu(0);
                }
                else {
                    Debug.Log("<color=red>ERROR!! activeMenuCount is zero.</color>");
                }

                m_AccessingNPCObj = TrackingNPCObj;
            }

            RemoveTrackingNPC();
        }
    }

    /// <summary>
    /// 落ちてるアイテムにアクセスする（拾ったり）
    /// </summary>
    private void Update_AccessItem() {
        if (TrackingItemObj == null) {
            return;
        }

        MapItem mapItem = TrackingItemObj.GetComponent<MapItem>();
        if (mapItem == null) { return; }

        // Reached when the tracked item is within the search radius. Tracking is cleared before
        // the pickup decision, so each SetTrackingItem triggers one attempt.
        if (CharMng.SearchTarget(gameObject, TrackingItemObj, m_SearchRadius)) {
            // 対象座標の方を向く
            ClearPathMove();
            float degree = MapMng.PosToDegree(transform.position, TrackingItemObj.transform.position);
            Common.DEFINE.MAPCHAR_DIR dir = MapMng.DegreeToCharDir(degree); // 使用可能なキャラdirに変換
            SetDir(dir);
            RemoveTrackingItem();

            // アイテムをインベントリに格納する
            int itemID = mapItem.LocalState.item.item_id;
            Common.DEFINE.ITEM_CATEGORY itemCategory = ItemMng.GetItemCategory(itemID);
            bool isEnableAccessItem;
            // Pickup is allowed when GameMng.IsInventoryEmpty() returns true or the item is
            // VALUABLE. Item 8001 ignores both and depends only on the REWARD_A_GET scenario flag.
            if (GameMng.IsInventoryEmpty() || itemCategory == Common.DEFINE.ITEM_CATEGORY.VALUABLE) {
                isEnableAccessItem = true;
            }
            else {
                isEnableAccessItem = false;
            }

            // 学習の証はシナリオフラグで拾えるかを決める
            if(itemID == 8001) {
                if(GameMng.GetScenarioFlagState((int)Common.DEFINE.SCENARIO_FLAG.REWARD_A_GET)) {
                    isEnableAccessItem = true;
                }
                else {
                    isEnableAccessItem = false;
                }
            }

            // 拾えるなら拾わせて、拾えないならポヨンポヨンさせる
            if (isEnableAccessItem == true) {
                
                GameMng.AddItemToInventory(mapItem.LocalState.item);

                string itemName = string.Empty;
                if(mapItem.LocalState.item.isUnidentified) {
                    itemName = ItemMng.GetUnidentifiedItemName(mapItem.LocalState.item.item_id);
                }
                else {
                    itemName = ItemMng.GetItemName(mapItem.LocalState.item.item_id, mapItem.LocalState.item.highGrade_id);
                }

                string announce = string.Empty;
                // English puts the message text before the quoted item name. Japanese and
                // Simplified Chinese put the name first.
                switch (ConfigManager.Instance.Language) {
                    case Common.DEFINE.LANG_SETTING.JP:
                        announce = "\"" + itemName + "\"" + UIMng.GetUIText(4010);
                        break;
                    case Common.DEFINE.LANG_SETTING.EN:
                        announce = UIMng.GetUIText(4010) + "\"" + itemName + "\"";
                        break;
                    case Common.DEFINE.LANG_SETTING.ZH_CN:
                        announce = "\"" + itemName + "\"" + UIMng.GetUIText(4010);
                        break;
                }
        
                Color32 announceColor = ItemMng.GetItemColor(mapItem.LocalState.item);
                UIMng.SendAnnounce(announce, announceColor);
                Destroy(mapItem.gameObject); // アイテムのゲームオブジェクトを削除する
                AudioMng.PlaySE("SE0140");
            }
            else {
                string voice = "NONE";
                // 所持品に空きがない場合
                if (!GameMng.IsInventoryEmpty() && itemCategory != Common.DEFINE.ITEM_CATEGORY.VALUABLE) {
                    int randValue = UnityEngine.Random.Range(0, 2);
                    switch (randValue) {
                        case 0:
                            voice = "cmnv_riru_0390";
                            break;
                        case 1:
                            voice = "cmnv_riru_0391";
                            break;
                    }

                    string atkMessage = UIMng.GetUIText(8000);
                    Color32 color = new Color32(255, 255, 255, 255);
                    UIMng.SendAnnounce(atkMessage, color);
                }
                // それ以外で拾えない場合
                else {
                    int randValue = UnityEngine.Random.Range(0, 2);
                    switch (randValue) {
                        case 0:
                            voice = "cmnv_riru_0381";
                            break;
                        case 1:
                            voice = "cmnv_riru_0382";
                            break;
                    }

                    string atkMessage = UIMng.GetUIText(8001);
                    Color32 color = new Color32(255, 255, 255, 255);
                    UIMng.SendAnnounce(atkMessage, color);
                }

                if(voice != "NONE") {
                    PlayGameVoice(voice);
                }

                mapItem.ExecItemJump();
            }
        }
    }

    /// <summary>
    /// バフをアップデートする
    /// </summary>
    private void Update_Buff() {
        // Each buff loses deltaTime, and a dead character's buffs are set to zero time. Damage is
        // dealt on each interval tick. Expired buffs are removed through CharacterManager by
        // index.
        for(int i = 0; i < m_LocalState.buffStateList.Count; i++) {
            var buff = m_LocalState.buffStateList[i];

            // 時間経過させる
            buff.remainingTime -= Time.deltaTime;

            // すでに死んでいたら効果時間は0にしとく（バグ対策）
            if(m_LocalState.nowHP <= 0) {
                buff.remainingTime = 0;
            }

            // バフ内容
            if(buff.remainingTime > 0) {
                buff.nowIntervalTime -= Time.deltaTime;

                if(buff.nowIntervalTime <= 0) {

                    // 継続ダメージ
                    Vector3 effect_scale = CharMng.GetEffectScale(m_LocalState);
                    switch (buff.buff_type) {
                        case Common.DEFINE.BUFF_TYPE.POISON: // 毒
                            // Poison takes 10% of current HP, raised to 1 while HP is above 1. For
                            // example, HP 35 gives 3.5, which CalcNowHP truncates to 3. At HP 1
                            // the 0.1 is not raised and truncates to 0.
                            float damage = m_LocalState.nowHP * 0.10f;
                            if (m_LocalState.nowHP > 1 && damage <= 1) {
                                damage = 1;
                            }
                            CalcNowHP(damage * -1);

                            break;
                        case Common.DEFINE.BUFF_TYPE.SHOCK: // 電撃
                            if (ProbabilityCalclator.DetectFromPercent(5)) {
                                int minDamage = 1;
                                // Shock has a 5% chance per tick. Int Range excludes its max, so a
                                // value of 50 deals 1 to 49, and values above 100 are capped to
                                // give 1 to 99. The hit also stuns for 1 s.
                                int maxDamage = (int)buff.value;
                                if(maxDamage > 100) {
                                    maxDamage = 100;
                                }
                                float flashDamage = UnityEngine.Random.Range(minDamage, maxDamage);
                                CalcNowHP(flashDamage * -1);
                                DrawValueText((int)flashDamage, Common.DEFINE.CMDVALUE_TYPE.DAMAGE_NORMAL);
                                StartCoroutine(BattleEftMng.PlayEffect(4031, Vector2.zero, effect_scale, gameObject));
                                m_RigorTime = 1.0f; // 強制硬直させる
                            }
                            break;
                        case Common.DEFINE.BUFF_TYPE.BLEED: // 出血
                            // Float Range includes both ends, so a value of 20 deals 18 to 22
                            // before truncation. Results of 1 or less become 1.
                            float burnDamage = UnityEngine.Random.Range(buff.value * 0.9f, buff.value * 1.1f);
                            if (burnDamage <= 1) { burnDamage = 1; }
                            CalcNowHP(burnDamage * -1);
                            DrawValueText((int)burnDamage, Common.DEFINE.CMDVALUE_TYPE.DAMAGE_NORMAL);
                            break;

                    }

                    // Restarts the interval, so damage repeats every intervalTime seconds while
                    // the buff lasts.
                    buff.nowIntervalTime = buff.intervalTime;
                }

                m_LocalState.buffStateList[i] = buff;
            }
            // 効果時間が切れていた場合は消す
            else {
                MapCharacter mapChar = this;
                CharMng.RemoveBuff(ref mapChar, i);
            }

        }

    }

    /// <summary>
    /// アップデート後に毎フレーム呼ばれる
    /// キャラクターが被ったときに位置を修正する
    /// </summary>
    private void LateUpdate_PosFix() {
        // Makes up to 32 nudges of 0.01 per axis in one of eight random cases, stopping as soon as
        // CharacterManager reports no overlap. That is at most 0.32 per axis in one frame.
        for (int i = 0; i < 32; i++) {
            var tmp = CharMng.CheckOverlapPosCharacter(this.gameObject);
            if (tmp == true) {
                Vector3 newPos = transform.position;
                switch (UnityEngine.Random.Range(0, (int)Common.DEFINE.MAPCHAR_DIR.DR + 1)) {
                    case (int)Common.DEFINE.MAPCHAR_DIR.U:
                        newPos.x -= 0.01f;
                        newPos.y += 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.UL:
                        newPos.y += 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.UR:
                        newPos.x += 0.01f;
                        newPos.y += 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.L:
                        newPos.x -= 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.R:
                        newPos.x += 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.DL:
                        newPos.x -= 0.01f;
                        newPos.y -= 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.D:
                        newPos.y -= 0.01f;
                        break;
                    case (int)Common.DEFINE.MAPCHAR_DIR.DR:
                        newPos.x += 0.01f;
                        newPos.y -= 0.01f;
                        break;
                }

                // Teleporting moves the agent and its stored position together, so the nudge is
                // not undone by pathing.
                AstarAI.Teleport(newPos, true);
            }
            else {
                break;
            }
        }
    }

    /// <summary>
    /// キャラアニメーションを再生する
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="animName"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    private IEnumerator PlayAnim(Common.DEFINE.MAPCHAR_DIR dir, string animName, double speed = 0.75) {
        // 0.75 is the parameter's default value, so a caller that explicitly passes 0.75 also gets
        // m_AnimSpeed.
        if (speed == 0.75) {
            speed = m_AnimSpeed;
        }

        if(AnimationBundle == null) {
            yield break;
        }

        string spriteName = CharMng.GetSpriteName(m_LocalState.id);
        // The clip name is the sprite name, an underscore, the animation name, then a direction
        // suffix. Right-facing directions load the left clips, and SetDir mirrors the sprite with
        // flipX.
        string clipName = spriteName + "_" + animName;

        // 召喚獣の場合は方向指定があるアニメがないので強制的にゼロ
        if(CharMng.IsPlayerMinion(m_LocalState)) {
            clipName = spriteName;
        }

        bool isDir = true;
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER && CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL &&
            m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            isDir = false;
        }

        if (isDir) {
            switch (dir) {
                case Common.DEFINE.MAPCHAR_DIR.U:
                    clipName += "_U"; break;
                case Common.DEFINE.MAPCHAR_DIR.UL:
                case Common.DEFINE.MAPCHAR_DIR.UR:
                    clipName += "_UL"; break;
                case Common.DEFINE.MAPCHAR_DIR.L:
                case Common.DEFINE.MAPCHAR_DIR.R:
                    clipName += "_L"; break;
                case Common.DEFINE.MAPCHAR_DIR.DL:
                case Common.DEFINE.MAPCHAR_DIR.DR:
                    clipName += "_DL"; break;
                case Common.DEFINE.MAPCHAR_DIR.D:
                    clipName += "_D"; break;
            }
        }
        
        
        AssetBundleRequest animReq = AnimationBundle.LoadAssetAsync<AnimationClip>(clipName);
        while (!animReq.isDone) {
            yield return new WaitForEndOfFrame();
        }
        AnimationClip newClip = (AnimationClip)animReq.asset;
        // Returns before the slow halving when the clip is unchanged. A slow gained mid-clip
        // therefore takes effect at the next clip change.
        if(CurrentClip != null) {
            if(CurrentClip == newClip) {
                yield break;
            }
        }

        // 鈍足になってたら再生速度を半分にする
        if(CharMng.GetBuffValue(m_LocalState, Common.DEFINE.BUFF_TYPE.SLOW) > 0) {
            speed *= 0.50f;
        }

        // ここまできたらアニメ再生
        if (SimpleAnimator != null) {
            SimpleAnimator.Play(newClip, speed);
            CurrentClip = newClip;
        }
    }

    /// <summary>
    /// 指定のアニメを再生する
    /// （方角指定なしのため、UP DOWN など特殊アニメ再生用）
    /// </summary>
    /// <param name="animAndDirName"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public IEnumerator PlayAnim(string animAndDirName, double speed) {
        // No direction suffix, slow or CurrentClip update. Because CurrentClip is unchanged,
        // Update_Anim leaves this clip playing until the action's own clip differs.
        if (this.AnimationBundle == null) {
            yield break;
        }

        string spriteName = CharMng.GetSpriteName(this.m_LocalState.id);
        string clipName = spriteName + "_" + animAndDirName;
        AssetBundleRequest animReq = this.AnimationBundle.LoadAssetAsync<AnimationClip>(clipName);
        while (!animReq.isDone) {
            yield return new WaitForEndOfFrame();
        }
        AnimationClip clip = (AnimationClip)animReq.asset;

        if (clip != null) {
            this.SimpleAnimator.Play(clip, speed);
        }
    }

    /// <summary>
    /// アニメを一時停止する
    /// </summary>
    public void PauseAnim() {
        if(SimpleAnimator == null) {
            return;
        }

        // Animators that are already stopped are not recorded, so a second pause does not
        // overwrite the saved speed with 0.
        if (SimpleAnimator.GetPlaySpeed() <= 0) {
            return;
        }
        m_PausedAnimSpeed = SimpleAnimator.GetPlaySpeed();
        SimpleAnimator.SetPlaySpeed(0);
    }

    /// <summary>
    /// アニメの一時停止を解除する
    /// </summary>
    public void ResumeAnim() {
        if (m_PausedAnimSpeed != -1) {
            SimpleAnimator.SetPlaySpeed(m_PausedAnimSpeed);
            m_PausedAnimSpeed = -1;
        }
    }

    /// <summary>
    /// アイテムのリキャストタイムを設定する
    /// </summary>
    public void SetItemCmdRecastTime() {
        // One shared 4.5 s cooldown, which Update_State copies into every ITEM command slot.
        m_LocalState.itemRecastTime = 4.5f;
    }

    /// <summary>
    /// 指定のコマンドのリキャストタイムを復元する
    /// </summary>
    /// <param name="command_id"></param>
    private void SetSkillCmdRecastTime(int command_id) {
        // 該当コマンドがあるなら設定する
        for (int i = 0; i < m_LocalState.cmdList.Count; i++) {
            var cmd = m_LocalState.cmdList[i];
            if (cmd.Type == Common.DEFINE.CMD_TYPE.SKILL) {
                if (m_LocalState.cmdList[i].id == command_id) {
                    var newCmd = m_LocalState.cmdList[i];
                    newCmd.CurrentRecastTime = SkillMng.GetRecastTime(command_id, this.gameObject);
                    m_LocalState.cmdList[i] = newCmd;
                }
            }
        }
    }

    /// <summary>
    /// 値表示を実行する
    /// </summary>
    /// <param name="value"></param>
    /// <param name="valueType"></param>
    public void DrawValueText(int value, Common.DEFINE.CMDVALUE_TYPE valueType) {
        // NONE and ADD_BUFF show nothing. Other types spawn a value prefab at the canvas origin.
        if(valueType == Common.DEFINE.CMDVALUE_TYPE.NONE ||
            valueType == Common.DEFINE.CMDVALUE_TYPE.ADD_BUFF) {
            return;
        }

        GameObject valueText = Instantiate(ValueTextPrefab, ValueCanvas.transform);
        valueText.transform.localPosition = Vector3.zero;

        valueText.GetComponent<CharacterValue>().ExecDrawValue(value, valueType, CharType);
    }

    /// <summary>
    /// レベルアップ文字を出力する
    /// </summary>
    public void DrawLvupText() {
        GameObject valueText = Instantiate(ValueTextPrefab, ValueCanvas.transform);
        valueText.transform.localPosition = Vector3.zero;

        valueText.GetComponent<CharacterValue>().ExecDrawLvup();
    }

    /// <summary>
    /// キャラクターの向きを指定する
    /// </summary>
    /// <param name="dir"></param>
    public void SetDir(Common.DEFINE.MAPCHAR_DIR dir) {
        // Up, down and left-side directions are left unflipped; right-side directions are flipped.
        // This matches PlayAnim, which loads the left clips for them.
        switch (dir) {
            case Common.DEFINE.MAPCHAR_DIR.U:
            case Common.DEFINE.MAPCHAR_DIR.UL:
            case Common.DEFINE.MAPCHAR_DIR.L:
            case Common.DEFINE.MAPCHAR_DIR.DL:
            case Common.DEFINE.MAPCHAR_DIR.D:
                m_CharSprite.flipX = false;
                break;
            case Common.DEFINE.MAPCHAR_DIR.DR:
            case Common.DEFINE.MAPCHAR_DIR.R:
            case Common.DEFINE.MAPCHAR_DIR.UR:
                m_CharSprite.flipX = true;
                break;
        }

        m_LocalState.dir = dir;
    }

    /// <summary>
    /// 移動AIが目指すターゲットを移動AIを強制的に止める
    /// </summary>
    public void ClearPathMove() {
        // Puts MoveTarget back on the character and teleports the agent onto its own position,
        // clearing its path. Before Init has found the agent, this does nothing.
        if (AstarAI == null) {
            return;
        }
        if (MoveTarget != null) {
            MoveTarget.transform.position = transform.position;
        }
        AstarAI.Teleport(transform.position, true);
        AstarAI.canMove = false;
    }

    /// <summary>
    /// キャラクターを指定座標へワープさせる
    /// </summary>
    /// <param name="pos"></param>
    public void SetPos(Vector2 pos) {
        // Clears the path first so the agent does not walk back toward an old target after the
        // warp.
        ClearPathMove();
        AstarAI.Teleport(pos, true);
    }

    /// <summary>
    /// 移動AIの移動先を決める
    /// </summary>
    public void SetMoveTarget(Vector2 pos) {
        // Ignored during skill movement. Otherwise it opens a 0.1 s path search; walking itself
        // starts only when Update_Action confirms the move and ExecMovePath runs.
        if (this.m_IsSkillMoveMode) { return; }
        this.MoveTarget.transform.position = pos;
        StartCoroutine(ExecSearchPath());
    }

    /// <summary>
    /// 現在の硬直時間を返す
    /// </summary>
    /// <returns></returns>
    public float GetCurrentRigorTime() {
        return m_RigorTime;
    }

    // 硬直時間を設定する
    public void SetDamageRigorTime(float time) {
        m_RigorTime = time;
    }

    // 硬直無敵タイムを算出する
    public float GetRigorInvincibleTime() {
        return m_RigorInvincibleTime;
    }

    /// <summary>
    /// 硬直無敵タイムを設定する
    /// </summary>
    public void SetRigorInvincibleTime() {
        m_RigorInvincibleTime = 0.15f;
    }

    /// <summary>
    /// キャラクターは死亡したか
    /// </summary>
    /// <returns></returns>
    public bool IsConfirmDead() {
        // Returns false once DEAD, so the death block runs once. A summon with lifetime 0 or less
        // dies even with HP left; any other character dies at HP 0.
        if(m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            return false;
        }

        // 召喚獣で生存時間が0以下なら死ぬ
        if(CharMng.IsPlayerSummon(m_LocalState) && SummonLifeTime <= 0) {
            return true;
        }

        if (m_LocalState.nowHP > 0) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// スキルを実行していいか
    /// </summary>
    public bool IsConfirmSkill() {
        // Relies on the declaration order of MAPCHAR_ACTION: any action valued above SKILL blocks
        // a new skill. The same pattern is used in the damage, move and return-cast checks below.
        if(m_Action > Common.DEFINE.MAPCHAR_ACTION.SKILL) {
            return false;
        }

        // スキル使用IDがセットされてないなら処理返しとく
        if(m_ExecSkillID == -1) {
            return false;
        }

        // 発動済みの場合は次のスキルは実行できない
        if(m_SkillDelay > 0) {
            return false;
        }

        // ターゲットに追跡実行したならスキルの範囲内にいるか
        if(m_SkillTarget != null && CheckSkillRange(m_ExecSkillID) == false) {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// ダメージ硬直に入っていいか
    /// </summary>
    public bool IsConfirmDamage() {
        // A stun starts or continues only while rigor time is positive and the action ranks no
        // higher than DAMAGE.
        if(m_Action > Common.DEFINE.MAPCHAR_ACTION.DAMAGE) {
            return false;
        }

        // 硬直していなかったら処理を返す
        if (m_RigorTime <= 0) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 指定の座標に移動できるか？
    /// </summary>
    /// <returns></returns>
    public bool IsConfirmMove() {
        // An enemy that sees the player stops moving once the chosen slot's skill can reach, so it
        // stands and uses it. Zero move speed and player minions never move.
        if(m_Action > Common.DEFINE.MAPCHAR_ACTION.MOVE) {
            return false;
        }

        // 既に目的地に到着してるなら処理返す
        if (IsReachedMoveTargetPosition()) {
            return false;
        }

        // 敵が見つかっている場合は、敵を使用したスキルの射程範囲内に位置したら処理返す
        if(CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY && 
            CharMng.SearchTarget(gameObject, Player, m_SearchRadius) && 
            m_AISelectCmdIndex != -1) {
            if(CheckSkillRange(LocalState.cmdList[m_AISelectCmdIndex].id)) {
                return false;
            }
        }

        // 移動速度が0なら動けない
        if (CharMng.GetCharParam_MoveSpeed(m_LocalState, true) <= 0) {
            return false;
        }

        // プレイヤーの召喚獣は動けない
        if(CharMng.IsPlayerMinion(m_LocalState)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 移動AIがもうターゲットにたどり着いているか
    /// </summary>
    /// <returns></returns>
    private bool IsReachedMoveTargetPosition() {
        // Checks a square rather than a circle: within 0.5 on both axes. For example, an offset of
        // 0.4, -0.3 counts as reached, while 0.6, 0 does not.
        var pos1 = (Vector2)transform.position;
        var pos2 = (Vector2)MoveTarget.transform.position;
        var posVec = new Vector2(pos1.x - pos2.x, pos1.y - pos2.y);
        float ofs = 0.5f;
        if(posVec.x <= ofs && posVec.x >= ofs * -1.0f &&
            posVec.y <= ofs && posVec.y >= ofs * -1.0f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 帰還の巻物を実行できるか
    /// </summary>
    /// <returns></returns>
    public bool IsConfirmReturnCast() {

        // True while cast time is left and the action ranks no higher than RETURN_CAST.
        if (m_Action > Common.DEFINE.MAPCHAR_ACTION.RETURN_CAST) {
            return false;
        }

        // キャストタイムが0以下の場合は処理返す
        if (m_ReturnTownCastTime <= 0) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// コマンドを設定する
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="pos"></param>
    /// <param name="isTrackingMode"></param>
    public void SetCommand(int idx, Vector2 pos, bool isTrackingMode = false) {
        // 実行可能か調べる
        if (IsEnableSetCommand(idx) == false) {
            // A rejected command does nothing, except for the player, who hears the MP error sound
            // at most every 0.25 s when the cause is lack of MP.
            var cmd = m_LocalState.cmdList[idx];
            if(cmd.Type == Common.DEFINE.CMD_TYPE.NONE) {
                return;
            }

            if(CharMng.IsPlayer(m_LocalState)) {
                // MP不足エラー
                bool isMissMP = false;
                if (m_LocalState.cmdList[idx].Type == Common.DEFINE.CMD_TYPE.SKILL) {
                    int skill_id = m_LocalState.cmdList[idx].id;
                    if (SkillMng.GetMPCost(skill_id, m_LocalState) > m_LocalState.nowMP) {
                        isMissMP = true;
                    }
                }

                if (isMissMP && m_SkillErrorSEDelay <= 0) {
                    m_SkillErrorSEDelay = 0.25f;
                    AudioMng.PlaySE("SE0190");
                }
            }

            return;
        }

        // 移動中にクリック・タップで実行するコマンドが確定したタイミング

        // 確定コマンドをセットする
        m_ExecCmdIndex = idx;
        m_ExecCmdPos = pos;

        // スキルだった場合はターゲットをセットする
        if (m_LocalState.cmdList[idx].Type == Common.DEFINE.CMD_TYPE.SKILL) {
            // A zero-length raycast at the point finds every collider under it. The last character
            // of a different type found becomes m_SkillTarget; the caster's own hit box is
            // skipped.
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 0f);
            foreach(var hit in hits) {
                if(!hit.collider) { continue; }
                if(hit.collider.tag != "Collider_CharHit") {
                    continue;
                }
                if(HitCollider.GetInstanceID() == hit.collider.GetInstanceID()) {
                    continue;
                }

                MapCharacter ifMapChar = hit.collider.GetComponentInParent<MapCharacter>();
                if (ifMapChar == null) {
                    continue;
                }
                if(ifMapChar.CharType == CharType) {
                    continue;
                }

                // 対象を記録しておく
                m_SkillTarget = hit.collider.transform.parent.gameObject;
            }
        }

        // Issuing a command cancels any walk toward an NPC or an item.
        RemoveTrackings();
    }

    /// <summary>
    /// 指定したコマンドスロットは実行できるか
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public bool IsEnableSetCommand(int idx) {
        // Checked in order: slot exists, holds a command, recast is over. Skill commands also need
        // enough MP and a matching role for the player, a permitted map for teleports, gates and
        // summons, and no active skill delay.
        if(idx >= m_LocalState.cmdList.Count) {
            return false;
        }

        // コマンド持ってないなら処理返す
        var cmd = m_LocalState.cmdList[idx];
        if (cmd.Type == Common.DEFINE.CMD_TYPE.NONE) {
            return false;
        }

        // リキャストタイム入ってたら処理返す
        if (m_LocalState.cmdList[idx].CurrentRecastTime > 0) {
            return false;
        }

        if (m_LocalState.cmdList[idx].Type == Common.DEFINE.CMD_TYPE.SKILL) {
            // 使おうとしてるスキル情報とって置く
            int skill_id = m_LocalState.cmdList[idx].id;
            Data_Skill.Param skillParam = ParamMng.GetSkillParam(skill_id);
            Common.DEFINE.SKILL_TYPE skillType = SkillMng.GetSkillType(skillParam);

            // プレイヤーの場合は実行できないスキルを省く
            if (CharMng.IsPlayer(m_LocalState)){
                // MPが足りならfalse
                if(SkillMng.GetMPCost(skillParam, m_LocalState) > m_LocalState.nowMP) {
                    return false;
                }

                // 職が一致しないスキルを実行してる場合はfalse
                Common.DEFINE.PLAYER_ROLE nowRole = this.GameMng.GetPlayerRole();
                Common.DEFINE.PLAYER_ROLE skillRole = SkillMng.GetRole(skillParam);
                bool isUnlock = SkillMng.IsBattlePropUnlock(skill_id, m_LocalState);
                // A skill of another role is usable only if its role is NONE or IsBattlePropUnlock
                // allows it.
                if (nowRole != skillRole && 
                    skillRole != Common.DEFINE.PLAYER_ROLE.NONE &&
                    !isUnlock) {
                    return false;
                }
            }

            switch(skillType) {
                // 召喚・テレポートが使えないマップなら
                case Common.DEFINE.SKILL_TYPE.CASTER_TELEPORT:
                case Common.DEFINE.SKILL_TYPE.CASTER_ENEMY_GATE:
                    if (!MapMng.IsPermitTeleport()) {
                        return false;
                    }
                    break;
                case Common.DEFINE.SKILL_TYPE.SUMMON_MELEE:
                case Common.DEFINE.SKILL_TYPE.SUMMON_CASTER:
                case Common.DEFINE.SKILL_TYPE.SUMMON_DECOY:
                    // 戦闘マップ以外では召喚が使えない
                    if (!MapMng.IsBattleMap()) {
                        return false;
                    }
                    break;
            }

            // スキルの使用ディレイ中なら使えない（プレイヤーの時はスキルのアイコンが灰色になってる場合は使えない）
            if (m_SkillDelay > 0) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 移動AIが特定のNPCを追跡する
    /// </summary>
    /// <param name="npcObj"></param>
    public void SetTrackingNPC(GameObject npcObj) {
        TrackingNPCObj = npcObj;

        // 相手が見えてる場合はすぐ近くまで移動しといてほしいな
        if (!CharMng.SearchTarget(gameObject, npcObj, m_SearchRadius)) {
            SetMoveTarget(npcObj.transform.position);
        }
    }

    /// <summary>
    /// NPC追跡モードを解除する
    /// </summary>
    private void RemoveTrackingNPC() {
        TrackingNPCObj = null;
    }

    /// <summary>
    /// 移動AIが特定のアイテムを追跡する
    /// </summary>
    /// <param name="itemObj"></param>
    public void SetTrackingItem(GameObject itemObj) {
        TrackingItemObj = itemObj;

        // 相手が見えてる場合はすぐ近くまで移動しといてほしいな
        if (!CharMng.SearchTarget(gameObject, itemObj, m_SearchRadius)) {
            SetMoveTarget(itemObj.transform.position);
        }
    }

    /// <summary>
    /// アイテム追跡モードを解除する
    /// </summary>
    private void RemoveTrackingItem() {
        TrackingItemObj = null;
    }

    /// <summary>
    /// 帰還の巻物キャストをする
    /// </summary>
    public void SetReturnTownCast() {
        // Sets IDLE so the next Update_Action can move into RETURN_CAST, since IsConfirmReturnCast
        // rejects higher-ranked actions.
        ClearPathMove();
        m_ReturnTownCastTime = 2.5f;
        m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
    }

    /// <summary>
    /// 全部の追跡モードを解除する
    /// </summary>
    public void RemoveTrackings() {
        RemoveTrackingNPC();
        RemoveTrackingItem();
    }

    /// <summary>
    /// NPCアクセス対象を削除する
    /// </summary>
    public void EndAccessNPC() {
        // The player's field is what IsAccessPlayerInMe reads, so clearing it releases the NPC.
        m_AccessingNPCObj = null; // 対象を削除
        m_AccessMenu.Close(); // キャラの横のメニューを強制的に閉じる
    }

    /// <summary>
    /// 削除する
    /// </summary>
    public void ExecDestroy(float delayTime = 0f) {
        // MoveTarget lives under a separate parent, so it is destroyed explicitly with the same
        // delay.
        Destroy(MoveTarget, delayTime); // 移動ターゲットを削除する
        Destroy(gameObject, delayTime);
    }

    /// <summary>
    /// 現在のHPを演算
    /// 死んだ場合は生き返らない
    /// （-0.1～0.1は切り捨て、0未満なら0、最大値を超えていたら最大値になる）
    /// （誤差で計算が狂わないように整数に変換してから計算する）
    /// </summary>
    /// <param name="value"></param>
    public void CalcNowHP(float value) {
        // The cast truncates toward zero, so -3.9 becomes -3 and 0.5 becomes 0.
        CalcNowHP((int)value);
    }

    /// <summary>
    /// 現在のHPを演算
    /// 死んだ場合は生き返らない
    /// （-0.1～0.1は切り捨て、0未満なら0、最大値を超えていたら最大値になる）
    /// </summary>
    /// <param name="value"></param>
    public void CalcNowHP(int value) {
        // 死んでいた場合は処理返す
        if (m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            // Dead characters and map changes ignore all HP changes.
            return;
        }

        if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAPCHANGE) {
            return;
        }

        int oldHP = m_LocalState.nowHP;

        // 足し算
        m_LocalState.nowHP += value;

        // 0未満なら0にしとく
        if (m_LocalState.nowHP < 0) {
            m_LocalState.nowHP = 0;
        }

        // 最大値を超えていたら最大値にしとく
        if (m_LocalState.nowHP > CharMng.GetCharParam_MaxHP(m_LocalState)) {
            m_LocalState.nowHP = CharMng.GetCharParam_MaxHP(m_LocalState);
        }

        // Only changes of -1 or less count toward damage taken (player) or damage dealt (enemies).
        if(value <= -1) {
            if(CharMng.IsPlayer(m_LocalState)) {
                GameMng.PlayingState.totalTakeDamage += (value * -1);
            }
            else if(CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
                GameMng.PlayingState.totalDamage += (value * -1);
            }
        }

        // 生き返りスキルが発動するか
        float activePro;
        // The anti-death passive is checked only on the step from above 0 to 0 or less. On success
        // HP is set to 1.
        if(CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
            CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL && 
            oldHP > 0 &&
            m_LocalState.nowHP <= 0) {

            activePro = SkillMng.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.DISABLE_DEAD, Common.DEFINE.SKILL_VALUE_TYPE.SECONDARY);
            if(ProbabilityCalclator.DetectFromPercent(activePro) == true) {
                SetNowHP(1);
            }
        }

        float effVal = CharMng.GetBuffValue(m_LocalState, Common.DEFINE.BUFF_TYPE.FIRE_REVIVE);
        // With a FIRE_REVIVE buff of at least 1, reaching 0 HP heals fully (SetNowHP clamps 999999
        // to max) and runs skill 4020. The buff is then removed unless the
        // BUFF_SELF_REVIVE_CONTINUE chance succeeds.
        if(m_LocalState.nowHP <= 0 && effVal >= 1) {

            SetNowHP(999999);
            StartCoroutine(SkillMng.ExecSkill(4020, this.gameObject, transform.position));

            // バフを切る
            bool destroyBuff = true;

            // 永続化スキルを持ってたらバフを切らない
            activePro = CharMng.GetBattlePropertyTotalValue(m_LocalState, Common.DEFINE.BATTLE_PROPERTY_TYPE.BUFF_SELF_REVIVE_CONTINUE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
            if (ProbabilityCalclator.DetectFromPercent(activePro) == true) {
                destroyBuff = false;
            }

            if (destroyBuff) {
                MapCharacter mapChar = this;
                CharMng.RemoveBuffReferenceID(ref mapChar, (int)Common.DEFINE.BUFF_TYPE.FIRE_REVIVE);
            }
        }
    }

    /// <summary>
    /// 現在のHPを指定の値にする
    /// </summary>
    /// <param name="value"></param>
    public void SetNowHP(int value) {
        // Once DEAD, HP is forced to 0 whatever value is passed. Otherwise the value is clamped
        // between 0 and max HP.
        if (m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            m_LocalState.nowHP = 0;
            return;
        }

        m_LocalState.nowHP = value;

        // 0未満なら0にしとく
        if (m_LocalState.nowHP < 0) {
            m_LocalState.nowHP = 0;
        }

        // 最大値を超えていたら最大値にしとく
        if (m_LocalState.nowHP > CharMng.GetCharParam_MaxHP(m_LocalState)) {
            m_LocalState.nowHP = CharMng.GetCharParam_MaxHP(m_LocalState);
        }
    }

    /// <summary>
    /// 現在のMPを演算
    /// （-0.1～0.1は切り捨て、0未満なら0、最大値を超えていたら最大値になる）
    /// （誤差で計算が狂わないように整数に変換してから計算する）
    /// </summary>
    /// <param name="value"></param>
    public void CalcNowMP(float value) {
        // Truncates toward zero like CalcNowHP, so fractional recovery below 1 adds nothing.
        CalcNowMP((int)value);
    }

    /// <summary>
    /// 現在のMPを演算
    /// （-0.1～0.1は切り捨て、0未満なら0、最大値を超えていたら最大値になる）
    /// </summary>
    /// <param name="value"></param>
    public void CalcNowMP(int value) {
        // Dead characters ignore MP changes. The result is clamped between 0 and max MP.
        if (m_Action == Common.DEFINE.MAPCHAR_ACTION.DEAD) {
            return;
        }

        // 足し算
        m_LocalState.nowMP += value;

        // 0未満なら0にしとく
        if (m_LocalState.nowMP < 0) {
            m_LocalState.nowMP = 0;
        }

        // 最大値を超えていたら最大値にしとく
        if (m_LocalState.nowMP > CharMng.GetCharParam_MaxMP(m_LocalState)) {
            m_LocalState.nowMP = CharMng.GetCharParam_MaxMP(m_LocalState);
        }
    }

    /// <summary>
    /// キャラやエフェクトを非表示にする
    /// </summary>
    public void HiddenChar(bool isDeadStaging) {
        // With isDeadStaging true, the sprite stays visible for the death animation; teleport and
        // return pass false and hide it too. Shadow, gauges, names, particles and lights are
        // hidden in both cases.
        if (!isDeadStaging) {
            m_CharSprite.gameObject.SetActive(false);
        }

        CharShadow.SetActive(false);
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY || CharMng.IsPlayerSummon(m_LocalState)) {
            // HPゲージの非表示も実行する
            HPGaugeCanvas.GetComponent<CharacterHPGauge>().Hidden();
        }
        if(CharType == Common.DEFINE.MAPCHAR_TYPE.NPC &&
            CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
            GetComponentInChildren<CharacterName>().Hidden(false);
        }

        // 付随する演出を非表示
        var ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach(var particleSystem in ParticleSystems) {
            particleSystem.Stop();
            particleSystem.Clear();
        }
        var lights = gameObject.GetComponentsInChildren<Light>();
        foreach(var light in lights) {
            light.enabled = false;
        }
    }

    /// <summary>
    /// キャラクターとか付随する演出を表示する
    /// </summary>
    public void DisplayChar() {
        // Reverses HiddenChar. Only enemies get their HP gauge shown again here, and particles are
        // restarted.
        m_CharSprite.gameObject.SetActive(true);
        CharShadow.SetActive(true);
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
            // HPゲージの再表示も実行する
            HPGaugeCanvas.GetComponent<CharacterHPGauge>().Display();
        }
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.NPC &&
            CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
            GetComponentInChildren<CharacterName>().Display();
        }

        // 付随する演出を表示
        var ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var particleSystem in ParticleSystems) {
            particleSystem.Play();
        }
        var lights = gameObject.GetComponentsInChildren<Light>();
        foreach (var light in lights) {
            light.enabled = true;
        }
    }

    /// <summary>
    /// スキルの射程範囲内の指定オブジェクトを捕らえているか？
    /// </summary>
    /// <returns></returns>
    private bool CheckSkillRange(int skill_id) {
        // -1 means no skill, so the check fails. A hit range of -1 from SkillManager counts as
        // always in range.
        if (skill_id == -1) {
            return false;
        }

        float targetRange = SkillMng.GetHitRange(skill_id, this.gameObject);
        if (targetRange == -1) {
            return true;
        }

        Vector2 playerPos = transform.position;
        Vector2 targetPos = Vector2.zero;
        if (m_SkillTarget != null) {
            targetPos = m_SkillTarget.transform.position;
        }
        else {
            // ターゲットがなかったら座標を狙う
            targetPos = m_ExecCmdPos;
        }

        Vector2 targetDir = (targetPos - playerPos).normalized;

        Ray ray = new Ray(playerPos, targetDir);
        Debug.DrawRay(ray.origin, ray.direction * targetRange, Color.red, 0.5f, false);

        // Casts from the caster toward the target, or toward the command point when there is none,
        // out to the hit range. It succeeds on hitting the target, or on hitting any other-type
        // character when there is no target.
        RaycastHit2D[] hits = Physics2D.RaycastAll(playerPos, targetDir, targetRange);
        foreach(var hit in hits) {
            if(hit.collider.tag != "Collider_CharHit") {
                continue;
            }

            MapCharacter ifMapChara = hit.collider.GetComponentInParent<MapCharacter>();
            if(ifMapChara == null) {
                continue;
            }

            // ターゲットがあったならターゲットに当たったらtrue
            if(m_SkillTarget != null && ifMapChara.gameObject.GetInstanceID() == m_SkillTarget.GetInstanceID()) {
                return true;
            }

            // ターゲットがなかったら敵に当たったらtrue
            if (m_SkillTarget == null && ifMapChara.CharType != CharType) {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// 自分にプレイヤーがアクセス中か
    /// <para>アクセス中は動けないように処理する</para>
    /// </summary>
    /// <returns></returns>
    private bool IsAccessPlayerInMe() {
        // プレイヤー自身の場合
        if (CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER &&
            CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
            return false;
        }

        // NPCにアクセスしてねぇ…
        GameObject tmp = Player.GetComponent<MapCharacter>().AccesingNPCObj;
        if (tmp == null) {
            return false;
        }

        // アクセスしている先が自分自身なら処理返す
        if (this.gameObject.GetInstanceID() == tmp.GetInstanceID()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 自分のアニメーションバンドルを削除する
    /// </summary>
    public void InitAnimationBundle() {
        // LoadCharacter fetches the bundle again from AnimationManager when this field is null.
        this.AnimationBundle = null;
    }

    // スキル特殊『突撃・テレポート』
    private void SetSkillMoveMode(Common.DEFINE.SKILL_TYPE skillType) {
        Vector2 SetPos = Vector2.zero; // 初期化かけとく

        switch(skillType) {
            case Common.DEFINE.SKILL_TYPE.MELEE_CHARGE_ATTACK:
                // A charge aims 10 units past the caster toward the command point. A teleport
                // targets the point itself.
                float charge_length = 10.0f;
                float degree = MapMng.PosToDegree(transform.position, m_ExecCmdPos);
                SetPos = MapMng.DegreeAndDistanceToPos(transform.position, degree, charge_length);
                break;
            case Common.DEFINE.SKILL_TYPE.CASTER_TELEPORT:
                SetPos = m_ExecCmdPos;
                break;
        }

        // SetMoveTarget is called before the mode flag is set, because SetMoveTarget ignores calls
        // during skill movement.
        SetMoveTarget(SetPos);
        AstarAI.canMove = true;
        m_IsSkillMoveMode = true;
    }

    // スキルの突撃突撃・テレポートを終了
    private void EndSkillMoveMode() {
        // Clearing the flag before SetMoveTarget matters for the same reason: the call parks
        // MoveTarget on the current position.
        AstarAI.canMove = false;
        m_IsSkillMoveMode = false;
        AstarAI.canSearch = false;
        // キャラ表示しなおす
        DisplayChar();
        SetMoveTarget(transform.position);
    }

    public void SetKnockBackMode(float distance) {
        // Ignored when already knocked back, for id 8000, and for enemies that cannot see the
        // player.
        if(m_IsKnockBackMode) {
            return;
        }

        // 学習の深淵は吹っ飛ばない
        if(m_LocalState.id == 8000) {
            return;
        }

        if(CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY &&
            CharMng.SearchTarget(this.gameObject, Player, m_SearchRadius) == false) {
            return;
        }

        m_IsKnockBackMode = true;
        // 移動中ならその動きを破壊させて安全確保しとく
        // ※動作を破壊しておかないと、MovePathをコルーチンで待ってる場合に検索・移動が動いてしまうので
        if (m_Action == Common.DEFINE.MAPCHAR_ACTION.MOVE) {
            m_Action = Common.DEFINE.MAPCHAR_ACTION.IDLE;
            ClearPathMove();
            m_IsRunningExecSearchPath = false;
            m_IsRunningExecMovePath = false;
        }

        // 移動とは真逆の方向をノックバックしたい
        Common.DEFINE.MAPCHAR_DIR dir = Common.DEFINE.MAPCHAR_DIR.D;
        // Pushes opposite to the current facing. For example, facing UL sends the character toward
        // DR.
        switch (m_LocalState.dir) {
            // Up
            case Common.DEFINE.MAPCHAR_DIR.U:
                dir = Common.DEFINE.MAPCHAR_DIR.D;
                break;
            // UpLeft
            case Common.DEFINE.MAPCHAR_DIR.UL:
                dir = Common.DEFINE.MAPCHAR_DIR.DR;
                break;
            // Left
            case Common.DEFINE.MAPCHAR_DIR.L:
                dir = Common.DEFINE.MAPCHAR_DIR.R;
                break;
            // DownLeft
            case Common.DEFINE.MAPCHAR_DIR.DL:
                dir = Common.DEFINE.MAPCHAR_DIR.UR;
                break;
            // Down
            case Common.DEFINE.MAPCHAR_DIR.D:
                dir = Common.DEFINE.MAPCHAR_DIR.U;
                break;
            // DownRight
            case Common.DEFINE.MAPCHAR_DIR.DR:
                dir = Common.DEFINE.MAPCHAR_DIR.UL;
                break;
            // Right
            case Common.DEFINE.MAPCHAR_DIR.R:
                dir = Common.DEFINE.MAPCHAR_DIR.L;
                break;
            // UpRight
            case Common.DEFINE.MAPCHAR_DIR.UR:
                dir = Common.DEFINE.MAPCHAR_DIR.DL;
                break;
        }

        float degree = MapMng.CharDirToDegree(dir);
        Vector2 SetPos = MapMng.DegreeAndDistanceToPos(transform.position, degree, distance);

        // MoveTarget is set directly and searching and moving are turned on by hand, because
        // SetMoveTarget's search coroutine aborts during knockback.
        this.MoveTarget.transform.position = SetPos;
        AstarAI.canSearch = true;
        AstarAI.canMove = true;
    }

    private void EndKnockBackMode() {
        // The flag is cleared before SetMoveTarget so that the follow-up search is not cancelled
        // as a knockback one.
        AstarAI.canSearch = false;
        AstarAI.canMove = false;
        m_IsKnockBackMode = false;
        SetMoveTarget(transform.position);
    }

    /// <summary>
    /// ゲーム中ボイスを再生する
    /// </summary>
    /// <param name="voiceName"></param>
    /// <param name="isIgnoreDelay"></param>
    public void PlayGameVoice(string voiceName, bool isIgnoreDelay = false) {
        // Each played voice restarts the 0.5 s gap, including voices that skipped it.
        if (!isIgnoreDelay && m_PlayGameVoiceDelay > 0) {
            return;
        }

        AudioMng.PlayGameVoice(voiceName);
        m_PlayGameVoiceDelay = PLAY_GAMEVOICE_DELAY;
    }

    /// <summary>
    /// 依頼者クエスト納品判定関数
    /// </summary>
    private bool CheckQuestSymbol() {
        // ADV中は見えちゃダメだぞ
        if (GameMng.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN) {
            return false;
        }

        // True when some QUEST_ORDER menu entry passes its flags, has quest data, is neither
        // cleared nor ordered, and has its open flag set (or has none, marked -1).
        if (m_NPCMenuList != null) {
            foreach (var menu in m_NPCMenuList) {
                if (menu.type != Common.DEFINE.NPC_MENU_TYPE.QUEST_ORDER) {
                    continue;
                }

                if (!GameMng.CompareFlagState(menu.scenarioFlags)) {
                    continue;
                }

                var questParam = ParamMng.GetQuestParam(menu.quest_id);
                if (questParam == null) {
                    continue;
                }

                // クリアしていたら次へ
                if (GameMng.IsClearedQuest(menu.quest_id)) {
                    continue;
                }

                // 依頼済みなら次へ
                if (GameMng.IsOrderedQuest(menu.quest_id)) {
                    continue;
                }

                // 依頼条件があるならチェック
                if (questParam.open_flag != -1) {
                    Common.ScenarioFlagState flagState = new Common.ScenarioFlagState();
                    flagState.idx = questParam.open_flag;
                    flagState.state = true;

                    if (!GameMng.CompareFlagState(flagState)) {
                        continue; // forの次の処理へ
                    }
                }

                return true;
            }
        }

        return false;
    }

    private void OnDestroy() {
        // Stops any iTween animation still running on this object so it does not outlive the
        // character.
        iTween.Stop(gameObject);
    }
}
