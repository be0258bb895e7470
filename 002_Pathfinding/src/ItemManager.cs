/*
 * Creates, stores and describes the game's items, and spawns the item drops on the map. It lives
 * as one persistent component. Start caches icon, rarity-background and state sprites from
 * Resources and then builds the shop stock. New items are built as ItemState values through
 * CreateItem. CreateShopList, JudgeEnemyDropItem and MakeMinion all end there after rolling level,
 * rarity, high-grade id and affixes from the parameter tables read through ParamManager. Drops
 * become MapItemState records, and their prefabs are spawned under the scene object named by
 * MAPITEM_PARENT_OBJ_NAME, which the save, destroy and lookup methods scan. The remaining methods
 * derive prices, names, description strings and equipped-affix totals from those states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Common;

/// <summary>
/// Singleton component: Awake compares itself with
/// SingletonMonoBehaviour&lt;ItemManager&gt;.Instance, so only the registered instance survives,
/// and it is carried across scene loads.
/// </summary>
public class ItemManager : SingletonMonoBehaviour<ItemManager>
{
	//==================================================
	// Define
	public const string MAPITEM_PARENT_OBJ_NAME		= "MapItems";		// MapItemの親オブジェクト名

	//==================================================
	// Define (private)
	private const string RESOURCE_PATH_RARITY_BG	= "Textures/Item/Item_BG";			// アイテムレアリティ背景リソースパス
	/// <summary>
	/// Resource path for the sheet holding the unidentified and broken state icons; LoadSprites
	/// loads every sprite under it into m_StateSprite.
	/// </summary>
	private const string RESOURCE_PATH_STATE_ICON	= "Textures/Item/Item99";			// アイテム状態アイコンリソースパス
	/// <summary>
	/// The rarity background sprite names are matched against Sprite.name in GetRarityBGSprite, one
	/// name per rarity value.
	/// </summary>
	private const string SPRITE_NAME_RARITY_BG_COMMON	= "Item_BG_0";					// アイテムレアリティ背景スプライト名(コモン)
	private const string SPRITE_NAME_RARITY_BG_MAGIC	= "Item_BG_1";					// アイテムレアリティ背景スプライト名(マジック)
	private const string SPRITE_NAME_RARITY_BG_EPIC		= "Item_BG_2";					// アイテムレアリティ背景スプライト名(エピック)
	private const string SPRITE_NAME_RARITY_BG_LEGEND	= "Item_BG_3";					// アイテムレアリティ背景スプライト名(レジェンド)
	private const string SPRITE_NAME_RARITY_BG_SET		= "Item_BG_4";					// アイテムレアリティ背景スプライト名(セット)
	/// <summary>
	/// SetStateIconToUIImage uses these two state sprite names. The unidentified icon wins over the
	/// broken one when both apply.
	/// </summary>
	private const string SPRITE_NAME_STATE_UNIDENT	= "Item99_0";						// アイテム状態スプライト名(未鑑定)
	private const string SPRITE_NAME_STATE_BROKEN	= "Item99_1";						// アイテム状態スプライト名(破損

	//==================================================
	// Member
	private GameManager GameManager = null;
	/// <summary>
	/// These manager references, like the GameManager one, stay null until Start runs. Any public
	/// method that reaches a manager before then would dereference null.
	/// </summary>
	private ParamManager ParamManager = null;
	private ConfigManager ConfigManager = null;
	private UIManager UIManager = null;
	private CharacterManager CharacterManager = null;
	private BattleEffectManager BattleEffectManager = null;
	private MapManager MapManager = null;
	private SkillManager SkillManager = null;

	/// <summary>
	/// Set to false when CreateShopList starts and to true once the shop list is fully built;
	/// callers read it through IsEndCreateShopItems.
	/// </summary>
	private bool m_IsEndCreateShopItems = false;

	//==================================================
	// アイコンスプライト構造体
	[System.Serializable]
	public struct ItemSprite
	{
		/// <summary>
		/// sprites holds every sprite loaded from one Resources path. filePath is that path, and it
		/// serves as the cache key in LoadSprites and the lookup key in GetIconSprite.
		/// </summary>
		public Sprite[] sprites;
		public string filePath;
	}

	//==================================================
	// SerializeField

	[SerializeField]
	private List<ItemSprite> m_IconSprites;			// アイテムアイコン

	/// <summary>
	/// LoadSprites overwrites this field, and m_StateSprite below, whatever the inspector assigned.
	/// </summary>
	[SerializeField]
	private ItemSprite m_RarityBGSprite;			// アイテムレアリティ背景

	[SerializeField]
	private ItemSprite m_StateSprite;				// アイテム状態

	/// <summary>
	/// CreateShopList replaces this list with a new instance, so a reference to the old list taken
	/// earlier no longer sees the shop stock.
	/// </summary>
	[SerializeField]
	private List<ItemState> m_ShopItemStateList;	// 商店アイテムリスト

	//==================================================
	// プロパティ

	/// <summary>
	/// アイテムリスト生成終了判定
	/// </summary>
	public bool IsEndCreateShopItems { get { return m_IsEndCreateShopItems; } }

	/// <summary>
	/// 商店アイテムリスト
	/// </summary>
	public List<ItemState>	ShopItemStateList { get { return m_ShopItemStateList; } }


	//==================================================
	// Awake/Start処理

	/// <summary>
	/// Awake処理
	/// </summary>
	public void Awake()
	{
		// A duplicate instance destroys its whole GameObject, not just this component, and returns
		// before the DontDestroyOnLoad call.
		if(this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		// Only the registered instance reaches this point and is kept alive across scene changes.
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Start処理
	/// </summary>
	private void Start()
	{
		// オブジェクト取得
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		// The manager lookups must come before LoadSprites and CreateShopList, because both read
		// ParamManager and the shop build also reads GameManager difficulty and flags.
		ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
		MapManager = SingletonMonoBehaviour<MapManager>.Instance;
		SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;

		// アイテムスプライト読込み
		LoadSprites();
		// 商店アイテムリスト生成
		CreateShopList();
	}

	//==================================================
	// Update処理
	private void Update()
	{
		
	}

	//==================================================
	// スプライト読込み

	/// <summary>
	/// スプライト読込み
	/// </summary>
	public void LoadSprites()
	{
		// アイテムデータ取得
		Data_Item itemData = ParamManager.GetItemData();

		// アイコンスプライトを読み込む
		foreach(Data_Item.Param param in itemData.sheets[0].list)
		{
			// Each item row's icon_path is loaded at most once. Rows sharing a path reuse the
			// entry already in m_IconSprites, including entries set in the inspector.
			ItemSprite item;
			item.sprites = null;
			item.filePath = null;

			// ine becomes true when an entry with the same filePath is already cached, and the row
			// is then skipped.
			bool ine = false;
			foreach(ItemSprite sprite in m_IconSprites)
			{
				if(sprite.filePath == param.icon_path)
				{
					ine = true;
					break;
				}
			}
			
			if(ine)
			{
				continue;
			}

			// Resources.LoadAll returns every sprite stored at the path, for example each slice of
			// a sprite sheet. GetIconSprite later picks one of them by name.
			item.sprites = Resources.LoadAll<Sprite>(param.icon_path);
			item.filePath = param.icon_path;
			m_IconSprites.Add(item);
		}

		// アイテムレアリティ背景スプライトを読込む
		ItemSprite rarityItem;
		// The rarity backgrounds and state icons each come from one fixed path and replace the
		// previous value. Calling LoadSprites again reloads them but adds no duplicate icon
		// entries.
		rarityItem.sprites = Resources.LoadAll<Sprite>(RESOURCE_PATH_RARITY_BG);
		rarityItem.filePath = RESOURCE_PATH_RARITY_BG;
		m_RarityBGSprite = rarityItem;

		// アイテム状態スプライトを読込む
		ItemSprite stateItem;
		stateItem.sprites = Resources.LoadAll<Sprite>(RESOURCE_PATH_STATE_ICON);
		stateItem.filePath = RESOURCE_PATH_STATE_ICON;
		m_StateSprite = stateItem;
	}

	//==================================================
	// 商店アイテム

	/// <summary>
	/// 商店アイテム状態リスト生成
	/// </summary>
	public void CreateShopList()
	{
		// 生成終了判定初期化
		m_IsEndCreateShopItems = false;

		// 商店アイテム初期化
		m_ShopItemStateList = new List<Common.ItemState>();
		
		// アイテムデータ取得
		Data_Item.Sheet itemSheet = ParamManager.GetItemData().sheets[0];

		// フラグチェック
		foreach(Data_Item.Param param in itemSheet.list)
		{
			// 商店に並ぶアイテムじゃなければ次へ
			if(param.isShop == false)
			{
				// Rows not flagged isShop are never stocked.
				continue;
			}

			// 商店フラグチェック
			if(GameManager.GameDiff == DEFINE.GAME_DIFF.EASY || GameManager.GameDiff == DEFINE.GAME_DIFF.NORMAL)
			{
				// Only EASY and NORMAL check an unlock flag; on any other difficulty every isShop
				// row is stocked. A shopOpenFlagIdx of -1 means no flag is needed. Otherwise a
				// probe state with state true is compared, so the row is stocked only when
				// GameManager.CompareFlagState reports that scenario flag as set.
				if(param.shopOpenFlagIdx != -1)
				{
					ScenarioFlagState tempFlagState = new ScenarioFlagState();
					tempFlagState.idx = param.shopOpenFlagIdx;
					tempFlagState.state = true;
					bool rc = GameManager.CompareFlagState(tempFlagState);
					if(rc == false)
					{
						continue;
					}
				}
			}

			// アイテム生成
			ItemState item = CreateItem(param.id);
			// Shop stock is put in the identified state before it is listed.
			item.isUnidentified = false;

			// 商店アイテムリストへ追加
			m_ShopItemStateList.Add(item);
		}

		// 生成終了判定
		m_IsEndCreateShopItems = true;
	}

	//==================================================
	// アイテム生成

	/// <summary>
	/// アイテム状態構造体生成
	/// </summary>
	/// <param name="item_id"></param>
	public ItemState CreateItem(int item_id)
	{
		// アイテムデータ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		// An id missing from the item table yields a freshly constructed ItemState; no field is
		// filled by this method.
		if(param == null)
		{
			return new ItemState();
		}

		// The base item uses the row's minItemLv as its level and CalcItemValue at that level. It
		// is COMMON unless the row fixes defaultRarity, with a stack of 1, identified, with no
		// affixes and no high-grade id.
		int item_lv = param.minItemLv;
		int value = CalcItemValue(item_id, item_lv);
		DEFINE.ITEM_RARITY rarity = DEFINE.ITEM_RARITY.COMMON;
		int stackCount = 1;
		bool isUnidentified = false;
		int minDurability = param.minDurability;
		int maxDurability = param.maxDurability;
		List<Common.Affix> affixList = new List<Common.Affix>();

		// ランダムアイテム生成
		int highGrade_id = -1;

		// アイテムの状態を構造体にデータを書き込む
		return CreateItem(item_id, item_lv, value, rarity, stackCount, minDurability, maxDurability, isUnidentified, affixList, highGrade_id);
	}

	/// <summary>
	/// アイテム状態構造体生成
	/// </summary>
	/// <param name="item_id"></param>
	/// <param name="item_lv"></param>
	/// <param name="value"></param>
	/// <param name="rarity"></param>
	/// <param name="stackCount"></param>
	/// <param name="minDurability"></param>
	/// <param name="maxDurability"></param>
	/// <param name="isUnidentified"></param>
	/// <param name="affixList"></param>
	public ItemState CreateItem(int item_id, int item_lv, int value, DEFINE.ITEM_RARITY rarity, int stackCount, int minDurability, int maxDurability, bool isUnidentified, List<Common.Affix> affixList, int highGrade_id = -1)
	{
		// アイテムデータ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);

		// アイテムの状態を構造体にデータを書き込む
		ItemState state = new ItemState();
		// The item row is read without a null check, so item_id must exist in the item table.
		// Durability and seed are rolled here, so two calls with identical arguments still produce
		// different items.
		state.item_id = item_id;
		state.item_lv = item_lv;
		state.value = value;

		// ここでランダムとは違う場合に切り替えを行う idの0では、判定の仕方が違うので確定しないと大変なことになる
		if(param.defaultRarity == -1)
		{
			// A defaultRarity of -1 keeps the caller's rarity. Any other value is cast to
			// ITEM_RARITY and overrides the argument, even when the caller rolled a higher one.
			state.rarity = rarity;
		}
		else
		{
			state.rarity = (DEFINE.ITEM_RARITY)param.defaultRarity;
		}		
		state.stackCount = stackCount;
		// The int Random.Range excludes its upper bound, so the +1 makes maxDurability inclusive:
		// min 20 and max 30 give 20..30. The item then starts at full durability.
		state.maxDurability = Random.Range(minDurability, maxDurability + 1);
		state.nowDurability = state.maxDurability;
		state.isUnidentified = isUnidentified;
		state.affixList = affixList;
		state.highGrade_id = highGrade_id;
		// seedValue falls in 0..99,999,999. IsSameItems and the spawned object's name rely on it
		// to tell apart items with equal id and level.
		state.seedValue = Random.Range(0, 100000000);
		// editCount starts at zero; GetEditMaterialCost derives the upgrade material cost from it.
		state.editCount = 0;

		return state;
	}

	/// <summary>
	/// マップアイテム状態構造体生成
	/// </summary>
	/// <param name="baseState"></param>
	/// <param name="map_id"></param>
	/// <param name="pos"></param>
	/// <returns></returns>
	public MapItemState CreateMapItemState(ItemState baseState, int map_id, Vector2 pos)
	{
		// Pairs the item with a map id and a position, and starts timer at 300.0f. The same
		// ItemState value is placed in the record.
		MapItemState mapItemState = new MapItemState()
		{
			item = baseState,
			map_id = map_id,
			pos_x = pos.x,
			pos_y = pos.y,
			timer = 300.0f,
		};

		return mapItemState;
	}

	//==================================================
	// マップアイテム表示

	/// <summary>
	/// マップアイテム読込み
	/// </summary>
	/// <param name="state"></param>
	public void LoadMapItem(MapItemState state, float force, bool isAdv = false)
	{
		// Starts the spawn as its own coroutine, so the caller does not wait. JudgeEnemyDropItem
		// instead yields _LoadMapItem directly, so it waits for each spawn.
		StartCoroutine(_LoadMapItem(state, force, isAdv));
	}
	private IEnumerator _LoadMapItem(MapItemState state, float force, bool isAdv = false)
	{
		// 親オブジェクト検索
		GameObject parentObj = GameObject.Find(MAPITEM_PARENT_OBJ_NAME);
		// With no parent object in the scene, the coroutine ends silently and nothing is spawned.
		if(parentObj == null)
		{
			yield break;
		}

		// アイテムのマップオブジェクト生成
		string prefabPath = "Prefabs/MapItem_Base";
		// The prefab is loaded asynchronously on every call, and the loop checks once per end of
		// frame until the request completes.
		ResourceRequest resReq = Resources.LoadAsync(prefabPath);
		while(resReq.isDone == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// The instance is parented under the MapItems object so that SaveMapItems,
		// DestroyMapItems, GetMapItemPos and IsExistMapItem find it through
		// GetComponentsInChildren.
		GameObject mapItemObj = Instantiate(resReq.asset) as GameObject;
		mapItemObj.transform.parent = parentObj.transform;
		if(isAdv == true)
		{
			// The AdvMapItem tag keeps the object out of SaveMapItems and lets
			// DestroyMapItems("AdvMapItem") remove only these objects.
			mapItemObj.tag = "AdvMapItem";
		}

		// 初期化待ち
		MapItem mapItem = mapItemObj.GetComponent<MapItem>();
		// LoadItem is started only after the MapItem component reports IsEndInit, one frame check
		// at a time.
		while(mapItem.IsEndInit == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// アイテム読込み
		yield return StartCoroutine(mapItem.LoadItem(state, force));

		// The object is renamed only after loading finishes, as MapItem_<item_id>_<seedValue>; for
		// example, id 12 with seed 345 becomes MapItem_12_345.
		mapItemObj.name = "MapItem_" + state.item.item_id + "_" + state.item.seedValue;
	}

	//==================================================
	// ドロップアイテム判定処理

	/// <summary>
	/// エネミー撃破時ドロップ処理
	/// </summary>
	/// <param name="enemyState"></param>
	/// <param name="isBossEnemy"></param>
	public IEnumerator JudgeEnemyDropItem(CharacterState enemyState, bool isBossEnemy)
	{
		// Runs only when driven as a coroutine. The map level is read before the checks below, and
		// GetMapLvParam later needs it to be a known level.
		int map_id = enemyState.map_id;
		int map_lv = MapManager.GetMapLv(map_id);

		//エネミー以外は、処理をスキップする
		if(enemyState.charType != DEFINE.MAPCHAR_TYPE.ENEMY)
		{
			// Only ENEMY characters drop anything; any other character type ends the coroutine at
			// once.
			yield break;
		}

		// データ取得
		Data_Character.Param charParam = ParamManager.GetCharacterParam(enemyState.id);
		// A missing character, map or map-level row ends the coroutine with no drop at all.
		if(charParam == null)
		{
			yield break;
		}

		Data_Map.Param mapParam = ParamManager.GetMapParam(map_id);
		if(mapParam == null)
		{
			yield break;
		}

		Data_MapLv.Param mapLvParam = ParamManager.GetMapLvParam(map_lv);
		if(mapLvParam == null)
		{
			yield break;
		}

		//=====================================
		// ユニークドロップアイテムがある敵は、その処理を行う。
		int index = 0;
		// unuqueDrop_id is read in parallel with unuqueDrop_Probability by index. index must
		// advance on every path, including -1 slots and skipped coins, or the probabilities shift
		// onto the wrong items.
		foreach(int item_id in charParam.unuqueDrop_id)
		{
			//ミニオンマスターのモンスターは、unuqueドロップを行わない
			if(enemyState.id == 1500 && enemyState.charSubType == DEFINE.MAPCHAR_SUBTYPE.MINION)
			{
				// An enemy with id 1500 spawned with the MINION subtype skips every unique drop,
				// but it still reaches the gem drop section below.
				break;
			}

			if(item_id != -1)
			{
				// 銀貨特例処理
				const int SILVER_COIN_ITEM_ID = 8001;
				bool isExist = IsExistMapItem(SILVER_COIN_ITEM_ID);
				// At most one SILVER_COIN_ITEM_ID object may lie on the map at a time, and
				// IsExistMapItem rescans the scene for it on every slot. index is bumped before
				// continue to keep the arrays aligned.
				if(item_id == SILVER_COIN_ITEM_ID && isExist == true)
				{
					index++;
					continue;	//すでに一つ銀貨の魂が存在していたら、それ以上は生成しない
				}

				//ミニオン用素材所持率増加判定
				float addItemParamDropProb = 0;
				CharacterState playerState = GameManager.GetPlayerState();
				// For MATERIAL_MINION items, the player's MATERIAL_MINION_DROP_UP primary total is
				// added to the chance as percentage points.
				if(GetItemType(item_id) == DEFINE.ITEM_TYPE.MATERIAL_MINION)
				{
					addItemParamDropProb = CharacterManager.GetBattlePropertyTotalValue(playerState, DEFINE.BATTLE_PROPERTY_TYPE.MATERIAL_MINION_DROP_UP, DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
				}

				// Worked example: a table chance of 5 plus a bonus of 3 gives 8. The elite step
				// below doubles it to 16 percent.
				float probability = charParam.unuqueDrop_Probability[index] + addItemParamDropProb;

				//エリート
				if(enemyState.charSubType == DEFINE.MAPCHAR_SUBTYPE.ELITE)
				{
					probability *= 2.0f;
				}

				// DetectFromPercent is given a percentage, so a value of 100 or more is meant as a
				// certain drop.
				bool isGenerate = ProbabilityCalclator.DetectFromPercent(probability);
				if(isGenerate)
				{
					// 取得アイテム情報記録
					GameManager.PlayingState.itemDropCount++;

					// ドロップアイテムを生成
					ItemState item = CreateItem(item_id);

					// Each drop gets its own random offset from the enemy's position (see
					// GetEnemyDropItemPos).
					Vector2 dropPos = GetEnemyDropItemPos(enemyState);
					MapItemState mapItem = CreateMapItemState(item, map_id, dropPos);

					// Yielding the loader enumerator makes this coroutine wait until the object is
					// spawned. The 0.1 s pause that follows spaces the drops apart.
					yield return _LoadMapItem(mapItem, 10f, false);

					// ドロップしたアイテムが重複しないように少しウェイトを入れておく
					yield return new WaitForSeconds(0.1f);	//0.1秒待機
				}
			}
			// The index advances for -1 slots and for failed rolls alike.
			index++;
		}

		//=====================================
		// ジェムドロップ処理
		if(enemyState.id == 1002)
		{
			//jemまたは魔石は、上位互換存在しないので、処理を除外する
			yield break;
		}

		List<ItemState> dropItemStateList = new List<ItemState>();
		int dropCount = 0;
		// The number of drop rolls depends on subtype. Subtypes without a case here leave
		// dropCount at 0 unless the enemy is a boss.
		switch(enemyState.charSubType)
		{
		case DEFINE.MAPCHAR_SUBTYPE.NORMAL:
			dropCount = Random.Range(1, 2);
			break;
		case DEFINE.MAPCHAR_SUBTYPE.MINION:
			dropCount = Random.Range(1, 2);
			break;
		case DEFINE.MAPCHAR_SUBTYPE.ELITE:
			dropCount = Random.Range(3, 4);
			break;
		}
		
		//ボスは必ず8回ドロップ判定を行う。
		if(isBossEnemy)
		{
			// Bosses always get exactly 8 rolls, whatever their subtype.
			dropCount = 8;
		}

		// ドロップ数ループ
		int item_lv = Random.Range(mapLvParam.minItemLv, mapLvParam.maxItemLv + 1);
		// The chance per roll comes from the map level. It is doubled for elites and then forced
		// to 100 for bosses; because the boss step comes last, it overrides the doubling.
		float mapLvDropProb = mapLvParam.itemDropProbability;

		//エリートモンスターは、ドロップ率が２倍となる
		if(enemyState.charSubType == DEFINE.MAPCHAR_SUBTYPE.ELITE)
		{
			mapLvDropProb *= 2.0f;
		}

		//ボスは、ドロップ率が100%となる
		if(isBossEnemy)
		{
			mapLvDropProb = 100.0f;
		}

		// Each roll passes the map chance first, then builds the candidate list, then makes up to
		// 128 picks from it.
		for(int i = 0; i < dropCount; ++i)
		{
			// ドロップ判定
			if(ProbabilityCalclator.DetectFromPercent(mapLvDropProb) == false)
			{
				continue;
			}

			Vector2 dropPos = GetEnemyDropItemPos(enemyState);

			// The candidate list is rebuilt on every roll. Since item_lv is fixed for the kill,
			// each rebuild gives the same list.
			Data_Item dataItems = ParamManager.GetItemData();

			// ドロップ判定できるアイテムのリストを生成し、そのアイテムのリスト内で再抽選を行う
			Data_Item.Param itemParam = null;
			List<Data_Item.Param> itemParamList = new List<Data_Item.Param>();
			foreach(Data_Item.Param param in dataItems.sheets[0].list)
			{
				// VALUABLEのアイテムを除外する
				DEFINE.ITEM_CATEGORY cat = GetItemCategory(param.id);
				// VALUABLE items and rows whose category string is unrecognised never drop from
				// this table.
				if(cat == DEFINE.ITEM_CATEGORY.VALUABLE || cat == DEFINE.ITEM_CATEGORY.NONE)
				{
					continue;
				}

				// レベルの範囲が対象のアイテムを除外する
				if(param.minItemLv > item_lv)
				{
					// The level window keeps rows with minItemLv <= item_lv, and a maxItemLv of -1
					// means no upper bound. At item_lv 10, a row 3..-1 is kept, a row 12..20 is
					// dropped and a row 1..8 is dropped.
					continue;
				}
				if(param.maxItemLv != -1 && param.maxItemLv < item_lv)
				{
					continue;
				}

				// ドロップの確率が0以下のアイテムを除外する
				if(param.dropProbability <= 0.0f)
				{
					// Rows with a dropProbability of zero or below can never be picked.
					continue;
				}

				// 条件に一致した場合アイテムリストに追加
				itemParamList.Add(param);
			}

			// アイテムリストからランダムで選んでドロップ判定を行う
			for(int loop = 0; loop < 128; ++loop)
			{
				// Each of up to 128 draws picks a candidate uniformly and then tests that row's
				// own dropProbability. If every draw fails, itemParam stays null and the roll
				// yields nothing.
				if(itemParamList.Count <= 0)	// 該当アイテムがない場合終了
				{
					break;
				}

				// ランダム判定
				int min = 0;
				int max = itemParamList.Count;

				//ミニオン用素材所持率増加判定
				int targetIdx = Random.Range(min, max);
				float addItemParamDropProb = 0;
				CharacterState playerState = GameManager.GetPlayerState();
				if(StringTypeToItemType(itemParamList[targetIdx].type) == DEFINE.ITEM_TYPE.MATERIAL_MINION)
				{
					addItemParamDropProb = CharacterManager.GetBattlePropertyTotalValue(playerState, DEFINE.BATTLE_PROPERTY_TYPE.MATERIAL_MINION_DROP_UP, DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY);
				}
				// The row chance plus any minion-material bonus, in percent.
				float probability = itemParamList[targetIdx].dropProbability;
				probability += addItemParamDropProb;

				// ドロップ判定
				if(ProbabilityCalclator.DetectFromPercent(probability) == false)
				{
					continue;
				}

				//装備アイテムの場合は、他ロールの装備品をドロップする確率が低くなる
				if(GetItemCategory(itemParamList[targetIdx]) == DEFINE.ITEM_CATEGORY.EQUIP)
				{
					//アイテムの職業制限
					DEFINE.PLAYER_ROLE itemRole = GetItemRole(itemParamList[targetIdx]);
					// Equipment restricted to a role other than the player's is rejected 85% of
					// the time and redrawn, so it survives only 15% of the time. Items with role
					// NONE always pass this step.
					DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();
					if(itemRole != DEFINE.PLAYER_ROLE.NONE && itemRole != playerRole && ProbabilityCalclator.DetectFromPercent(85) == true)
					{
						Debug.Log("ReRoleBaseItem!");
						continue;
					}
				}

				// The first candidate that passes every test is taken.
				itemParam = itemParamList[targetIdx];
				break;
			}
			// ドロップしたアイテムが該当なしの場合次へ
			if(itemParam == null)
			{
				// A roll where no candidate passed is skipped; no object is spawned and nothing is
				// counted.
				continue;
			}

			//アイテム状態生成(装備品はレアリティと追加データがつく)
			ItemState itemState = new ItemState();
			// Non-equipment uses the base CreateItem, so its level is the row's minItemLv rather
			// than the rolled item_lv.
			if(GetItemCategory(itemParam) != DEFINE.ITEM_CATEGORY.EQUIP)
			{
				itemState = CreateItem(itemParam.id);
			}
			else
			{
				//レアリティ設定
				int id = itemParam.id;
				int value = CalcItemValue(id, item_lv);
				// Equipment value and affixes use the rolled item_lv, and its rarity is rolled
				// from the map level table with the elite and boss multipliers applied.
				DEFINE.ITEM_RARITY rarity = GetEnemyDropItemRarity(map_lv, enemyState, isBossEnemy);

				//ハイグレード
				int highGrade_id = -1;
				// A SET roll needs a matching high-grade row, or it falls to LEGEND. LEGEND is
				// then checked in turn and falls to EPIC without a match, so a SET roll can end as
				// EPIC.
				if(rarity == DEFINE.ITEM_RARITY.SET)
				{
					highGrade_id = GetHighGradeItemID(id, item_lv, rarity);
					if(highGrade_id == -1)
					{
						rarity = DEFINE.ITEM_RARITY.LEGEND;		//ハイグレードアイテムがいないため、ランクを下げる
					}
				}

				if(rarity == DEFINE.ITEM_RARITY.LEGEND)
				{
					highGrade_id = GetHighGradeItemID(id, item_lv, rarity);
					if(highGrade_id == -1)
					{
						rarity = DEFINE.ITEM_RARITY.EPIC;		//ハイグレードアイテムがいないため、ランクを下げる
					}
				}

				// 最小、最大値のランダム値を設定
				int minDurability = itemParam.minDurability;
				int maxDurability = itemParam.maxDurability;
				// Every non-COMMON drop starts unidentified.
				bool isUnidentified = true;
				if(rarity == DEFINE.ITEM_RARITY.COMMON)
				{
					isUnidentified = false;
				}

				// Affixes are rolled only after the rarity is final, so any downgrade above also
				// lowers the affix count.
				List<Affix> affixList = CreateAffixList(id, item_lv, rarity, highGrade_id);

				// アイテムの状態を構造体にデータを書き込む
				itemState = CreateItem(
					id,
					item_lv,
					value,
					rarity,
					1,
					minDurability,
					maxDurability,
					isUnidentified,
					affixList,
					highGrade_id
				);

				// 取得アイテム情報記録
				if(itemState.rarity >= DEFINE.ITEM_RARITY.LEGEND)
				{
					// This counts drops whose final rarity has an enum value at least LEGEND. It
					// reads itemState, which already reflects any defaultRarity override from the
					// item row.
					GameManager.PlayingState.legendaryDropCount++;
				}
			}

			// 取得アイテム情報記録
			GameManager.PlayingState.itemDropCount++;

			// The map record reuses the drop position rolled before the candidate search.
			MapItemState mapItem = CreateMapItemState(itemState, map_id, dropPos);

			yield return _LoadMapItem(mapItem, 10f, false);

			// ドロップしたアイテムが重複しないように少しウェイトを入れておく
			yield return new WaitForSeconds(0.1f);	//0.1秒待機
		}
	}

	// ミニオン生成
	public ItemState MakeMinion()
	{
		// アイテムデータを取得
		Data_Item dataItems = ParamManager.GetItemData();

		// プレイヤーのレベルから最大レベルを算出する
		Data_Item.Param itemParam = null;
		// averageLv starts at 0 and ends holding the largest value in GameManager.PlayerLv.
		float averageLv = 0;
		foreach(int lv in GameManager.PlayerLv)
		{
			if(averageLv < lv) averageLv = lv;
		}

		// The float Random.Range includes both ends. For a level of 10 it gives 9.0..11.0, which
		// the later int cast turns into 9, 10 or, only at exactly 11.0, 11. The clamp keeps the
		// level at 1 or above when the list is empty or zero.
		float itemLv = Random.Range(averageLv * 0.9f, averageLv + 1.0f);
		if(itemLv < 1.0f)
		{
			itemLv = 1.0f;
		}

		// ドロップ可能なアイテムからランダムに抽出する
		List<Data_Item.Param> itemParamList = new List<Data_Item.Param>();
		foreach(Data_Item.Param param in dataItems.sheets[0].list)
		{
			// minion以外のアイテムを除外する
			if(GetItemType(param.id) != DEFINE.ITEM_TYPE.MINION)
			{
				continue;
			}

			// 条件に一致した場合アイテムリストに追加
			itemParamList.Add(param);
		}

		// ドロップ判定できるアイテム数が0の場合、抜ける
		if(itemParamList.Count < 1)
		{
			// Without any MINION row, an empty ItemState is returned and a log line is written.
			Debug.Log("ERROR!! Not found MinionItem!!");
			return new ItemState();
		}

		int min = 0;
		int max = itemParamList.Count;
		int sufix = Random.Range(min, max);
		itemParam = itemParamList[sufix];

		// レアリティ設定
		DEFINE.ITEM_RARITY rarity = DEFINE.ITEM_RARITY.MAGIC;

		// ハイグレード
		int highGrade_id = -1;
		// There is a 5% chance to try LEGEND, which needs a matching high-grade row; otherwise the
		// minion stays MAGIC.
		if(ProbabilityCalclator.DetectFromPercent(5.0f))
		{
			rarity = DEFINE.ITEM_RARITY.LEGEND;
			// The high-grade search uses the truncated level, the same value passed to
			// CreateAffixList.
			highGrade_id = GetHighGradeItemID(itemParam.id, (int)itemLv, rarity);
			if(highGrade_id == -1)
			{
				rarity = DEFINE.ITEM_RARITY.MAGIC;		//ハイグレードアイテムがいないため、ランクを下げる
			}
		}

		// 付加効果を決定
		int item_lv = (int)itemLv;
		// For minions, CreateAffixList returns only the fixed high-grade affixes when a LEGEND
		// high grade was found, and exactly two random affixes otherwise.
		List<Affix> affixList = CreateAffixList(itemParam.id, item_lv, rarity, highGrade_id);
		int stackCount = 1;
		int value = CalcItemValue(itemParam.id, (int)itemLv);
		int minDurability = itemParam.minDurability;
		int maxDurability = itemParam.maxDurability;
		// Minions are always created identified, unlike dropped equipment.
		bool isUnidentified = false;

		ItemState itemState = CreateItem(
			itemParam.id,
			item_lv,
			value,
			rarity,
			stackCount,
			minDurability,
			maxDurability,
			isUnidentified,
			affixList,
			highGrade_id
		);

		return itemState;
	}

	// 強化アイテムID抽出
	private int GetHighGradeItemID(int baseItem_id, int baseItem_lv, DEFINE.ITEM_RARITY rarity)
	{
		Data_HighGradeItem.Sheet sheet = ParamManager.GetHighGradeItemData().sheets[0];

		//ハイグレードルールにのっとったアイテムだけ拾ってくる
		List<Data_HighGradeItem.Param> itemParamList = new List<Data_HighGradeItem.Param>();
		// Candidates must match the base item, have a minItemLv at or below the item's level, and
		// have a rarity string that parses to the requested rarity.
		foreach(Data_HighGradeItem.Param param in sheet.list)
		{
			//ベースアイテムに一致するか
			if(param.baseItem_id != baseItem_id)
			{
				continue;
			}

			//最低生成レベルを満たしているか
			if(param.minItemLv > baseItem_lv)
			{
				continue;
			}

			//レアリティは一致しているか
			if(rarity != StringToItemRarity(param.rarity))
			{
				continue;
			}

			itemParamList.Add(param);
		}

		//基本アイテムを強化可能なアイテムが一つもなければ、抜ける
		if(itemParamList.Count < 1)
		{
			// A return of -1 means no high grade is possible. Callers use it to downgrade rarity.
			return -1;
		}

		int min = 0;
		int max = itemParamList.Count;
		int targetIdx = 0;

		//一覧を回して、確率の低い奴から判定していく仕組み
		const int JUDGE_MAX_COUNT = 64;
		// Up to 64 uniform picks are made, each accepted with that row's probability percent. Even
		// with candidates present, -1 can come back: a single 10% row fails all 64 picks about
		// 0.1% of the time.
		for(int i = 0; i < JUDGE_MAX_COUNT; ++i)
		{
			targetIdx = Random.Range(min, max);
			Data_HighGradeItem.Param param = itemParamList[targetIdx];

			//判定
			if(ProbabilityCalclator.DetectFromPercent(param.probability) == false)
			{
				continue;
			}

			return param.id;
		}

		return -1;
	}

	private Vector2 GetEnemyDropItemPos(CharacterState enemyState)
	{
		// アイテムをドロップさせる場所は敵のいた場所から少しずらす
		Vector2 dropPos = new Vector2(enemyState.pos_x, enemyState.pos_y);
		// The float Random.Range includes both ends, so each axis moves independently by up to 0.3
		// units and the drop lands inside a 0.6 by 0.6 square around the enemy.
		const float MAX_OFFSET = 0.3f;
		dropPos.x += Random.Range(-MAX_OFFSET, MAX_OFFSET);
		dropPos.y += Random.Range(-MAX_OFFSET, MAX_OFFSET);
		return dropPos;
	}

	// ドロップするアイテムのレアリティを返す
	private DEFINE.ITEM_RARITY GetEnemyDropItemRarity(int map_lv, CharacterState enemyState, bool isBossEnemy)
	{
		Data_MapLv.Param mapLvParam = ParamManager.GetMapLvParam(map_lv);
		if(mapLvParam == null)
		{
			// An unknown map level gives COMMON without any roll.
			return DEFINE.ITEM_RARITY.COMMON;
		}

		// レアリティは敵の状態等で確率をかけていく
		float prob = 0.0f;
		// The tiers are tested from rarest down, and the first success wins. SET uses the raw
		// table chance; the other tiers are doubled for elites and tripled for bosses, which
		// stacks to six times: a 2% legend chance becomes 12% for an elite boss.
		prob = mapLvParam.rarityProbability_set;
		if(ProbabilityCalclator.DetectFromPercent(prob))
		{
			return DEFINE.ITEM_RARITY.SET;
		}
		
		prob = mapLvParam.rarityProbability_legend;
		if(enemyState.charSubType == DEFINE.MAPCHAR_SUBTYPE.ELITE)
		{
			prob *= 2.0f;	//エリートなら確率が２倍
		}
		if(isBossEnemy == true)
		{
			prob *= 3.0f;	//ボスなら確立が3倍
		}
		if(ProbabilityCalclator.DetectFromPercent(prob))
		{
			return DEFINE.ITEM_RARITY.LEGEND;
		}

		prob = mapLvParam.rarityProbability_epic;
		if(enemyState.charSubType == DEFINE.MAPCHAR_SUBTYPE.ELITE)
		{
			prob *= 2.0f;	//エリートなら確率が２倍
		}
		if(isBossEnemy == true)
		{
			prob *= 3.0f;	//ボスなら確立が3倍
		}
		if(ProbabilityCalclator.DetectFromPercent(prob))
		{
			return DEFINE.ITEM_RARITY.EPIC;
		}

		prob = mapLvParam.rarityProbability_magic;
		if(enemyState.charSubType == DEFINE.MAPCHAR_SUBTYPE.ELITE)
		{
			prob *= 2.0f;	//エリートなら確率が２倍
		}
		if(isBossEnemy == true)
		{
			prob *= 3.0f;	//ボスなら確立が3倍
		}
		if(ProbabilityCalclator.DetectFromPercent(prob))
		{
			return DEFINE.ITEM_RARITY.MAGIC;
		}

		// When every tier roll fails, the item is COMMON.
		return DEFINE.ITEM_RARITY.COMMON;
	}

	/// <summary>
	/// 装備品のアフィックス一覧を生成する。
	/// </summary>
	/// <param name="item_id"></param>
	/// <param name="item_lv"></param>
	/// <returns></returns>
	public List<Affix> CreateAffixList(int item_id, int item_lv, DEFINE.ITEM_RARITY rarity, int highGrade_id = -1)
	{
		// Every call returns a new list, which the item then owns.
		List<Affix> affixList = new List<Affix>();

		/////////////
		// ハイグレードアイテムが指定されている場合
		if((rarity == DEFINE.ITEM_RARITY.LEGEND || rarity == DEFINE.ITEM_RARITY.SET) && highGrade_id != -1)
		{
			Data_HighGradeItem.Param highGradeParam = ParamManager.GetHighGradeItemParam(highGrade_id);
			if(highGradeParam != null)
			{
				// 決められたAffixを追加する
				foreach(int affix_id in highGradeParam.affix_id)
				{
					if(affix_id == -1)
					{
						continue;
					}

					Affix affix = new Affix();
					affix.affix_id = affix_id;
					affix.primaryValue = CalcAffixPrimaryValue(affix_id, item_lv);
					affix.secondaryValue = CalcAffixSecondaryValue(affix_id, item_lv);
					affixList.Add(affix);
				}
			}

			//ミニオンは、ハイグレードのAffixのみとし、ランダム追加しない
			if( GetItemType(item_id) == DEFINE.ITEM_TYPE.MINION )
			{
				// Minion items keep only their fixed affixes. Other high-grade items go on to the
				// random fill below, as do items whose high-grade row was not found.
				return affixList;
			}
		}

		/////////////
		// ランダムアイテムの場合
		//	付加品数
		// Common：0～1
		// Magic：2～3
		// Epic：4～5
		// Legend、Set：6
		int min = 0;
		int max = 0;
		// The counts per rarity are min..max inclusive, for example MAGIC 2..3. Rarity values not
		// listed keep 0..0.
		switch(rarity)
		{
		case DEFINE.ITEM_RARITY.COMMON:
			min = 0;
			max = 1;
			break;
		case DEFINE.ITEM_RARITY.MAGIC:
			min = 2;
			max = 3;
			break;
		case DEFINE.ITEM_RARITY.EPIC:
			min = 4;
			max = 5;
			break;
		case DEFINE.ITEM_RARITY.LEGEND:
			min = 6;
			max = 6;
			break;
		case DEFINE.ITEM_RARITY.SET:
			min = 6;
			max = 6;
			break;
		}

		// The +1 makes max inclusive for the int Random.Range: MAGIC yields 2 or 3, LEGEND and SET
		// exactly 6.
		int rarityCount = Random.Range(min, max + 1);	//ランダムにつける数を決定

		//ミニオンアイテムは、状態管理が特殊なため、上の特例予定を適用せず、レアリティi関係なく2つ固定処理を行う事
		if( GetItemType(item_id) == DEFINE.ITEM_TYPE.MINION )
		{
			// Minion items always try for two random affixes, whatever their rarity.
			rarityCount = 2;
		}

		//指定したアフィックス個数になるまでランダム判定を行う
		for(int i = 0; i < rarityCount; ++i)
		{
			// The total, fixed affixes included, is capped at 6. A LEGEND with 4 fixed affixes and
			// a count of 6 therefore gains only 2 random ones.
			if(affixList.Count >= 6)	// 6個まで
			{
				break;
			}
			int targetAffix_id = -1;
			float primaryValue = 0.0f;
			float secondaryValue = 0.0f;

			// ランダム判定できるアフィックスのみリスト化する
			List<Data_ItemAffix.Param> affixParamList = GetAffixParamList(item_id, item_lv);

			// ランダム判定できるアフィックス数が0の場合、抜ける
			if(affixParamList.Count <= 0)
			{
				return affixList;
			}

			//ランダムでアフィックスの確率まで処理するのを延々と行う
			//重複アフィックスが出現したら、引き直し
			int minRandom = 0;
			int maxRandom = affixParamList.Count;
			int randomCount = 64;
			// Up to 64 draws are made, each passing its probability roll and then both duplicate
			// checks. If all fail, this slot stays empty, so the final list can hold fewer affixes
			// than rarityCount.
			for(int j = 0; j < randomCount; ++j)
			{
				int targetIdx = Random.Range(minRandom, maxRandom);

				// ランダム判定
				if(ProbabilityCalclator.DetectFromPercent(affixParamList[targetIdx].probability) == false)
				{
					continue;
				}

				//すでに付加されているかチェック
				bool isExistAffix = false;
				foreach(Affix checkAffix in affixList)
				{
					if(affixParamList[targetIdx].id == checkAffix.affix_id)
					{
						isExistAffix = true;
						break;
					}
					
					//アユニークIDが一致したら、同じようにふせぐ
					if(affixParamList[targetIdx].unique_id != -1
					   && affixParamList[targetIdx].unique_id == this.ParamManager.GetItemAffixParam(checkAffix.affix_id).unique_id)
					{
						isExistAffix = true;
						break;
					}
				}

				if(isExistAffix)
				{
					continue;
				}

				targetAffix_id = affixParamList[targetIdx].id;

				//パラメータ抽出
				primaryValue = CalcAffixPrimaryValue(targetAffix_id, item_lv);
				secondaryValue = CalcAffixSecondaryValue(targetAffix_id, item_lv);

				break;
			}
			// ドロップしたアフィックスが該当なしの場合次へ
			if(targetAffix_id == -1)
			{
				// A slot that produced nothing is simply lost; the outer loop does not retry it.
				continue;
			}

			Affix affix = new Affix();
			affix.affix_id = targetAffix_id;
			affix.primaryValue = primaryValue;
			affix.secondaryValue = secondaryValue;
			affixList.Add(affix);
		}

		return affixList;
	}

	/// <summary>
	/// アイテムIDからアフィックス一覧を取得する
	/// </summary>
	/// <param name="item_id"></param>
	/// <param name="item_lv"></param>
	/// <returns></returns>
	public List<Data_ItemAffix.Param> GetAffixParamList(int item_id, int item_lv)
	{
		// ドロップ判定できるアフィックスのみリスト化
		List<Data_ItemAffix.Param> affixParamList = new List<Data_ItemAffix.Param>();
		Data_ItemAffix.Sheet affixSheet = ParamManager.GetItemAffixData().sheets[0];
		foreach(Data_ItemAffix.Param param in affixSheet.list)
		{
			// レベルの範囲が対象のアフィックスを除外する
			if(param.itemLv == -1)
			{
				continue;
			}
			if(param.itemLv > item_lv)
			{
				continue;
			}

			// 指定部位以外を除外する
			DEFINE.ITEM_EQUIP_PARTS item_parts = ItemTypeToEquipParts(item_id);
			DEFINE.ITEM_TYPE affix_type = StringTypeToItemType(param.equipType);
			DEFINE.ITEM_EQUIP_PARTS affix_parts = ItemTypeToEquipParts(affix_type);
			// For example, an affix typed RING is kept for ring items only, while one typed with a
			// non-equipment string is kept for every item.
			if(affix_parts != DEFINE.ITEM_EQUIP_PARTS.NONE && item_parts != affix_parts)
			{
				continue;
			}

			// ドロップの確率が0以下のアフィックスを除外する
			if(param.probability <= 0.0f)
			{
				continue;
			}

			//シフ専用ミニオンの処理は、通常のミニオンアイテムのプレフィクスを参考に
			if(item_parts == DEFINE.ITEM_EQUIP_PARTS.MINION && affix_type != DEFINE.ITEM_TYPE.MINION)
			{
				continue;
			}

			// ここまでの条件に一致した場合リストに追加
			affixParamList.Add(param);
		}

		// The returned list may be empty; CreateAffixList treats that as the signal to stop adding
		// affixes.
		return affixParamList;
	}

	//==================================================
	// その他処理

	/// <summary>
	/// マップアイテム保存
	/// </summary>
	public void SaveMapItems()
	{
		// Without the MapItems parent, nothing is removed or added, and the saved states for the
		// current map stay as they were.
		GameObject parentObj = GameObject.Find(MAPITEM_PARENT_OBJ_NAME);
		int currentMapID = GameManager.CurrentMapID;

		// 現在のフィールドにあるMapItemStateを削除する
		if(parentObj != null)
		{
			int stateCount = GameManager.MapItemStateList.Count;
			// The list is walked backwards so that each RemoveMapItemState(i) shifts only indices
			// already visited.
			for(int i = stateCount - 1; i >= 0; i--)
			{
				MapItemState state = GameManager.GetMapItemState(i);
				if(state.map_id == currentMapID)
				{
					GameManager.RemoveMapItemState(i);
				}
			}

			// シーン内にあるMapItemStateを登録されていないフィールドに保存
			MapItem[] mapItems = parentObj.GetComponentsInChildren<MapItem>();
			foreach(MapItem item in mapItems)
			{
				//ミニオン用金貨ドロップを駄目にするため、ADVタグがついているMapItemはスキップ
				if(item.gameObject.tag == "AdvMapItem")
				{
					continue;
				}

				//銀貨の魂は保存しない
				int id = item.LocalState.item.item_id;
				// Item id 8001 is the SILVER_COIN_ITEM_ID checked in JudgeEnemyDropItem, and it is
				// never persisted.
				if(id == 8001)
				{
					continue;
				}

				GameManager.AddMapItemState(item.LocalState);
			}
		}
	}

	/// <summary>
	/// マップアイテム削除
	/// </summary>
	/// <param name="tag"></param>
	public void DestroyMapItems(string tag = "NONE")
	{
		GameObject parentObj = GameObject.Find(MAPITEM_PARENT_OBJ_NAME);
		if(parentObj != null)
		{
			MapItem[] mapItems = parentObj.GetComponentsInChildren<MapItem>();
			foreach(MapItem item in mapItems)
			{
				// The default "NONE" destroys every MapItem under the parent; any other value
				// destroys only objects with that tag. Destroy takes effect at the end of the
				// frame, so scans within the same frame still find them.
				if(tag == "NONE" || item.gameObject.tag == tag)
				{
					Destroy(item.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// マップアイテム削除
	/// </summary>
	public void RemoveSavedMapItems()
	{
		// Only the saved states held by GameManager are cleared; objects already in the scene are
		// left alone.
		GameManager.RemoveMapItemState();
	}

	/// <summary>
	/// マップアイテムのposを取得
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public Vector2 GetMapItemPos(int item_id)
	{
		// Returns the stored position of the first object with the id. If none exists, (0,0) is
		// returned, which looks the same as an item really lying at the origin.
		Vector2 pos = Vector2.zero;
		GameObject parentObj = GameObject.Find(MAPITEM_PARENT_OBJ_NAME);
		if(parentObj != null)
		{
			MapItem[] mapItems = parentObj.GetComponentsInChildren<MapItem>();
			foreach(MapItem item in mapItems)
			{
				if(item.LocalState.item.item_id == item_id)
				{
					pos.x = item.LocalState.pos_x;
					pos.y = item.LocalState.pos_y;
					break;
				}
			}
		}
		return pos;
	}

	/// <summary>
	/// マップアイテムの存在チェック
	/// </summary>
	/// <returns></returns>
	public bool IsExistMapItem(int item_id)
	{
		GameObject parentObj = GameObject.Find(MAPITEM_PARENT_OBJ_NAME);
		if(parentObj != null)
		{
			// Every child MapItem counts, AdvMapItem-tagged ones included.
			MapItem[] mapItems = parentObj.GetComponentsInChildren<MapItem>();
			foreach(MapItem item in mapItems)
			{
				if(item.LocalState.item.item_id == item_id)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// アイテムの状態からアイテムを使用する
	/// </summary>
	/// <param name="state"></param>
	public void ExecUseItem(ItemState state)
	{
		// アイテムデータ取得
		Data_Item.Param param = ParamManager.GetItemParam(state.item_id);
		if(param == null)
		{
			return;
		}

		// 使用した時の処理
		DEFINE.ITEM_CATEGORY category = GetItemCategory(state.item_id);
		// Only CONSUMABLE items change stats here. Other categories, and consumable types with no
		// case below such as EQUIP_IDENT, skip straight to the use effect.
		switch(category)
		{
		case DEFINE.ITEM_CATEGORY.CONSUMABLE:
			MapCharacter player = CharacterManager.GetPlayerMapCharacter();
			DEFINE.ITEM_TYPE type = GetItemType(state.item_id);
			
			switch(type)
			{
			case DEFINE.ITEM_TYPE.HEAL_HP:
				// A heal restores state.value and starts the item recast, which IsUsableItem
				// checks before allowing the next heal.
				player.CalcNowHP(state.value);
				player.SetItemCmdRecastTime();
				player.DrawValueText(state.value, DEFINE.CMDVALUE_TYPE.HEAL_HP);
				break;
			case DEFINE.ITEM_TYPE.HEAL_MP:
				player.CalcNowMP(state.value);
				player.SetItemCmdRecastTime();
				player.DrawValueText(state.value, DEFINE.CMDVALUE_TYPE.HEAL_MP);
				break;
			case DEFINE.ITEM_TYPE.SKILL_RESET:
				GameManager.ResetPlayerSkill();
				break;
			case DEFINE.ITEM_TYPE.ADD_STR:
				// The stat items add state.value to the GameManager totals, so each use of the
				// same item stacks.
				GameManager.AddStr += state.value;
				break;
			case DEFINE.ITEM_TYPE.ADD_INT:
				GameManager.AddInt += state.value;
				break;
			case DEFINE.ITEM_TYPE.ADD_VIT:
				GameManager.AddVit += state.value;
				break;
			case DEFINE.ITEM_TYPE.ADD_MND:
				GameManager.AddMnd += state.value;
				break;
			case DEFINE.ITEM_TYPE.ADD_SKILLPOINT:
				//アイテムのスキルポイント追加効果は、メイルーンとキャスターの両方に加算されるものとする
				GameManager.AddSkillPoint(state.value, DEFINE.PLAYER_ROLE.MELEE);
				// A skill point item adds its full value to both the MELEE and the CASTER pool.
				GameManager.AddSkillPoint(state.value, DEFINE.PLAYER_ROLE.CASTER);
				break;
			case DEFINE.ITEM_TYPE.ADD_ELMRES:
				GameManager.AddElmRes += state.value;
				break;
			}
			break;
		}

		// アイテムのエフェクトを再生する
		if(param.useEffect_id != -1)
		{
			// The effect plays for any item whose row has a useEffect_id, with unit scale and zero
			// offset on the player object. It runs as a separate coroutine that this method does
			// not wait for.
			Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);
			GameObject targetObj = CharacterManager.GetPlayerObject();
			StartCoroutine(BattleEffectManager.PlayEffect(param.useEffect_id, Vector2.zero, size, targetObj, false));
		}
	}

	/// <summary>
	/// ItemIDからアイテムスプライトを返します
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public Sprite GetIconSprite(int item_id, int highGrade_id = -1)
	{
		// 強化したアイテムだったら、強化のアイテム情報としてのアイコンを取得
		Sprite sprite = null;

		// A high-grade icon is tried first when its icon_path is not "NONE". If its path was never
		// cached or no sprite has its name, the base item icon is used instead.
		if(highGrade_id != -1)
		{
			Data_HighGradeItem.Param highGradeParam = ParamManager.GetHighGradeItemParam(highGrade_id);

			if(highGradeParam != null && highGradeParam.icon_path != "NONE")
			{
				foreach(ItemSprite isprite in m_IconSprites)
				{
					if(isprite.filePath == highGradeParam.icon_path)
					{
						// Array.Find returns null when no sprite carries the name, which sends the
						// code on to the fallback.
						sprite = System.Array.Find(isprite.sprites, _sprite => _sprite.name.Equals(highGradeParam.icon_spriteName));
						break;
					}
				}
				if(sprite != null)
				{
					return sprite;
				}
			}
		}

		// アイテムデータ取得
		Data_Item.Param itemParam = ParamManager.GetItemParam(item_id);
		// An unknown base item returns null, so callers may assign a null sprite.
		if(itemParam == null)
		{
			return null;
		}
		
		foreach(ItemSprite isprite in m_IconSprites)
		{
			if(isprite.filePath == itemParam.icon_path)
			{
				sprite = System.Array.Find(isprite.sprites, _sprite => _sprite.name.Equals(itemParam.icon_spriteName));
				break;
			}
		}
		return sprite;
	}

	/// <summary>
	/// レアリティから背景スプライトを返します
	/// </summary>
	/// <param name="rarity"></param>
	/// <returns></returns>
	public Sprite GetRarityBGSprite(DEFINE.ITEM_RARITY rarity)
	{
		Sprite sprite = null;
		string spriteName = string.Empty;

		switch(rarity)
		{
		case DEFINE.ITEM_RARITY.COMMON:
			spriteName = SPRITE_NAME_RARITY_BG_COMMON;
			break;
		case DEFINE.ITEM_RARITY.MAGIC:
			spriteName = SPRITE_NAME_RARITY_BG_MAGIC;
			break;
		case DEFINE.ITEM_RARITY.EPIC:
			spriteName = SPRITE_NAME_RARITY_BG_EPIC;
			break;
		case DEFINE.ITEM_RARITY.LEGEND:
			spriteName = SPRITE_NAME_RARITY_BG_LEGEND;
			break;
		case DEFINE.ITEM_RARITY.SET:
			spriteName = SPRITE_NAME_RARITY_BG_SET;
			break;
		}

		// The sprite is picked by name from the single rarity background sheet loaded in
		// LoadSprites.
		sprite = System.Array.Find(m_RarityBGSprite.sprites, _sprite => _sprite.name.Equals(spriteName));

		return sprite;
	}

	/// <summary>
	/// アイテムアイコンをUIImageにセットする
	/// </summary>
	/// <param name="item"></param>
	/// <param name="image"></param>
	public void SetItemIconToUIImage(ItemState item, ref Image image)
	{
		// An unknown item leaves the image untouched, both sprite and scale.
		Data_Item.Param param = ParamManager.GetItemParam(item.item_id);
		if(param == null)
		{
			return;
		}

		image.sprite = GetIconSprite(item.item_id, item.highGrade_id);

		// 拡大率をセットする
		Vector3 scale = Vector3.one;
		scale.x = param.iconScale_x;
		scale.y = param.iconScale_y;
		image.transform.localScale = scale;
	}

	/// <summary>
	/// レアリティ背景をUIImageにセットする
	/// </summary>
	/// <param name="item"></param>
	/// <param name="image"></param>
	public void SetRarityBGToUIImage(ItemState item, ref Image image)
	{
		SetRarityBGToUIImage(item.rarity, ref image);
	}
	
	/// <summary>
	/// レアリティ背景をUIImageにセットする
	/// </summary>
	/// <param name="rarity"></param>
	/// <param name="image"></param>
	public void SetRarityBGToUIImage(DEFINE.ITEM_RARITY rarity, ref Image image)
	{
		// The color is reset to opaque white, so an image previously tinted or faded shows the
		// background at full strength.
		image.sprite = GetRarityBGSprite(rarity);
		image.color = new Color32(255, 255, 255, 255);
	}

	/// <summary>
	/// 状態アイコンをUIImageにセットする
	/// </summary>
	/// <param name="item"></param>
	/// <param name="image"></param>
	public void SetStateIconToUIImage(ItemState item, ref Image image)
	{
		// 空き枠だったら処理を行わない
		if(item.item_id == -1)
		{
			// An item_id of -1 marks an empty slot. The image is left exactly as it was, neither
			// enabled nor disabled.
			return;
		}

		Sprite sprite = null;

		// 状態アイコンを選定
		string spriteName = "NONE";
		// Unidentified is checked before broken, so a broken unidentified item shows only the
		// unidentified icon.
		if(item.isUnidentified)
		{
			spriteName = SPRITE_NAME_STATE_UNIDENT;
		}
		else if(IsBroken(item))
		{
			spriteName = SPRITE_NAME_STATE_BROKEN;
		}

		// 表示スプライトを選定
		if(spriteName != "NONE")
		{
			sprite = System.Array.Find(m_StateSprite.sprites, _sprite => _sprite.name.Equals(spriteName));
			image.sprite = sprite;
			image.enabled = true;
		}
		else
		{
			// An item that is neither unidentified nor broken hides the state image.
			image.enabled = false;
		}
	}

	/// <summary>
	/// ショップ用アイテム購入金額を取得
	/// </summary>
	/// <param name="state"></param>
	/// <returns></returns>
	public int GetShopBuyPrice(ItemState state)
	{
		Data_Item.Param param = ParamManager.GetItemParam(state.item_id);
		if(param == null)
		{
			return 0;
		}

		// The buy price is the row's baseBuyPrice truncated to int; rarity, level and durability
		// are ignored.
		int price = (int)param.baseBuyPrice;
		return price;
	}

	/// <summary>
	/// ショップ用アイテム売却金額を取得
	/// </summary>
	/// <param name="state"></param>
	/// <returns></returns>
	public int GetShopSellPrice(ItemState state)
	{
		Data_Item.Param param = ParamManager.GetItemParam(state.item_id);
		if(param == null)
		{
			return 0;
		}

		//素の値段でスタート
		float price = param.baseSellPrice;

		//装備品のみ、レア度、アイテムレベルによる補正がつく
		if(GetItemCategory(param) == DEFINE.ITEM_CATEGORY.EQUIP)
		{
			//アイテムレベル
			float plusCount = (float)state.item_lv - 1.0f;	// 0をない値とする
			// Each level above 1 adds 10% of the base. For a base of 100 at level 5, plusCount is
			// 4, giving 140; EPIC then doubles that to 280.
			if(plusCount >= 1.0f)
			{
				price += price * (0.1f * plusCount);
			}

			//レアアイテム
			switch(state.rarity)
			{
			case DEFINE.ITEM_RARITY.MAGIC:
				price *= 1.5f;
				break;
			case DEFINE.ITEM_RARITY.EPIC:
				price *= 2.0f;
				break;
			case DEFINE.ITEM_RARITY.LEGEND:
			case DEFINE.ITEM_RARITY.SET:
				price *= 2.5f;
				break;
			}
		}
		
		// コレクタブルアイテムは解放済みのルナティックのみ倍化がかかる
		if(GetItemCategory(param) == DEFINE.ITEM_CATEGORY.COLLECTABLE)
		{
			// Collectables are multiplied only on NIGHTMARE (x5.5) and HELL (x11); every other
			// difficulty keeps the base price.
			switch(GameManager.GameDiff)
			{
				case DEFINE.GAME_DIFF.NIGHTMARE:		// 悪夢
					price *= 5.5f;
				break;
				
				case DEFINE.GAME_DIFF.HELL:				// 地獄 
					price *= 11.0f;
				break;
			}
		}
		// The final float is truncated, not rounded.
		return (int)price;
	}

	/// <summary>
	/// 全アイテム鑑定料金計算
	/// </summary>
	/// <returns></returns>
	public int GetAllIdentPrice()
	{
		// Only unidentified items add a fee. Two MAGIC items and one LEGEND cost 18 + 18 + 25 =
		// 61.
		List<ItemState> list = GameManager.GetInventoryList(DEFINE.ITEM_CATEGORY.NONE);
		int price = 0;

		foreach(ItemState state in list)
		{
			if(!state.isUnidentified)
			{
				continue;
			}

			switch(state.rarity)
			{
			case DEFINE.ITEM_RARITY.COMMON:
				price += 15;
				break;
			case DEFINE.ITEM_RARITY.MAGIC:
				price += 18;
				break;
			case DEFINE.ITEM_RARITY.EPIC:
				price += 21;
				break;
			case DEFINE.ITEM_RARITY.LEGEND:
			case DEFINE.ITEM_RARITY.SET:
				price += 25;
				break;
			}
		}
		return price;
	}

	/// <summary>
	/// アイテム補修料金計算
	/// </summary>
	/// <returns></returns>
	public int GetRepairPrice(ItemState item)
	{
		// 耐久力の差を調べる
		int diffDurability = item.maxDurability - item.nowDurability; 
		// The cost is missing durability times a rarity factor. Rarity values without a case cost
		// 0, and an item at full durability costs 0.
		float price = 0;

		switch(item.rarity)
		{
		case DEFINE.ITEM_RARITY.COMMON:
			// 金額は耐久の差 x1
			price = diffDurability * 1.0f;
			break;
		case DEFINE.ITEM_RARITY.MAGIC:
			// 金額は耐久の差 x1.25
			price = diffDurability * 1.25f;
			break;
		case DEFINE.ITEM_RARITY.EPIC:
			// 金額は耐久の差 x1.5
			price = diffDurability * 1.5f;
			break;
		case DEFINE.ITEM_RARITY.LEGEND:
		case DEFINE.ITEM_RARITY.SET:
			// 金額は耐久の差 x2
			price = diffDurability * 2.0f;
			break;
		}

		//アイテムレベル補正
		float plusCount = (float)item.item_lv - 1.0f;	// 0をない値とする
		// Each level above 1 adds 7.5%. For max 50 and now 30 on an EPIC item, the base is 20 x
		// 1.5 = 30; at level 5 that is 30 + 30 x 0.3 = 39.
		if(plusCount >= 1.0f)
		{
			float plusValue = (0.075f * plusCount);
			//回復費用もアイテムレベルによってかかる
			price += price * plusValue;
		}

		// The result is truncated to int.
		return (int)price;
	}

	/// <summary>
	/// 全装備アイテム補修料金計算
	/// </summary>
	/// <returns></returns>
	public int GetAllRepairPrice()
	{
		float price = 0;

		//装備部分
		for(int i = 0; i < 7; i++)
		{
			// The seven equip slots 0..6 come from GetEquipState. Unidentified items are skipped
			// in both the slots and the inventory.
			ItemState item = GameManager.GetEquipState(i);
			if(item.isUnidentified)
			{
				continue;
			}

			price += GetRepairPrice(item);
		}

		//インベントリ部分
		List<ItemState> list = GameManager.GetInventoryList(DEFINE.ITEM_CATEGORY.EQUIP);
		foreach(ItemState item in list)
		{
			if(item.isUnidentified)
			{
				continue;
			}

			// Each item's cost is already truncated by GetRepairPrice before it is summed.
			price += GetRepairPrice(item);
		}

		return (int)price;
	}

	/// <summary>
	/// アイテム名を取得
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public string GetItemName(int item_id, int highGrade_id = -1, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		if(param == null)
		{
			// "!ERROR" is returned when the item row, or a requested high-grade row, is missing.
			return "!ERROR";
		}

		//HighGradeのアイテム帳の場合
		Data_HighGradeItem.Param highGradeParam = null;
		if(highGrade_id != -1)
		{
			highGradeParam = ParamManager.GetHighGradeItemParam(highGrade_id);
			if(highGradeParam == null)
			{
				return "!ERROR";
			}
		}

		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			// LANG_SETTING.NONE means the configured language. A language without a case below
			// returns "NONE".
			lang = ConfigManager.Language;
		}

		string result = "NONE";
		switch(lang)
		{
		case DEFINE.LANG_SETTING.JP:
			// A high-grade name fully replaces the base item's name.
			if(highGrade_id != -1)
			result = highGradeParam.name_jp;
			else
			result = param.name_jp;
			break;
		case DEFINE.LANG_SETTING.EN:
			if(highGrade_id != -1)
			result = highGradeParam.name_en;
			else
			result = param.name_en;
			break;
		case DEFINE.LANG_SETTING.ZH_CN:
			if(highGrade_id != -1)
			result = highGradeParam.name_zhcn;
			else
			result = param.name_zhcn;
			break;
		}
		return result;
	}

	/// <summary>
	/// 非識別名を取得
	/// </summary>
	/// <param name="item_id"></param>
	/// <param name="lang"></param>
	/// <returns></returns>
	public string GetUnidentifiedItemName(int item_id, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		if(param == null)
		{
			return "!ERROR";
		}

		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			// As with GetItemName, NONE falls back to the configured language, and an unlisted
			// language returns "NONE".
			lang = ConfigManager.Language;
		}

		string result = "NONE";
		switch(lang)
		{
			case DEFINE.LANG_SETTING.JP:
			result = param.unidentifiedName_jp;
			break;
			case DEFINE.LANG_SETTING.EN:
			result = param.unidentifiedName_en;
			break;
			case DEFINE.LANG_SETTING.ZH_CN:
			result = param.unidentifiedName_zhcn;
			break;
		}
		return result;
	}

	/// <summary>
	/// カテゴリーを取得
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public DEFINE.ITEM_CATEGORY GetItemCategory(int item_id)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		if(param == null)
		{
			return DEFINE.ITEM_CATEGORY.NONE;
		}

		return GetItemCategory(param);
	}

	/// <summary>
	/// カテゴリーを取得
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	public DEFINE.ITEM_CATEGORY GetItemCategory(Data_Item.Param param)
	{
		string categoryStr = param.category;
		// The category string must match exactly, case included; anything else maps to NONE, which
		// the drop and use code treat as "no category".
		switch(categoryStr)
		{
		case "CONSUMABLE":
			return DEFINE.ITEM_CATEGORY.CONSUMABLE;
		case "EQUIP":
			return DEFINE.ITEM_CATEGORY.EQUIP;
		case "COLLECTABLE":
			return DEFINE.ITEM_CATEGORY.COLLECTABLE;
		case "VALUABLE":
			return DEFINE.ITEM_CATEGORY.VALUABLE;
		}
		return DEFINE.ITEM_CATEGORY.NONE;
	}

	/// <summary>
	/// アイテムの値を取得する
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public int GetItemValue(ItemState item)
	{
		int value = 0;
		switch(GetItemCategory(item.item_id))
		{
		case DEFINE.ITEM_CATEGORY.EQUIP:
			// Broken equipment is worth 0. Every other item reports its stored value unchanged.
			if(IsBroken(item) == false)
			{
				value = item.value;
			}
			else
			{
				return 0;
			}
			break;
		default:
			value = item.value;
			break;
		}

		return value;
	}

	/// <summary>
	/// タイプを取得(通常アイテムの場合)
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public DEFINE.ITEM_TYPE GetItemType(int item_id)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		if(param == null)
		{
			return DEFINE.ITEM_TYPE.NONE;
		}

		return GetItemType(param);
	}

	/// <summary>
	/// タイプを取得(通常アイテムの場合)
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	public DEFINE.ITEM_TYPE GetItemType(Data_Item.Param param)
	{
		// Both overloads end in StringTypeToItemType; an unknown id gives NONE.
		return StringTypeToItemType(param.type);
	}

	/// <summary>
	/// 文字列をアイテムタイプに変換する
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public DEFINE.ITEM_TYPE StringTypeToItemType(string str)
	{
		// The match is exact and case-sensitive. Unknown strings give NONE, which
		// ItemTypeToEquipParts maps to the NONE slot.
		switch(str)
		{
		case "ADD_STR":
			return DEFINE.ITEM_TYPE.ADD_STR;
		case "ADD_INT":
			return DEFINE.ITEM_TYPE.ADD_INT;
		case "ADD_VIT":
			return DEFINE.ITEM_TYPE.ADD_VIT;
		case "ADD_MND":
			return DEFINE.ITEM_TYPE.ADD_MND;
		case "ADD_SKILLPOINT":
			return DEFINE.ITEM_TYPE.ADD_SKILLPOINT;
		case "ADD_ELMRES":
			return DEFINE.ITEM_TYPE.ADD_ELMRES;
		case "HEAL_HP":
			return DEFINE.ITEM_TYPE.HEAL_HP;
		case "HEAL_MP":
			return DEFINE.ITEM_TYPE.HEAL_MP;
		case "SKILL_RESET":
			return DEFINE.ITEM_TYPE.SKILL_RESET;
		case "EQUIP_IDENT":
			return DEFINE.ITEM_TYPE.EQUIP_IDENT;
		case "MATERIAL_MINION":
			return DEFINE.ITEM_TYPE.MATERIAL_MINION;
		case "WEAPON":
			return DEFINE.ITEM_TYPE.WEAPON;
		case "ARMOR":
			return DEFINE.ITEM_TYPE.ARMOR;
		case "GLOVE":
			return DEFINE.ITEM_TYPE.GLOVE;
		case "SHOES":
			return DEFINE.ITEM_TYPE.SHOES;
		case "RING":
			return DEFINE.ITEM_TYPE.RING;
		case "AMULET":
			return DEFINE.ITEM_TYPE.AMULET;
		case "MINION":
		  	return DEFINE.ITEM_TYPE.MINION;
		}

		return DEFINE.ITEM_TYPE.NONE;
	}

	/// <summary>
	/// 文字列をアイテムレアリティに変換する
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public DEFINE.ITEM_RARITY StringToItemRarity(string str)
	{
		switch(str)
		{
		case "COMMON":
			return DEFINE.ITEM_RARITY.COMMON;
		case "MAGIC":
			return DEFINE.ITEM_RARITY.MAGIC;
		case "EPIC":
			return DEFINE.ITEM_RARITY.EPIC;
		case "LEGEND":
			return DEFINE.ITEM_RARITY.LEGEND;
		case "SET":
			return DEFINE.ITEM_RARITY.SET;
		}

		// An unknown string gives COMMON, so a misspelt rarity in the high-grade table would match
		// COMMON requests in GetHighGradeItemID.
		return DEFINE.ITEM_RARITY.COMMON;
	}

	/// <summary>
	/// アイテムIDから、職業装備を取得する
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public DEFINE.PLAYER_ROLE GetItemRole(int item_id)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		if(param == null)
		{
			return DEFINE.PLAYER_ROLE.NONE;
		}

		return GetItemRole(param);
	}

	/// <summary>
	/// アイテムパラメータから文字列から、職業装備を取得する
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	public DEFINE.PLAYER_ROLE GetItemRole(Data_Item.Param param)
	{
		string roleStr = param.role;
		switch(roleStr)
		{
			case "MELEE":	return DEFINE.PLAYER_ROLE.MELEE;
			case "CASTER":	return DEFINE.PLAYER_ROLE.CASTER;
		}
		// Any role string other than MELEE or CASTER gives NONE, which the drop, equip and
		// description code treat as usable by every role.
		return DEFINE.PLAYER_ROLE.NONE;
	}


	/// <summary>
	/// アイテム価値を計算する
	/// </summary>
	/// <param name="item_id"></param>
	/// <param name="item_lv"></param>
	/// <returns></returns>
	public int CalcItemValue(int item_id, int item_lv)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item_id);
		if(param == null)
		{
			return 0;
		}

		// Non-equipment is worth the row's minLvValue at any level.
		float value = param.minLvValue;

		//装備品のみ、アイテムレベルによって価値が上がる
		if(GetItemCategory(item_id) == DEFINE.ITEM_CATEGORY.EQUIP)
		{
			const int MAX_LV			= 64;
			const int MIN_LV			= 1;
			// Each level above 1 adds one sixty-fourth of the value span. With min 10 and max 74
			// that is 1 per level, so level 5 is worth 14. A span of zero or below keeps the
			// minimum.
			float perUpValue			= (param.maxLvValue - param.minLvValue) / (float)MAX_LV;
			if(perUpValue > 0.0f && item_lv > MIN_LV)
			{
				for(int i = 0; i < item_lv - MIN_LV; ++i)
				{
					value += perUpValue;
				}
			}
		}

		// The float sum is truncated to int at the end.
		return (int)value;
	}

	/// <summary>
	/// アフィックス追加効果量を計算する
	/// </summary>
	/// <param name="affix_id"></param>
	/// <param name="item_lv"></param>
	/// <returns></returns>
	public float CalcAffixPrimaryValue(int affix_id, int item_lv)
	{
		// データ取得
		Data_ItemAffix.Param param = ParamManager.GetItemAffixParam(affix_id);
		if(param == null)
		{
			return 0.0f;
		}

		// 追加効果量を算出
		const int MAX_LV	= 64;
		// The base is a float roll between the two minimum-level bounds, both included.
		float sum = UnityEngine.Random.Range(param.minPrimaryValue_minLv, param.maxPrimaryValue_minLv);
		// The per-level steps are each bound's growth divided by 64. Growth is applied only when
		// both steps are positive.
		float max_rangeDiff = (param.maxPrimaryValue_maxLv - param.maxPrimaryValue_minLv) / (float)MAX_LV;
		float min_rangeDiff = (param.minPrimaryValue_maxLv - param.minPrimaryValue_minLv) / (float)MAX_LV;
		if(max_rangeDiff > 0.0f && min_rangeDiff > 0.0f && item_lv > 1)
		{
			for(int i = 0; i < item_lv - 1; ++i)
			{
				// Each level above 1 adds a random step from min_rangeDiff to max_rangeDiff plus
				// 0.01. With steps 1 and 2, level 3 adds two draws, each in 1..2.01.
				sum += UnityEngine.Random.Range(min_rangeDiff, max_rangeDiff + 0.01f);
			}
		}

		// 0.xx~と小数点不正確表示されないように、量の小数点第三位を下方向に切り捨て処理を実行する
		if(param.isFloatPrimaryValue)
		{
			// Fractional affixes are floored to two decimals, so 3.14159 becomes 3.14.
			// Whole-number affixes are truncated by the int cast below, and the int converts back
			// to float on return.
			sum *= 100.0f;
			sum = Mathf.Floor(sum);
			sum /= 100.0f;
			return sum;
		}

		return (int)sum;
	}

	/// <summary>
	/// アフィックス追加効果量を計算する
	/// </summary>
	/// <param name="affix_id"></param>
	/// <param name="item_lv"></param>
	/// <returns></returns>
	public float CalcAffixSecondaryValue(int affix_id, int item_lv)
	{
		// データ取得
		Data_ItemAffix.Param param = ParamManager.GetItemAffixParam(affix_id);
		if(param == null)
		{
			return 0.0f;
		}

		// 追加効果量を算出
		const int MAX_LV	= 64;
		// Uses the same formula as the primary value, applied to the secondary bounds and the
		// isFloatSecondaryValue flag.
		float sum = UnityEngine.Random.Range(param.minSecondaryValue_minLv, param.maxSecondaryValue_minLv);
		float max_rangeDiff = (param.maxSecondaryValue_maxLv - param.maxSecondaryValue_minLv) / (float)MAX_LV;
		float min_rangeDiff = (param.minSecondaryValue_maxLv - param.minSecondaryValue_minLv) / (float)MAX_LV;
		if(max_rangeDiff > 0.0f && min_rangeDiff > 0.0f && item_lv > 1)
		{
			for(int i = 0; i < item_lv - 1; ++i)
			{
				sum += UnityEngine.Random.Range(min_rangeDiff, max_rangeDiff + 0.01f);
			}
		}

		if(param.isFloatSecondaryValue)
		{
			sum *= 100.0f;
			sum = Mathf.Floor(sum);
			sum /= 100.0f;
			return sum;
		}

		return (int)sum;
	}

	/// <summary>
	/// 強化可能なアフィックスの数を取得する
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public int GetEditableAffixCount(ItemState item)
	{
		int count = 0;

		// 鑑定操作可能なアフィックスの数を取得
		foreach(Common.Affix affix in item.affixList)
		{
			// Counts the affixes that IsEditableAffix allows, given the item's high-grade id.
			if(IsEditableAffix(affix, item.highGrade_id))
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// アイテム強化に必要な素材の個数を取得する
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public int GetEditMaterialCost(ItemState item)
	{
		// 強化が終了した数に１を加算
		int cost = item.editCount + 1;

		// 最大値を999で止める
		if(cost > 999)
		{
			// The cost is editCount + 1, finally capped at 3: editCount 0 costs 1, editCount 1
			// costs 2, editCount 5 costs 3.
			cost = 999;
		}
		
		//強化ミニオンの削り値を1～3にする
		if(cost > 3)
		{
			cost = 3;
		}

		return cost;
	}
	
	/// <summary>
	/// アフィックスが鑑定操作可能かチェックする
	/// </summary>
	/// <param name="affix"></param>
	/// <returns></returns>
	public bool IsEditableAffix(Affix affix, int highGrade_id)
	{
		// 鑑定操作可能でない場合は処理終了
		Data_ItemAffix.Param itemAffixParam = ParamManager.GetItemAffixParam(affix.affix_id);
		if(itemAffixParam == null)
		{
			return false;
		}
		// The affix row must exist and be flagged isEditable.
		if(itemAffixParam.isEditable == false)
		{
			return false;
		}

		// 強化アイテムの場合、編集不可なアフィックス
		if(highGrade_id != -1)
		{
			Data_HighGradeItem.Param highGradeParam = ParamManager.GetHighGradeItemParam(highGrade_id);

			// The high-grade row is read without a null check, so a non -1 highGrade_id must exist
			// in the table. Affixes fixed by that row are never editable.
			foreach(int affixID in highGradeParam.affix_id)
			{
				// -1が入っている場合スルー
				if(affixID == -1)
				{
					continue;
				}
				
				// 強化アイテムに紐付いてるアフィックスと一致する場合終了
				if(affix.affix_id == affixID)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// 全く同じアイテムかチェックを行います
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public bool IsSameItems(ItemState a, ItemState b)
	{
		//アイテムIDが異なる場合
		if(a.item_id != b.item_id)
		{
			// Items count as the same when id, affix count, level and seed match. Rarity,
			// durability and affix contents are not compared; the seed does most of the work of
			// telling items apart.
			return false;
		}

		//添付効果の件数が異なる場合
		if(a.affixList.Count != b.affixList.Count)
		{
			return false;
		}

		//アイテムレベルが異なる場合
		if(a.item_lv != b.item_lv)
		{
			return false;
		}

		//シード値が異なる場合
		if(a.seedValue != b.seedValue)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 指定アイテムが、現在使用可能なアイテムかどうか
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool IsUsableItem(ItemState item)
	{
		// Only CONSUMABLE items can ever be used.
		switch(GetItemCategory(item.item_id))
		{
			case DEFINE.ITEM_CATEGORY.CONSUMABLE:
				break;
			default:
				return false;
		}

		MapCharacter player = CharacterManager.GetPlayerMapCharacter();
		switch(GetItemType(item.item_id))
		{
			case DEFINE.ITEM_TYPE.HEAL_HP:
			case DEFINE.ITEM_TYPE.HEAL_MP:
				// Heals are refused while the player's itemRecastTime is above zero; ExecUseItem
				// starts that recast after a heal.
				if(player.LocalState.itemRecastTime > 0.0f)
				{
					return false;
				}
				return true;

			case DEFINE.ITEM_TYPE.ADD_STR:
			case DEFINE.ITEM_TYPE.ADD_INT:
			case DEFINE.ITEM_TYPE.ADD_VIT:
			case DEFINE.ITEM_TYPE.ADD_MND:
			case DEFINE.ITEM_TYPE.ADD_SKILLPOINT:
			case DEFINE.ITEM_TYPE.ADD_ELMRES:
			case DEFINE.ITEM_TYPE.SKILL_RESET:
				// Stat, skill point, resistance and skill-reset items are always usable. Every
				// other consumable type, such as EQUIP_IDENT, returns false.
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// 指定アイテムが、現在のプレイヤーロールで利用可能アイテムかどうか
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool IsEquipableItem(ItemState item)
	{
		// Checks against the player's current role, using the two-argument overload below.
		DEFINE.PLAYER_ROLE playerRole = GameManager.GetPlayerRole();

		return IsEquipableItem(item, playerRole);
	}

	/// <summary>
	/// 指定アイテムが、指定プレイヤーで利用可能アイテムかどうか
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool IsEquipableItem(ItemState item, DEFINE.PLAYER_ROLE role)
	{
		// Only EQUIP items qualify. Role NONE fits every role, and an unidentified item is never
		// equippable.
		switch(GetItemCategory(item.item_id))
		{
			case DEFINE.ITEM_CATEGORY.EQUIP:
				break;
			default:
				return false;
		}

		//装備制限がかかっている場合は、指定の職業でないと装備を取得できない
		if(GetItemRole(item.item_id) != DEFINE.PLAYER_ROLE.NONE)
		{
			if(GetItemRole(item.item_id) != role)
			{
				return false;
			}
		}

		//鑑定中の場合は装備不可能とする
		if(item.isUnidentified)
		{
			return false;
		}

		return true;
	}


	/// <summary>
	/// アイテムidから、装備部位を判定する
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public DEFINE.ITEM_EQUIP_PARTS ItemTypeToEquipParts(int item_id)
	{
		//アイテム生成を経由して、アイテムタイプから装備部位に変換する
		Common.ItemState work = CreateItem(item_id);
		// Unlike the ItemState overload, this one does not require the EQUIP category; it maps
		// purely by item type. GetAffixParamList relies on it.
		return ItemTypeToEquipParts(GetItemType(item_id));
	}
	/// <summary>
	/// Items outside the EQUIP category always map to slot NONE, whatever their type.
	/// </summary>
	public DEFINE.ITEM_EQUIP_PARTS ItemTypeToEquipParts(Common.ItemState item)
	{
		//アイテムカテゴリーは、装備アイテムでないと反応しない
		switch( GetItemCategory(item.item_id) )
		{
			case DEFINE.ITEM_CATEGORY.EQUIP:
				break;
			default:
				return DEFINE.ITEM_EQUIP_PARTS.NONE;
		}

		return ItemTypeToEquipParts( GetItemType(item.item_id) );
	}
	public DEFINE.ITEM_EQUIP_PARTS ItemTypeToEquipParts(DEFINE.ITEM_TYPE type)
	{
		// Non-equipment types map to NONE. GetAffixParamList reads NONE on an affix as "fits any
		// slot".
		switch(type)
		{
			case DEFINE.ITEM_TYPE.WEAPON:
				return DEFINE.ITEM_EQUIP_PARTS.WEAPON;		// 武器　STR　LUM　AP　MP　HP回復
			case DEFINE.ITEM_TYPE.ARMOR:
				return DEFINE.ITEM_EQUIP_PARTS.ARMOR;		// 防具　VIT　LUM　AP　EP　MP回復
			case DEFINE.ITEM_TYPE.GLOVE:
				return DEFINE.ITEM_EQUIP_PARTS.GLOVE;		// 手袋　DEX　LUM　EP　SP　HP回復
			case DEFINE.ITEM_TYPE.SHOES:
				return DEFINE.ITEM_EQUIP_PARTS.SHOES;		// 靴　	 AGI　LUM　SP　HP　MP回復
			case DEFINE.ITEM_TYPE.RING:
				return DEFINE.ITEM_EQUIP_PARTS.RING;		// 指輪　MND　LUM　MP　AP　HP回復
			case DEFINE.ITEM_TYPE.AMULET:
				return DEFINE.ITEM_EQUIP_PARTS.AMULET;		// お守り　INT　LUM　HP　SP　EP回復
			case DEFINE.ITEM_TYPE.MINION:
				return DEFINE.ITEM_EQUIP_PARTS.MINION;		// シフ専門の装備
			default:
				return DEFINE.ITEM_EQUIP_PARTS.NONE;
		}
	}

	public Color32 GetItemColor(ItemState item)
	{
		// Rarity values not listed keep opaque white.
		Color32 color = new Color32(255, 255, 255, 255);
		switch(item.rarity)
		{
		case DEFINE.ITEM_RARITY.COMMON:
			color = DEFINE.ITEM_COLOR_COMMON;
			break;
		case DEFINE.ITEM_RARITY.MAGIC:
			color = DEFINE.ITEM_COLOR_MAGIC;
			break;
		case DEFINE.ITEM_RARITY.EPIC:
			color = DEFINE.ITEM_COLOR_EPIC;
			break;
		case DEFINE.ITEM_RARITY.LEGEND:
			color = DEFINE.ITEM_COLOR_LEGEND;
			break;
		case DEFINE.ITEM_RARITY.SET:
			color = DEFINE.ITEM_COLOR_SET;
			break;
		}
		return color;
	}

	public string GetCategoryDescription(ItemState item)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item.item_id);
		if(param == null)
		{
			return "!ERROR";
		}

		string str = "!ERROR";
		DEFINE.ITEM_CATEGORY category = GetItemCategory(item.item_id);
		switch(category)
		{
			case DEFINE.ITEM_CATEGORY.CONSUMABLE:
				// The category label is a UI text looked up in the default language. Equipment
				// picks one of three texts by role restriction.
				str = UIManager.GetUIText(2100, DEFINE.LANG_SETTING.NONE);
				break;
			case DEFINE.ITEM_CATEGORY.EQUIP:
				DEFINE.PLAYER_ROLE role = GetItemRole(item.item_id);
				switch(role)
				{
					case DEFINE.PLAYER_ROLE.NONE :		str = UIManager.GetUIText(2101, DEFINE.LANG_SETTING.NONE);	break;			//共通アイテム
					case DEFINE.PLAYER_ROLE.MELEE:		str = UIManager.GetUIText(2102, DEFINE.LANG_SETTING.NONE);	break;			//特化アイテム(メイルーン)
					case DEFINE.PLAYER_ROLE.CASTER :	str = UIManager.GetUIText(2103, DEFINE.LANG_SETTING.NONE);	break;			//特化アイテム(キャスター)
				}
				break;

			case DEFINE.ITEM_CATEGORY.COLLECTABLE:
				str = UIManager.GetUIText(2104, DEFINE.LANG_SETTING.NONE);
				break;
			case DEFINE.ITEM_CATEGORY.VALUABLE:
				str = UIManager.GetUIText(2105, DEFINE.LANG_SETTING.NONE);
				break;
		}

		if(item.isUnidentified)		// 鑑定中アイテム
		{
			// For an unidentified item, two spaces and the unidentified label are appended. This
			// also applies when the category label stayed "!ERROR".
			str += "  ";
			str += UIManager.GetUIText(2106, DEFINE.LANG_SETTING.NONE);
		}

		return str;
	}


	public string GetTypeDescription(ItemState item, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item.item_id);
		if(param == null)
		{
			return "!ERROR";
		}

		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}

		string str = "!ERROR";
		DEFINE.ITEM_TYPE type = GetItemType(item.item_id);
		// Stat consumables wrap the value: description[0] + value + description[1]. Equipment
		// starts with a slot label plus a space, minions with a label plus two spaces, and other
		// types use only description[0].
		switch(type)
		{
			case DEFINE.ITEM_TYPE.HEAL_HP:
			case DEFINE.ITEM_TYPE.HEAL_MP:
			case DEFINE.ITEM_TYPE.ADD_STR:
			case DEFINE.ITEM_TYPE.ADD_INT:
			case DEFINE.ITEM_TYPE.ADD_VIT:
			case DEFINE.ITEM_TYPE.ADD_MND:
			case DEFINE.ITEM_TYPE.ADD_SKILLPOINT:
			case DEFINE.ITEM_TYPE.ADD_ELMRES:
				switch(lang)
				{
					case DEFINE.LANG_SETTING.JP:
						str = param.description_jp[0] + item.value + param.description_jp[1];
						break;
					case DEFINE.LANG_SETTING.EN:
						str = param.description_en[0] + item.value + param.description_en[1];
						break;
					case DEFINE.LANG_SETTING.ZH_CN:
						str = param.description_zhcn[0] + item.value + param.description_zhcn[1];
						break;
				}
				break;
			case DEFINE.ITEM_TYPE.WEAPON:			// 武器
				str = UIManager.GetUIText(2110, lang) + " ";
				break;
			case DEFINE.ITEM_TYPE.ARMOR:			// 防具
				str = UIManager.GetUIText(2111, lang) + " ";
				break;
			case DEFINE.ITEM_TYPE.GLOVE:			// 手袋
				str = UIManager.GetUIText(2112, lang) + " ";
				break;
			case DEFINE.ITEM_TYPE.SHOES:			// 靴
				str = UIManager.GetUIText(2113, lang) + " ";
				break;
			case DEFINE.ITEM_TYPE.RING:				// 指輪
				str = UIManager.GetUIText(2114, lang) + " ";
				break;
			case DEFINE.ITEM_TYPE.AMULET:			// お守り
				str = UIManager.GetUIText(2115, lang) + " ";
				break;
			case DEFINE.ITEM_TYPE.MINION:			// シフ
				str = UIManager.GetUIText(2116, lang) + "  ";
				break;
			default:
				switch(lang)
				{
				case DEFINE.LANG_SETTING.JP:
					str = param.description_jp[0];
					break;
				case DEFINE.LANG_SETTING.EN:
					str = param.description_en[0];
					break;
				case DEFINE.LANG_SETTING.ZH_CN:
					str = param.description_zhcn[0];
					break;
				}
				break;
		}

		// Equipment then appends description[0] followed by the value, or "???" while
		// unidentified. Minions append only description[0].
		switch(GetItemType(item.item_id))
		{
			case DEFINE.ITEM_TYPE.WEAPON:
			case DEFINE.ITEM_TYPE.ARMOR:
			case DEFINE.ITEM_TYPE.GLOVE:
			case DEFINE.ITEM_TYPE.SHOES:
			case DEFINE.ITEM_TYPE.RING:
			case DEFINE.ITEM_TYPE.AMULET:
				switch(lang)
				{
					case DEFINE.LANG_SETTING.JP:	str += param.description_jp[0];		break;
					case DEFINE.LANG_SETTING.EN:	str += param.description_en[0];		break;
					case DEFINE.LANG_SETTING.ZH_CN:	str += param.description_zhcn[0];	break;
				}

				if(item.isUnidentified == false)
				{
					str += item.value;
				}
				else
				{
					str += "???";
				}
				break;
			case DEFINE.ITEM_TYPE.MINION:
				switch(lang)
				{
					case DEFINE.LANG_SETTING.JP:	str += param.description_jp[0];		break;
					case DEFINE.LANG_SETTING.EN:	str += param.description_en[0];		break;
					case DEFINE.LANG_SETTING.ZH_CN:	str += param.description_zhcn[0];	break;
				}
				break;
		}

		return str;
	}

	public string GetFlavorDescription(ItemState item, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item.item_id);
		if(param == null)
		{
			return "!ERROR";
		}
		
		// A high-grade id whose row is missing gives "!ERROR" rather than falling back to the base
		// item.
		Data_HighGradeItem.Param highGradeParam = null;
		if(item.highGrade_id != -1)
		{
			highGradeParam = ParamManager.GetHighGradeItemParam(item.highGrade_id);
			if(highGradeParam == null)
			{
				return "!ERROR";
			}
		}

		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}

		// For each language, an unidentified item shows UI text 2120. A flavor of "NONE" means no
		// flavor and gives an empty string, and a high-grade flavor replaces the base one. An
		// unlisted language falls through to "!ERROR".
		switch(lang)
		{
		case DEFINE.LANG_SETTING.JP:
			if(item.isUnidentified == false)
			{
				if(item.highGrade_id != -1)
				{
					if(highGradeParam.flavor_jp != "NONE")
					{
						return highGradeParam.flavor_jp;
					}
					else
					{
						return string.Empty;
					}
				}
				else
				{
					if(param.flavor_jp != "NONE")
					{
						return param.flavor_jp;
					}
					else
					{
						return string.Empty;
					}
				}
			}
			else
			{
				return UIManager.GetUIText(2120, lang);
			}
		case DEFINE.LANG_SETTING.EN:
			if(item.isUnidentified == false)
			{
				if(item.highGrade_id != -1)
				{
					if(highGradeParam.flavor_en != "NONE")
					{
						return highGradeParam.flavor_en;
					}
					else
					{
						return string.Empty;
					}
				}
				else
				{
					if(param.flavor_en != "NONE")
					{
						return param.flavor_en;
					}
					else
					{
						return string.Empty;
					}
				}
			}
			else
			{
				return UIManager.GetUIText(2120, lang);
			}
		case DEFINE.LANG_SETTING.ZH_CN:
			if(item.isUnidentified == false)
			{
				if(item.highGrade_id != -1)
				{
					if(highGradeParam.flavor_zhcn != "NONE")
					{
						return highGradeParam.flavor_zhcn;
					}
					else
					{
						return string.Empty;
					}
				}
				else
				{
					if(param.flavor_zhcn != "NONE")
					{
						return param.flavor_zhcn;
					}
					else
					{
						return string.Empty;
					}
				}
			}
			else
			{
				return UIManager.GetUIText(2120, lang);
			}
		}

		return "!ERROR";
	}

	public string GetRarityDescription(ItemState item, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// データ取得
		Data_Item.Param param = ParamManager.GetItemParam(item.item_id);
		if(param == null)
		{
			return "!ERROR";
		}

		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}

		string str = "!ERROR";
		// The result is the rarity label, a space, then the rarity name. A rarity without a case
		// leaves only the label and the space.
		str = UIManager.GetUIText(2130, lang) + " ";
		switch(item.rarity)
		{
		case DEFINE.ITEM_RARITY.COMMON :		str += UIManager.GetUIText(2140, lang);		break;	// アイテムレア度　コモン
		case DEFINE.ITEM_RARITY.MAGIC:			str += UIManager.GetUIText(2141, lang);		break;	// アイテムレア度　マジック
		case DEFINE.ITEM_RARITY.EPIC:			str += UIManager.GetUIText(2142, lang);		break;	// アイテムレア度　エピック
		case DEFINE.ITEM_RARITY.LEGEND :		str += UIManager.GetUIText(2143, lang);		break;	// アイテムレア度　レジェンド
		case DEFINE.ITEM_RARITY.SET:			str += UIManager.GetUIText(2144, lang);		break;	// アイテムレア度　セット
		}

		return str;
	}

	public string GetAffixDescription(Affix affix, bool isUnidentfied, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		string str = "!ERROR";

		// データ取得
		Data_ItemAffix.Param param = ParamManager.GetItemAffixParam(affix.affix_id);
		if(param == null)
		{
			return "!ERROR";
		}

		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}

		// 言語別説明表記セット
		string[] desc = null;
		// A language without its own case, NONE included after the fallback above, uses the
		// Japanese description array.
		switch(lang)
		{
		case DEFINE.LANG_SETTING.JP:
		default:
			desc = param.description_jp;
			break;
		case DEFINE.LANG_SETTING.EN:
			desc = param.description_en;
			break;
		case DEFINE.LANG_SETTING.ZH_CN:
			desc = param.description_zhcn;
			break;
		}

		// The property type parsed from the affix row chooses how desc pieces, numbers and names
		// are joined.
		DEFINE.BATTLE_PROPERTY_TYPE propertyType = AffixIDToBattleProperty(param);
		int skill_id;
		DEFINE.SKILL_TYPE type;
		string skill_name = string.Empty;
		int monster_id;
		string char_name = string.Empty;
		float damageMin = 0.0f;
		float damageMax = 0.0f;
		
		GameObject player;

		int buff_id;
		string buffName = string.Empty;

		//鑑定済み
		if(isUnidentfied == false)
		{
			str = "";
			switch(propertyType)
			{
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_PHYSICS:
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_ARCANE:
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_FIRE:
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_THUNDER:
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_STATEBUFF_COLD:
				//状態異常名を記入する形式
				buff_id = (int)affix.secondaryValue;
				buffName = CharacterManager.GetBuffName(buff_id, lang);
				switch(lang)
				{
				case DEFINE.LANG_SETTING.JP:
					str += desc[0];
					str += affix.primaryValue;
					str += desc[1];
					str += buffName;
					str += desc[2];
					break;
				case DEFINE.LANG_SETTING.EN:
					str += desc[0];
					str += buffName;
					str += desc[1];
					str += affix.primaryValue;
					str += desc[2];
					break;
				case DEFINE.LANG_SETTING.ZH_CN:
					str += desc[0];
					str += affix.primaryValue;
					str += desc[1];
					str += buffName;
					str += desc[2];
					break;
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_FIRE_DMG:
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_COLD_DMG:
			case DEFINE.BATTLE_PROPERTY_TYPE.ADD_THUNDER_DMG:
				//ダメージ範囲は、表示コストを掛けたらマイナスにならない様に見直すから注意
				switch(affix.affix_id)
				{
				case 300:	// 火属性
					damageMin = affix.primaryValue * 1.00f;
					damageMax = affix.primaryValue * 1.25f;
					break;
				case 310:	// 冷気属性
					damageMin = affix.primaryValue * 0.75f;
					damageMax = affix.primaryValue * 1.00f;
					break;
				case 320:	// 雷属性
					damageMin = affix.primaryValue * 0.10f;
					damageMax = affix.primaryValue * 1.75f;
					break;
				}
				//もしダメージがマイナスになっていたら、下限を1に戻す。
				if(damageMin <= 1.0f)
				{
					damageMin = 1.0f;
				}
				if(damageMax <= 1.0f)
				{
					damageMax = 1.0f;
				}

				//スキルのデータを使用しているので、抜き出し
				str += desc[0];
				str = str + "[" + (int)damageMin + "-" + (int)damageMax + "]";
				str += desc[1];
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.MINION_ADD_SKILL:
				// アフィックスの設定情報を反映
				skill_id = (int)affix.secondaryValue;		// スキルID
				// The minion skill id comes from secondaryValue. Damage shots take their spread
				// from the skill's element on the player object, with 0.9 to 1.1 for other
				// elements; with primary 20, a FIRE skill shows [20-25].
				type = SkillManager.GetSkillType(skill_id);
				switch( type )
				{
					case DEFINE.SKILL_TYPE.MINION_SHOT_NORMAL:
						//ダメージ範囲は、表示コストを掛けたらマイナスにならない様に見直すから注意
						damageMin = affix.primaryValue;
						damageMax = affix.primaryValue;

						player = CharacterManager.GetPlayerObject();
						switch( SkillManager.GetElemental(skill_id, player) )
						{
						case DEFINE.ELEMENTAL.FIRE:
							damageMin *= 1.00f;
							damageMax *= 1.25f;
							break;
						case DEFINE.ELEMENTAL.COLD:
							damageMin *= 0.75f;
							damageMax *= 1.00f;
							break;
						case DEFINE.ELEMENTAL.THUNDER:
							damageMin *= 0.10f;
							damageMax *= 1.75f;
							break;
						default :
							damageMin *= 0.90f;
							damageMax *= 1.10f;
							break;
						}

				//もしダメージがマイナスになっていたら、下限を1に戻す。
				if(damageMin <= 1.0f)
				{
					damageMin = 1.0f;
				}
				if(damageMax <= 1.0f)
				{
					damageMax = 1.0f;
				}

						//スキルのデータを使用しているので、抜き出し
						str += desc[0];
						str = str + "[" + (int)damageMin + "-" + (int)damageMax + "]";
						str += desc[1];
						break;

					case DEFINE.SKILL_TYPE.MINION_HEAL_HP:
					case DEFINE.SKILL_TYPE.MINION_HEAL_MP:
					case DEFINE.SKILL_TYPE.MINION_BUFF_ATK_MATK_UP:
					case DEFINE.SKILL_TYPE.MINION_BUFF_DEF_MDEF_UP:
					case DEFINE.SKILL_TYPE.MINION_BUFF_MOVESPEED_UP:
						// Heal and buff minion skills show the plain primary value. Other skill
						// types add nothing, leaving the string empty.
						str += desc[0];
						str += affix.primaryValue;
						str += desc[1];
						break;
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_MP_COST_DOWN:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_MP_COST_UP:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_PRIMARY_UP:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_SECONDARY_UP:
				//スキル名を記入する形式
				skill_id = (int)affix.secondaryValue;
				skill_name = SkillManager.GetSkillDispName(skill_id, DEFINE.LANG_SETTING.NONE);
				// The skill name comes first in angle brackets. "0.##" drops trailing zeros: 2.5
				// shows as 2.5, 3.0 as 3, 1.234 as 1.23.
				str = str + "<" + skill_name + ">";
				str += desc[0];
				// Affix id 2580 shows the skill name and desc[0] with no number at all.
				if(affix.affix_id == 2580)
				{
					break;	// 数値を表示しない
				}
				str += affix.primaryValue.ToString("0.##");
				if(desc[1] != "NONE")
				{
					str += desc[1];
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.BUFF_SELF_REVIVE_CONTINUE:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_ADD_BLEED:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_COLLIDER_UP:
				skill_id = (int)affix.secondaryValue;
				skill_name = SkillManager.GetSkillDispName(skill_id, DEFINE.LANG_SETTING.NONE);
				switch(lang)
				{
				case DEFINE.LANG_SETTING.JP:
					str = str + "<" + skill_name + ">";
					str += desc[0];
					str += affix.primaryValue.ToString("0.##");
					str += desc[1];
					break;
				case DEFINE.LANG_SETTING.EN:
					str = str + "<" + skill_name + ">";
					str += desc[0];
					str += affix.primaryValue.ToString("0.##");
					str += desc[1];
					// Only English may carry a third text piece, which is skipped when it is
					// "NONE".
					if(desc[2] != "NONE")
					{
						str += desc[2];
					}
					break;
				case DEFINE.LANG_SETTING.ZH_CN:
					str = str + "<" + skill_name + ">";
					str += desc[0];
					str += affix.primaryValue.ToString("0.##");
					str += desc[1];
					break;
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_HIT_DEF_DOWN:
				skill_id = (int)affix.secondaryValue;
				skill_name = SkillManager.GetSkillDispName(skill_id, DEFINE.LANG_SETTING.NONE);
				switch(lang)
				{
				case DEFINE.LANG_SETTING.JP:
					str = str + "<" + skill_name + ">";
					str += desc[0];
					// Format "0" rounds to a whole number, so 12.6 shows as 13. English places the
					// skill name after the number; the other languages place it first.
					str += affix.primaryValue.ToString("0");
					str += desc[1];
					break;
				case DEFINE.LANG_SETTING.EN:
					str += desc[0];
					str += affix.primaryValue.ToString("0");
					str += desc[1];
					str = str + "<" + skill_name + ">";
					str += desc[2];
					break;
				case DEFINE.LANG_SETTING.ZH_CN:
					str = str + "<" + skill_name + ">";
					str += desc[0];
					str += affix.primaryValue.ToString("0");
					str += desc[1];
					break;
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.BUFF_SELF_DISABLE_DEF_DOWN:
			case DEFINE.BATTLE_PROPERTY_TYPE.GATE_TARGET_ELITE:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_RECAST_DISABLE:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_UNLOCK:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_3WAY_SHOT:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_PIERCE:
			case DEFINE.BATTLE_PROPERTY_TYPE.SKILL_ARCANE_CHANGE:
				skill_id = (int)affix.secondaryValue;
				skill_name = SkillManager.GetSkillDispName(skill_id, DEFINE.LANG_SETTING.NONE);
				// These two property types change word order by language. The remaining types here
				// show the skill name and desc[0] with no number.
				if(propertyType == DEFINE.BATTLE_PROPERTY_TYPE.GATE_TARGET_ELITE || propertyType == DEFINE.BATTLE_PROPERTY_TYPE.BUFF_SELF_DISABLE_DEF_DOWN)
				{
					switch(lang)
					{
					case DEFINE.LANG_SETTING.JP:
						str = str + "<" + skill_name + ">";
						str += desc[0];
						break;
					case DEFINE.LANG_SETTING.EN:
						str += desc[0];
						str = str + "<" + skill_name + ">";
						if(desc[1] != "NONE")
						{
							str += desc[1];
						}
						break;
					case DEFINE.LANG_SETTING.ZH_CN:
						str = str + "<" + skill_name + ">";
						str += desc[0];
						break;
					}
				}
				else
				{
					str = str + "<" + skill_name + ">";
					str += desc[0];
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.IMMUNE_BUFF:
				//状態異常名を記入する形式
				buff_id = (int)affix.secondaryValue;
				// Immunity shows only the buff name and one text piece; English puts the text
				// first.
				buffName = CharacterManager.GetBuffName(buff_id, lang);
				switch(lang)
				{
				case DEFINE.LANG_SETTING.JP:
					str += buffName;
					str += desc[0];
					break;
				case DEFINE.LANG_SETTING.EN:
					str += desc[0];
					str += buffName;
					break;
				case DEFINE.LANG_SETTING.ZH_CN:
					str += buffName;
					str += desc[0];
					break;
				}
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_ADD_SKILL:
				//召喚キャラ名とスキル名を記入する形式
				monster_id = (int)affix.primaryValue;
				char_name = CharacterManager.GetCharName(monster_id, DEFINE.LANG_SETTING.NONE);
				str = str + "<" + char_name + ">";
				str += desc[0];
				skill_id = (int)affix.secondaryValue;
				skill_name = SkillManager.GetSkillDispName(skill_id, DEFINE.LANG_SETTING.NONE);
				str = str + "<" + skill_name + ">";
				str += desc[1];
				break;

			case DEFINE.BATTLE_PROPERTY_TYPE.SUMMON_INVINCIBLE:
				//召喚キャラ名を記入する形式
				monster_id = (int)affix.primaryValue;
				char_name = CharacterManager.GetCharName(monster_id, DEFINE.LANG_SETTING.NONE);
				str = str + "<" + char_name + ">";
				str += desc[0];
				break;

			default:
				// The default layout is an optional prefix, the number in "0.##" form, and an
				// optional suffix. "NONE" marks a missing piece.
				if(desc[0] != "NONE")
				{
					str += desc[0];
				}
				str += affix.primaryValue.ToString("0.##");
				if(desc[1] != "NONE")
				{
					str += desc[1];
				}
				break;
			}
		}

		//鑑定前
		else
		{
			// Unidentified affixes are fully masked, whatever their type.
			str = "????????????";
		}

		return str;
	}

	public bool IsBroken(ItemState item)
	{
		// Durability of 0 or below counts as broken. A broken item is worth 0 in GetItemValue and
		// adds nothing to the affix totals.
		if(item.nowDurability > 0)
		{
			return false;
		}
		return true;
	}

	public string GetItemLvDescription(ItemState item, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}

		// The level label is followed by the level, or "???" while unidentified.
		string str = UIManager.GetUIText(2150, lang);

		if(item.isUnidentified == false)
		{
			str += item.item_lv;
		}
		else
		{
			str += "???";
		}
		return str;
	}

	public string GetDurabilityDescription(ItemState item, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// 言語情報取得
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}

		//ミニオンは、規定値が-1(永久に存続する)を使用するため、表示コードを変更
		switch( GetItemType(item.item_id) )
		{
			// Minion items show no durability line at all.
			case DEFINE.ITEM_TYPE.MINION:
				return string.Empty;
		}

		string str = UIManager.GetUIText(2151, lang) + "  ";
		if(item.isUnidentified == false)
		{
			// Shown as "now / max", for example "12 / 40"; unidentified items show "??? / ???".
			str += item.nowDurability + " / " + item.maxDurability;
		}
		else
		{
			str += "??? / ???";
		}
		return str;
	}

	public DEFINE.BATTLE_PROPERTY_TYPE AffixIDToBattleProperty(int affix_id)
	{
		// データ取得
		Data_ItemAffix.Param param = ParamManager.GetItemAffixParam(affix_id);
		if(param == null)
		{
			// A missing affix row maps to NONE. The param overload parses the row's
			// battlePropertyType string through CharacterManager.
			return DEFINE.BATTLE_PROPERTY_TYPE.NONE;
		}

		return AffixIDToBattleProperty(param);
	}
	public DEFINE.BATTLE_PROPERTY_TYPE AffixIDToBattleProperty(Data_ItemAffix.Param param)
	{
		return CharacterManager.StringToBattleProperty(param.battlePropertyType);
	}

	/// <summary>
	/// バトルプロパティから、現在の装備品Affixを取得する
	/// </summary>
	/// <param name="propertyType"></param>
	/// <returns></returns>
	public List<Affix> BattlePropertyToAffixList(DEFINE.BATTLE_PROPERTY_TYPE propertyType)
	{
		List<Affix> list = new List<Affix>();

		// All seven equip slots are scanned, and broken items are skipped. Every affix whose
		// property matches is collected, so two items with the same affix give two entries.
		for(int i = 0; i < 7; i++)
		{
			ItemState state = GameManager.GetEquipState(i);
			if(IsBroken(state))
			{
				continue;
			}

			for(int iAffix = 0; iAffix < state.affixList.Count; iAffix++)
			{
				DEFINE.BATTLE_PROPERTY_TYPE currentProperty = AffixIDToBattleProperty(state.affixList[iAffix].affix_id);
				if (propertyType == currentProperty)
				{
					//追加しておく
					Affix affix = new Affix();
					affix = state.affixList[iAffix];
					list.Add(affix);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// バトルプロパティの合計値を算出する
	/// </summary>
	/// <param name="propertyType"></param>
	/// <param name="valueType"></param>
	/// <returns></returns>
	public float BattlePropertyToAffixValueSum(DEFINE.BATTLE_PROPERTY_TYPE propertyType,  DEFINE.BATTLE_PROPERTY_VALUE_TYPE valueType)
	{
		float sum = 0.0f;		//足し込んだ加算量

		// Sums the primary or secondary value of each matching affix on the non-broken equipped
		// items. Two items each giving 5 sum to 10; any other valueType adds nothing.
		for(int i = 0; i < 7; i++)
		{
			ItemState state = GameManager.GetEquipState(i);
			if(IsBroken(state))
			{
				continue;
			}

			List<Affix> list = state.affixList;
			foreach (Affix affix in list)
			{
				DEFINE.BATTLE_PROPERTY_TYPE currentProperty = AffixIDToBattleProperty(affix.affix_id);
				if (propertyType == currentProperty)
				{
					switch(valueType)
					{
					case DEFINE.BATTLE_PROPERTY_VALUE_TYPE.PRIMARY:
						sum += affix.primaryValue;
						break;

					case DEFINE.BATTLE_PROPERTY_VALUE_TYPE.SECONDARY:
						sum += affix.secondaryValue;
						break;
					}
				}
			}
		}

		return sum;
	}
}
