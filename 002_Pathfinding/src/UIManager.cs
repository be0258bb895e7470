using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Common;

#if UNITY_EDITOR
using UnityEditor;
#endif


/// <summary>
/// UIManager
/// UIコンポーネントを管理するクラスです。
/// シーンをまたがり、UIの管理・アクセスをシステマチックに行う為に作成しました。
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
	//=========================================================================
	// 定数定義
	//=========================================================================
	private const float		EXIT_MAPSCENE_FADE_TIME = 0.5f;		// MAPSCENEを終了する際のフェードアウト完了にかかる時間。

	private const string	ITEM_DESCRIPTION_MAIN_OBJ_NAME = "ItemDescription_Main";
	private const string	ITEM_DESCRIPTION_SUB_OBJ_NAME = "ItemDescription_Sub";
	private const string	OPERATION_DESCRIPTION_OBJ_NAME = "UI_OperationDescription";
	private const string	UI_CAMERA_OBJ_NAME = "Camera_UI";
	private const string	UI_CANVAS_OBJ_NAME = "Canvas_UI";


	//=========================================================================
	// メンバ変数.
	//=========================================================================

	private ParamManager			ParamManager;
	private ConfigManager			ConfigManager;
	private AdvDirectManager		AdvDirectManager;
	private GameManager				GameManager;
	private MapManager				MapManager;
	private ItemManager				ItemManager;
	private CharacterManager		CharacterManager;
	private BattleEffectManager		BattleEffectManager;
	private FadeManager				FadeManager;
	private AudioManager			AudioManager;

	private bool		m_IsRunningExitScene;		// シーン終了処理中かどうか
	private bool		m_IsEndInit;				// Start関数で行われる初期化処理が完了しているか

	private bool		m_IsCloseInventory;
	private bool		m_IsCloseSkillTree;
	private bool		m_IsCloseMapView;
	private bool		m_IsCloseHotkeySetup;
	private bool		m_IsCloseWaypoint;
	private bool		m_IsCloseCostumeChange;
	private bool		m_IsClosePauseMenu;
	private bool		m_IsCloseGameOver;
	public  bool		IsCloseTutorial;
	public  bool		IsCloseAchieveView;
	public  bool		IsCloseShortcutMove;

	private Vector2			m_HotkeySetupPos;
	private DEFINE.CMD_INDEX		m_HotkeySetupIdx;
	private DEFINE.CMD_TYPE			m_HotkeySetupType;

	[SerializeField]
	private MapCharacter		m_ViewParamEnemy;
	[SerializeField]
	private int					m_ViewNameInstanceID = -1;	// 名前表示しているオブジェクトのinstanceID
	[SerializeField]
	private DEFINE.UI_MODE				m_UIMode;
	[SerializeField]
	private DEFINE.UI_INVENTORY_MODE	m_InventoryMode;
	[SerializeField]
	private DEFINE.ITEM_CATEGORY		m_InventoryFilter;
	[SerializeField]
	private DEFINE.ITEM_CATEGORY		m_StorageFilter;
	[SerializeField]
	private bool				m_IsOpenItemDescription_Main;
	[SerializeField]
	private bool				m_IsOpenItemDescription_Sub;
	[SerializeField]
	private CompareParam		m_CompareParam;
	private bool				m_IsAdvAfterExecNPCMenu;
	private NPC_Menu			m_AdvAfterExecNPCMenu;

	public bool					IsOpenSellNotice;
	public bool					IsOpenConversionNotice;
	public ItemState			NoticeItem;

	public  DEFINE.UI_NOTICE_TYPE			NoticeType;
	public  DEFINE.UI_AFFIX_EDIT_TYPE		EditAffixType;
	public  ItemState						EditItemState;
	public  DEFINE.UI_PAUSEMENU_MODE		PauseMenuMode;
	public  bool							IsOpenConfig;

	public  List<AnnounceState>				AnnounceList;
	public  List<int>						AchieveNotificationList;
	
	// カーソルエフェクト
	[SerializeField]
	private float				m_ScreenForwardValue;
	[SerializeField]
	private Vector2				m_MAdjustmentPos;
	[SerializeField]
	private Camera				m_MouseEffectCamera;
	[SerializeField]
	private GameObject			m_MouseCursorEffect;
	[SerializeField]
	private GameObject			m_ClickEffectPref;
	[SerializeField]
	private Canvas				m_Canvas;

	private bool m_IsOpenTopUI = true;
	public bool IsCancelQuitApp = true;



	//=========================================================================
	// 変数定義
	//=========================================================================
	private readonly Color32 COLOR_COMPARE_UP = new Color32(128, 255, 255, 255);
	private readonly Color32 COLOR_COMPARE_DOWN = new Color32(255, 128, 128, 255);

	//=========================================================================
	// パブリック 関数
	//=========================================================================

	//-------------------------------------------------------------------------
	// AWAKE.
	//-------------------------------------------------------------------------
	public void Awake()
	{
		if (this != SingletonMonoBehaviour<UIManager>.Instance) {
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);

		// 初期化.
		Init();
	}

	//---------------------------------------------------------------------
	// Flagアクセッサ.
	//---------------------------------------------------------------------

	public bool IsEndInit
	{
		get{ return m_IsEndInit; }
	}

	public bool IsCloseInventory
	{
		get{ return m_IsCloseInventory; }
		set{ m_IsCloseInventory = value; }
	}

	public bool IsCloseSkillTree
	{
		get{ return m_IsCloseSkillTree; }
		set{ m_IsCloseSkillTree = value; }
	}

	public bool IsCloseMapView
	{
		get{ return m_IsCloseMapView; }
		set{ m_IsCloseMapView = value; }
	}

	public bool IsCloseHotkeySetup
	{
		get{ return m_IsCloseHotkeySetup; }
		set{ m_IsCloseHotkeySetup = value; }
	}

	public bool IsCloseWaypoint
	{
		get{ return m_IsCloseWaypoint; }
		set{ m_IsCloseWaypoint = value; }
	}

	public bool IsCloseCostumeChange
	{
		get{ return m_IsCloseCostumeChange; }
		set{ m_IsCloseCostumeChange = value; }
	}

	public bool IsClosePauseMenu
	{
		get{ return m_IsClosePauseMenu; }
		set{ m_IsClosePauseMenu = value; }
	}

	public bool IsCloseGameOver
	{
		get{ return m_IsCloseGameOver; }
		set{ m_IsCloseGameOver = value; }
	}


	//---------------------------------------------------------------------
	// Propertyアクセッサ.
	//---------------------------------------------------------------------

	public Vector2 HotkeySetupPos
	{
		get{ return m_HotkeySetupPos; }
		set{ m_HotkeySetupPos = value; }
	}
	public DEFINE.CMD_INDEX HotkeySetupIdx
	{
		get{ return m_HotkeySetupIdx; }
		set{ m_HotkeySetupIdx = value; }
	}
	public DEFINE.CMD_TYPE HotkeySetupType
	{
		get{ return m_HotkeySetupType; }
		set{ m_HotkeySetupType = value; }
	}


	// マップキャラクタ
	public MapCharacter ViewParamEnemy
	{
		get { return m_ViewParamEnemy; }
		set { m_ViewParamEnemy = value; }
	}

	public int ViewNameInstanceID
	{
		get { return m_ViewNameInstanceID; }
		set { m_ViewNameInstanceID = value; }
	}

	public DEFINE.UI_MODE UIMode
	{
		get { return m_UIMode; }
	}

	public DEFINE.UI_INVENTORY_MODE InventoryMode
	{
		get { return m_InventoryMode; }
	}

	public DEFINE.ITEM_CATEGORY InventoryFilter
	{
		get { return m_InventoryFilter; }
		set { m_InventoryFilter = value; }
	}

	public DEFINE.ITEM_CATEGORY StorageFilter
	{
		get { return m_StorageFilter; }
		set { m_StorageFilter = value; }
	}

	public bool IsOpenItemDescription
	{
		get { if (m_IsOpenItemDescription_Main || m_IsOpenItemDescription_Sub) { return true; } return false; }
	}

	public CompareParam CompareParam
	{
		get { return m_CompareParam; }
	}

	//-------------------------------------------------------------------------
	// アクセス処理.
	//-------------------------------------------------------------------------

	// 初期化
	public void Init()
	{
		m_UIMode = DEFINE.UI_MODE.NONE;
		m_InventoryFilter = DEFINE.ITEM_CATEGORY.NONE;
		m_StorageFilter = DEFINE.ITEM_CATEGORY.NONE;
		m_InventoryMode = DEFINE.UI_INVENTORY_MODE.NORMAL;
		PauseMenuMode = DEFINE.UI_PAUSEMENU_MODE.NORMAL;
		RemoveCompareParam();

		InitEditItemState();

		AnnounceList = new List<AnnounceState>();
		AchieveNotificationList = new List<int>();
	}

	// NPCメニュー処理後にadvが起動されている場合はNPCメニューを後で起動するためのアクセサを用意
	public bool IsAdvAfterExecNPCMenu
	{
		get { return m_IsAdvAfterExecNPCMenu; }
	}

	/// <summary>
	/// Start function.
	/// </summary>
	void Start()
	{
		//------------------------------------------------------------
		// 他Managerの取得
		//------------------------------------------------------------
		ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		MapManager = SingletonMonoBehaviour<MapManager>.Instance;
		ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
		CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
		FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
		AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

		m_IsEndInit = true;
	}

	// オープン
	public bool IsOpenTopUI
	{
		get { return m_IsOpenTopUI; }
		set { m_IsOpenTopUI = value; }
	}

	// 演出の関係上、Updateで処理を呼ぶ(GameMainsが停止するため）
	void Update()
	{
		// カーソルエフェクト
		Vector3 effPos = m_MouseEffectCamera.ScreenToWorldPoint(Input.mousePosition + m_MouseEffectCamera.transform.forward * m_ScreenForwardValue);
		effPos.x += m_MAdjustmentPos.x;
		effPos.y += m_MAdjustmentPos.y;
		m_MouseCursorEffect.transform.position = effPos;

		if (cInput.GetButtonDown("LeftClick"))
		{
			GameObject effObj = Instantiate(m_ClickEffectPref, m_Canvas.transform);
			effObj.transform.position = effPos;
			Destroy(effObj, 2f);
		}
	}

	// ワールド位置をUI座標へ変換
	public Vector2 WorldToScreenCameraPos(Camera uiCamera, Canvas canvas, Vector2 pos)
	{
		Camera		mapCamera = MapManager.GetGameMapCameraObj().GetComponent<Camera>();
		Vector2		localPoint = Vector2.zero;

		RectTransform	canvasRt = canvas.GetComponent<RectTransform>();
		Vector3			worldPos = RectTransformUtility.WorldToScreenPoint(mapCamera, pos);

		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRt, worldPos, uiCamera, out localPoint);
		return localPoint;
	}

	// UIテキスト取得.
	//--------------------------------------------------------
	//	デバッグ補足：
	//	GetUITextには登録されていないUI_TEXT用のIDを
	//	渡しても処理を行うことができるように調整してあります。
	//	なのでエラーを出したいときはゲームリリース直前に、
	//	エラー検出用のコードを任意で適応してください。
	//--------------------------------------------------------
	public string GetUIText(int id, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// 存在しないIDの場合は空文字列を送る
		if (id == -1) { return string.Empty; }

		const string	defaultText = "!ERROR";
		string			str = defaultText;

		if (ConfigManager == null) { return defaultText; }

		// Languageが指定されていなかったらコンフィグで設定されているものを利用
		if (lang == DEFINE.LANG_SETTING.NONE) { lang = ConfigManager.Language; }

		Data_UIText.Param	param = ParamManager.GetUITextParam(id);

		// パラメータが存在していない場合はエラーメッセージを送る
		if (param == null) { return "!ERROR"; }

		// 言語に合わせて文字列を返却
		switch (lang)
		{
			case DEFINE.LANG_SETTING.JP:
				str = param.text_jp;
				break;
			case DEFINE.LANG_SETTING.EN:
				str = param.text_en;
				break;
			case DEFINE.LANG_SETTING.ZH_CN:
				str = param.text_zhcn;
				break;
		}

		return str;
	}

	// ADV起動後、NPCメニューを起動する。
	public void ExecAdvAfterNPCMenu()
	{
		if (!m_IsAdvAfterExecNPCMenu) {
			return;
		}
		m_IsAdvAfterExecNPCMenu = false;

		ExecNPCMenu(m_AdvAfterExecNPCMenu, false);
	}

	// デバッグ編集方法：
	// デバッグ編集を行う場合はこのデバッグコード内を編集してください。
	// オブジェクト名・ハイラルキー上にあるオプジェクトの階層構造、
	// オブジェクトの非・有効化を管理しているので、上記内容を変更している場合は、
	// デバッグコードの変更もお願いします。

	// Start -------------------------------------------- DEBUG_CODE ここから

	public void ExecNPCMenu(NPC_Menu menu, bool isLabelPrior)
	{
		// adv_labelを優先(NPCが先にセリフを話してからメニュー処理を行う)。
		if (isLabelPrior && menu.adv_label != "NONE") {

			AdvDirectManager.SetEVLabel(menu.adv_label);
			if (menu.type!= DEFINE.NPC_MENU_TYPE.TALK) {
				m_IsAdvAfterExecNPCMenu = true;
				m_AdvAfterExecNPCMenu = menu;
			}
			return;
		}

		switch (menu.type)
		{
			case DEFINE.NPC_MENU_TYPE.TALK:
				AdvDirectManager.SetEVLabel(menu.adv_label);
				break;
			case DEFINE.NPC_MENU_TYPE.STORAGE:
				ChangeUIMode(DEFINE.UI_MODE.INVENTORY);
				m_InventoryMode = DEFINE.UI_INVENTORY_MODE.STORAGE;
				break;
			case DEFINE.NPC_MENU_TYPE.REST:
				Debug.Log("ExecRest");
				ChangeUIMode(DEFINE.UI_MODE.REST);
				break;
			case DEFINE.NPC_MENU_TYPE.SHOP:
				ChangeUIMode(DEFINE.UI_MODE.INVENTORY);
				m_InventoryMode = DEFINE.UI_INVENTORY_MODE.SHOP;
				break;
			case DEFINE.NPC_MENU_TYPE.EDIT_AFFIX:
				ChangeUIMode(DEFINE.UI_MODE.INVENTORY);
				m_InventoryMode = DEFINE.UI_INVENTORY_MODE.EDIT;
				break;
			case DEFINE.NPC_MENU_TYPE.WAYPOINT:
				ChangeUIMode(DEFINE.UI_MODE.WAYPOINT);
				break;
			case DEFINE.NPC_MENU_TYPE.COSTUME_CHANGE:
				ChangeUIMode(DEFINE.UI_MODE.COSTUME_CHANGE);
				break;
			case DEFINE.NPC_MENU_TYPE.MAKE_MINION:
			{
				int itemCount = GameManager.GetItemTypeToInventoryCount(DEFINE.ITEM_TYPE.MATERIAL_MINION);
				if (itemCount > 0) {
					int	DBG_MinionCount = GameManager.GetMakeMinionCount();
					if (DBG_MinionCount <= 0) { AdvDirectManager.SetEVLabel("CEV0000a"); }
					else if (DBG_MinionCount <= 4) { AdvDirectManager.SetEVLabel("CEV0001a"); }
					else { AdvDirectManager.SetEVLabel("CEV0002a"); }

					DBG_MinionCount = 0;
					GameManager.RemoveItemToInventory(DEFINE.ITEM_TYPE.MATERIAL_MINION);
					ItemState itemState = ItemManager.MakeMinion();
					GameManager.AddItemToInventory(itemState);
					GameManager.ExecRestProcess();
				}
				else {
					AdvDirectManager.SetEVLabel("CEV1001");
				}
				break;
			}
			case DEFINE.NPC_MENU_TYPE.MAP_PORTAL:
			{
				MapManager.IsPortalWarp = true;
				MapManager.ExecMapChange(GameManager.SavedPortalMapID, 1.5f);

				// エフェクト再生
				MapCharacter playerObj = CharacterManager.GetPlayerMapCharacter();
				StartCoroutine(BattleEffectManager.PlayEffect(10,
				playerObj.transform.position,
				new Vector3(1.0f, 1.0f, 1.0f),
				null,
				false
				));
				playerObj.HiddenChar(false);
				break;
			}
			case DEFINE.NPC_MENU_TYPE.ITEM_IDENT:
			{
				int itemTotalCost = ItemManager.GetAllIdentPrice();
				if (GameManager.Money >= itemTotalCost) {
					GameManager.Money -= itemTotalCost;
					GameManager.ExecAllIdentInventory();
					AdvDirectManager.SetEVLabel("CEV1002");
				}
				else
				{
					AdvDirectManager.SetEVLabel("CEV1003");
				}
				break;
			}
			case DEFINE.NPC_MENU_TYPE.ITEM_REPAIR:
				if (GameManager.CountRepairTargetInventoryItem() > 0 ||
					GameManager.CountRepairTargetEquipItem() > 0)
				{
					ChangeUIMode(DEFINE.UI_MODE.INVENTORY);
					m_InventoryMode = DEFINE.UI_INVENTORY_MODE.REAPIR;
				}
				else
				{
					AdvDirectManager.SetEVLabel("CEV1004");
				}
				break;
			case DEFINE.NPC_MENU_TYPE.QUEST_ORDER:
					GameManager.AddQuestList(menu.quest_id);
					GameManager.QuestUpdate_CollectItem();
				break;
			
			// ここから下、マップデバッグ用
			case DEFINE.NPC_MENU_TYPE.DEBUG_ITEM_CREATE:
				ChangeUIMode(DEFINE.UI_MODE.DEBUG_ITEM_CREATE);
				break;
		}
	}

	// END -------------------------------------------- DEBUG_CODE ここまで


	// UI表示モードを変更する.
	public void ChangeUIMode(DEFINE.UI_MODE mode)
	{
		if (mode == DEFINE.UI_MODE.RETURN_TOWN) {
			MapCharacter playerChar = CharacterManager.GetPlayerMapCharacter();
			if (playerChar.Action == DEFINE.MAPCHAR_ACTION.RETURN_CAST ||
				playerChar.Action == DEFINE.MAPCHAR_ACTION.RETURN_EXEC) { return; }
		}

		// REST処理中はUIメニュー開閉不可
		if (m_UIMode == DEFINE.UI_MODE.REST && mode != DEFINE.UI_MODE.NONE) { return; }

		switch (m_UIMode) {
			case DEFINE.UI_MODE.INVENTORY: m_IsCloseInventory = true; break;
			case DEFINE.UI_MODE.SKILL_TREE: m_IsCloseSkillTree = true; break;
			case DEFINE.UI_MODE.MAP_VIEW: m_IsCloseMapView = true; break;
			case DEFINE.UI_MODE.HOTKEY_SETUP: m_IsCloseHotkeySetup = true; break;
			case DEFINE.UI_MODE.WAYPOINT: m_IsCloseWaypoint = true; break;
			case DEFINE.UI_MODE.COSTUME_CHANGE: m_IsCloseCostumeChange = true; break;
			case DEFINE.UI_MODE.PAUSE_MENU: m_IsClosePauseMenu = true; break;
			case DEFINE.UI_MODE.GAMEOVER: m_IsCloseGameOver = true; break;
			case DEFINE.UI_MODE.TUTORIAL: IsCloseTutorial = true; break;
			case DEFINE.UI_MODE.ACHIEVE_VIEW: IsCloseAchieveView = true; break;
			case DEFINE.UI_MODE.SHORTCUT_MOVE: IsCloseShortcutMove = true; break;
		}

		// 現在と同じモードを選択した場合はNONEにして閉じる.
		if (m_UIMode == mode) { mode = DEFINE.UI_MODE.NONE; }

		if (GameManager.GetGameStep() != DEFINE.GAME_STEP.GAME_MAIN && mode != DEFINE.UI_MODE.NONE) {
			GameManager.SetGameStep(DEFINE.GAME_STEP.UI_START);
		}

		if (mode == DEFINE.UI_MODE.NONE) {
			m_InventoryMode = DEFINE.UI_INVENTORY_MODE.NORMAL;
			PauseMenuMode = DEFINE.UI_PAUSEMENU_MODE.NORMAL;
		}

		m_UIMode = mode;
	}

	// アイテム解説表示
	public void OpenItemDescription_Main(ItemState item, bool isEquiped = false)
	{
		// メインのItemDescriptionを開く
		const string	TOP_OBJ_NAME = ITEM_DESCRIPTION_MAIN_OBJ_NAME;
		GameObject		rootObj = GameObject.Find(TOP_OBJ_NAME);
		UI_ItemDescription		itemDesc = rootObj.GetComponent<UI_ItemDescription>();
		if (itemDesc != null) {
			StartCoroutine(itemDesc.Open(item, isEquiped));
		}

		m_IsOpenItemDescription_Main = true;
	}

	// アイテム解説を閉じる
	public void CloseItemDescription_Main()
	{
		// メインのItemDescriptionを閉じる
		const string	TOP_OBJ_NAME = ITEM_DESCRIPTION_MAIN_OBJ_NAME;
		GameObject		rootObj = GameObject.Find(TOP_OBJ_NAME);
		UI_ItemDescription		itemDesc = rootObj.GetComponent<UI_ItemDescription>();
		if (itemDesc != null) {
			itemDesc.Close();
		}

		m_IsOpenItemDescription_Main = false;
	}

	// アイテム解説表示
	public void OpenItemDescription_Sub(ItemState item, bool isEquiped = false)
	{
		// サブのItemDescriptionを開く
		const string	TOP_OBJ_NAME = ITEM_DESCRIPTION_SUB_OBJ_NAME;
		GameObject		rootObj = GameObject.Find(TOP_OBJ_NAME);
		UI_ItemDescription		itemDesc = rootObj.GetComponent<UI_ItemDescription>();
		if (itemDesc != null) {
			StartCoroutine(itemDesc.Open(item, isEquiped));
		}

		m_IsOpenItemDescription_Sub = true;
	}

	// アイテム解説を閉じる
	public void CloseItemDescription_Sub()
	{
		// サブのItemDescriptionを閉じる
		const string	TOP_OBJ_NAME = ITEM_DESCRIPTION_SUB_OBJ_NAME;
		GameObject		rootObj = GameObject.Find(TOP_OBJ_NAME);
		UI_ItemDescription		itemDesc = rootObj.GetComponent<UI_ItemDescription>();
		if (itemDesc != null) {
			itemDesc.Close();
		}

		m_IsOpenItemDescription_Sub = false;
	}

	// 比較パラメータセット
	public void SetCompareParam(ItemState equipState)
	{
		DEFINE.ITEM_EQUIP_PARTS		parts = ItemManager.ItemTypeToEquipParts(equipState);
		ItemState					oldEquip = GameManager.GetEquipState(parts);

		GameManager.AddItemToEquip(equipState, parts);

		CharacterState		playerState  = GameManager.GetPlayerState();

		m_CompareParam.maxHP = CharacterManager.GetCharParam_MaxHP(playerState);
		m_CompareParam.maxMP = CharacterManager.GetCharParam_MaxMP(playerState);

		m_CompareParam.base_str = CharacterManager.GetBaseParam_Str();
		m_CompareParam.base_int = CharacterManager.GetBaseParam_Int();
		m_CompareParam.base_vit = CharacterManager.GetBaseParam_Vit();
		m_CompareParam.base_mnd = CharacterManager.GetBaseParam_Mnd();

		m_CompareParam.atk = CharacterManager.GetCharParam_Atk(playerState);
		m_CompareParam.matk = CharacterManager.GetCharParam_MAtk(playerState);
		m_CompareParam.def = CharacterManager.GetCharParam_Def(playerState);
		m_CompareParam.mdef = CharacterManager.GetCharParam_MDef(playerState);

		m_CompareParam.fr = CharacterManager.GetCharParam_FireRes(playerState);
		m_CompareParam.cr = CharacterManager.GetCharParam_ColdRes(playerState);
		m_CompareParam.lr = CharacterManager.GetCharParam_LightRes(playerState);

		m_CompareParam.attackSpd = CharacterManager.GetCharParam_AttackSpeed(playerState);
		m_CompareParam.castSpd = CharacterManager.GetCharParam_CastSpeed(playerState);
		m_CompareParam.criticalChance = CharacterManager.GetCriticalChance(playerState);
		m_CompareParam.criticalDmgRate = CharacterManager.GetCriticalDamagePercent(playerState);
		m_CompareParam.moveSpd = CharacterManager.GetCharParam_MoveSpeed(playerState, false);

		GameManager.AddItemToEquip(oldEquip, parts);
	}

	// 比較パラメータリセット
	public void RemoveCompareParam()
	{
		m_CompareParam.maxHP = -9999;
		m_CompareParam.maxMP = -9999;

		m_CompareParam.base_str = -9999;
		m_CompareParam.base_int = -9999;
		m_CompareParam.base_vit = -9999;
		m_CompareParam.base_mnd = -9999;

		m_CompareParam.atk = -9999;
		m_CompareParam.matk = -9999;
		m_CompareParam.def = -9999;
		m_CompareParam.mdef = -9999;

		m_CompareParam.fr = -9999f;
		m_CompareParam.cr = -9999f;
		m_CompareParam.lr = -9999f;

		m_CompareParam.attackSpd = -9999f;
		m_CompareParam.castSpd = -9999f;
		m_CompareParam.criticalChance = -9999f;
		m_CompareParam.criticalDmgRate = -9999f;
		m_CompareParam.moveSpd = -9999f;
	}

	// 比較パラメーター付きテキスト作成
	public void SetParamText(ref Text uiText, float value, float compareValue, bool isFloat = false, bool isPercent = false)
	{
		// パラメーターセット
		if (isFloat)
		{
			uiText.text += value.ToString("F2");
		}
		else
		{
			uiText.text += value;
		}

		if (isPercent) { uiText.text += "%"; }

		// 比較値を元に色をテキストに設定
		Color32		color = new Color32(255,255,255,255);

		// 比較パラメータが設定されている場合
		if (compareValue != -9999f && compareValue != value)
		{
			// 比較パラメーター挿入処理提供機能
			uiText.text += GetUIText(501);
			if (isFloat)
			{
				uiText.text += compareValue.ToString("F2");
			}
			else
			{
				uiText.text += compareValue;
			}
			if (isPercent) { uiText.text += "%"; }

			// 比較値を元に色をテキストに設定
			if (compareValue > value) {
				color = COLOR_COMPARE_UP;
			}
			else {
				color = COLOR_COMPARE_DOWN;
			}
		}

		uiText.color = color;
	}

	// アイテム編集情報初期化
	public void InitEditItemState()
	{
		EditItemState = new ItemState();
		EditItemState.affixList = new List<Affix>();
		EditItemState.item_id = -1;
	}


	public void _ReturnMapToTitle()
	{
		StartCoroutine(ReturnMapToTitle());
	}

	// タイトルに戻る
	public IEnumerator ReturnMapToTitle()
	{
		if (m_IsRunningExitScene) { yield break; }
		m_IsRunningExitScene = true;

		AudioManager.FadeOutBGM(1.8f);

		// セーブ
		if (MapManager.IsPermitSave(GameManager.CurrentMapID)) {
			yield return StartCoroutine(GameManager.ExecSave());
		}

		AsyncOperation async = SceneManager.LoadSceneAsync("Title");
		async.allowSceneActivation = false;

		yield return StartCoroutine(ExitMapSceneFade());

		while (GameManager.IsRunningExecSave) {
			yield return null;
		}

		m_IsRunningExitScene = false;

		while (async.progress < 0.9f) {
			yield return null;
		}
		async.allowSceneActivation = true;
	}


	public void _QuitGame()
	{
		StartCoroutine(QuitGame());
	}

	// ゲーム終了処理
	public IEnumerator QuitGame()
	{
		if (m_IsRunningExitScene) { yield break; }
		m_IsRunningExitScene = true;

		AudioManager.FadeOutBGM(1.8f);

		// セーブ
		if (MapManager.IsPermitSave(GameManager.CurrentMapID)) {
			yield return StartCoroutine(GameManager.ExecSave());
		}

		yield return StartCoroutine(ExitMapSceneFade());

		while (GameManager.IsRunningExecSave) {
			yield return null;
		}

		m_IsRunningExitScene = false;
		IsCancelQuitApp = false;
		Application.Quit();
	}

	// フェード等、MAPSCENEを終了するまでの間に行う処理群(演出関連)
	private IEnumerator ExitMapSceneFade()
	{
		FadeManager.SetColor(Color.black);
		FadeManager.FadeOut(EXIT_MAPSCENE_FADE_TIME, 0.0f);
		yield return new WaitForSeconds(EXIT_MAPSCENE_FADE_TIME);
	}

	// エンディングに入る
	public IEnumerator ChangeMapToEnding()
	{
		if (m_IsRunningExitScene) { yield break; }
		m_IsRunningExitScene = true;

		AudioManager.FadeOutBGM(1.8f);

		DEFINE.GAME_DIFF	clearDiff = GameManager.GameDiff;
		GameManager.ClearedGameDiff[(int)clearDiff] = true;

		yield return StartCoroutine(GameManager.ExecSave());

		AsyncOperation async = SceneManager.LoadSceneAsync("Ending");
		async.allowSceneActivation = false;

		FadeManager.SetColor(Color.black);
		FadeManager.FadeOut(0.01f, 0.0f);

		while (GameManager.IsRunningExecSave) {
			yield return null;
		}

		yield return new WaitForSeconds(EXIT_MAPSCENE_FADE_TIME*2.0f);
		m_IsRunningExitScene = false;

		while (async.progress < 0.9f) {
			yield return null;
		}
		async.allowSceneActivation = true;
	}

	// 難易度の単語手元
	// 現在の言語設定にマッチした難易度の単語を取得(ex.NORMAL)
	public string GetDiffName(DEFINE.GAME_DIFF diff, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		if (lang == DEFINE.LANG_SETTING.NONE) { lang = ConfigManager.Language; }
		string	text = "!ERROR";
		switch (diff) {
			case DEFINE.GAME_DIFF.EASY:		text = GetUIText(351, lang); break;
			case DEFINE.GAME_DIFF.NORMAL:	text = GetUIText(352, lang); break;
			case DEFINE.GAME_DIFF.NIGHTMARE: text = GetUIText(353, lang); break;
			case DEFINE.GAME_DIFF.HELL:		text = GetUIText(354, lang); break;
		}
		return text;
	}

	// 入力された文章をUIテキスト用に変換してくれるアレ
	// KeyCode.***が文字列として送られてくると、文意がわからず
	// UIテキストを表示する際に不便になるので作成。
	// 変換テキストはInputSet_Keyboardで記載してます。
	// 若干見づらい部分もあるかもしれませんがご容赦ください。
	// あまりいい方法が思い付かなかったので、処理処理になってますが、
	// もっといい方法あったら教えてください・・・。
	public void ConvertInputTextToUIText(ref string inputText, bool isTooShort, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		if (lang == DEFINE.LANG_SETTING.NONE) { lang = ConfigManager.Language; }

		if (inputText != null)
		{
			switch(inputText)
			{
				case "None":	{ if (isTooShort) { inputText = "---"; }; break; }
				case "Backspace":{ if (isTooShort) { inputText = "Bs"; }; break; }
				case "Break":{ if (isTooShort) { inputText = "Br"; }; break; }
				case "CapsLock":{ if (isTooShort) { inputText = "CL"; }; break; }
				case "Clear":{ if (isTooShort) { inputText = "Cl"; }; break; }
				case "Delete":{ if (isTooShort) { inputText = "Del"; }; break; }
				case "End":	{ break; }
				case "Escape":{ if (isTooShort) { inputText = "Esc"; }; break; }
				case "Help":{ if (isTooShort) { inputText = "Hel"; }; break; }
				case "Home":{ if (isTooShort) { inputText = "Hom"; }; break; }
				case "Insert":{ if (isTooShort) { inputText = "Ins"; }; break; }
				case "Keypad0":	{ if (isTooShort) { inputText = "p0"; }; break; }
				case "Keypad1":	{ if (isTooShort) { inputText = "p1"; }; break; }
				case "Keypad2":	{ if (isTooShort) { inputText = "p2"; }; break; }
				case "Keypad3":	{ if (isTooShort) { inputText = "p3"; }; break; }
				case "Keypad4":	{ if (isTooShort) { inputText = "p4"; }; break; }
				case "Keypad5":	{ if (isTooShort) { inputText = "p5"; }; break; }
				case "Keypad6":	{ if (isTooShort) { inputText = "p6"; }; break; }
				case "Keypad7":	{ if (isTooShort) { inputText = "p7"; }; break; }
				case "Keypad8":	{ if (isTooShort) { inputText = "p8"; }; break; }
				case "Keypad9":	{ if (isTooShort) { inputText = "p9"; }; break; }
				case "Space":	{ if (isTooShort) { inputText = "Sp"; }; break; }
				case "Alpha0":	{ inputText = "0"; break; }
				case "Alpha1":	{ inputText = "1"; break; }
				case "Alpha2":	{ inputText = "2"; break; }
				case "Alpha3":	{ inputText = "3"; break; }
				case "Alpha4":	{ inputText = "4"; break; }
				case "Alpha5":	{ inputText = "5"; break; }
				case "Alpha6":	{ inputText = "6"; break; }
				case "Alpha7":	{ inputText = "7"; break; }
				case "Alpha8":	{ inputText = "8"; break; }
				case "Alpha9":	{ inputText = "9"; break; }
				case "Exclaim":	{ inputText = "!"; break; }
				case "Ampersand":	{ inputText = "&"; break; }
				case "Asterisk":	{ inputText = "*"; break; }
				case "At":	{ inputText = "@"; break; }
				case "BackQuote":	{ 
					switch(lang) 
					{ 
						case DEFINE.LANG_SETTING.JP:	{ inputText = "@"; break; }
						case DEFINE.LANG_SETTING.EN:	{ inputText = "`"; break; }
						case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = "@"; break; }
					}
					break; 
				}
				case "Backslash":	{ inputText = "\\"; break; }
				case "Caret":	{ inputText = "^"; break; }
				case "Colon":	{ inputText = ":"; break; }
				case "Comma":	{ inputText = ","; break; }
				case "Dollar":	{ inputText = "$"; break; }
				case "DoubleQuote":	{ inputText = "\""; break; }
				case "DownArrow":
				{
					switch(lang) 
					{ 
						case DEFINE.LANG_SETTING.JP:	{ inputText = "↓"; break; }
						case DEFINE.LANG_SETTING.EN:	{ if (isTooShort) { inputText = "DA"; } break; }
						case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = "↓"; break; }
					}
					break; 
				}
				case "Equals":
				{
					switch(lang) 
					{ 
						case DEFINE.LANG_SETTING.JP:	{ inputText = ";"; break; }
						case DEFINE.LANG_SETTING.EN:	{ inputText = "="; break; }
						case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = ";"; break; }
					}
					break; 
				}
				case "Greater":	{ inputText = ">"; break; }
				case "Hash":	{ inputText = "#"; break; }
				case "Underscore":	{ inputText = "_"; break; }
				case "KeypadDivide":{ if (isTooShort) { inputText = "/"; } else { inputText = "/(Keypad)"; } break; }
				case "KeypadEnter":	{ if (isTooShort) { inputText = "Ent"; } else { inputText = "Enter(Keypad)"; } break; }
				case "KeypadEquals":{ if (isTooShort) { inputText = "="; } else { inputText = "=(Keypad)"; } break; }
				case "KeypadMinus":	{ if (isTooShort) { inputText = "-"; } else { inputText = "-(Keypad)"; } break; }
				case "KeypadMultiply":{ if (isTooShort) { inputText = "*"; } else { inputText = "*(Keypad)"; } break; }
				case "KeypadPeriod":{ if (isTooShort) { inputText = "."; } else { inputText = ".(Keypad)"; } break; }
				case "KeypadPlus":	{ if (isTooShort) { inputText = "+"; } else { inputText = "+(Keypad)"; } break; }
				case "LeftAlt":	{ if (isTooShort) { inputText = "LAl"; } break; }
				case "LeftApple":	{ if (isTooShort) { inputText = "LAp"; } break; }

				case "LeftArrow":	{
										switch(lang) 
										{ 
											case DEFINE.LANG_SETTING.JP:	{ inputText = "←"; break; }
											case DEFINE.LANG_SETTING.EN:	{ if (isTooShort) { inputText = "LA"; } break; }
											case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = "←"; break; }
										}
										break; 
									}
				case "LeftBracket":	{ inputText = "{"; break; }
				case "LeftControl":	{ if (isTooShort) { inputText = "Ctl"; } break; }
				case "LeftParen":	{ inputText = "("; break; }
				case "LeftShift":	{ if (isTooShort) { inputText = "Sft"; } break; }
				case "LeftWindows":	{ if (isTooShort) { inputText = "Win"; }; break; }
				case "Menu":{ if (isTooShort) { inputText = "Men"; } break; }
				case "Minus":	{ inputText = "-"; break; }
				case "Numlock":{ if (isTooShort) { inputText = "Num"; } break; }
				case "PageDown":{ if (isTooShort) { inputText = "PD"; } break; }
				case "PageUp":{ if (isTooShort) { inputText = "PU"; } break; }
				case "Pause":{ if (isTooShort) { inputText = "Pau"; } break; }
				case "Period":	{ inputText = "."; break; }
				case "Plus":	{ inputText = "+"; break; }
				case "Print":{ if (isTooShort) { inputText = "Pri"; } break; }
				case "Question":{ inputText = "?"; break; }
								
				case "Quote":
				{
					switch(lang) 
					{ 
						case DEFINE.LANG_SETTING.JP:	{ inputText = "^"; break; }
						case DEFINE.LANG_SETTING.EN:	{ inputText = "'"; break; }
						case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = "^"; break; }
					}
					break; 
				}

				case "Return":{ if (isTooShort) { inputText = "Ent"; } else { inputText = "Enter"; } break; }
				case "RightAlt":{ if (isTooShort) { inputText = "Alt"; } break; }
				case "RightApple":{ if (isTooShort) { inputText = "RAp"; } break; }
				case "RightArrow":	{
										switch(lang) 
										{ 
											case DEFINE.LANG_SETTING.JP:	{ inputText = "→"; break; }
											case DEFINE.LANG_SETTING.EN:	{ if (isTooShort) { inputText = "RA"; } break; }
											case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = "→"; break; }
										}
										break; 
									}
				case "RightBracket":	{ inputText = "}"; break; }
				case "RightControl":{ if (isTooShort) { inputText = "Ctl"; } break; }
				case "RightParen":	{ inputText = ")"; break; }
				case "RightShift":	{ if (isTooShort) { inputText = "Sft"; } break; }
				case "RightWindows":{ if (isTooShort) { inputText = "Win"; } break; }
				case "ScrollLock":{ if (isTooShort) { inputText = "Scr"; } break; }
				case "Semicolon":	{ 
										switch(lang) 
										{ 
											case DEFINE.LANG_SETTING.JP:	{ inputText = ":"; break; }
											case DEFINE.LANG_SETTING.EN:	{ inputText = ";"; break; }
											case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = ":"; break; }
										}
										break; 
									}
				case "Slash":	{ inputText = "/"; break; }
				case "SysReq":{ if (isTooShort) { inputText = "Sys"; } else { inputText = "Sys"; } break; }
				case "Tab":	{ break; }
				case "UpArrow":
				{
					switch(lang) 
					{ 
						case DEFINE.LANG_SETTING.JP:	{ inputText = "↑"; break; }
						case DEFINE.LANG_SETTING.EN:	{ if (isTooShort) { inputText = "UA"; } break; }
						case DEFINE.LANG_SETTING.ZH_CN:	{ inputText = "↑"; break; }
					}
					break; 
				}
			}
		}
	}

	// 操作説明オブジェクトを開く
	public void OpenOperationDescription(string description, Vector2 pos, float descriptionWidth = 228.0f)
	{
		GameObject					rootObj = GameObject.Find(OPERATION_DESCRIPTION_OBJ_NAME);
		UI_OperationDescription		desc = null;
		if (rootObj != null) {
			desc = rootObj.GetComponent<UI_OperationDescription>();
		}

		if (desc == null) { return; }
		desc.Open(description, pos, descriptionWidth);
	}

	// 操作説明オブジェクトを閉じる
	public void CloseOperationDescription()
	{
		GameObject					rootObj = GameObject.Find(OPERATION_DESCRIPTION_OBJ_NAME);
		UI_OperationDescription		desc = null;
		if (rootObj != null) {
			desc = rootObj.GetComponent<UI_OperationDescription>();
		}

		if (desc == null) { return; }
		desc.Close();
	}

	// メインカメラのUIカメラ取得
	public Camera GetUICamera()
	{
		GameObject cameraObj = GameObject.Find(UI_CAMERA_OBJ_NAME);
		if (cameraObj != null) {
			return cameraObj.GetComponent<Camera>();
		}
		return null;
	}

	// メインカメラのUICanvas取得
	public Canvas GetUICanvas()
	{
		GameObject canvasObj = GameObject.Find(UI_CANVAS_OBJ_NAME);
		if (canvasObj != null) {
			return canvasObj.GetComponent<Canvas>();
		}
		return null;
	}

	// アナウンス送信
	public void SendAnnounce(string msg, Color color)
	{
		AnnounceState	state = new AnnounceState();
		state.message =msg;
		state.color = color;
		AnnounceList.Add(state);
	}
}
