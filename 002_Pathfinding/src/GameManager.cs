/*
 * Keeps the whole play state of a session in one object that survives scene loads and serves it to
 * the other managers: per-role levels, experience, skill points and equipment, plus inventory,
 * storage, skills, quests, scenario flags, waypoints, fog, tutorials and achievements. Awake runs
 * Init to build empty containers. Start caches the other singleton managers and binds keys. The
 * first Update then fills a new game through SetNewGameData, so that work needs Start to have run.
 * Accessors without a role argument take the role from the player CharacterState's id through
 * GetPlayerRole, and ExecSave and ExecLoad copy everything to and from a SaveData stored with ES3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Common;
using static Common.DEFINE;
using System.Linq;
using System;
using System.IO;

/// <summary>
/// Awake destroys any instance that is not GameManager.Instance, so only one copy of this state
/// stays alive.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager> {

	/// <summary>
	/// These manager references are assigned in Start, not Awake, so they are still null while Init
	/// runs; Init and the helpers it calls do not use them.
	/// </summary>
	private AdvDirectManager AdvDirectManager;
	private CharacterManager CharacterManager;
	private ParamManager ParamManager;
	private SkillManager SkillManager;
	private ItemManager ItemManager;
	private MapManager MapManager;
	private UIManager UIManager;
	private ConfigManager ConfigManager;
	private AudioManager AudioManager;


	#region Values
	//セーブデータ用ファイル
	[SerializeField]
	private System.Int32 m_SaveDataIndex = 0;
	/// <summary>
	/// Slot used by the parameterless ExecSave; GetSaveDataName turns it into the ES3 key.
	/// </summary>
	public System.Int32 SaveDataIndex {
		get { return m_SaveDataIndex; }
		set { m_SaveDataIndex = value; }
	}

	//現在のマップID
	[SerializeField]
	private System.Int32 m_CurrentMapID = 0;
	/// <summary>
	/// Init sets -1 here; SetTransitionToGameMainState forces 110 after a game over.
	/// </summary>
	public System.Int32 CurrentMapID {
		get { return m_CurrentMapID; }
		set { m_CurrentMapID = value; }
	}

	//ゲーム難易度
	[SerializeField]
	private GAME_DIFF m_GameDiff = GAME_DIFF.EASY;
	public GAME_DIFF GameDiff {
		get { return m_GameDiff; }
		set { m_GameDiff = value; }
	}

	//ダッシュモード切替
	[SerializeField]
	private System.Boolean m_IsDashMode = false;
	public System.Boolean IsDashMode {
		get { return m_IsDashMode; }
		set { m_IsDashMode = value; }
	}

	//プレイヤーLv保有配列
	[SerializeField]
	private System.Int32[] m_PlayerLv = null;
	/// <summary>
	/// Two entries indexed by (int)PLAYER_ROLE; the getter returns the array itself, so writes
	/// through it change the stored levels.
	/// </summary>
	public System.Int32[] PlayerLv {
		get { return m_PlayerLv; }
	}

	//プレイヤー現在の経験値保持変数
	[SerializeField]
	private System.Int32[] m_PlayerNowExp = null;

	//プレイヤー所持金
	[SerializeField]
	private System.Int32 m_Money = 0;
	public System.Int32 Money {
		set { m_Money = value; }
		get { return m_Money; }
	}

	//プレイヤー装備品配列
	[SerializeField]
	private ItemState[,] m_PlayerEquips = null;

	//プレイヤーインベントリ
	[SerializeField]
	private List<ItemState> m_InventoryList = null;

	//プレイヤー倉庫
	[SerializeField]
	private List<ItemState> m_StorageList = null;

	//プレイヤースキルポイント配列
	[SerializeField]
	private System.Int32[] m_SkillPoint = null;

	//プレイヤースキルステート
	[SerializeField]
	private List<SkillState> m_SkillStateList = null;
	/// <summary>
	/// SetNewGameData adds one entry per skill whose role is not NONE; AddSkillLv and
	/// ResetPlayerSkill change entries in place by index.
	/// </summary>
	public List<SkillState> SkillStateList {
		get { return m_SkillStateList; }
	}

	//ドロップアイテムステートリスト（セーブ用）
	[SerializeField]
	private List<MapItemState> m_MapItemStateList = null;
	/// <summary>
	/// ExecSave has ItemManager.SaveMapItems bring this list up to date before copying it.
	/// </summary>
	public List<MapItemState> MapItemStateList {
		get { return m_MapItemStateList; }
	}

	//キャラステートリスト（セーブ用）
	[SerializeField]
	private List<CharacterState> m_CharacterStateList = null;
	/// <summary>
	/// Holds the player entry (charType PLAYER, subtype NORMAL) beside saved enemy states;
	/// GetPlayerState returns the first player-normal entry it finds.
	/// </summary>
	public List<CharacterState> CharacterStateList {
		get { return m_CharacterStateList; }
	}

	//マップ霧状態（セーブ用）
	[SerializeField]
	private List<MapFogState> m_MapFogStateList = null;
	/// <summary>
	/// One entry per map_id, kept unique by SaveMapFogState.
	/// </summary>
	public List<MapFogState> MapFogStateList {
		get { return m_MapFogStateList; }
	}

	//ゲーム開始時の最初のセーブデータ生成を完了したか
	[SerializeField]
	private System.Boolean m_IsSetNewGame = false;

	//出現済みのエネミースポナーのステート（セーブ用）
	[SerializeField]
	private List<SpawnerState> m_EnemySpawnerStateList = null;

	//フラグデータ
	[SerializeField]
	private System.Boolean[] m_ScenarioFlags = null;
	/// <summary>
	/// 1024 flags from Init; index 1023 is set true on a new game, a replay and every load.
	/// </summary>
	public System.Boolean[] ScenarioFlags {
		get { return m_ScenarioFlags; }
	}

	//ポータル生成時の現在マップのセーブ情報
	[SerializeField]
	private SavedMap m_SavedPortalMap = default(SavedMap);
	/// <summary>
	/// Reads -1 after RemovePortalMap, which is how an absent portal is stored.
	/// </summary>
	public System.Int32 SavedPortalMapID {
		get { return m_SavedPortalMap.map_id; }
	}
	public Vector2 SavedPortalMapPos {
		get { return new Vector2(m_SavedPortalMap.pos_x, m_SavedPortalMap.pos_y); }
	}

	//ウェイポイントマップリスト
	[SerializeField]
	private List<SavedMap> m_SavedWaypointList = null;
	/// <summary>
	/// SaveWaypointMap keeps this sorted by map_id with at most one entry per map.
	/// </summary>
	public List<SavedMap> SavedWaypointList {
		get { return m_SavedWaypointList; }
	}

	//ミニオン生成回数
	[SerializeField]
	private System.Int32[] m_MakeMinionCount = null;

	//アンロックされた職業構成(idに依存)
	[SerializeField]
	private System.Boolean[] m_IsUnlockCostume = null;

	//オプション：転職時に装備解除をするかどうか
	[SerializeField]
	private System.Boolean m_IsChangeClassUnEquip = false;
	/// <summary>
	/// _ExecCostumeChange reads this once at its start to decide whether the old role's gear is
	/// taken off.
	/// </summary>
	public System.Boolean IsChangeClassUnEquip {
		get { return m_IsChangeClassUnEquip; }
		set { m_IsChangeClassUnEquip = value; }
	}

	//オプション：上位変換を含めるかどうか
	[SerializeField]
	private System.Boolean m_IsConversionHighGrade = false;
	/// <summary>
	/// When false, ExecAllConversionMaterial skips items of LEGEND rarity or higher.
	/// </summary>
	public System.Boolean IsConversionHighGrade {
		get { return m_IsConversionHighGrade; }
		set { m_IsConversionHighGrade = value; }
	}

	//オプション：コンパクトクエストログUI表示かどうか
	[SerializeField]
	private System.Boolean m_IsMinimumQuestLogUI = false;
	public bool IsMinimumQuestLogUI {
		get { return m_IsMinimumQuestLogUI; }
		set { m_IsMinimumQuestLogUI = value; }
	}

	//クエストステートリスト
	[SerializeField]
	private List<QuestState> m_QuestStateList = null;
	/// <summary>
	/// AddQuestList keeps this sorted by quest_id; each state has four progress values matching the
	/// four targets of its quest table row.
	/// </summary>
	public List<QuestState> QuestStateList {
		get { return m_QuestStateList; }
	}

	//クリア済みクエストのIDリスト
	[SerializeField]
	private List<int> m_ClearedQuestIDList = null;

	//セーブ用のプレイヤーコマンドリスト
	[SerializeField]
	private List<Command> m_SavedCommandList = null;

	//エディット用アフィックスマテリアル数
	[SerializeField]
	private int[] m_EditAffixMaterials = null;

	//プレイ時間
	private float m_PlayTime = 0.0f;
	public float PlayTime {
		set { m_PlayTime = value; }
		get { return m_PlayTime; }
	}

	//周回数
	private System.Int32 m_RoundCount = 0;

	//ゲームオーバーしているかどうか
	private System.Boolean m_IsGameOver = false;
	/// <summary>
	/// When true, SetTransitionToGameMainState sends the player to map 110 instead of reloading the
	/// current map.
	/// </summary>
	public System.Boolean IsGameOver {
		get { return m_IsGameOver; }
		set { m_IsGameOver = value; }
	}

	//クエストアイテムは売却や強化変換できないようにする
	private System.Boolean m_IsNotSaleQuestItems = true;
	public System.Boolean IsNotSaleQuestItems {
		get { return m_IsNotSaleQuestItems; }
		set { m_IsNotSaleQuestItems = value; }
	}

	//チュートリアルステートリスト
	public List<TutorialState> TutorialStateList;

	//プレイ時の統計記録
	public PlayingState PlayingState;

	//クリア済みゲーム難易度
	public Boolean[] ClearedGameDiff;

	//実績ステートリスト
	public List<AchieveState> AchieveStateList;

	//狩人の追加ステータス
	public int AddStr;
	public int AddInt;
	public int AddVit;
	public int AddMnd;
	public int AddElmRes;

	#endregion


	#region InGame変数
	//現在のゲームステップ
	[SerializeField]
	private GAME_STEP m_GameStep = GAME_STEP.GAME_INIT;

	//現在ロード中のマップかどうか
	[SerializeField]
	private System.Boolean m_NowMapLoading;

	//読み込んだマップID
	[SerializeField]
	private System.Int32 m_LoadMapID = 0;
	/// <summary>
	/// SetTransitionToGameMainState sets this to the map the loading step should open.
	/// </summary>
	public System.Int32 LoadMapID {
		get { return m_LoadMapID; }
		set { m_LoadMapID = value; }
	}

	//セーブ実行中かどうか
	private System.Boolean m_IsRunningExecSave = false;
	/// <summary>
	/// True while ExecSave(int) syncs and writes; a second ExecSave started meanwhile returns
	/// without saving.
	/// </summary>
	public System.Boolean IsRunningExecSave {
		get { return m_IsRunningExecSave;	}
	}

	//ロード実行中かどうか
	private System.Boolean m_IsRunningExecLoad = false;
	public System.Boolean IsRunningExecLoad {
		get { return m_IsRunningExecLoad;	}
	}

	//ゲームマネージャーの初期化が完了しているか
	private System.Boolean m_IsEndInit = false;
	/// <summary>
	/// Becomes true as the last step of Init, once every container exists.
	/// </summary>
	public System.Boolean IsEndInit {
		get { return m_IsEndInit; }
	}
	#endregion

	//追加データの存在確認用ファイルリスト
	private List<string> appendDataListDL;
	/// <summary>
	/// Paths relative to Application.streamingAssetsPath; SetAppendData unlocks costume slot 5 only
	/// if every DL path exists and slot 4 only if every PK path exists.
	/// </summary>
	private List<string> appendDataListPK;



	/// <summary>
	/// Aptitude grades per role, two slots indexed by (int)PLAYER_ROLE and filled in Init; for each
	/// stat MELEE and CASTER get opposite grades. These arrays are not saved.
	/// </summary>
	private PLAYER_PARAM_APT[] m_PlayerParamApt_Str = new PLAYER_PARAM_APT[2];		//筋力
	private PLAYER_PARAM_APT[] m_PlayerParamApt_Int = new PLAYER_PARAM_APT[2];		//知力
	private PLAYER_PARAM_APT[] m_PlayerParamApt_Vit = new PLAYER_PARAM_APT[2];		//体力
	private PLAYER_PARAM_APT[] m_PlayerParamApt_Mnd = new PLAYER_PARAM_APT[2];		//精神



	#region Awake メソッド
	/// <summary>
	/// A second GameManager destroys its own GameObject and returns before Init, so the surviving
	/// instance keeps its state; the survivor is then kept across scene loads.
	/// </summary>
	public void Awake() {
		if(this != GameManager.Instance) {
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);

		Init();
	}
	#endregion


	#region Start メソッド
	/// <summary>
	/// Runs after Awake, so the other managers' Instance properties can be cached; the caching must
	/// come before InitKeyBind, which reads ConfigManager.
	/// </summary>
	void Start () {
		//シングルトンの初期化
		this.AdvDirectManager = AdvDirectManager.Instance;
		this.CharacterManager = CharacterManager.Instance;
		this.ParamManager = ParamManager.Instance;
		this.SkillManager = SkillManager.Instance;
		this.ItemManager = ItemManager.Instance;
		this.MapManager = MapManager.Instance;
		this.UIManager = UIManager.Instance;
		this.ConfigManager = ConfigManager.Instance;
		this.AudioManager = AudioManager.Instance;

		//キーバインドの初期化
		InitKeyBind();
	}
	#endregion


	#region Update メソッド
	/// <summary>
	/// Runs SetNewGameData once, on the first frame, because it needs the managers cached in Start;
	/// the flag is set before the call, so a failing call is not retried every frame.
	/// </summary>
	void Update () {
		if(!m_IsSetNewGame) {
			m_IsSetNewGame = true;
			SetNewGameData();
		}
	}
	#endregion

	#region Init メソッド
	//初期化処理
	public void Init () {

		//プレイヤーパラメーター反映値配列初期化
		m_PlayerParamApt_Str[(int)(PLAYER_ROLE.MELEE)] = PLAYER_PARAM_APT.A;
		m_PlayerParamApt_Str[(int)(PLAYER_ROLE.CASTER)] = PLAYER_PARAM_APT.B;

		m_PlayerParamApt_Int[(int)(PLAYER_ROLE.MELEE)] = PLAYER_PARAM_APT.B;
		m_PlayerParamApt_Int[(int)(PLAYER_ROLE.CASTER)] = PLAYER_PARAM_APT.A;

		m_PlayerParamApt_Vit[(int)(PLAYER_ROLE.MELEE)] = PLAYER_PARAM_APT.A;
		m_PlayerParamApt_Vit[(int)(PLAYER_ROLE.CASTER)] = PLAYER_PARAM_APT.B;

		m_PlayerParamApt_Mnd[(int)(PLAYER_ROLE.MELEE)] = PLAYER_PARAM_APT.B;
		m_PlayerParamApt_Mnd[(int)(PLAYER_ROLE.CASTER)] = PLAYER_PARAM_APT.A;

		//プレイヤーのパラメータ値格納変数初期化
		m_PlayerLv = new int[2];
		// Two slots per array, one per role; both roles start at level 1 with no experience, skill
		// points or minions.
		m_PlayerNowExp = new int[2];
		m_SkillPoint = new int[2];
		m_MakeMinionCount = new int[2];
		for(int i = 0; i < 2; i++) {
			m_PlayerLv[i] = 1;
			m_PlayerNowExp[i] = 0;
			m_SkillPoint[i] = 0;
			m_MakeMinionCount[i] = 0;
		}




		//装備品配列初期化
		m_PlayerEquips = new ItemState[2, 7];
		// Seven parts per role; an empty slot is item_id -1 with an empty affix list, the same
		// shape RemoveItemToEquip writes.
		for(int i = 0; i < 2; i++) {
			for(int j = 0; j < 7; j++) {
				ItemState itemSt = new ItemState();
				itemSt.item_id = -1;
				itemSt.item_lv = 0;
				itemSt.rarity = ITEM_RARITY.COMMON;
				itemSt.stackCount = 0;
				itemSt.affixList = new List<Affix>();
				itemSt.value = 0;
				itemSt.isUnidentified = false;
				m_PlayerEquips[i, j] = itemSt;
			}
		}

		// Six slots, one per player id that GetPlayerRole maps (0 to 5); all start locked and
		// SetNewGameData unlocks 0 and 2.
		m_IsUnlockCostume = new Boolean[6];
		for(int i = 0; i < 6; i++) {
			m_IsUnlockCostume[i] = false;
		}

		//エディット用アフィックスマテリアル
		m_EditAffixMaterials = new int[5];
		// One counter per rarity value 0 to 4; GetEditAffixMaterial and AddEditAffixMaterial
		// ignore rarity values of 5 or more.
		for(int i = 0; i < m_EditAffixMaterials.Length; i++) {
			m_EditAffixMaterials[i] = 0;
		}

		//オプション初期化
		m_IsChangeClassUnEquip = false;
		m_IsConversionHighGrade = false;
		m_IsMinimumQuestLogUI = false;

		//インベントリ初期化
		m_InventoryList = new List<ItemState>();

		//倉庫初期化
		m_StorageList = new List<ItemState>();

		//保持スキル初期化
		m_SkillStateList = new List<SkillState>();

		m_IsDashMode = true;

		m_GameDiff = GAME_DIFF.EASY;

		//同期データ
		m_MapItemStateList = new List<MapItemState>();
		m_CharacterStateList = new List<CharacterState>();
		m_MapFogStateList = new List<MapFogState>();
		m_SavedWaypointList = new List<SavedMap>();

		//クエストステートリストを初期化
		m_QuestStateList = new List<QuestState>();
		m_ClearedQuestIDList = new List<int>();

		//プレイ時の統計記録
		TutorialStateList = new List<TutorialState>();
		PlayingState = new PlayingState();
		AchieveStateList = new List<AchieveState>();
		// Four difficulty clear records, cleared again by SetNewGameData.
		ClearedGameDiff = new bool[4];

		//セーブ用コマンドリストを初期化
		InitCommandList(ref m_SavedCommandList);

		//プレイヤーステートを初期化
		InitPlayerState();

		//出現済みスポナーの配列を初期化
		m_EnemySpawnerStateList = new List<SpawnerState>();

		//各イベントフラグの管理配列を初期化
		m_ScenarioFlags = new bool[1024];
		// 1024 flags; GetScenarioFlagState and SetScenarioFlag ignore indexes outside this range,
		// while index 1023 is written directly elsewhere.
		for(int i = 0; i < m_ScenarioFlags.Length; i++) {
			m_ScenarioFlags[i] = false;
		}


		// Starts in GAME_INIT with map loading marked in progress; SetGameStep and
		// SetNowMapLoading change these later.
		m_GameStep = GAME_STEP.GAME_INIT;
		m_NowMapLoading = true;

		//初期値は0番目
		m_SaveDataIndex = 0;

		//タイトルの背景の表示用
		m_CurrentMapID = -1;

		// Cleared so the next Update runs SetNewGameData; Init itself gives no starting items,
		// skills or money.
		m_IsSetNewGame = false;


		m_PlayTime = 0.0f;
		m_RoundCount = 0;
		m_IsGameOver = false;

		appendDataListDL = new List<string>();
		string str = "/Textures/MapCharacter/Animation/pl0005_animation";
		appendDataListDL.Add(str);
		str = "/Textures/Pic/CharStatus/charstatus0015";
		appendDataListDL.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0005_00.asset";
		appendDataListDL.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0005_01.asset";
		appendDataListDL.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0005_02.asset";
		appendDataListDL.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0005_03.asset";
		appendDataListDL.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0005_04.asset";
		appendDataListDL.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0005_05.asset";
		appendDataListDL.Add(str);
		appendDataListPK = new List<string>();
		str = "/Textures/MapCharacter/Animation/pl0004_animation";
		appendDataListPK.Add(str);
		str = "/Textures/Pic/CharStatus/charstatus0014";
		appendDataListPK.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0004_00.asset";
		appendDataListPK.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0004_01.asset";
		appendDataListPK.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0004_02.asset";
		appendDataListPK.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0004_03.asset";
		appendDataListPK.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0004_04.asset";
		appendDataListPK.Add(str);
		str = "/Game_Adv/Windows/texture/character/charadv0004_05.asset";
		appendDataListPK.Add(str);


		// Set last, after every container above has been created.
		m_IsEndInit = true;
	}
	#endregion

	#region InitKeyBind メソッド
	//キーバインドの初期化
	private void InitKeyBind() {
		// cInput keeps these bindings only in memory (usePlayerPrefs is turned off); the
		// configurable keys come from ConfigManager, cached in Start just before this runs.
		cInput.Init();

		//cInput側の保存機能を無効化
		cInput.usePlayerPrefs = false;

		//モディファイアキーを加える
		cInput.AddModifier(KeyCode.LeftAlt);
		cInput.AddModifier(KeyCode.RightAlt);
		cInput.AddModifier(KeyCode.LeftControl);
		cInput.AddModifier(KeyCode.RightControl);

		//固定キー設定
		cInput.SetKey("LeftClick", "Mouse0");
		// Mouse buttons and CloseUI are bound to fixed keys and are not read from the
		// configuration.
		cInput.SetKey("RightClick", "Mouse1");

		//コンフィグ用キー登録
		cInput.SetKey("HotKey00", ConfigManager.GetSettingKey("HotKey00"));
		cInput.SetKey("HotKey01", ConfigManager.GetSettingKey("HotKey01"));
		cInput.SetKey("HotKey02", ConfigManager.GetSettingKey("HotKey02"));
		cInput.SetKey("HotKey03", ConfigManager.GetSettingKey("HotKey03"));
		cInput.SetKey("HotKey04", ConfigManager.GetSettingKey("HotKey04"));
		cInput.SetKey("HotKey05", ConfigManager.GetSettingKey("HotKey05"));
		cInput.SetKey("HotKey06", ConfigManager.GetSettingKey("HotKey06"));
		cInput.SetKey("HotKey07", ConfigManager.GetSettingKey("HotKey07"));
		cInput.SetKey("HotKey08", ConfigManager.GetSettingKey("HotKey08"));
		cInput.SetKey("ChangeMode_Dash", ConfigManager.GetSettingKey("ChangeMode_Dash"));
		cInput.SetKey("OpenInventory", ConfigManager.GetSettingKey("OpenInventory"));
		cInput.SetKey("OpenSkillTree", ConfigManager.GetSettingKey("OpenSkillTree"));
		cInput.SetKey("OpenMapView", ConfigManager.GetSettingKey("OpenMapView"));
		cInput.SetKey("ChangeQuestLog", ConfigManager.GetSettingKey("ChangeQuestLog"));
		cInput.SetKey("ReturnTown", ConfigManager.GetSettingKey("ReturnTown"));
		cInput.SetKey("OpenPauseMenu", ConfigManager.GetSettingKey("OpenPauseMenu"));
		cInput.SetKey("OpenAchieveMenu", ConfigManager.GetSettingKey("OpenAchieveMenu"));

		//メニュー閉じる
		cInput.SetKey("CloseUI", "Escape");
	}

	//キーバインドの動的変更
	public void ReloadKeyBind() {
		// Re-reads the same seventeen configured names that InitKeyBind registered and rebinds
		// them with ChangeKey; LeftClick, RightClick and CloseUI are left as they are.
		cInput.ChangeKey("HotKey00", ConfigManager.GetSettingKey("HotKey00"));
		cInput.ChangeKey("HotKey01", ConfigManager.GetSettingKey("HotKey01"));
		cInput.ChangeKey("HotKey02", ConfigManager.GetSettingKey("HotKey02"));
		cInput.ChangeKey("HotKey03", ConfigManager.GetSettingKey("HotKey03"));
		cInput.ChangeKey("HotKey04", ConfigManager.GetSettingKey("HotKey04"));
		cInput.ChangeKey("HotKey05", ConfigManager.GetSettingKey("HotKey05"));
		cInput.ChangeKey("HotKey06", ConfigManager.GetSettingKey("HotKey06"));
		cInput.ChangeKey("HotKey07", ConfigManager.GetSettingKey("HotKey07"));
		cInput.ChangeKey("HotKey08", ConfigManager.GetSettingKey("HotKey08"));
		cInput.ChangeKey("ChangeMode_Dash", ConfigManager.GetSettingKey("ChangeMode_Dash"));
		cInput.ChangeKey("OpenInventory", ConfigManager.GetSettingKey("OpenInventory"));
		cInput.ChangeKey("OpenSkillTree", ConfigManager.GetSettingKey("OpenSkillTree"));
		cInput.ChangeKey("OpenMapView", ConfigManager.GetSettingKey("OpenMapView"));
		cInput.ChangeKey("ChangeQuestLog", ConfigManager.GetSettingKey("ChangeQuestLog"));
		cInput.ChangeKey("ReturnTown", ConfigManager.GetSettingKey("ReturnTown"));
		cInput.ChangeKey("OpenPauseMenu", ConfigManager.GetSettingKey("OpenPauseMenu"));
		cInput.ChangeKey("OpenAchieveMenu", ConfigManager.GetSettingKey("OpenAchieveMenu"));
	}
	#endregion



	#region GameStep 管理系メソッド
	//ゲームループ関連
	public void SetGameStep(GAME_STEP step) {
		// Stores the step before calling OnGameStepChanged, so GetGameStep already returns the new
		// value inside the handler.
		m_GameStep = step;
		OnGameStepChanged(step);
	}

	//ゲームステップ取得
	public GAME_STEP GetGameStep() {
		return m_GameStep;
	}

	//ゲームごとチェンジイベント
	private void OnGameStepChanged(GAME_STEP step) {
		switch(step) {
			case GAME_STEP.GAME_INIT:
				break;
			case GAME_STEP.GAME_MAIN:
				break;
			case GAME_STEP.ADV_START:
				break;
			case GAME_STEP.ADV_MAIN:
				break;
			default:
				break;
		}
	}

	//現在マップのロードが完了しているか
	public void SetNowMapLoading(Boolean b) {
		m_NowMapLoading = b;
	}

	public Boolean IsNowMapLoading() {
		return m_NowMapLoading;
	}
	#endregion

	//ダッシュモードの切り替え
	public void ChangeDashMode() {
		// Flips the flag and plays SE0020 for either direction.
		if(m_IsDashMode) {
			m_IsDashMode = false;
			Debug.Log("ChangeDashMode -> FALSE");
		}
		else {
			m_IsDashMode = true;
			Debug.Log("ChangeDashMode -> TRUE");
		}

		AudioManager.PlaySE("SE0020", 0f);
	}

	//フラグ取得
	public System.Boolean GetScenarioFlagState(int idx) {
		// Indexes below 0 or at or past the length read as false instead of throwing, e.g. idx
		// 1024 with 1024 flags returns false.
		if(idx < 0) {
			return false;
		}
		if(idx >= GetScenarioFlagLength()) {
			return false;
		}
		if(m_ScenarioFlags[idx]) {
			return true;
		}
		return false;
	}

	//フラグ配列長を取得
	public System.Int32 GetScenarioFlagLength() {
		return m_ScenarioFlags.Length;
	}

	//フラグ状態変更
	public void SetScenarioFlag(int idx, System.Boolean b) {
		// Out-of-range indexes are ignored, matching the reads in GetScenarioFlagState.
		if(idx < 0) {
			return;
		}
		if(idx >= GetScenarioFlagLength()) {
			return;
		}

		if(b) {
			m_ScenarioFlags[idx] = true;
		}
		else {
			m_ScenarioFlags[idx] = false;
		}
	}

	public System.Boolean CompareFlagState(ScenarioFlagState[] flags) {
		// True only if every entry matches its expected state; an empty array gives true.
		foreach(ScenarioFlagState flag in flags) {
			//FALSEが1つでもあったら全体をFALSE
			if(!CompareFlagState(flag)) {
				return false;
			}
		}
		return true;
	}
	public System.Boolean CompareFlagState(ScenarioFlagState flag) {
		// An out-of-range flag reads as false, so an entry expecting false on such an index
		// passes.
		int idx = flag.idx;
		bool state = flag.state;

		if(state != GetScenarioFlagState(idx)) {
			return false;
		}
		return true;
	}

	//現在アクトを取得する
	public System.Int32 GetCurrentActNum() {
		// Returns 1 in every case; ExecSave stores the result as actNum.
		System.Int32 num = 1;
		return num;
	}


	//指定したスポナーと現在のマップが一致していたらTRUE
	public System.Boolean CheckEnemySpawnerState(int map_id, int spawner_id) {
		// Linear search for the exact (map_id, spawner_id) pair recorded by
		// SaveEnemySpawnerStateList.
		foreach(SpawnerState state in m_EnemySpawnerStateList) {
			if(state.map_id == map_id && state.spawner_id == spawner_id) {
				return true;
			}
		}
		return false;
	}

	//現在のスポナーリストを保存
	public void SaveEnemySpawnerStateList(int map_id, int spawner_id) {
		// Appends without looking for an existing pair; CheckEnemySpawnerState is satisfied by any
		// one match.
		SpawnerState setState = new SpawnerState();
		setState.map_id = map_id;
		setState.spawner_id = spawner_id;
		m_EnemySpawnerStateList.Add(setState);
	}
	//現在のスポナーリストを初期化
	public void ClearEnemySpawnerStateList() {
		m_EnemySpawnerStateList = new List<SpawnerState>();
	}

	//プレイヤーステートを初期化
	private void InitPlayerState() {
		// Walks backwards so RemoveAt does not shift entries not yet visited; every PLAYER/NORMAL
		// entry goes, so exactly one fresh player state remains after the Add below.
		for(int i = m_CharacterStateList.Count - 1; i >= 0; i--) {
			//プレイヤーに関係する座標情報を初期化
			CharacterState charSt = m_CharacterStateList[i];
			if((int)(charSt.charType) == (int)(MAPCHAR_TYPE.PLAYER)) {
				if((int)(charSt.charSubType) == (int)(MAPCHAR_SUBTYPE.NORMAL)) {
					m_CharacterStateList.RemoveAt(i);
				}
			}
		}

		//プレイヤーステートを新規作成
		CharacterState playerState = new CharacterState();
		playerState.cmdList = new List<Command>();
		playerState.charType = MAPCHAR_TYPE.PLAYER;
		playerState.charSubType = MAPCHAR_SUBTYPE.NORMAL;
		// Id 0 maps to MELEE in GetPlayerRole, so a fresh player state starts in the melee role.
		playerState.id = 0;
		playerState.map_id = m_CurrentMapID;
		playerState.dir = MAPCHAR_DIR.U;
		playerState.pos_x = -1.0f;
		playerState.pos_y = -1.0f;
		playerState.advTargetIndex = -1;
		playerState.elitePropertyList = new List<int>();
		playerState.buffStateList = new List<BuffState>();
		// InitCommandList replaces cmdList through the ref, so the list created above is discarded
		// for the default 11-slot bar.
		InitCommandList(ref playerState.cmdList);

		m_CharacterStateList.Add(playerState);
	}

	/// <summary>
	/// Builds an 11-slot command bar with every slot NONE, id -1 and no recast, then puts SKILL id
	/// 0 in slot 0. The ref parameter lets it replace the caller's list field, as for
	/// m_SavedCommandList and playerState.cmdList.
	/// </summary>
	private void InitCommandList(ref List<Command> cmdList) {
		cmdList = new List<Command>();
		Command commandSt = new Command();
		commandSt.Type = CMD_TYPE.NONE;
		commandSt.id = -1;
		commandSt.CurrentRecastTime = 0;
		for(int i = 0; i < 11; i++) {
			cmdList.Add(commandSt);
		}

		commandSt = new Command{Type = CMD_TYPE.SKILL, id = 0};
		cmdList[0] = commandSt;
	}

	//最初から始める場合のパラメータセット
	private void SetNewGameData() {

		//初期パラメータと初期所持アイテムセット
		m_Money = 100;

		for(int i = 0; i < 2; i++) {
			m_PlayerLv[i] = 1;
			m_PlayerNowExp[i] = 0;
			m_SkillPoint[i] = 0;
			m_MakeMinionCount[i] = 0;
		}

		//所持スキルリスト
		Data_Skill dSkill = ParamManager.GetSkillData();
		// Every skill whose role is not NONE gets an entry; base skills and skill ids 1001 and
		// 2001 start at level 1, all others at 0. Entries are appended to the list Init left
		// empty.
		foreach(Data_Skill.Param param in dSkill.sheets[0].list) {
			if(SkillManager.GetRole(param.id) != PLAYER_ROLE.NONE) {
				SkillState skillState = new SkillState();
				skillState.skill_id = param.id;
				if(SkillManager.GetSkillType(param.id) == SKILL_TYPE.BASESKILL || param.id == 1001 || param.id == 2001) {
					skillState.skill_lv = 1;
				}
				else {
					skillState.skill_lv = 0;
				}
				m_SkillStateList.Add(skillState);
			}
		}


		//プレイヤーステート初期化
		CharacterState playerState = GetPlayerState();
		// HP and MP are filled to the maxima CharacterManager derives from the state, then written
		// back through SetPlayerState.
		playerState.nowHP = CharacterManager.GetCharParam_MaxHP(playerState);
		playerState.nowMP = CharacterManager.GetCharParam_MaxMP(playerState);
		playerState.buffStateList = new List<BuffState>();
		SetPlayerState(playerState);


		//ポータルのセーブを初期化
		RemovePortalMap();

		//全マップの霧状態を初期化
		InitMapFogState();

		//ウェイポイントのセーブデータを初期化
		m_SavedWaypointList = new List<SavedMap>();
		// Map 110 at (13, 24) is the first saved waypoint of a new game; 110 is also the map used
		// after a game over.
		SaveWaypointMap(110, new Vector2(13, 24));

		//職業開放を初期化
		m_IsUnlockCostume[0] = true;
		// Player ids 0 and 2 are unlocked, one MELEE and one CASTER id in GetPlayerRole.
		m_IsUnlockCostume[2] = true;

		//初期装備品
		ItemState itemSt = ItemManager.CreateItem(1000);
		// Each role gets its weapon and armor through the role-explicit overload, regardless of
		// the role the player state has now.
		AddItemToEquip(itemSt, PLAYER_ROLE.MELEE, ITEM_EQUIP_PARTS.WEAPON);
		itemSt = ItemManager.CreateItem(1100);
		AddItemToEquip(itemSt, PLAYER_ROLE.MELEE, ITEM_EQUIP_PARTS.ARMOR);

		itemSt = ItemManager.CreateItem(1050);
		AddItemToEquip(itemSt, PLAYER_ROLE.CASTER, ITEM_EQUIP_PARTS.WEAPON);
		itemSt = ItemManager.CreateItem(1150);
		AddItemToEquip(itemSt, PLAYER_ROLE.CASTER, ITEM_EQUIP_PARTS.ARMOR);

		//初期ポーションの配布
		itemSt = ItemManager.CreateItem(100);
		// One created item is added four times, then a second item four times; each add also
		// refreshes collect-quest counts.
		for(int i = 0; i < 4; i++) {
			AddItemToInventory(itemSt);
		}
		itemSt = ItemManager.CreateItem(110);
		for(int i = 0; i < 4; i++) {
			AddItemToInventory(itemSt);
		}

		//初期スキルバー
		Command commandSt = new Command();
		commandSt.Type = CMD_TYPE.SKILL;
		commandSt.id = 1001;
		// Slot 1 gets skill 1001, beside the default skill 0 that InitCommandList put in slot 0.
		SetPlayerState_CmdList(commandSt, 1);

		//エディット用マテリアル初期化
		for(int i = 0; i < m_EditAffixMaterials.Length; i++) {
			m_EditAffixMaterials[i] = 0;
		}

		//クエストステートリストを初期化
		AddQuestList(0);

		//PlayingStateを初期化
		m_PlayTime = 0.0f;
		// Clears every flag here; flag 1023 is set again further down.
		for(int i = 0; i < m_ScenarioFlags.Length; i++) {
			m_ScenarioFlags[i] = false;
		}
		PlayingState.moveDistance = 0.0f;
		PlayingState.killEnemyCount = 0;
		PlayingState.killEliteCount = 0;
		PlayingState.gameOverCount = 0;
		PlayingState.itemDropCount = 0;
		PlayingState.legendaryDropCount = 0;
		PlayingState.editAffixCount = 0;
		PlayingState.conversionCount = 0;
		PlayingState.totalMoney = 0;
		PlayingState.totalExp = 0;
		PlayingState.totalDamage = 0;
		PlayingState.totalTakeDamage = 0;

		//各ゲーム難易度のクリア記録を保存
		for(int i = 0; i < ClearedGameDiff.Length; i++) {
			ClearedGameDiff[i] = false;
		}

		//ゲーム開始時に追加される狩人のパラメータ
		AddStr = 0;
		AddInt = 0;
		AddVit = 0;
		AddMnd = 0;
		AddElmRes = 0;

		//「あなたは狩人です」のフラグをセット
		m_ScenarioFlags[1023] = true;
		// The round count starts at 1; SetReNewGameData adds one per replay.
		m_RoundCount = 1;

		//チュートリアルステートリストを作成
		Data_Tutorial dTutorial = ParamManager.GetTutorialData();
		// One state per row of the first tutorial sheet, none passed, appended to the list Init
		// created.
		foreach(Data_Tutorial.Param param in dTutorial.sheets[0].list) {
			TutorialState state = new TutorialState();
			state.id = param.id;
			state.isPassed = false;
			TutorialStateList.Add(state);
		}

		//実績ステートリストを作成
		Data_Achievement dAchievement = ParamManager.GetAchievementData();
		// One state per row of the first achievement sheet, neither unlocked nor notified.
		foreach(Data_Achievement.Param param in dAchievement.sheets[0].list) {
			AchieveState state = new AchieveState();
			state.id = param.id;
			state.isUnlocked = false;
			state.isNotified = false;
			AchieveStateList.Add(state);
		}

	}

	//生成済みプレイデータで再ゲーム開始する場合のパラメータ再セット
	public void SetReNewGameData() {

		//主なパラメータ初期化
		m_Money = 100;

		// Levels, experience, skill points, skills and equipment carry over; money, minion counts,
		// the item categories below, drops, bar cooldowns, portal, fog, waypoints, quests and
		// flags are reset.
		for(int i = 0; i < 2; i++) {
			m_MakeMinionCount[i] = 0;
		}

		//インベントリのアイテムの内、「換金アイテム」「換金素材」を削除
		for(int i = 0; i < 90; i++) {
			// Each call removes only the first matching item, so the call pair is repeated up to
			// 90 times, the inventory capacity; calls after the last match do nothing.
			RemoveItemToInventory(ITEM_CATEGORY.COLLECTABLE);
			RemoveItemToInventory(ITEM_CATEGORY.VALUABLE);
		}

		//倉庫のアイテムの内、「換金アイテム」を削除
		for(int i = 0; i < 150; i++) {
			// Same approach for storage, up to its capacity of 150; only COLLECTABLE items are
			// removed there.
			RemoveItemToStorage(ITEM_CATEGORY.COLLECTABLE);
		}

		//所持品の耐久値回復
		ExecAllRepairInventory();
		// ExecAllRepairEquip only covers the current role's seven parts.
		ExecAllRepairEquip();

		//インベントリアイテムの全鑑定
		ExecAllIdentInventory();

		//プレイヤーステートを初期化
		CharacterState playerState = GetPlayerState();
		playerState.nowHP = CharacterManager.GetCharParam_MaxHP(playerState);
		playerState.nowMP = CharacterManager.GetCharParam_MaxMP(playerState);
		playerState.buffStateList = new List<BuffState>();
		SetPlayerState(playerState);

		//敵スポナーを初期化（配置エネミーを再配置）
		CharacterManager.EnemyRespawn();

		//ドロップアイテムを全削除
		ItemManager.DestroyMapItems("NONE");
		// Drops are destroyed in the scene and their saved states dropped too, so neither returns
		// after the replay starts.
		RemoveMapItemState();

		//コマンドバーを初期化
		List<Command> cmdList = GetPlayerState_CmdList();
		// The list is the player's own bar object; cooldowns are zeroed per slot and
		// SetPlayerState_CmdList then writes each slot back.
		for(int i = 0; i < cmdList.Count; i++) {
			Command cmd = cmdList[i];
			cmd.CurrentRecastTime = 0.0f;
			cmdList[i] = cmd;
		}
		SetPlayerState_CmdList(cmdList);

		//ポータルのセーブを初期化
		RemovePortalMap();

		//全マップの霧状態を初期化
		InitMapFogState();

		//ウェイポイントのセーブデータを初期化
		m_SavedWaypointList = new List<SavedMap>();
		SaveWaypointMap(110, new Vector2(13, 24));

		//クエストステートリストを初期化
		m_QuestStateList = new List<QuestState>();
		// Walks backwards so removals keep the remaining indexes valid; cleared main quests are
		// forgotten so they can be ordered again, while cleared side quests stay recorded.
		for(int i = m_ClearedQuestIDList.Count - 1; i >= 0; i--) {
			int id = m_ClearedQuestIDList[i];
			if(IsMainQuest(id)) {
				m_ClearedQuestIDList.RemoveAt(i);
			}
		}
		// Quest 0 is ordered again, as in a new game.
		AddQuestList(0);

		//フラグを初期化
		for(int i = 0; i < m_ScenarioFlags.Length; i++) {
			m_ScenarioFlags[i] = false;
		}

		//「あなたは狩人です」のフラグをセット
		m_ScenarioFlags[1023] = true;

		//周回数をインクリメント
		m_RoundCount++;
	}

	/// <summary>
	/// Returns the first PLAYER/NORMAL entry; when none exists it logs and returns a new default
	/// CharacterState that is not part of the list.
	/// </summary>
	public CharacterState GetPlayerState() {
		foreach(CharacterState state in m_CharacterStateList) {
			if((int)(state.charType) != (int)(MAPCHAR_TYPE.PLAYER)) {
				continue;
			}
			if((int)(state.charSubType) != (int)(MAPCHAR_SUBTYPE.NORMAL)) {
				continue;
			}
			return state;
		}
		Debug.Log("ERROR!!! NOT FOUND PLAYER STATE");
		return new CharacterState();
	}

	/// <summary>
	/// Matches on charType and the normal subtype, and falls back to index 0 when no player entry exists.
	/// </summary>
	private Int32 GetPlayerStateIdx() {
		Int32 idx = 0;
		for(int i = 0; i < m_CharacterStateList.Count; i++) {
			if((int)(m_CharacterStateList[i].charType) != (int)(MAPCHAR_TYPE.PLAYER)) {
				continue;
			}
			if((int)(m_CharacterStateList[i].charSubType) != (int)(MAPCHAR_SUBTYPE.NORMAL)) {
				continue;
			}
			idx = i;
			break;
		}
		return idx;
	}


	//プレイヤーのステートからプレイヤーコマンドリストを取得
	public List<Command> GetPlayerState_CmdList() {
		// Returns the list object held by the player state, so edits to its slots change the
		// player's bar directly.
		return GetPlayerState().cmdList;
	}
	public Command GetPlayerState_Cmd(CMD_INDEX idx) {
		List<Command> cmdList = GetPlayerState_CmdList();
		// An index past the bar length logs and returns a default Command instead of throwing.
		if((int)idx >= cmdList.Count) {
			Debug.Log("ERROR!!! GetPlayerState_Cmd Index OVER!!");
			return new Command();
		}
		return cmdList[(int)idx];
	}
	//プレイヤーキャラクターのステートを上書き
	public void SetPlayerState(CharacterState state) {
		// Overwrites the slot found by GetPlayerStateIdx; the SetPlayerState_* helpers read the
		// state, change one part and write it back through here.
		Int32 playerStateIdx = GetPlayerStateIdx();
		m_CharacterStateList[playerStateIdx] = state;
	}
	public void SetPlayerState_Pos(Vector2 pos) {
		CharacterState playerState = GetPlayerState();
		playerState.pos_x = pos.x;
		playerState.pos_y = pos.y;
		SetPlayerState(playerState);
	}
	public void SetPlayerState_Dir(MAPCHAR_DIR dir) {
		CharacterState playerState = GetPlayerState();
		playerState.dir = dir;
		SetPlayerState(playerState);
	}
	public void SetPlayerState_CmdList(List<Command> cmdList) {
		// Loops over the player's bar length and reads cmdList with the same index, so cmdList
		// needs at least that many entries (11 after InitCommandList).
		for(int i = 0; i < GetPlayerState().cmdList.Count; i++) {
			SetPlayerState_CmdList(cmdList[i], i);
		}
	}
	public void SetPlayerState_CmdList(Command cmd, int idx) {
		CharacterState playerState = GetPlayerState();
		playerState.cmdList[idx] = cmd;
		SetPlayerState(playerState);
	}

	//プレイヤー状態から現在の職種を取得
	public PLAYER_ROLE GetPlayerRole() {
		int player_id = GetPlayerState().id;
		return GetPlayerRole(player_id);
	}
	/// <summary>
	/// Ids 0, 1 and 4 are MELEE, 2, 3 and 5 CASTER; any other id, negative ones included, gives
	/// NONE.
	/// </summary>
	public PLAYER_ROLE GetPlayerRole(int player_id) {
		PLAYER_ROLE role = PLAYER_ROLE.NONE;
		switch(player_id) {
			case 0:
			case 1:
			case 4:
				role = PLAYER_ROLE.MELEE;
				break;
			case 2:
			case 3:
			case 5:
				role = PLAYER_ROLE.CASTER;
				break;
			default:
				break;
		}
		return role;
	}
	//職業から筋力反映値を取得
	public PLAYER_PARAM_APT GetPlayerParamApt_Str(PLAYER_ROLE role) {
		// The role is cast to an index into a two-slot array, so only roles whose value is 0 or 1
		// are valid here and in the three getters below.
		return m_PlayerParamApt_Str[(int)role];
	}
	//職業から知力反映値を取得
	public PLAYER_PARAM_APT GetPlayerParamApt_Int(PLAYER_ROLE role) {
		return m_PlayerParamApt_Int[(int)role];
	}
	//職業から体力反映値を取得
	public PLAYER_PARAM_APT GetPlayerParamApt_Vit(PLAYER_ROLE role) {
		return m_PlayerParamApt_Vit[(int)role];
	}
	//職業から精神反映値を取得
	public PLAYER_PARAM_APT GetPlayerParamApt_Mnd(PLAYER_ROLE role) {
		return m_PlayerParamApt_Mnd[(int)role];
	}



	#region Player 経験値・Lv メソッド
	//プレイヤーのレベルを取得(プレイヤーステートから職業判断)
	public int GetPlayerLv() {
		PLAYER_ROLE role = GetPlayerRole();
		return GetPlayerLv(role);
	}
	//プレイヤーのレベルを取得(指定職業)
	public int GetPlayerLv(PLAYER_ROLE role) {
		// Same two-slot indexing by role as the other per-role arrays.
		return m_PlayerLv[(int)role];
	}
	//二つの職業の高いレベルを取得
	public int GetHigherPlayerLv() {
		// Starts at 0 and keeps the larger value, e.g. levels {5, 12} give 12.
		int lv = 0;
		foreach(int value in m_PlayerLv) {
			if(lv < value) {
				lv = value;
			}
		}
		return lv;
	}
	//プレイヤーの経験値を取得
	public int GetPlayerNowExp() {
		PLAYER_ROLE role = GetPlayerRole();
		return GetPlayerNowExp(role);
	}
	//プレイヤーの経験値を取得(指定職業)
	public int GetPlayerNowExp(PLAYER_ROLE role) {
		return m_PlayerNowExp[(int)role];
	}
	//次Lvまで必要な経験値を取得
	public int GetPlayerNextExp() {
		PLAYER_ROLE role = GetPlayerRole();
		return GetPlayerNextExp(role);
	}
	//次Lvまで必要な経験値を取得(指定役職)
	public int GetPlayerNextExp(PLAYER_ROLE role) {
		// Returns the table's nextExp for the current level, which is -1 at the maximum level, the
		// same marker AddPlayerExp and GetMaxPlayerLv test for.
		int lv = GetPlayerLv(role);
		Data_PlayerLv.Param param = ParamManager.GetPlayerLvParam(lv);
		return param.nextExp;
	}
	#endregion



	#region Skill メソッド
	//指定のスキルidからポイント割り振り済スキルLvを取得する
	public int GetPlayerSkillLv_NotEnhanced(int skill_id) {
		// Returns the allotted level from the list, or 0 when the skill has no entry.
		foreach(SkillState state in m_SkillStateList) {
			if(state.skill_id == skill_id) {
				return state.skill_lv;
			}
		}
		return 0;
	}
	#endregion



	#region Map システム
	public MapItemState GetMapItemState(int idx) {
		return m_MapItemStateList[idx];
	}
	public void AddMapItemState(MapItemState state) {
		m_MapItemStateList.Add(state);
	}
	public void RemoveMapItemState(int idx) {
		m_MapItemStateList.RemoveAt(idx);
	}
	public void RemoveMapItemState() {
		// Swaps in a new empty list; code still holding the old list from MapItemStateList keeps
		// its entries.
		m_MapItemStateList = new List<MapItemState>();
	}
	public CharacterState GetCharState(int idx) {
		return m_CharacterStateList[idx];
	}
	public void AddCharState(CharacterState state) {
		m_CharacterStateList.Add(state);
	}
	public void RemoveCharState(int idx) {
		m_CharacterStateList.RemoveAt(idx);
	}
	#endregion




	//プレイヤーが死亡判定かどうか
	public bool IsPlayerDead() {
		// Zero or negative HP counts as dead.
		if(GetPlayerState().nowHP <= 0) {
			return true;
		}
		return false;
	}


	#region Inventory メソッド
	//インベントリにアイテムを入手する
	public void AddItemToInventory(ItemState item) {
		// A full inventory rejects everything except VALUABLE items, which CountInventory does not
		// count. Example: with 90 non-valuable items held, another potion is dropped silently
		// while a valuable item still goes in. Each add refreshes collect-quest progress for that
		// item id.
		if(IsInventoryFull() && ItemManager.GetItemCategory(item.item_id) != ITEM_CATEGORY.VALUABLE) {
			return;
		}
		m_InventoryList.Add(item);
		QuestUpdate_CollectItem(item.item_id);
	}
	//インベントリから指定アイテムを削除する
	public void RemoveItemToInventory(ItemState removeTargetItem) {
		int searchIndex = 0;
		// Stops at the first match: removing from m_InventoryList inside this foreach would make
		// the enumerator throw on its next step, so the break has to stay.
		foreach(ItemState item in m_InventoryList) {
			//同一アイテムかチェック
			if(ItemManager.IsSameItems(removeTargetItem, item)) {
				RemoveItemToInventory(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	//インベントリから指定したタイプの先頭のアイテムを削除する
	public void RemoveItemToInventory(ITEM_TYPE itemType) {
		int searchIndex = 0;
		// Removes only the first item of the given type, with the same break rule as above.
		foreach(ItemState item in m_InventoryList) {
			//同一アイテムかチェック
			ITEM_TYPE type = ItemManager.GetItemType(item.item_id);
			if(itemType == type) {
				RemoveItemToInventory(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	public void RemoveItemToInventory(ITEM_CATEGORY itemCategory) {
		int searchIndex = 0;
		// Removes only the first item of the given category; SetReNewGameData repeats calls to
		// clear more.
		foreach(ItemState item in m_InventoryList) {
			//同一アイテムかチェック
			ITEM_CATEGORY category = ItemManager.GetItemCategory(item.item_id);
			if(itemCategory == category) {
				RemoveItemToInventory(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	//インベントリから指定IDアイテムのインスタンスを１つ削除する
	public void RemoveItemIDToInventory(int item_id) {
		// ExecQuestClear calls this once per required count to take collected items away.
		int searchIndex = 0;
		foreach(ItemState item in m_InventoryList) {
			//同一アイテムかチェック
			if(item_id == item.item_id) {
				RemoveItemToInventory(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	//指定インデックスアイテムを削除
	private void RemoveItemToInventory(int index) {
		// Indexes at or past the end are ignored; after removal the item id goes to
		// QuestUpdate_CollectItem so collect quests fall to the new count.
		if(index >= m_InventoryList.Count) {
			return;
		}

		int item_id = m_InventoryList[index].item_id;
		m_InventoryList.RemoveAt(index);
		QuestUpdate_CollectItem(item_id);
	}
	#endregion




	#region Storage メソッド
	//倉庫にアイテムを入手する
	public void AddItemToStorage(ItemState item) {
		// Unlike the inventory, a full storage turns away VALUABLE items too, although they are
		// not counted toward its 150 slots.
		if(IsStorageFull()) {
			return;
		}
		m_StorageList.Add(item);
	}
	//倉庫から指定アイテムを削除する
	public void RemoveItemToStorage(ItemState removeTargetItem) {
		int searchIndex = 0;
		// Only the first matching stored item is removed; the break keeps the foreach valid.
		foreach(ItemState item in m_StorageList) {
			//同一アイテムかチェック
			if(ItemManager.IsSameItems(removeTargetItem, item)) {
				RemoveItemToStorage(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	//倉庫から指定したタイプの先頭のアイテムを削除する
	public void RemoveItemToStorage(ITEM_CATEGORY itemCategory) {
		int searchIndex = 0;
		foreach(ItemState item in m_StorageList) {
			//同一アイテムかチェック
			ITEM_CATEGORY category = ItemManager.GetItemCategory(item.item_id);
			if(itemCategory == category) {
				RemoveItemToStorage(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	//指定インデックスアイテムを削除
	private void RemoveItemToStorage(int index) {
		if(index >= m_StorageList.Count) {
			return;
		}
		m_StorageList.RemoveAt(index);
	}
	#endregion




	#region Equip メソッド
	//装備品にアイテムを設定する(役職情報が必要ない場合)
	public void AddItemToEquip(ItemState item, int part) {
		// Casts the int to a part and uses the current role.
		AddItemToEquip(item, (ITEM_EQUIP_PARTS)part);
	}
	//装備品にアイテムを設定する(役職情報は現在のプレイヤー情報を取得する)
	public void AddItemToEquip(ItemState item, ITEM_EQUIP_PARTS part) {
		PLAYER_ROLE role = GetPlayerRole();
		AddItemToEquip(item, role, part);
	}
	//装備品にアイテムを設定する(役職情報をパラメータで設定)
	public void AddItemToEquip(ItemState item, PLAYER_ROLE role, ITEM_EQUIP_PARTS part) {
		// Overwrites the slot without handing back the previous item, so any item that must be
		// kept has to be taken out first.
		m_PlayerEquips[(int)role, (int)part] = item;
	}
	//装備から指定アイテムを削除する
	public void RemoveItemToEquip(ItemState item) {
		// Searches only the current role's seven parts and clears the first slot holding the same
		// item.
		for(int part = 0; part < m_PlayerEquips.GetLength(1); part++) {
			ItemState _item = GetEquipState(part);
			if(ItemManager.IsSameItems(item, _item)) {
				RemoveItemToEquip(part);
				break;
			}
		}
	}
	//装備品に設定されたアイテムを削除する(役職情報が必要ない場合)
	public void RemoveItemToEquip(int part) {
		RemoveItemToEquip((ITEM_EQUIP_PARTS)part);
	}
	//装備品に設定されたアイテムを削除する(役職情報は現在のプレイヤー情報を取得する)
	public void RemoveItemToEquip(ITEM_EQUIP_PARTS part) {
		PLAYER_ROLE role = GetPlayerRole();
		RemoveItemToEquip(role, part);
	}
	//装備品に設定されたアイテムを削除する(役職情報をパラメータで設定)
	public void RemoveItemToEquip(PLAYER_ROLE role, ITEM_EQUIP_PARTS part) {
		// Writes an empty slot: a new ItemState with an empty affix list and item_id -1, the
		// marker the wear-out and costume-change code test for.
		m_PlayerEquips[(int)role, (int)part] = new ItemState();
		m_PlayerEquips[(int)role, (int)part].affixList = new List<Affix>();
		m_PlayerEquips[(int)role, (int)part].item_id = -1;
	}
	//装備情報を取得(役職情報が必要ない場合)
	public ItemState GetEquipState(ITEM_EQUIP_PARTS part) {
		PLAYER_ROLE role = GetPlayerRole();
		return GetEquipState(role, part);
	}
	//装備情報を取得(役職情報は現在のプレイヤー情報を取得する)
	public ItemState GetEquipState(int part) {
		PLAYER_ROLE role = GetPlayerRole();
		return GetEquipState(role, (ITEM_EQUIP_PARTS)part);
	}
	//装備品を取得(役職情報をパラメータで設定)
	public ItemState GetEquipState(PLAYER_ROLE role, ITEM_EQUIP_PARTS part) {
		return m_PlayerEquips[(int)role, (int)part];
	}
	#endregion


	#region ItemState関連メソッド(インベントリ)
	//インベントリリストを取得
	public List<ItemState> GetInventoryList(ITEM_CATEGORY categoryFilter) {
		List<ItemState> list = new List<ItemState>();
		foreach(ItemState item in m_InventoryList) {
			// ITEM_CATEGORY.NONE returns every item; the result is a new list, so adding to or
			// removing from it leaves the inventory unchanged.
			if(categoryFilter == ITEM_CATEGORY.NONE || categoryFilter == ItemManager.GetItemCategory(item.item_id)) {
				list.Add(item);
			}
		}
		return list;
	}
	//倉庫リストを取得
	public List<ItemState> GetStorageList(ITEM_CATEGORY categoryFilter) {
		List<ItemState> list = new List<ItemState>();
		foreach(ItemState item in m_StorageList) {
			if(categoryFilter == ITEM_CATEGORY.NONE || categoryFilter == ItemManager.GetItemCategory(item.item_id)) {
				list.Add(item);
			}
		}
		return list;
	}
	//インベントリの現在数を取得する
	private int CountInventory() {
		int count = 0;

		foreach(ItemState item in m_InventoryList) {
			// VALUABLE items are left out, so they never use up the 90 inventory slots.
			if(ItemManager.GetItemCategory(item.item_id) != ITEM_CATEGORY.VALUABLE) {
				count++;
			}
		}
		return count;
	}
	//倉庫の現在数を取得する
	private int CountStorage() {
		int count = 0;

		foreach(ItemState item in m_StorageList) {
			if(ItemManager.GetItemCategory(item.item_id) != ITEM_CATEGORY.VALUABLE) {
				count++;
			}
		}
		return count;
	}
	//インベントリの最大数を取得
	public int GetMaxInventoryNum() {
		return 90;
	}
	//倉庫の最大数を取得
	public int GetMaxStorageNum() {
		return 150;
	}
	//インベントリが満タンか
	public bool IsInventoryFull() {
		// Exactly the negation of IsInventoryEmpty, which is true while fewer than 90 non-valuable
		// items are held: 89 gives not full, 90 gives full.
		if(IsInventoryEmpty()) {
			return false;
		}
		return true;
	}
	//インベントリに空きがあるか
	public bool IsInventoryEmpty() {
		if(GetMaxInventoryNum() > CountInventory()) {
			return true;
		}
		return false;
	}
	//倉庫が満タンか
	public bool IsStorageFull() {
		// Same rule as the inventory with a limit of 150 non-valuable items.
		if(IsStorageEmpty()) {
			return false;
		}
		return true;
	}
	//倉庫に空きがあるか
	public bool IsStorageEmpty() {
		if(GetMaxStorageNum() > CountStorage()) {
			return true;
		}
		return false;
	}

	//インベントリリストの中身を昇順で整列する
	public void SortInventoryList() {
		// Orders by item_id ascending through the difference of the ids; List.Sort is not stable,
		// so items sharing an id may change their order.
		m_InventoryList.Sort((ItemState a, ItemState b) => (a.item_id - b.item_id));
	}
	//倉庫リストの中身を昇順で整列する
	public void SortStorageList() {
		m_StorageList.Sort((ItemState a, ItemState b) => (a.item_id - b.item_id));
	}

	//インベントリから、item_idで指定したアイテムの内の1つの情報を取得
	public ItemState GetItemIDToInventoryItem(int item_id) {
		foreach(ItemState item in m_InventoryList) {
			if(item.item_id == item_id) {
				return item;
			}
		}
		// No match returns a newly constructed ItemState rather than null.
		return new ItemState();
	}
	//インベントリから、typeで指定したアイテムの内の1つの情報を取得
	public ItemState GetItemTypeToInventoryItem(ITEM_TYPE itemType) {
		foreach(ItemState item in m_InventoryList) {
			if(ItemManager.GetItemType(item.item_id) == itemType) {
				return item;
			}
		}
		return new ItemState();
	}
	//インベントリから、指定IDのアイテムの数を取得
	public int GetItemIDToInventoryCount(int item_id) {
		int count = 0;
		foreach(ItemState item in m_InventoryList) {
			if(item.item_id == item_id) {
				count++;
			}
		}
		return count;
	}
	//インベントリから、指定カテゴリのアイテムの数を取得
	public int GetItemCategoryToInventoryCount(ITEM_CATEGORY itemCategory) {
		int count = 0;
		foreach(ItemState item in m_InventoryList) {
			if(ItemManager.GetItemCategory(item.item_id) == itemCategory) {
				count++;
			}
		}
		return count;
	}
	//インベントリから、指定タイプのアイテムの数を取得
	public int GetItemTypeToInventoryCount(ITEM_TYPE itemType) {
		int count = 0;
		foreach(ItemState item in m_InventoryList) {
			if(ItemManager.GetItemType(item.item_id) == itemType) {
				count++;
			}
		}
		return count;
	}

	//インベントリにあるアイテムを鑑定する
	public void ExecIdentifyInventoryItem(ItemState state) {
		// Finds the first inventory item that ItemManager.IsSameItems matches to state and clears
		// its unidentified flag through the index overload.
		int searchIndex = 0;
		foreach(ItemState item in m_InventoryList) {
			//同一アイテムかチェック
			if(ItemManager.IsSameItems(item, state)) {
				ExecIdentifyInventoryItem(searchIndex);
				break;
			}
			searchIndex++;
		}
	}
	//指定インデックスのアイテムを鑑定
	private void ExecIdentifyInventoryItem(int index) {
		// Reads the entry, clears the flag and stores it back at the same index.
		ItemState state = m_InventoryList[index];
		state.isUnidentified = false;
		m_InventoryList[index] = state;
	}
	#endregion




	#region Skill メソッド
	//保持しているスキルポイントを取得
	public int GetSkillPoint() {
		PLAYER_ROLE role = GetPlayerRole();
		return GetSkillPoint(role);
	}
	//保持しているスキルポイントを取得(役職指定)
	public int GetSkillPoint(PLAYER_ROLE role) {
		return m_SkillPoint[(int)role];
	}
	//スキルポイントを保持リストに加える
	public void AddSkillPoint(int value) {
		PLAYER_ROLE role = GetPlayerRole();
		AddSkillPoint(value, role);
	}
	//スキルポイントを保持リストに加える(指定役職)
	public void AddSkillPoint(int value, PLAYER_ROLE role) {
		// The value is added as given, so a negative value lowers the total.
		m_SkillPoint[(int)role] += value;
	}

	//指定のスキルidのレベルを変更する
	public void AddSkillLv(int skill_id, int value) {
		// Only the first entry with that skill_id changes; the result is capped at
		// SkillManager.GetLearnMaxSkillLv, e.g. level 4 plus 3 with a cap of 5 gives 5. An unknown
		// skill id changes nothing.
		for(int i = 0; i < m_SkillStateList.Count; i++) {
			if(m_SkillStateList[i].skill_id == skill_id) {
				SkillState state = m_SkillStateList[i];
				state.skill_lv = state.skill_lv + value;

				//SkillListの値を超えないようにする
				int maxLv = SkillManager.GetLearnMaxSkillLv(skill_id);
				if(state.skill_lv > maxLv) {
					state.skill_lv = maxLv;
				}

				m_SkillStateList[i] = state;
				break;
			}
		}
	}
	#endregion




	//リソースに格納したスプライトシートをスプライト分割ロード
	public Sprite LoadSlicedSprite(string filePath, string spriteName) {
		// Loads every Sprite under the Resources path and returns the first whose name equals
		// spriteName, or null when none matches.
		Sprite[] sprites = Resources.LoadAll<Sprite>(filePath);
		return Array.Find(sprites, sprite => sprite.name.Equals(spriteName));
	}


	//ポータル生成時の現在マップのセーブ情報を保存
	public void SavePortalMap(int map_id, Vector2 pos) {
		// Only one portal location is kept; saving again replaces it.
		m_SavedPortalMap.map_id = map_id;
		m_SavedPortalMap.pos_x = pos.x;
		m_SavedPortalMap.pos_y = pos.y;
	}
	//ポータル生成時の現在マップのセーブ情報を削除
	public void RemovePortalMap() {
		// -1 for the map id and both coordinates is how an absent portal is stored.
		m_SavedPortalMap.map_id = -1;
		m_SavedPortalMap.pos_x = -1.0f;
		m_SavedPortalMap.pos_y = -1.0f;
	}

	//新規で開始する場合全マップの霧状態を初期化
	public void InitMapFogState() {
		m_MapFogStateList = new List<MapFogState>();
	}

	//一度訪れたマップから出る場合の、マップの霧状態の保存
	public void SaveMapFogState(int map_id, byte[] values) {
		// Update-or-insert by map_id: an existing entry gets a fresh copy of values, otherwise a
		// new entry is appended. Copying into a new array lets the caller reuse its buffer
		// afterwards.
		MapFogState newMapFogState;

		//既存のステートを更新
		for(int i = 0; i < m_MapFogStateList.Count; i++) {
			newMapFogState = m_MapFogStateList[i];
			if(newMapFogState.map_id == map_id) {
				newMapFogState.fogValues = new byte[values.Length];
				Array.Copy(values, newMapFogState.fogValues, values.Length);
				m_MapFogStateList[i] = newMapFogState;
				return;
			}
		}

		//無ければ追加
		newMapFogState = new MapFogState();
		newMapFogState.map_id = map_id;
		newMapFogState.fogValues = new byte[values.Length];
		Array.Copy(values, newMapFogState.fogValues, values.Length);
		m_MapFogStateList.Add(newMapFogState);
	}




	#region Player Exp/Lv メソッド
	//プレイヤーに経験値を追加(プレイヤーステートから職業判断)
	public void AddPlayerExp(int value) {
		PLAYER_ROLE role = GetPlayerRole();
		AddPlayerExp(value, role);
	}
	//プレイヤーに経験値を追加(指定職業)
	public void AddPlayerExp(int value, PLAYER_ROLE role) {

		// The statistic counts the full value even when the role is already at the maximum level
		// and the experience itself is discarded.
		PlayingState.totalExp += value;

		//Lv表から次のLv情報を参照
		int lv = GetPlayerLv(role);
		Data_PlayerLv.Param param = ParamManager.GetPlayerLvParam(lv);

		//-1ならすでに最大Lv、それ以上Lvupしない
		if(param.nextExp == -1) {
			return;
		}

		//経験値加算
		m_PlayerNowExp[(int)role] += value;

		// Each pass spends nextExp of the current level and grants that row's addSkillPoint.
		// Example with nextExp 100 at level 1 and 150 at level 2: holding 80 and gaining 200 gives
		// 280, then 180 at level 2, then 30 at level 3 if level 3 needs more than 30. A level
		// whose nextExp is -1 ends the loop and keeps the leftover.
		while(true) {
			//Lv表から次のLv情報を参照
			lv = GetPlayerLv(role);
			int exp = GetPlayerNowExp(role);
			param = ParamManager.GetPlayerLvParam(lv);

			if(param.nextExp == -1) {
				break;
			}

			//現在の経験値から必要経験値を判定
			if(exp < param.nextExp) {
				break;
			}

			//経験値分減算
			m_PlayerNowExp[(int)role] -= param.nextExp;

			//Lv上昇処理
			m_PlayerLv[(int)role]++;

			//スキルポイント取得
			m_SkillPoint[(int)role] += param.addSkillPoint;
		}
	}
	#endregion



	#region Skill メソッド
	//スキル再配分処理
	public void ResetPlayerSkill() {
		PLAYER_ROLE role = GetPlayerRole();
		ResetPlayerSkill(role);
	}
	/// <summary>
	/// Refunds every allotted level of the role's skills: normal skills go down to 0 and BASESKILL
	/// ones to 1, each step adding GetLvupNeedPoint for the level reached. Example: a normal skill
	/// at level 3 refunds the costs for levels 2, 1 and 0. Afterwards every SKILL slot of the bar
	/// becomes NONE and slot 0 gets skill 0 again.
	/// </summary>
	public void ResetPlayerSkill(PLAYER_ROLE role) {
		//ポイント加算用スキルポイント変数を用意
		int addSkillPoint = 0;

		//スキルリスト参照
		for(int i = 0; i < m_SkillStateList.Count; i++) {
			SkillState state = m_SkillStateList[i];
			//指定職業かどうか
			if(SkillManager.GetRole(state.skill_id) != role) {
				continue;
			}
			//スキルが振られているかチェック
			if(state.skill_lv > 0) {
				//振られているスキルLvを0にすると同時にSPを加算
				while(true) {
					//通常スキルの場合は0
					if(SkillManager.GetSkillType(state.skill_id) != SKILL_TYPE.BASESKILL && state.skill_lv <= 0) {
						break;
					}
					//立ち回りスキルの場合は1
					if(SkillManager.GetSkillType(state.skill_id) == SKILL_TYPE.BASESKILL && state.skill_lv <= 1) {
						break;
					}

					//Lv1下げる
					state.skill_lv -= 1;

					//1Lv分のスキルポイントを加算用に保存
					addSkillPoint += SkillManager.GetLvupNeedPoint(state.skill_id, state.skill_lv);
				}
				// The lowered level is written back by index once its loop ends.
				m_SkillStateList[i] = state;
			}
		}

		//スキルポイント加算
		AddSkillPoint(addSkillPoint, role);

		//コマンドバーをリセット
		List<Command> cmdList = GetPlayerState_CmdList();
		// cmdList is the player's own list object, so the slot edits below take effect without a
		// SetPlayerState call.
		Command commandSt = new Command();

		//装備しているスキルを「無し」に
		for(int i = 0; i < cmdList.Count; i++) {
			commandSt = cmdList[i];
			if(commandSt.Type == CMD_TYPE.SKILL) {
				commandSt = new Command();
				commandSt.Type = CMD_TYPE.NONE;
				commandSt.id = -1;
				commandSt.CurrentRecastTime = 0;
				cmdList[i] = commandSt;
			}
		}

		//基本スキルのみ設定
		commandSt = new Command();
		commandSt.Type = CMD_TYPE.SKILL;
		commandSt.id = 0;
		cmdList[0] = commandSt;
	}
	#endregion




	//指定名のゲームオブジェクトの下にあるオブジェクトを走査し、要素を抜き出す
	public GameObject[] GetChildrenObj(string parentName) {
		//親オブジェクトを名前で取得
		GameObject parentObj = GameObject.Find(parentName);

		// GameObject.Find only finds active objects; no match returns null rather than an empty
		// array.
		if(parentObj == null) {
			return null;
		}

		//解析
		Transform[] ts = parentObj.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren includes the parent's own Transform and, by default, only active
		// children, so the parent object is part of the result.
		IEnumerable<GameObject> objects = ts.Select(t => t.gameObject);


		return objects.ToArray();
	}

	//プレイヤーが装備しているミニオン生成アイテム情報(役職情報が必要ないとき)
	public ItemState GetMinionItemState() {
		PLAYER_ROLE role = GetPlayerRole();
		return GetMinionItemState(role);
	}
	//プレイヤーが装備しているミニオン生成アイテム情報(役職情報のパラメータ指定)
	public ItemState GetMinionItemState(PLAYER_ROLE role) {
		// Reads the MINION part of the given role; an empty slot has item_id -1.
		ItemState item = m_PlayerEquips[(int)role, (int)ITEM_EQUIP_PARTS.MINION];
		return item;
	}




	//生成したミニオンの現在数を取得(役職情報が必要ないとき)
	public Int32 GetMakeMinionCount() {
		PLAYER_ROLE role = GetPlayerRole();
		return GetMakeMinionCount(role);
	}
	//生成したミニオンの現在数を取得(役職情報のパラメータ指定)
	public Int32 GetMakeMinionCount(PLAYER_ROLE role) {
		Int32 count = m_MakeMinionCount[(int)role];
		return count;
	}
	//生成したミニオン数を加算(役職情報が必要ないとき)
	public void AddMakeMinionCount(Int32 count) {
		PLAYER_ROLE role = GetPlayerRole();
		AddMakeMinionCount(count, role);
	}
	//生成したミニオン数を加算(役職情報のパラメータ指定)
	public void AddMakeMinionCount(Int32 count, PLAYER_ROLE role) {
		m_MakeMinionCount[(int)role] += count;
	}




	//指定idのマップがウェイポイントセーブされているかどうか
	public System.Boolean IsMapWaypointSaved(int map_id) {
		foreach(SavedMap waypoint in m_SavedWaypointList) {
			if(waypoint.map_id == map_id) {
				return true;
			}
		}
		return false;
	}

	//ウェイポイントが触られた時に、現在位置をセーブ保存
	public void SaveWaypointMap(int map_id, Vector2 pos) {
		// A map already saved keeps its first position; a new entry is added and the list
		// re-sorted by map_id.
		if(IsMapWaypointSaved(map_id)) {
			return;
		}

		SavedMap state = new SavedMap();
		state.map_id = map_id;
		state.pos_x = pos.x;
		state.pos_y = pos.y;
		m_SavedWaypointList.Add(state);
		m_SavedWaypointList.Sort((SavedMap a, SavedMap b) => (a.map_id - b.map_id));
	}

	//カテゴリでフィルタしてウェイポイントデータを取得する
	public List<SavedMap> GetWaypointList(MAP_ACT_CATEGORY category) {
		List<SavedMap> list = new List<SavedMap>();
		foreach(SavedMap waypoint in m_SavedWaypointList) {
			MAP_ACT_CATEGORY _category = MapManager.GetActCategory(waypoint.map_id);
			// NONE works as a wildcard on either side: a NONE request returns every waypoint, and
			// a waypoint whose map has NONE as its act category appears in every filtered list.
			if(category == MAP_ACT_CATEGORY.NONE || _category == MAP_ACT_CATEGORY.NONE || category == _category) {
				list.Add(waypoint);
			}
		}
		return list;
	}





	#region Player Costume メソッド
	//指定IDのプレイヤーが解放されているかどうか
	public System.Boolean IsUnlockCostume(int player_id) {

		//範囲外のIDは未解放扱い
		if(player_id >= 6) {
			return false;
		}

		return m_IsUnlockCostume[player_id];
	}

	//職業の変更
	public void ExecCostumeChange(int new_id) {
		// Runs as a coroutine because loading the new character's resources spans frames.
		StartCoroutine(_ExecCostumeChange(new_id));
	}

	/// <summary>
	/// When the role changes, the two roles swap command bars through m_SavedCommandList: the
	/// current bar is copied, the saved bar applied, and the copy becomes the saved bar. With the
	/// unequip option, each filled part of the old role goes to the inventory if there is room or
	/// is dropped at the player's position, and the part is emptied. A change within the same role
	/// keeps both bar and gear.
	/// </summary>
	private IEnumerator _ExecCostumeChange(int new_id) {

		//オプションの装備解除フラグを保存
		Boolean isUnequip = m_IsChangeClassUnEquip;

		//新規に選択したプレイヤーIDのロール情報を取得
		int old_id = GetPlayerState().id;
		PLAYER_ROLE old_role = GetPlayerRole(old_id);
		PLAYER_ROLE new_role = GetPlayerRole(new_id);


		//オプションで装備解除が有効の場合、装備解除処理
		List<Command> oldCmdList = new List<Command>(GetPlayerState_CmdList());
		if(old_role != new_role) {
			//セーブ用プレイヤーコマンドリストから、前のロールのコマンドリストに置き換える
			SetPlayerState_CmdList(m_SavedCommandList);

			if(isUnequip) {
				for(int i = 0; i < 7; i++) {
					//装備品情報を取得
					ItemState equipItem = m_PlayerEquips[(int)old_role, i];

					if(equipItem.item_id != -1) {
						//所持品に空きがあったら
						if(IsInventoryEmpty()) {
							AddItemToInventory(equipItem);
						}
						//空きが無いなら足元に置く
						else {
							//入手したキャラクターのマップ位置を使用
							int map_id = CurrentMapID;

							//プレイヤー位置を取得
							Vector2 pos = (Vector2)CharacterManager.GetPlayerObjectPos();

							MapItemState setItemState = ItemManager.CreateMapItemState(equipItem, map_id, pos);
							ItemManager.LoadMapItem(setItemState, 10.0f, false);
						}
					}
					// RemoveItemToEquip(int) takes the role from the player state, which still
					// holds old_id at this point, so it clears the old role's part; the id is
					// changed only afterwards.
					RemoveItemToEquip(i);
				}
				//セーブ対象コマンドリストにも状態保管
				m_SavedCommandList = new List<Command>(oldCmdList);
			}
			//装備解除しないなら
			else {
				//セーブ対象コマンドリストにも状態保管
				m_SavedCommandList = new List<Command>(oldCmdList);
			}
		}

		//プレイヤーステートのIDを更新
		CharacterState playerState = GetPlayerState();
		playerState.id = new_id;
		SetPlayerState(playerState);


		MapCharacter player = CharacterManager.GetPlayerMapCharacter();

		//アニメーションバンドルをロードして初期化
		player.InitAnimationBundle();

		//リソースのロードを開始
		StartCoroutine(player.LoadCharacter(playerState));
		// Polls IsEndLoad once per frame until the character reports its resources loaded.
		while(!player.IsEndLoad) {
			yield return null;
		}
	}
	#endregion




	#region Inventory メソッド
	//インベントリ内の鑑定未完了アイテムの数を取得する
	public Int32 GetUnidentInventoryCount() {
		Int32 count = 0;
		foreach(ItemState item in m_InventoryList) {
			if(item.isUnidentified) {
				count++;
			}
		}
		return count;
	}
	//全ての未鑑定アイテムを鑑定する
	public void ExecAllIdentInventory() {
		for(int i = 0; i < m_InventoryList.Count; i++) {
			ItemState tmp = m_InventoryList[i];
			if(tmp.isUnidentified) {
				tmp.isUnidentified = false;
				m_InventoryList[i] = tmp;
			}
		}
	}

	//指定したアイテムの耐久値を回復
	public void ExecRepairInventory(ItemState repairItem) {
		// Restores the first matching item to maxDurability, identified or not.
		for(int i = 0; i < m_InventoryList.Count; i++) {
			ItemState itemState = m_InventoryList[i];
			if(ItemManager.IsSameItems(itemState, repairItem)) {
				itemState.nowDurability = itemState.maxDurability;
				m_InventoryList[i] = itemState;
				break;
			}
		}
	}
	//インベントリ内のすべてのアイテムを修復
	public void ExecAllRepairInventory() {
		for(int i = 0; i < m_InventoryList.Count; i++) {
			ItemState itemState = m_InventoryList[i];
			// Unidentified items are skipped and keep their wear.
			if(!itemState.isUnidentified) {
				itemState.nowDurability = itemState.maxDurability;
				m_InventoryList[i] = itemState;
			}
		}
	}
	public void ExecRepairEquip(Int32 part) {
		// Parts outside 0 to 6 are ignored; unlike the inventory version, the identified state is
		// not checked.
		if(part < 0 || part >= 7) {
			return;
		}
		ItemState itemState = GetEquipState(part);
		itemState.nowDurability = itemState.maxDurability;
		AddItemToEquip(itemState, part);
	}
	//装備品内のすべてのアイテムを修復
	public void ExecAllRepairEquip() {
		for(int i = 0; i < 7; i++) {
			ExecRepairEquip(i);
		}
	}

	//修復対象のアイテム数を取得
	public Int32 CountRepairTargetInventoryItem() {
		Int32 count = 0;
		foreach(ItemState state in m_InventoryList) {
			// Counts identified items below max durability, the same items ExecAllRepairInventory
			// restores.
			if(state.maxDurability > state.nowDurability && state.isUnidentified == false) {
				count++;
			}
		}
		return count;
	}
	public Int32 CountRepairTargetEquipItem() {
		Int32 count = 0;
		for(int i = 0; i < 7; i++) {
			ItemState state = GetEquipState(i);
			if(state.maxDurability > state.nowDurability && state.isUnidentified == false) {
				count++;
			}
		}
		return count;
	}

	//装備を消耗する状態異常を食らった際に装備品を消耗させる
	public void WearOutEquipFromDamage() {
		// Empty slots, weapons and minion items are skipped. Random.Range(-6, 2) on ints yields -6
		// to 1 and WearOutEquip ignores values of 0 or less, so each remaining part loses 1
		// durability with a chance of 1 in 8.
		for(int i = 0; i < 7; i++) {
			ItemState tmpState = GetEquipState(i);
			ITEM_TYPE type = ItemManager.GetItemType(tmpState.item_id);
			if(tmpState.item_id == -1 || type == ITEM_TYPE.WEAPON || type == ITEM_TYPE.MINION) {
				continue;
			}
			Int32 num = UnityEngine.Random.Range(-6, 2);
			WearOutEquip(num, ref tmpState);
			AddItemToEquip(tmpState, i);
		}
	}
	//武器を消費する攻撃を実行した際に武器を消耗させる
	public void WearOutEquipToDamage() {
		// Covers WEAPON items only, with the same 1 in 8 chance of losing 1 durability per call.
		for(int i = 0; i < 7; i++) {
			ItemState tmpState = GetEquipState(i);
			ITEM_TYPE type = ItemManager.GetItemType(tmpState.item_id);
			if(tmpState.item_id == -1 || type != ITEM_TYPE.WEAPON) {
				continue;
			}
			Int32 num = UnityEngine.Random.Range(-6, 2);
			WearOutEquip(num, ref tmpState);
			AddItemToEquip(tmpState, i);
		}
	}
	//アイテムを消耗させる
	private void WearOutEquip(Int32 value, ref ItemState item) {
		if(value <= 0) {
			return;
		}
		if(item.nowDurability <= 0) {
			return;
		}
		item.nowDurability -= value;
		if(item.nowDurability < 0) {
			item.nowDurability = 0;
		}

		//装備品の耐久が0になったらアナウンスを出す
		if(item.nowDurability <= 0) {
			// The message is UI text 4020, the item name in double quotes, then UI text 4021,
			// shown in light red (255, 128, 128).
			String itemName = ItemManager.GetItemName(item.item_id, item.highGrade_id, LANG_SETTING.NONE);
			String text = String.Empty;
			switch(ConfigManager.Language) {
				case LANG_SETTING.JP:
					text = UIManager.GetUIText(4020, LANG_SETTING.NONE) + "\"" + itemName + "\"" + UIManager.GetUIText(4021, LANG_SETTING.NONE);
					break;
				case LANG_SETTING.EN:
					text = UIManager.GetUIText(4020, LANG_SETTING.NONE) + "\"" + itemName + "\"" + UIManager.GetUIText(4021, LANG_SETTING.NONE);
					break;
				case LANG_SETTING.ZH_CN:
					text = UIManager.GetUIText(4020, LANG_SETTING.NONE) + "\"" + itemName + "\"" + UIManager.GetUIText(4021, LANG_SETTING.NONE);
					break;
			}
			Color color = new Color32(255, 128, 128, 255);
			UIManager.SendAnnounce(text, color);

			AudioManager.PlaySE("SE0150", 0f);
		}
	}
	#endregion


	#region Edit/Conversion メソッド
	//指定したレア度のエディット用素材の残数を取得する
	public Int32 GetEditAffixMaterial(ITEM_RARITY rarity) {
		// Rarity values 5 and above have no counter and read as 0.
		if((int)rarity >= 5) {
			return 0;
		}
		return m_EditAffixMaterials[(int)rarity];
	}
	//指定したレア度のエディット用素材の残数を増減させる
	public void AddEditAffixMaterial(ITEM_RARITY rarity, int value) {
		if((int)rarity >= 5) {
			return;
		}

		// Clamped to 0..9999, e.g. 9998 + 5 gives 9999 and 2 - 5 gives 0.
		m_EditAffixMaterials[(int)rarity] += value;
		if(m_EditAffixMaterials[(int)rarity] < 0) {
			m_EditAffixMaterials[(int)rarity] = 0;
		}
		if(m_EditAffixMaterials[(int)rarity] > 9999) {
			m_EditAffixMaterials[(int)rarity] = 9999;
		}
	}
	//エディット用素材への変換処理
	public void ExecConversionMaterial(UI_ITEMSLOT_TYPE itemSlotType, ItemState itemState) {
		//もし編集中のアイテムだったら編集UIを初期化する
		if(ItemManager.IsSameItems(itemState, UIManager.EditItemState)) {
			// When the converted item is the one open in the edit UI, that UI state is reset first
			// so it does not keep pointing at an item about to be removed; the conversion then
			// yields one material of the item's rarity.
			UIManager.InitEditItemState();
		}

		//エディット用アフィックスマテリアルを加算
		AddEditAffixMaterial(itemState.rarity, 1);

		//アイテム取得元によって処理を変更
		switch(itemSlotType) {
			case UI_ITEMSLOT_TYPE.INVENTORY:
				RemoveItemToInventory(itemState);
				break;
			case UI_ITEMSLOT_TYPE.EQUIP:
				RemoveItemToEquip(itemState);
				break;
		}

		PlayingState.conversionCount += 1;
	}
	//エディット用素材への一括変換処理
	public void ExecAllConversionMaterial() {
		// Walks from the end so removing index i does not shift items not yet visited.
		Int32 count = m_InventoryList.Count;
		for(int i = count - 1; i >= 0; i--) {
			ItemState item = m_InventoryList[i];

			//装備品かどうか
			Boolean isEquip = true;
			// An item is converted only if it is in the EQUIP category, below LEGEND rarity unless
			// IsConversionHighGrade is set, and not the item open in the edit UI.
			if(ItemManager.GetItemCategory(item.item_id) != ITEM_CATEGORY.EQUIP) {
				isEquip = false;
			}

			//上位変換を含めるかどうか
			if(!IsConversionHighGrade && item.rarity >= ITEM_RARITY.LEGEND) {
				isEquip = false;
			}

			//編集中の装備品じゃないか
			if(ItemManager.IsSameItems(item, UIManager.EditItemState)) {
				isEquip = false;
			}

			//条件を満たしていたら
			if(isEquip) {
				PlayingState.conversionCount += 1;
				AddEditAffixMaterial(item.rarity, 1);
				// Goes through the index overload, so collect-quest counts are refreshed for each
				// removed item.
				RemoveItemToInventory(i);
			}
		}
	}
	//指定のアイテムの指定インデックスにあるアフィックスのエディット処理
	public void ExecEditAffix(ItemState item, Int32 affix_idx) {
		// The item is looked up first in the inventory, then in the current role's equip slots; if
		// it is in neither, nothing changes, not even the edit count.
		int indexA = -1; //NONE
		int indexE = -1; //NONE
		//インベントリ内にあるアイテムかどうか
		for(int i = 0; i < m_InventoryList.Count; i++) {
			if(ItemManager.IsSameItems(item, m_InventoryList[i])) {
				indexA = i;
				break;
			}
		}

		//追加されたアイテムが装備品スロットにあるかどうか
		if(indexA == -1) {
			for(int j = 0; j < 7; j++) {
				if(ItemManager.IsSameItems(item, GetEquipState(j))) {
					indexE = j;
					break;
				}
			}
		}

		//どちらにも該当しなければ処理をしない
		if(indexA == -1 && indexE == -1) {
			return;
		}



		//アイテムIDから使うアフィックスIDの参照リストを取得
		var affixParamList = ItemManager.GetAffixParamList(item.item_id, item.item_lv);

		int minIndex = 0;
		// Random.Range on ints excludes the upper bound, so every index of affixParamList can be
		// drawn.
		int maxIndex = affixParamList.Count;

		Int32 affix_id = -1; //NONE
		Single primaryValue = 0.0f;
		Single secondaryValue = 0.0f;

		//適正なアフィックスを抽選するループ
		for(int loop = 0; loop < 64; loop++) {
			// Up to 64 draws; a draw is kept only if its probability roll succeeds and it repeats
			// neither the id nor the unique_id (when not -1) of another affix on the item. The
			// affix being replaced at affix_idx is skipped in that test, so it may be drawn again.
			int randomIndex = UnityEngine.Random.Range(minIndex, maxIndex);

			//確率を参照して外れていたらもう一度
			if(!ProbabilityCalclator.DetectFromPercent(affixParamList[randomIndex].probability)) {
				continue;
			}

			//確率に成功したアフィックスが、同一アイテム内の既存のアフィックスと被っていたかどうか
			Boolean isExisting = false;
			for(int i = 0; i < item.affixList.Count; i++) {
				//編集対象のアフィックスはスルー
				if(affix_idx == i) {
					continue;
				}

				//同じIDのアフィックスか
				if((int)affixParamList[randomIndex].id == item.affixList[i].affix_id) {
					isExisting = true;
					break;
				}

				//固有IDが既存のアフィックスと同じくなっていないか
				if(affixParamList[randomIndex].unique_id != -1) {
					if(affixParamList[randomIndex].unique_id == ParamManager.GetItemAffixParam(item.affixList[i].affix_id).unique_id) {
						isExisting = true;
						break;
					}
				}

			}
			if(isExisting) {
				continue;
			}

			//外れていなかったらアフィックスが確定で採用される
			affix_id = affixParamList[randomIndex].id;
			break;
		}


		//アフィックスIDがセットされていたら
		if(affix_id != -1) {
			//パラメータの抽選
			primaryValue = ItemManager.CalcAffixPrimaryValue(affix_id, item.item_lv);
			secondaryValue = ItemManager.CalcAffixSecondaryValue(affix_id, item.item_lv);


			//実際にリストに追加する
			Affix af = new Affix();
			af.affix_id = affix_id;
			af.primaryValue =primaryValue;
			af.secondaryValue = secondaryValue;
			// Replaces the affix at affix_idx; when all 64 draws fail, affix_id stays -1 and the
			// old affix is kept.
			item.affixList[affix_idx] = af;
		}


		//編集回数を追加する
		item.editCount++;

		//プレイ記録
		PlayingState.editAffixCount += 1;


		//編集したアイテムがインベントリ内のアイテムだったらリストに反映する
		if(indexA != -1) {
			// editCount and the statistic rise even when no new affix was drawn; the item is
			// written back where it was found and also becomes the edit UI's item.
			m_InventoryList[indexA] = item;
		}
		//編集したアイテムが装備品スロットにあったら装備スロットに反映する
		else if(indexE != -1) {
			AddItemToEquip(item, indexE);
		}

		UIManager.EditItemState = item;
	}
	#endregion


	#region Quest メソッド
	//クエストのターゲットタイプを文字列から変換
	public QUEST_TARGET_TYPE StringToQuestTargetType(string str) {
		// Any text other than the four names maps to NONE.
		switch(str) {
			case "ON_FLAG":
				return QUEST_TARGET_TYPE.ON_FLAG;
			case "OFF_FLAG":
				return QUEST_TARGET_TYPE.OFF_FLAG;
			case "KILL_ENEMY":
				return QUEST_TARGET_TYPE.KILL_ENEMY;
			case "COLLECT_ITEM":
				return QUEST_TARGET_TYPE.COLLECT_ITEM;
		}
		return QUEST_TARGET_TYPE.NONE;
	}

	//クエストの指定idの指定位置のターゲットタイプをスクリプトから取得
	public QUEST_TARGET_TYPE GetQuestTargetType(int quest_id, int idx) {
		// An unknown quest id gives NONE; idx indexes the row's target_type array directly.
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return QUEST_TARGET_TYPE.NONE;
		}
		return StringToQuestTargetType(qParam.target_type[idx]);
	}
	//クエストの指定idの全ターゲットタイプをスクリプトから取得
	public QUEST_TARGET_TYPE[] GetQuestTargetTypes(int quest_id) {
		// Four target slots, the same count as QuestState.values.
		QUEST_TARGET_TYPE[] types = new QUEST_TARGET_TYPE[4];
		for(int i = 0; i < types.Length; i++) {
			types[i] = GetQuestTargetType(quest_id, i);
		}
		return types;
	}

	//指定のクエストIDがメインクエストかどうか
	public System.Boolean IsMainQuest(int quest_id) {
		// Quests missing from the table are treated as not main.
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return false;
		}
		return qParam.isMainQuest;
	}

	//クエストステートリスト追加
	public void AddQuestList(int quest_id) {
		//存在する場合は何もしない
		foreach(QuestState state in m_QuestStateList) {
			// A quest already in the log or missing from the table is ignored. A new state starts
			// with four zero progress values and copies the report character, next quest and
			// cleared label from the table, then the log is re-sorted by quest_id.
			if(quest_id == state.quest_id) {
				return;
			}
		}

		//ターゲットIDのパラメータを参照
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return;
		}

		//クエストステートに追加するパラメータを作成
		QuestState qState = new QuestState();
		qState.quest_id = quest_id;
		qState.values = new int[4];
		for(int i = 0; i < qState.values.Length; i++) {
			qState.values[i] = 0;
		}

		qState.report_Char_id = qParam.reportChar_id;
		qState.nextQuest_id = qParam.nextQuest_id;
		qState.clearedAdv_label = qParam.clearedAdv_label;
		m_QuestStateList.Add(qState);
		m_QuestStateList.Sort((QuestState a, QuestState b) => (a.quest_id - b.quest_id));
	}

	//クエストステートリスト削除
	public void RemoveQuestList(int quest_id) {
		// Removes the first match; ids are unique in the log because AddQuestList skips
		// duplicates.
		for(int i = 0; i < m_QuestStateList.Count; i++) {
			if(quest_id == m_QuestStateList[i].quest_id) {
				m_QuestStateList.RemoveAt(i);
				return;
			}
		}
	}

	//受注しているクエストステート取得
	public QuestState GetQuestState(int quest_id) {
		// Quests not in the log give a state with quest_id -1, which ExecQuestClear checks for.
		foreach(QuestState state in m_QuestStateList) {
			if(state.quest_id == quest_id) {
				return state;
			}
		}
		return new QuestState() {quest_id = -1};
	}

	//クエスト名を表示言語に換算して返す
	public string GetQuestName(int quest_id, LANG_SETTING lang = LANG_SETTING.NONE) {
		// Returns "!ERROR" for an unknown quest or a language with no case; NONE means the
		// configured language.
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return "!ERROR";
		}

		//言語が指定されていない場合はコンフィグで取得
		if(lang == LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

		string str = "!ERROR";
		switch(lang) {
			case LANG_SETTING.JP:
				str = qParam.name_jp;
				break;
			case LANG_SETTING.EN:
				str = qParam.name_en;
				break;
			case LANG_SETTING.ZH_CN:
				str = qParam.name_zhcn;
				break;
		}
		return str;
	}

	//クエストの説明を表示言語に換算して返す
	public string GetQuestDescription(int quest_id, int index, int nowValue, LANG_SETTING lang = LANG_SETTING.NONE) {
		// For KILL_ENEMY and COLLECT_ITEM the target name in angle brackets goes before the
		// description in JP and after it in EN and ZH_CN, and a progress suffix follows when the
		// target value is above 1: target 5 with nowValue 2 appends " 2/5", a target of 1 shows no
		// count. Other types show the description alone.
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return "!ERROR";
		}

		//言語が指定されていない場合はコンフィグで取得
		if(lang == LANG_SETTING.NONE) {
			lang = ConfigManager.Language;
		}

		//クエストの目標値
		int targetValue = qParam.target_value[index];

		QUEST_TARGET_TYPE type = GetQuestTargetType(quest_id, index);

		//クエスト説明文を、文脈や言語ごとに適した並びで取得する
		string[] texts = new string[3];
		texts[0] = string.Empty;
		texts[1] = string.Empty;
		texts[2] = string.Empty;
		string targetName = string.Empty;

		//まずはターゲット名(敵名やアイテム名)を取得
		switch(type) {
			case QUEST_TARGET_TYPE.KILL_ENEMY:
				targetName = "<" + CharacterManager.GetCharName(qParam.target_id[index], lang) + ">";
				break;
			case QUEST_TARGET_TYPE.COLLECT_ITEM:
				targetName = "<" + ItemManager.GetItemName(qParam.target_id[index], -1, lang) + ">";
				break;
		}

		switch(type) {
			case QUEST_TARGET_TYPE.KILL_ENEMY:
			case QUEST_TARGET_TYPE.COLLECT_ITEM:
				switch(lang) {
					case LANG_SETTING.JP:
						texts[0] = targetName;
						texts[1] = qParam.description_jp[index];
						break;
					case LANG_SETTING.EN:
						texts[0] = qParam.description_en[index];
						texts[1] = targetName;
						break;
					case LANG_SETTING.ZH_CN:
						texts[0] = qParam.description_zhcn[index];
						texts[1] = targetName;
						break;
				}

				if(targetValue > 1) {
					texts[2] = " " + nowValue + "/" + targetValue;
				}

				break;
			default:
				switch(lang) {
					case LANG_SETTING.JP:
						texts[0] = qParam.description_jp[index];
						break;
					case LANG_SETTING.EN:
						texts[0] = qParam.description_en[index];
						break;
					case LANG_SETTING.ZH_CN:
						texts[0] = qParam.description_zhcn[index];
						break;
				}
				break;
		}

		//並びが整った ターゲット名、テキスト を結合して返す
		string str = string.Empty;
		foreach(string s in texts) {
			str += s;
		}
		return str;
	}

	//クエスト対象項目の数値初期化
	public void QuestUpdate_InitValue(int quest_id) {
		// Zeroes all four progress values of the first state with that quest id; ExecRestProcess
		// uses it for quest 3.
		for(int i = 0; i < m_QuestStateList.Count; i++) {
			QuestState state = m_QuestStateList[i];
			if(state.quest_id == quest_id) {
				for(int j = 0; j < state.values.Length; j++) {
					state.values[j] = 0;
				}
				m_QuestStateList[i] = state;
				break;
			}
		}
	}

	//クエスト対象項目の数値をアップデート(引数は倒した敵のId)
	public void QuestUpdate_KillEnemy(int enemy_id) {
		// Each KILL_ENEMY slot targeting enemy_id rises by one until it reaches its target value,
		// e.g. 4/5 becomes 5/5 and then stays. The increment goes through the values array
		// referenced by the list entry, so no write-back of the state is needed.
		for(int i = 0; i < m_QuestStateList.Count; i++) {
			QuestState state = m_QuestStateList[i];

			//ターゲットIDのパラメータを参照
			Data_Quest.Param qParam = ParamManager.GetQuestParam(state.quest_id);
			if(qParam == null) {
				return;
			}

			//クエストのターゲット目標を見て数値計上
			for(int j = 0; j < state.values.Length; j++) {
				int nowValue = state.values[j];
				int questTargetId = qParam.target_id[j];
				int questTargetValue = qParam.target_value[j];


				//クエストターゲットが指定エネミーの撃破で、目標数に達していないかどうか
				QUEST_TARGET_TYPE type = GetQuestTargetType(state.quest_id, j);
				if(type == QUEST_TARGET_TYPE.KILL_ENEMY && questTargetId == enemy_id && questTargetValue > nowValue) {
					m_QuestStateList[i].values[j]++;
				}
			}
		}
	}

	//クエスト対象項目の数値をアップデート イベント時の指定アイテム回収判定
	public void QuestUpdate_CollectItem() {
		// Sets every COLLECT_ITEM slot that has a target id to the current inventory count of that
		// item, without capping at the target value.
		for(int i = 0; i < m_QuestStateList.Count; i++) {
			QuestState state = m_QuestStateList[i];

			//ターゲットIDのパラメータを参照
			Data_Quest.Param qParam = ParamManager.GetQuestParam(state.quest_id);
			if(qParam == null) {
				return;
			}

			//クエストのターゲット目標を見て数値計上
			for(int j = 0; j < state.values.Length; j++) {
				//アイテム回収が目標のターゲットなら所持数を反映する
				QUEST_TARGET_TYPE type = GetQuestTargetType(state.quest_id, j);
				if(type == QUEST_TARGET_TYPE.COLLECT_ITEM && qParam.target_id[j] != -1) {
					int questTargetId = qParam.target_id[j];
					int value = GetItemIDToInventoryCount(questTargetId);

					m_QuestStateList[i].values[j] = value;
				}
			}
		}
	}

	//クエスト対象項目の数値をアップデート アイテムを入手した際の指定アイテム回収判定
	public void QuestUpdate_CollectItem(int item_id) {
		// Same recount limited to slots whose target is item_id; it runs after both adds and
		// removals, so progress can fall as well as rise.
		for(int i = 0; i < m_QuestStateList.Count; i++) {
			QuestState state = m_QuestStateList[i];

			//ターゲットIDのパラメータを参照
			Data_Quest.Param qParam = ParamManager.GetQuestParam(state.quest_id);
			if(qParam == null) {
				return;
			}

			//クエストのターゲット目標を見て数値計上
			for(int j = 0; j < state.values.Length; j++) {
				int questTargetId = qParam.target_id[j];
				int questTargetValue = qParam.target_value[j];

				//指定アイテムの回収が目標のターゲットなら所持数を反映する
				QUEST_TARGET_TYPE type = GetQuestTargetType(state.quest_id, j);
				if(type == QUEST_TARGET_TYPE.COLLECT_ITEM && questTargetId == item_id) {
					int value = GetItemIDToInventoryCount(item_id);
					m_QuestStateList[i].values[j] = value;
				}
			}
		}
	}

	//指定アイテムIDは指定数以上登録されているクエスト数がStateリスト内にあるかどうか
	public Boolean IsQuestCollectItem(int item_id, int cnt) {
		// True if any ordered quest has a COLLECT_ITEM target for item_id whose required count is
		// at least cnt; current progress is not considered.
		foreach(QuestState state in m_QuestStateList) {
			//ターゲットIDのパラメータを参照
			Data_Quest.Param qParam = ParamManager.GetQuestParam(state.quest_id);
			if(qParam == null) {
				return false;
			}
			for(int j = 0; j < state.values.Length; j++) {
				QUEST_TARGET_TYPE type = GetQuestTargetType(state.quest_id, j);
				int questTargetId = qParam.target_id[j];
				int questTargetValue = qParam.target_value[j];
				if(type == QUEST_TARGET_TYPE.COLLECT_ITEM && questTargetId == item_id) {
					if(questTargetValue >= cnt) {
						return true;
					}
				}
			}
		}
		return false;
	}
	//クエストクリア条件を満たしているかをチェックする
	public Boolean CheckClearQuestState(int quest_id) {
		// A quest missing from the table counts as cleared; otherwise every one of its slots must
		// pass.
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return true;
		}

		var qState = GetQuestState(quest_id);
		for(int i = 0; i < qState.values.Length; i++) {
			if(!CheckClearQuestState(quest_id, i)) {
				return false;
			}
		}

		return true;
	}
	/// <summary>
	/// NONE slots pass. ON_FLAG and OFF_FLAG read target_id as a scenario flag index, fail when it
	/// is out of range, and pass when the flag is on or off respectively. KILL_ENEMY and
	/// COLLECT_ITEM pass once progress reaches the target value, e.g. 3 of 3.
	/// </summary>
	public Boolean CheckClearQuestState(int quest_id, int index) {
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		if(qParam == null) {
			return true;
		}

		var qState = GetQuestState(quest_id);
		var type = GetQuestTargetType(qState.quest_id, index);
		int valueFlagIdx;
		int nowValue;
		int questTargetValue;
		switch(type) {
			case QUEST_TARGET_TYPE.NONE:
				return true;
			case QUEST_TARGET_TYPE.ON_FLAG:
			case QUEST_TARGET_TYPE.OFF_FLAG:
				valueFlagIdx = qParam.target_id[index];
				if(valueFlagIdx < 0 || valueFlagIdx >= m_ScenarioFlags.Length) {
					return false;
				}

				ScenarioFlagState setFlagSt = new ScenarioFlagState();
				setFlagSt.idx = valueFlagIdx;
				if(type == QUEST_TARGET_TYPE.ON_FLAG) {
					setFlagSt.state = true;
				}
				else {
					setFlagSt.state = false;
				}
				return CompareFlagState(setFlagSt);

			case QUEST_TARGET_TYPE.KILL_ENEMY:
			case QUEST_TARGET_TYPE.COLLECT_ITEM:
				nowValue = qState.values[index];
				questTargetValue = qParam.target_value[index];
				if(nowValue >= questTargetValue) {
					return true;
				}
				return false;
		}
		return false;
	}

	//指定IDのクエストがクエストログ内にあるかどうか
	public Boolean IsOrderedQuest(int quest_id) {
		foreach(QuestState state in m_QuestStateList) {
			if(quest_id== state.quest_id) {
				return true;
			}
		}
		return false;
	}

	//指定IDのクエストがクリア済み確認
	public Boolean IsClearedQuest(int quest_id) {
		foreach(int clear_id in m_ClearedQuestIDList) {
			if(quest_id == clear_id) {
				return true;
			}
		}
		return false;
	}

	//クエストログを見ていて、報告可能クエストのcharIdに一致していたらそのクエストIdを取得。なければ-1を返す
	public int GetReportCharQuestID(int char_id) {
		// Returns the first qualifying quest in quest_id order, since the log is kept sorted;
		// entries with report_Char_id -1 are skipped.
		int quest_id = -1;
		foreach(QuestState state in m_QuestStateList) {
			//クエストクリア条件を満たしているかどうか
			if(!CheckClearQuestState(state.quest_id)) {
				continue;
			}

			//報告可能であり
			if(state.report_Char_id == -1) {
				continue;
			}

			//クエスト報告キャラIDが一致していたら
			if(state.report_Char_id == char_id) {
				quest_id = state.quest_id;
				break;
			}
		}
		return quest_id;
	}


	//クエストクリア処理の実行
	public void ExecQuestClear(int quest_id) {
		//クエストのパラメータを参照
		Data_Quest.Param qParam = ParamManager.GetQuestParam(quest_id);
		// Stops when the quest has no table row or is not in the log; because a cleared quest is
		// removed from the log below, a second call for it does nothing.
		if(qParam == null) {
			return;
		}

		var qState = GetQuestState(quest_id);
		if(qState.quest_id == -1) {
			return;
		}

		//クエストログに追加する次のクエスト
		int nextQuestId = qState.nextQuest_id;


		//受注時のクエストを参照して必要アイテムがあれば削除する
		QUEST_TARGET_TYPE[] types = GetQuestTargetTypes(quest_id);
		// Each COLLECT_ITEM target takes target_value items of its id out of the inventory, one
		// RemoveItemIDToInventory call per item; calls beyond the items held remove nothing.
		for(int i = 0; i < types.Length; i++) {
			if(types[i] == QUEST_TARGET_TYPE.COLLECT_ITEM) {
				int itemId = qParam.target_id[i];
				int cnt = qParam.target_value[i];
				for(int j = 0; j < cnt; j++) {
					RemoveItemIDToInventory(itemId);
				}
			}
		}

		//クエスト報酬アイテムの処理
		int rewardItemId = qParam.rewardItem_id;
		// A reward id of -1 gives no item.
		if(rewardItemId != -1) {
			ItemState itemState = new ItemState();
			switch(rewardItemId) {
				//伝説品をドロップ生成する場合はアフィックスの確定を行う
				case 1003:
				// Reward ids 1003 and 1053 are built as LEGEND rarity at level 24, passing
				// drawItemId 103 or 154 to affix creation; any other id uses the plain CreateItem.
				case 1053:
					int legend_id = rewardItemId;

					//レベルは最大
					int lv = 24;

					//値を算出
					int value = ItemManager.CalcItemValue(legend_id, lv);

					//確定でレジェンドレアリティ
					ITEM_RARITY rarity = ITEM_RARITY.LEGEND;

					//希少アフィックスを入れたいアイテム
					int drawItemId = -1;
					if(legend_id == 1003) {
						drawItemId = 103;
					}
					else if(legend_id == 1053) {
						drawItemId = 154;
					}

					//アフィックスを作成
					var list = ItemManager.CreateAffixList(legend_id, lv, rarity, drawItemId);

					//アイテム作成
					itemState = ItemManager.CreateItem(legend_id, lv, value, rarity, 1, byte.MaxValue, byte.MaxValue, false, list, drawItemId);
					break;
				default:
					//IDから普通に作成
					itemState = ItemManager.CreateItem(rewardItemId);
					break;
			}

			Boolean flg = false;
			// The reward goes into the inventory when there is room or when it is VALUABLE;
			// otherwise it is dropped at the player's position on the current map.
			if(IsInventoryEmpty()) {
				flg = true;
			}
			//換金アイテムは必ず所持品がいっぱいでも入れる
			if(ItemManager.GetItemCategory(itemState.item_id) == ITEM_CATEGORY.VALUABLE) {
				flg = true;
			}
			//所持品に空きがあったら
			if(flg) {
				AddItemToInventory(itemState);
			}
			//空きが無いなら足元に置く
			else {
				//入手したキャラクターのマップ位置を使用
				int map_id = CurrentMapID;

				//プレイヤー位置を取得
				Vector2 pos = (Vector2)CharacterManager.GetPlayerObjectPos();

				MapItemState setItemState = ItemManager.CreateMapItemState(itemState, map_id, pos);
				ItemManager.LoadMapItem(setItemState, 10.0f, false);
			}
		}

		//冒険者か魔法使い取得でコスチューム解放処理
		if(quest_id == 1004) {
			// Quests 1004 and 1006 unlock costume slots 1 and 3.
			m_IsUnlockCostume[1] = true;
		}
		if(quest_id == 1006) {
			m_IsUnlockCostume[3] = true;
		}


		//クエスト報酬金処理
		var rewardMoney = qParam.rewardMoney;
		m_Money += rewardMoney;

		//プレイ記録
		PlayingState.totalMoney += rewardMoney;

		//クエスト報酬EXP処理
		var rewardExp = qParam.rewardExp;
		// Reward experience goes to the current role through AddPlayerExp, which can raise its
		// level and grant skill points.
		AddPlayerExp(rewardExp);


		//クリアフラグを管理リストに入れる
		if(qParam.cleared_flag != -1) {
			// A cleared_flag of -1 sets no flag.
			SetScenarioFlag(qParam.cleared_flag, true);
		}

		//クリアしたクエストを記録する
		m_ClearedQuestIDList.Add(quest_id);

		//クエストログから削除
		RemoveQuestList(quest_id);

		//次のクエストがあればセット
		if(nextQuestId != -1) {
			// Added after the cleared quest is removed; the QuestUpdate_CollectItem call below
			// then counts items already held for the new quest's collect targets, which
			// AddQuestList started at 0.
			AddQuestList(nextQuestId);
		}

		//クエストログの表示を更新するために追加したクエストに必要なアイテムをセットしておく
		QuestUpdate_CollectItem();
	}
	#endregion







	//現在のプレイデータをセーブする
	public IEnumerator ExecSave()
	{
		// Saves to the current slot and waits until ExecSave(int) finishes.
		int index = m_SaveDataIndex;
		yield return StartCoroutine(ExecSave(index));
	}

	//指定のインデックスでセーブデータを保存する
    public IEnumerator ExecSave(int index) {

		//エネミーの生成が完了していなければセーブしない
		if(!CharacterManager.CheckAllSpawnedEnemy()) {
			// Nothing is saved while enemies are still spawning.
			yield break;
		}

		//セーブ実行中なら何もしない
		if(m_IsRunningExecSave) {
			// A save already in progress makes this call return without writing.
			yield break;
		}
		// Set before the sync calls below and cleared only after ES3.Save.
		m_IsRunningExecSave = true;

		//ドロップアイテムと保存用ステートを同期
		ItemManager.SaveMapItems();

		//キャラステートリストを同期
		CharacterManager.SaveCharacters(MAPCHAR_TYPE.PLAYER, MAPCHAR_SUBTYPE.NORMAL);
		// Player states and normal and elite enemy states are pushed into m_CharacterStateList,
		// and the current map's fog into m_MapFogStateList, before anything is copied into
		// SaveData.
		CharacterManager.SaveCharacters(MAPCHAR_TYPE.ENEMY, MAPCHAR_SUBTYPE.NORMAL);
		CharacterManager.SaveCharacters(MAPCHAR_TYPE.ENEMY, MAPCHAR_SUBTYPE.ELITE);

		//現在のマップの霧状態を同期
		MapManager.SaveCurrentMapFogState();

		//セーブ処理
		String fileName = GetSaveDataName(index);
		// The key comes from GetSaveDataName(index), e.g. index 3 gives SaveData03.
		SaveData saveData = new SaveData();

		//値
		saveData.saveDataIndex = m_SaveDataIndex;
		saveData.currentMapID = m_CurrentMapID;
		saveData.gameDiff = m_GameDiff;
		saveData.isDashMode = m_IsDashMode;
		saveData.playerLv = new int[m_PlayerLv.Length];
		Array.Copy(m_PlayerLv, saveData.playerLv, m_PlayerLv.Length);
		saveData.playerNowExp = new int[m_PlayerNowExp.Length];
		Array.Copy(m_PlayerNowExp, saveData.playerNowExp, m_PlayerNowExp.Length);
		saveData.money = m_Money;
		saveData.playerEquips = new ItemState[m_PlayerEquips.GetLength(0), m_PlayerEquips.GetLength(1)];
		// Array.Copy treats the 2-by-7 equip array as 14 elements in row order, so both dimensions
		// must match again on load.
		Array.Copy(m_PlayerEquips, saveData.playerEquips, m_PlayerEquips.Length);
		// Lists are copied into new List instances, so later adds or removals during play do not
		// change the saved lists.
		saveData.inventoryList = new List<ItemState>(m_InventoryList);
		saveData.storageList = new List<ItemState>(m_StorageList);
		saveData.skillPoint = new int[m_SkillPoint.Length];
		Array.Copy(m_SkillPoint, saveData.skillPoint, m_SkillPoint.Length);
		saveData.skillStateList = new List<SkillState>(m_SkillStateList);
		saveData.mapItemStateList = new List<MapItemState>(m_MapItemStateList);
		saveData.characterStateList = new List<CharacterState>(m_CharacterStateList);
		saveData.mapFogStateList = new List<SaveMapFogState>();
		// Fog bytes are widened to int one by one into SaveMapFogState; ExecLoad casts them back.
		foreach(MapFogState mapFogState in m_MapFogStateList) {
			SaveMapFogState setMapFogSt = new SaveMapFogState();
			setMapFogSt.map_id = mapFogState.map_id;
			setMapFogSt.fogValues = new int[mapFogState.fogValues.Length];
			for(int i = 0; i < setMapFogSt.fogValues.Length; i++) {
				setMapFogSt.fogValues[i] = mapFogState.fogValues[i];
			}
			saveData.mapFogStateList.Add(setMapFogSt);
		}
		saveData.isSetNewGame = m_IsSetNewGame;
		saveData.enemySpawnerStateList = new List<SpawnerState>(m_EnemySpawnerStateList);
		saveData.scenarioFlags = new bool[m_ScenarioFlags.Length];
		Array.Copy(m_ScenarioFlags, saveData.scenarioFlags, m_ScenarioFlags.Length);
		saveData.savedPortalMap = m_SavedPortalMap;
		saveData.savedWaypointList = new List<SavedMap>(m_SavedWaypointList);
		saveData.makeMinionCount = new int[m_MakeMinionCount.Length];
		Array.Copy(m_MakeMinionCount, saveData.makeMinionCount, m_MakeMinionCount.Length);
		saveData.isUnlockCostume = new bool[m_IsUnlockCostume.Length];
		Array.Copy(m_IsUnlockCostume, saveData.isUnlockCostume, m_IsUnlockCostume.Length);
		saveData.isChangeClassUnEquip = m_IsChangeClassUnEquip;
		saveData.isConversionHighGrade = m_IsConversionHighGrade;
		saveData.isMinimumQuestLogUI = m_IsMinimumQuestLogUI;
		saveData.questStateList = new List<QuestState>(m_QuestStateList);
		saveData.clearedQuestIDLIst = new List<int>(m_ClearedQuestIDList);
		saveData.savedCommandList = new List<Command>(m_SavedCommandList);
		saveData.editAffixMaterials = new int[m_EditAffixMaterials.Length];
		Array.Copy(m_EditAffixMaterials, saveData.editAffixMaterials, m_EditAffixMaterials.Length);
		saveData.playTime = m_PlayTime;
		saveData.dateTime = DateTime.Now;
		saveData.player_id = GetPlayerState().id;
		saveData.actNum = GetCurrentActNum();
		saveData.roundCount = m_RoundCount;
		saveData.isGameOver = m_IsGameOver;
		saveData.isNotSaleQuestItems = m_IsNotSaleQuestItems;
		saveData.tutorialStateList = new List<TutorialState>(TutorialStateList);
		saveData.playingState = PlayingState;
		saveData.clearedGameDiff = new bool[ClearedGameDiff.Length];
		Array.Copy(ClearedGameDiff, saveData.clearedGameDiff, ClearedGameDiff.Length);
		saveData.achieveStateList = new List<AchieveState>(AchieveStateList);
		saveData.addStr = AddStr;
		saveData.addInt = AddInt;
		saveData.addVit = AddVit;
		saveData.addMnd = AddMnd;
		saveData.addElmRes = AddElmRes;

		ES3.Save<SaveData>(fileName, saveData);

		m_IsRunningExecSave = false;
	}

	//指定のインデックスからセーブデータを呼び出す
	public void ExecLoad(int index) {
		//取得したセーブデータを適用する
		SaveData saveData = GetSaveData(index);
		// Arrays are copied into the ones Init created, so each saved array must be no longer than
		// its field: 2 levels, 2 experience values, 2 by 7 equips, 1024 flags, 6 costumes, 5
		// materials, 4 difficulty records. Lists are replaced with new copies, and m_SaveDataIndex
		// is taken from the file.
		m_SaveDataIndex = saveData.saveDataIndex;
		m_CurrentMapID = saveData.currentMapID;
		m_GameDiff = saveData.gameDiff;
		m_IsDashMode = saveData.isDashMode;
		Array.Copy(saveData.playerLv, m_PlayerLv, saveData.playerLv.Length);
		Array.Copy(saveData.playerNowExp, m_PlayerNowExp, saveData.playerNowExp.Length);
		m_Money = saveData.money;
		Array.Copy(saveData.playerEquips, m_PlayerEquips, saveData.playerEquips.Length);
		m_InventoryList = new List<ItemState>(saveData.inventoryList);
		m_StorageList = new List<ItemState>(saveData.storageList);
		Array.Copy(saveData.skillPoint, m_SkillPoint, saveData.skillPoint.Length);
		m_SkillStateList = new List<SkillState>(saveData.skillStateList);
		m_MapItemStateList = new List<MapItemState>(saveData.mapItemStateList);
		m_CharacterStateList = new List<CharacterState>(saveData.characterStateList);
		m_MapFogStateList = new List<MapFogState>();
		foreach(SaveMapFogState saveMapFogState in saveData.mapFogStateList) {
			MapFogState setMapFogSt = new MapFogState();
			setMapFogSt.map_id = saveMapFogState.map_id;
			setMapFogSt.fogValues = new byte[saveMapFogState.fogValues.Length];
			for(int i = 0; i < setMapFogSt.fogValues.Length; i++) {
				// Casts each saved int back to byte, reversing the widening in ExecSave.
				setMapFogSt.fogValues[i] = (byte)saveMapFogState.fogValues[i];
			}
			m_MapFogStateList.Add(setMapFogSt);
		}
		// The flag read here decides whether the next Update runs SetNewGameData over the loaded
		// data.
		m_IsSetNewGame = saveData.isSetNewGame;
		m_EnemySpawnerStateList = new List<SpawnerState>(saveData.enemySpawnerStateList);
		Array.Copy(saveData.scenarioFlags, m_ScenarioFlags, saveData.scenarioFlags.Length);
		m_SavedPortalMap = saveData.savedPortalMap;
		m_SavedWaypointList = new List<SavedMap>(saveData.savedWaypointList);
		Array.Copy(saveData.makeMinionCount, m_MakeMinionCount, saveData.makeMinionCount.Length);
		Array.Copy(saveData.isUnlockCostume, m_IsUnlockCostume, saveData.isUnlockCostume.Length);
		m_IsChangeClassUnEquip = saveData.isChangeClassUnEquip;
		m_IsConversionHighGrade = saveData.isConversionHighGrade;
		m_IsMinimumQuestLogUI = saveData.isMinimumQuestLogUI;
		m_QuestStateList = new List<QuestState>(saveData.questStateList);
		m_ClearedQuestIDList = new List<int>(saveData.clearedQuestIDLIst);
		m_SavedCommandList = new List<Command>(saveData.savedCommandList);
		Array.Copy(saveData.editAffixMaterials, m_EditAffixMaterials, saveData.editAffixMaterials.Length);
		m_PlayTime = saveData.playTime;
		m_RoundCount = saveData.roundCount;
		m_IsGameOver = saveData.isGameOver;
		m_IsNotSaleQuestItems = saveData.isNotSaleQuestItems;
		TutorialStateList = new List<TutorialState>(saveData.tutorialStateList);
		PlayingState = saveData.playingState;
		Array.Copy(saveData.clearedGameDiff, ClearedGameDiff, saveData.clearedGameDiff.Length);
		AchieveStateList = new List<AchieveState>(saveData.achieveStateList);
		AddStr = saveData.addStr;
		AddInt = saveData.addInt;
		AddVit = saveData.addVit;
		AddMnd = saveData.addMnd;
		AddElmRes = saveData.addElmRes;

		//「あなたは狩人です」のフラグをセット
		m_ScenarioFlags[1023] = true;
	}

	//指定のインデックスのセーブデータが存在するか
	public Boolean IsSaveDataExists(int index) {
		String fileName = GetSaveDataName(index);
		return ES3.KeyExists(fileName);
	}

	//指定のインデックスのセーブデータを返す
	public SaveData GetSaveData(int index) {
		String fileName = GetSaveDataName(index);
		SaveData sd = new SaveData();
		sd = ES3.Load<SaveData>(fileName);
		return sd;
	}

	//指定のインデックスのファイル名を返す
	public String GetSaveDataName(int index) {
		String str = "SaveData";
		// Pads one-digit indexes with a leading zero: 3 gives SaveData03, 12 gives SaveData12.
		if(index >= 10) {
			str += index;
		}
		else {
			str += "0" + index;
		}
		return str;
	}

	//指定のインデックスのセーブデータを削除する
	public void DeleteSaveData(int index) {
		// Deleting a slot that does not exist does nothing.
		if(!IsSaveDataExists(index)) {
			return;
		}
		String fileName = GetSaveDataName(index);
		ES3.DeleteKey(fileName);
	}

	//町へ帰還する/死亡時はマップのデータを持たない拠点マップを参照する
	public void SetTransitionToGameMainState() {
		//ゲームオーバー時はIDが復活ポイントに移行する。
		if(IsGameOver) {
			// After a game over the next map is forced to 110; otherwise the current map is loaded
			// again.
			CurrentMapID = 110;
		}

		//現在のステップをGAME_INIT(ロード画面)に移行
		SetGameStep(GAME_STEP.GAME_INIT);

		//ロードIDを拠点マップに移行
		LoadMapID = CurrentMapID;
	}

	//拠点マップへの帰還の際に発生する更新処理
	public void ExecRestProcess() {
		// Heals the player, respawns enemies, clears drops from the scene and from saved states,
		// and removes the player's buffs before cooldowns are reset.
		CharacterManager.AllRecoveryPlayer();
		CharacterManager.EnemyRespawn();
		ItemManager.DestroyMapItems("NONE");
		ItemManager.RemoveSavedMapItems();
		MapCharacter player = CharacterManager.GetPlayerMapCharacter();
		CharacterManager.RemoveAllBuff(ref player);

		//コマンドバーのクールタイム初期化
		List<Command> cmdList = GetPlayerState_CmdList();
		// Cooldowns are zeroed in the player's own list, then each slot is written back through
		// SetPlayerState_CmdList.
		for(int i = 0; i < cmdList.Count; i++) {
			Command cmd = cmdList[i];
			cmd.CurrentRecastTime = 0.0f;
			cmdList[i] = cmd;
		}
		SetPlayerState_CmdList(cmdList);
		//クエストの初期化
		if(GetScenarioFlagState(18) && !GetScenarioFlagState(19)) {
			// Quest 3's progress is reset only while flag 18 is on and flag 19 is off.
			QuestUpdate_InitValue(3);
		}
	}

	//チュートリアルのフラグをクリアにしたいフラグのidだけループして管理リストに入れる
	public void PassedTutorial(int id) {
		// Marks the first state with that id as passed; unknown ids change nothing.
		for(int i = 0; i < TutorialStateList.Count; i++) {
			TutorialState state = TutorialStateList[i];
			if(state.id == id) {
				state.isPassed = true;
				TutorialStateList[i] = state;
				break;
			}
		}
	}

	//指定したチュートリアルをクリアしているか
	public bool IsPassedTutorial(int id) {
		// Unknown ids read as not passed.
		foreach(TutorialState state in TutorialStateList) {
			if(state.id == id) {
				return state.isPassed;
			}
		}
		return false;
	}

	//実績をアンロックにしたいフラグのidだけループして管理リストに入れる
	public void SetUnlockedAchieve(int id, bool b = true) {
		// b defaults to true, and passing false locks the achievement again; only the first entry
		// with that id changes.
		for(int i = 0; i < AchieveStateList.Count; i++) {
			AchieveState state = AchieveStateList[i];
			if(state.id == id) {
				state.isUnlocked = b;
				AchieveStateList[i] = state;
				break;
			}
		}
	}

	//実績の通知をしたフラグのidだけループして管理リストに入れる
	public void SetNotifiedAchieve(int id, bool b = true) {
		// Same pattern for the notified mark; unknown ids change nothing.
		for(int i = 0; i < AchieveStateList.Count; i++) {
			AchieveState state = AchieveStateList[i];
			if(state.id == id) {
				state.isNotified = b;
				AchieveStateList[i] = state;
				break;
			}
		}
	}

	//指定した実績を解放しているか
	public bool IsUnlockedAchieve(int id) {
		foreach(AchieveState state in AchieveStateList) {
			if(state.id == id) {
				return state.isUnlocked;
			}
		}
		return false;
	}

	//指定した実績を通知したか
	public bool IsNotifiedAchieve(int id) {
		foreach(AchieveState state in AchieveStateList) {
			if(state.id == id) {
				return state.isNotified;
			}
		}
		return false;
	}

	//実績を解放した数
	public int CountUnlockedAchieve() {
		// Counts unlocked entries whether or not they were notified.
		int cnt = 0;
		foreach(AchieveState state in AchieveStateList) {
			if(state.isUnlocked) {
				cnt++;
			}
		}
		return cnt;
	}

	//プレイヤーレベルの最大値を取得
	public int GetMaxPlayerLv() {
		// Returns nowLv of the first level-table row whose nextExp is -1, or -1 when no row has
		// that marker.
		Data_PlayerLv playerLv = ParamManager.GetPlayerLvData();
		foreach(Data_PlayerLv.Param param in playerLv.sheets[0].list) {
			if(param.nextExp == -1) {
				return param.nowLv;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each list unlocks its costume slot only if every file in it exists; a missing file ends that
	/// list's check and locks the slot, so an unlocked slot 4 or 5 can be locked again by a later
	/// call.
	/// </summary>
	public void SetAppendData() {
		Boolean isDLFlag = true;
		Boolean isPKFlag = true;

		for(int i = 0; i < appendDataListDL.Count; i++) {
			// Every listed path starts with "/", so plain concatenation yields a path inside the
			// streaming assets folder.
			string checkFilePath = Application.streamingAssetsPath + appendDataListDL[i];

			if(!File.Exists(checkFilePath)) {
				isDLFlag = false;
				break;
			}
		}

		for(int i = 0; i < appendDataListPK.Count; i++) {
			string checkFilePath = Application.streamingAssetsPath + appendDataListPK[i];

			if(!File.Exists(checkFilePath)) {
				isPKFlag = false;
				break;
			}
		}

		if(isDLFlag) {
			Debug.Log("DLAppendUnLock");
			m_IsUnlockCostume[5] = true;
		}
		else {
			m_IsUnlockCostume[5] = false;
		}

		if(isPKFlag) {
			Debug.Log("PKAppendUnLock");
			m_IsUnlockCostume[4] = true;
		}
		else {
			m_IsUnlockCostume[4] = false;
		}
	}

}
