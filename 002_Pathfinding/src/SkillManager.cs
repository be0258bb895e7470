/*
 * Runs every skill in the game from the skill table. ExecSkill waits out a skill's start-up time,
 * charges MP, and then does one of three things by execution type: spawns SkillObject instances,
 * applies buffs directly, or loads a summoned character. Spawned objects send their colliders back
 * through IsColliderValidSkill and the two HitSkill methods. These sort targets, roll values with
 * CalcSkillValue, and add criticals, shields, status buffs, drains and extra elemental hits. The
 * Get* helpers turn a skill id, the user's level and equipment battle properties into values,
 * times, effects, positions and description text. All of them use the manager references filled in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Common;
using static Common.DEFINE;

// スキル毎の情報を付加するスクリプト 
public class SkillManager : SingletonMonoBehaviour<SkillManager>
{
    //-----------------------------------------------.
    // ::Define
    //-----------------------------------------------.
    public const string SKILLOBJECT_PARENT_OBJ_NAME = "SkillObjects";

    //-----------------------------------------------.
    // ::Structure
    //-----------------------------------------------.
    // スキルのヒットまでの経過距離
    public struct SkillHitColAndDistance
    {
        /// <summary>
        /// This is a sort key rather than a plain distance. HitSkill multiplies the real distance
        /// by 10000 for character colliders and by 100000 for any other collider. It sets the key
        /// to 0 for the enemy shown in the UI panel, so an ascending sort puts preferred targets
        /// first.
        /// </summary>
        public float distance;
        /// <summary>
        /// The collider this key belongs to. After sorting, HitSkill starts a hit coroutine on it.
        /// </summary>
        public Collider2D col;
    }

    //-----------------------------------------------.
    // ::Enumeration
    //-----------------------------------------------.
    // スキルの実行タイプ（GameObject生成、バフ/デバフ直接実行、召喚実行）
    private enum EXEC_TYPE {
        /// <summary>
        /// Only the int overload of GetExecType returns this, and only for an id with no table row.
        /// </summary>
        NONE = -1,
        /// <summary>
        /// Default for every skill type not listed in GetExecType. ExecSkill spawns skill objects
        /// for it through CreateSkillObject.
        /// </summary>
        OBJECT = 0,
        /// <summary>
        /// Self buffs and minion support. ExecSkill applies the effect at once and creates no skill
        /// object.
        /// </summary>
        SELF = 1,
        /// <summary>
        /// The SUMMON_MELEE, SUMMON_CASTER and SUMMON_DECOY types. ExecSkill loads a summoned
        /// character at the target position.
        /// </summary>
        SUMMON = 2
    }

    //-----------------------------------------------.
    // ::Variable
    //-----------------------------------------------.
    // Game System
    private GameManager         GameManager         = null;
    /// <summary>
    /// These references are copied from their singletons in Start and are null until then. Every
    /// skill method below reads table rows through ParamManager and buffs, stats or battle
    /// properties through CharacterManager, so none of them can run before Start.
    /// </summary>
    private ParamManager        ParamManager        = null;
    private MapManager          MapManager          = null;
    private BattleEffectManager BattleEffectManager = null;
    private CharacterManager    CharacterManager    = null;
    private UIManager           UIManager           = null;
    private ConfigManager       ConfigManager       = null;
    /// <summary>
    /// Used only to convert MINION_ADD_SKILL equipment properties into Affix lists. ExecSkill uses
    /// these for minion support values and CalcSkillValue uses them for minion shots.
    /// </summary>
    private ItemManager         ItemManager         = null;

    // SkillObject Prefab
    [SerializeField]
    private GameObject          PrefabSkillObject   = null;

    // Skill Icon Sprite
    [System.Serializable]
    public struct IconSprite 
    {
        /// <summary>
        /// Every sprite that Resources.LoadAll found at filePath. GetIconSprite searches this array
        /// by sprite name.
        /// </summary>
        public Sprite[] sprites;
        /// <summary>
        /// Resources path that acts as the key. Skills whose icon_path matches share this entry, so
        /// each path is loaded at most once.
        /// </summary>
        public string filePath;
    }
    /// <summary>
    /// Serialized list that may already hold entries set in the inspector. LoadSprites appends to
    /// it and skips any path already present, so an inspector entry for a path takes the place of
    /// loading that path.
    /// </summary>
    [SerializeField]
    private List<IconSprite>    m_IconSprites       = null;

    //-----------------------------------------------.
    // ::Function
    //-----------------------------------------------.
    //----------------------------.
    // ■MonoBehaviourEvent：初期化処理.
    //----------------------------.
    public void Awake()
    {
        // Only the instance the singleton base reports survives. Any other copy destroys its own
        // GameObject and returns before DontDestroyOnLoad, so a scene that brings a second
        // SkillManager keeps the first one.
        if( this != Instance )
        {
            Destroy( gameObject );
            return;
        }
        // Keeps the surviving manager alive across scene loads, together with the hit and skill
        // coroutines it hosts.
        DontDestroyOnLoad( gameObject );
    }

    //----------------------------.
    // ■MonoBehaviourEvent：起動、初回初期化処理.
    //----------------------------.
    private void Start()
    {
        // Unity runs Awake on every loaded object before any Start, so the other singletons are
        // set up by the time they are fetched here. Until this method ends, every manager field is
        // still null.
        GameManager         = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager        = SingletonMonoBehaviour<ParamManager>.Instance;
        MapManager          = SingletonMonoBehaviour<MapManager>.Instance;
        BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
        CharacterManager    = SingletonMonoBehaviour<CharacterManager>.Instance;
        UIManager           = SingletonMonoBehaviour<UIManager>.Instance;
        ConfigManager       = SingletonMonoBehaviour<ConfigManager>.Instance;
        ItemManager         = SingletonMonoBehaviour<ItemManager>.Instance;
        // Sprite loading reads the skill table through ParamManager, so this call must stay after
        // the assignments above.
        LoadSprites();
    }

    //----------------------------.
    // ■MonoBehaviourEvent：更新処理.
    //----------------------------.
    private void Update()
    {
    }

    //----------------------------.
    // ■このスクリプトの動作に必要な画像ファイルの事前読み込みを行う関数.
    //----------------------------.
    public void LoadSprites()
    {
        // Walks the first sheet of the skill table. Each row whose icon_path is not yet in
        // m_IconSprites triggers one Resources.LoadAll.
        Data_Skill dataSkill = ParamManager.GetSkillData();

        foreach( Data_Skill.Param skillParam in dataSkill.sheets[0].list )
        {
            // 重複チェック
            IconSprite iconSprite;
            iconSprite = new IconSprite();
            // Linear search over the entries loaded so far. When several skills share one icon
            // path, only the first of them loads it. The skills after it reuse that entry because
            // the list grows inside this loop.
            bool isAlreadyExists = false;
            foreach( IconSprite _iconSprite in m_IconSprites )
            {
                if( _iconSprite.filePath == skillParam.icon_path )
                {
                    isAlreadyExists = true;
                    break;
                }
            }
            if( isAlreadyExists ) continue;

            // 保存
            iconSprite.sprites  = Resources.LoadAll<Sprite>( skillParam.icon_path );
            iconSprite.filePath = skillParam.icon_path;
            // The entry is stored under the row's icon_path, so GetIconSprite can later match rows
            // with the same path to it.
            m_IconSprites.Add( iconSprite );
        }
    }

    //----------------------------.
    // ■スキルのアイコン画像を取得する関数    
    //----------------------------.
    public Sprite GetIconSprite( int skill_id ) {

        // Resolves the skill row, finds the loaded entry whose path equals the row's icon_path,
        // then finds the sprite named icon_spriteName. Returns null if the skill id is unknown,
        // the path was never loaded, or no sprite has that name.
        Data_Skill.Param skillParam = ParamManager.GetSkillParam( skill_id );
        if( skillParam == null ) {
            return null;
        }

        Sprite _sprite = null;
        foreach( IconSprite iconSprite in m_IconSprites )
        {
            if( iconSprite.filePath == skillParam.icon_path )
            {
                // Array.Find returns the first sprite with a matching name, or null. The break
                // means only the first entry with a matching path is searched.
                _sprite = System.Array.Find( iconSprite.sprites, sprite => sprite.name.Equals( skillParam.icon_spriteName ) );
                break;
            }
        }
        return _sprite;
    }    

    //----------------------------.
    // ■スキルを実行する関数    
    // ・skill_id:使用するスキルID
    // ・createCharObj:使用するキャラのGameObject
    // ・targetPos:スキルの実行位置（ターゲットが発生した時点での位置）
    //----------------------------.
    public IEnumerator ExecSkill( int skill_id, GameObject createCharObj, Vector2 targetPos ) {
        // Coroutine for one use of a skill. Only an unknown id returns before any effect.
        // Otherwise it plays a voice, waits startTime, charges MP and dispatches by execution
        // type. A caller that yields on it resumes after the spawn or summon finishes. The SELF
        // branch finishes in the same frame as the MP charge.
        Data_Skill.Param skillParam = ParamManager.GetSkillParam( skill_id );
        if( skillParam == null ) {
            yield break;
        }
        
        // The caster object must carry a MapCharacter. Its LocalState decides the voice, MP and
        // property lookups below.
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        // 音声再生
        if( CharacterManager.IsPlayer( createChar.LocalState ) )
        {
            // The voice plays only when the caster is the player, and it plays before the start-up
            // wait.
            string voiceName = GetPlayerVoiceName( skillParam );
            createChar.PlayGameVoice( voiceName, true );
        }
        
        // スタートアップ
        yield return new WaitForSeconds( skillParam.startTime );

        // MP消費
        int  mpCost = GetMPCost( skill_id, createCharObj );
        // MP is charged after the start-up wait but before the type dispatch. A summon that cannot
        // be created, or a SELF roll below 1, has therefore still spent its MP. GetMPCost returns
        // 0 for non-player casters, so enemies pay nothing.
        createChar.CalcNowMP( mpCost * -1 );

        // The type and both values are read once here, at the caster's current level and
        // equipment. The SELF branch reads the values again where it needs them, and SUMMON passes
        // this secondary value to LoadPlayerSummon.
        SKILL_TYPE skillType = GetSkillType( skillParam );
        float      primaryValue   = GetPrimaryValue( skill_id, createCharObj );
        float      secondaryValue = GetSecondaryValue( skill_id, createCharObj );

        // 金の射撃なら、実際に金を消費
        if( skillType == SKILL_TYPE.CASTER_SHOT_MONEY && GameManager.Money > 0 )
        {
            // The money shot subtracts the secondary value truncated to int, so 25.0 removes 25.
            // The guard above only checks that some money remains.
            GameManager.Money -= (int)secondaryValue;
        }

        // 実行タイプ別
        switch( GetExecType( skillParam ) )
        {
            // NONE does nothing further. MP has already been charged by this point.
            case EXEC_TYPE.NONE:
            break;

            // GameObject生成（攻撃判定）
            case EXEC_TYPE.OBJECT:
                // Waits for CreateSkillObject, so a caller yielding on ExecSkill also waits for
                // every spawned object's Setup.
                yield return StartCoroutine( CreateSkillObject( skillParam, createCharObj, targetPos ) );
            break;

            // バフ付与・デバフ解除
            case EXEC_TYPE.SELF:
                // buff_time -1 is the untimed value AddBuff receives. Only BUFF_SELF_PRIMARY_TIME
                // replaces it.
                int		buff_id		= -1;
                float	buff_value	= 0.0f;
                float	buff_time	= -1.0f;

                // minValue and maxValue feed the roll after this switch. Self buffs set both to 10
                // so the roll always passes. Minion types take the value of their matching
                // equipment affix.
                float	minValue	= 0.0f;
                float	maxValue	= 0.0f;
                float	skillValue	= 0;

                switch( skillType )
                {
                    case SKILL_TYPE.BUFF_SELF_NORMAL:
                    case SKILL_TYPE.BUFF_SELF_PRIMARY_TIME:
                        // For these two types the secondary value is a buff id, truncated to int.
                        // A secondary value of 12.0 adds buff 12.
                        buff_id = (int)GetSecondaryValue( skill_id, createCharObj );
                        if( skillType == SKILL_TYPE.BUFF_SELF_NORMAL ) {
                            buff_value = GetPrimaryValue( skill_id, createCharObj );
                        } else if( skillType == SKILL_TYPE.BUFF_SELF_PRIMARY_TIME ) {
                            // Timed variant: the buff strength is fixed at 1 and the primary value
                            // becomes the duration passed to AddBuff.
                            buff_value = 1;
                            buff_time  = GetPrimaryValue( skill_id, createCharObj );
                        }
                        // AddBuff takes the character by ref, so the callee may replace the
                        // createChar reference used below.
                        CharacterManager.AddBuff( ref createChar, buff_id, buff_value, buff_time );
                        // Set to 10 only so the later roll passes. The buff itself was already
                        // applied above.
                        minValue = 10;
                        maxValue = 10;
                    break;
                    case SKILL_TYPE.BUFF_SELF_ATK_UP_DEF_DOWN:
                        // ATK UP
                        buff_id     = 4;
                        // The first buff, id 4, takes the primary value with no time limit (-1).
                        buff_value  = GetPrimaryValue( skill_id, createCharObj );
                        CharacterManager.AddBuff( ref createChar, buff_id, buff_value, -1 );

                        // DEF DOWN

                        // 装備による防御スキル低下無効
                        float enemyPropValue = CharacterManager.GetBattlePropertyTotalValue(
                            createChar.LocalState,
                            BATTLE_PROPERTY_TYPE.BUFF_SELF_DISABLE_DEF_DOWN,
                            BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                        );
                        // An equipment total above 0 for BUFF_SELF_DISABLE_DEF_DOWN skips the
                        // second buff (id 16, secondary value) and keeps only the first.
                        if( enemyPropValue <= 0 ) {
                            buff_id     = 16;
                            buff_value  = GetSecondaryValue( skill_id, createCharObj );
                            CharacterManager.AddBuff( ref createChar, buff_id, buff_value, -1 );
                        }

                        minValue = 10;
                        maxValue = 10;
                    break;
                    case SKILL_TYPE.BUFF_SELF_ATK_MATK_UP:
                        // ATK,MATK UP
                        buff_id     = 4;
                        // Buff ids 4 and 5 both receive the primary value, untimed.
                        buff_value  = GetPrimaryValue( skill_id, createCharObj );
                        CharacterManager.AddBuff( ref createChar, buff_id, buff_value, -1 );
                        buff_id     = 5;
                        buff_value  = GetPrimaryValue( skill_id, createCharObj );
                        CharacterManager.AddBuff( ref createChar, buff_id, buff_value, -1 );

                        minValue = 10;
                        maxValue = 10;
                    break;
                    // The minion types read MINION_ADD_SKILL equipment properties as affixes. An
                    // affix whose secondaryValue equals this skill id supplies the effect size
                    // through its primaryValue.
                    case SKILL_TYPE.MINION_HEAL_HP:
                    case SKILL_TYPE.MINION_HEAL_MP:
                    case SKILL_TYPE.MINION_BUFF_ATK_MATK_UP:
                    case SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP:
                    case SKILL_TYPE.MINION_BUFF_MOVESPEED_UP:
                        // 装備が持っている属性をAffixに変換して取得
                        List<Affix> affixList = ItemManager.BattlePropertyToAffixList( BATTLE_PROPERTY_TYPE.MINION_ADD_SKILL );
                        
                        // ヒットしたスキルの効果値を取得
                        foreach( Affix affix in affixList ) {
                            // 同じスキル
                            if( skill_id == affix.secondaryValue ) {
                                // The inner switch has only a default, so every minion type uses
                                // the affix primaryValue as both bounds. The break after it stops
                                // at the first matching affix.
                                switch( skillType ) {

                                    default:
                                        minValue = affix.primaryValue;
                                        maxValue = affix.primaryValue;
                                    break;
                                }
                                break;
                            }
                        }
                    break;
                }

                // Random.Range with float bounds includes both ends, so the +1 turns bounds of 10
                // and 10 into a roll in [10, 11]. A minion skill with no matching affix keeps 0
                // and 0 and rolls in [0, 1]. That almost always ends here, before any effect or
                // heal.
                skillValue  = Random.Range( minValue, maxValue + 1 );
                if( skillValue < 1 ) {
                    yield break;
                }

                // The effects and minion results below go to the player's map character, not to
                // the caster object. For minion skills this means the heal or buff lands on the
                // player.
                MapCharacter playerChar = CharacterManager.GetPlayerMapCharacter();
                int effect_id           = skillParam.hitEffect_id;
                // The effect scale is read from the player's state, because the effect is attached
                // to the player's object.
                Vector3 effect_scale    = CharacterManager.GetEffectScale( playerChar.LocalState );
                switch( skillType )
                {
                    case SKILL_TYPE.BUFF_SELF_NORMAL:
                    case SKILL_TYPE.BUFF_SELF_ATK_UP_DEF_DOWN:
                    case SKILL_TYPE.BUFF_SELF_PRIMARY_TIME:
                    case SKILL_TYPE.BUFF_SELF_ATK_MATK_UP:
                        // Self buffs were already added in the first switch, so here they only
                        // play the skill's hit effect on the player.
                        StartCoroutine( BattleEffectManager.PlayEffect( effect_id, Vector2.zero, effect_scale, playerChar.gameObject ) );
                    break;

                    case SKILL_TYPE.MINION_HEAL_HP:
                        // Heals by the rolled value and shows it truncated. An affix value of 30
                        // rolls between 30 and 31 and displays as 30 or 31.
                        playerChar.CalcNowHP( skillValue );
                        StartCoroutine( BattleEffectManager.PlayEffect( effect_id, Vector2.zero, effect_scale, playerChar.gameObject ) );
                        playerChar.DrawValueText( (int)skillValue, CMDVALUE_TYPE.HEAL_HP );
                    break;

                    case SKILL_TYPE.MINION_HEAL_MP:
                        playerChar.CalcNowMP( skillValue );
                        StartCoroutine( BattleEffectManager.PlayEffect( effect_id, Vector2.zero, effect_scale, playerChar.gameObject ) );
                        playerChar.DrawValueText( (int)skillValue, CMDVALUE_TYPE.HEAL_MP );
                    break;
                    
                    case SKILL_TYPE.MINION_BUFF_ATK_MATK_UP:
                        // Minion buffs use the rolled value as the buff strength: ids 4 and 5
                        // here, 6 and 7 for the next type, 13 for movement. All are untimed.
                        CharacterManager.AddBuff( ref playerChar, 4, skillValue, -1 );
                        CharacterManager.AddBuff( ref playerChar, 5, skillValue, -1 );
                        StartCoroutine( BattleEffectManager.PlayEffect( effect_id, Vector2.zero, effect_scale, playerChar.gameObject ) );
                    break;

                    case SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP:
                        CharacterManager.AddBuff( ref playerChar, 6, skillValue, -1 );
                        CharacterManager.AddBuff( ref playerChar, 7, skillValue, -1 );
                        StartCoroutine( BattleEffectManager.PlayEffect( effect_id, Vector2.zero, effect_scale, playerChar.gameObject ) );
                    break;

                    case SKILL_TYPE.MINION_BUFF_MOVESPEED_UP:
                        CharacterManager.AddBuff( ref playerChar, 13, skillValue, -1 );
                        StartCoroutine( BattleEffectManager.PlayEffect( effect_id, Vector2.zero, effect_scale, playerChar.gameObject ) );
                    break;
                }
            break;

            // 召喚実行
            case EXEC_TYPE.SUMMON:

                // 召喚出来ないならスルー
                int summonCharID = CharacterManager.GetPlayerSummonCharID( skillType );
                // -1 means the player cannot create this summon type. The method ends here with MP
                // already spent.
                if( summonCharID == -1 ) {
                    yield break;
                }

                // 召喚スキルエフェクト再生
                int        effect_id_s    = skillParam.shotEffect_id;
                // The summon effect plays at the target position, scaled for the summoned
                // character id. It runs on its own and is not awaited.
                Vector3    effect_scale_s = CharacterManager.GetEffectScale( summonCharID );
                StartCoroutine( BattleEffectManager.PlayEffect( effect_id_s, targetPos, effect_scale_s, null ) );

                // 召喚キャラクターの状態を作成し、ターゲット位置に配置
                CharacterState summonCharState = CharacterManager.CreatePlayerSummonState( skillType );
                // The new character state is placed at the target position captured when ExecSkill
                // was called.
                summonCharState.pos_x = targetPos.x;
                summonCharState.pos_y = targetPos.y;

                // A fixed 0.1 s pause separates the effect start from the load. LoadPlayerSummon
                // is then awaited and receives the secondary value computed before the dispatch.
                yield return new WaitForSeconds( 0.1f );
                yield return StartCoroutine( CharacterManager.LoadPlayerSummon( summonCharState, secondaryValue ) );

            break;
        }
    }


// Create And Destroy
//------------------------------------------------------------------------------------------------------------------------------

    //----------------------------.
    // ■スキルオブジェクトを生成する関数    
    // ・param:使用するスキルのパラメータ
    // ・createCharObj:使用するキャラのGameObject
    // ・targetPos:スキルを使用した時のターゲットの位置
    //----------------------------.
    public IEnumerator CreateSkillObject( Data_Skill.Param param, GameObject createCharObj, Vector2 targetPos ) {

        // Spawns one or three SkillObject instances for a skill and waits for each Setup in turn.
        // Without the prefab, or without a scene object named by SKILLOBJECT_PARENT_OBJ_NAME, it
        // spawns nothing, even for skills that would be parented to the caster.
        if( PrefabSkillObject == null ) {
            yield break;
        }

        GameObject parentObj = GameObject.Find( SKILLOBJECT_PARENT_OBJ_NAME );
        if( parentObj == null ) {
            yield break;
        }

        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        // チャージアタックはキャラ配下に出現させる
        SKILL_TYPE skillType = GetSkillType( param );
        // A charge attack is parented to the caster, so it follows the character.
        // DestroySkillObjects searches only the shared parent and does not remove it.
        switch( skillType ) {
            case SKILL_TYPE.MELEE_CHARGE_ATTACK:
                parentObj = createCharObj;
            break;
        }

        // 同じオブジェクトが出っぱなしになる可能性があるスキルは出現前に削除しておく
        switch( param.id ) {
            // These four ids are also parented to the caster. Any existing skill object with the
            // same id under that caster is destroyed first, so a new cast replaces earlier ones
            // instead of adding to them.
            case 1008:
            case 2016:
            case 5110:
            case 5120:
                parentObj = createCharObj;
                // GetComponentsInChildren includes the caster object itself and children at any
                // depth.
                SkillObject[] skillObjects = parentObj.GetComponentsInChildren<SkillObject>();
                foreach( SkillObject skillObject in skillObjects ) {
                    if( skillObject.SkillParam.id == param.id ) {
                        Destroy( skillObject.gameObject );
                    }
                }
            break;
        }

        int createObjCount = 1;
        // The interval stays 0, so only the per-object wait below separates the three spawns.
        float createObjInterval = 0.0f;
        // A SKILL_3WAY_SHOT property whose secondary value equals the skill id makes three
        // objects. Setup receives the index 0, 1 or 2 for each one.
        if( Is3WayShot( param.id, createChar.LocalState ) ) {
            createObjCount      = 3;
        }

        for( int i=0; i<createObjCount; i++ ) {

            // 生成
            GameObject skillObj = Instantiate( PrefabSkillObject, parentObj.transform ) as GameObject;
            // Each instance is named "Skill_" plus the id, e.g. Skill_2001. The next step waits
            // for its Setup before the loop continues.
            skillObj.name         = "Skill_" + param.id;

            // 設定
            yield return StartCoroutine( skillObj.GetComponent<SkillObject>().Setup( param, createCharObj, targetPos, i ) );

            // The wait runs only when more than one object is spawned, and it also runs after the
            // last one.
            if( createObjCount > 1 ) {
                // 次の弾の生成まで待つ
                yield return new WaitForSeconds( createObjInterval );
            }
        }

        // One last frame yield before the coroutine ends.
        yield return null;
    }

    //----------------------------.
    // ■スキルオブジェクトをすべて破棄する関数.
    //----------------------------.
    public void DestroySkillObjects() {
        
        // Destroys every SkillObject under the shared parent object. Objects parented to
        // characters are not touched, and nothing happens if the parent object is missing.
        GameObject parentObj = GameObject.Find( SKILLOBJECT_PARENT_OBJ_NAME );
        if( parentObj != null ) {

            SkillObject[] childs = parentObj.GetComponentsInChildren<SkillObject>();
            foreach( SkillObject childObj in childs ) {
                Destroy( childObj.gameObject );
            }
        }
    }




// Skill Hit Detection
// ------------------------------------------------------------------------------------

    //----------------------------.
    // ■Colliderのタグを識別し、スキルの対象かどうかを判定する関数.   
    //----------------------------.
    public bool IsColliderValidSkill( GameObject skillObject, Collider2D col ) {
        // Filter run before a hit. A collider tagged Collider_CharHit passes only if it meets all
        // of these: its parent holds a loaded, living MapCharacter that is not the caster; the
        // character is not an NPC and not in skill movement; and its type differs from the
        // caster's. Colliders on layers 8 and 12 pass unless the skill is an enemy gate or the
        // collider is tagged Obstacle_NotSkillHit. Everything else fails.
        Data_Skill.Param param = skillObject.GetComponent<SkillObject>().SkillParam;
        GameObject createCharObj = skillObject.GetComponent<SkillObject>().CreateCharObj;
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        GameObject hitObj = null;
        if( col.tag == "Collider_CharHit" ) {

            // The character collider is a child object, and the MapCharacter lives on its parent.
            hitObj = col.transform.parent.gameObject;
            if( hitObj.GetComponent<MapCharacter>() == null ) {
                return false;
            }

            MapCharacter hitChar = hitObj.GetComponent<MapCharacter>();
            // Characters still initialising or loading are ignored.
            if( !hitChar.IsEndInit || !hitChar.IsEndLoad ) {
                return false;
            }

            // 自分自身以外（敵、味方）
            if( hitObj.GetInstanceID() == createCharObj.GetInstanceID() ) {
                return false;
            }

            // NPC
            if( hitChar.CharType == MAPCHAR_TYPE.NPC ) {
                return false;
            }

            // 死体
            CharacterState hitCharState = hitChar.LocalState;
            // Characters at 0 HP or below are ignored.
            if( hitCharState.nowHP <= 0 ) {
                return false;
            }

            // スキル移動中
            if( hitChar.IsSkillMoveMode ) {
                return false;
            }

            // 敵ゲート
            if( GetSkillType( param ) == SKILL_TYPE.CASTER_ENEMY_GATE ) {

                // ゲートは効かない
                if( CharacterManager.GetBuffValue( hitChar.LocalState, BUFF_TYPE.GATE_TRAVEL_ROCK ) >= 1 ) {
                    // A gate has no effect on a target whose GATE_TRAVEL_ROCK buff value is 1 or
                    // more.
                    return false;
                }

                // 特定のキャラには効かない
                CharacterState hitState = hitChar.LocalState;
                // Character id 8000 is excluded from gates.
                if( hitState.id == 8000 ) {
                    return false;
                }

                // 選択ターゲットがエリートのみ
                bool isEliteOnly = false;
                // If the caster's GATE_TARGET_ELITE property totals 1 or more, the gate accepts
                // only targets whose sub-type is ELITE.
                if( CharacterManager.GetBattlePropertyTotalValue(
                    createChar.LocalState,
                    BATTLE_PROPERTY_TYPE.GATE_TARGET_ELITE,
                    BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 )  {
                        isEliteOnly = true;
                } 
                
                if( isEliteOnly ) {
                    if( hitChar.LocalState.charSubType != MAPCHAR_SUBTYPE.ELITE ) {
                        return false;
                    }
                }
            }

            // 同じ種類のキャラ
            if( createChar.CharType == hitChar.CharType ) {
                // A target with the same CharType as the caster never passes. Enemies do not hit
                // enemies, and player-type characters do not hit each other.
                return false;
            }

            // サモンモンスター味方
            if( createChar.CharType == MAPCHAR_TYPE.ENEMY ) {
                // Enemy skills also ignore player-type SUMMON_NORMAL characters. The CharType
                // check above already rejects them, so this check repeats it.
                if( hitChar.CharType == MAPCHAR_TYPE.PLAYER && hitChar.CharSubType == MAPCHAR_SUBTYPE.SUMMON_NORMAL ) {
                    return false;
                }
            }
        }
        else if( col.gameObject.layer == 8 || col.gameObject.layer == 12 ) {
            
            // 敵ゲート
            if( GetSkillType( param ) == SKILL_TYPE.CASTER_ENEMY_GATE ) {
                // Enemy gates never register on layers 8 or 12.
                return false;
            }

            // 攻撃通過障害物
            if( col.tag == "Obstacle_NotSkillHit" ) {
                // Obstacles tagged Obstacle_NotSkillHit let skills pass through.
                return false;
            }
        }
        else
        {
            // Any other collider, neither tagged as a character nor on layer 8 or 12, is rejected.
            return false;
        }

        return true;
    }

    //----------------------------.
    // ■コライダーからスキルが当たっているかどうかを判定する関数.
    //----------------------------.
    public void HitSkill( GameObject skillObject, List<Collider2D> hitColList ) {
        // Turns one batch of colliders into hit coroutines. Colliders get weighted keys and are
        // sorted. Multi-hit and piercing skills start a hit on every collider, and piercing ones
        // only once per collider. Other skills hit only the first collider after sorting. An empty
        // list returns at once.
        if( hitColList.Count <= 0 ) {
            return;
        }

        SkillObject skillObjectScript = skillObject.GetComponent<SkillObject>();

        // init
        Data_Skill.Param param                  = skillObjectScript.SkillParam;
        GameObject       createCharObj          = skillObjectScript.CreateCharObj;
        MapCharacter     createChar             = createCharObj.GetComponent<MapCharacter>();

        // まずはスキルエフェクトの一番近いコライダーを取得するため距離を取る
        List<SkillHitColAndDistance> skillHitColAndDistanceList = new List<SkillHitColAndDistance>();
        foreach( Collider2D col in hitColList ) {
            // Destroyed colliders compare equal to null and are dropped.
            if( col == null ) {
                continue;
            }

            float distance = MapManager.PosToDistance( skillObject.transform.position, col.transform.position );

            SkillHitColAndDistance skillHitColAndDistance;
            skillHitColAndDistance.col = col;
            if( col.tag == "Collider_CharHit" ) {

                // Character colliders are weighted by 10000 and others by 100000, so a character
                // wins unless it is ten times farther away. A character at 0.5 gets 5000 and an
                // obstacle at 0.1 gets 10000.
                skillHitColAndDistance.distance = distance * 10000;

                GameObject charObj = col.transform.parent.gameObject;
                if( charObj != null ) {
                    MapCharacter targetChar = charObj.GetComponent<MapCharacter>();
                    if( targetChar != null ) {
                        // When the caster is the player's own normal character, the enemy
                        // currently shown in the UI parameter panel gets key 0 and is hit first.
                        if( createChar.CharType == MAPCHAR_TYPE.PLAYER
                         && createChar.CharSubType == MAPCHAR_SUBTYPE.NORMAL ) {
                            if( UIManager.ViewParamEnemy != null ) {
                                if( targetChar.GetInstanceID() == UIManager.ViewParamEnemy.GetInstanceID() ) {
                                    skillHitColAndDistance.distance = 0;
                                }
                            }
                        }
                    }
                }
            } else {
                skillHitColAndDistance.distance = distance * 100000;
            }

            skillHitColAndDistanceList.Add( skillHitColAndDistance );
        }
        // The comparer subtracts truncated keys. Keys less than 1 apart (character distances
        // within 0.0001) compare equal, and List.Sort keeps no fixed order between equal items.
        skillHitColAndDistanceList.Sort( 
            ( SkillHitColAndDistance a, SkillHitColAndDistance b ) => ( (int)a.distance - (int)b.distance ) 
        );

        // 連続ヒットと貫通のスキルのみコライダー全てにヒット処理を行う
        if( IsMultipleHit( param.id, createCharObj ) || IsPierceShot( param, createCharObj ) ) {
            foreach( SkillHitColAndDistance sotred in skillHitColAndDistanceList ) {

                // Multi-hit skills hit every listed collider on every call. Skills that only
                // pierce skip any collider already recorded on their skill object.
                if( !IsMultipleHit( param, createCharObj ) ) {
                    // すでに判定したコライダーは処理しない
                    bool isProcessed = false;
                    foreach( Collider2D col in skillObjectScript.HitProcessedColList ) {
                        if( col == sotred.col ) {
                            isProcessed = true;
                            break;
                        }
                    }

                    if( isProcessed ) {
                        continue;
                    }
                }

                // Every collider that gets a hit is passed to AddHitProcessedColList. The pierce
                // check above searches the skill object's HitProcessedColList for it on later
                // calls.
                skillObjectScript.AddHitProcessedColList = sotred.col;
                // Each hit runs as its own coroutine on this manager, so the batch does not wait
                // for them. They keep running even after the skill object is destroyed.
                StartCoroutine( HitSkill( skillObject, sotred.col ) );
            }
        }
        else {    
            // A skill that is neither multi-hit nor piercing hits only the collider with the
            // lowest key.
            StartCoroutine( HitSkill( skillObject, skillHitColAndDistanceList[0].col ) );
        }
    }

    //----------------------------.
    // ■スキルが当たった時の処理.
    //----------------------------.
    public IEnumerator HitSkill( GameObject skillObject, Collider2D hitCol, int currentHitCount=0 ) {

        // init
        Data_Skill.Param param                  = skillObject.GetComponent<SkillObject>().SkillParam;
        // Resolves one hit of a skill object on one collider. For a character it rolls the value
        // and applies damage, heal, buff or gate, then rigor, knockback and repeat hits. For an
        // obstacle it may end a shot. It then plays the hit effect, applies SKILL_HIT_DEF_DOWN,
        // destroys the skill object unless it must persist, and runs the extra on-damage effects.
        // currentHitCount is the number of hits this repeat chain has already dealt.
        GameObject       createCharObj          = skillObject.GetComponent<SkillObject>().CreateCharObj;
        MapCharacter     createChar             = createCharObj.GetComponent<MapCharacter>();
        SkillObject      skillObjectScript      = skillObject.GetComponent<SkillObject>();

        // フラグ
        bool isPlayHitEffect    = false;    // trueならヒットエフェクトを再生する
        // Destroy is the default. Multi-hit, piercing, gate and repeating hits clear it, and
        // normal shots that touch an obstacle set it again.
        bool isDestroy          = true;     // 当たり処理の終了と共に、スキルオブジェクトを破棄するかどうか。
        // Copied from the table row only inside the character branch, so obstacle hits never reach
        // the extra-effects section.
        bool isExecAdditional   = false;    // 標準ヒット処理後に、追加でヒット処理を行うかどうか。

        GameObject hitObj       = null;
        MapCharacter hitChar    = null;
        int     skill_id        = param.id;
        int     skill_lv        = GetSkillLv( param.id, createCharObj );
        SKILL_TYPE skill_type   = GetSkillType( param.id );

        // Both values are read at the caster's current level. The secondary value is the buff id
        // for ADD_BUFF skills and the total hit count for MELEE_DOUBLE_DMG. The primary value is
        // the buff duration for skill 1006.
        float    primaryValue	    = GetPrimaryValue( skill_id, createCharObj );
        float 	secondaryValue  = GetSecondaryValue( skill_id, createCharObj );

	    float   skillValue      = 0.0f;
        CMDVALUE_TYPE valueType = CMDVALUE_TYPE.NONE;
        ELEMENTAL elemental     = ELEMENTAL.NONE;

        bool isExecContinuousHit    = false; // ヒットしたターゲットに対し、続けて当たり判定を行うかどうか。
        float continousHitInterval  = 0.0f;

	    bool	isMultipleHit	            = IsMultipleHit( param, createCharObj );
	    bool 	isPierce		            = IsPierceShot( param, createCharObj );
        bool    isKnockBack                 = IsKnockBack( param, createCharObj );

        // 連続ヒットか、貫通スキルか
        if( isMultipleHit || isPierce ) {
            // Multi-hit and piercing objects survive each hit so they can touch further colliders.
            isDestroy = false;
        }

        // 敵ゲートか
        if( skill_type == SKILL_TYPE.CASTER_ENEMY_GATE ) {
            // Gate objects stay after moving a target, so several targets can be pulled in.
            isDestroy = false;
        }

//------------------------------------------------------------------------------------------------------------------------------.
// Colliderのタグにより、処理を分ける、キャラからのヒットか、オブジェクトからのヒットか.
        if( hitCol.tag == "Collider_CharHit" ) {

            // The hit ends quietly if the character collider has no parent object or the parent
            // has no MapCharacter.
            hitObj = hitCol.transform.parent.gameObject;
            if( hitObj == null ) {
                yield break;
            }

            hitChar = hitObj.GetComponent<MapCharacter>();
            if( hitChar == null ) {
                yield break;
            }

            // 前処理
            isExecAdditional        = param.isExecAdditional;
            elemental			    = GetElemental( skill_id, createCharObj );
		    skillValue			    = CalcSkillValue( skill_id, createCharObj, hitObj );

            // 無敵モードなら、表面的にはヒットしていても、ダメージ0として計算
            if( CharacterManager.GetBuffValue( hitChar, BUFF_TYPE.INVINCIBLE ) > 0 ) {
                // An invincible target still counts as hit and still gets the hit effect, but its
                // value becomes 0, so damage, rigor and the extra effects that need 1 or more are
                // skipped.
                skillValue = 0;
            }

            // パリィ発動か判定
            if( skill_type == SKILL_TYPE.NORMAL_ATTACK ) {
                // Parry applies only to NORMAL_ATTACK. The PARRY buff value is a percent chance.
                // On success, effect 450 plays at the target and the value drops to 0.
                float parryChance = CharacterManager.GetBuffValue( hitChar, BUFF_TYPE.PARRY );
                if( ProbabilityCalclator.DetectFromPercent( parryChance ) ) {

                    // エフェクト再生（衝突エフェクト)
                    Vector2 arParryEftPos   = hitChar.transform.position;
                    Vector3 arParryEftScale = CharacterManager.GetEffectScale( hitChar.LocalState );
                    BattleEffectManager.PlayEffect_NotCoroutine( 450, arParryEftPos, arParryEftScale, null );

                    skillValue  = 0;
                }
            }

            // 算出したスキル値が0未満なら0固定にする
            if( skillValue <= 0 ) {
                // Negative values are clamped to 0, so later checks can treat anything below 1 as
                // no effect. The value type is then read from GetSkillValueType: DAMAGE_NORMAL by
                // default, or ADD_BUFF, ENEMY_GATE or FIRE_TRAP for the listed skill types.
                skillValue	= 0;
            }

            // 発動スキルにより、ダメージ数値のタイプを変更する
            valueType	= GetSkillValueType( param.id, createCharObj );

		    // 通常ダメージのみクリ演算処理
		    if( valueType == CMDVALUE_TYPE.DAMAGE_NORMAL && skillValue >= 1 ) {

                // クリ判定
			    float		critical_percent	= CharacterManager.GetCriticalChance( createChar.LocalState );
			    // critical_percent is the chance and critical_persent the multiplier. A critical
			    // damage percent of 50 gives (50 + 100) / 100 = 1.5.
			    float		critical_persent	= ( CharacterManager.GetCriticalDamagePercent( createChar.LocalState ) + 100 ) / 100;

			    if( ProbabilityCalclator.DetectFromPercent( critical_percent ) ) {
				    valueType		= CMDVALUE_TYPE.DAMAGE_CRITICAL;
				    // A critical multiplies first and then adds an integer from 4 to 7, because
				    // int Random.Range excludes its maximum. 100 becomes 150 and then 154 to 157.
				    skillValue		= skillValue * critical_persent;
				    skillValue		= skillValue + UnityEngine.Random.Range( 4, 8 );
			    }

			    // 被ダメージ上昇判定
                if( CharacterManager.GetBuffValue( hitChar.LocalState, BUFF_TYPE.DMG_PERCENT_UP ) > 0 ) {
				    // DMG_PERCENT_UP raises the damage by its value as a percent, e.g. 20 turns
				    // 150 into 180. Afterwards the buff with reference id 33 is removed from the
				    // target.
				    float		dmg_percent_up	= CharacterManager.GetBuffValue( hitChar.LocalState, BUFF_TYPE.DMG_PERCENT_UP );
				    float		dmg_percent		= ( skillValue * dmg_percent_up ) / 100;
				    skillValue			= skillValue + dmg_percent;

				    CharacterManager.RemoveBuffReferenceID( ref hitChar, 33 );
			    }

		    } else if( valueType == CMDVALUE_TYPE.ADD_BUFF && skillValue >= 1 ) {

			    int buff_id = -1;
			    // 数値タイプがADD_BUFFのスキルはスキルIDを使ってバフ付与を行う。
                switch( skill_type ) {

                    // スキルIDによる付与バフ指定
			        case SKILL_TYPE.MELEE_AREA_ADD_BUFF:
			        case SKILL_TYPE.TARGET_ADD_BUFF:
				        // The buff id comes from the secondary value and the buff strength is the
				        // hit value. The duration stays -1 except for skill 1006, which uses its
				        // primary value.
				        buff_id = (int)secondaryValue;
				        
				        if( buff_id != -1 ) {
					        float duraTime	= -1;
					        if( skill_id == 1006 ) {
						        duraTime	= primaryValue;
					        }
					        CharacterManager.AddBuff( ref hitChar, buff_id, skillValue, duraTime );
				        }
				        break;

			        // ATK,MATK UP
			        case SKILL_TYPE.BUFF_SELF_ENEMYCNT_ATK_MATK_UP:
				        // The ENEMYCNT self buffs go on the caster once for each target this skill
				        // hits. Hitting three enemies calls AddBuff three times per buff id.
				        CharacterManager.AddBuff( ref createChar, 4, skillValue, -1 );
				        CharacterManager.AddBuff( ref createChar, 5, skillValue, -1 );
				        break;

			        // DEF,MDEF UP
			        case SKILL_TYPE.BUFF_SELF_ENEMYCNT_DEF_MDEF_UP:
				        CharacterManager.AddBuff( ref createChar, 6, skillValue, -1 );
				        CharacterManager.AddBuff( ref createChar, 7, skillValue, -1 );
				        break;

			        default:
				        break;
		        }
		    }

            // 敵ゲート
            else if( valueType == CMDVALUE_TYPE.ENEMY_GATE ) {

			    // ゲート状態のバフを付与
			    CharacterManager.AddBuff( ref hitChar, 34, 1.0f, -1 );

			    // スキルオブジェクトの位置へ移動
			    hitChar.SetPos( skillObject.transform.position );
		    }

            // 火気トラップ
            else if( valueType == CMDVALUE_TYPE.FIRE_TRAP ) {
                
                // トラップの爆発スキルを実行
                yield return StartCoroutine( ExecSkill( 4030, createCharObj, skillObject.transform.position ) );

			    // ダメージは0で計算
			    skillValue = 0;
            }
		    

		    // 数値タイプ別の処理
		    if( valueType != CMDVALUE_TYPE.NONE ) {
                // Applies the value by type. ADD_BUFF, ENEMY_GATE and FIRE_TRAP have no case here.
                // They only reach the number display below when their value is positive.
                switch( valueType ) {
			        case CMDVALUE_TYPE.DAMAGE_CRITICAL:
			        case CMDVALUE_TYPE.DAMAGE_NORMAL:

                        // エナジーアーマー判定（MPでダメージを受ける）
                        bool		isMpShield	    = false;
                        // ENERGY_ARMOR is a percent chance that the hit is taken from MP first.
                        float       mpShieldChance  = CharacterManager.GetBuffValue( hitChar.LocalState, BUFF_TYPE.ENERGY_ARMOR );
                        if( ProbabilityCalclator.DetectFromPercent( mpShieldChance ) ) {
                            isMpShield = true;
                        }
                        if( isMpShield ) {
                            // Damage beyond the current MP spills over to HP, after both are
                            // truncated to int. 50 damage against 30 MP removes all 30 MP and 20
                            // HP.
                            int hitValue = (int)skillValue;
                            int restValue = 0;
                            int hitCharNowMp = (int)hitChar.LocalState.nowMP;
                            if( hitValue > hitCharNowMp ) {
                                restValue = hitValue - hitCharNowMp;
                                hitValue -= restValue;
                            }
                            hitChar.CalcNowMP( hitValue * -1 );
                            if( restValue > 0 ) {
                                hitChar.CalcNowHP( restValue * -1 );
                            }
                        } else {
                            // Without the armor, the full float value is taken from HP.
                            hitChar.CalcNowHP( skillValue * -1 );
                        }

                        // プレイヤーが攻撃を受けたので、装備の耐久度減少
                        if( createChar.CharType == MAPCHAR_TYPE.ENEMY && hitChar.CharType == MAPCHAR_TYPE.PLAYER && hitChar.CharSubType == MAPCHAR_SUBTYPE.NORMAL )
                        {
                            // Equipment wear counts only hits between the player's normal
                            // character and enemies, in either direction. Summons and other
                            // pairings cause no wear.
                            GameManager.WearOutEquipFromDamage();
                        }
                        // プレイヤーが攻撃したので、装備の耐久度減少
                        if( createChar.CharType == MAPCHAR_TYPE.PLAYER && createChar.CharSubType == MAPCHAR_SUBTYPE.NORMAL 
                         && hitChar.CharType == MAPCHAR_TYPE.ENEMY )
                        {
                            GameManager.WearOutEquipToDamage();
                        }

                        // 追加効果:対象にヒットした時にバフ付与
                        if( skill_type != SKILL_TYPE.MELEE_AREA_DMG_ADD_BUFF ) {
                            // Only MELEE_AREA_DMG_ADD_BUFF continues past this point. It adds the
                            // buff whose id is its secondary value, with the damage as its
                            // strength.
                            break;
                        }
    				    int addBuff_id = (int)secondaryValue;
				        CharacterManager.AddBuff( ref hitChar, addBuff_id, skillValue, -1 );
                    break;

			        // 回復処理
			        case CMDVALUE_TYPE.HEAL_HP:
				        hitChar.CalcNowHP( skillValue );
				        break;
                    case CMDVALUE_TYPE.HEAL_MP:
                        hitChar.CalcNowMP( skillValue );
                        break;
		        }

                // ダメージ表示
                if( skillValue > 0 ) {
				    // The number is shown only when the value is positive, and it is truncated to
				    // int.
				    hitChar.DrawValueText( (int)skillValue, valueType );

                    // プレイヤーが操るキャラの攻撃で、ターゲットがモンスターなら
                    if( createChar.CharType == MAPCHAR_TYPE.PLAYER && createChar.CharSubType == MAPCHAR_SUBTYPE.NORMAL 
                        && hitChar.CharType == MAPCHAR_TYPE.ENEMY ) {
                        if( valueType == CMDVALUE_TYPE.DAMAGE_NORMAL || valueType == CMDVALUE_TYPE.DAMAGE_CRITICAL ) {
                            // IsHitSkill is set only when the player's normal character deals
                            // damage to an enemy.
                            hitChar.IsHitSkill = true;
                        }
                    }
                }
            }
            
		    // 通常ダメージかクリの場合の追加処理（硬直、ノックバック）
		    if( valueType == CMDVALUE_TYPE.DAMAGE_NORMAL || valueType == CMDVALUE_TYPE.DAMAGE_CRITICAL ) {

                // ヒットストップ、すなわち操作を受け付けない硬直時間の算出
			    float after_rigor	= GetTargetRigorTime( param.id, createCharObj, hitObj );

			    // ヒットストップ中か、ヒットストップ無敵時間中でないか
			    float now_rigor_time	= hitChar.GetCurrentRigorTime();
			    float rigor_time		= hitChar.GetRigorInvincibleTime();

			    // Rigor is applied only if the target is neither in rigor nor in its post-rigor
			    // invincibility, and the hit deals at least 1. Rapid hits therefore do not stack
			    // or extend the stun.
			    if (now_rigor_time <= 0 && rigor_time <= 0 && skillValue >= 1) {
				    hitChar.SetDamageRigorTime( after_rigor );
				    hitChar.SetRigorInvincibleTime();
			    }

                // ノックバック処理
			    if( skillValue >= 1 ) {
				    if( isKnockBack == true ) {
					    // Knockback lasts a fixed 2 seconds. It applies only to skills flagged
					    // isHitKnockBack whose hit dealt at least 1.
					    float knockBackTime	= 2;
					    hitChar.SetKnockBackMode( knockBackTime );
				    }
			    }
            }
            

            // ヒットエフェクトの再生
            isPlayHitEffect = true;

            // ヒットしたキャラが生存していれば、連続ヒット判定
            if( hitChar.LocalState.nowHP > 0 ) {

                // A living target of MELEE_DOUBLE_DMG is hit again, and the secondary value is the
                // total number of hits. With 3, the calls with counts 0 and 1 schedule repeats (3
                // > 1, 3 > 2), and the call with count 2 stops, for three hits in all.
                int loopCnt = 0;
                switch( skill_type ) {
                    case SKILL_TYPE.MELEE_DOUBLE_DMG:
                        loopCnt = (int)secondaryValue;

                        // 連撃が続くならここに入る
                        if( loopCnt > currentHitCount + 1 ) {

                            // Set on the skill object while further hits are pending.
                            skillObjectScript.IsDestroyStop = true;

                            // The wait before the repeat is the table's hitInterval for this
                            // skill.
                            continousHitInterval = GetHitIntervalTime( skill_id, createCharObj );
                            isExecContinuousHit = true;
                        }
                    break;
                }
            }

            // ヒット回数のカウント
            currentHitCount ++;  
	    }

//------------------------------------------------------------------------------------------------------------------------------.
// オブジェクトに衝突したか
        if( hitCol.gameObject.layer == 8 || hitCol.gameObject.layer == 12 ) {

            // 射撃スキルのみ障害物に当たった時に消滅させる
            if( skill_type == SKILL_TYPE.CASTER_SHOT_NORMAL || skill_type == SKILL_TYPE.MELEE_SHOT_NORMAL 
                || skill_type == SKILL_TYPE.CASTER_SHOT_MONEY || skill_type == SKILL_TYPE.MINION_SHOT_NORMAL ) {

                // Only normal shots (caster, melee, money and minion) end on an obstacle. hitObj
                // becomes the obstacle so the steps below run. The object is destroyed even if it
                // pierces.
                hitObj = hitCol.gameObject;
                // Of these four, only caster and minion normal shots show a hit effect on
                // obstacles.
                if( skill_type == SKILL_TYPE.CASTER_SHOT_NORMAL || skill_type == SKILL_TYPE.MINION_SHOT_NORMAL ) {
                    isPlayHitEffect = true;
                }
                isDestroy       = true;
            }
        }

        // hitObj is null here only when a non-shot skill touched an obstacle. The method returns
        // before destroying anything, so such skills pass through obstacles.
        if( hitObj == null ) {
            yield break;
        }
        
        // ヒットエフェクトの再生
        if( isPlayHitEffect ) {
            // On obstacles the hit effect plays at the skill object's position, and on characters
            // at the target's position. Both use scale 1 and are awaited, which delays every step
            // below.
            int hitEffect_id = GetHitEffectID( param.id, createCharObj );
            Vector3 hitEffect_scale = new Vector3( 1, 1, 1 );
            if( hitCol.gameObject.layer == 8 || hitCol.gameObject.layer == 12 ) {
                yield return StartCoroutine( BattleEffectManager.PlayEffect( hitEffect_id, skillObject.transform.position, hitEffect_scale ) );
            }
            else {
                yield return StartCoroutine( BattleEffectManager.PlayEffect( hitEffect_id, hitObj.transform.position, hitEffect_scale ) );
            }
        }

        // 装備属性: スキルヒット時に防御力低下を付与
        if( hitChar != null ) {
            if( hitChar.LocalState.nowHP >= 1 ) {

                // SKILL_HIT_DEF_DOWN sums the primary values of property entries linked to this
                // skill id. A total of 1 or more adds buff 16 with that strength to a surviving
                // target and plays effect 410.
                float primaryValue2 = GetBattlePropSkillPrimaryValue(
                    skill_id,
                    createChar.LocalState,
                    BATTLE_PROPERTY_TYPE.SKILL_HIT_DEF_DOWN
                );

                if( primaryValue2 >= 1 ) {
                    CharacterManager.AddBuff( ref hitChar, 16, primaryValue2, -1 );

                    Vector2 eftPos = hitObj.transform.position;
                    Vector3 eftScale = new Vector3( 1, 1, 1 );
                    BattleEffectManager.PlayEffect_NotCoroutine( 410, eftPos, eftScale );
                }
            }
        }
        
        // 連続ヒットするスキルは、繰り返し判定を入れる
        if( isExecContinuousHit ) {

            isDestroy = false;
            
            // インターバルを考慮して、この関数を再度呼び出し
            yield return new WaitForSeconds( continousHitInterval );
            // The repeat is a new coroutine with the incremented count, started after the
            // interval. This call does not wait for it and continues to the steps below.
            StartCoroutine( HitSkill( skillObject, hitCol, currentHitCount ) );
        }

        // Unity carries out Destroy at the end of the frame, and this coroutine runs on the
        // manager rather than on the skill object. The extra effects below still run after this
        // line.
        if( isDestroy ) {
            Destroy( skillObject );
        }

        // 汎用的なHit処理
        if( isExecAdditional ) {

            // The extra effects need isExecAdditional and a damage value type. Most of them also
            // need at least 1 damage and a target that is still alive. Each one that deals or
            // heals waits 0.15 s first, so they appear one after another.
            int     buff_id                 = -1;
            float   buff_value              = 0.0f;
            float   probability             = 0.0f;
            float   drainPercent            = 0.0f;
            float   drainValue              = 0.0f;
            float   addDmgValue             = 0.0f;
            float   killHealValue           = 0.0f;
            float   battlePropValue         = 0.0f;
            List<float> battlePropPrimaryList   = new List<float>();
            List<float> battlePropSecondaryList = new List<float>();

            Vector2 eftPos                  = hitObj.transform.position;
            Vector3 eftScale                = new Vector3( 1, 1, 1 );
            int     addSkill_id             = -1;

            // 通常攻撃ダメージとクリティカルヒット限定
            if( valueType == CMDVALUE_TYPE.DAMAGE_NORMAL || valueType == CMDVALUE_TYPE.DAMAGE_CRITICAL ) {

                // Elemental resistance down is rolled only for player casters. The chance is the
                // summed secondary value and the strength the summed primary value of
                // ATTACK_ELMRES_DOWN passives, applied to buffs 18, 19 and 20.
                if( CharacterManager.IsPlayer( createChar.LocalState ) ) {

				    // 属性耐性ダウン
				    if( hitChar.LocalState.nowHP >= 1 && hitChar != null ) {
					    
                        probability = GetPassiveSkillTotalValue(
                            SKILL_TYPE.ATTACK_ELMRES_DOWN,
                            SKILL_VALUE_TYPE.SECONDARY
                        );

					    // 発動
					    if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                            
						    buff_value = GetPassiveSkillTotalValue(
                                SKILL_TYPE.ATTACK_ELMRES_DOWN,
                                SKILL_VALUE_TYPE.PRIMARY
                            );

						    CharacterManager.AddBuff( ref hitChar, 18, buff_value, -1 );
						    CharacterManager.AddBuff( ref hitChar, 19, buff_value, -1 );
						    CharacterManager.AddBuff( ref hitChar, 20, buff_value, -1 );

						    // エフェクト再生（衝突エフェクト)
						    BattleEffectManager.PlayEffect_NotCoroutine( 410, eftPos, eftScale );
					    }
				    }
			    }

			    // ダメージが発生した時のみ発動する処理
			    if( skillValue >= 1 && hitChar != null ) {

                    // 装備属性による状態異常付与
                    //-----------------------------------------------------

                    // 物理
                    battlePropPrimaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_PHYSICS,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                    // Each ADD_STATEBUFF_* property yields two parallel lists: primary entries are
                    // percent chances and secondary entries are buff ids. They are paired by
                    // index, and pairing stops at the shorter list. Only the block matching the
                    // skill's element can fire. A success adds that buff with the damage as its
                    // strength. A target at 0 HP ends the loop.
                    battlePropSecondaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_PHYSICS,
                        BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
                    );
                    for( int i = 0; i < battlePropPrimaryList.Count; i ++ ) {

                        if( hitChar.LocalState.nowHP <= 0 ) {
                            break;
                        }

                        if( i >= battlePropSecondaryList.Count ) {
                            break;
                        }

                        // For example, lists [30, 10] and [3, 7] on a physical skill roll 30
                        // percent for buff 3 and 10 percent for buff 7.
                        if( battlePropPrimaryList[i] > 0 && elemental == ELEMENTAL.PHYSICS ) {
                            probability = battlePropPrimaryList[i];
                            if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                                buff_id = (int)battlePropSecondaryList[i];
                                CharacterManager.AddBuff( ref hitChar, buff_id, skillValue, -1 );
                            }
                        }
                    }

                    // アーケイン
                    battlePropPrimaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_ARCANE,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                    // Same pairing for arcane skills.
                    battlePropSecondaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_ARCANE,
                        BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
                    );
                    for( int i = 0; i < battlePropPrimaryList.Count; i ++ ) {

                        if( hitChar.LocalState.nowHP <= 0 ) {
                            break;
                        }

                        if( i >= battlePropSecondaryList.Count ) {
                            break;
                        }

                        if( battlePropPrimaryList[i] > 0 && elemental == ELEMENTAL.ARCANE ) {
                            probability = battlePropPrimaryList[i];
                            if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                                buff_id = (int)battlePropSecondaryList[i];
                                CharacterManager.AddBuff( ref hitChar, buff_id, skillValue, -1 );
                            }
                        }
                    }

                    // ファイア
                    battlePropPrimaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_FIRE,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                    // Same pairing for fire skills.
                    battlePropSecondaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_FIRE,
                        BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
                    );
                    for( int i = 0; i < battlePropPrimaryList.Count; i ++ ) {
                    
                        if( hitChar.LocalState.nowHP <= 0 ) {
                            break;
                        }

                        if( i >= battlePropSecondaryList.Count ) {
                            break;
                        }

                        if( battlePropPrimaryList[i] > 0 && elemental == ELEMENTAL.FIRE ) {
                            probability = battlePropPrimaryList[i];
                            if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                                buff_id = (int)battlePropSecondaryList[i];
                                CharacterManager.AddBuff( ref hitChar, buff_id, skillValue, -1 );
                            }
                        }
                    }

                    // コールド
                    battlePropPrimaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_COLD,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                    // Same pairing for cold skills.
                    battlePropSecondaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_COLD,
                        BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
                    );
                    for( int i = 0; i < battlePropPrimaryList.Count; i ++ ) {
                    
                        if( hitChar.LocalState.nowHP <= 0 ) {
                            break;
                        }

                        if( i >= battlePropSecondaryList.Count ) {
                            break;
                        }

                        if( battlePropPrimaryList[i] > 0 && elemental == ELEMENTAL.COLD ) {
                            probability = battlePropPrimaryList[i];
                            if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                                buff_id = (int)battlePropSecondaryList[i];
                                CharacterManager.AddBuff( ref hitChar, buff_id, skillValue, -1 );
                            }
                        }
                    }

                    // サンダー
                    battlePropPrimaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_THUNDER,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                    // Same pairing for thunder skills.
                    battlePropSecondaryList = CharacterManager.GetBattlePropertyValueList(
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_THUNDER,
                        BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
                    );
                    for( int i = 0; i < battlePropPrimaryList.Count; i ++ ) {
                    
                        if( hitChar.LocalState.nowHP <= 0 ) {
                            break;
                        }

                        if( i >= battlePropSecondaryList.Count ) {
                            break;
                        }

                        if( battlePropPrimaryList[i] > 0 && elemental == ELEMENTAL.THUNDER ) {
                            probability = battlePropPrimaryList[i];
                            if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                                buff_id = (int)battlePropSecondaryList[i];
                                CharacterManager.AddBuff( ref hitChar, buff_id, skillValue, -1 );
                            }
                        }
                    }

                    // ブリード
                    float prob = GetBattlePropSkillPrimaryValue(
                        skill_id,
                        createChar.LocalState,
                        BATTLE_PROPERTY_TYPE.SKILL_ADD_BLEED
                    );
                    // The bleed chance is the SKILL_ADD_BLEED total linked to this skill id. A
                    // success adds buff 24 with the damage as its strength.
                    if( ProbabilityCalclator.DetectFromPercent( prob ) ) {
                        if( hitChar.LocalState.nowHP >= 1 ) {
                            CharacterManager.AddBuff( ref hitChar, 24, skillValue, -1 );
                        }
                    }

					// 毒パッシブモード
					eftPos = hitObj.transform.position;
					eftScale = new Vector3( 1, 1, 1 );
					prob = 0;
					buff_value = 0;

					// Tiers are checked from LV1 upward and the first one present wins, so the
					// chance is 15, 20 or 25 percent. Holding both LV1 and LV3 gives 15. Poison is
					// buff 0 with strength 1. Without any tier, prob stays 0.
					if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.POISON_TOUCH_LV1,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 )  {
						prob = 15;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.POISON_TOUCH_LV2,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) { 
						prob = 20;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.POISON_TOUCH_LV3,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) { 
						prob = 25;
					}
                    
					if( ProbabilityCalclator.DetectFromPercent( prob ) ) {
						if( hitChar.LocalState.nowHP >= 1 ) {
							CharacterManager.AddBuff( ref hitChar, 0, 1, -1 );
						}
					}

					// 呪いパッシブモード
					prob = 0;
					buff_value = 0;

					// Curse uses the same tier order, with strengths 8, 16 and 24 on buffs 14 to
					// 17 and effect 410.
					if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.CURSE_TOUCH_LV1,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 )  {
						prob = 15;
						buff_value = 8;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.CURSE_TOUCH_LV2,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) { 
						prob = 20;
						buff_value = 16;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.CURSE_TOUCH_LV3,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) { 
						prob = 25;
						buff_value = 24;
					}
                    
					if( ProbabilityCalclator.DetectFromPercent( prob ) ) {
						if( hitChar.LocalState.nowHP >= 1 ) {
							CharacterManager.AddBuff( ref hitChar, 14, buff_value, -1 );
							CharacterManager.AddBuff( ref hitChar, 15, buff_value, -1 );
							CharacterManager.AddBuff( ref hitChar, 16, buff_value, -1 );
							CharacterManager.AddBuff( ref hitChar, 17, buff_value, -1 );

							// エフェクト再生（衝突エフェクト)
							BattleEffectManager.PlayEffect_NotCoroutine( 410, eftPos, eftScale );
						}
					}

					// 武装付与（炎）が付与されているなら、追加でダメージ
					buff_value = CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.ENCHANT_FIRE );
					// An active ENCHANT_FIRE buff on the caster adds an extra hit worth skill
					// 4000, computed against the target. The cold and thunder enchant blocks below
					// use skills 4001 and 4002. Each extra hit needs at least 1, waits 0.15 s and
					// shows its own number.
					if( buff_value > 0 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

                            // スキルID 4000は炎武装の追加ダメージ用
                            addDmgValue = CalcSkillValue( 4000, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );
								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3011, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
							}
						}
					}

					// 武装付与（氷）
					buff_value = CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.ENCHANT_COLD );
					if( buff_value > 0 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							addDmgValue = CalcSkillValue( 4001, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );
								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3021, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
							}
						}
					}

					// 武装付与（雷）
					buff_value = CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.ENCHANT_THUNDER );
					if( buff_value > 0 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							addDmgValue = CalcSkillValue( 4002, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );
								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3031, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
							}
						}
					}

					// 武器追加ダメージ（炎）
					battlePropValue = CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.ADD_FIRE_DMG,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					// Weapon element damage uses skills 4040 to 4042 when the matching ADD_*_DMG
					// property totals 1 or more.
					if( battlePropValue >= 1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							addDmgValue = CalcSkillValue( 4040, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );
								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3011, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
							}
						}
					}

					// 武器追加ダメージ（氷）
					battlePropValue = CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.ADD_COLD_DMG,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					if( battlePropValue >= 1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							addDmgValue = CalcSkillValue( 4041, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );
								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3021, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
							}
						}
					}

					// 武器追加ダメージ（雷）
					battlePropValue = CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.ADD_THUNDER_DMG,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					if( battlePropValue >= 1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							addDmgValue = CalcSkillValue( 4042, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );
								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3031, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
							}
						}
					}

                    // 吸血パッシブ（HP吸収）
                    if( createChar.CharType == MAPCHAR_TYPE.PLAYER && createChar.CharSubType == MAPCHAR_SUBTYPE.NORMAL ) {

				        // 発動
                        probability = GetPassiveSkillTotalValue(
                            SKILL_TYPE.DRAIN_HP,
                            SKILL_VALUE_TYPE.SECONDARY
                        );
					        
					    // HP drain passive, only for the player's normal character. The summed
					    // secondary value is the chance and the summed primary value is the
					    // percent of damage. 5 percent of 200 heals 10. A drain below 1 does
					    // nothing.
					    if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                            
						    drainPercent = GetPassiveSkillTotalValue(
                                SKILL_TYPE.DRAIN_HP,
                                SKILL_VALUE_TYPE.PRIMARY
                            );
						    drainValue = skillValue * drainPercent / 100;
						    if( drainValue >= 1 ) {
							    yield return new WaitForSeconds( 0.15f );
								createChar.CalcNowHP( drainValue );

							    // エフェクト再生（衝突エフェクト)
							    eftPos = new Vector2( 0, 0 );
							    eftScale = CharacterManager.GetEffectScale( createChar.LocalState );
							    // Effect 420 plays at offset zero and is passed the caster object.
							    BattleEffectManager.PlayEffect_NotCoroutine( 420, eftPos, eftScale, createCharObj );
							
								createChar.DrawValueText( (int)drainValue, CMDVALUE_TYPE.HEAL_HP );
						    }
					    }
                    }

                    // 吸血パッシブ（MP吸収）
                    if( createChar.CharType == MAPCHAR_TYPE.PLAYER && createChar.CharSubType == MAPCHAR_SUBTYPE.NORMAL ) {

				        // 発動
                        probability = GetPassiveSkillTotalValue(
                            SKILL_TYPE.DRAIN_MP,
                            SKILL_VALUE_TYPE.SECONDARY
                        );
					        
					    // MP drain follows the same rules as HP drain and plays effect 430.
					    if( ProbabilityCalclator.DetectFromPercent( probability ) ) {
                            
						    drainPercent = GetPassiveSkillTotalValue(
                                SKILL_TYPE.DRAIN_MP,
                                SKILL_VALUE_TYPE.PRIMARY
                            );
						    drainValue = skillValue * drainPercent / 100;
						    if( drainValue >= 1 ) {
							    yield return new WaitForSeconds( 0.15f );
								createChar.CalcNowMP( drainValue );

							    // エフェクト再生（衝突エフェクト)
							    eftPos = new Vector2( 0, 0 );
							    eftScale = CharacterManager.GetEffectScale( createChar.LocalState );
							    BattleEffectManager.PlayEffect_NotCoroutine( 430, eftPos, eftScale, createCharObj );
							
								createChar.DrawValueText( (int)drainValue, CMDVALUE_TYPE.HEAL_MP );
						    }
					    }
                    }

					// 武器（吸血）
					drainPercent = CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.DRAIN_HP,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					// Equipment DRAIN_HP needs no roll and applies to any caster holding the
					// property. 200 damage with 3 percent heals 6.
					drainValue = skillValue * drainPercent / 100;
					if( drainValue >= 1 ) {
						yield return new WaitForSeconds( 0.15f );
						createChar.CalcNowHP( drainValue );

						// エフェクト再生（衝突エフェクト)
						eftPos = new Vector2( 0, 0 );
						eftScale = CharacterManager.GetEffectScale( createChar.LocalState );
						BattleEffectManager.PlayEffect_NotCoroutine( 420, eftPos, eftScale, createCharObj );

						createChar.DrawValueText( (int)drainValue, CMDVALUE_TYPE.HEAL_HP );
					}
					
					drainPercent = CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.DRAIN_MP,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					drainValue	= skillValue * drainPercent / 100;
					if( drainValue >= 1 ) {
						yield return new WaitForSeconds( 0.15f );
						createChar.CalcNowMP( drainValue );

						// エフェクト再生（衝突エフェクト)
						eftPos = new Vector2( 0, 0 );
                        eftScale = CharacterManager.GetEffectScale( createChar.LocalState );
						BattleEffectManager.PlayEffect_NotCoroutine( 430, eftPos, eftScale, createCharObj );

						createChar.DrawValueText( (int)drainValue, CMDVALUE_TYPE.HEAL_MP );
					}

					// 武器（撃破時回復）
					killHealValue = CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.KILL_HP,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					// Kill heal applies only when the target is at 0 HP or below after all the
					// damage above. It heals the flat property total.
					if( killHealValue >= 1 ) {
						if( hitChar.LocalState.nowHP <= 0 ) {
							yield return new WaitForSeconds( 0.15f );
							createChar.CalcNowHP( killHealValue );

							// エフェクト再生（衝突エフェクト)
							eftPos = new Vector2( 0, 0 );
							eftScale = CharacterManager.GetEffectScale( createChar.LocalState );
							BattleEffectManager.PlayEffect_NotCoroutine( 420, eftPos, eftScale, createCharObj );

							createChar.DrawValueText( (int)killHealValue, CMDVALUE_TYPE.HEAL_HP );
						}
					}
					
					killHealValue = CharacterManager.GetBattlePropertyTotalValue(
							createChar.LocalState,
							BATTLE_PROPERTY_TYPE.KILL_MP,
							BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
					);
					
						if( killHealValue >= 1 ) {
							if( hitChar.LocalState.nowHP <= 0 ) {
								yield return new WaitForSeconds( 0.15f );
								createChar.CalcNowMP( killHealValue );

							// エフェクト再生（衝突エフェクト)
							eftPos = new Vector2( 0, 0 );
								eftScale = CharacterManager.GetEffectScale( createChar.LocalState );
							BattleEffectManager.PlayEffect_NotCoroutine( 430, eftPos, eftScale, createCharObj );

								createChar.DrawValueText( (int)killHealValue, CMDVALUE_TYPE.HEAL_MP );
							}
						}

					// 武器（武器強化：炎）
					addSkill_id = -1;
					// The fire weapon enchant tiers map to skills 4050, 4051 and 4052, and the
					// first tier present wins. Its damage goes through CalcSkillValue like any
					// skill.
					if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.FIRE_ENCHANT_LV1,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4050;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.FIRE_ENCHANT_LV2,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4051;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.FIRE_ENCHANT_LV3,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4052;
					}
					
					if( addSkill_id != -1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							
							addDmgValue = CalcSkillValue( addSkill_id, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );

								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3011, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );

							}
						}
					}

				    // 武器（武器強化：氷）
					addSkill_id = -1;
					if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.COLD_ENCHANT_LV1,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4060;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.COLD_ENCHANT_LV2,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4061;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.COLD_ENCHANT_LV3,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4062;
					}

					if( addSkill_id != -1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							
							addDmgValue = CalcSkillValue( addSkill_id, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );

								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3021, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );

								// After the cold enchant hit, the secondary value of the chosen
								// enchant skill is a percent chance to add buff 1 with strength 1.
								prob = GetSecondaryValue( addSkill_id, createCharObj );
								if( ProbabilityCalclator.DetectFromPercent( prob ) ) {

									if( hitChar.LocalState.nowHP >= 1 ) {
										CharacterManager.AddBuff( ref hitChar, 1, 1, -1 );
									}
								}
							}
						}
					}

				    // 武器（武器強化：凍結）
					addSkill_id = -1;
					if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.FREEZE_ENCHANT_LV1,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4070;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.FREEZE_ENCHANT_LV2,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4071;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.FREEZE_ENCHANT_LV3,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4072;
					}

					if( addSkill_id != -1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							addDmgValue = CalcSkillValue( addSkill_id, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );

								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3021, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );

								// Freeze enchant works the same way and adds buff 2.
								prob = GetSecondaryValue( addSkill_id, createCharObj );
								if( ProbabilityCalclator.DetectFromPercent( prob ) ) {

									if( hitChar.LocalState.nowHP >= 1 ) {
										CharacterManager.AddBuff( ref hitChar, 2, 1, -1 );
									}
								}
							}
						}
					}
					
					// 武器（武器強化：雷）
					addSkill_id = -1;
					if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.SHOCK_ENCHANT_LV1,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4080;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.SHOCK_ENCHANT_LV2,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4081;
					} else if( CharacterManager.GetBattlePropertyTotalValue(
						createChar.LocalState,
						BATTLE_PROPERTY_TYPE.SHOCK_ENCHANT_LV3,
						BATTLE_PROPERTY_VALUE_TYPE.PRIMARY ) >= 1 ) {

						addSkill_id = 4082;
					}

					if( addSkill_id != -1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {

							
							addDmgValue = CalcSkillValue( addSkill_id, createCharObj, hitObj );
							if( addDmgValue >= 1 ) {
								yield return new WaitForSeconds( 0.15f );

								hitChar.CalcNowHP( addDmgValue * -1 );
                                BattleEffectManager.PlayEffect_NotCoroutine( 3031, eftPos, eftScale );
								hitChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );

								// Shock enchant adds buff 3, with the extra damage as its
								// strength.
								prob = GetSecondaryValue( addSkill_id, createCharObj );
								if( ProbabilityCalclator.DetectFromPercent( prob ) ) {

									if( hitChar.LocalState.nowHP >= 1 ) {
										CharacterManager.AddBuff( ref hitChar, 3, addDmgValue, -1 );
									}
								}
							}
						}
					}
					
					// ヒートシールド（反撃ダメージ）
					buff_value = CharacterManager.GetBuffValue( hitChar.LocalState, BUFF_TYPE.HEAT_SHIELD );
					// Heat shield counter: if the target holds HEAT_SHIELD and both sides are
					// alive, skill 4010 is computed with the roles swapped. The shielded target's
					// stats and buffs act as the attacker's, and the result is taken from the
					// caster's HP.
					if( buff_value >= 1 ) {
						if( hitChar.LocalState.nowHP >= 1 ) {
							if( createChar.LocalState.nowHP >= 1 ) {

								addDmgValue = CalcSkillValue( 4010, hitObj, createCharObj );
								if( addDmgValue >= 1 ) {
									yield return new WaitForSeconds( 0.15f );

									createChar.CalcNowHP( addDmgValue * -1 );

                                    // エフェクト再生（衝突エフェクト)
                                    eftPos = createChar.transform.position;
                                    BattleEffectManager.PlayEffect_NotCoroutine( 3011, eftPos, eftScale );
									createChar.DrawValueText( (int)addDmgValue, CMDVALUE_TYPE.DAMAGE_NORMAL );
								}
							}
						}
					}
                }
            }
        }
    }

    //----------------------------.
    // ■スキルの計算式は複雑になるので、関数化して必要時のみ演算を行う.
    //----------------------------.
    public int CalcSkillValue( int skill_id, GameObject createCharObj, GameObject hitCharObj )
    {
        // Rolls the value of one skill use by a caster against a target and returns an int of at
        // least 0. Both objects must carry MapCharacter. The element chooses a random range and
        // the target's resistance, and the skill type chooses the formula. A frozen target then
        // changes thunder and cold results, and the float is truncated.
        CharacterState createCharState  = createCharObj.GetComponent<MapCharacter>().LocalState;
        CharacterState hitCharState     = hitCharObj.GetComponent<MapCharacter>().LocalState;

        Data_Skill.Param param          = ParamManager.GetSkillParam( skill_id );

        float   score       = 0;
        float   primaryValue= GetPrimaryValue( skill_id, createCharObj );
        float   secondaryValue= GetSecondaryValue( skill_id, createCharObj );

	    float   atk1        = 0;
	    float   atk2        = 0;

        // 属性による乱数幅
	    float   minRate     = 0;
	    float   maxRate     = 0;

        // The HP values feed the low-HP passive and the revenge scaling below.
        float   ch_maxhp    = CharacterManager.GetCharParam_MaxHP( createCharState );
        float   ch_nowhp    = createCharState.nowHP;
        float   ta_maxhp    = CharacterManager.GetCharParam_MaxHP( hitCharState );
        float   ta_nowhp    = hitCharState.nowHP;

        float   ch_atk      = CharacterManager.GetCharParam_Atk( createCharState );
        float   ch_matk     = CharacterManager.GetCharParam_MAtk( createCharState );

        float   ta_def      = CharacterManager.GetCharParam_Def( hitCharState );
        float   ta_mdef     = CharacterManager.GetCharParam_MDef( hitCharState );

        float   elementRes      = 0;
        float   enchantValue    = 0;
        float   elementDmgUp    = 0;
        float   bonus           = 0;

		// 防御無視
		float	ignore_def_percent	= CharacterManager.GetBattlePropertyTotalValue(
			createCharState,
			BATTLE_PROPERTY_TYPE.DMG_IGNORE_DEF,
			BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
		);
		// DMG_IGNORE_DEF is a percent chance to ignore the physical defence only. ta_mdef is not
		// affected.
		if( ProbabilityCalclator.DetectFromPercent( ignore_def_percent ) ) {
			ta_def = 0;
		}

        ELEMENTAL elemental = GetElemental( skill_id, createCharObj );
        switch( elemental ) {

            // Element ranges: fire 1.0 to 1.25, thunder 0.1 to 1.75, cold 0.75 to 1.0, and 0.9 to
            // 1.1 for everything else. Resistance and elementDmgUp are read only for these three
            // elements, so other elements use neither.
            case ELEMENTAL.FIRE:
                minRate             = 1.0f;
                maxRate             = 1.25f;
                elementRes          = CharacterManager.GetCharParam_FireRes( hitCharState );
                //炎属性ダメージ上昇
                elementDmgUp        = CharacterManager.GetBattlePropertyTotalValue(
                                        createCharState,
                                        BATTLE_PROPERTY_TYPE.FIRE_DMG_PERCENT_UP,
                                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                                      );
                break;

            case ELEMENTAL.THUNDER:
                minRate             = 0.1f;
                maxRate             = 1.75f;
                elementRes          = CharacterManager.GetCharParam_LightRes( hitCharState );
                //雷属性ダメージ上昇
                elementDmgUp        = CharacterManager.GetBattlePropertyTotalValue(
                                        createCharState,
                                        BATTLE_PROPERTY_TYPE.THUNDER_DMG_PERCENT_UP,
                                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                                      );
                break;

            case ELEMENTAL.COLD:
                minRate             = 0.75f;
                maxRate             = 1.0f;
                elementRes          = CharacterManager.GetCharParam_ColdRes( hitCharState );
                //氷属性ダメージ上昇
                elementDmgUp        = CharacterManager.GetBattlePropertyTotalValue(
                                        createCharState,
                                        BATTLE_PROPERTY_TYPE.COLD_DMG_PERCENT_UP,
                                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                                      );
                break;

            default:
                minRate = 0.9f;
                maxRate = 1.1f;
                elementRes = 0;
                break;
        }

        SKILL_TYPE skillType = GetSkillType( param );
        switch( skillType ) {

            // 素、近接単体ダメージ、近接範囲ダメージ、近接二撃ダメージ用の計算式
            case SKILL_TYPE.NORMAL_ATTACK:
            case SKILL_TYPE.MELEE_DOUBLE_DMG:
            case SKILL_TYPE.MELEE_AREA_DMG:
            case SKILL_TYPE.MELEE_CHARGE_ATTACK:
            case SKILL_TYPE.MELEE_AREA_DMG_ADD_BUFF:
            case SKILL_TYPE.MELEE_SHOT_NORMAL:
            case SKILL_TYPE.MELEE_AREA_DMG_REVENGE:
                // Melee formulas scale attack. With ATK 100 and the default range, atk1 is 90 and
                // atk2 is 110. Both are kept at least 1, and the roll covers [atk1, atk2 + 1].
                atk1            = ch_atk * minRate;
                atk2            = ch_atk * maxRate;

                if( atk1 < 1 ) {
                    atk1        = 1;
                }
                if( atk2 < 1 ) {
                    atk2        = 1;
                }

                // ダメージの算定
                score           = Random.Range( atk1, atk2 + 1 );

                // プレイヤーの通常攻撃はパッシブスキルで強化される
				if( skillType == SKILL_TYPE.NORMAL_ATTACK && createCharState.charType == MAPCHAR_TYPE.PLAYER && createCharState.charSubType == MAPCHAR_SUBTYPE.NORMAL ) {

					// For the player's normal attacks, DAMAGE_DOUBLE_UP passives roll their summed
					// secondary value as a chance and scale by the summed primary value as a
					// percent. A primary total of 200 doubles the score.
					float		passivePercent	= GetPassiveSkillTotalValue(
                        SKILL_TYPE.DAMAGE_DOUBLE_UP,
                        SKILL_VALUE_TYPE.SECONDARY
                    );
					if( ProbabilityCalclator.DetectFromPercent( passivePercent ) ) {

						float	passiveUp	= GetPassiveSkillTotalValue(
                            SKILL_TYPE.DAMAGE_DOUBLE_UP,
                            SKILL_VALUE_TYPE.PRIMARY
                        );
						score	= score * passiveUp / 100;
					}

					// 対象のHP残量（%）
					float	hairitu		= ( ta_nowhp / ta_maxhp ) * 100;

					// HP残量が一定以下の対象へのダメージ上昇
					float	valuePercent	= GetPassiveSkillTotalValue(
                        SKILL_TYPE.DAMAGED_ENEMY_SKILLVALUE_UP,
                        SKILL_VALUE_TYPE.SECONDARY
                    );
					// hairitu is the target's remaining HP in percent. When the summed
					// DAMAGED_ENEMY_SKILLVALUE_UP secondary value is at least that, the score is
					// scaled by the summed primary value as a percent. A target at 30 of 100 HP
					// meets a threshold of 35.
					if( valuePercent >= hairitu ) {

						float valueUp		= GetPassiveSkillTotalValue(
                            SKILL_TYPE.DAMAGED_ENEMY_SKILLVALUE_UP,
                            SKILL_VALUE_TYPE.PRIMARY
                        );

						score	= score * valueUp / 100;
					}
				}

				// 自分のHPが減っているほどスキル倍率が上がる
				if( skillType == SKILL_TYPE.MELEE_AREA_DMG_REVENGE ) {
					// Revenge scales the primary value by the missing HP percent, with a floor of
					// 1. At 40 of 100 HP, lostRate is 60 and a primary of 200 becomes 120. At full
					// HP the factor is 1, and the result is raised to at least 10.
					float	lostRate	= ( ch_nowhp / ch_maxhp ) * 100;
					lostRate			= lostRate - 100;
					lostRate			= lostRate * -1;

					if( lostRate <= 1 ) {
						lostRate		= 1;
					}
					primaryValue	= primaryValue * lostRate / 100;

					if( primaryValue <= 10 ) {
						primaryValue	= 10;
					}
				}

                // 通常攻撃以外はスキル倍率を適用
				if( skillType != SKILL_TYPE.NORMAL_ATTACK ) {
					// Skills other than the normal attack apply the primary value as a percent of
					// the roll, so 150 turns 100 into 150. Then score² / (score + DEF) and the
					// resistance factor apply. 150 against DEF 50 gives 22500 / 200 = 112.5, and a
					// resistance of 20 would leave 90.
					score			= score * primaryValue / 100;
				}

                // 素のダメージ演算式
                score = Mathf.Pow( score, 2 ) / ( score + ta_def );
                // 属性耐性
				score	*= ( 100 - elementRes ) / 100;

                break;

            // 射撃ダメージ、範囲射撃ダメージ、対象範囲ダメージ
            case SKILL_TYPE.CASTER_SHOT_NORMAL:
            case SKILL_TYPE.CASTER_SHOT_MONEY:
            case SKILL_TYPE.CASTER_TARGET_AREA_DMG:
            case SKILL_TYPE.CASTER_AREA_DMG:
            case SKILL_TYPE.FIRE_DMG_TRAP:
            case SKILL_TYPE.FIRE_DMG_HEAT_SHIELD:
            case SKILL_TYPE.FIRE_DMG_REVIVE:
                // 熱シールドのダメージ演算の時は、特別な対応をする
                if( skillType == SKILL_TYPE.FIRE_DMG_HEAT_SHIELD ) {
				    // The heat shield counter uses the HEAT_SHIELD buff value of the state passed
				    // as caster. Revive and trap damage take the primary value of skills 2006 and
				    // 2008 at the caster's level.
				    primaryValue = CharacterManager.GetBuffValue( createCharState, BUFF_TYPE.HEAT_SHIELD );
                }
                if( skillType == SKILL_TYPE.FIRE_DMG_REVIVE ) {
                    primaryValue = GetPrimaryValue( 2006, createCharObj );
                }
                // 火気トラップの爆破演算特別対応
                if( skillType == SKILL_TYPE.FIRE_DMG_TRAP ) {
                    primaryValue = GetPrimaryValue( 2008, createCharObj );
                }

                // Casting adds the primary value to MATK before applying the range. MATK 80 and
                // primary 40 with fire give a roll of 120 to 151. elementDmgUp then adds its
                // percent before the MDEF formula.
                atk1            = (ch_matk + primaryValue) * minRate;
                atk2            = (ch_matk + primaryValue) * maxRate;
                if( atk1 < 1 ) {
                    atk1        = 1;
                }
                if( atk2 < 1 ) {
                    atk2        = 1;
                }
                // ダメージの算定
                score           = Random.Range( atk1, atk2 + 1 );

				// 属性ダメージ上昇
				bonus			= score * elementDmgUp / 100;
				score			= score + bonus;

                // 素のダメージ演算式
                score = Mathf.Pow( score, 2 ) / ( score + ta_mdef );
                // 属性耐性
				score	*= ( 100 - elementRes ) / 100;

                break;

            // 召喚（射撃系統）
            case SKILL_TYPE.MINION_SHOT_NORMAL:

                // 装備が持っている属性をAffixに変換して取得
                List<Affix> affixList = ItemManager.BattlePropertyToAffixList( BATTLE_PROPERTY_TYPE.MINION_ADD_SKILL );

                // ヒットしたスキルの効果値を取得
                foreach( Affix affix in affixList ) {
                    // 同じスキル
                    if( skill_id == affix.secondaryValue ) {
                        // Minion shots take their base from the MINION_ADD_SKILL affix linked to
                        // this id. If none matches, the skill's own primary value stays. No caster
                        // stat or defence step is used, and the MINION_DMG_UP passive total is
                        // added after the roll.
                        primaryValue = affix.primaryValue;
                        break;
                    }
                }

                atk1            = primaryValue * minRate;
                atk2            = primaryValue * maxRate;
                score           = Random.Range( atk1, atk2 + 1 );
                score			= score + GetPassiveSkillTotalValue( SKILL_TYPE.MINION_DMG_UP, SKILL_VALUE_TYPE.PRIMARY );
				bonus			= score * elementDmgUp / 100;
				score			+= bonus;
				score			= score * ( ( 100 - elementRes ) / 100 );
                break;

            // 武装付与バフによる属性追加ダメージ
            case SKILL_TYPE.ADD_FIRE_DMG_BUFF:
            case SKILL_TYPE.ADD_COLD_DMG_BUFF:
            case SKILL_TYPE.ADD_THUNDER_DMG_BUFF:
                if( skillType == SKILL_TYPE.ADD_FIRE_DMG_BUFF ) {
                    enchantValue = CharacterManager.GetBuffValue( createCharState, BUFF_TYPE.ENCHANT_FIRE );
                }
                if( skillType == SKILL_TYPE.ADD_COLD_DMG_BUFF ) {
                    enchantValue = CharacterManager.GetBuffValue( createCharState, BUFF_TYPE.ENCHANT_COLD );
                }
                if( skillType == SKILL_TYPE.ADD_THUNDER_DMG_BUFF ) {
                    enchantValue = CharacterManager.GetBuffValue( createCharState, BUFF_TYPE.ENCHANT_THUNDER );
                }
                // Enchant extra hits use the caster's enchant buff value as their base. It is
                // rolled in the element range and not reduced by defence.
                atk1            = enchantValue * minRate;
                atk2            = enchantValue * maxRate;
                score           = Random.Range( atk1, atk2 + 1 );

				bonus			= score * elementDmgUp / 100;
				score			+= bonus;
				score			= score * ( ( 100 - elementRes ) / 100 );
                break;

            // 装備属性による属性追加ダメージ
            case SKILL_TYPE.ADD_FIRE_DMG_BATTLEPROP:
            case SKILL_TYPE.ADD_COLD_DMG_BATTLEPROP:
            case SKILL_TYPE.ADD_THUNDER_DMG_BATTLEPROP:
                if( skillType == SKILL_TYPE.ADD_FIRE_DMG_BATTLEPROP ) {
                    primaryValue = CharacterManager.GetBattlePropertyTotalValue(
                        createCharState,
                        BATTLE_PROPERTY_TYPE.ADD_FIRE_DMG,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                }
                if( skillType == SKILL_TYPE.ADD_COLD_DMG_BATTLEPROP ) {
                    primaryValue = CharacterManager.GetBattlePropertyTotalValue(
                        createCharState,
                        BATTLE_PROPERTY_TYPE.ADD_COLD_DMG,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                }
                if( skillType == SKILL_TYPE.ADD_THUNDER_DMG_BATTLEPROP ) {
                    primaryValue = CharacterManager.GetBattlePropertyTotalValue(
                        createCharState,
                        BATTLE_PROPERTY_TYPE.ADD_THUNDER_DMG,
                        BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                    );
                }
                
                // Equipment extra hits use the matching ADD_*_DMG property total as their base,
                // with no defence step.
                atk1            = primaryValue * minRate;
                atk2            = primaryValue * maxRate;
                score           = Random.Range( atk1, atk2 + 1 );

				bonus			= score * elementDmgUp / 100;
				score			+= bonus;
				score			= score * ( ( 100 - elementRes ) / 100 );
                break;

            // 属性追加ダメージ
            case SKILL_TYPE.ADD_FIRE_DMG_ELITE:
            case SKILL_TYPE.ADD_COLD_DMG_SLOW_ELITE:
            case SKILL_TYPE.ADD_COLD_DMG_FROZEN_ELITE:
            case SKILL_TYPE.ADD_THUNDER_DMG_SHOCK_ELITE:
                // Elite extras take the primary value as a percent of ATK before the range. ATK
                // 200 and primary 50 give a base of 100.
                atk1            = ch_atk * primaryValue / 100;
                atk2            = ch_atk * primaryValue / 100;
                atk1            = atk1 * minRate;
                atk2            = atk2 * maxRate;
                if( atk1 < 1 ) {
                    atk1        = 1;
                }
                if( atk2 < 1 ) {
                    atk2        = 1;
                }
                // ダメージの算定
                score           = Random.Range( atk1, atk2 + 1 );
				score			= score * ( ( 100 - elementRes ) / 100 );
                break;

            default:
                // Types without a formula, such as the ADD_BUFF ones, return the primary value
                // unchanged, still subject to the frozen and clamp steps below.
                score = primaryValue;
                break;
        }

		// 状態異常にかかっていた場合、属性攻撃で処理変更
		if( CharacterManager.GetBuffValue( hitCharState, BUFF_TYPE.FROZEN ) > 0 ) {

            // Against a FROZEN target, thunder doubles the score and cold halves it.
            switch( elemental ) {
                case ELEMENTAL.THUNDER:
				    score = score * 2;
                    break;

                case ELEMENTAL.COLD:
				    score = score * 0.5f;
                    break;
            }
		}
                
		// ダメージ保証マイナス値対応
		if( score < 0 ) {
			// A resistance above 100 ends here as 0. The cast truncates, so 112.9 returns 112.
			score	= 0;
		}

        return (int)score;
    }

    //----------------------------.
    // ■スキルがヒットした時に表示するダメージ数値のタイプを返却する.
    //----------------------------.
    public CMDVALUE_TYPE GetSkillValueType( int skill_id, GameObject createCharObj ) {
        
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        // デフォルトは通常ダメージ
        CMDVALUE_TYPE type = CMDVALUE_TYPE.DAMAGE_NORMAL;

        // Types not listed return DAMAGE_NORMAL.
        switch( GetSkillType( skill_id ) ) {

            case SKILL_TYPE.CASTER_FIRE_TRAP:
                return CMDVALUE_TYPE.FIRE_TRAP;

            case SKILL_TYPE.CASTER_ENEMY_GATE:
                return CMDVALUE_TYPE.ENEMY_GATE;

            case SKILL_TYPE.BUFF_SELF_ENEMYCNT_ATK_MATK_UP:
            case SKILL_TYPE.BUFF_SELF_ENEMYCNT_DEF_MDEF_UP:
            case SKILL_TYPE.MELEE_AREA_ADD_BUFF:
            case SKILL_TYPE.TARGET_ADD_BUFF:
                return CMDVALUE_TYPE.ADD_BUFF;

        }

        // デフォルトは通常ダメージ
        return CMDVALUE_TYPE.DAMAGE_NORMAL;
    }


// Name and Description Function
//------------------------------------------------------------------------------------------------------------------------------

    //----------------------------.
    // ■言語設定に沿ったスキルの名前を取得する.
    //----------------------------.
    public string GetSkillDispName( int skill_id, LANG_SETTING lang = LANG_SETTING.NONE )
    {
        // NONE selects the configured language. A language with no case returns an empty string.
        if( lang == LANG_SETTING.NONE ) {
            lang = ConfigManager.Language;
        }

        string name = string.Empty;
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        switch( lang )
        {
            case LANG_SETTING.JP:
                name = param.skillName_jp;
            break;
            case LANG_SETTING.EN:
                name = param.skillName_en;
            break;
            case LANG_SETTING.ZH_CN:
                name = param.skillName_zhcn;
            break;
        }
        return name;
    }

//------------------------------------------------------------------------------------------------------------------------------

    // ■スキルのレベルを取得する関数（強化レベルも含む）.
    public int GetSkillLv( int skill_id, GameObject createCharObj )
    {  
        // The GameObject overload forwards the caster's LocalState. CharacterManager supplies the
        // level.
        return GetSkillLv( skill_id, createCharObj.GetComponent<MapCharacter>().LocalState );
    }
    public int GetSkillLv( int skill_id, CharacterState createCharState ) {

        int skill_lv = -1;

        // Stateから強化レベルも含めて取得
        skill_lv = CharacterManager.GetCharParam_SkillLv( skill_id, createCharState );

        return skill_lv;
    }

    // ■スキル種類を取得する関数.
    public SKILL_TYPE GetSkillType( int skill_id ) {
        // An unknown id gives NONE. The param overload matches the table's type text exactly, and
        // unrecognised text also becomes NONE, which GetExecType then treats as OBJECT.
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return SKILL_TYPE.NONE;
        }
        return GetSkillType( param );
    }
    public SKILL_TYPE GetSkillType( Data_Skill.Param param ) {
        switch( param.type ) {

            case "NONE":                            return SKILL_TYPE.NONE;
            case "NORMAL_ATTACK":                   return SKILL_TYPE.NORMAL_ATTACK;
            case "BASESKILL":                       return SKILL_TYPE.BASESKILL;
            
            case "MELEE_DOUBLE_DMG":                return SKILL_TYPE.MELEE_DOUBLE_DMG;
            case "MELEE_AREA_DMG":                  return SKILL_TYPE.MELEE_AREA_DMG;
            case "MELEE_CHARGE_ATTACK":             return SKILL_TYPE.MELEE_CHARGE_ATTACK;
            case "MELEE_AREA_DMG_ADD_BUFF":         return SKILL_TYPE.MELEE_AREA_DMG_ADD_BUFF;
            case "MELEE_SHOT_NORMAL":               return SKILL_TYPE.MELEE_SHOT_NORMAL;
            case "MELEE_AREA_ADD_BUFF":             return SKILL_TYPE.MELEE_AREA_ADD_BUFF;
            case "MELEE_AREA_DMG_REVENGE":          return SKILL_TYPE.MELEE_AREA_DMG_REVENGE;
            case "TARGET_ADD_BUFF":                 return SKILL_TYPE.TARGET_ADD_BUFF;

            case "CASTER_SHOT_NORMAL":              return SKILL_TYPE.CASTER_SHOT_NORMAL;
            case "CASTER_SHOT_SLOW":                return SKILL_TYPE.CASTER_SHOT_SLOW;
            case "CASTER_SHOT_MONEY":               return SKILL_TYPE.CASTER_SHOT_MONEY;
            case "CASTER_TARGET_AREA_DMG":          return SKILL_TYPE.CASTER_TARGET_AREA_DMG;
            case "CASTER_AREA_DMG":                 return SKILL_TYPE.CASTER_AREA_DMG;
            case "CASTER_TELEPORT":                 return SKILL_TYPE.CASTER_TELEPORT;
            case "CASTER_FIRE_TRAP":                return SKILL_TYPE.CASTER_FIRE_TRAP;
            case "CASTER_ENEMY_GATE":               return SKILL_TYPE.CASTER_ENEMY_GATE;

            case "BUFF_SELF_NORMAL":                return SKILL_TYPE.BUFF_SELF_NORMAL;
            case "BUFF_SELF_ATK_UP_DEF_DOWN":       return SKILL_TYPE.BUFF_SELF_ATK_UP_DEF_DOWN;
            case "BUFF_SELF_ENEMYCNT_ATK_MATK_UP":  return SKILL_TYPE.BUFF_SELF_ENEMYCNT_ATK_MATK_UP;
            case "BUFF_SELF_ENEMYCNT_DEF_MDEF_UP":  return SKILL_TYPE.BUFF_SELF_ENEMYCNT_DEF_MDEF_UP;
            case "BUFF_SELF_PRIMARY_TIME":          return SKILL_TYPE.BUFF_SELF_PRIMARY_TIME;
            case "BUFF_SELF_ATK_MATK_UP":           return SKILL_TYPE.BUFF_SELF_ATK_MATK_UP;
            
            case "SUMMON_MELEE":                    return SKILL_TYPE.SUMMON_MELEE;
            case "SUMMON_CASTER":                   return SKILL_TYPE.SUMMON_CASTER;
            case "SUMMON_DECOY":                    return SKILL_TYPE.SUMMON_DECOY;

            case "DAMAGE_DOUBLE_UP":                return SKILL_TYPE.DAMAGE_DOUBLE_UP;
            case "DAMAGED_ENEMY_SKILLVALUE_UP":     return SKILL_TYPE.DAMAGED_ENEMY_SKILLVALUE_UP;
            case "DRAIN_HP":                        return SKILL_TYPE.DRAIN_HP;
            case "DRAIN_MP":                        return SKILL_TYPE.DRAIN_MP;
            case "ATTACK_ELMRES_DOWN":              return SKILL_TYPE.ATTACK_ELMRES_DOWN;
            case "KILL_ENEMY_ATK_ATKSPD_UP":        return SKILL_TYPE.KILL_ENEMY_ATK_ATKSPD_UP;
            case "KILL_ENEMY_DEF_MOVESPD_UP":       return SKILL_TYPE.KILL_ENEMY_DEF_MOVESPD_UP;
            case "MINION_DMG_UP":                   return SKILL_TYPE.MINION_DMG_UP;
            case "DISABLE_DEAD":                    return SKILL_TYPE.DISABLE_DEAD;
            case "ATK_UP":                          return SKILL_TYPE.ATK_UP;
            case "DEF_UP":                          return SKILL_TYPE.DEF_UP;
            case "AUTORECV_MP_UP":                  return SKILL_TYPE.AUTORECV_MP_UP;
            
            case "ADD_FIRE_DMG_BUFF":               return SKILL_TYPE.ADD_FIRE_DMG_BUFF;
            case "ADD_COLD_DMG_BUFF":               return SKILL_TYPE.ADD_COLD_DMG_BUFF;
            case "ADD_THUNDER_DMG_BUFF":            return SKILL_TYPE.ADD_THUNDER_DMG_BUFF;
            case "FIRE_DMG_HEAT_SHIELD":            return SKILL_TYPE.FIRE_DMG_HEAT_SHIELD;
            case "FIRE_DMG_REVIVE":                 return SKILL_TYPE.FIRE_DMG_REVIVE;
            case "FIRE_DMG_TRAP":                   return SKILL_TYPE.FIRE_DMG_TRAP;
            case "ADD_FIRE_DMG_BATTLEPROP":         return SKILL_TYPE.ADD_FIRE_DMG_BATTLEPROP; 
            case "ADD_COLD_DMG_BATTLEPROP":         return SKILL_TYPE.ADD_COLD_DMG_BATTLEPROP; 
            case "ADD_THUNDER_DMG_BATTLEPROP":      return SKILL_TYPE.ADD_THUNDER_DMG_BATTLEPROP; 

            case "MINION_SHOT_NORMAL":              return SKILL_TYPE.MINION_SHOT_NORMAL;
            case "MINION_HEAL_HP":                  return SKILL_TYPE.MINION_HEAL_HP;
            case "MINION_HEAL_MP":                  return SKILL_TYPE.MINION_HEAL_MP;
            case "MINION_BUFF_ATK_MATK_UP":         return SKILL_TYPE.MINION_BUFF_ATK_MATK_UP;
            case "MINION_BUFF_DEF_MDEF_UP":         return SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP;
            case "MINION_BUFF_MOVESPEED_UP":        return SKILL_TYPE.MINION_BUFF_MOVESPEED_UP;
            
            case "ADD_FIRE_DMG_ELITE":              return SKILL_TYPE.ADD_FIRE_DMG_ELITE;
            case "ADD_COLD_DMG_SLOW_ELITE":         return SKILL_TYPE.ADD_COLD_DMG_SLOW_ELITE;
            case "ADD_COLD_DMG_FROZEN_ELITE":       return SKILL_TYPE.ADD_COLD_DMG_FROZEN_ELITE;
            case "ADD_THUNDER_DMG_SHOCK_ELITE":     return SKILL_TYPE.ADD_THUNDER_DMG_SHOCK_ELITE;
        }
        return SKILL_TYPE.NONE;
    }

    // ■スキルのカテゴリを取得する関数.
    public SKILL_CATEGORY GetSkillCategory( int skill_id ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return SKILL_CATEGORY.NONE;
        }

        return GetSkillCategory( param );
    }
    public SKILL_CATEGORY GetSkillCategory( Data_Skill.Param skillParam ) {
        // Exact text match. Anything other than ACTIVE or PASSIVE becomes NONE.
        switch( skillParam.category ) {
            case "ACTIVE"           : return SKILL_CATEGORY.ACTIVE;
            case "PASSIVE"          : return SKILL_CATEGORY.PASSIVE;
        }
        return SKILL_CATEGORY.NONE;
    }

    // ■スキルの役職を取得する関数.
    public PLAYER_ROLE GetRole( int skill_id ) {

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return PLAYER_ROLE.NONE;
        }
 
        return GetRole( param );
    }
    public PLAYER_ROLE GetRole( Data_Skill.Param skillParam ) {

        // Exact text match. Any other role text becomes NONE.
        switch( skillParam.role ) {
            case "NONE"     : return PLAYER_ROLE.NONE;
            case "MELEE"    : return PLAYER_ROLE.MELEE;
            case "CASTER"   : return PLAYER_ROLE.CASTER;
        }

        return PLAYER_ROLE.NONE;
    }
    
    // ■スキルのティア値を取得する関数.
    public int GetTier( int skill_id ) {
        // Returns -1 for an unknown id.
        int tier = -1;

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return tier;
        }
        tier = param.tier;

        return tier;
    }

    // ■スキルの消費MP値を取得する関数.
    public int GetMPCost( int skill_id, GameObject createCharObj, int skill_lv = -1 ) {
        // The GameObject overload forwards the caster's LocalState.
        return GetMPCost( skill_id, createCharObj.GetComponent<MapCharacter>().LocalState, skill_lv );
    }
    public int GetMPCost( int skill_id, CharacterState createCharState, int skill_lv = -1 ) {
        // Only the player pays MP. Every other caster gets 0, and so does an unknown id.
        if( !CharacterManager.IsPlayer( createCharState ) ) {
            return 0;
        }

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }

        return GetMPCost( param, createCharState, skill_lv );
    }
    public int GetMPCost( Data_Skill.Param skillParam, CharacterState createCharState, int skill_lv=-1 ) {

        int skill_id = skillParam.id;

        // A level of -1 means the caster's stored level is read, and an unlearned skill (level
        // below 1) costs 0. An explicit level skips that lookup.
        if( skill_lv == -1 ) {
            skill_lv = GetSkillLv( skill_id, createCharState );
            if( skill_lv < 1 ) {
                return 0;
            }
        }

        float mpCost = CalcMPCost( skillParam, skill_lv );

        // キャラクターの持つ属性で、消費MPを下げる値
        float mp_rate   = CharacterManager.GetBattlePropertyTotalValue(
				    createCharState,
				    BATTLE_PROPERTY_TYPE.MP_COST_DOWN,
				    BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
                );
        // The reduction is the sum of the general MP_COST_DOWN total and the SKILL_MP_COST_DOWN
        // total for this skill. The increase comes only from SKILL_MP_COST_UP.
        mp_rate         += GetBattlePropSkillPrimaryValue(
                        skill_id,
                        createCharState,
                        BATTLE_PROPERTY_TYPE.SKILL_MP_COST_DOWN
                    );

        // キャラクターの持つ属性で、消費MPを上げる値
	    float rg_plus_mp		= GetBattlePropSkillPrimaryValue(
                                    skill_id,
                                    createCharState,
                                    BATTLE_PROPERTY_TYPE.SKILL_MP_COST_UP
                                );

        // Both percents apply to the base cost. Base 20 with 15 down and 10 up gives 20 - 3 + 2 =
        // 19. A reduction of 100 or more is clamped to 0, and the result is truncated.
        float mpDown        = mpCost * mp_rate / 100;
        float mpUp          = mpCost * rg_plus_mp / 100;
        mpCost              = mpCost - mpDown;
        mpCost              = mpCost + mpUp;

	    if( mpCost <= 0 ) {
		    mpCost		= 0;
	    }

        return (int)mpCost;
    }
    private float CalcMPCost( Data_Skill.Param skillParam, int skill_lv ) {

        // Cost is linear in level. The step is (max - min) / (maxLv_enhance - 1), added level - 1
        // times. Min 10, max 28 and ten levels give a step of 2, so level 4 costs 16. Any non-zero
        // step is applied, including a negative one.
        float mp = skillParam.mpCost_minLv;
        float mp_range = ( skillParam.mpCost_maxLv - skillParam.mpCost_minLv ) / ( skillParam.maxLv_enhance - 1 );
        if( mp_range != 0 && skill_lv > 1 ) {
            for( int i = 0; i<( skill_lv -1 ); i ++ ) {
                mp += mp_range;   
            }
        }

        return mp;
    }

    //----------------------------.
    // ■スキルの値1を取得する関数.
    //----------------------------.
    public float GetPrimaryValue( int skill_id, GameObject createCharObj, int skill_lv=-1 ) {
        // A level of -1 means the caster's current level. An unlearned skill returns 0, which also
        // keeps unlearned passives out of GetSkillTotalValue sums.
        if( skill_lv == -1 ) {
            skill_lv = GetSkillLv( skill_id, createCharObj );
            if( skill_lv < 1 ) {
                return 0;
            }
        }
        float value = CalcPrimaryValue( skill_id, skill_lv, createCharObj );
        return value;
    }
    private float CalcPrimaryValue( int skill_id, int skill_lv, GameObject createCharObj ) {

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        float value = param.primaryValue_minLv;
        // Same linear scale as the MP cost, but only a positive step is added. Primary 100 to 190
        // over ten levels adds 10 per level.
        float value_range = ( param.primaryValue_maxLv - param.primaryValue_minLv ) / ( param.maxLv_enhance - 1 );
        if( value_range > 0 && skill_lv > 1 ) {

            // レベル毎に加算
            for( int i = 0; i<( skill_lv -1 ); i ++ ) {
                value += value_range;   
            }
        }

        // 各バトルパラメータ素材によるスキル値の補正
        float rg_up = GetBattlePropSkillPrimaryValue(
                skill_id,
                createChar.LocalState,
                BATTLE_PROPERTY_TYPE.SKILL_PRIMARY_UP
            );
        // SKILL_PRIMARY_UP entries linked to this id add their total as a percent. 120 with 25
        // becomes 150.
        float plus  = ( value * rg_up ) / 100;
        value       = value + plus;
    
        // Float-type values are floored to two decimals (1.239 becomes 1.23). Others are truncated
        // to an integer but still returned as a float.
        if( param.isFloatPrimaryValue ) {
            value *= 100;
            value = Mathf.Floor( value );
            value /= 100;

            return value;
        }
        return (int)value;
    }
    
    //----------------------------.
    // ■スキルの値2を取得する関数.
    //----------------------------.
    public float GetSecondaryValue( int skill_id, GameObject createCharObj, int skill_lv=-1 ) {
        // Same level handling as GetPrimaryValue, returning 0 for an unlearned skill when no level
        // is given.
        if( skill_lv == -1 ) {
            skill_lv = GetSkillLv( skill_id, createCharObj );
            if( skill_lv < 1 ) {
                return 0;
            }
        }
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        float value = CalcSecondaryValue( skill_id, skill_lv, createCharObj );
        return value;
    }
    private float CalcSecondaryValue( int skill_id, int skill_lv, GameObject createCharObj ) {

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        float value = param.secondaryValue_minLv;
        // Same linear scale as the primary value, using the secondary columns. SKILL_SECONDARY_UP
        // entries then add their percent, and isFloatSecondaryValue chooses two-decimal flooring
        // or integer truncation.
        float value_range = ( param.secondaryValue_maxLv - param.secondaryValue_minLv ) / ( param.maxLv_enhance - 1 );
        if( value_range > 0 && skill_lv > 1 ) {

            // レベル毎に加算
            for( int i = 0; i<( skill_lv -1 ); i ++ ) {
                value += value_range;   
            }
        }

        // 各バトルパラメータ素材によるスキル値の補正
        float rg_up = GetBattlePropSkillPrimaryValue(
                skill_id,
                createChar.LocalState,
                BATTLE_PROPERTY_TYPE.SKILL_SECONDARY_UP
            );
        float plus  = ( value * rg_up ) / 100;
        value       = value + plus;
    
        if( param.isFloatSecondaryValue ) {
            value *= 100;
            value = Mathf.Floor( value );
            value /= 100;

            return value;
        }
        return (int)value;
    }

    // ■スキルの属性を取得する関数.
    public ELEMENTAL GetElemental( int skill_id, GameObject createCharObj ) {
        ELEMENTAL elemental = ELEMENTAL.NONE;

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        // Text to enum. Unknown text stays NONE, which CalcSkillValue gives the default 0.9 to 1.1
        // range.
        switch( param.elemental ) {
            case "PHYSICS":     elemental = ELEMENTAL.PHYSICS; break;
            case "ARCANE":      elemental = ELEMENTAL.ARCANE; break;
            case "FIRE":        elemental = ELEMENTAL.FIRE; break;
            case "THUNDER":     elemental = ELEMENTAL.THUNDER; break;
            case "COLD":        elemental = ELEMENTAL.COLD; break;
        }

        // アーケインへの変更効果を持っている場合がある
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();
        // A SKILL_ARCANE_CHANGE entry listing this skill id overrides the table element, whatever
        // that element was.
        if( CheckBattlePropSkill( skill_id, createChar.LocalState, BATTLE_PROPERTY_TYPE.SKILL_ARCANE_CHANGE ) ) {
            elemental = ELEMENTAL.ARCANE;
        }

        return elemental;
    }

    // ■スキル再生時に使われるキャラのアニメーション名を取得する（キャラ毎にアニメーション設定が違う物など）.
    public string GetSkillAnimName( int skill_id, GameObject createCharObj ) {
        string animName = "NONE";
        var mapChar = createCharObj.GetComponent<MapCharacter>();
        // The player uses the table's playerAnim. Other PLAYER-type characters use ATTACK. Enemies
        // search their character row, whose cmdList_id and cmdList_anim are parallel arrays. No
        // match, or any other character type, gives NONE.
        switch( mapChar.CharType ) {
            case MAPCHAR_TYPE.PLAYER:
                if( CharacterManager.IsPlayer( mapChar.LocalState ) ) {
                    Data_Skill.Param sp = ParamManager.GetSkillParam( skill_id );
                    animName = sp.playerAnim;
                    break;
                }
                animName = "ATTACK"; break;
            case MAPCHAR_TYPE.ENEMY:
                Data_Character.Param cp = ParamManager.GetCharacterParam( mapChar.LocalState.id );
                for( int i=0; i<cp.cmdList_id.Length; i++ ) {
                    if( cp.cmdList_id[i] == skill_id ) {
                        animName = cp.cmdList_anim[i];
                        break;
                    }
                }
                break;
        }
        return animName;
    }

    //----------------------------.
    // ■スキルのディレイ・スタートアップを取得する関数.
    //----------------------------.
    public float GetDelayTime( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        float delayTime = param.delayTime;
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        // キャラクターの持つ状態異常で、ディレイが長くなるスキルかどうか
        if( CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.SLOW ) > 0 ) {

            // 踏み込む系・テレポートは例外
            SKILL_TYPE skillType = GetSkillType( param );
            // SLOW doubles the delay, except for charge attacks and teleport.
            if( skillType != SKILL_TYPE.MELEE_CHARGE_ATTACK && skillType != SKILL_TYPE.CASTER_TELEPORT ) {
                delayTime *= 2;
            }
        }

        return delayTime;
    }

    //----------------------------.
    // ■スキルのリキャスト・クールタイムを取得する関数.
    //----------------------------.
    public float GetRecastTime( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        float recastTime = param.recastTime;

        // キャラクターの持つ状態異常で、リキャストが長くなるかどうか
        if( CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.SLOW ) > 0 ) {
            // Recast is adjusted in this order. SLOW doubles it, the speed stat chosen by
            // recastType cuts it by its percent, and SKILL_RECAST_DISABLE fixes it at 1.5. Next,
            // the player's MINION_RECAST_DOWN cuts a minion's time, and the result is clamped at 0
            // and floored to two decimals. Recast 4, slowed to 8 with 25 attack speed, gives 6; a
            // 10 percent minion cut then gives 5.4.
            recastTime *= 2;
        }

        // リキャスト値を見て、短くする処理
        SKILL_RECASTTYPE recastType = GetRecastType( skill_id, createCharObj );
        float recast_speed = 0;
        switch( recastType ) {
            case SKILL_RECASTTYPE.ATTACK_SPD:
                recast_speed = CharacterManager.GetCharParam_AttackSpeed( createChar.LocalState );
            break;
            case SKILL_RECASTTYPE.CAST_SPD:
                recast_speed = CharacterManager.GetCharParam_CastSpeed( createChar.LocalState );
            break;
        }
        recastTime      = recastTime * ( 1 - recast_speed / 100 );

        // 装備属性でリキャストを1.5秒に固定する
	    if( CheckBattlePropSkill( skill_id, createChar.LocalState, BATTLE_PROPERTY_TYPE.SKILL_RECAST_DISABLE ) )  {
		    // The fixed 1.5 is set after the speed cut but before the minion cut, so a minion's
		    // recast can still drop below it.
		    recastTime		= 1.5f;
	    }

        // ミニオンのクールタイムが変化する場合は処理
        if( CharacterManager.IsPlayerMinion( createChar.LocalState ) ) {
            // The minion cut reads the player's equipment state, not the minion's.
            CharacterState playerState = GameManager.GetPlayerState();
            float minionDownPercent = CharacterManager.GetBattlePropertyTotalValue(
				playerState,
				BATTLE_PROPERTY_TYPE.MINION_RECAST_DOWN,
				BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
            );
            float resultValue = recastTime * minionDownPercent / 100;
            recastTime -= resultValue;
        }

        // 算出した値がマイナスにならないように
        if( recastTime < 0 ) {
            recastTime = 0;
        }

        // 小数点切り捨て
        recastTime *= 100;
        // Flooring at two decimals turns 5.437 into 5.43.
        recastTime = Mathf.Floor( recastTime );
        recastTime /= 100;

        return recastTime;
    }

    //----------------------------.
    // ■スキルの対象硬直を取得する関数.
    //----------------------------.
    public float GetTargetRigorTime( int skill_id, GameObject createCharObj, GameObject hitCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        float rigorTime = param.targetRigorTime;
        return rigorTime;
    }
    
    // ■スキルのヒット範囲を取得する関数.
    public float GetHitRange( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        float hitRange = param.hitRange;
        return hitRange;
    }

    // ■スキルのスピードを取得する関数.
    public float GetMoveSpeed( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        float moveSpeed = param.moveSpeed;
        return moveSpeed;
    }

    //----------------------------.
    // ■スキルの射出エフェクトを取得する.
    //----------------------------.
    public int GetShotEffectID( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return -1;
        }

        return GetShotEffectID( param, createCharObj );
    }
    public int GetShotEffectID( Data_Skill.Param skillParam, GameObject createCharObj ) {
        int shotEffect_id = skillParam.shotEffect_id;

        // 属性変更武器を持ってプレイヤーが射撃スキルを使う時は射撃エフェクトをアーケインに変更する
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();
        // With a SKILL_ARCANE_CHANGE entry for the skill, skill 2001 uses shot effect 2000. Other
        // ids keep the table effect.
        if( CheckBattlePropSkill( skillParam.id, createChar.LocalState, BATTLE_PROPERTY_TYPE.SKILL_ARCANE_CHANGE ) ) {
            switch( skillParam.id )
            {
                case 2001:
                    shotEffect_id = 2000;
                break;
            }  
        }

        return shotEffect_id;
    }    

    //----------------------------.
    // ■スキルのヒットエフェクトを取得する.
    //----------------------------.
    public int GetHitEffectID( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return -1;
        }

        return GetHitEffectID( param, createCharObj );
    }
    public int GetHitEffectID( Data_Skill.Param skillParam, GameObject createCharObj ) {
        int hitEffect_id = skillParam.hitEffect_id;
        
        // 通常攻撃のヒットエフェクトはキャラ毎に設定
        SKILL_TYPE skillType = GetSkillType( skillParam.id );
        switch( skillType ) {
            case SKILL_TYPE.NORMAL_ATTACK:
                // Normal attacks take attackEffect_id from the creator's character row, so each
                // character has its own hit effect. Skill 2001 with the arcane change uses 3000.
                int monsterId = createCharObj.GetComponent<MapCharacter>().LocalState.id;
                hitEffect_id = ParamManager.GetCharacterParam( monsterId ).attackEffect_id;
            break;
        }

        // 属性変更武器を持ってプレイヤーが射撃スキルを使う時はヒットエフェクトをアーケインに変更する
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();
        if( CheckBattlePropSkill( skillParam.id, createChar.LocalState, BATTLE_PROPERTY_TYPE.SKILL_ARCANE_CHANGE ) ) {
            switch( skillParam.id )
            {
                case 2001:
                    hitEffect_id = 3000;
                break;
            }
        }

        return hitEffect_id;
    }

    // ■スキルオブジェクト生成の時点で、スキルの実行位置を返す.
    public Vector2 GetStartPos( int skill_id, GameObject createCharObj, Vector2 targetPos ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return Vector2.zero;
        }

        return GetStartPos( param, createCharObj, targetPos );
    }
    public Vector2 GetStartPos( Data_Skill.Param skillParam, GameObject createCharObj, Vector2 targetPos ) {
        
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();
        Vector2 startPos = Vector2.zero;

        // スキルの種類
        SKILL_TYPE skillType = GetSkillType( skillParam );
        
        // Targeted types start at targetPos, area and self types at the caster's transform, and
        // every other type at a point on the caster's sprite.
        switch( skillType )
        {
            // スキルはターゲットの位置に生成
            case SKILL_TYPE.TARGET_ADD_BUFF:
            case SKILL_TYPE.CASTER_TARGET_AREA_DMG:
            case SKILL_TYPE.FIRE_DMG_TRAP:
                startPos = targetPos;
                break;

            // スキルはスキル実行者の位置に生成
            case SKILL_TYPE.MELEE_AREA_DMG:
            case SKILL_TYPE.MELEE_CHARGE_ATTACK:
            case SKILL_TYPE.MELEE_AREA_DMG_ADD_BUFF:
            case SKILL_TYPE.MELEE_AREA_ADD_BUFF:
            case SKILL_TYPE.MELEE_AREA_DMG_REVENGE:
            case SKILL_TYPE.CASTER_AREA_DMG:
            case SKILL_TYPE.CASTER_TELEPORT:
            case SKILL_TYPE.BUFF_SELF_ENEMYCNT_ATK_MATK_UP:
            case SKILL_TYPE.BUFF_SELF_ENEMYCNT_DEF_MDEF_UP:
            case SKILL_TYPE.FIRE_DMG_REVIVE:
                startPos = createCharObj.transform.position;
                break;

            // それ以外はキャラのスプライト上のスキル発射位置に生成
            default:
                // The sprite point is the left-bottom corner plus size times UV. Corner (1, 2),
                // size (2, 4) and UV (0.5, 0.75) give (2, 5).
                Vector2 spriteLB = CharacterManager.GetSpriteLeftBottomPos( createChar.CharSprite );
                Vector2 spriteSize = createChar.CharSprite.bounds.size;

                // スキルのスタートポイント
                Vector2 startSkillUV = CharacterManager.GetStartSkillUV( createChar.LocalState );
                startPos.x = spriteLB.x + spriteSize.x * startSkillUV.x;
                startPos.y = spriteLB.y + spriteSize.y * startSkillUV.y;
            break;
        }

        return startPos;
    }

    //----------------------------.
    // ■スキルのコライダーの大きさを返す.
    //----------------------------.
    public Vector2 GetColliderSize( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return Vector2.zero;
        }

        return GetColliderSize( param, createCharObj );
    }
    public Vector2 GetColliderSize( Data_Skill.Param skillParam, GameObject createCharObj ) {
        
        Vector2 colliderSize = Vector2.zero;
        colliderSize.x = skillParam.colliderSize_w;
        colliderSize.y = skillParam.colliderSize_h;

        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        // AoE特殊演算
        SKILL_TYPE skillType = GetSkillType( skillParam );
        // An AREA_ATTACK buff of at least 1 turns normal attacks into a 2.25 by 2.25 area.
        // IsMultipleHit makes them hit every collider as well.
        if( skillType == SKILL_TYPE.NORMAL_ATTACK ) {
    	    float secondaryValue = CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.AREA_ATTACK );
            if( secondaryValue >= 1 ) {
                colliderSize.x        = 2.25f;
                colliderSize.y        = 2.25f;
            }
        }

        // アイテムなどで、効果が付与される場合
        float rg_add        = GetBattlePropSkillPrimaryValue(
            skillParam.id,
            createChar.LocalState,
            BATTLE_PROPERTY_TYPE.SKILL_COLLIDER_UP
        );
        // SKILL_COLLIDER_UP adds its percent to both sides after that override. 2.25 with 20
        // becomes 2.7.
        Vector2 plus_size       = Vector2.zero;
        plus_size.x             = colliderSize.x * rg_add / 100;
        plus_size.y             = colliderSize.y * rg_add / 100;
        colliderSize.x          = colliderSize.x + plus_size.x;
        colliderSize.y          = colliderSize.y + plus_size.y;

        return colliderSize;
    }

    //----------------------------.
    // ■スキルの生存時間を取得する.
    //----------------------------.
    public float GetLifeTime( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }

        return GetLifeTime( param, createCharObj );
    }
    public float GetLifeTime( Data_Skill.Param skillParam, GameObject createCharObj ) {
        float lifeTime = 0;
        // A table lifetime of -1 becomes 999 seconds, which the comment below describes as the
        // object not destroying itself.
        if( skillParam.lifeTime != -1 ) {
            lifeTime = skillParam.lifeTime;
        }
        else
        {   
            // lifeTimeが-1に設定されているなら、実質的に自分では破棄しない
            lifeTime = 999f;
        }
        return lifeTime;
    }

    //----------------------------.
    // ■スキルの実行タイプを取得する関数.
    // EXEC_TYPE.NONE   : 実行しない
    // EXEC_TYPE.OBJECT : 普通のスキル（スキルオブジェクトを生成する）
    // EXEC_TYPE.SELF   : 直接実行（スキル実行時にスキルオブジェクトは生成しない）
    // EXEC_TYPE.SUMMON : キャラクターの召喚
    //----------------------------.
    private EXEC_TYPE GetExecType( int skill_id ) {

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return EXEC_TYPE.NONE;
        }

        return GetExecType( param );
    }
    private EXEC_TYPE GetExecType( Data_Skill.Param param ) {

        // ミニオンのスキル・自分自身の強化系スキル
        switch( GetSkillType( param ) ) {

            // 自分の使用したスキル
            case SKILL_TYPE.BUFF_SELF_NORMAL:
            case SKILL_TYPE.BUFF_SELF_ATK_UP_DEF_DOWN:
            case SKILL_TYPE.BUFF_SELF_PRIMARY_TIME:
            case SKILL_TYPE.BUFF_SELF_ATK_MATK_UP:

            // ミニオンのスキル
            case SKILL_TYPE.MINION_HEAL_HP:
            case SKILL_TYPE.MINION_HEAL_MP:
            case SKILL_TYPE.MINION_BUFF_ATK_MATK_UP:
            case SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP:
            case SKILL_TYPE.MINION_BUFF_MOVESPEED_UP:
                // Self buffs and minion support run without any skill object.
                return EXEC_TYPE.SELF;

            case SKILL_TYPE.SUMMON_MELEE:
            case SKILL_TYPE.SUMMON_CASTER:
            case SKILL_TYPE.SUMMON_DECOY:
                return EXEC_TYPE.SUMMON;
        }

        // Every other type spawns skill objects, including NONE and unrecognised type text.
        return EXEC_TYPE.OBJECT;
    }

    //----------------------------.
    // ■スキルのリキャスト短縮のタイプを取得する（ATTACK_SPD / CAST_SPD / それ以外はNONE）
    //----------------------------.
    public SKILL_RECASTTYPE GetRecastType( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
		// Text to enum. Any other text means the recast gets no speed cut.
		switch( param.recastType ) {
			case "ATTACK_SPD": return SKILL_RECASTTYPE.ATTACK_SPD;
			case "CAST_SPD": return SKILL_RECASTTYPE.CAST_SPD;
		}
		return SKILL_RECASTTYPE.NONE;
    }

    //----------------------------.
    // ■スキルの再ヒット間隔を取得する.
    //----------------------------.
    public float GetHitIntervalTime( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );

        float hitInterval = param.hitInterval;
        return hitInterval;
    }

    //----------------------------.
    // ■スキルが多段ヒットかどうかを判定するbool値を返す.
    //----------------------------.
    public bool IsMultipleHit( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return false;
        }

        return IsMultipleHit( param, createCharObj );
    }
    public bool IsMultipleHit( Data_Skill.Param param, GameObject createCharObj ) {
        // The table flag, which is forced on for normal attacks while AREA_ATTACK is 1 or more.
        bool isMultipleHit = param.isMultipleHit;

        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        // 近距離AoE攻撃は特殊演算
        if( GetSkillType( param ) == SKILL_TYPE.NORMAL_ATTACK ) {
            if( CharacterManager.GetBuffValue( createChar.LocalState, BUFF_TYPE.AREA_ATTACK ) >= 1 ) {
                isMultipleHit = true;
            }
        }

        return isMultipleHit;
    }

    //----------------------------.
    // ■スキルの貫通フラグを取得する関数.
    //----------------------------.
    public bool IsPierceShot( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return false;
        }

        return IsPierceShot( param, createCharObj );
    }
    public bool IsPierceShot( Data_Skill.Param param, GameObject createCharObj ) {

        bool isPierceShot = param.isShotPierce;
        MapCharacter createChar = createCharObj.GetComponent<MapCharacter>();

        // アイテムなどで、効果が付与される場合
        if( CheckBattlePropSkill( param.id, createChar.LocalState, BATTLE_PROPERTY_TYPE.SKILL_PIERCE ) )  {
		    // A SKILL_PIERCE entry linked to the id forces piercing, whatever the table flag says.
		    return true;
	    }

        return isPierceShot;
    }

    //----------------------------.
    // ■スキルのノックバックフラグを取得する関数.
    //----------------------------.
    public bool IsKnockBack( int skill_id, GameObject createCharObj ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return false;
        }

        return IsKnockBack( param, createCharObj );
    }
    public bool IsKnockBack( Data_Skill.Param param, GameObject createCharObj ) {
        // The table flag alone decides knockback.
        bool isKnockBack = param.isHitKnockBack;

        return isKnockBack;
    }

    //----------------------------.
    // ■プレイヤーのベーススキルのレベルを取得する.
    //----------------------------.
    public int GetPlayerBaseSkillLv( PLAYER_ROLE role ) {
        // Reads the level of the current role's base skill from the player's state. Returns 0 if
        // the table has no base skill for that role.
        Data_Skill.Param baseSkillParam = GetBaseSkillParam();
        if( baseSkillParam == null ) {
            return 0;
        }
        int lv = CharacterManager.GetCharParam_SkillLv( baseSkillParam.id, GameManager.GetPlayerState() );
        return lv;
    }

    //----------------------------.
    // ■プレイヤーの役職の種類からベーススキルのパラメータ取得.
    //----------------------------.
    public Data_Skill.Param GetBaseSkillParam() {
        PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
        return GetBaseSkillParam( playerRole );
    }

    //----------------------------.
    // ■役職の種類からベーススキルのパラメータ取得.
    //----------------------------.
    public Data_Skill.Param GetBaseSkillParam( PLAYER_ROLE role ) {
        // Returns the first row of type BASESKILL whose role matches, or null if there is none.
        Data_Skill dataSkill = ParamManager.GetSkillData();
        foreach( Data_Skill.Param sp in dataSkill.sheets[0].list ) {
            SKILL_TYPE spSkillType  = GetSkillType( sp );
            PLAYER_ROLE spPlayerRole = GetRole( sp.id );
            if( spSkillType == SKILL_TYPE.BASESKILL && spPlayerRole == role ) {
                return sp;
            }
        }
        return null;
    }



    //----------------------------.
    // ■スキルのレベルアップに必要なスキルポイントを返す関数.
    //----------------------------.
    public int GetLvupNeedPoint( int skill_id, int skill_nowLv ) {
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }

        // Reaching the learnable maximum costs nothing, and the same 0 is returned for an unknown
        // id.
        if( skill_nowLv >= param.maxLv_learn ) {
            return 0;
        }

        int next_skillLv    = skill_nowLv + 1;
        SKILL_TYPE skillType = GetSkillType( skill_id );

        int needPoint = 0;

        // ベーススキルは特殊処理で取得ポイント返す
        if( skillType == SKILL_TYPE.BASESKILL ) {
            // Base skills cost 1 point for levels 1 to 3, 2 for levels 4 to 6, 3 for levels 7 to 9
            // and 4 for level 10. Other skills cost the level they reach, so going from 3 to 4
            // costs 2 for a base skill and 4 otherwise. Base levels above 10 cost 0.
            switch( next_skillLv ) {
                case 1: case 2: case 3: needPoint = 1; break;
                case 4: case 5: case 6: needPoint = 2; break;
                case 7: case 8: case 9: needPoint = 3; break;
                case 10:                needPoint = 4; break;
            }
        }
        else {
            needPoint = next_skillLv;
        }

        return needPoint;
    }

    //----------------------------.
    // ■プレイヤーがスキルレベルを上昇させられるかどうかの真偽値を返す関数.
    //----------------------------.
    public bool IsPlayerPossibleLvupSkill( int skill_id ) {
        
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return false;
        }

        bool hasSkill = false;
        SkillState skilltState = new SkillState();
        // The skill must already be in the player's skill list. Otherwise the method returns
        // false.
        foreach( SkillState _skillState in GameManager.SkillStateList ) {
            if( _skillState.skill_id == skill_id ) {
                hasSkill = true;
                skilltState = _skillState;
                break;
            }
        }
        if( !hasSkill ) {
            return false;
        }

        // 最大値に達している時はダメ
        if( skilltState.skill_lv >= param.maxLv_learn ) {
            return false;
        }

        // ベーススキルのレベルがティアの解放レベルに達していない時はダメ
        PLAYER_ROLE playerRole  = GetRole( skill_id );
        Data_Skill.Param baseSkillParam = GetBaseSkillParam( playerRole );
        int tier                = param.tier;

        // Tier unlock uses the base skill level without enhancement. Tiers 1 to 4 need base levels
        // 1, 4, 7 and 10, and other tiers need 0.
        int playerBaseSkillLv   = GameManager.GetPlayerSkillLv_NotEnhanced( baseSkillParam.id );
        int useBaseSkillLv      = 0;
        switch( tier ) {
            case 1: useBaseSkillLv = 1; break;
            case 2: useBaseSkillLv = 4; break;
            case 3: useBaseSkillLv = 7; break;
            case 4: useBaseSkillLv = 10; break;
        }
        if( useBaseSkillLv > playerBaseSkillLv ) {
            return false;
        }

        // スキルポイントが足りているか
        int playerSkillPoint    = GameManager.GetSkillPoint( playerRole );
        // Points are drawn from the pool of the skill's own role.
        int needPoint           = GetLvupNeedPoint( skill_id, skilltState.skill_lv );
        if( needPoint > playerSkillPoint ) {
            return false;
        }

        return true;
    }

    //----------------------------.
    // ■スキルの説明文を作成する関数.
    //----------------------------.
    public string CreateDescriptionText( int skill_id, int skill_lv, GameObject createCharObj, LANG_SETTING lang = LANG_SETTING.NONE ) {
        string description_str = string.Empty;

        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            // An unknown skill row returns "!ERROR". Known rows build the text by interleaving the
            // language's description fragments with values, in an order set per skill id and
            // language. Ids without a case return an empty string.
            return "!ERROR";
        }

        Data_Buff.Param buffParam = null;

        if( lang == LANG_SETTING.NONE ) {
            lang = ConfigManager.Language;
        }

        // 結果の組み立て
        string[] description;
        // Unknown languages fall back to the Japanese fragments.
        switch( lang ) {
            case LANG_SETTING.JP:
                description = param.description_jp; break;
            case LANG_SETTING.EN:
                description = param.description_en; break;
            case LANG_SETTING.ZH_CN:
                description = param.description_zhcn; break;
            default:
                description = param.description_jp; break;
        }


        float primaryValue      = 0;
        float primaryValueMax   = 0;
        // The values are computed at the level passed in, not the caster's current level.
        // rigorTime holds the object lifetime from GetLifeTime.
        float value_option1     = GetPrimaryValue( skill_id, createCharObj, skill_lv );
        float value_option2     = GetSecondaryValue( skill_id, createCharObj, skill_lv );
        float rigorTime         = GetLifeTime( param, createCharObj );

        PLAYER_ROLE playerRole  = GetRole( skill_id );

        string buffName     = string.Empty;
        float  buffTime     = 0;

        // SKILL_ID別
        switch( skill_id ) {

            // ベーススキル
            case 1000:
            // Base skills list the aptitude bonus at this level for STR, INT, Vit and Mnd, each
            // truncated to int.
            case 2000:
                description_str += description[0] + "\n";
                description_str += "[";
                PLAYER_PARAM_APT paramApt;
                paramApt = GameManager.GetPlayerParamApt_Str( playerRole );
                description_str += "STR +" + (int)CharacterManager.GetBaseParamAptValue( paramApt, skill_lv ) + " / ";
                paramApt = GameManager.GetPlayerParamApt_Int( playerRole );
                description_str += "INT +" + (int)CharacterManager.GetBaseParamAptValue( paramApt, skill_lv ) + " / ";
                paramApt = GameManager.GetPlayerParamApt_Vit( playerRole );
                description_str += "Vit +" + (int)CharacterManager.GetBaseParamAptValue( paramApt, skill_lv ) + " / ";
                paramApt = GameManager.GetPlayerParamApt_Mnd( playerRole );
                description_str += "Mnd +" + (int)CharacterManager.GetBaseParamAptValue( paramApt, skill_lv );
                description_str += "]";
                break;

            // 単体近接ダメージ
            case 1001:
                description_str += description[0];
                // Values appended without a format string use the default float text, so 12 shows
                // as 12 and 1.5 as 1.5.
                description_str += value_option2;
                description_str += description[1];
                description_str += value_option1;
                description_str += description[2];
                break;

            // 値1のみ表示
            case 1002: case 1003: case 1005: case 1007:
                description_str += description[0];
                description_str += value_option1;
                description_str += description[1];
                break;

            // 攻撃バフ
            case 1004:
                // The secondary value is a buff id. The text shows that buff's name and its table
                // time, with up to two decimals.
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffName  = CharacterManager.GetBuffName( buffParam );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[2];
                        description_str += buffName;
                        description_str += description[3];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += value_option1 + description[1] + buffName;
                        description_str += description[2] + buffTime.ToString("0.##");
                        description_str += description[3];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[2];
                        description_str += buffName;
                        description_str += description[3];
                        break;
                }
                break;

            // 防御時間バフ
            case 1006:
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffName  = CharacterManager.GetBuffName( buffParam );
                // For 1006 the shown time is the primary value, which HitSkill also passes as the
                // buff duration.
                buffTime  = value_option1;
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += buffName;
                        description_str += description[2];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0] + buffName;
                        description_str += description[1] + buffTime.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += buffName;
                        description_str += description[2];
                        break;
                }
                break;

            // 持続時間付きスキル
            case 1008:
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += param.lifeTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += param.lifeTime.ToString("0.##");
                        description_str += description[1];
                        description_str += value_option1;
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += param.lifeTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        break;
                }                
                break;

            // 状態異常
            case 1009:
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##") + description[1];
                        description_str += value_option1;
                        description_str += description[2];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0] + value_option1;
                        description_str += description[1] + buffTime.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##") + description[1];
                        description_str += value_option1;
                        description_str += description[2];
                        break;
                }                
                break;

            // 値2と値1を表示
            case 1010:
            case 1011:
            case 1012:
            case 2027:
                description_str += description[0];
                description_str += value_option2.ToString("0.##");
                description_str += description[1];
                description_str += value_option1.ToString("0.##");
                description_str += description[2];
                break;

            case 1013:
            case 1014:
                // Skills 1013 and 1014 show the time of buff 4.
                buffTime = CharacterManager.GetBuffTime( 4 );
                description_str += description[0];
                description_str += value_option2.ToString("0.##");
                description_str += description[1];
                description_str += buffTime.ToString("0.##");
                description_str += description[2];
                break;

            case 1015:
                description_str += description[0];
                description_str += value_option2.ToString("0.##");
                description_str += description[1];
                break;

            // 属性ダメージ
            case 1016: case 1017: case 1018: case 2017:
                description_str += description[0];
                description_str += value_option1;
                description_str += description[1];
                break;

            // バフ時間とダメージ範囲
            case 1019:
            case 1020:
            case 1021:
                // The shown range uses multipliers that match CalcSkillValue's fire (1.0 to 1.25),
                // cold (0.75 to 1.0) and thunder (0.1 to 1.75) ranges. A primary of 40 shows
                // [40-50] for 1019.
                primaryValue    = value_option1;
                primaryValueMax = value_option1;

                switch( skill_id ) {
                    case 1019:
                        primaryValue    *= 1.00f;
                        primaryValueMax *= 1.25f;
                        break;

                    case 1020:
                        primaryValue    *= 0.75f;
                        primaryValueMax *= 1.00f;
                        break;

                    case 1021:
                        primaryValue    *= 0.10f;
                        primaryValueMax *= 1.75f;
                        break;

                }

                // Bounds at or below 0 display as 1.
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }

                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );

                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        // The bounds are truncated, so 12.5 to 15.6 shows as [12-15].
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        break;
                }
                break;

            // ATKバフ
            case 1022:

                buffParam = ParamManager.GetBuffParam( 4 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        description_str += value_option2;
                        description_str += description[2];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1] + value_option1;
                        description_str += description[2] + value_option2;
                        description_str += description[3];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        description_str += value_option2;
                        description_str += description[2];
                        break;
                }
                break;

            // ATK/DEFバフ
            case 1023:
            case 1024:

                switch( skill_id ) {
                    // 1023 shows the time of buff 4 and 1024 the time of buff 6.
                    case 1023: buffParam = ParamManager.GetBuffParam( 4 ); break;
                    case 1024: buffParam = ParamManager.GetBuffParam( 6 ); break;
                }

                buffTime = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += value_option1;
                        description_str += description[2];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += value_option1;
                        description_str += description[2];
                        break;
                }
                break;

            // バフ付与
            case 1025:
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1.ToString("0.##");
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += value_option1.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1.ToString("0.##");
                        description_str += description[1];
                        break;
                }                
                break;

            // 時間指定バフ
            case 1026:
            case 1027:
                
                switch( skill_id ) {
                    case 1026: buffParam = ParamManager.GetBuffParam( 31 ); break;
                    case 1027: buffParam = ParamManager.GetBuffParam( 32 ); break;
                }
                // For these two skills the primary value is shown as the time.
                buffTime = value_option1;

                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        break;
                }
                break;

            // 単体魔力ダメージ・トラップ系
            case 2001: case 2002: case 2008:

                // The shown range is the primary value times 1.0 to 1.25, with the same floor of
                // 1.
                primaryValue    = value_option1 * 1.00f;
                primaryValueMax = value_option1 * 1.25f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }

                description_str += description[0];
                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                description_str += description[1];
                break;
            
            // 全体ダメージ
            case 2003:
                buffParam = ParamManager.GetBuffParam( 4 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        description_str += description[1];
                        break;
                }                
                break;

            // 範囲/単体魔力ダメージ（ヒートシールド）
            case 2004:
            case 2006:

                primaryValue    = value_option1 * 1.00f;
                primaryValueMax = value_option1 * 1.25f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }

                switch( skill_id ) {
                    case 2004:
                        buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                        buffTime  = CharacterManager.GetBuffTime( buffParam );
                        switch( lang ) {
                            case LANG_SETTING.JP:
                                description_str += buffTime.ToString("0.##");
                                description_str += description[0];
                                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                                description_str += description[1];
                                break;
                            case LANG_SETTING.EN:
                                description_str += description[0];
                                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                                description_str += description[1];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[2];
                                break;
                            case LANG_SETTING.ZH_CN:
                                description_str += buffTime.ToString("0.##");
                                description_str += description[0];
                                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                                description_str += description[1];
                                break;
                        }
                        break;
                    case 2006:
                        buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                        buffTime  = CharacterManager.GetBuffTime( buffParam );
                        switch( lang ) {
                            case LANG_SETTING.JP:
                                description_str += buffTime.ToString("0.##");
                                description_str += description[0];
                                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                                description_str += description[1];
                                break;
                            case LANG_SETTING.EN:
                                description_str += description[0];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[1];
                                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                                description_str += description[2];
                                break;
                            case LANG_SETTING.ZH_CN:
                                description_str += buffTime.ToString("0.##");
                                description_str += description[0];
                                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                                description_str += description[1];
                                break;
                        }
                        break;
                }
                break;
            
            // リバイブ
            case 2005:

                primaryValue    = value_option1 * 1.00f;
                primaryValueMax = value_option1 * 1.25f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }

                switch( lang ) {
                    case LANG_SETTING.JP:
                        // The lifetime comes first in the Japanese and Chinese text and last in
                        // the English text.
                        description_str += rigorTime.ToString("0.##");
                        description_str += description[0];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        description_str += rigorTime.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += rigorTime.ToString("0.##");
                        description_str += description[0];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        break;
                }
                break;
            
            // 状態異常付与(% based)
            case 2007:
            case 2015:
            case 2022:
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += value_option2.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += value_option2.ToString("0.##");
                        description_str += description[1];
                        description_str += value_option1;
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += value_option2.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1;
                        break;
                }
                break;

            // 単体物理ダメージ
            case 2009:
                description_str += description[0];
                description_str += value_option1;
                description_str += description[1];
                break;

            // 範囲魔力ダメージ
            case 2010:
            case 2011:
            case 2012:

                // The shown range is the primary value times 0.75 to 1.0.
                primaryValue    = value_option1 * 0.75f;
                primaryValueMax = value_option1 * 1.00f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }
                
                description_str += description[0];
                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                description_str += description[1];
                break;

            // 状態異常・フリーズ攻撃
            case 2013:
            case 2014:
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( skill_id ) {
                    case 2013:
                        switch( lang ) {
                            case LANG_SETTING.JP:
                                description_str += rigorTime.ToString("0.##");
                                description_str += description[0];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[1];
                                break;
                            case LANG_SETTING.EN:
                                description_str += description[0];
                                description_str += rigorTime.ToString("0.##");
                                description_str += description[1];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[2];
                                break;
                            case LANG_SETTING.ZH_CN:
                                description_str += rigorTime.ToString("0.##");
                                description_str += description[0];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[1];
                                break;
                        }
                        break;
                    case 2014:
                        switch( lang ) {
                            case LANG_SETTING.JP:
                                description_str += rigorTime.ToString("0.##");
                                description_str += description[0];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[1];
                                description_str += value_option1;
                                description_str += description[2];
                                break;
                            case LANG_SETTING.EN:
                                description_str += description[0];
                                description_str += rigorTime.ToString("0.##");
                                description_str += description[1];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[2];
                                description_str += value_option1;
                                description_str += description[3];
                                break;
                            case LANG_SETTING.ZH_CN:
                                description_str += rigorTime.ToString("0.##");
                                description_str += description[0];
                                description_str += buffTime.ToString("0.##");
                                description_str += description[1];
                                description_str += value_option1;
                                description_str += description[2];
                                break;
                        }
                        break;
                }
                break;

            // 単体アーケインダメージ（特殊）
            case 2016:

                // The shown range is the primary value times 0.75 to 1.0, with the lifetime before
                // it.
                primaryValue    = value_option1 * 0.75f;
                primaryValueMax = value_option1 * 1.00f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }
                                
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += rigorTime.ToString("0.##");
                        description_str += description[0];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += rigorTime.ToString("0.##");
                        description_str += description[1];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += rigorTime.ToString("0.##");
                        description_str += description[0];
                        description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                        description_str += description[1];
                        break;
                }
                break;

            // 単体魔力ダメージ.
            case 2018:
                description_str += description[0];
                description_str += value_option2.ToString("0.##");
                description_str += description[1];
                description_str += value_option1.ToString("0.##");
                description_str += description[2];
                break;
            
            // 全体/単体魔力ダメージ
            case 2019:
            case 2020:
            
                // The shown range is the primary value times 0.1 to 1.75.
                primaryValue    = value_option1 * 0.10f;
                primaryValueMax = value_option1 * 1.75f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }

                description_str += description[0];
                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                description_str += description[1];
                break;

            // 状態異常付与・ステータス変化
            case 2021:
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                switch( lang ) {
                    case LANG_SETTING.JP:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1.ToString("0.##");
                        description_str += description[1];
                        break;
                    case LANG_SETTING.EN:
                        description_str += description[0];
                        description_str += buffTime.ToString("0.##");
                        description_str += description[1];
                        description_str += value_option1.ToString("0.##");
                        description_str += description[2];
                        break;
                    case LANG_SETTING.ZH_CN:
                        description_str += buffTime.ToString("0.##");
                        description_str += description[0];
                        description_str += value_option1.ToString("0.##");
                        description_str += description[1];
                        break;
                }
                break;

            // バフ付与
            case 2023:
                buffParam = ParamManager.GetBuffParam( (int)value_option2 );
                buffTime  = CharacterManager.GetBuffTime( buffParam );
                description_str += description[0];
                description_str += buffTime.ToString("0.##");
                description_str += description[1];
                description_str += value_option1.ToString("0.##");
                description_str += description[2];
                break;

            // 説明文のみ
            case 2024:
            case 2025:
                description_str += description[0];
                break;

            // 範囲魔力ダメージ.
            case 2026:
                // The shown range is the primary value times 0.9 to 1.1, followed by the secondary
                // value.
                primaryValue    = value_option1 * 0.9f;
                primaryValueMax = value_option1 * 1.1f;
                if( primaryValue <= 0 ) {
                    primaryValue = 1;
                }
                if( primaryValueMax <= 0 ) {
                    primaryValueMax = 1;
                }

                description_str += description[0];
                description_str += "[" + (int)primaryValue + "-" + (int)primaryValueMax + "]";
                description_str += description[1];
                description_str += value_option2;
                description_str += description[2];
                break;
        }

        return description_str;
    }

    //----------------------------.
    // ■スキルの習得できる最大レベルを取得する.
    //----------------------------.
    public int GetLearnMaxSkillLv( int skill_id ) {
        // Returns 0 for an unknown id.
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }

        return param.maxLv_learn;
    }

    //----------------------------.
    // ■スキルの強化できる最大レベルを取得する.
    //----------------------------.
    public int GetEnhancedMaxSkillLv( int skill_id ) {
        // Returns 0 for an unknown id. This value is also the level count in every linear value
        // and MP scale.
        Data_Skill.Param param = ParamManager.GetSkillParam( skill_id );
        if( param == null ) {
            return 0;
        }

        return param.maxLv_enhance;
    }

    //----------------------------.
    // ■スキル総和の値を取得.
    //----------------------------.
    public float GetPassiveSkillTotalValue( SKILL_TYPE skillType, SKILL_VALUE_TYPE valueType ) {

        // Passive totals always use the player object and the player's current role, whoever the
        // caster of the hit is.
        GameObject createCharObj = CharacterManager.GetPlayerObject();
        SKILL_CATEGORY skillCategory = SKILL_CATEGORY.PASSIVE;
        PLAYER_ROLE playerRole = GameManager.GetPlayerRole();

        return GetSkillTotalValue( createCharObj, skillType, skillCategory, valueType, playerRole );
    }
    public float GetSkillTotalValue( GameObject createCharObj, SKILL_TYPE skillType, SKILL_CATEGORY skillCategory, SKILL_VALUE_TYPE valueType, PLAYER_ROLE role ) {

        float returnValue = 0;
        Data_Skill.Sheet dataSkill = ParamManager.GetSkillData().sheets[0];
        // Sums the chosen value over every row matching type, category and role, each at the
        // player's level. Unlearned rows add 0, so learned DRAIN_HP passives at 3 and 2 percent
        // sum to 5.
        foreach( Data_Skill.Param param in dataSkill.list ) {

            // スキル種類
            if( GetSkillType( param ) != skillType ) {
                continue;
            }

            // カテゴリ
            if( GetSkillCategory( param ) != skillCategory ) {
                continue;
            }

            // スキルの役職
		    if( GetRole( param ) != role ) {
                continue;
            }
                            
            switch( valueType ) {
                case SKILL_VALUE_TYPE.PRIMARY:
				    returnValue += GetPrimaryValue( param.id, createCharObj );
                break;

                case SKILL_VALUE_TYPE.SECONDARY:
				    returnValue += GetSecondaryValue( param.id, createCharObj );
                break;
            }
        }
        return returnValue;
    }

    // ■アイテムが持つ属性の有無をbool値で返す
    public bool CheckBattlePropSkill( int skill_id, CharacterState charState, BATTLE_PROPERTY_TYPE battlePropType ) {

        // True if any secondary value of the property, truncated to int, equals the skill id.
        // Properties name the skill they affect in their secondary slot.
        List<float> battlePropValueSecondaryList = CharacterManager.GetBattlePropertyValueList(
            charState,
            battlePropType,
            BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
        );
        for( int i=0; i<battlePropValueSecondaryList.Count; i++ ) {
            if( skill_id == (int)battlePropValueSecondaryList[i] ) {
                return true;
            }
        }
        return false;
    }

    // ■スキル補正の値を返却
    public float GetBattlePropSkillPrimaryValue( int skill_id, CharacterState charState, BATTLE_PROPERTY_TYPE battlePropType ) {
        float returnValue = 0;
        // Sums the primary values of entries whose secondary value is the skill id, pairing by
        // index and stopping at the shorter list. Entries (10, 2001), (5, 2001) and (7, 1001) give
        // 15 for 2001. No entries give 0.
        List<float> battlePropValueSecondaryList = CharacterManager.GetBattlePropertyValueList(
                charState,
                battlePropType,
                BATTLE_PROPERTY_VALUE_TYPE.SECONDARY
            );
        List<float> battlePropValuePrimaryList = CharacterManager.GetBattlePropertyValueList(
                charState,
                battlePropType,
                BATTLE_PROPERTY_VALUE_TYPE.PRIMARY
            );
        for( int i=0; i<battlePropValueSecondaryList.Count; i++ ) {
            if( i >= battlePropValuePrimaryList.Count ) {
                break;
            }
            
            if( skill_id == (int)battlePropValueSecondaryList[i] ) {
                returnValue += battlePropValuePrimaryList[i];
            }
        }

        return returnValue;
    }

    //----------------------------.
    // ■スキルの解放フラグがオンならそれを返す.
    //----------------------------.
    public bool IsBattlePropUnlock( int skill_id, CharacterState charState  ) {
        // True when a SKILL_UNLOCK entry names this skill id.
        return CheckBattlePropSkill( skill_id, charState, BATTLE_PROPERTY_TYPE.SKILL_UNLOCK );
    }

    //----------------------------.
    // ■スキルの3way効果追加フラグがオンならそれを返す.
    //----------------------------.
    public bool Is3WayShot( int skill_id, CharacterState charState ) {
        // True when a SKILL_3WAY_SHOT entry names this skill id. CreateSkillObject then spawns
        // three objects.
        return CheckBattlePropSkill( skill_id, charState, BATTLE_PROPERTY_TYPE.SKILL_3WAY_SHOT );
    }

//-------------------------------------------------------------------------------------- ここから下は演出に関する処理
    
    //----------------------------.
    // ■スキルに関するボイスのオブジェクト名を返す
    //----------------------------.
    public string GetPlayerVoiceName( Data_Skill.Param param ) {
        string name = "NONE";

        switch( param.playerVoice ) {
            case "RND_ATTACK":
                // The random kinds pick one of a fixed set of voice names. int Random.Range
                // excludes its maximum, giving 0 to 2 or 0 to 1.
                switch( Random.Range( 0, 3 ) ) {
                    case 0: name = "cmnv_riru_0300"; break;
                    case 1: name = "cmnv_riru_0301"; break;
                    case 2: name = "cmnv_riru_0302"; break;
                }
                break;

            case "RND_SKILL_ATTACK":
                switch( Random.Range( 0, 3 ) ) {
                    case 0: name = "cmnv_riru_0340"; break;
                    case 1: name = "cmnv_riru_0341"; break;
                    case 2: name = "cmnv_riru_0342"; break;
                }
                break;

            case "RND_SKILL_BUFF":
                switch( Random.Range( 0, 2 ) ) {
                    case 0: name = "cmnv_riru_0343"; break;
                    case 1: name = "cmnv_riru_0344"; break;
                }
                break;

            default:
                // Any other text, NONE included, is returned unchanged as the voice name.
                name = param.playerVoice;
                break;
        }
        return name;
    }  
}
