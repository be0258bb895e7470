/*
 * Acts as the scene-wide hub for map characters. It builds CharacterState records for enemies,
 * NPCs, player minions and summons, then instantiates their prefabs under the object named by
 * CHARACTER_PARENT_OBJ_NAME through coroutines. Later it finds, hides, shows, saves or destroys
 * those characters by searching that same parent again. Each stat getter starts from the
 * difficulty column of the character table and layers on player equipment and base stats, enemy
 * elite-property multipliers and summed buff values, then clamps the result. Buffs live in each
 * character's LocalState.buffStateList and are added, removed and summed here, with their effects
 * and icon sprites loaded on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterManager : SingletonMonoBehaviour<CharacterManager>
{
	//==================================================
	// 定数

	// Characterの親オブジェクト名
	public const string CHARACTER_PARENT_OBJ_NAME = "Characters";

	// EnemySpawnerの親オブジェクト名
    private const string ENEMYSPAWNER_PARENT_OBJ_NAME = "EnemySpawners";

	// NPCSpawnerの親オブジェクト名
    private const string NPCSPAWNER_PARENT_OBJ_NAME = "NPCSpawners";

    //==================================================
	// 公開変数
	
    //==================================================
	// 非公開変数

	// 参照系
	private GameManager GameManager = null;
	/// <summary>
	/// Every manager reference starts as null and is filled in Start. Any method below that reads
	/// one must therefore run after Start, or it will dereference null.
	/// </summary>
	private SkillManager SkillManager = null;
	private ParamManager ParamManager = null;
	private MapManager MapManager = null;
	private ConfigManager ConfigManager = null;
	private ItemManager ItemManager = null;
	private BattleEffectManager BattleEffectManager = null;
	private UIManager UIManager = null;

	// バフアイコンスプライトリスト
	[SerializeField] private List<BuffIconSprite> m_BuffIconSpriteList = new List<BuffIconSprite>();

	//============================================================
	// 構造体

    //==================================================
	// 生成/破棄

	// 生成時処理
	public void Awake() {
	    // シングルトンのため、すでに同じオブジェクトが生成されていた場合は破棄する
		if (this != SingletonMonoBehaviour<CharacterManager>.Instance) {
            // A second CharacterManager destroys its whole GameObject, not only this component,
            // and returns before DontDestroyOnLoad. As a result, only the instance that matches
            // Instance survives scene loads.
            Destroy(this.gameObject);
            return;
		}

		// シーンを跨いでもオブジェクトが消えないようにする
        DontDestroyOnLoad(this.gameObject);
	}
	
	//==================================================
	// 毎回呼ばれる処理

	// 開始時処理
	private void Start() {
		// 参照系取得
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		// The references are read from each singleton's Instance here, in Start, rather than in
		// Awake, so they are available to everything that runs after the first frame's Start
		// calls.
		SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
		ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
		MapManager = SingletonMonoBehaviour<MapManager>.Instance;
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
		BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
		UIManager = SingletonMonoBehaviour<UIManager>.Instance;

		// LoadSprite reads the buff table through ParamManager, so it must come after the
		// reference assignments above.
		LoadSprite();
	}
	
	// 更新処理
	private void Update() {
	}

	//==================================================
	// 処理詳細

	//////////////////////////////////////////////////
	// 画像読み込み系

	// キャラクタースプライトの読込処理
	private void LoadSprite() {
		// Walks the first sheet of the buff table and loads each distinct icon_path once with
		// Resources.LoadAll, which returns every sprite stored at that path. For example, ten buff
		// rows that share two icon sheets produce only two list entries.
		Data_Buff paramData = ParamManager.GetBuffData();
		foreach (Data_Buff.Param param in paramData.sheets[0].list) {
			// スプライトデータ作成
			BuffIconSprite buffIconSprite = new BuffIconSprite();

			// ロード済みの画像かチェックする
			bool isLoaded = false;
			// A match on file path alone is enough to skip the row. Entries already present in the
			// serialized list count as loaded, and individual sprite names are resolved later in
			// GetBuffIconSprite.
			foreach (BuffIconSprite _sprite in m_BuffIconSpriteList) {
				if (_sprite.filePath == param.icon_path) {
					isLoaded = true;
					break;
				}
			}
			// すでについているなら読み込まない
			if (isLoaded) {
				continue;
			}

			// If nothing exists at the path, LoadAll returns an empty array and the entry is still
			// recorded, so that path is not loaded again for later rows.
			buffIconSprite.sprites = Resources.LoadAll<Sprite>(param.icon_path);
			buffIconSprite.filePath = param.icon_path;
			m_BuffIconSpriteList.Add(buffIconSprite);
		}
	}
	
	//////////////////////////////////////////////////
	// キャラクター情報作成

	// 指定したタイプの、デフォルトのスポナーIDを取得する
	public int GetDefaultSpawnerID(Common.DEFINE.MAPCHAR_TYPE type) {
		// The returned value is a count: the number of EnemySpawner or NPCSpawner components under
		// the matching parent whose SpawnerID is not -1. For example, five spawners with two set
		// to -1 give 3. A missing parent object, or any MAPCHAR_TYPE other than ENEMY and NPC,
		// gives -1.
		GameObject parentObject = null;

		// スポーンオブジェクトを取得する
		switch (type) {
			// 敵
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				parentObject = GameObject.Find(ENEMYSPAWNER_PARENT_OBJ_NAME);
				// ここまで来たら終了
				if (parentObject != null) {
				    // GetComponentsInChildren is called without includeInactive, so spawners on
				    // inactive objects are not counted.
				    EnemySpawner[] objs = parentObject.GetComponentsInChildren<EnemySpawner>();
				    int cnt = 0;
				    foreach (EnemySpawner obj in objs) {
				        if (obj.SpawnerID == -1) {
				            continue;
				        }
				        cnt++;
				    }
				    
				    return cnt;
				}
				break;
				
			// NPC
			case Common.DEFINE.MAPCHAR_TYPE.NPC:
				parentObject = GameObject.Find(NPCSPAWNER_PARENT_OBJ_NAME);
				// ここまで来たら終了
				if (parentObject != null) {
				    NPCSpawner[] objs = parentObject.GetComponentsInChildren<NPCSpawner>();
				    int cnt = 0;
				    foreach (NPCSpawner obj in objs) {
				        if (obj.SpawnerID == -1) {
				            continue;
				        }
				        cnt++;
				    }
				    
				    return cnt;
				}
				break;

			default:
				return -1;
		}

		// 万が一ここにきたら無し
		return -1;
	}
	
	// 全てのフィールド味方が生成されている状態なら true を返す
	public bool CheckAllSpawnedEnemy() {
		// Returns false as soon as one enemy spawner that passes CheckScenarioFlag reports
		// IsSpawned as false. Spawners failing the flag check are ignored entirely. A missing
		// parent object, or a parent with no eligible spawners, yields true.
		GameObject parentObject = GameObject.Find(ENEMYSPAWNER_PARENT_OBJ_NAME);
		// ここまで来たら終了
		if (parentObject != null) {
		    EnemySpawner[] objs = parentObject.GetComponentsInChildren<EnemySpawner>();
		    foreach (EnemySpawner obj in objs) {
		        if (!obj.CheckScenarioFlag()) {
		            continue;
		        }
		        
		        if (!obj.IsSpawned) {
		            return false;
		        }
		    }
		}
		
		return true;
	}

	// 生成した敵キャラのステート作成
    public Common.CharacterState CreateEnemyState(Common.DEFINE.GAME_DIFF diff, int enemy_id, int map_id, int spawner_id,
		                                         Vector2 pos, Common.DEFINE.MAPCHAR_DIR dir,
		                                         bool isElite = false) {
		// Builds a fresh enemy record. The difficulty-dependent choices below read
		// GameManager.GameDiff.
		Common.CharacterState state = new Common.CharacterState();
		state.id = enemy_id;
		state.map_id = map_id;
		state.spawner_id = spawner_id;
		state.charType = Common.DEFINE.MAPCHAR_TYPE.ENEMY;

		// Starts as an empty list so that a plain enemy below NIGHTMARE still has a non-null list.
		// The battle property lookups iterate this list.
		state.elitePropertyList = new List<int>();
		// エリートの場合
		if (isElite) {
		    state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.ELITE;
		    // An explicit elite draws its property count from the map level's minimum and maximum
		    // range in CreateEliteBattleProperty.
		    state.elitePropertyList = CreateEliteBattleProperty(map_id);
		}
		// ノーマルの場合
		else {
			state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL;
			// 難易度がナイトメア以上なら一定の確率でエリートが発生する
			bool isBoss = ParamManager.GetCharacterParam(enemy_id).isBoss;
			// Enum comparison uses underlying values, so NIGHTMARE and every member whose value is
			// at least NIGHTMARE's qualify. Bosses are excluded. A qualifying enemy keeps the
			// NORMAL subtype but still receives properties from the high-difficulty branch: two on
			// HELL, one otherwise.
			if (GameManager.GameDiff >= Common.DEFINE.GAME_DIFF.NIGHTMARE && !isBoss) {
				state.elitePropertyList = CreateEliteBattleProperty(map_id, true);
			}
		}
        
		state.pos_x = pos.x;
		state.pos_y = pos.y;
		state.dir = dir;
		state.cmdList = new List<Common.Command>();
		// デフォルトで覚えているスキルのコマンドリスト設定を行う
		int[] cmdList_id = GetCmdList_id(enemy_id);
		// Commands keep the table's slot order. A DEFAULT_ID slot becomes a NONE command instead
		// of being dropped, so index i in cmdList lines up with index i in cmdList_id. Recast
		// starts at 0 for every slot.
		for (int i = 0; i < cmdList_id.Length; i++) {
			Common.Command cmd = new Common.Command();

			// スキル情報を作る
			cmd.id = cmdList_id[i];
			if (cmd.id != Common.DEFINE.DEFAULT_ID) {
				cmd.Type = Common.DEFINE.CMD_TYPE.SKILL;
			} else {
				cmd.Type = Common.DEFINE.CMD_TYPE.NONE;
			}
			cmd.CurrentRecastTime = 0f;
	        
			// コマンドリストに入れる
			state.cmdList.Add(cmd);
		}
		
		// Subtype and elite properties must already be set before the max HP call below, because
		// GetCharParam_MaxHP reads charSubType and elitePropertyList to apply the elite
		// multipliers. Computing HP earlier would give the unscaled value.
		state.advTargetIndex = Common.DEFINE.DEFAULT_ID;

        // HPを最大値に設定する
        state.nowHP = GetCharParam_MaxHP(state);

		state.buffStateList = new List<Common.BuffState>();

		return state;
	}

	// そのマップにおけるエリート属性を作成する
    public List<int> CreateEliteBattleProperty(int map_id, bool isHighDiffMode = false) {
        // Returns elite property ids in ascending order. Candidates are rows of the first elite
        // sheet whose mapLv is not -1 and not above the map's level. For example, on a level-3
        // map, rows with mapLv 1, 2 and 3 qualify.
        List<int> resultList = new List<int>();

		Data_EliteBattleProperty.Sheet eliteParamSheet = ParamManager.GetEliteBattlePropertyData().sheets[0];

		// マップランクを取得する
		int mapLv = MapManager.GetMapLv(map_id);
		Data_MapLv.Param mapLvParam = ParamManager.GetMapLvParam(mapLv);
        // マップレベルが0以下ならエリート化できない
        if (mapLv <= 0) {
            return resultList;
        }

        // 使えるパラメータを攻撃対象から選択する
        List<Data_EliteBattleProperty.Param> paramList = new List<Data_EliteBattleProperty.Param>();
        foreach (Data_EliteBattleProperty.Param _param in eliteParamSheet.list) {
            // マップランクが-1なら対象外
            if (_param.mapLv == -1) {
                continue;
            }
            
            // マップランクが自分より高いなら対象外
            if (_param.mapLv > mapLv) {
                continue;
            }
            
            // ここまで来たら対象
            paramList.Add(_param);
        }
        
        // マップランクの属性数をランダムに取得する
        int minCount = mapLvParam.minElitePropertyCount;
        int maxCount = mapLvParam.maxElitePropertyCount;
		// Unity's integer Random.Range excludes its upper bound, hence the +1. With min 1 and max
		// 3 the call is Range(1, 4), which yields 1, 2 or 3.
		int resultCount = Random.Range(minCount, (maxCount + 1));
		// High-difficulty mode ignores the map range entirely: the count is 2 on HELL and 1 on any
		// other difficulty.
		if (isHighDiffMode) {
		    resultCount = GameManager.GameDiff == Common.DEFINE.GAME_DIFF.HELL ? 2 : 1;
		}
        for (int i = 0; i < resultCount; i++) {
            // エリートパラメータリストからランダムで指定した敵の属性を抽選する
			// 同じ属性にならないように再抽選する
			// 最大試行回数まで行ったら終了
			const int MAX_RETRY_COUNT = 64;
            // Each slot gets up to 64 random draws. A draw is rejected when its unique_id matches
            // one already chosen, so two ids sharing a unique_id do not both end up in the result.
            // If every draw collides, the slot stays empty and the list is shorter than
            // resultCount. For example, this happens when only one distinct unique_id is eligible
            // but two are requested.
            for (int retryCount = 0; retryCount < MAX_RETRY_COUNT; retryCount++) {
                // ランダムで選択する
				int min = 0;
				int max = paramList.Count;
				int randIdx = Random.Range(min, max);

				// すでに同じ属性がいたら同じにならないように見直す
				bool isOverlap = false;
				foreach (int prop_id in resultList) {
				    // Chosen entries are stored by id, so each comparison looks the row up again
				    // to reach its unique_id.
				    Data_EliteBattleProperty.Param overlapParam = ParamManager.GetEliteBattlePropertyParam(prop_id);
				    if (paramList[randIdx].unique_id == overlapParam.unique_id) {
				        isOverlap = true;
				        break;
				    }
				}
				if (isOverlap) {
				    continue;
				}
                
                // リストに追加
                resultList.Add(paramList[randIdx].id);
                break;
            }
        }
        
        // ID順にソートする
        resultList.Sort((int a, int b) => { return (a - b); });
        
        return resultList;
    }

	// 敵キャラの生成
	public IEnumerator LoadEnemy(Common.CharacterState state, GameObject minionParent = null) {
		// Coroutine that ends quietly if the Characters parent or the character row is missing.
		// Otherwise it loads the base enemy prefab asynchronously and parents the instance. It
		// then waits for MapCharacter.IsEndInit, runs LoadCharacter to completion, adjusts elite
		// properties and sets the object name.
		GameObject parentObj = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);
		if (parentObj == null) {
			yield break;
		}
		
		Data_Character.Param charParam = ParamManager.GetCharacterParam(state.id);
		if (charParam == null) {
		    yield break;
		}

		// プレハブを取得して生成する
		const string PREFAB_PATH = "Prefabs/Enemy_Base";
		ResourceRequest resReq = Resources.LoadAsync(PREFAB_PATH);
		// Polls once per frame until the asynchronous load finishes, because Instantiate needs the
		// loaded asset.
		while (!resReq.isDone) { yield return new WaitForEndOfFrame(); }
		GameObject enemyObj = Instantiate(resReq.asset) as GameObject;

		// キャラクターの親オブジェクトの子に入れる
		enemyObj.transform.parent = parentObj.transform;

		// 生成したオブジェクト情報を使って、キャラクターを生成する
		MapCharacter mapChar = enemyObj.GetComponent<MapCharacter>();
		// 初期化が終わるまで待つ
		while (!mapChar.IsEndInit) { yield return new WaitForEndOfFrame(); }
		// 読み込み完了まで待つ
		yield return StartCoroutine(mapChar.LoadCharacter(state));

		// ミニオンならミニオン固有の情報を設定する
		if (mapChar.CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.MINION && minionParent != null) {
		    // MEMO:フィールド生成はMapCharStartなので、親情報等はここで設定しておかないとできない
		    mapChar.ParentCharObj = minionParent;
		    // 親のエリートプロパティリストのうち、継承するものだけコピーする
			mapChar.ElitePropList = new List<int>();
			// Minions get a fresh ElitePropList containing only those of the parent's elite
			// properties whose row has isInheritMinion set. Anything LoadCharacter placed in the
			// list is replaced. The parent object must carry a MapCharacter with a LocalState.
			Common.CharacterState parentDataState = minionParent.GetComponent<MapCharacter>().LocalState;
		    foreach (int prop_id in parentDataState.elitePropertyList) {
				Data_EliteBattleProperty.Param param = ParamManager.GetEliteBattlePropertyParam(prop_id);
				if (!param.isInheritMinion) {
				   continue;
				}

			    mapChar.ElitePropList.Add(prop_id);
			}
		}

		// 追加のエリート属性があるかチェック
		int prop_id1 = -1;
		// Each difficulty reads its own slot of the character's eliteProp array: NORMAL uses index
		// 0, NIGHTMARE 1 and HELL 2. EASY matches no case and leaves prop_id1 at -1.
		switch (GameManager.GameDiff) {
			case Common.DEFINE.GAME_DIFF.NORMAL:
				prop_id1 = charParam.eliteProp[0];
				break;
			case Common.DEFINE.GAME_DIFF.NIGHTMARE:
				prop_id1 = charParam.eliteProp[1];
				break;
			case Common.DEFINE.GAME_DIFF.HELL:
				prop_id1 = charParam.eliteProp[2];
				break;
		}
		// なければ抜ける
		if (prop_id1 != Common.DEFINE.DEFAULT_ID) {
			// The fixed property is appended only when its row exists and no property already in
			// the list shares its unique_id. This keeps a minion that inherited the same kind from
			// getting it twice.
			Data_EliteBattleProperty.Param eliteProp = ParamManager.GetEliteBattlePropertyParam(prop_id1);
			if (eliteProp != null) {
				bool isOverlap = false;
				// 同じエリートが含まれていないかチェック
				foreach (int prop_id2 in mapChar.ElitePropList) {
					Data_EliteBattleProperty.Param overlapProp = ParamManager.GetEliteBattlePropertyParam(prop_id2);
					if (eliteProp.unique_id == overlapProp.unique_id) {
						isOverlap = true;
						break;
					}
				}
				// まだ入ってないならリストに追加
				if (!isOverlap) {
					mapChar.ElitePropList.Add(prop_id1);
				}
			}
		}

		// 誰向けの生成かによってゲームオブジェクトの名前を変えておく
		switch (mapChar.CharSubType) {
			// The name follows the subtype after loading. For example, state.id 105 loaded as an
			// elite becomes Enemy_Elite_105.
			case Common.DEFINE.MAPCHAR_SUBTYPE.ELITE:
			    enemyObj.name = "Enemy_Elite_" + state.id;
				break;
			case Common.DEFINE.MAPCHAR_SUBTYPE.MINION:
			    enemyObj.name = "Enemy_Minion_" + state.id;
				break;
			default:
			    enemyObj.name = "Enemy_" + state.id;
				break;
		}
	}

	// NPC情報作成
	public Common.CharacterState CreateNPCState(int char_id, int spawner_id,
		                                       Vector2 pos, Common.DEFINE.MAPCHAR_DIR dir,
		                                       int advTargetIdx = Common.DEFINE.DEFAULT_ID) {
		// NPC records start with 1 HP, no commands and no buffs. A non-default advTargetIdx marks
		// the NPC as ADV. GetAdvNPCObject, HiddenCharacters and DisplayCharacters later use that
		// index to pick it out.
		Common.CharacterState state = new Common.CharacterState();
		state.id = char_id;
		state.spawner_id = spawner_id;
		state.nowHP = 1;
		state.pos_x = pos.x;
		state.pos_y = pos.y;
		state.dir = dir;
		state.cmdList = new List<Common.Command>();

		state.charType = Common.DEFINE.MAPCHAR_TYPE.NPC;
		// エキスパートフィールド対象のキャラクターの場合
		state.advTargetIndex = advTargetIdx;
		// スポナー情報によって情報を変える
		if (advTargetIdx == Common.DEFINE.DEFAULT_ID) {
			state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL;
		} else {
			state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.ADV;
			state.advTargetIndex = advTargetIdx;
		}

		state.buffStateList = new List<Common.BuffState>();

		return state;
	}

	// NPCキャラの生成
	public IEnumerator LoadNPC(Common.CharacterState state, List<Common.NPC_Menu> npcMenuList) {
		// Follows the same load sequence as enemies, but checks no character table row, and the
		// name prefix depends on advTargetIndex. The menu list is assigned only after
		// LoadCharacter finishes; a null list leaves NPCMenuList as it was.
		GameObject parentObj = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);
		if (parentObj == null) {
			yield break;
		}
		
		// プレハブを取得して生成する
		const string PREFAB_PATH = "Prefabs/NPC_Base";
		ResourceRequest resReq = Resources.LoadAsync(PREFAB_PATH);
		while (!resReq.isDone) { yield return new WaitForEndOfFrame(); }
		GameObject npcObj = Instantiate(resReq.asset) as GameObject;

		// スポナー情報によって情報を変える
		if (state.advTargetIndex == Common.DEFINE.DEFAULT_ID) {
		    npcObj.name = "NPC_" + state.id;
		} else {
		    npcObj.name = "AdvNPC_" + state.id;
		}
		// キャラクターの親オブジェクトの子に入れる
		npcObj.transform.parent = parentObj.transform;

		// 初期化が終わるまで待つ
		while (!npcObj.GetComponent<MapCharacter>().IsEndInit) { yield return new WaitForEndOfFrame(); }
		// 読み込み完了まで待つ
		yield return StartCoroutine(npcObj.GetComponent<MapCharacter>().LoadCharacter(state));
		// メニューが入っていたら初期化する
		if (npcMenuList != null) {
		    npcObj.GetComponent<MapCharacter>().NPCMenuList = npcMenuList;
		}
	}

	//////////////////////////////////////////////////
	// プレイヤーミニオン

	// プレイヤーミニオン情報作成
	public Common.CharacterState CreatePlayerMinionState(int char_id) {
		// Minion records start with 1 HP rather than a computed maximum. Their commands come only
		// from the player's MINION_ADD_SKILL affixes.
		Common.CharacterState state = new Common.CharacterState();
		state.id = char_id;
		state.nowHP = 1;

		state.charType = Common.DEFINE.MAPCHAR_TYPE.PLAYER;
		state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.MINION;
		state.cmdList = new List<Common.Command>();

		// 戦闘能力関連:アビリティ付与持ちならコマンドリストに追加する
        List<Common.Affix> affixList = ItemManager.BattlePropertyToAffixList(Common.DEFINE.BATTLE_PROPERTY_TYPE.MINION_ADD_SKILL);
        foreach (Common.Affix affix in affixList) {
       		Common.Command cmd = new Common.Command();
           
            // スキル情報を作る
            cmd.id = (int)affix.secondaryValue;
			cmd.Type = Common.DEFINE.CMD_TYPE.SKILL;
       		Data_Skill.Param param = ParamManager.GetSkillParam(cmd.id);
           	// Enemy and summon commands start at 0. A minion command instead starts with
           	// CurrentRecastTime equal to the skill's recastTime from the skill table.
           	cmd.CurrentRecastTime = param.recastTime;
            
            // コマンドリストに入れる
            state.cmdList.Add(cmd);
        }

		state.buffStateList = new List<Common.BuffState>();

		return state;
	}
	
	// プレイヤーミニオンキャラの生成
	public IEnumerator LoadPlayerMinion(Common.CharacterState state, GameObject parentObj) {
		// プレハブを取得して生成する
		const string PREFAB_PATH = "Prefabs/PlayerMinion_Base";
		// The caller supplies the parent, and the instance is created directly under it. After
		// IsEndInit, the parent is moved to the offset player position; only then does
		// LoadCharacter run.
		ResourceRequest resReq = Resources.LoadAsync(PREFAB_PATH);
		while (!resReq.isDone) { yield return new WaitForEndOfFrame(); }
		GameObject minionObj = Instantiate(resReq.asset, parentObj.transform) as GameObject;

		minionObj.name = "PlayerMinion_" + state.id;

		// 生成したオブジェクト情報を使って、キャラクターを生成する
		MapCharacter mapChar = minionObj.GetComponent<MapCharacter>();
		// 初期化が終わるまで待つ
		while (!mapChar.IsEndInit) { yield return new WaitForEndOfFrame(); }

		// 要素の親座標をプレイヤー位置にする
		parentObj.transform.position = GetPlayerMinionPos();

		// 読み込み完了まで待つ
		yield return StartCoroutine(mapChar.LoadCharacter(state));
	}
	
	//////////////////////////////////////////////////
	// プレイヤー召喚物

	// スキルの種類からプレイヤー召喚物のデータID作成
	public int GetPlayerSummonCharID(Common.DEFINE.SKILL_TYPE skillType) {
		// Maps the three summon skill types to their fixed character ids. Any other skill type
		// yields DEFAULT_ID.
		int result = Common.DEFINE.DEFAULT_ID;

		switch (skillType) {
			case Common.DEFINE.SKILL_TYPE.SUMMON_MELEE:
				result = Common.DEFINE.PLAYER_SUMMON_MELEE_ID;
				break;
			case Common.DEFINE.SKILL_TYPE.SUMMON_CASTER:
				result = Common.DEFINE.PLAYER_SUMMON_CASTER_ID;
				break;
			case Common.DEFINE.SKILL_TYPE.SUMMON_DECOY:
			    result = Common.DEFINE.PLAYER_SUMMON_DECOY_ID;
				break;
		}
		
		return result;
	}
	
	// プレイヤー召喚物情報作成
	public Common.CharacterState CreatePlayerSummonState(Common.DEFINE.SKILL_TYPE skillType) {
		Common.CharacterState state = new Common.CharacterState();
		state.id = GetPlayerSummonCharID(skillType);

		state.charType = Common.DEFINE.MAPCHAR_TYPE.PLAYER;
		// MELEE and CASTER summons share SUMMON_NORMAL, while DECOY gets SUMMON_DECOY.
		// IsPlayerSummon accepts both subtypes.
		switch (skillType) {
			case Common.DEFINE.SKILL_TYPE.SUMMON_MELEE: 
			case Common.DEFINE.SKILL_TYPE.SUMMON_CASTER:
				state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_NORMAL;
				break;
			case Common.DEFINE.SKILL_TYPE.SUMMON_DECOY:
				state.charSubType = Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_DECOY;
				break;
		}

		state.cmdList = new List<Common.Command>();
		// デフォルトで覚えているスキルのコマンドリスト設定を行う
		int[] cmdList_id = GetCmdList_id(state.id);
		// Base skills follow the same slot rule as enemies: DEFAULT_ID slots stay in the list as
		// NONE commands with recast 0.
		for (int i = 0; i < cmdList_id.Length; i++) {
			Common.Command cmd = new Common.Command();

			// スキル情報を作る
			cmd.id = cmdList_id[i];
			if (cmd.id != Common.DEFINE.DEFAULT_ID) {
				cmd.Type = Common.DEFINE.CMD_TYPE.SKILL;
			} else {
				cmd.Type = Common.DEFINE.CMD_TYPE.NONE;
			}
			cmd.CurrentRecastTime = 0f;
	        
			// コマンドリストに入れる
			state.cmdList.Add(cmd);
		}

		// プレイヤーのバトルプロパティからコマンドが追加されているかどうか
		Common.CharacterState playerState = GameManager.GetPlayerState();
		// SUMMON_ADD_SKILL values pair by index: primary[i] is a summon character id and
		// secondary[i] is a skill id. With primary [melee id, caster id, melee id] and secondary
		// [a, b, c], a melee summon gains commands a and c. The loop stops at the shorter of the
		// two lists.
		List<float> propPrimary = GetBattlePropertyValueList(playerState, Common.DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_ADD_SKILL, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		List<float> propSecondary = GetBattlePropertyValueList(playerState, Common.DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_ADD_SKILL, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.SECONDARY);
		for (int i = 0; i < propPrimary.Count; i++) {
		    // エラー対策
		    if (i >= propSecondary.Count) {
		        break;
		    }
		    
		    // MEMO:同じ召喚タイプのものが複数いた場合は、もう一つコマンドを入れるように
		    if (state.id == (int)propPrimary[i]) {
				Common.Command cmd = new Common.Command();
	        	cmd.Type = Common.DEFINE.CMD_TYPE.SKILL;
		        cmd.id = (int)propSecondary[i];
      			cmd.CurrentRecastTime = 0f;
			
	        	// コマンドリストに入れる
			    state.cmdList.Add(cmd);
		    }
		}

        // HPを最大値に設定する
        state.nowHP = GetCharParam_MaxHP(state);

		state.buffStateList = new List<Common.BuffState>();

		return state;
	}
	
	// プレイヤー召喚物キャラの生成
	public IEnumerator LoadPlayerSummon(Common.CharacterState state, float lifeTime) {
		// Lifetime is set after IsEndInit but before LoadCharacter, so the value is already in
		// place when loading starts.
		GameObject parentObj = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);
		if (parentObj == null) {
			yield break;
		}
		
		// プレハブを取得して生成する
		const string PREFAB_PATH = "Prefabs/PlayerSummon_Base";
		ResourceRequest resReq = Resources.LoadAsync(PREFAB_PATH);
		while (!resReq.isDone) { yield return new WaitForEndOfFrame(); }
		GameObject summonObj = Instantiate(resReq.asset) as GameObject;
		// キャラクターの親オブジェクトの子に入れる
		summonObj.transform.parent = parentObj.transform;

		summonObj.name = "PlayerSummon_" + state.id;

		// 生成したオブジェクト情報を使って、キャラクターを生成する
		MapCharacter mapChar = summonObj.GetComponent<MapCharacter>();
		// 初期化が終わるまで待つ
		while (!mapChar.IsEndInit) { yield return new WaitForEndOfFrame(); }
		
		// 生存時間
		mapChar.SummonLifeTime = lifeTime;

		// 読み込み完了まで待つ
		yield return StartCoroutine(mapChar.LoadCharacter(state));
		
		// プレイヤーのバトルプロパティから召喚物が被弾しなくなるかチェックする
		Common.CharacterState playerState = GameManager.GetPlayerState();
		// SUMMON_INVINCIBLE primary values are summon character ids. For each one equal to this
		// summon, the coroutine waits until IsEndLoad, then adds buff 32 with value 9999 and the
		// buff's default duration. An id listed twice calls AddBuff twice, and the buff row's
		// duplicate rules decide the second call's outcome.
		List<float> battlePropPrimaryList = GetBattlePropertyValueList(playerState, Common.DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_INVINCIBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		for (int i = 0; i < battlePropPrimaryList.Count; i++) {
		    if (state.id == (int)battlePropPrimaryList[i]) {
		        // 完全無敵バフ付与
		        while (!mapChar.IsEndLoad) {
		            yield return null;
		        }
		        AddBuff(ref mapChar, 32, 9999f);
		    }
		}
	}

	//////////////////////////////////////////////////
	// キャラクター処理

	// 指定したステートのキャラがプレイヤーかどうかチェック
	public bool IsPlayer(Common.CharacterState state) {
		// Only the PLAYER type with NORMAL subtype counts here. Minions and summons share the
		// PLAYER type and are told apart by subtype.
		if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER && state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
			return true;
		}
		return false;
	}

	// 指定したステートのキャラがプレイヤーミニオンかどうかチェック
	public bool IsPlayerMinion(Common.CharacterState state) {
		if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER && state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.MINION) {
			return true;
		}
		return false;
	}
	
	// 指定したステートのキャラがプレイヤー召喚物かどうかチェック
	public bool IsPlayerSummon(Common.CharacterState state) {
		// Accepts both summon subtypes. Any other PLAYER subtype, or any non-player type, returns
		// false.
		if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER) {
			if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_NORMAL
				|| state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_DECOY) {
				return true;
			}
			return false;
		}
		return false;
	}
    
    //////////////////////////////////////////////////
    
    // キャラクターのプレイヤー位置を取得する
	public Vector2 GetPlayerMinionPos() {
	    // Offsets the player's position by -0.4 in x and +0.6 in y. With no player object the
	    // result is (-0.4, 0.6), because GetPlayerObjectPos falls back to zero. The Vector3 is
	    // narrowed to Vector2, dropping z.
	    Vector2 pos = GetPlayerObjectPos();
	    // オフセットをかける
	    pos.x -= 0.4f;
	    pos.y += 0.6f;
	    
	    return pos;
	}

	// キャラクターのプレイヤーオブジェクトを取得する
	public GameObject GetPlayerObject() {
		// Returns the first PLAYER and NORMAL MapCharacter under the Characters parent, or null.
		// Each call searches again with GameObject.Find and GetComponentsInChildren, and the
		// latter without includeInactive skips inactive objects.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				if (mapChar.CharType == Common.DEFINE.MAPCHAR_TYPE.PLAYER
					&& mapChar.CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
					return mapChar.gameObject;
				}
			}
		}

		return null;
	}

	// キャラクターのプレイヤーオブジェクトの位置を取得する
	public Vector3 GetPlayerObjectPos() {
		// Returns Vector3.zero when no player object is found. Callers cannot tell that result
		// apart from a player standing at the origin.
		GameObject obj = GetPlayerObject();
		if (obj == null) {
			return Vector3.zero;
		}
		return obj.transform.position;
	}
	
	// キャラクターのプレイヤーオブジェクトの位置を取得する
	public MapCharacter GetPlayerMapCharacter() {
		// Returns null when there is no player object or it has no MapCharacter component.
		GameObject obj = GetPlayerObject();
		if (obj == null) {
			return null;
		}
		MapCharacter mapCharacter = obj.GetComponent<MapCharacter>();
		if (mapCharacter == null) {
		    return null;
		}

		return mapCharacter;
	}

	// キャラクターのプレイヤーオブジェクトの感知範囲を取得する
	public float GetPlayerSearchRadius() {
		GameObject obj = GetPlayerObject();
		if (obj == null) {
			return 0f;
		}

		// Returns 0 when either the player object or its MapCharacter cannot be found; otherwise
		// returns the character's own SearchRadius.
		MapCharacter mapCharacter = GetPlayerMapCharacter();
		if (mapCharacter == null) {
			return 0f;
		}

		return mapCharacter.SearchRadius;
	}

	// プレイヤー全回復(BPも)
	public void AllRecoveryPlayer() {
		// Passes 99999 to CalcNowHP and CalcNowMP on the map character. It then copies the
		// resulting HP and MP into GameManager's stored player state so both agree. There is no
		// null check, so the player character must exist when this is called.
		MapCharacter mapCharacter = GetPlayerMapCharacter();
		mapCharacter.CalcNowHP(99999);
		mapCharacter.CalcNowMP(99999);

		Common.CharacterState nowState = GameManager.GetPlayerState();
		Common.CharacterState mapCharState = mapCharacter.LocalState;
		nowState.nowHP = mapCharState.nowHP;
		nowState.nowMP = mapCharacter.LocalState.nowMP;
		GameManager.SetPlayerState(nowState);
	}

	// NPCキャラクターのオブジェクトを取得する(エキスパートフィールド)
	public GameObject GetAdvNPCObject(int advTargetIdx) {
		// Returns the first ADV NPC whose advTargetIndex equals the argument, or null when none is
		// active under the parent.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				if (mapChar.CharType == Common.DEFINE.MAPCHAR_TYPE.NPC
					&& mapChar.CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ADV) {
					if (mapChar.LocalState.advTargetIndex == advTargetIdx) {
						return mapChar.gameObject;
					}
				}
			}
		}

		return null;
	}

	// NPCキャラクターのオブジェクトを取得する(エキスパートフィールド)
	public GameObject[] GetAdvNPCObjects() {
		// Collects every active ADV NPC. Returns an empty array when the parent is missing or no
		// ADV NPC exists.
		List<GameObject> resultObject = new List<GameObject>();
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				if (mapChar.CharType == Common.DEFINE.MAPCHAR_TYPE.NPC
					&& mapChar.CharSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ADV) {
					resultObject.Add(mapChar.gameObject);
				}
			}
		}

		return resultObject.ToArray();
	}

    // MapCharacterのリストを取得する
    public List<MapCharacter> GetMapCharList(Common.DEFINE.MAPCHAR_TYPE type, Common.DEFINE.MAPCHAR_SUBTYPE subType = Common.DEFINE.MAPCHAR_SUBTYPE.NONE) {
        // A subType of NONE means any subtype of the given type. Otherwise both type and subtype
        // must match.
        List<MapCharacter> resultList = new List<MapCharacter>();
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				// タイプが一致した中から、サブタイプが指定されていたら、それも一致しているもののみに限定する
				if (mapChar.CharType == type) {
					if (subType == Common.DEFINE.MAPCHAR_SUBTYPE.NONE || subType == mapChar.CharSubType) {
					    resultList.Add(mapChar);
					}
				}
			}
		}
		
		return resultList;
    }

	// 指定したターゲットが指定したターゲットの感知範囲内かどうか
	public bool SearchTarget(GameObject self, GameObject target, float searchRadius) {
        // Compares the squared 2D distance with the squared radius, so no square root is needed; z
        // is dropped by the Vector2 conversion. For self at (0,0), target at (3,4) and radius 5, 9
        // + 16 = 25 is not above 25, so a target on the boundary counts as inside.
        Vector2 selfPos = self.transform.position;
        Vector2 targetPos = target.transform.position;
		float searchR = searchRadius;
		if ((selfPos.x - targetPos.x) * (selfPos.x - targetPos.x) + (selfPos.y - targetPos.y) * (selfPos.y - targetPos.y) <= searchR * searchR) {
			return true;
		}
		return false;
	}

	// 指定した座標に同じ座標のキャラクターがいるかどうか
	public bool CheckOverlapPosCharacter(GameObject self) {
		// Compares exact float x and y against every other active character, skipping self by
		// instance id. Any difference, however small, counts as no overlap. Logs and returns true
		// on the first match.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();
			foreach (MapCharacter mapChar in mapCharacters) {
				if (self.GetInstanceID() != mapChar.gameObject.GetInstanceID()) {
					if (self.transform.position.x == mapChar.transform.position.x) {
						if (self.transform.position.y == mapChar.transform.position.y) {
							Debug.Log("Overlap Position");
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	//////////////////////////////////////////////////
	// プレイヤー、NPC、エネミーキャラクターの削除、保存

	public void DestroyCharacters(Common.DEFINE.MAPCHAR_TYPE type, Common.DEFINE.MAPCHAR_SUBTYPE subType = Common.DEFINE.MAPCHAR_SUBTYPE.NONE) {
		// Calls ExecDestroy(0f) on every active character matching the type and, unless subType is
		// NONE, the subtype.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				// タイプが一致した中から、サブタイプが指定されていたら、それも一致しているもののみに限定する
				if (type == mapChar.CharType) {
					if (subType == Common.DEFINE.MAPCHAR_SUBTYPE.NONE || subType == mapChar.CharSubType) {
                        mapChar.ExecDestroy(0f);
					}
				}
			}
		}

        // スポナーの状態も戻す
        // NPCのみ仮対応
        if (type == Common.DEFINE.MAPCHAR_TYPE.NPC && subType == Common.DEFINE.MAPCHAR_SUBTYPE.NONE) {
		    // NPC spawners are reset only when every NPC was targeted, that is, when subType is
		    // NONE. Enemy spawners, and NPC calls limited to a subtype, leave spawner flags
		    // unchanged. The reset clears IsSpawned on each active NPC spawner.
		    GameObject parentObject2 = GameObject.Find(NPCSPAWNER_PARENT_OBJ_NAME);
		    if (parentObject2 != null) {
				NPCSpawner[] spawners = parentObject2.GetComponentsInChildren<NPCSpawner>();
				foreach (NPCSpawner spawner in spawners) {
				    spawner.IsSpawned = false;
				}
			}
		}
	}

	// 指定したスポナーのキャラクターを破棄する
    public void DestroyCharacters_SpawnerID(Common.DEFINE.MAPCHAR_TYPE type, int spawner_id) {
        // Matches both the character type and LocalState.spawner_id. Every matching character is
        // destroyed, not only the first.
        GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				// タイプが一致した中から、スポナーIDが指定されていたら、それも一致しているもののみに限定する
				if (type == mapChar.CharType) {
					if (spawner_id == mapChar.LocalState.spawner_id) {
                        mapChar.ExecDestroy(0f);
					}
				}
			}
		}
    }
	
	// キャラクターの現在の状態をゲームを管理する側のマップキャラクターステートリストに反映する
	public void SaveCharacters(Common.DEFINE.MAPCHAR_TYPE type, Common.DEFINE.MAPCHAR_SUBTYPE subType = Common.DEFINE.MAPCHAR_SUBTYPE.NONE) {
		// Writes live characters back into GameManager. For enemies, the stored entries for the
		// current map with a matching subtype are removed first, and each living enemy is then
		// re-added, so enemies no longer on the map drop out of the saved list. Nothing happens
		// when the Characters parent is missing.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);
		int mapId = GameManager.CurrentMapID;

		if (parentObject != null) {
			// 現在のマップ流動中の敵キャラの状態を全て消す
			if (type == Common.DEFINE.MAPCHAR_TYPE.ENEMY) {
				int cnt = GameManager.CharacterStateList.Count;
				// Iterates from the end so that RemoveCharState(i) does not shift entries that are
				// still to be visited.
				for (int i = cnt - 1; 0 <= i; i--) {
					Common.CharacterState tmpState = GameManager.GetCharState(i);
					if (tmpState.charType == type && tmpState.map_id == mapId) {
						if (subType == Common.DEFINE.MAPCHAR_SUBTYPE.NONE || subType == tmpState.charSubType) {
							GameManager.RemoveCharState(i);
						}
					}
				}
			}

			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();
			foreach (MapCharacter mapChar in mapCharacters) {
				// タイプが一致した中から、サブタイプが指定されていたら、それも一致しているもののみに限定する
				if (type == mapChar.CharType) {
					if (subType != Common.DEFINE.MAPCHAR_SUBTYPE.NONE && subType != mapChar.CharSubType) {
					    continue;
					}

					switch (mapChar.CharType) {
						case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
							// The stored id and a copy of the stored command list are taken before
							// SetPlayerState. The command list is restored right after it, so the
							// saved player keeps its previous id and commands while every other
							// field comes from LocalState.
							int tmpID = GameManager.GetPlayerState().id;
							// コマンドリストは保存前のものを引き継ぐ
							List<Common.Command> tmpList = new List<Common.Command>(GameManager.GetPlayerState().cmdList);
							Common.CharacterState tmpState = mapChar.LocalState;
							tmpState.id = tmpID; GameManager.SetPlayerState(tmpState);
							GameManager.SetPlayerState_CmdList(tmpList);
							break;

						case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
							// Enemies in the DEAD action are left out of the re-added list.
							if (mapChar.Action != Common.DEFINE.MAPCHAR_ACTION.DEAD) {
								GameManager.AddCharState(mapChar.LocalState);
							}
							break;

						default:
							break;
					}
				}
			}
		}
	}

	//////////////////////////////////////////////////
	// キャラクター描画処理

	// 非表示化
	public void HiddenCharacters(Common.DEFINE.MAPCHAR_TYPE type, Common.DEFINE.MAPCHAR_SUBTYPE subType, int advTargetIdx = Common.DEFINE.DEFAULT_ID) {
		// Unlike the other filters, subType has no default here, although NONE still matches any
		// subtype. When advTargetIdx is given, only characters with that advTargetIndex are
		// hidden.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				// タイプが一致した中から、サブタイプが指定されていたら、それも一致しているもののみに限定する
				if (mapChar.CharType == type) {
					if (subType == Common.DEFINE.MAPCHAR_SUBTYPE.NONE || subType == mapChar.CharSubType) {
						// エキスパートフィールド対象のキャラの場合のみ依頼IDも照らし合わせる
						if (advTargetIdx != Common.DEFINE.DEFAULT_ID) {
							if (mapChar.LocalState.advTargetIndex != advTargetIdx) {
								continue;
							}
						}
                        mapChar.HiddenChar(false);
					}
				}
			}
		}
	}
	
	// 表示化
	public void DisplayCharacters(Common.DEFINE.MAPCHAR_TYPE type, Common.DEFINE.MAPCHAR_SUBTYPE subType = Common.DEFINE.MAPCHAR_SUBTYPE.NONE, int advTargetIdx = Common.DEFINE.DEFAULT_ID) {
		// Non-player characters with nowHP at or below 0 stay hidden. Players are shown regardless
		// of HP. The advTargetIdx filter works as in HiddenCharacters.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				// タイプが一致した中から、サブタイプが指定されていたら、それも一致しているもののみに限定する
				if (mapChar.CharType == type) {
					if (subType == Common.DEFINE.MAPCHAR_SUBTYPE.NONE || subType == mapChar.CharSubType) {
						// プレイヤー以外の場合はHPがないとスキップ
						if (mapChar.CharType != Common.DEFINE.MAPCHAR_TYPE.PLAYER) {
							Common.CharacterState tmpState = mapChar.LocalState;
							if (tmpState.nowHP <= 0) {
								continue;
							}
						}

						// エキスパートフィールド対象のキャラの場合のみ依頼IDも照らし合わせる
						if (advTargetIdx != Common.DEFINE.DEFAULT_ID) {
							if (mapChar.LocalState.advTargetIndex != advTargetIdx) {
								continue;
							}
						}
                        mapChar.DisplayChar();
					}
				}
			}
		}
	}

	//////////////////////////////////////////////////
	// キャラクター操作処理全般

	// 全てのキャラクターの移動経路をリセットする
	public void AllCharacterClearPath() {
		// Applies to every active MapCharacter under the parent, regardless of type or subtype.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				mapChar.ClearPathMove();
			}
		}
	}

	// 全てのキャラクターのアニメーションを一時停止する
	public void AllCharacterPauseAnim() {
		// Pauses every active character's animation. AllCharacterResumeAnim is the matching call
		// that undoes it.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				mapChar.PauseAnim();
			}
		}
	}

	// 全てのキャラクターのアニメーションを一時停止解除する
	public void AllCharacterResumeAnim() {
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				mapChar.ResumeAnim();
			}
		}
	}

	// マップにボスモブが存在しているかどうか
	public bool ExistsBossEnemy() {
		// Checks IsBossEnemy on every active character, whatever its type, and returns on the
		// first true.
		GameObject parentObject = GameObject.Find(CHARACTER_PARENT_OBJ_NAME);

		if (parentObject != null) {
			MapCharacter[] mapCharacters = parentObject.GetComponentsInChildren<MapCharacter>();

			foreach (MapCharacter mapChar in mapCharacters) {
				if (mapChar.IsBossEnemy) {
					return true;
				}
			}
		}

		return false;
	}

	// エネミーのリスポーンを実行する
	public void EnemyRespawn() {
		// エネミースポナーのステートリストをクリアする
        GameManager.ClearEnemySpawnerStateList();

        // マップキャラクターステートリスト内の、敵データを削除する
		for (int i = GameManager.CharacterStateList.Count - 1; i >= 0; i--) {
			// Removes enemy records from every map, not only the current one, walking backwards so
			// each removal leaves earlier indices valid. Records whose spawner_id equals
			// DEFAULT_ID are kept.
			Common.CharacterState state = GameManager.CharacterStateList[i];

			// エネミーのみ削除
			// ただしマップに配置されているもの(SpawnerIDがデフォルトのもの)は削除しない
			if (state.charType == Common.DEFINE.MAPCHAR_TYPE.ENEMY && state.spawner_id != Common.DEFINE.DEFAULT_ID) {
				GameManager.RemoveCharState(i);
			}
		}
	}

	//////////////////////////////////////////////////
	// ステータス系

	// ゲーム難易度に応じたキャラパラメータのインデックス値を取得する
	public int GetDiffIndex(Common.DEFINE.GAME_DIFF diff) {
		// Stat tables are indexed 0 for NORMAL, 1 for NIGHTMARE and 2 for HELL. EASY shares
		// NORMAL's column, and any unlisted value also falls back to 0.
		int idx = 0;
		switch (diff) {
			// イージーもノーマルと同じ数値を使う
			case Common.DEFINE.GAME_DIFF.EASY:
			case Common.DEFINE.GAME_DIFF.NORMAL:
				idx = 0;
				break;
			case Common.DEFINE.GAME_DIFF.NIGHTMARE:
                idx = 1;
				break;
			case Common.DEFINE.GAME_DIFF.HELL:
                idx = 2;
				break;
		}

		return idx;
	}

	// 座標情報取得
	public float GetZPosition(int char_id) {
		// Returns 0 when the character row is missing; otherwise the row's pos_z.
		float result = 0f;

		// 指定したキャラパラメータを取得して、座標情報を取り出す
		Data_Character.Param param = ParamManager.GetCharacterParam(char_id);
		if (param != null) {
			result = ParamManager.GetCharacterParam(char_id).pos_z;
		}

		return result;
	}

	// 表示名情報取得
	public string GetCharName(int char_id, Common.DEFINE.LANG_SETTING lang = Common.DEFINE.LANG_SETTING.NONE) {
		// Returns !ERROR for a missing row or an unhandled language. LANG_SETTING.NONE resolves to
		// the configured language first.
		Data_Character.Param param = ParamManager.GetCharacterParam(char_id);
		if (param == null) {
			return "!ERROR";
		}

		if (lang == Common.DEFINE.LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

		string result = "!ERROR";
		switch (lang) {
			case Common.DEFINE.LANG_SETTING.JP:
				result = param.charName_jp;
				break;
			case Common.DEFINE.LANG_SETTING.EN:
				result = param.charName_en;
				break;
			case Common.DEFINE.LANG_SETTING.ZH_CN:
				result = param.charName_zhcn;
				break;
		}

		return result;
	}

	public string GetCharName(Common.CharacterState state, Common.DEFINE.LANG_SETTING lang = Common.DEFINE.LANG_SETTING.NONE) {
		if (lang == Common.DEFINE.LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

		// Resolves NONE to the configured language, then forwards to the id overload using
		// state.id.
		string result = GetCharName(state.id, lang);

		return result;
	}
	
	// 死亡時のパーティクルID取得
	public int GetDeadEffectID(Common.CharacterState state) {
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		int result = param.deadEffect_id;

		return result;
	}
	
	// エリートパーティクルID取得
	public int GetEliteEffectID(Common.CharacterState state) {
		// Returns DEFAULT_ID when the character row is missing.
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		if (param == null) {
		    return Common.DEFINE.DEFAULT_ID;
		}
		int result = param.eliteEffect_id;

		return result;
	}

	// エフェクトスケール取得
	public Vector3 GetEffectScale(int char_id) {
		// The z component reuses effectScale_x. For example, x 1.2 and y 0.8 give (1.2, 0.8, 1.2).
		// A missing row gives Vector3.zero.
		Data_Character.Param param = ParamManager.GetCharacterParam(char_id);
		if (param == null) {
			return Vector3.zero;
		}

		Vector3 result = new Vector3(param.effectScale_x, param.effectScale_y, param.effectScale_x);

		return result;
	}

	// エフェクトスケール取得
	public Vector3 GetEffectScale(Common.CharacterState state) {
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		if (param == null) {
			return Vector3.zero;
		}

		Vector3 result = new Vector3(param.effectScale_x, param.effectScale_y, param.effectScale_x);

		return result;
	}

	// スプライト画像名情報取得
	public string GetSpriteName(int char_id) {
		// Returns an empty string when the character row is missing.
		string result = string.Empty;

		Data_Character.Param param = ParamManager.GetCharacterParam(char_id);
		if (param == null) {
			return result;
		}

		result = param.spriteName;

		return result;
	}

	// 所持スキル情報取得
	public int[] GetCmdList_id(int char_id) {
		// Arrays are references, so this hands back the row's own cmdList_id array; writing
		// through it would change the table row.
		int[] result = ParamManager.GetCharacterParam(char_id).cmdList_id;
		return result;
	}

	// スプライトの一番左下の座標に変換
	// SpriteRendererは座標は中心で取ってくるので。
	public Vector2 GetSpriteLeftBottomPos(SpriteRenderer sr) {
        // Uses world-space bounds and subtracts half the size from the center. For example, center
        // (2, 3) with size (1, 2) gives (1.5, 2).
        Vector2 wc;
        wc = (Vector2)sr.bounds.center;
        
        Vector2 result = Vector2.zero;
        result.x = wc.x - sr.bounds.size.x * 0.5f;
        result.y = wc.y - sr.bounds.size.y * 0.5f;
		
		return result;
	}

	// スキル開始時のUVをキャラデータから取得
	public Vector2 GetStartSkillUV(Common.CharacterState state) {
		// Mirrored directions share one table entry: UL and UR, L and R, DL and DR. The
		// right-facing ones flip u to 1 - u, so u 0.3 facing R becomes 0.7, while v is unchanged.
		// An unlisted direction returns (0, 0).
		Vector2 result = Vector2.zero;
		Data_Character.Param charData = ParamManager.GetCharacterParam(state.id);
		switch (state.dir) {
			case Common.DEFINE.MAPCHAR_DIR.U:
				result.x = charData.startSkillUV_u_U;
				result.y = charData.startSkillUV_v_U;
				break;
			case Common.DEFINE.MAPCHAR_DIR.UL:
			case Common.DEFINE.MAPCHAR_DIR.UR:
				result.x = charData.startSkillUV_u_UL;
				result.y = charData.startSkillUV_v_UL;
				break;
			case Common.DEFINE.MAPCHAR_DIR.L:
			case Common.DEFINE.MAPCHAR_DIR.R:
				result.x = charData.startSkillUV_u_L;
				result.y = charData.startSkillUV_v_L;
				break;
			case Common.DEFINE.MAPCHAR_DIR.DL:
			case Common.DEFINE.MAPCHAR_DIR.DR:
				result.x = charData.startSkillUV_u_DL;
				result.y = charData.startSkillUV_v_DL;
				break;
			case Common.DEFINE.MAPCHAR_DIR.D:
				result.x = charData.startSkillUV_u_D;
				result.y = charData.startSkillUV_v_D;
				break;
		}
		if (state.dir == Common.DEFINE.MAPCHAR_DIR.UR || state.dir == Common.DEFINE.MAPCHAR_DIR.R || state.dir == Common.DEFINE.MAPCHAR_DIR.DR) {
			result.x = 1f - result.x;
		}
		return result;
	}

	// 筋力(正規化)取得
	public int GetBaseParam_Str() {
	   // Uses the current role and that role's base skill level from SkillManager.
	   Common.DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
	   return GetBaseParam_Str(playerRole, SkillManager.GetPlayerBaseSkillLv(playerRole));
	}

	// 筋力(正規化)取得
	public int GetBaseParam_Str(Common.DEFINE.PLAYER_ROLE role, int baseSkillLv) {
		// Adds the aptitude value, STR_UP and ALL_BASEPARAM_UP from the player's affixes, and
		// GameManager.AddStr, then truncates toward zero with the int cast. For aptitude B at base
		// skill level 4: 1 + 4 = 5; with +3 from affixes and AddStr 2, the result is 10. The affix
		// terms come from the stored player state whatever role is passed.
		float result = 0f;

		// 職業からパラメータ適正の値を取得する
		Common.DEFINE.PLAYER_PARAM_APT apt = GameManager.GetPlayerParamApt_Str(role);
		result += GetBaseParamAptValue(apt, baseSkillLv);

		// 筋力アップ効果、全正規化、恩恵のデバフ、能力増減状態異常を反映
		Common.CharacterState charState = GameManager.GetPlayerState();
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.STR_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_BASEPARAM_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		result += GameManager.AddStr;

		return (int)result;
	}

	// 知力(正規化)取得
	public int GetBaseParam_Int() {
	   Common.DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
	   return GetBaseParam_Int(playerRole, SkillManager.GetPlayerBaseSkillLv(playerRole));
	}

	// 知力(正規化)取得
	public int GetBaseParam_Int(Common.DEFINE.PLAYER_ROLE role, int baseSkillLv) {
		// Same formula as strength, using the intelligence aptitude, INT_UP and AddInt.
		float result = 0f;

		// 職業からパラメータ適正の値を取得する
		Common.DEFINE.PLAYER_PARAM_APT apt = GameManager.GetPlayerParamApt_Int(role);
		result += GetBaseParamAptValue(apt, baseSkillLv);

		// 知力アップ効果、全正規化、恩恵のデバフ、能力増減状態異常を反映
		Common.CharacterState charState = GameManager.GetPlayerState();
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.INT_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_BASEPARAM_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		result += GameManager.AddInt;

		return (int)result;
	}

	// 耐久(正規化)取得
	public int GetBaseParam_Vit() {
	   Common.DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
	   return GetBaseParam_Vit(playerRole, SkillManager.GetPlayerBaseSkillLv(playerRole));
	}

	// 耐久(正規化)取得
	public int GetBaseParam_Vit(Common.DEFINE.PLAYER_ROLE role, int baseSkillLv) {
		// Same formula as strength, using the vitality aptitude, VIT_UP and AddVit.
		float result = 0f;

		// 職業からパラメータ適正の値を取得する
		Common.DEFINE.PLAYER_PARAM_APT apt = GameManager.GetPlayerParamApt_Vit(role);
		result += GetBaseParamAptValue(apt, baseSkillLv);

		// 耐久アップ効果、全正規化、恩恵のデバフ、能力増減状態異常を反映
		Common.CharacterState charState = GameManager.GetPlayerState();
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.VIT_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_BASEPARAM_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 
		result += GameManager.AddVit;

		return (int)result;
	}

	// 精神(正規化)取得
    public int GetBaseParam_Mnd() {
	   Common.DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
	   return GetBaseParam_Mnd(playerRole, SkillManager.GetPlayerBaseSkillLv(playerRole));
    }

	// 精神(正規化)取得
	public int GetBaseParam_Mnd(Common.DEFINE.PLAYER_ROLE role, int baseSkillLv) {
		// Same formula as strength, using the mind aptitude, MND_UP and AddMnd.
		float result = 0f;

		// 職業からパラメータ適正の値を取得する
		Common.DEFINE.PLAYER_PARAM_APT apt = GameManager.GetPlayerParamApt_Mnd(role);
		result += GetBaseParamAptValue(apt, baseSkillLv);

		// 精神アップ効果、全正規化、恩恵のデバフ、能力増減状態異常を反映
		Common.CharacterState charState = GameManager.GetPlayerState();
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.MND_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		result += GetBattlePropertyTotalValue(charState, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_BASEPARAM_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 
		result += GameManager.AddMnd;

		return (int)result;
	}

	// 職業からパラメータ適正のパラメータ加算値計算
	public float GetBaseParamAptValue(Common.DEFINE.PLAYER_PARAM_APT apt, int baseSkillLv) {
		// 適正値で初期値が変化する
		float result = 0f;
		// The value is linear in level, with one step for the base and one per level. A adds 2 per
		// step, B adds 1 and C adds 0.5, so level 3 gives A 8, B 4 and C 2. Any other aptitude
		// gives 0, and a level of 0 or below adds nothing past the base step.
		switch (apt) {
			case Common.DEFINE.PLAYER_PARAM_APT.A:
				result += 2f;
				break;
			case Common.DEFINE.PLAYER_PARAM_APT.B:
				result += 1f;
				break;
			case Common.DEFINE.PLAYER_PARAM_APT.C:
				result += 0.5f;
				break;
		}

		// 基礎スキルレベル分上昇する
		for (int i = 0; i < baseSkillLv; i++) {
			switch (apt) {
				case Common.DEFINE.PLAYER_PARAM_APT.A:
					result += 2f;
					break;
				case Common.DEFINE.PLAYER_PARAM_APT.B:
					result += 1f;
					break;
				case Common.DEFINE.PLAYER_PARAM_APT.C:
					result += 0.5f;
					break;
			}
		}

		return result;
	}

	// 現在のスキルレベル取得(ゲーム難易度を自動取得)
	public int GetCharParam_SkillLv(int skill_id, Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_SkillLv(skill_id, state, diff);
	}

	// 現在のスキルレベル取得(指定したゲーム難易度)
	public int GetCharParam_SkillLv(int skill_id, Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		// A missing skill row gives 0. Players take the unenhanced level from GameManager, plus
		// ALL_SKILL_LV_UP capped at 5 when the level is above 0 and the skill is not BASESKILL.
		// Every result is then capped at maxLv_enhance: level 8 with a bonus of 7 becomes 8 + 5 =
		// 13, then 10 if maxLv_enhance is 10.
		Data_Skill.Param skillParam = ParamManager.GetSkillParam(skill_id);
		if (skillParam == null) {
		    return 0;
		}
		
		int skillLv = 0;
		Common.DEFINE.SKILL_TYPE skillType = SkillManager.GetSkillType(skillParam);

		switch (state.charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				int temp_lv = GameManager.GetPlayerSkillLv_NotEnhanced(skill_id);
				skillLv = temp_lv;

				// 基礎能力じゃなく、スキルがあるなら能力強化系の効果加算が乗る
				if (skillLv > 0 && skillType != Common.DEFINE.SKILL_TYPE.BASESKILL) {
                    int plusAllSkillLv = (int)GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_SKILL_LV_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
                    if (plusAllSkillLv > 5) {
                        plusAllSkillLv = 5;
                    }
                    
					skillLv += plusAllSkillLv;
				}
				break;
				
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				Data_Character.Param charParam = ParamManager.GetCharacterParam(state.id);
				// cmdList_id and cmdList_lv are read as parallel arrays, so cmdList_lv must be at
				// least as long as cmdList_id. An enemy gets at least level 1, even for a skill
				// not in its list.
				for (int i = 0; i < charParam.cmdList_id.Length; i++) {
					int cmdID = charParam.cmdList_id[i];
					int cmdLv = charParam.cmdList_lv[i];
					if (cmdID == skill_id) {
					    skillLv = cmdLv;
					    break;
					}
				}
				if (skillLv <= 0) {
				    skillLv = 1;
				}
				break;
				
			default:
				break;
		}
		
		if (skillLv > skillParam.maxLv_enhance) {
		    skillLv = skillParam.maxLv_enhance;
		}

		return skillLv;
	}

	// キャラクター種別情報取得
	public Common.DEFINE.MAPCHAR_TYPE GetCharParam_Type(Common.CharacterState state) {
		return state.charType;
	}

	// ウロウロ系はウロウロ座標切り替えディレイ時間を取得する
	// プレイヤーや召喚物が近くにいるとディレイ値が0に変化する
	public float GetCharParam_MoveDelay(Common.CharacterState state, bool isFindTarget) {
		// DEFAULT_INVALID_VALUE passes through unchanged even when a target is found. Any other
		// delay becomes 0 once isFindTarget is true.
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		float result = param.moveDelayTime;
		if (result != Common.DEFINE.DEFAULT_INVALID_VALUE) {
			if (isFindTarget) {
				result = 0f;
			}
		}

		return result;
	}

	// 攻撃力取得(ゲーム難易度を自動取得)
	public int GetCharParam_Atk(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_Atk(state, diff);
	}

	// 攻撃力取得(指定したゲーム難易度)
	public int GetCharParam_Atk(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		// Starts from the table's atk for the difficulty column. The player character adds
		// strength × 1.5, the weapon value and ATK_UP passives. Summons add the primary value of
		// skill 2007, 2015 or 2022, chosen by their id and read against the player object. Minions
		// add nothing. The EASY halving for enemies checks GameManager.GameDiff rather than the
		// diff argument.
		int idx = GetDiffIndex(diff);
		float result = ParamManager.GetCharacterParam(state.id).atk[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
					result += GetBaseParam_Str() * 1.5f;
					// 装備加算値
					Common.ItemState itemState = GameManager.GetEquipState(Common.DEFINE.ITEM_EQUIP_PARTS.WEAPON);
					result += ItemManager.GetItemValue(itemState);
					// 攻撃力増加系のパッシブスキル効果加算
					result += SkillManager.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.ATK_UP, Common.DEFINE.SKILL_VALUE_TYPE.PRIMARY);
				} else if (IsPlayerSummon(state)) {
				    GameObject obj = GetPlayerObject();
				    switch (state.id) {
				        case Common.DEFINE.PLAYER_SUMMON_CASTER_ID: 
				            result += SkillManager.GetPrimaryValue(2007, obj);
				            break;
				        case Common.DEFINE.PLAYER_SUMMON_MELEE_ID: 
				            result += SkillManager.GetPrimaryValue(2015, obj);
				            break;
				        case Common.DEFINE.PLAYER_SUMMON_DECOY_ID: 
				            result += SkillManager.GetPrimaryValue(2022, obj);
				            break;
				    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
					result *= 1f;
				}

				// エリート属性:ATK、MATK2倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_DOUBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 1.5f;
				}
				// エリート属性:ATK、MATK3倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_TRIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 1.75f;
				}
				// エリート属性:ATK、MATK4倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_QUADRUPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 2f;
				}

				// イージーモードなら、本来の0.5倍の攻撃力
				if (GameManager.GameDiff == Common.DEFINE.GAME_DIFF.EASY) {
				    result *= 0.5f;
				}

				break;
		}

		// 他のバフ効果 攻撃力増加
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.ATK_UP);

		// 他のバフ効果 攻撃力現象
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.ATK_DOWN);
				
		// 他のバフ効果 呪われた
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.CURSE);


		// 1以下になるのを防ぐ
		if (result <= 1f) {
			// Buffs are flat amounts applied after all multipliers, and CURSE subtracts just like
			// ATK_DOWN. The total is raised to 1 before the int cast, so the returned attack is at
			// least 1.
			result = 1f;
		}

		return (int)result;
	}

	// 魔法攻撃力取得(ゲーム難易度を自動取得)
	public int GetCharParam_MAtk(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_MAtk(state, diff);
	}

	// 魔法攻撃力取得(指定したゲーム難易度)
	public int GetCharParam_MAtk(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		int idx = GetDiffIndex(diff);
		// Same structure as attack, but the player character adds intelligence × 2.5 and has no
		// equipment or passive term. MATK buffs and CURSE adjust the result.
		float result = ParamManager.GetCharacterParam(state.id).matk[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
					result += GetBaseParam_Int() * 2.5f;
				} else if (IsPlayerSummon(state)) {
				    GameObject obj = GetPlayerObject();
				    switch (state.id) {
				        case Common.DEFINE.PLAYER_SUMMON_CASTER_ID: 
				            result += SkillManager.GetPrimaryValue(2007, obj);
				            break;
				        case Common.DEFINE.PLAYER_SUMMON_MELEE_ID: 
				            result += SkillManager.GetPrimaryValue(2015, obj);
				            break;
				        case Common.DEFINE.PLAYER_SUMMON_DECOY_ID: 
				            result += SkillManager.GetPrimaryValue(2022, obj);
				            break;
				    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
					result *= 1f;
				}

				// エリート属性:ATK、MATK2倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_DOUBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 1.5f;
				}
				// エリート属性:ATK、MATK3倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_TRIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 1.75f;
				}
				// エリート属性:ATK、MATK4倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_QUADRUPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 2f;
				}
				
				// イージーモードなら、本来の0.5倍の攻撃力
				if (GameManager.GameDiff == Common.DEFINE.GAME_DIFF.EASY) {
				    result *= 0.5f;
				}

				break;
		}

		// MEMO:他のバフは基本的に攻撃力や魔法攻撃力に直結するのでそちらを見る

		// 他のバフ効果 魔法攻撃増加
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MATK_UP);
		
		// 他のバフ効果 魔法攻撃減少
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MATK_DOWN);
		
		// 他のバフ効果 呪われた
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.CURSE);


		// 1以下になるのを防ぐ
		if (result <= 1f) {
			result = 1f;
		}

		return (int)result;
	}

	// 防御力取得(ゲーム難易度を自動取得)
	public int GetCharParam_Def(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_Def(state, diff);
	}

	// 防御力取得(指定したゲーム難易度)
	public int GetCharParam_Def(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		int idx = GetDiffIndex(diff);
		// The elite subtype gives ×1.25 before the property multipliers of 2, 3 and 4. Def 40 on
		// an elite with DEF_MDEF_DOUBLE gives 40 × 1.25 × 2 = 100. The player character adds
		// vitality × 1.5, the armor, glove and shoes values, and DEF_UP passives. MARKING
		// subtracts like DEF_DOWN.
		float result = ParamManager.GetCharacterParam(state.id).def[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
					result += GetBaseParam_Vit() * 1.5f;
					// 装備加算値
					Common.ItemState itemState = GameManager.GetEquipState(Common.DEFINE.ITEM_EQUIP_PARTS.ARMOR);
					result += ItemManager.GetItemValue(itemState);
					// 手
					itemState = GameManager.GetEquipState(Common.DEFINE.ITEM_EQUIP_PARTS.GLOVE);
					result += ItemManager.GetItemValue(itemState);
					// 足
					itemState = GameManager.GetEquipState(Common.DEFINE.ITEM_EQUIP_PARTS.SHOES);
					result += ItemManager.GetItemValue(itemState);
					
					// 防御力増加系のパッシブスキル効果加算
					result += SkillManager.GetPassiveSkillTotalValue(Common.DEFINE.SKILL_TYPE.DEF_UP, Common.DEFINE.SKILL_VALUE_TYPE.PRIMARY);
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
					result *= 1.25f;
				}

				// エリート属性:DEF、MDEF2倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_DOUBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 2f;
				}
				// エリート属性:DEF、MDEF3倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_TRIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 3f;
				}
				// エリート属性:DEF、MDEF4倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_QUADRUPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 4f;
				}

				// イージーモードなら、本来の0.5倍の防御力
				if (GameManager.GameDiff == Common.DEFINE.GAME_DIFF.EASY) {
				    result *= 0.5f;
				}

				break;
		}

		// 他のバフ効果 防御力増加
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.DEF_UP);

		// 他のバフ効果 防御力現象
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.DEF_DOWN);
		
		// 他のバフ効果 マーキング
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MARKING);

		// 1以下になるのを防ぐ
		if (result <= 1f) {
			result = 1f;
		}

		return (int)result;
	}
	
	// 魔法防御力取得(ゲーム難易度を自動取得)
	public int GetCharParam_MDef(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_MDef(state, diff);
	}

	// 魔法防御力取得(指定したゲーム難易度)
	public int GetCharParam_MDef(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		int idx = GetDiffIndex(diff);
		// Reads the def column of the character row. The player character then adds mind × 1.5
		// plus the ring and amulet values, and enemy scaling follows the same steps as
		// GetCharParam_Def.
		float result = ParamManager.GetCharacterParam(state.id).def[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
					result += GetBaseParam_Mnd() * 1.5f;
					// 装備加算値
					Common.ItemState itemState = GameManager.GetEquipState(Common.DEFINE.ITEM_EQUIP_PARTS.RING);
					result += ItemManager.GetItemValue(itemState);
					// 装飾品
					itemState = GameManager.GetEquipState(Common.DEFINE.ITEM_EQUIP_PARTS.AMULET);
					result += ItemManager.GetItemValue(itemState);
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
					result *= 1.25f;
				}

				// エリート属性:DEF、MDEF2倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_DOUBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 2f;
				}
				// エリート属性:DEF、MDEF3倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_TRIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 3f;
				}
				// エリート属性:DEF、MDEF4倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_QUADRUPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 4f;
				}
				
				// イージーモードなら、本来の0.5倍の魔法防御力
				if (GameManager.GameDiff == Common.DEFINE.GAME_DIFF.EASY) {
				    result *= 0.5f;
				}
				break;
		}

		// 他のバフ効果 魔法防御増加
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MDEF_UP);

		// 他のバフ効果 魔法防御減少
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MDEF_DOWN);
		
		// 他のバフ効果 マーキング
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MARKING);
		
		// 1以下になるのを防ぐ
		if (result <= 1f) {
			result = 1f;
		}

		return (int)result;
	}
	
	// 火属性耐性取得(ゲーム難易度を自動取得)
    public float GetCharParam_FireRes(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_FireRes(state, diff);
	}
	
	// 火属性耐性取得(指定したゲーム難易度)
	public float GetCharParam_FireRes(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		int idx = GetDiffIndex(diff);
		// Resistance is a percentage. The player character adds AddElmRes and a difficulty offset:
		// +50 on EASY, -40 on NIGHTMARE, -80 on HELL. Enemies add 45, 90 and 135 for the three
		// level flags, which stack. Players are then capped at 75, and every character is floored
		// at -100.
		float result = ParamManager.GetCharacterParam(state.id).fireRes[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
				    // 装備品等の属性耐性の加算
				    result += GameManager.AddElmRes;
				    
				    // ゲーム難易度影響
				    switch (GameManager.GameDiff) {
				        case Common.DEFINE.GAME_DIFF.EASY:
				            result += 50f;
				            break;
				        case Common.DEFINE.GAME_DIFF.NIGHTMARE:
				            result -= 40f;
				            break;
				        case Common.DEFINE.GAME_DIFF.HELL:
				            result -= 80f;
				            break;
				    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// エリート属性:火属性耐性増加
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_RES_UP_LV1, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 45f;
				}
				// エリート属性:火属性耐性増加Lv2
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_RES_UP_LV2, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 90f;
				}
				// エリート属性:火属性耐性増加Lv3
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_RES_UP_LV3, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 135f;
				}
				break;
		}

		// バトル能力値
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.FR_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_ELMRES_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 

		// バフ効果
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.FIRE_RES_UP);
		// As an example, a player with a table value of 20 and AddElmRes 30 on HELL gets 20 + 30 -
		// 80 = -30 before properties and buffs. FR_UP and ALL_ELMRES_UP apply to any type whose
		// property source yields a value.
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.FIRE_RES_DOWN);


		// プレイヤーは属性耐性75%で打ち止め
        if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER) {
    		if (result >= 75f) {
    			result = 75f;
    		}
        }
        
        // -100%以下には行かない
		if (result <= -100f) {
			result = -100f;
		}

		// ダメージ無効化
		switch (GetCharParam_Type(state)) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// エリート属性:火属性無効Ⅰ
                if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_FIRE_DMG, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
                    // Immunity is applied after the caps, so an immune enemy ends at exactly 100
                    // whatever the earlier sum was.
                    result = 100f;
                }
				break;
		}


        // MEMO:火水雷耐性は今のところ小数点は必要ないことにしておきます
        result *= 100f;
		// Multiplying by 100, flooring and dividing keeps two decimals, rounded down. 12.345
		// becomes 1234.5, then 1234, then 12.34. Negative values floor away from zero, so -3.255
		// becomes -3.26.
		result = Mathf.Floor(result);
		result /= 100f;
		
		return result;
	}
	
	// 冷気属性耐性取得(ゲーム難易度を自動取得)
	public float GetCharParam_ColdRes(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_ColdRes(state, diff);
	}
	
	// 冷気属性耐性取得(指定したゲーム難易度)
	public float GetCharParam_ColdRes(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		int idx = GetDiffIndex(diff);
		// Identical to the fire calculation, using the cold table column, CR_UP, the COLD buffs
		// and IMMUNE_COLD_DMG.
		float result = ParamManager.GetCharacterParam(state.id).coldRes[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
				    // 装備品等の属性耐性の加算
				    result += GameManager.AddElmRes;
				    
				    // ゲーム難易度影響
				    switch (GameManager.GameDiff) {
				        case Common.DEFINE.GAME_DIFF.EASY:
				            result += 50f;
				            break;
				        case Common.DEFINE.GAME_DIFF.NIGHTMARE:
				            result -= 40f;
				            break;
				        case Common.DEFINE.GAME_DIFF.HELL:
				            result -= 80f;
				            break;
				    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// エリート属性:冷気属性耐性増加
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_RES_UP_LV1, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 45f;
				}
				// エリート属性:冷気属性耐性増加Lv2
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_RES_UP_LV2, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 90f;
				}
				// エリート属性:冷気属性耐性増加Lv3
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_RES_UP_LV3, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 135f;
				}
				break;
		}

		// バトル能力値
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.CR_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_ELMRES_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 

		// バフ効果
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.COLD_RES_UP);
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.COLD_RES_DOWN);


		// プレイヤーは属性耐性75%で打ち止め
        if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER) {
    		if (result >= 75f) {
    			result = 75f;
    		}
        }
        
        // -100%以下には行かない
		if (result <= -100f) {
			result = -100f;
		}

		// ダメージ無効化
		switch (GetCharParam_Type(state)) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// エリート属性:冷気属性無効Ⅰ
                if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_COLD_DMG, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
                    result = 100f;
                }
				break;
		}

        // MEMO:火水雷耐性は今のところ小数点は必要ないことにしておきます
        result *= 100f;
		result = Mathf.Floor(result);
		result /= 100f;
		
		return result;
	}
	
	// 雷属性耐性取得(ゲーム難易度を自動取得)
	public float GetCharParam_LightRes(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetCharParam_LightRes(state, diff);
	}
	
	// 雷属性耐性取得(指定したゲーム難易度)
	public float GetCharParam_LightRes(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff) {
		int idx = GetDiffIndex(diff);
		// Identical to the fire calculation, using the lightRes column, LR_UP, the LIGHT buffs and
		// IMMUNE_LIGHT_DMG.
		float result = ParamManager.GetCharacterParam(state.id).lightRes[idx];
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
				    // 装備品等の属性耐性の加算
				    result += GameManager.AddElmRes;
				    
				    // ゲーム難易度影響
				    switch (GameManager.GameDiff) {
				        case Common.DEFINE.GAME_DIFF.EASY:
				            result += 50f;
				            break;
				        case Common.DEFINE.GAME_DIFF.NIGHTMARE:
				            result -= 40f;
				            break;
				        case Common.DEFINE.GAME_DIFF.HELL:
				            result -= 80f;
				            break;
				    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// エリート属性:雷属性耐性増加
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.LIGHT_RES_UP_LV1, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 45f;
				}
				// エリート属性:雷属性耐性増加Lv2
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.LIGHT_RES_UP_LV2, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 90f;
				}
				// エリート属性:雷属性耐性増加Lv3
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.LIGHT_RES_UP_LV3, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0) {
					result += 135f;
				}
				break;
		}

		// バトル能力値
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.LR_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_ELMRES_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY); 

		// バフ効果
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.LIGHT_RES_UP);
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.LIGHT_RES_DOWN);


		// プレイヤーは属性耐性75%で打ち止め
        if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER) {
    		if (result >= 75f) {
    			result = 75f;
    		}
        }
        
        // -100%以下には行かない
		if (result <= -100f) {
			result = -100f;
		}

		// ダメージ無効化
		switch (GetCharParam_Type(state)) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// エリート属性:雷属性無効Ⅰ
                if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_LIGHT_DMG, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
                    result = 100f;
                }
				break;
		}

        // MEMO:火水雷耐性は今のところ小数点は必要ないことにしておきます
        result *= 100f;
		result = Mathf.Floor(result);
		result /= 100f;
		
		return result;
	}

	// 最大HP取得(ゲーム難易度を自動取得)
	public int GetCharParam_MaxHP(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		Common.DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
		int playerLv = GameManager.GetPlayerLv(playerRole);
		return GetCharParam_MaxHP(state, diff, playerRole, playerLv);
	}

	// 最大HP取得(指定したゲーム難易度)
	public int GetCharParam_MaxHP(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff, Common.DEFINE.PLAYER_ROLE player_role, int player_lv) {
		// The player character adds the level table's MaxHP for the role, strength × 0.25 and
		// vitality × 1.75, and summons add their skill primary value. Enemies double for the elite
		// subtype, then apply 1.5, 1.75 and 2 for the HP flags. Hp 200 on an elite with
		// MAX_HP_TRIPLE gives 200 × 2 × 1.75 = 700, or 350 on EASY.
		Data_Character.Param charData = ParamManager.GetCharacterParam(state.id);

		int idx = GetDiffIndex(diff);
		float result = charData.hp[idx];

		switch (GetCharParam_Type(state)) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
					// プレイヤーのレベルによって上昇した最大HPから
					result += ParamManager.GetPlayerLvParam(player_lv).MaxHP[(int)player_role];
					// プレイヤーの筋力と耐久の正規化パラメーター値から上昇した分
					result += GetBaseParam_Str() * 0.25f;
					result += GetBaseParam_Vit() * 1.75f;
				} else if (IsPlayerSummon(state)) {
				    GameObject obj = GetPlayerObject();
				    switch (state.id) {
				        case Common.DEFINE.PLAYER_SUMMON_CASTER_ID: 
				            result += SkillManager.GetPrimaryValue(2007, obj);
				            break;
				        case Common.DEFINE.PLAYER_SUMMON_MELEE_ID: 
				            result += SkillManager.GetPrimaryValue(2015, obj);
				            break;
				        case Common.DEFINE.PLAYER_SUMMON_DECOY_ID: 
				            result += SkillManager.GetPrimaryValue(2022, obj);
				            break;
				    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
					result *= 2f;
				}

				// エリート属性:HP2倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MAX_HP_DOUBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 1.5f;
				}
				// エリート属性:HP3倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MAX_HP_TRIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 1.75f;
				}
				// エリート属性:HP4倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MAX_HP_QUADRUPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 2f;
				}

				// イージーモードなら、本来の0.5倍の最大HP
				if (GameManager.GameDiff == Common.DEFINE.GAME_DIFF.EASY) {
				    result *= 0.5f;
				}

				break;
		}

		// 1以下にはならない
		if (result <= 1f) {
			// Raising the result to at least 1 means a nowHP set from this value is never 0.
			result = 1f;
		}

		return (int)result;
	}

	// 最大MP取得(ゲーム難易度を自動取得)
	public int GetCharParam_MaxMP(Common.CharacterState state) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		Common.DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
		int playerLv = GameManager.GetPlayerLv(playerRole);
		return GetCharParam_MaxMP(state, diff, playerRole, playerLv);
	}

	// 最大MP取得(指定したゲーム難易度)
	public int GetCharParam_MaxMP(Common.CharacterState state, Common.DEFINE.GAME_DIFF diff, Common.DEFINE.PLAYER_ROLE player_role, int player_lv) {
		// Only the player character gets MP: the level table's MaxMP for the role, plus
		// intelligence × 0.5 and mind × 2. Enemies return 1 directly. Minions, summons and NPCs
		// end at 0 and are raised to 1.
		float result = 0f;
		switch (GetCharParam_Type(state)) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				if (IsPlayer(state)) {
					// プレイヤーのレベルによって上昇した最大MPから
					result += ParamManager.GetPlayerLvParam(player_lv).MaxMP[(int)player_role];
					// プレイヤーの知力と精神の正規化パラメーター値から上昇した分
					result += GetBaseParam_Int() * 0.5f;
					result += GetBaseParam_Mnd() * 2f;
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				// MEMO:プレイヤー以外はここに来ないので返さない
				return 1;
		}

		// 1以下にはならない
		if (result <= 1f) {
			result = 1f;
		}

		return (int)result;
	}

	// 移動速度取得(パラメータからのみ取得)
	// MEMO:走っている状態かを取りたいときは、第二引数を false にすると取れます
	public float GetCharParam_MoveSpeed(Common.CharacterState state, bool isCheckDashMode = true) {
		// Returns 0 for a missing row. Otherwise the table's moveSpeed passes through a percentage
		// property bonus, type-specific factors, a buff percentage and SLOW, then is clamped to
		// the range 0 to 6.25.
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		if (param == null) {
		    return 0f;
		}
		float result = param.moveSpeed;

		// 移動速度が%アップするバトル能力増加を見る
		float moveSpdPercentPercent = GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_PERCENT_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		moveSpdPercentPercent /= 100f;
		// MOVE_SPD_PERCENT_UP is capped at 25 percent. A total of 40 becomes 0.25 and multiplies
		// the speed by 1.25.
		if (moveSpdPercentPercent >= 0.25f) {
			moveSpdPercentPercent = 0.25f;
		}
		result *= (1f + moveSpdPercentPercent);

		// 種別ごとに増加を見ていく
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				// 走っているかどうか
				if (IsPlayer(state) && !GameManager.IsDashMode) {
                    // With isCheckDashMode false, the walking factor of 0.75 is skipped, so the
                    // caller gets the running speed even when dash mode is off.
                    if (isCheckDashMode) {  // MEMO:これは歩いて移動してるかってので使う可能性が出てくるので判定つけた
					    result *= 0.75f;
                    }
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				if (state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
					result *= 1f;
				}

				// エリート属性:移動速度2倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_DOUBLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 2f;
				}
				// エリート属性:移動速度3倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_TRIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 3f;
				}
				// エリート属性:移動速度4倍
				if (GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_QUADRUIPLE, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY) > 0f) {
					result *= 4f;
				}

				break;
		}

		// バフの増減判定
		float tmpBuffValue = 0f;
		// Buff percentages are summed as up minus down, so 20 up and 50 down give a factor of 1 -
		// 0.3 = 0.7. Worked through: base 4 × 1.25 = 5, walking × 0.75 = 3.75, × 0.7 = 2.625,
		// slowed × 0.5 = 1.3125.
		tmpBuffValue += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MOVE_SPD_PERCENT_UP);
		tmpBuffValue -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.MOVE_SPD_PERCENT_DOWN);
		tmpBuffValue /= 100f;
		result *= (tmpBuffValue + 1f);

		// 状態異常の鈍化(スロー)
		if (GetBuffValue(state, Common.DEFINE.BUFF_TYPE.SLOW) > 0f) {
			result *= 0.5f;
		}

		// 移動速度限界値
		if (result >= 6.25f) {
			result = 6.25f;
		}
		if (result <= 0f) {
			result = 0f;
		}

		return result;
	}

	// 感知可能範囲取得(パラメータからのみ取得)
	public float GetCharParam_SearchRadius(Common.CharacterState state) {
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		if (param == null) {
		    return 0f;
		}
		float result = param.searchRadius;

		return result;
	}

	// 攻撃速度取得(パラメータからのみ取得)
	public float GetCharParam_AttackSpeed(Common.CharacterState state) {
		// Players start from 0 and enemies from the table's attackSpeed. ATTACK_SPD_UP and buffs
		// then adjust the value, SLOW halves the total, and the result is clamped to the range
		// -999 to 75.
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		if (param == null) {
		    return 0f;
		}
		float result = 0f;

		// 種別ごとに増加を見ていく
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				result = param.attackSpeed;
				break;
		}

		// バトル能力増減
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.ATTACK_SPD_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		// バフ増減
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.ATK_SPD_UP);
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.ATK_SPD_DOWN);

		// 状態異常の鈍化(スロー)
		if (GetBuffValue(state, Common.DEFINE.BUFF_TYPE.SLOW) > 0f) {
			result *= 0.5f;
		}

		// 攻撃速度限界値
		if (result >= 75f) {
			result = 75f;
		}
		if (result <= -999f) {
			result = -999f;
		}

		return result;
	}

	// 詠唱速度取得(パラメータからのみ取得)
	public float GetCharParam_CastSpeed(Common.CharacterState state) {
		// Same steps as attack speed, using the table's castSpeed, CAST_SPD_UP and the CAST_SPD
		// buffs, with the same -999 to 75 range.
		Data_Character.Param param = ParamManager.GetCharacterParam(state.id);
		if (param == null) {
		    return 0f;
		}
		float result = 0f;

		// 種別ごとに増加を見ていく
		Common.DEFINE.MAPCHAR_TYPE charType = GetCharParam_Type(state);
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				result = param.castSpeed;
				break;
		}

		// バトル能力増減
		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.CAST_SPD_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		// バフ増減
		result += GetBuffValue(state, Common.DEFINE.BUFF_TYPE.CAST_SPD_UP);
		result -= GetBuffValue(state, Common.DEFINE.BUFF_TYPE.CAST_SPD_DOWN);

		// 状態異常の鈍化(スロー)
		if (GetBuffValue(state, Common.DEFINE.BUFF_TYPE.SLOW) > 0f) {
			result *= 0.5f;
		}

		// 詠唱速度限界値
		if (result >= 75f) {
			result = 75f;
		}
		if (result <= -999f) {
			result = -999f;
		}

		return result;
	}
    
    // クリティカルチャンスを取得
    public float GetCriticalChance(Common.CharacterState state) {
		// Only the player character gets the base 5 plus CRITICAL_CHANCE_UP; every other character
		// returns 0. The total is clamped to 0 to 65 and cut to two decimals.
		float result = 0f;

		// キャラ効果はプレイヤーのみ
		if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER && state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) { 
    		result += 5f;
    		// バトル能力増減
    		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.CRITICAL_CHANCE_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		}

		// クリティカルチャンス限界値
		if (result > 65f) {
		    result = 65f;
		}
		if (result < 0f) {
			result = 0f;
		}
		
        // MEMO:小数点は必要ないことにしておきます
        result *= 100f;
		result = Mathf.Floor(result);
		result /= 100f;

		return result;
    }
    
    // クリティカルダメージ割合取得
    public float GetCriticalDamagePercent(Common.CharacterState state) {
		// Only the player character gets the base 30 plus CRITICAL_DAMAGE_UP. The total is clamped
		// to 0 to 750 and cut to two decimals.
		float result = 0f;

		// キャラ効果はプレイヤーのみ
		if (state.charType == Common.DEFINE.MAPCHAR_TYPE.PLAYER && state.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
		    result += 30f;
    		// バトル能力増減
    		result += GetBattlePropertyTotalValue(state, Common.DEFINE.BATTLE_PROPERTY_TYPE.CRITICAL_DAMAGE_UP, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
		}

		// クリティカルダメージ限界値
		if (result > 750f) {
		    result = 750f;
		}
		if (result < 0f) {
			result = 0f;
		}
		
        // MEMO:小数点は必要ないことにしておきます
        result *= 100f;
		result = Mathf.Floor(result);
		result /= 100f;

		return result;
    }
	
	// 指定した敵を倒した時のプレイヤーの経験値増加量を計算する
	public float GetEnemyKilledExp(Common.CharacterState enemyState) {
	    // Reads the on-map player character's state, so the player must be present when this
	    // overload is used.
	    Common.CharacterState playerState = GetPlayerMapCharacter().LocalState;
	    return GetEnemyKilledExp(playerState, enemyState);
	}
	public float GetEnemyKilledExp(Common.CharacterState playerState, Common.CharacterState enemyState) {
		Common.DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetEnemyKilledExp(playerState, enemyState, diff);
	}
	public float GetEnemyKilledExp(Common.CharacterState playerState, Common.CharacterState enemyState, Common.DEFINE.GAME_DIFF diff) {
        // Returns the table's exp for the difficulty column, multiplied by 2.5 for elites, so exp
        // 40 gives 100. A missing enemy row yields 0.
        Data_Character.Param enemyParam = ParamManager.GetCharacterParam(enemyState.id);
        // 取得できなかったら終了
        if (enemyParam == null) {
            return 0f;
        }
        
		int idx = GetDiffIndex(diff);
		float result = enemyParam.exp[idx];
		
	    // エリートなら2.5倍
	    if (enemyState.charSubType == Common.DEFINE.MAPCHAR_SUBTYPE.ELITE) {
	        result *= 2.5f;
	    }
		
	    return result;
	}

    // エリート属性の名前を取得する
    public string GetElitePropertyName(int prop_id, Common.DEFINE.LANG_SETTING lang = Common.DEFINE.LANG_SETTING.NONE) {
        // IDから名称のパラメータを取得する
        Data_EliteBattleProperty.Param param = ParamManager.GetEliteBattlePropertyParam(prop_id);
        // 指定したIDが不正ならエラー
        if (param == null) {
            // Returns !ERROR for an unknown property id or an unhandled language. NONE resolves to
            // the configured language.
            return "!ERROR";
        }

		// 指定がないなら設定言語で固定
		if (lang == Common.DEFINE.LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

        // 名前データが入っているデータを返す
        switch (lang) {
            case Common.DEFINE.LANG_SETTING.JP:
                return param.dispName_jp;
            case Common.DEFINE.LANG_SETTING.EN:
                return param.dispName_en;
            case Common.DEFINE.LANG_SETTING.ZH_CN:
                return param.dispName_zhcn;
        }

        return "!ERROR";
    }
    
    // エリート属性をIDからバトル能力のタイプに変換する
    public Common.DEFINE.BATTLE_PROPERTY_TYPE ElitePropertyIDToBattleProperty(int prop_id) {
        // IDから名称のパラメータを取得する
        Data_EliteBattleProperty.Param param = ParamManager.GetEliteBattlePropertyParam(prop_id);
        // 指定したIDが不正ならエラー
        if (param == null) {
            // Resolves through the row's battlePropertyType string. Unknown ids and unrecognised
            // strings both give NONE.
            return Common.DEFINE.BATTLE_PROPERTY_TYPE.NONE;
        }
        
        return StringToBattleProperty(param.battlePropertyType);
    }

	// 文字列をバトル能力のタイプに変換する
	public Common.DEFINE.BATTLE_PROPERTY_TYPE StringToBattleProperty(string str) {
		// Uses an exact, case-sensitive match on each member's spelling. Null and any unlisted
		// string give NONE. A new property type needs a case here, or elite rows naming it will
		// resolve to NONE.
		Common.DEFINE.BATTLE_PROPERTY_TYPE type = Common.DEFINE.BATTLE_PROPERTY_TYPE.NONE;
		if (str == null) {
			return type;
		}


		switch (str) {
			case "STR_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.STR_UP;
				break;
			case "INT_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.INT_UP;
				break;
			case "VIT_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.VIT_UP;
				break;
			case "MND_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MND_UP;
				break;
			case "ALL_BASEPARAM_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_BASEPARAM_UP;
				break;

			case "MOVE_SPD_PERCENT_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_PERCENT_UP;
				break;
			case "CRITICAL_CHANCE_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CRITICAL_CHANCE_UP;
				break;
			case "CRITICAL_DAMAGE_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CRITICAL_DAMAGE_UP;
				break;
			case "ATTACK_SPD_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ATTACK_SPD_UP;
				break;
			case "CAST_SPD_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CAST_SPD_UP;
				break;
				
			case "MINION_ADD_SKILL": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MINION_ADD_SKILL;
				break;
            case "ADD_STATEBUFF_PHYSICS": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_PHYSICS;
				break;
            case "ADD_STATEBUFF_ARCANE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_ARCANE;
				break;
            case "ADD_STATEBUFF_FIRE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_FIRE;
				break;
            case "ADD_STATEBUFF_THUNDER": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_THUNDER;
				break;
            case "ADD_STATEBUFF_COLD": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_COLD;
				break;
				
			case "FR_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FR_UP;
				break;
			case "CR_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CR_UP;
				break;
			case "LR_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.LR_UP;
				break;
			case "ALL_ELMRES_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_ELMRES_UP;
				break;
				
			case "DRAIN_HP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.DRAIN_HP;
				break;
			case "DRAIN_MP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.DRAIN_MP;
				break;
			case "KILL_HP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.KILL_HP;
				break;
			case "KILL_MP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.KILL_MP;
				break;

			case "ADD_FIRE_DMG": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_FIRE_DMG;
				break;
			case "ADD_COLD_DMG": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_COLD_DMG;
				break;
			case "ADD_THUNDER_DMG": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ADD_THUNDER_DMG;
				break;

			case "FIRE_DMG_PERCENT_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_DMG_PERCENT_UP;
				break;
			case "COLD_DMG_PERCENT_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_DMG_PERCENT_UP;
				break;
			case "THUNDER_DMG_PERCENT_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.THUNDER_DMG_PERCENT_UP;
				break;
				
			case "MP_COST_DOWN": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MP_COST_DOWN;
				break;
				
			case "MATERIAL_MINION_DROP_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MATERIAL_MINION_DROP_UP;
				break;

			case "ALL_SKILL_LV_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ALL_SKILL_LV_UP;
				break;
			case "SKILL_MP_COST_DOWN": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_MP_COST_DOWN;
				break;
			case "SKILL_MP_COST_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_MP_COST_UP;
				break;
			case "SKILL_PRIMARY_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_PRIMARY_UP;
				break;
			case "SKILL_SECONDARY_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_SECONDARY_UP;
				break;
			case "SKILL_RECAST_DISABLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_RECAST_DISABLE;
				break;

            case "SKILL_UNLOCK": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_UNLOCK;
				break;
            case "SKILL_3WAY_SHOT": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_3WAY_SHOT;
				break;
            case "SKILL_PIERCE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_PIERCE;
				break;
            case "SKILL_ADD_BLEED": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_ADD_BLEED;
				break;
            case "SKILL_COLLIDER_UP": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_COLLIDER_UP;
				break;
            case "SKILL_ARCANE_CHANGE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_ARCANE_CHANGE;
				break;
            case "SKILL_HIT_DEF_DOWN": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SKILL_HIT_DEF_DOWN;
				break;

            case "DMG_IGNORE_DEF": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.DMG_IGNORE_DEF;
				break;
            case "IMMUNE_BUFF": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_BUFF;
				break;

            case "SUMMON_ADD_SKILL": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_ADD_SKILL;
				break;
            case "SUMMON_INVINCIBLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_INVINCIBLE;
				break;

            case "BUFF_SELF_DISABLE_DEF_DOWN": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.BUFF_SELF_DISABLE_DEF_DOWN;
				break;
            case "BUFF_SELF_REVIVE_CONTINUE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.BUFF_SELF_REVIVE_CONTINUE;
				break;
            case "GATE_TARGET_ELITE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.GATE_TARGET_ELITE;
				break;
            case "MINION_RECAST_DOWN": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MINION_RECAST_DOWN;
				break;

			case "MAX_HP_DOUBLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MAX_HP_DOUBLE;
				break;
			case "MAX_HP_TRIPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MAX_HP_TRIPLE;
				break;
			case "MAX_HP_QUADRUPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MAX_HP_QUADRUPLE;
				break;
			case "ATK_MATK_DOUBLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_DOUBLE;
				break;
			case "ATK_MATK_TRIPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_TRIPLE;
				break;
			case "ATK_MATK_QUADRUPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.ATK_MATK_QUADRUPLE;
				break;
			case "DEF_MDEF_DOUBLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_DOUBLE;
				break;
			case "DEF_MDEF_TRIPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_TRIPLE;
				break;
			case "DEF_MDEF_QUADRUPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.DEF_MDEF_QUADRUPLE;
				break;
			case "MOVE_SPD_DOUBLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_DOUBLE;
				break;
			case "MOVE_SPD_TRIPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_TRIPLE;
				break;
			case "MOVE_SPD_QUADRUIPLE": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.MOVE_SPD_QUADRUIPLE;
				break;
				
			case "FIRE_RES_UP_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_RES_UP_LV1;
				break;
			case "FIRE_RES_UP_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_RES_UP_LV2;
				break;
			case "FIRE_RES_UP_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_RES_UP_LV3;
				break;
			case "COLD_RES_UP_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_RES_UP_LV1;
				break;
			case "COLD_RES_UP_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_RES_UP_LV2;
				break;
			case "COLD_RES_UP_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_RES_UP_LV3;
				break;
			case "LIGHT_RES_UP_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.LIGHT_RES_UP_LV1;
				break;
			case "LIGHT_RES_UP_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.LIGHT_RES_UP_LV2;
				break;
			case "LIGHT_RES_UP_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.LIGHT_RES_UP_LV3;
				break;

			case "POISON_TOUCH_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.POISON_TOUCH_LV1;
				break;
			case "POISON_TOUCH_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.POISON_TOUCH_LV2;
				break;
			case "POISON_TOUCH_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.POISON_TOUCH_LV3;
				break;

			case "CURSE_TOUCH_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CURSE_TOUCH_LV1;
				break;
			case "CURSE_TOUCH_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CURSE_TOUCH_LV2;
				break;
			case "CURSE_TOUCH_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.CURSE_TOUCH_LV3;
				break;

			case "FIRE_ENCHANT_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_ENCHANT_LV1;
				break;
			case "FIRE_ENCHANT_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_ENCHANT_LV2;
				break;
			case "FIRE_ENCHANT_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FIRE_ENCHANT_LV3;
				break;
			case "COLD_ENCHANT_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_ENCHANT_LV1;
				break;
			case "COLD_ENCHANT_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_ENCHANT_LV2;
				break;
			case "COLD_ENCHANT_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.COLD_ENCHANT_LV3;
				break;
			case "FREEZE_ENCHANT_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FREEZE_ENCHANT_LV1;
				break;
			case "FREEZE_ENCHANT_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FREEZE_ENCHANT_LV2;
				break;
			case "FREEZE_ENCHANT_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.FREEZE_ENCHANT_LV3;
				break;
			case "SHOCK_ENCHANT_LV1": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SHOCK_ENCHANT_LV1;
				break;
			case "SHOCK_ENCHANT_LV2": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SHOCK_ENCHANT_LV2;
				break;
			case "SHOCK_ENCHANT_LV3": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.SHOCK_ENCHANT_LV3;
				break;
				
			case "IMMUNE_FIRE_DMG": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_FIRE_DMG;
				break;
			case "IMMUNE_COLD_DMG": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_COLD_DMG;
				break;
			case "IMMUNE_LIGHT_DMG": type = Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_LIGHT_DMG;
				break;
		}

		return type;
	}

	// キャラクターの状態からステートで特定のバトル能力の合計値のようなものを取得する
	public float GetBattlePropertyTotalValue(Common.CharacterState state, Common.DEFINE.BATTLE_PROPERTY_TYPE propertyType, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE valueType) {
		// For the player character, the value is the sum of the item affixes of the requested
		// type; other PLAYER subtypes and NPCs get 0. For enemies it is a flag: 1 if any elite
		// property resolves to the type, otherwise 0, however many match. This is why the enemy
		// stat code tests the value against 0 instead of using it as an amount.
		float result = 0f;
		Common.DEFINE.MAPCHAR_TYPE charType = state.charType;
		Common.DEFINE.MAPCHAR_SUBTYPE subType = state.charSubType;
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				// ノーマルプレイヤーはバトルプロパティを持っているのでそちらのアフィックスから取得する
				if (subType != Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL) {
					break;
				}

				result += ItemManager.BattlePropertyToAffixValueSum(propertyType, valueType);
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				foreach (int prop_id in state.elitePropertyList) {
				    Common.DEFINE.BATTLE_PROPERTY_TYPE tmpPropType = ElitePropertyIDToBattleProperty(prop_id);
				    if (tmpPropType == propertyType) {
				        result = 1f;
				        break;
				    }
				}
				break;
		}

		return result;
	}
	
	// キャラクターの状態からステートで特定のバトル能力値の一覧 を取得する
	public List<float> GetBattlePropertyValueList(Common.CharacterState state, Common.DEFINE.BATTLE_PROPERTY_TYPE propertyType, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE valueType) {
		// respリストは返却用のリスト
		List<float> result = new List<float>();

		// The player character gets one entry per affix, primary or secondary as requested, and
		// minions get an empty list. Enemies get a single 1 when any elite property matches.
		// CreatePlayerSummonState pairs a PRIMARY call with a SECONDARY call by index, so both
		// must come back in the same affix order.
		Common.DEFINE.MAPCHAR_TYPE charType = state.charType;
		Common.DEFINE.MAPCHAR_SUBTYPE subType = state.charSubType;
		switch (charType) {
			case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
				switch (subType) {
					// プレイヤー本体
					case Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL:
						// ムーブメントプロパティリストが持つアフィックスから指定したタイプの値のリストを取得する
						List<Common.Affix> affixList = ItemManager.BattlePropertyToAffixList(propertyType);
						foreach (Common.Affix affix in affixList) {
							switch (valueType) {
								case Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY:
									result.Add(affix.primaryValue);
									break;
								case Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.SECONDARY:
									result.Add(affix.secondaryValue);
									break;
							}
						}
						break;
					// プレイヤーのミニオン操作時はそちらのタイプでプロパティを持っているのがあるのでそちらを見る
					case Common.DEFINE.MAPCHAR_SUBTYPE.MINION:
						break;
				}
				break;
			case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
				foreach (int prop_id in state.elitePropertyList) {
				    Common.DEFINE.BATTLE_PROPERTY_TYPE tmpPropType = ElitePropertyIDToBattleProperty(prop_id);
				    if (tmpPropType == propertyType) {
				        result.Add(1f);
				        break;
				    }
				}
				break;
		}

		return result;
	}

	// string をバフタイプに変換する
	public Common.DEFINE.BUFF_TYPE StringToBuffType(string str) {
		// The table strings MOVE_SPD_UP and MOVE_SPD_DOWN map to the PERCENT members. Unlisted
		// strings give NONE, and so does null, since a switch on a null string matches no case.
		switch (str) {
			case "POISON": return Common.DEFINE.BUFF_TYPE.POISON;
			case "SLOW": return Common.DEFINE.BUFF_TYPE.SLOW;
			case "FROZEN": return Common.DEFINE.BUFF_TYPE.FROZEN;
			case "SHOCK": return Common.DEFINE.BUFF_TYPE.SHOCK;

			case "ATK_UP": return Common.DEFINE.BUFF_TYPE.ATK_UP;
			case "MATK_UP": return Common.DEFINE.BUFF_TYPE.MATK_UP;
			case "DEF_UP": return Common.DEFINE.BUFF_TYPE.DEF_UP;
			case "MDEF_UP": return Common.DEFINE.BUFF_TYPE.MDEF_UP;
			case "FIRE_RES_UP": return Common.DEFINE.BUFF_TYPE.FIRE_RES_UP;
			case "COLD_RES_UP": return Common.DEFINE.BUFF_TYPE.COLD_RES_UP;
			case "LIGHT_RES_UP": return Common.DEFINE.BUFF_TYPE.LIGHT_RES_UP;
			case "ATK_SPD_UP": return Common.DEFINE.BUFF_TYPE.ATK_SPD_UP;
			case "CAST_SPD_UP": return Common.DEFINE.BUFF_TYPE.CAST_SPD_UP;
			case "MOVE_SPD_UP": return Common.DEFINE.BUFF_TYPE.MOVE_SPD_PERCENT_UP;

			case "ATK_DOWN": return Common.DEFINE.BUFF_TYPE.ATK_DOWN;
			case "MATK_DOWN": return Common.DEFINE.BUFF_TYPE.MATK_DOWN;
			case "DEF_DOWN": return Common.DEFINE.BUFF_TYPE.DEF_DOWN;
			case "MDEF_DOWN": return Common.DEFINE.BUFF_TYPE.MDEF_DOWN;
			case "FIRE_RES_DOWN": return Common.DEFINE.BUFF_TYPE.FIRE_RES_DOWN;
			case "COLD_RES_DOWN": return Common.DEFINE.BUFF_TYPE.COLD_RES_DOWN;
			case "LIGHT_RES_DOWN": return Common.DEFINE.BUFF_TYPE.LIGHT_RES_DOWN;
			case "ATK_SPD_DOWN": return Common.DEFINE.BUFF_TYPE.ATK_SPD_DOWN;
			case "CAST_SPD_DOWN": return Common.DEFINE.BUFF_TYPE.CAST_SPD_DOWN;
			case "MOVE_SPD_DOWN": return Common.DEFINE.BUFF_TYPE.MOVE_SPD_PERCENT_DOWN;

			case "BLEED": return Common.DEFINE.BUFF_TYPE.BLEED;
			case "STUN": return Common.DEFINE.BUFF_TYPE.STUN;
			case "MARKING": return Common.DEFINE.BUFF_TYPE.MARKING;

			case "ENCHANT_FIRE": return Common.DEFINE.BUFF_TYPE.ENCHANT_FIRE;
			case "ENCHANT_COLD": return Common.DEFINE.BUFF_TYPE.ENCHANT_COLD;
			case "ENCHANT_THUNDER": return Common.DEFINE.BUFF_TYPE.ENCHANT_THUNDER;
			case "PARRY": return Common.DEFINE.BUFF_TYPE.PARRY;
			
			case "AREA_ATTACK": return Common.DEFINE.BUFF_TYPE.AREA_ATTACK;
			
			case "INVINCIBLE": return Common.DEFINE.BUFF_TYPE.INVINCIBLE;
			
			case "DMG_PERCENT_UP": return Common.DEFINE.BUFF_TYPE.DMG_PERCENT_UP;
			
			case "GATE_TRAVEL_ROCK": return Common.DEFINE.BUFF_TYPE.GATE_TRAVEL_ROCK;

		    case "HEAT_SHIELD": return Common.DEFINE.BUFF_TYPE.HEAT_SHIELD;
		    
		    case "ENERGY_ARMOR": return Common.DEFINE.BUFF_TYPE.ENERGY_ARMOR;
		    
		    case "FIRE_REVIVE": return Common.DEFINE.BUFF_TYPE.FIRE_REVIVE;
		    
		    case "CURSE": return Common.DEFINE.BUFF_TYPE.CURSE;
		}

		return Common.DEFINE.BUFF_TYPE.NONE;
	}

	// 指定したキャラクターオブジェクトにバフを付与する
	public void AddBuff(ref MapCharacter mapCharacter, int buff_id, float value, float time = Common.DEFINE.DEFAULT_INVALID_VALUE) {
		// バフのパラメータを取得する、万が一取得できなかったら終了
		Data_Buff.Param buffParam = ParamManager.GetBuffParam(buff_id);
		if (buffParam == null) {
           return;
        }
        
        // すでにバフの最大数を保有していたら終了
        Common.CharacterState charaState = mapCharacter.LocalState;
        if (charaState.buffStateList.Count >= 38) {
            return;
        }
        
        // プレイヤーに大ジャンプの効果は入らないので効果時間増加させない
        charaState = mapCharacter.LocalState;
        if (charaState.id == 8000 && buff_id == 0) {
            return;
        }
        
        // 効果なしのバフ効果を持っていたらかからないようにする
        List<float> immuneBuff = GetBattlePropertyValueList(mapCharacter.LocalState, Common.DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_BUFF, Common.DEFINE.BATTLE_PROPERTY_VALUE_TYPE.SECONDARY);
        foreach (float buff in immuneBuff) {
            int tmpBuffID = (int)buff;
            if (tmpBuffID == buff_id) {
                return;
            }
        }

		// 効果時間が空欄の場合はデフォルト値を見る
		if (time == Common.DEFINE.DEFAULT_INVALID_VALUE) {
			time = buffParam.defaultTime;
		}

		// すでに同じものがないかチェック(重複チェックができる場合は違うやつ)
		for (int i = 0; i < mapCharacter.LocalState.buffStateList.Count; i++) {
			Common.CharacterState state = mapCharacter.LocalState;
			Common.BuffState buff = state.buffStateList[i];
			if (buff.buff_id == buff_id && !buffParam.isDuplicate) {
				// 効果時間を上書きできるなら上書きする
				if (buffParam.isOverWrite) {
					buff.remainingTime = time;
  					Common.CharacterState tmpCharState = mapCharacter.LocalState;
  					tmpCharState.buffStateList[i] = buff;
				}

				return;
			}
		}

		// 生きている時のみバフをかける
		if (mapCharacter.LocalState.nowHP <= 0) {
			return;
		}

		// ステートに代入する
		Common.BuffState buffState = new Common.BuffState();
		buffState.buff_id = buff_id;
		buffState.buff_type = StringToBuffType(buffParam.type);
		buffState.remainingTime = time;
		buffState.startTime = time;
		buffState.nowIntervalTime = buffParam.intervalTime;
		buffState.intervalTime = buffParam.intervalTime;
		buffState.value = value;
		buffState.effect_id = buffParam.effect_id;

		// 付与と同時にエフェクトを再生する
		PlayBuffEffect(buffParam.effect_id, mapCharacter);
        // Appending only after PlayBuffEffect matters. That method skips the effect when any
        // listed buff already has this effect_id, so adding first would make the new buff suppress
        // its own effect.
        mapCharacter.LocalState.buffStateList.Add(buffState);

		// プレイヤーなら付与通知を出す
		if (IsPlayer(mapCharacter.LocalState)) {
			// The language setting selects the announcement array. Element 0 follows UI text 4030,
			// and when element 1 is not NONE, the value is inserted between the two using the
			// format 0.##, so 12.5 prints as 12.5 and 3 prints as 3. An element 0 of NONE, or an
			// unhandled language, sends nothing.
			string[] announces = null;
			switch (ConfigManager.Language) {
				case Common.DEFINE.LANG_SETTING.JP:
					announces = buffParam.announce_jp;
					break;
				case Common.DEFINE.LANG_SETTING.EN:
					announces = buffParam.announce_en;
					break;
				case Common.DEFINE.LANG_SETTING.ZH_CN:
					announces = buffParam.announce_zhcn;
					break;
			}
			// 無効な値なら通知を出さない
			if (announces != null) {
				string announceMes = "NONE";
				if (announces[0] != "NONE") {
					announceMes = UIManager.GetUIText(4030);
					announceMes += announces[0];
					if (announces[1] != "NONE") {
						announceMes += value.ToString("0.##");
						announceMes += announces[1];
					}
				}
				if (announceMes != "NONE") {
					UIManager.SendAnnounce(announceMes, Color.white);
				}
			}
		}
	}
	
	// このキャラクターが持っているバフ効果に応じて、バフ効果エフェクトがあるなら読み込む
	public void LoadBuffEffect(MapCharacter mapCharacter) {
	    // このキャラクターに、この関数でロードしたエフェクトをつけたキャラが
	    // またこの関数を呼ぶと、同じエフェクトがもう1枚つくので
	    // 2回ループはしない
	    
	    // ひとまずすでにロード済みのエフェクトIDリストを作る
	    List<int> tmpEffectIDList = new List<int>();
	    
		// Starts one effect for each distinct effect_id among the character's buffs, tracked in
		// tmpEffectIDList, so two buffs sharing an effect get a single instance. Each effect sits
		// at the shadow's local y and is scaled by GetEffectScale, the same placement
		// PlayBuffEffect uses.
		for (int i = 0; i < mapCharacter.LocalState.buffStateList.Count; i++) {
			Common.CharacterState state = mapCharacter.LocalState;
			Common.BuffState buff = state.buffStateList[i];
            int buff_id = buff.buff_id;
		        
		    // アニメーション効果があるかどうか
		    Data_Buff.Param buffParam = ParamManager.GetBuffParam(buff_id);
		    int effect_id = buffParam.effect_id;
            
            // 登録リストに入っているか検索する
            bool isRegisterd = false;
            foreach (int effectID in tmpEffectIDList) {
                if (effect_id == effectID) {
                    isRegisterd = true;
                    break;
                }
            }
            
            // ロード済みなら何もしない
            if (isRegisterd) {
                continue;
            }
            
            // アニメーションオブジェクト座標はHP表示より下にしたい
            Vector2 animPos = Vector2.zero;
            animPos.y += mapCharacter._CharShadow.transform.localPosition.y;
            
            Vector3 effectScale = GetEffectScale(mapCharacter.LocalState);
		    
		    // ロードを開始する
		    StartCoroutine(BattleEffectManager.PlayEffect(effect_id, animPos, effectScale, mapCharacter.gameObject));
		    
		    // 登録リストに追加する
		    tmpEffectIDList.Add(effect_id);
		}
	}
	
	// バフ効果エフェクトがあるなら再生する
	public void PlayBuffEffect(int effect_id, MapCharacter mapCharacter) {
	    // 無効な値なら何もしない
	    if (effect_id == Common.DEFINE.DEFAULT_INVALID_VALUE) {
	        return;
	    }
	    
        // すでに同じエフェクトエフェクトついていないかチェックする
        bool isOverlap = false;
	    // のちのチェック関数で、バフ追加前に読んでしまっていた時のため、
	    // ここで、同じバフ効果をもつエフェクトを持っているかどうかをチェックしておく
		foreach (Common.BuffState _buff in mapCharacter.LocalState.buffStateList) {
		    if (_buff.effect_id == effect_id) {
		        isOverlap = true;
		        break;
		    }
		}
	    if (isOverlap) {
	        return;
	    }
	    
	    // アニメーションを作成する
		int id = effect_id;
		Vector2 pos = Vector2.zero;
		pos.y += mapCharacter._CharShadow.transform.localPosition.y;  // エフェクト座標はHP表示より下にしたい
		Vector3 effectScale = GetEffectScale(mapCharacter.LocalState);
		StartCoroutine(BattleEffectManager.PlayEffect(id, pos, effectScale, mapCharacter.gameObject));
	}

	// バフを切る
	public void RemoveBuff(ref MapCharacter mapCharacter, int index) {
		// インデックスが、バフステートリストの最大数を超えていないかチェックする
		if (index >= mapCharacter.LocalState.buffStateList.Count) {
			// Indexes at or past the end of the list are ignored. When a FROZEN buff ends, effect
			// 4021 is started at the character's world position, without the character's
			// GameObject being passed.
			return;
		}

		// 対象のバフ状態を取得する
		Common.CharacterState state = mapCharacter.LocalState;
		Common.BuffState buff = state.buffStateList[index];

		// 種別ごとにエフェクト生成を行う
		switch (buff.buff_type) {
			case Common.DEFINE.BUFF_TYPE.FROZEN:
  				Vector2 pos = mapCharacter.transform.position;
  				pos.y += mapCharacter._CharShadow.transform.localPosition.y;  // エフェクト座標はHP表示より下にしたい
				Vector2 effectScale = GetEffectScale(mapCharacter.LocalState);
				StartCoroutine(BattleEffectManager.PlayEffect(4021, pos, effectScale));
				break;
		}
		
		// 効果エフェクトがあるなら消しておく
		if (buff.effect_id != Common.DEFINE.DEFAULT_INVALID_VALUE) {
		    // 同じエフェクトは複数重複していない場合のみとりのぞく
		    // 名前が同じバフが複数はいるとき用
		    bool isOverlap = false;
		    // Any other buff in the list with the same effect_id keeps the visual alive. The
		    // attached effect objects are destroyed only when the buff being removed is the last
		    // holder of that effect.
		    for (int i = 0; i < mapCharacter.LocalState.buffStateList.Count; i++) {
		        Common.CharacterState _state = mapCharacter.LocalState;
		        Common.BuffState _buff = _state.buffStateList[i];
		        if (i == index) {
		            continue;
		        }
		        if (_buff.effect_id == buff.effect_id) {
		            isOverlap = true;
		            break;
		        }
		    }
		    
		    // 重複していないなら取り除く
		    if (!isOverlap) {
		        // Destroys every active BattleEffect in the character's hierarchy whose Param.id
		        // equals the effect id, including multiple copies.
		        BattleEffect[] effects = mapCharacter.GetComponentsInChildren<BattleEffect>();
		        foreach (BattleEffect _effect in effects) {
		            if (_effect.Param.id == buff.effect_id) {
		                Destroy(_effect.gameObject);
		            }
		        }
		    }
		}

		// ステートから削除する
		mapCharacter.LocalState.buffStateList.RemoveAt(index);
	}

	// バフのIDが一致するものを取り除く
	public void RemoveBuffReferenceID(ref MapCharacter mapCharacter, int buff_id) {
		// Walks backwards so that RemoveAt inside RemoveBuff does not shift entries not yet
		// checked. Every entry with the id is removed, and each removal runs the FROZEN and effect
		// cleanup.
		for (int i = mapCharacter.LocalState.buffStateList.Count - 1; i >= 0; i--) {
			if (buff_id == mapCharacter.LocalState.buffStateList[i].buff_id) {
				RemoveBuff(ref mapCharacter, i);
			}
		}
	}

	// 全てのバフを取り除く
	public void RemoveAllBuff(ref MapCharacter mapCharacter) {
		// Also walks backwards. Because the list shrinks from the end, the sharing check in
		// RemoveBuff still sees the remaining buffs, so a shared effect is destroyed when its last
		// holder goes.
		for (int i = mapCharacter.LocalState.buffStateList.Count -1; i >= 0; i--) {
			RemoveBuff(ref mapCharacter, i);
		}
	}

	// 特定タイプのバフの値を全て合計したものを取得する
	public float GetBuffValue(MapCharacter mapCharacter, Common.DEFINE.BUFF_TYPE buffType) {
		Common.CharacterState state = mapCharacter.LocalState;
		return GetBuffValue(state, buffType);
	}

	// 特定タイプのバフの値を全て合計したものを取得する
	public float GetBuffValue(Common.CharacterState charState, Common.DEFINE.BUFF_TYPE buffType) {
		// Sums value over every entry of the type, so stacked buffs add up: two ATK_UP buffs of 10
		// and 15 give 25. The result is 0 when nothing matches.
		float result = 0f;

		foreach (Common.BuffState buff in charState.buffStateList) {
			if (buff.buff_type == buffType) {
				result += buff.value;
			}
		}

		return result;
	}

	// 特定タイプのバフの個数を取得する
	public int GetBuffCount(Common.CharacterState charState, Common.DEFINE.BUFF_TYPE buffType) {
		// Counts entries of the type regardless of their values.
		int result = 0;

		foreach (Common.BuffState buff in charState.buffStateList) {
			if (buff.buff_type == buffType) {
				result++;
			}
		}

		return result;
	}

	// 指定したバフIDのアイコン画像を取得する
	public Sprite GetBuffIconSprite(int buff_id) {
        // Finds the entry that LoadSprite made for the row's icon_path and returns the sprite in
        // it named icon_spriteName. Returns null when the row, the path entry or the sprite name
        // is missing, and it depends on LoadSprite having run in Start.
        Data_Buff.Param buffParam = ParamManager.GetBuffParam(buff_id);
        if (buffParam == null) {
            return null;
        }
        
        Sprite resSprite = null;
        foreach (BuffIconSprite _buffSprites in m_BuffIconSpriteList) {
            if (_buffSprites.filePath == buffParam.icon_path) {
                resSprite = System.Array.Find(_buffSprites.sprites, (Sprite _sprite) => {
                    return _sprite.name.Equals(buffParam.icon_spriteName);
                });
                break;
            }
        }
		
		return resSprite;
	}
	
	// バフ名称を取得する
	public string GetBuffName(int buff_id, Common.DEFINE.LANG_SETTING lang = Common.DEFINE.LANG_SETTING.NONE) {
		// Returns !ERROR for a missing row; otherwise resolves NONE to the configured language and
		// forwards the row.
		Data_Buff.Param param = ParamManager.GetBuffParam(buff_id);
		if (param == null) {
			return "!ERROR";
		}

		if (lang == Common.DEFINE.LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

		return GetBuffName(param, lang);
	}
	
	// バフ名称を取得する
	public string GetBuffName(Data_Buff.Param buffParam, Common.DEFINE.LANG_SETTING lang = Common.DEFINE.LANG_SETTING.NONE) {
		// Returns !ERROR for an unhandled language.
		if (lang == Common.DEFINE.LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

		string result = "!ERROR";
		switch (lang) {
			case Common.DEFINE.LANG_SETTING.JP:
				result = buffParam.name_jp;
				break;
			case Common.DEFINE.LANG_SETTING.EN:
				result = buffParam.name_en;
				break;
			case Common.DEFINE.LANG_SETTING.ZH_CN:
				result = buffParam.name_zhcn;
				break;
		}

		return result;
	}

	// バフの持続時間を取得する
	public float GetBuffTime(int buff_id) {
		// Returns 0 for a missing row; otherwise the row's defaultTime.
		Data_Buff.Param buffParam = ParamManager.GetBuffParam(buff_id);
		if (buffParam == null) {
	        return 0;
		}
		return GetBuffTime(buffParam);
	}
	
	// バフの持続時間を取得する
	public float GetBuffTime(Data_Buff.Param buffParam) {
		float result = buffParam.defaultTime;

		return result;
	}

	// スプライトをバフタイプで見分ける用の構造体
	[System.Serializable]
	public struct BuffIconSprite
	{
		/// <summary>
		/// Holds one entry per icon sheet path, with every sprite loaded from it. The list field is
		/// serialized, so entries set in the inspector are treated by LoadSprite as already loaded.
		/// </summary>
		public Sprite[] sprites;
		public string filePath;
	}
	
}
