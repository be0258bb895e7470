/*
 * Drives one map's play session: it loads the map on start, then SetupMainProcess places and
 * spawns the player, enemies, items, fog and camera before switching the game step to GAME_MAIN or
 * ADV_START. Update then acts on the game step, saves the player's state every frame or so, and
 * while in GAME_MAIN reads the mouse and keys to move, attack, pick up items, talk to NPCs, track
 * quests and autosave. ExecMapChange saves and destroys the current map's objects and hands the
 * new map id to MapLoader. The delay fields are countdown timers that Update decrements by
 * Time.deltaTime.
 */
using UnityEngine;
using System.Collections;

// ##################################################=
//		ゲーム制御メインスクリプト
// ##################################################=
public class Game_Map_Main : MonoBehaviour
{
	// ==================================================
	//	Inspector用変数
	// ==================================================
	[SerializeField]	private GameObject		PlayerObj		= null;		// 変数格納用GameObject(プレイヤデータ)
	/// <summary>
	/// The player's MapCharacter component; it takes move, skill and tracking commands from the
	/// input code below.
	/// </summary>
	[SerializeField]	private MapCharacter	Player			= null;		// 変数格納用MapCharacterクラス(プレイヤデータ)
	[SerializeField]	private Camera			MapCamera		= null;		// 変数格納用カメラ(マップ)
	[SerializeField]	private Camera			MinimapCamera	= null;		// 変数格納用カメラ(ミニマップ)
	[SerializeField]	private MapLoader		MapLoader		= null;		// 変数格納用MapLoaderクラス(マップデータ生成)

	/// <summary>
	/// World position of the mouse, recomputed every GAME_MAIN frame by Update_Cursor from the
	/// clamped screen position.
	/// </summary>
	[SerializeField]	private Vector2				m_CursorPos				= Vector2.zero;		// Mouseカーソル位置格納用
	/// <summary>
	/// Result of the last point raycast at the cursor, refreshed at most once per
	/// UPDATE_CURSOR_DELAY; GetCursorHitObj searches only this array.
	/// </summary>
	[SerializeField]	private RaycastHit2D[]		m_CursorRayHits			= null;				// Mouseカーソル格納用配列
	/// <summary>
	/// True while holding left click keeps the player walking in an eight-way direction toward the
	/// cursor; set by ActivateAutoMove and cleared by ReleaseAutoMove.
	/// </summary>
	[SerializeField]	private bool				m_IsAutoMove			= false;			// 自動移動フラグ
	/// <summary>
	/// Nearest collider tagged "Collider_CharMouse" under the cursor, excluding the player's own
	/// colliders; its parent is expected to carry MapCharacter.
	/// </summary>
	[SerializeField]	private GameObject			m_CursorHitCharObj		= null;				// マウス位置から取得したGameObject(キャラクター)
	[SerializeField]	private GameObject			m_CursorHitItemObj		= null;				// マウス位置から取得したGameObject(アイテム)
	[SerializeField]	private FoW.FogOfWar		m_FogOfWar				= null;				// 変数格納用FoW


	// ==================================================
	//	Instance変数
	// ==================================================
	private const string			ENEMYSPAWNER_PARENT_OBJ_NAME		= "EnemySpawners";	// 親GameObject名
	private const float 			FADE_TIME							= 0.2f;				// フェード時間
	private const float 			AUTO_MOVE_DELAY						= 0.3f;				// 自動移動間隔
	/// <summary>
	/// Seconds left click must be held, counted only in frames where it is the chosen input, before
	/// auto move starts.
	/// </summary>
	private const float 			AUTO_MOVE_LONGPUSH_TIME				= 0.35f;			// 左クリック割り込みタイミング
	private const float 			CHARSTATE_SAVE_DELAY				= 0.1f;				// CharStateセーブ間隔
	private const float 			UPDATE_CURSOR_DELAY					= 0.1f;				// Mouseカーソル位置更新間隔
	/// <summary>
	/// Autosave period in seconds; Update_AutoSave counts m_AutoSaveDelay down from this value and
	/// resets it after each attempt.
	/// </summary>
	private const float 			AUTOSAVE_DELAY						= 60f;				// AutoSave間隔

	private float					m_AutoSaveDelay						= AUTOSAVE_DELAY;	// Autosave間隔
	private float					m_LeftClickTime						= 0f;				// 左クリックの長押し時間
	private float					m_AutoMoveDelay						= 0f;				// 自動移動の更新遅延(監視用)
	private float					m_StateSaveDelay					= 0f;				// CharStateセーブ遅延(監視用)
	private float					m_UpdateCursorDelay					= 0f;				// Mouseカーソル位置更新遅延(監視用)

	/// <summary>
	/// While true, Update returns at once, so no input or timers run during map setup.
	/// </summary>
	private bool					m_IsNowExecSetup					= false;			// セットアップ実行フラグ(データ待機用)
	/// <summary>
	/// Makes a second ExecMapChange call exit at once while one is already in progress.
	/// </summary>
	private bool					m_IsRunningMapChange				= false;			// マップ移動中実行フラグ(重複実行防止用)
	/// <summary>
	/// Set when a click targets an item, enemy or NPC; while set, holding left click neither starts
	/// auto move nor keeps retargeting movement to the cursor. A fresh left-click press clears it.
	/// </summary>
	private bool					m_IsLockedPushingMove				= false;			// 処理中の移動操作

	// 変数格納用クラス
	private GameManager				GameManager			= null;		// gameManager
	private MapManager				MapManager			= null;		// mapManager
	private CharacterManager		CharacterManager	= null;		// characterManager
	private FadeManager				FadeManager			= null;		// fadeManager
	private SkillManager			SkillManager		= null;		// skillManager
	private BattleEffectManager		BattleEffectManager	= null;		// battleEffectManager
	private UIManager				UIManager			= null;		// uiManager
	private AdvDirectManager		AdvDirectManager	= null;		// advDirectManager
	private ItemManager				ItemManager			= null;		// itemManager

	// ==================================================
	//	(初回)状態更新
	// ==================================================
	void Start()
	{
		// The manager instances are fetched before LoadMap starts, because the setup and Update
		// code uses these fields.
		GameManager				= SingletonMonoBehaviour< GameManager >.Instance;					// GameManagerクラスのインスタンス取得
		MapManager				= SingletonMonoBehaviour< MapManager >.Instance;					// MapManagerクラスのインスタンス取得
		CharacterManager		= SingletonMonoBehaviour< CharacterManager >.Instance;				// CharacterManagerクラスのインスタンス取得
		FadeManager				= SingletonMonoBehaviour< FadeManager >.Instance;					// FadeManagerクラスのインスタンス取得
		SkillManager			= SingletonMonoBehaviour< SkillManager >.Instance;					// SkillManagerクラスのインスタンス取得
		BattleEffectManager		= SingletonMonoBehaviour< BattleEffectManager >.Instance;			// BattleEffectManagerクラスのインスタンス取得
		UIManager				= SingletonMonoBehaviour< UIManager >.Instance;						// UIManagerクラスのインスタンス取得
		AdvDirectManager		= SingletonMonoBehaviour< AdvDirectManager >.Instance;				// AdvDirectManagerクラスのインスタンス取得
		ItemManager				= SingletonMonoBehaviour< ItemManager >.Instance;					// ItemManagerクラスのインスタンス取得

		// Starts the map load for the current map; the Update loop is skipped while GameManager
		// reports the map as loading.
		StartCoroutine( MapLoader.LoadMap( true ) );												// マップデータ読み込みプロセス実行
	}
	public IEnumerator SetupMainProcess()
	{
		// Raised for the whole setup so Update ignores input until the final step is chosen;
		// lowered at the end.
		m_IsNowExecSetup = true;

		int                         map_id          = GameManager.CurrentMapID;

		// ==================================================
		// キャラ制御
		// ==================================================
		MinimapCamera.gameObject.SetActive( true );
		bool	isContinueMapID	= false;
				// The game-over continue spawn point below is used only when the current map id is
				// one of these three.
				if( map_id == 110 || map_id == 111 || map_id == 112 )				{	isContinueMapID = true;		}

		// 帰還座標指定
		if( MapManager.IsCastReturnTown )																					//  帰還魔法
		{
			// The flag is consumed here so the fixed return position is applied only once.
			MapManager.IsCastReturnTown = false;
			Vector2			return_pos	= new Vector2( 22, 18 );
			GameManager.SetPlayerState_Pos( return_pos );
			GameManager.SetPlayerState_Dir( Common.DEFINE.MAPCHAR_DIR.D );
			Player.DisplayChar();
		}

		// マップ間導線使用座標指定
		else if( MapManager.IsPortalWarp )
		{
			MapManager.IsPortalWarp = false;
			Vector2			return_pos	= GameManager.SavedPortalMapPos;
			GameManager.SetPlayerState_Pos( return_pos );
			GameManager.SetPlayerState_Dir( Common.DEFINE.MAPCHAR_DIR.D );
			Player.DisplayChar();
		}

		else
		{
			// 篝火使用
			Common.SavedMap			savedMap_waypoint	= MapManager.SavedWaypoint;
					
			// A map_id of -1 marks an empty saved waypoint; once it is used, the waypoint is reset
			// to -1 so the next load falls through to the other cases.
			if( savedMap_waypoint.map_id != -1 )
			{
				Vector2			restPos	= new Vector2( MapManager.SavedWaypoint.pos_x, MapManager.SavedWaypoint.pos_y );
				GameManager.SetPlayerState_Pos( restPos );
				GameManager.SetPlayerState_Dir( Common.DEFINE.MAPCHAR_DIR.D );
				Player.DisplayChar();
				// A fresh SavedMap gets only map_id set to -1 as the empty marker.
				Common.SavedMap		resetWaypoint		= new Common.SavedMap();
				resetWaypoint.map_id					= -1;
				MapManager.SavedWaypoint				= resetWaypoint;
			}

			// GameOver後のコンテニュー
			else if( GameManager.IsGameOver && isContinueMapID == true )
			{
				// This branch sets only position and direction, without calling DisplayChar like
				// the branches above; the IsGameOver flag stays set until the rest step after the
				// player loads.
				Vector2			restSafetyPos	= new Vector2( 12.5f, 18.25f );
				GameManager.SetPlayerState_Pos( restSafetyPos );
				GameManager.SetPlayerState_Dir( Common.DEFINE.MAPCHAR_DIR.D );
			}

			// MapChanger使用
			else if( MapManager.PlayerSetChangerID != -1 )
			{
				// Places the player object at the map changer selected by PlayerSetChangerID
				// instead of setting a stored position.
				MapManager.PlayerToMapChanger( PlayerObj, true );
			}

			// ADV指定のマップ移動
			else if( AdvDirectManager.NextMapID != -1 )
			{
				// Uses the position and direction chosen by the ADV script, then Init clears that
				// request.
				GameManager.SetPlayerState_Pos( AdvDirectManager.NextMapPos );
				GameManager.SetPlayerState_Dir( AdvDirectManager.NextMapDir );
				AdvDirectManager.Init();
			}
		}

		// BattleMapの開始位置を指定
		if( MapManager.IsDefeatBattleMap( map_id ) )
		{
			// On these battle maps the start position and direction always override whatever the
			// branches above chose, and an event label is picked from the act and the player's
			// role.
			Common.DEFINE.MAP_ACT_CATEGORY	currentAct	= MapManager.GetActCategory( map_id );
			Common.DEFINE.PLAYER_ROLE		role		= GameManager.GetPlayerRole();
			// "!ERROR" is the sentinel for no label chosen; it is never passed to SetEVLabel.
			string							evPanel		= "!ERROR";
			Vector2							evPos		= Vector2.zero;
			Common.DEFINE.MAPCHAR_DIR		evDir		= Common.DEFINE.MAPCHAR_DIR.D;

			switch( currentAct )
			{
				case Common.DEFINE.MAP_ACT_CATEGORY.ACT1	:
					evPos		= new Vector2( 21.5f, 16.0f );
					switch( role )
					{
						case Common.DEFINE.PLAYER_ROLE.MELEE	:
							// Random.Range with int bounds excludes the upper bound, so this
							// yields 0 or 1 and picks one of two event labels with equal chance.
							int	randMelee	= Random.Range( 0, 2 );
							switch( randMelee )
							{
								case 0	:					evPanel		= "CEV0010";												break;
								case 1	:					evPanel		= "CEV0011";												break;
							}
							break;
						case Common.DEFINE.PLAYER_ROLE.CASTER	:
							int	randCaster	= Random.Range( 0, 2 );
							switch( randCaster )
							{
								case 0	:					evPanel		= "CEV0012";												break;
								case 1	:					evPanel		= "CEV0013";												break;
							}
							break;	
					}	break;

				case Common.DEFINE.MAP_ACT_CATEGORY.ACT2	:
					evPos		= new Vector2( 22.0f, 15.0f );
					switch( role )
					{
						case Common.DEFINE.PLAYER_ROLE.MELEE	:
							int	randMelee	= Random.Range( 0, 2 );
							switch( randMelee )
							{
								case 0	:					evPanel		= "CEV0014";												break;
								case 1	:					evPanel		= "CEV0015";												break;
							}
							break;
						case Common.DEFINE.PLAYER_ROLE.CASTER	:
							int	randCaster	= Random.Range( 0, 2 );
							switch( randCaster )
							{
								case 0	:					evPanel		= "CEV0016";												break;
								case 1	:					evPanel		= "CEV0017";												break;
							}
							break;	
					}	break;

				case Common.DEFINE.MAP_ACT_CATEGORY.ACT3	:
					evPos		= new Vector2( 22.0f, 15.0f );
					switch( role )
					{
						case Common.DEFINE.PLAYER_ROLE.MELEE	:
							evPanel		= "CEV0018";
							break;
						case Common.DEFINE.PLAYER_ROLE.CASTER	:
							evPanel		= "CEV0019";
							break;
					}	break;
			}
			// This role switch runs after the act switch and sets evPanel only when no
			// act-specific label was chosen.
			if( evPanel == "!ERROR" )
			switch( role )
			{
				// For example, an act category outside ACT1 to ACT3 with a MELEE role leaves evPos
				// at zero but still gets the label CEV0010.
				case Common.DEFINE.PLAYER_ROLE.MELEE				:	evPanel		= "CEV0010";											break;
				case Common.DEFINE.PLAYER_ROLE.CASTER				:	evPanel		= "CEV0012";											break;
			}

			// パネル制御
			if( evPanel != "!ERROR" )
			{
				// Setting a label here makes the final step check below choose ADV_START instead
				// of GAME_MAIN.
				AdvDirectManager.SetEVLabel( evPanel );
			}

			// 座標制御
			GameManager.SetPlayerState_Pos( evPos );
			// evDir is never changed from D, so every battle map start faces down.
			GameManager.SetPlayerState_Dir( evDir );
		}

		// PlayerCharacterプロパティ制御待機
		while( !Player.IsEndInit )
		{
			// 「1フレーム」待機する
			yield return new WaitForEndOfFrame();
		}

		// プレイヤースポーン
		Common.CharacterState					char_state			= GameManager.GetPlayerState();
		// The HP fix applies to the state object passed to LoadCharacter, so a player at 0 HP
		// spawns alive with 1 HP.
		if( char_state.nowHP <= 0 )				{	char_state.nowHP	= 1;								}
		yield return StartCoroutine( Player.LoadCharacter( char_state ) );													// プレイヤーキャラ生成プロセス実行
		// LoadCharacter is awaited, and IsEndLoad is then polled once per frame in case the
		// character reports loading finished later.
		while( !Player.IsEndLoad )
		{
			yield return null;
		}

		// ゲームオーバー中休憩処理
		if( GameManager.IsGameOver )
		{
			// The flag is cleared before the rest process, so later map loads do not repeat the
			// game-over handling.
			GameManager.IsGameOver = false;
			GameManager.ExecRestProcess();
		}

		// Enemyスポーン
		foreach( Common.CharacterState enemy_state in GameManager.CharacterStateList )
		{
			// Only enemies of this map with spawner_id -1 are spawned here, one by one, waiting
			// for each LoadEnemy coroutine to finish.
			if( enemy_state.map_id == map_id
			 && enemy_state.spawner_id == -1
			 && enemy_state.charType == Common.DEFINE.MAPCHAR_TYPE.ENEMY )
			{
				yield return StartCoroutine( CharacterManager.LoadEnemy( enemy_state ) );										// 敵キャラ生成プロセス実行
			}
		}

		// ==================================================
		// アイテム生成
		// ==================================================
		foreach( Common.MapItemState item_state in GameManager.MapItemStateList )
		{
			if( item_state.map_id == map_id )
			{
				// LoadMapItem is not a coroutine here, so all of the map's items are created in
				// this frame.
				ItemManager.LoadMapItem( item_state, 0, false );															// アイテム生成プロセス実行
			}
		}

		// ==================================================
		// 霧制御設定
		// ==================================================
		Vector2	mapSize		= MapManager.GetMapSize( map_id );
		// The fog grid is sized from the map's width only, and its offset is half the map size;
		// for a 64 by 48 map that is size 64 and offset (32, 24).
		Vector2	mapOffset	= mapSize / 2;
		m_FogOfWar.mapSize		= mapSize.x;
		m_FogOfWar.mapOffset	= mapOffset;
		// Reinitialize runs before the saved values are applied, so a map without a saved
		// MapFogState keeps the freshly built fog.
		m_FogOfWar.Reinitialize();															// Fogを再作成

		// 霧情報読み込み処理
		foreach( Common.MapFogState fog in GameManager.MapFogStateList )
		{
			if( fog.map_id == map_id )
			{
				// The saved values are copied into a new array, so the fog component and the
				// stored MapFogState do not share one array.
				byte[] copyArray			= new byte[ fog.fogValues.Length ];
				System.Array.Copy( fog.fogValues, copyArray, fog.fogValues.Length );		// 値コピー
				m_FogOfWar.fogValues		= copyArray;												// プロパティに登録
				break;
			}
		}

		// 戦闘場は遠方視界有効
		if( MapManager.IsBattleMap( map_id ) )
		{
			// Battle maps turn on the far fog plane; every other map turns it off explicitly, so
			// the setting does not carry over from the previous map.
			m_FogOfWar.fogFarPlane		= true;
		}
		else
		{
			m_FogOfWar.fogFarPlane		= false;
		}

		// ==================================================
		// カメラ制御
		// ==================================================
		GameObject		camTrackTarget	= PlayerObj;																		// カメラ追従ターゲット指定

		// カメラ関連セットアップ実行
		yield return StartCoroutine( MapCamera.GetComponent< MapCamera >().SetupCamera( map_id, camTrackTarget ) );

		// ==================================================
		// 演出制御
		// ==================================================
		FadeManager.FadeIn( FADE_TIME, 0f );																				// フェード設定

		// ==================================================
		// 終了処理
		// ==================================================
		yield return new WaitForEndOfFrame();																				// 1F待機(カメラ位置調整など用)
		// Clears any auto move and long-press time left from the previous map and sets the
		// player's move target to the last cursor position.
		ReleaseAutoMove();

		// ゲーム内ステップに遷移
		if( AdvDirectManager.GetEVLabel() == "NONE" )	{	GameManager.SetGameStep( Common.DEFINE.GAME_STEP.GAME_MAIN );	}		// GAME_MAINに遷移
		else											{	GameManager.SetGameStep( Common.DEFINE.GAME_STEP.ADV_START );	}		// ADVに遷移

		// From here on, OnApplicationQuit may cancel the first quit request and show the quit UI.
		UIManager.IsCancelQuitApp	= true;
		m_IsNowExecSetup			= false;

		yield break;
	}

	// ==================================================
	//	毎更新(毎フレーム)
	// ==================================================
	void Update()
	{
		// Map Loading中は無視
		if( GameManager.IsNowMapLoading() || m_IsNowExecSetup )			{	return;	}

		// Play time accumulates only in frames that get past the loading and setup check, in every
		// game step.
		GameManager.PlayTime	+= Time.deltaTime;

		// ゲーム状態取得
		switch( GameManager.GetGameStep() )
		{
			// ゲーム開始
			case Common.DEFINE.GAME_STEP.GAME_INIT					:
				break;

			// ゲーム本編
			case Common.DEFINE.GAME_STEP.GAME_MAIN					:
				// ADV開始チェック
				if( AdvDirectManager.GetEVLabel() != "NONE" )
				{
					GameManager.SetGameStep( Common.DEFINE.GAME_STEP.ADV_START );
				}
				break;

			// ADV終了
			case Common.DEFINE.GAME_STEP.ADV_END						:
				// Each frame in ADV_END, NPC access ends and the camera goes back to following the
				// player, before the outcome below is handled.
				Player.EndAccessNPC();
				MapCamera.GetComponent< MapCamera >().SetTrackingTarget( PlayerObj );

				// Nothing more happens until the ADV end sequence has finished; then the step
				// returns to GAME_MAIN, or a requested map change starts.
				if( !AdvDirectManager.IsRunningAdvEnd )
				{
					if( AdvDirectManager.NextMapID == -1 )
					{
						if( UIManager.IsAdvAfterExecNPCMenu )
						{
							UIManager.ExecAdvAfterNPCMenu();
						}
						else
						{
							// ADV終了で完了したクエストIDがあれば、クエスト完了処理を実行する
							if( AdvDirectManager.ClearedQuestID != -1 )
							{
								GameManager.ExecQuestClear( AdvDirectManager.ClearedQuestID );
								AdvDirectManager.ClearedQuestID					= -1;
							}
							if( AdvDirectManager.IsTutorialViewerMode )
							{
								UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.TUTORIAL );
								AdvDirectManager.IsTutorialViewerMode	= false;
							}
							GameManager.SetGameStep( Common.DEFINE.GAME_STEP.GAME_MAIN );
						}
					}
					else
					{
						// Map change after an ADV uses no extra wait and no loading screen; the
						// ExecMapChange guard stops repeat calls while this step persists.
						StartCoroutine( ExecMapChange( AdvDirectManager.NextMapID, 0f, FADE_TIME, false ) );
					}
				}
				break;

			// UI開始
			case Common.DEFINE.GAME_STEP.UI_START					:
				Player.EndAccessNPC();
				break;

			// UIメイン
			case Common.DEFINE.GAME_STEP.UI_MAIN					:
				// In UI_MAIN only the shortcut keys are read; the mouse and the other input code
				// below are skipped.
				Update_UIShortCutInput();
				break;

			// UI終了
			case Common.DEFINE.GAME_STEP.UI_END						:
				break;
		}

		// プレイヤー制御
		Update_Player();

		// The player state save above runs in every game step, while cursor, input, quest and
		// autosave updates run only in GAME_MAIN.
		if( GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN )			{	return;	}

		// Mouseカーソル制御
		Update_Cursor();

		// 入力制御
		Update_Input();

		// クエスト制御
		Update_Quest();

		// オートセーブ制御
		Update_AutoSave();
	}

	// ==================================================
	//	Mouseカーソル状態更新
	// ==================================================
	void Update_Cursor()
	{
		Vector2		screen_pos		= Input.mousePosition;
		// The mouse position is clamped to a 1280 by 720 screen range before conversion to world
		// coordinates.
		if( screen_pos.x < 0 )		{	screen_pos.x	=    0;		}
		if( screen_pos.x > 1280 )	{	screen_pos.x	= 1280;		}
		if( screen_pos.y < 0 )		{	screen_pos.y	=    0;		}
		if( screen_pos.y >  720 )	{	screen_pos.y	=  720;		}
		m_CursorPos					= MapCamera.ScreenToWorldPoint( screen_pos );

		// A dead player hides the enemy panel, and no hit detection is done.
		if( GameManager.IsPlayerDead() )
		{
			UIManager.ViewParamEnemy	= null;
			return;
		}

		// Mouseカーソル位置更新処理
		if( m_UpdateCursorDelay > 0f )
		{
			// The raycast and hover updates run at most once per 0.1 seconds; between runs the
			// previous hit objects and UI values stay in place.
			m_UpdateCursorDelay	-= Time.deltaTime;
			return;
		}

		m_UpdateCursorDelay				= UPDATE_CURSOR_DELAY;
		// A zero direction makes RaycastAll a point test that returns every collider containing
		// the cursor position.
		m_CursorRayHits					= Physics2D.RaycastAll( m_CursorPos, Vector2.zero );	// 座標からRayHit判定を行い、内包するGameObjecを配列にして取得
		m_CursorHitCharObj				= GetCursorHitObj( "Collider_CharMouse", m_CursorPos );		// マウスカーソル位置から、Tagで指定したGameObjectを返す
		m_CursorHitItemObj				= GetCursorHitObj( "Collider_ItemMouse", m_CursorPos );		// マウスカーソル位置から、Tagで指定したGameObjectを返す

		// While the player is talking to an NPC, the hover panels keep their current values.
		if( Player.AccesingNPCObj		!= null )					return;

		bool	isDefaultHide				= true;
		int		viewInstanceID				= -1;

		// An enemy under the cursor takes priority: it fills the enemy panel and, through
		// isDefaultHide, blocks the item name below.
		if( m_CursorHitCharObj != null && m_CursorHitCharObj.transform.parent.GetComponent< MapCharacter >() != null )				// 該当Tagを保持していた(MapCharクラスも保持)
		{
			MapCharacter	hitChar					= m_CursorHitCharObj.transform.parent.GetComponent< MapCharacter >();
			
			switch( hitChar.CharType )
			{
				case Common.DEFINE.MAPCHAR_TYPE.ENEMY		:
					UIManager.ViewParamEnemy		= hitChar;
					isDefaultHide					= false;
					break;
			}
		}
		if( isDefaultHide )
		{
			UIManager.ViewParamEnemy		= null;
		}

		if( m_CursorHitItemObj != null && m_CursorHitItemObj.transform.parent.GetComponent< MapItem >() != null )				// 該当Tagを保持していた(MapItemクラスも保持)
		{
			// An item's name is shown only when no enemy is being hovered.
			if( isDefaultHide )
			{
				MapItem	hitItem				= m_CursorHitItemObj.transform.parent.GetComponent< MapItem >();
				viewInstanceID				= hitItem.GetInstanceID();
			}
		}

		// An NPC's name is shown only when no item was hit and the NPC's subtype is not ADV; other
		// character types show no name.
		if( m_CursorHitItemObj == null && m_CursorHitCharObj != null && m_CursorHitCharObj.transform.parent.GetComponent< MapCharacter >() != null )		// 該当Tagを保持していた(MapCharクラスも保持)
		{
			MapCharacter	hitChar				= m_CursorHitCharObj.transform.parent.GetComponent< MapCharacter >();
			switch( hitChar.CharType )
			{
				case Common.DEFINE.MAPCHAR_TYPE.NPC			:
					if( hitChar.CharSubType != Common.DEFINE.MAPCHAR_SUBTYPE.ADV )
					{
						viewInstanceID		= hitChar.GetInstanceID();
					}
					break;
			}
		}

		// -1 means no name to show; it stays -1 when nothing qualifying is under the cursor.
		UIManager.ViewNameInstanceID	= viewInstanceID;
	}

	// ==================================================
	//	入力状態更新
	// ==================================================
	void Update_Input()
	{
		string		input				= "";
		int			index				= 0;
		Common.Command	cmd				= new Common.Command();

		// A dead player gets no input handling, including the release of auto move at the end of
		// this method.
		if( GameManager.IsPlayerDead() )			{	return;	}

		// NPCアクセス中処理
		if( Player.AccesingNPCObj		!= null )
		{
			// 自動移動解除
			if( m_IsAutoMove )				{	ReleaseAutoMove();	}
			// 左クリックで終了
			if( cInput.GetButtonDown( "LeftClick" ) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() )		
				{	Player.EndAccessNPC();	}

			// During NPC access every other input is ignored; left click outside UI elements only
			// ends the conversation.
			return;
		}

		// --------------------------------------------------
		// ポーションショートカットキー入力制御
		// --------------------------------------------------
		Update_UIShortCutInput();

		// --------------------------------------------------
		// 一度きりの操作
		// --------------------------------------------------
		bool		isPushed_OneTime	= false;
		// HotKey04 to HotKey07 fire once per press; if several go down in the same frame, the last
		// one checked wins.
		if( cInput.GetButtonDown( "HotKey04" ) )		{	isPushed_OneTime = true;	input			= "HotKey04";	}
		if( cInput.GetButtonDown( "HotKey05" ) )		{	isPushed_OneTime = true;	input			= "HotKey05";	}
		if( cInput.GetButtonDown( "HotKey06" ) )		{	isPushed_OneTime = true;	input			= "HotKey06";	}
		if( cInput.GetButtonDown( "HotKey07" ) )		{	isPushed_OneTime = true;	input			= "HotKey07";	}
		
		if( isPushed_OneTime )
		{
			// These keys map to command slots 6 to 9, so cmdList must have at least ten entries.
			index					= CmdInputToIndex( input );
			Common.CharacterState		char_state			= Player.LocalState;
			cmd						= char_state.cmdList[ index ];
			Player.SetCommand( index, m_CursorPos );
		}

		// --------------------------------------------------
		// 押下操作
		// --------------------------------------------------
		input				= GetPushButton();
		index				= 0;
		cmd					= new Common.Command();
		// A new press resets the long-press timer, so auto move needs a fresh continuous hold.
		if( cInput.GetButtonDown( "LeftClick" ) )		{	m_LeftClickTime	= 0f;	}

		// 何か押されている？
		if( input != "NONE" )
		{
			// GetPushButton prefers a held skill button over left click, so input is "LeftClick"
			// only when no skill button is held.
			index					= CmdInputToIndex( input );
			Common.CharacterState		char_state			= Player.LocalState;
			// Command slot 0 belongs to left click; any other held button whose slot has CMD_TYPE
			// NONE makes the method return at once.
			cmd						= char_state.cmdList[ index ];

			// LeftClick以外で登録されていないものなら無視する
			if( input != "LeftClick" && cmd.Type == Common.DEFINE.CMD_TYPE.NONE )		{	return;	}

			// 自動移動中か
			if( m_IsAutoMove )
			{
				// During auto move, a held skill button fires its skill at the cursor without
				// stopping the walk.
				string		skillInput					= GetPushSkillButton();
				if( skillInput != "NONE" )					// スキル実行した場合
				{
					index					= CmdInputToIndex( skillInput );
					Player.SetCommand( index, m_CursorPos );
					return;
				}
			}

			if( input == "LeftClick" && m_IsAutoMove )
			{
				// 自動移動を続ける
				m_AutoMoveDelay		-= Time.deltaTime;
				// While left click is held in auto move, the target is recomputed every 0.3
				// seconds; in frames between updates the method returns at the auto move check
				// below.
				if( m_AutoMoveDelay <= 0 )
				{
					m_AutoMoveDelay = AUTO_MOVE_DELAY;
					UpdateAutoMove();
					return;
				}
			}

			// SHIFTキーは常にまっすぐ進む
			if( Input.GetKey( KeyCode.LeftShift ) || Input.GetKey( KeyCode.RightShift ) )
			{
				// Holding Shift sends the command straight to the cursor position and skips the
				// item, enemy and NPC handling below.
				Player.SetCommand( index, m_CursorPos );
				return;
			}

			// UIにかぶっていたら操作には反映させない
			if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() )
			{
				// Clicks over a UI element are ignored; held hotkeys still pass through.
				if( input == "LeftClick" || input == "RightClick" )
				{
					Debug.Log( "UIClick" );
					return;
				}
			}

			// Auto move keeps manual targeting off, so clicking items or characters does nothing
			// until it ends.
			if( m_IsAutoMove )								{	return;	}

			// アイテムをクリックしていたら拾いに行く
			GameObject	hitObj		= m_CursorHitItemObj;
			// Item pickup starts only on the press frame, not while the button is held.
			if( cInput.GetButtonDown( "LeftClick" ) && hitObj != null && hitObj.transform.parent.GetComponent< MapItem >() != null )
			{
				MapItem		targetObj		= hitObj.transform.parent.GetComponent< MapItem >();

				float		hitSearchRadius	= CharacterManager.GetPlayerSearchRadius();

				bool		isSetTarget		= false;
				if( m_CursorHitCharObj != null )
				{
					MapCharacter		charComponent	= m_CursorHitCharObj.transform.parent.GetComponent< MapCharacter >();
					// Pickup goes ahead when the item shares the cursor with an NPC or a player
					// summon, or with no character; with an enemy under the cursor, the click
					// falls through to the attack code.
					if( charComponent.CharType == Common.DEFINE.MAPCHAR_TYPE.NPC || CharacterManager.IsPlayerSummon( charComponent.LocalState ) )
					{
						isSetTarget	= true;
					}
				}
				else
				{
					isSetTarget	= true;
				}

				// Locking makes the held click keep tracking the item instead of turning into
				// movement or auto move.
				if( isSetTarget )
				{
					Player.SetTrackingItem( targetObj.gameObject );
					m_IsLockedPushingMove		= true;
					return;
				}
			}
			
			// キャラクターをクリックしていたら攻撃またはNPCアクセスを行う
			hitObj								= m_CursorHitCharObj;
			MapCharacter	charMapComponent	= null;
			if( hitObj != null )
			{
				charMapComponent				= hitObj.transform.parent.GetComponent< MapCharacter >();
			}

			if( hitObj != null && charMapComponent != null )
			{
				switch( charMapComponent.CharType )
				{
					case Common.DEFINE.MAPCHAR_TYPE.ENEMY					:
						// For left click, the cost of command slot 0 is checked against current
						// MP; if it is too high, the click falls through to plain movement instead
						// of an attack.
						int						mp_Cost					= SkillManager.GetMPCost( cmd.id, GameManager.GetPlayerState() );
						Common.CharacterState	playerState				= GameManager.GetPlayerState();
						int						player_MP				= playerState.nowMP;
						if( input == "LeftClick" && mp_Cost > player_MP )				{	break;	}
						Player.SetCommand( index, charMapComponent.transform.position, true );
						m_IsLockedPushingMove							= true;
						return;

					case Common.DEFINE.MAPCHAR_TYPE.NPC					:
						// NPCs are tracked only on the press frame; holding the button over an NPC
						// falls through to movement.
						if( cInput.GetButtonDown( "LeftClick" ) )
						{
							Player.SetTrackingNPC( charMapComponent.gameObject );
							m_IsLockedPushingMove						= true;
							return;
						}
						break;
				}
			}

			// それ以外は移動
			// マウスカーソル位置へスキル実行
			if( input != "LeftClick" )
			{
				// Any skill button aimed at empty ground fires at the cursor position.
				Player.SetCommand( index, m_CursorPos );
			}

			// マウスカーソル位置へ移動
			bool		isLeftClick			= false;
			if( input == "LeftClick" )
			{
				// Hold time counts only frames where left click is the chosen input; past 0.35
				// seconds, auto move starts unless a target lock is set, and the button release
				// later ends it.
				m_LeftClickTime			+= Time.deltaTime;
				if( m_LeftClickTime > AUTO_MOVE_LONGPUSH_TIME && !m_IsLockedPushingMove )
				{
					ActivateAutoMove();
					return;
				}
				isLeftClick				= true;
			}

			// Holding the button within 0.25 units of the player, or while locked, does not
			// retarget movement each frame.
			float		distance			= MapManager.PosToDistance(	PlayerObj.transform.position, m_CursorPos );
			if( distance < 0.25f ) 	{	isLeftClick		= false;	}
			if( m_IsLockedPushingMove )	{	isLeftClick	= false;	}

			// セットしているスキルが移動タイプじゃなくて、独自の座標を持っているタイプなら、マウス座標逐次登録は行わない
			bool		isSkillMoveMode		= Player.IsSkillMoveMode;

			// A fresh press always sets a move target (unless a skill move mode is active) and
			// releases any target lock.
			if( cInput.GetButtonDown( "LeftClick" ) )
			{
				isLeftClick					= true;
				m_IsLockedPushingMove		= false;
			}

			// Setting a move target drops any item or NPC tracking first, so plain movement
			// replaces it.
			if( isLeftClick && !isSkillMoveMode )
			{
				Player.RemoveTrackings();
				Player.SetMoveTarget( m_CursorPos );
			}


		}

		// 自動移動
		if( cInput.GetButtonUp( "LeftClick" ) && m_IsAutoMove )					{	ReleaseAutoMove();	}
	}

	// ==================================================
	//	ショートカット入力状態更新
	// ==================================================
	void Update_UIShortCutInput()
	{
		// --------------------------------------------------
		// UIが展開中状態では、特定レイヤのみ操作の受付を行う
		if( GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.UI_MAIN )
		{
			// UI展開中において不可能な操作判定を行う
			switch( UIManager.UIMode )
			{
				// ---------- 在庫操作中 ----------
				case Common.DEFINE.UI_MODE.INVENTORY					:	switch( UIManager.InventoryMode )
				{
					// 拡張をしている状態では操作をもちいない
					case Common.DEFINE.UI_INVENTORY_MODE.STORAGE			:
					// Inside these inventory modes every shortcut is ignored, including dash and
					// menu keys.
					case Common.DEFINE.UI_INVENTORY_MODE.SHOP				:
					case Common.DEFINE.UI_INVENTORY_MODE.REAPIR				:
					case Common.DEFINE.UI_INVENTORY_MODE.EDIT				:	return;
				}	break;

				// ---------- ポーズ操作中 ----------
				case Common.DEFINE.UI_MODE.PAUSE_MENU					:	switch( UIManager.PauseMenuMode )
				{
					// 拡張をしている状態では操作をもちいない
					case Common.DEFINE.UI_PAUSEMENU_MODE.QUIT_GAME			:	return;
				}
					// In the pause menu, shortcuts pass only on a frame where the pause key is
					// pressed and the config screen is closed.
					if( UIManager.IsOpenConfig )												{	return;	}
					// When the pause key is pressed here, the checks below run in order, so dash
					// and the first matching menu key are handled before the pause key itself.
					if( !cInput.GetButtonDown( "OpenPauseMenu" ) )								{	return;	}
					break;

				// ない操作
				case Common.DEFINE.UI_MODE.WAYPOINT						:
				case Common.DEFINE.UI_MODE.COSTUME_CHANGE				:
				case Common.DEFINE.UI_MODE.GAMEOVER						:	return;
			}
		}

		// ダッシュモード
		if( cInput.GetButtonDown( "ChangeMode_Dash" ) )		{	GameManager.ChangeDashMode();									}

		// メニュー操作制御
		if( cInput.GetButtonDown( "OpenInventory" ) )		{	UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.INVENTORY );		return;	}
		if( cInput.GetButtonDown( "OpenSkillTree" ) )		{	UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.SKILL_TREE );		return;	}
		if( cInput.GetButtonDown( "OpenMapView" ) )			{	UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.MAP_VIEW );		return;	}
		if( cInput.GetButtonDown( "ChangeQuestLog" ) )		{	GameManager.IsMinimumQuestLogUI	= !GameManager.IsMinimumQuestLogUI;				return;	}
		if( cInput.GetButtonDown( "OpenPauseMenu" ) )		{	UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.PAUSE_MENU );		return;	}
		if( cInput.GetButtonDown( "ReturnTown" ) )
		{
			// The return-town menu opens only when scenario flag 26 is set; otherwise the key does
			// nothing.
			if( GameManager.GetScenarioFlagState( 26 ) )
			{
				UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.RETURN_TOWN );
			}
			return;
		}
		if( cInput.GetButtonDown( "OpenAchieveMenu" ) )		{	UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.ACHIEVE_VIEW );	}
	}

	// ==================================================
	//	プレイヤー状態更新
	// ==================================================
	void Update_Player()
	{
		// 状態保持の実行を判定
		// CharState保存
		if( m_StateSaveDelay <= 0 )
		{
			// The first call saves at once because the delay starts at 0; after that the player's
			// state is saved about every 0.1 seconds in every game step.
			m_StateSaveDelay	= CHARSTATE_SAVE_DELAY;
			CharacterManager.SaveCharacters( Common.DEFINE.MAPCHAR_TYPE.PLAYER, Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL );
		}
		else
		{
			m_StateSaveDelay	-= Time.deltaTime;
		}
	}

	// ==================================================
	//	押下判定を行いStringで返す(スキル)
	// ==================================================
	private string GetPushButton()
	{
		// 押されたボタン判定（スキル使用を優先）
		if( GetPushSkillButton() != "NONE" )		{	return	GetPushSkillButton();	}

		// Skill buttons are checked first, so left click counts only when no skill button is held.
		if( cInput.GetButton( "LeftClick" ) )		{	return	"LeftClick";			}

		return	"NONE";
	}
	// ==================================================
	//	押下判定を行いStringで返す(スキルのみ)
	// ==================================================
	private string GetPushSkillButton()
	{
		// The first held button in this order wins: right click, then HotKey00 to HotKey03.
		if( cInput.GetButton( "RightClick" ) )		{	return	"RightClick";			}
		if( cInput.GetButton( "HotKey00" ) )		{	return	"HotKey00";				}
		if( cInput.GetButton( "HotKey01" ) )		{	return	"HotKey01";				}
		if( cInput.GetButton( "HotKey02" ) )		{	return	"HotKey02";				}
		if( cInput.GetButton( "HotKey03" ) )		{	return	"HotKey03";				}

		return	"NONE";
	}

	// ==================================================
	//	オートムーブ制御
	// ==================================================
	private void ActivateAutoMove()
	{
		m_IsAutoMove		= true;
		m_AutoMoveDelay		= AUTO_MOVE_DELAY;
		UpdateAutoMove();
	}
	private void UpdateAutoMove()
	{
		// Auto move targets a point 3.5 units from the player in one of eight compass directions.
		float		default_dist		= 3.5f;

		// デフォルトの角度を算出
		float		degree				= MapManager.PosToDegree(	PlayerObj.transform.position, m_CursorPos );

		// 角度をdir(int)に変換
		Common.DEFINE.MAPCHAR_DIR		charDir		= MapManager.DegreeToCharDir( degree );
		// The raw angle is snapped to its eight-way direction; for example a cursor at 50 degrees
		// that maps to UR becomes 45, giving an offset of about (2.47, 2.47).
		switch( charDir )
		{
			case Common.DEFINE.MAPCHAR_DIR.U		:	degree	= 90;		break;
			case Common.DEFINE.MAPCHAR_DIR.UL	:	degree	= 135;		break;
			case Common.DEFINE.MAPCHAR_DIR.L		:	degree	= -180;		break;
			case Common.DEFINE.MAPCHAR_DIR.DL	:	degree	= -135;		break;
			case Common.DEFINE.MAPCHAR_DIR.D		:	degree	= -90;		break;
			case Common.DEFINE.MAPCHAR_DIR.DR	:	degree	= -45;		break;
			case Common.DEFINE.MAPCHAR_DIR.R		:	degree	= 0;		break;
			case Common.DEFINE.MAPCHAR_DIR.UR	:	degree	= 45;		break;
		}

		// デフォルトの角度と距離から、指定位置を算出
		float		calc_rad			= degree * Mathf.Deg2Rad;
		// The offset is added to the player's current position, so each update moves the target
		// ahead as the player walks.
		Vector2		default_pos			= PlayerObj.transform.position;
		default_pos.x					+= ( Mathf.Cos( calc_rad ) * default_dist );
		default_pos.y					+= ( Mathf.Sin( calc_rad ) * default_dist );

		// 移動
		Player.SetMoveTarget( default_pos );
	}
	private void ReleaseAutoMove()
	{
		m_IsAutoMove					= false;
		m_LeftClickTime					= 0f;
		// The player is sent to the last cursor position only in GAME_MAIN, so releasing auto move
		// during a map change or UI step issues no move.
		if( GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAIN )
		{
			Player.SetMoveTarget( m_CursorPos );
		}
	}

	// ==================================================
	//	Inputから番号へ変換
	// ==================================================
	private int CmdInputToIndex( string input )
	{
		// Unknown strings map to 0, the same slot as left click.
		int	index			= 0;
		switch( input )
		{
			case "LeftClick"	:		index	= 0;		break;
			case "RightClick"	:		index	= 1;		break;
			case "HotKey00"		:		index	= 2;		break;
			case "HotKey01"		:		index	= 3;		break;
			case "HotKey02"		:		index	= 4;		break;
			case "HotKey03"		:		index	= 5;		break;
			case "HotKey04"		:		index	= 6;		break;
			case "HotKey05"		:		index	= 7;		break;
			case "HotKey06"		:		index	= 8;		break;
			case "HotKey07"		:		index	= 9;		break;
			case "HotKey08"		:		index	= 10;		break;
		}
		return	index;
	}

	// ==================================================
	//	マウスカーソル位置からGOを返す
	// ==================================================
	private GameObject GetCursorHitObj( string tag, Vector2 cursorPos, bool isHitSelf = false )
	{
		GameObject		returnObj	= null;
		float			distance	=   -1;
		// Returns the collider with the given tag that is nearest the cursor, skipping colliders
		// on the player and its children unless isHitSelf is true; returns null if none match.
		foreach( RaycastHit2D rayHit2D in m_CursorRayHits )
		{
			// Only hits in m_CursorRayHits are checked, so results are at most as fresh as the
			// last raycast.
			if( rayHit2D.collider.tag == tag )				// 該当のTagを持つか
			{
				bool		isSelfGroup		= false;
				if( !isHitSelf )
				{
					// 自分自身ならcontinue(自分自身を検知し続けないように。
					if( PlayerObj.GetComponent< Collider2D >() != null && PlayerObj.GetComponent< Collider2D >().GetInstanceID() == rayHit2D.collider.GetInstanceID() )
					{
						isSelfGroup		= true;
					}

					// 子オブジェクト(部位毎)なら作続ける
					Collider2D[]	colliders	= PlayerObj.GetComponentsInChildren< Collider2D >();
					// The player's child colliders are checked too, so a tagged part of the player
					// never counts as a hit.
					foreach( Collider2D collider in colliders )
					{
						if( rayHit2D.collider.GetInstanceID() == collider.GetInstanceID() )
						{
							isSelfGroup		= true;
							break;
						}
					}
				}
				if( isSelfGroup )			{	continue;	}

				// 複数の対象を保持していた場合、カーソルから近い方を返す
				float	checkDistance	= MapManager.PosToDistance( cursorPos, rayHit2D.transform.position );
				// -1 marks no candidate yet; for example, hits 0.4 and 0.2 units away return the
				// object at 0.2.
				if( distance == -1 || distance > checkDistance )
				{
					distance	= MapManager.PosToDistance( cursorPos, rayHit2D.transform.position );
					returnObj	= rayHit2D.collider.gameObject;
				}
			}
		}
		return	returnObj;
	}

	// ==================================================
	//	マップ移動制御
	// ==================================================
	public IEnumerator ExecMapChange( int map_id, float waitTime = 0f, float fadeTime = FADE_TIME, bool isLoadingScreen = true )
	{
		// A second call while a change runs exits at once; the flag is cleared right after the
		// loader starts, not when loading ends.
		if( m_IsRunningMapChange ) yield break;

		m_IsRunningMapChange	= true;

		// 演出2重呼び出し防止
		while( GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.UI_MAIN ) {	yield return null;	}

		// ショッピングシーン中に、走破イベント特殊シーンが発生したとき
		if( map_id == 1010 && GameManager.GetScenarioFlagState( 52 ) )			{	map_id	= 1011;		}

		GameManager.SetGameStep( Common.DEFINE.GAME_STEP.GAME_MAPCHANGE );			// 認識モードをマップ移動中に変更
		// Setting GAME_MAPCHANGE first takes Update out of GAME_MAIN, so input stops before the
		// wait and fade.
		CharacterManager.AllCharacterClearPath();									// パス情報リセット

		yield return new WaitForSeconds( waitTime );								// 指定時間だけ待機

		// The fade is forced to opaque black, and objects are destroyed only after the fade-out
		// wait.
		FadeManager.SetColor( new Color32( 0, 0, 0, 255 ) );						// フェード設定
		FadeManager.FadeOut( fadeTime, 0f );

		yield return new WaitForSeconds( fadeTime );								// 指定時間だけ待機

		// ------------------------------
		//	パネル破棄
		// ------------------------------
		SkillManager.DestroySkillObjects();											// 起動中スキル削除
		BattleEffectManager.DestroyBattleEffects();									// 戦闘エフェクト削除

		// ------------------------------
		//	CharacterGO破棄
		// ------------------------------
		CharacterManager.SaveCharacters( Common.DEFINE.MAPCHAR_TYPE.ENEMY, Common.DEFINE.MAPCHAR_SUBTYPE.NORMAL );
		// Normal and elite enemies are saved before being destroyed so their state remains in
		// GameManager's lists; NPCs and summons are destroyed without saving.
		CharacterManager.SaveCharacters( Common.DEFINE.MAPCHAR_TYPE.ENEMY, Common.DEFINE.MAPCHAR_SUBTYPE.ELITE );
		CharacterManager.DestroyCharacters( Common.DEFINE.MAPCHAR_TYPE.ENEMY, Common.DEFINE.MAPCHAR_SUBTYPE.NONE );
		CharacterManager.DestroyCharacters( Common.DEFINE.MAPCHAR_TYPE.NPC, Common.DEFINE.MAPCHAR_SUBTYPE.NONE );
		CharacterManager.DestroyCharacters( Common.DEFINE.MAPCHAR_TYPE.PLAYER, Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_NORMAL );
		CharacterManager.DestroyCharacters( Common.DEFINE.MAPCHAR_TYPE.PLAYER, Common.DEFINE.MAPCHAR_SUBTYPE.SUMMON_DECOY );

		// ------------------------------
		//	アイテム破棄
		// ------------------------------
		ItemManager.SaveMapItems();																// ドロップアイテム保存
		// Items are saved before being destroyed, so the next SetupMainProcess can rebuild them
		// from MapItemStateList.
		ItemManager.DestroyMapItems();															// ドロップアイテム削除

		// ------------------------------
		// マップ霧情報保存
		// ------------------------------
		MapManager.SaveCurrentMapFogState( m_FogOfWar );

		// ------------------------------
		// 対象マップへ移動
		// ------------------------------
		GameManager.LoadMapID						= map_id;
		// LoadMapID is set before the loader starts; MapLoader reads it for the next map.
		GameManager.SetGameStep( Common.DEFINE.GAME_STEP.GAME_INIT );				// 認識モードをゲーム開始に変更
		StartCoroutine( MapLoader.LoadMap( isLoadingScreen ) );						// マップデータ読み込みプロセス実行

		// Because LoadMap is started rather than awaited, a new change can begin while the next
		// map is still loading.
		m_IsRunningMapChange	= false;

		yield break;
	}

	// ==================================================
	//	クエスト進捗状態更新
	// ==================================================
	void Update_Quest()
	{
		// クエスト進捗監視
		foreach( Common.QuestState quest in GameManager.QuestStateList )
		{
			// At most one quest clear is handled per frame because of the break; only quests with
			// report_Char_id -1 are cleared here.
			if( GameManager.CheckClearQuestState( quest.quest_id ) && quest.report_Char_id == -1 )
			{
				if( quest.clearedAdv_label != "NONE" )
				{
					AdvDirectManager.SetEVLabel( quest.clearedAdv_label );
				}
				GameManager.ExecQuestClear( quest.quest_id );
				// A clear label set here is picked up by the GAME_MAIN check in Update the next
				// frame and switches to ADV_START.
				break;
			}
		}
	}

	// ==================================================
	//	オートセーブ更新
	// ==================================================
	void Update_AutoSave()
	{
		// The countdown runs only in GAME_MAIN frames; for example after 60 seconds of play it
		// reaches 0 or below and triggers one attempt.
		if( m_AutoSaveDelay >= 0 )
		{
			m_AutoSaveDelay	-= Time.deltaTime;
		}
		// The timer resets after the attempt even when the map forbids saving, so a skipped save
		// waits another full period.
		if( m_AutoSaveDelay <= 0 )
		{
			if( MapManager.IsPermitSave( GameManager.CurrentMapID ) )
			{
				StartCoroutine( GameManager.ExecSave() );
			}
			m_AutoSaveDelay		= AUTOSAVE_DELAY;
		}
	}

	// ==================================================
	//	状態保存
	// ==================================================
	void OnApplicationQuit()
	{
		// 進行中禁止
		if( GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_START
		 || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN
		 || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_END )	{	return;	}

		// マップ制限
		if( !MapManager.IsPermitSave( GameManager.CurrentMapID ) )			{	return;	}

		// 初回のみ
		if( UIManager.IsCancelQuitApp )
		{
			// While IsCancelQuitApp is true, the quit is cancelled and the quit UI is shown, and
			// UIManager.QuitGame runs instead; during ADV steps or on maps that forbid saving,
			// quitting goes ahead directly.
			UIManager.ChangeUIMode( Common.DEFINE.UI_MODE.QUIT_GAME );
			Application.CancelQuit();
			StartCoroutine( UIManager.QuitGame() );
		}
	}
}
