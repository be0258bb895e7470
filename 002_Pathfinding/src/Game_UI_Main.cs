/*
 * Drives the in-game UI as a step machine that follows the game manager's step and the UI
 * manager's UIMode. Update hides or shows the main UI layer depending on whether an ADV step is
 * running, and mirrors UIManager.IsOpenTopUI onto the top panel. It then advances Update_Step.
 * GAME_MAIN goes to UI_START when a mode is requested. UI_START opens the matching panel and goes
 * to UI_MAIN, or straight to UI_END for one-shot actions. UI_MAIN waits for the mode to return to
 * NONE, and UI_END resets to GAME_MAIN. Panels close through one-shot flags on UIManager polled by
 * Update_CloseUI, and LateUpdate checks achievements four times a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game_UI_Main : MonoBehaviour
{
	private GameManager GameManager;
	private AdvDirectManager AdvDirectManager;
	private UIManager UIManager;
	private CharacterManager CharacterManager;
	private MapManager MapManager;
	private AudioManager AudioManager;
	private ParamManager ParamManager;

	[SerializeField]
	private Camera UICamera;
	[SerializeField]
	private CanvasGroup MainUICanvasGroup;
	[SerializeField]
	private UI_Inventory m_UIInventory;
	[SerializeField]
	private UI_SkillTree m_UISkillTree;
	[SerializeField]
	private UI_MapView m_UIMapView;
	[SerializeField]
	private UI_HotkeySetup m_HotkeySetup;
	[SerializeField]
	private UI_Rest m_UIRest;
	[SerializeField]
	private UI_Top m_UITop;
	[SerializeField]
	private UI_Waypoint m_UIWaypoint;
	[SerializeField]
	private UI_CostumeChange m_UICostumeChange;
	[SerializeField]
	private UI_PauseMenu m_UIPauseMenu;
	[SerializeField]
	private UI_GameOver m_UIGameOver;
	[SerializeField]
	private UI_DebugItemCreate m_UIDebugItemCreate;
	[SerializeField]
	private UI_Tutorial uiTutorial;
	[SerializeField]
	private UI_AchieveView uiAchieveView;
	[SerializeField]
	private ShortcutMove_Top shortCutMoveTop;

	/// <summary>
	/// Whether the UI camera and raycast blocking are on. Update compares it with Check_OpenMainUI,
	/// so opening or closing runs only when the two differ.
	/// </summary>
	private bool m_IsOpenedMainUI = true;
	/// <summary>
	/// Last value seen from UIManager.IsOpenTopUI. m_UITop is opened or closed only when that value
	/// changes.
	/// </summary>
	private bool m_IsOpenTopUI;

	/// <summary>
	/// Seconds until the next achievement check. It starts at zero, so the first LateUpdate checks
	/// at once.
	/// </summary>
	private float UpdateAchieveDelay;

	void Awake()
	{

	}

	void Start()
	{
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
		UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		MapManager = SingletonMonoBehaviour<MapManager>.Instance;
		AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
		ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

		m_UITop.Open();
		
		// Starts the scene with the UI camera off and raycasts passing through the main canvas,
		// until Update finds the main UI may open.
		CloseMainUI();
	}

	void Update()
	{
		if (GameManager.IsNowMapLoading()) return;
		// While a map loads or changes, the UI state and steps are left as they are.
		if (GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAPCHANGE) return;

		// MainUI開始
		if (Check_OpenMainUI() && !m_IsOpenedMainUI) {
			// Opening goes through a short delayed coroutine, while closing takes effect in the
			// same frame.
			StartCoroutine(OpenMainUI());
		} else if (!Check_OpenMainUI() && m_IsOpenedMainUI) {
			CloseMainUI();
		}

		if (m_IsOpenTopUI != UIManager.IsOpenTopUI) {
			m_IsOpenTopUI = UIManager.IsOpenTopUI;
			if (m_IsOpenTopUI) {
				m_UITop.Open();
			} else {
				m_UITop.Close();
			}
		}

		// The step machine runs before the close flags are handled, so a panel opened and a panel
		// closed in one frame are both processed.
		Update_Step();
		Update_CloseUI();
	}

    void LateUpdate()
    {
		UpdateAchieveDelay -= Time.deltaTime;
		if (UpdateAchieveDelay <= 0f) {
			// Example: at 60 fps, a check runs about every 15 frames rather than every frame.
			UpdateAchieveDelay = 0.25f;
			Update_Achieve();
		}
    }

    /// <summary>
    /// Works in two passes over array copies of the state list. The first pass tests each locked
    /// achievement against its table entry: param.type picks the counter or condition, and
    /// param.value is the threshold. An unknown type matches no case and leaves the achievement
    /// locked. The second pass queues unlocked but unnotified achievements for notification and
    /// marks them notified, so each one is queued once.
    /// </summary>
    private void Update_Achieve()
    {
		foreach (Common.AchieveState state in GameManager.AchieveStateList.ToArray()) {
			if (state.isUnlocked) continue;
			
			Data_Achievement.Param param = ParamManager.GetAchievementParam(state.id);
			
			int num = 0;
			bool isUnlocked = false;
			switch (param.type) {
				case "MOVE_DISTANCE":
				if (GameManager.PlayingState.moveDistance >= param.value) {
					isUnlocked = true;
				}
				break;

				case "KILL_ENEMY_COUNT":
				if (GameManager.PlayingState.killEnemyCount >= param.value) {
					isUnlocked = true;
				}
				break;

				case "KILL_ELITE_COUNT":
				if (GameManager.PlayingState.killEliteCount >= param.value) {
					isUnlocked = true;
				}
				break;

				case "DROP_LEGENDARY_COUNT":
				if (GameManager.PlayingState.legendaryDropCount >= param.value) {
					isUnlocked = true;
				}
				break;

				// Requires every slot from 0 to 6 to hold an item, where item_id -1 means an empty
				// slot. One empty slot stops the check.
				case "ALL_PART_EQUIP":
				isUnlocked = true;
				for (int i=0; i<7; i++) {
					if (GameManager.GetEquipState(i).item_id == -1) {
						isUnlocked = false;
						break;
					}
				}
				break;

				case "ALL_PART_EQUIP_LEGEND":
				isUnlocked = true;
				for (int i=0; i<7; i++) {
					Common.ItemState itemState = GameManager.GetEquipState(i);
					if (itemState.item_id == -1) {
						isUnlocked = false;
						break;
					} else {
						// Rarity is compared with <, so this depends on the enum order placing
						// LEGEND at or below the higher rarities.
						if (itemState.rarity < Common.DEFINE.ITEM_RARITY.LEGEND) {
							isUnlocked = false;
							break;
						}
					}
				}
				break;

				case "EDIT_AFFIX_COUNT":
				if (GameManager.PlayingState.editAffixCount >= param.value) {
					isUnlocked = true;
				}
				break;

				case "CONVERSION_COUNT":
				if (GameManager.PlayingState.conversionCount >= param.value) {
					isUnlocked = true;
				}
				break;

				// param.value is used as the scenario flag index. Plain ON_FLAG unlocks on any
				// difficulty. The suffixed types also need the current GameDiff to match. For
				// example, ON_FLAG_HELL with the flag set while playing NORMAL stays locked.
				case "ON_FLAG":
				case "ON_FLAG_EASY":
				case "ON_FLAG_NORMAL":
				case "ON_FLAG_NIGHTMARE":
				case "ON_FLAG_HELL":
				if (GameManager.GetScenarioFlagState(param.value)) {
					isUnlocked = true;
				}
				switch (param.type) {
					case "ON_FLAG_EASY":
					if (GameManager.GameDiff != Common.DEFINE.GAME_DIFF.EASY) {
						isUnlocked = false;
					}
					break;

					case "ON_FLAG_NORMAL":
					if (GameManager.GameDiff != Common.DEFINE.GAME_DIFF.NORMAL) {
						isUnlocked = false;
					}
					break;

					case "ON_FLAG_NIGHTMARE":
					if (GameManager.GameDiff != Common.DEFINE.GAME_DIFF.NIGHTMARE) {
						isUnlocked = false;
					}
					break;

					case "ON_FLAG_HELL":
					if (GameManager.GameDiff != Common.DEFINE.GAME_DIFF.HELL) {
						isUnlocked = false;
					}
					break;
				}
				break;

				case "GAME_CLEAR_EASY":
				// In this switch, ClearedGameDiff index 0 is EASY, 1 NORMAL, 2 NIGHTMARE and 3
				// HELL.
				if (GameManager.ClearedGameDiff[0]) {
					isUnlocked = true;
				}
				break;

				case "GAME_CLEAR_NORMAL":
				if (GameManager.ClearedGameDiff[1]) {
					isUnlocked = true;
				}
				break;

				case "GAME_CLEAR_NIGHTMARE":
				if (GameManager.ClearedGameDiff[2]) {
					isUnlocked = true;
				}
				break;

				case "GAME_CLEAR_HELL":
				if (GameManager.ClearedGameDiff[3]) {
					isUnlocked = true;
				}
				break;

				case "MAX_LEVEL_MELEE":
				// PlayerLv index 0 is checked for melee and index 1 for caster, each against the
				// shared maximum level.
				num = GameManager.PlayerLv[0];
				if (num >= GameManager.GetMaxPlayerLv()) {
					isUnlocked = true;
				}
				break;

				case "MAX_LEVEL_CASTER":
				num = GameManager.PlayerLv[1];
				if (num >= GameManager.GetMaxPlayerLv()) {
					isUnlocked = true;
				}
				break;
			}

			if (isUnlocked) {
				Debug.Log("AchieveUnlock->"+param.id);
				GameManager.SetUnlockedAchieve(param.id);
			}
		}

		// Runs after all unlocks of this call, and only reads the states' isUnlocked and
		// isNotified flags.
		foreach (Common.AchieveState state in GameManager.AchieveStateList.ToArray()) {
			if (!state.isUnlocked) continue;
			if (state.isNotified) continue;
			GameManager.SetNotifiedAchieve(state.id);
			UIManager.AchieveNotificationList.Add(state.id);
		}
    }

	/// <summary>
	/// Hides the main UI during the three ADV steps. In GAME_INIT it shows the UI only when the
	/// event label is "NONE". Every other step shows it.
	/// </summary>
	private bool Check_OpenMainUI()
	{
		switch (GameManager.GetGameStep()) {
			case Common.DEFINE.GAME_STEP.GAME_INIT:
			if (AdvDirectManager.GetEVLabel() == "NONE") {
				return true;
			} else {
				return false;
			}
			case Common.DEFINE.GAME_STEP.ADV_START:
			case Common.DEFINE.GAME_STEP.ADV_MAIN:
			case Common.DEFINE.GAME_STEP.ADV_END:
			return false;

			default:
			return true;
		}
	}

	private IEnumerator OpenMainUI()
	{
		// After the 0.1 s delay the condition is checked again, so an ADV step that began
		// meanwhile keeps the UI closed.
		yield return new WaitForSeconds(0.1f);
		if (!Check_OpenMainUI()) yield break;

		m_IsOpenedMainUI = true;
		UICamera.enabled = true;
		MainUICanvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// メインUIを閉じる
	/// </summary>
	private void CloseMainUI()
	{
		m_IsOpenedMainUI = false;
		UICamera.enabled = false;
		MainUICanvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// UIの制御をするためのステップ
	/// </summary>
	private void Update_Step()
	{
		switch (GameManager.GetGameStep()) {
			// ゲームメイン
			case Common.DEFINE.GAME_STEP.GAME_MAIN:
			// Any mode other than NONE, set by any caller, starts the UI on the next frame's
			// Update_Step.
			if (UIManager.UIMode != Common.DEFINE.UI_MODE.NONE) {
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_START);
			}
			break;

			// UIイベント開始
			case Common.DEFINE.GAME_STEP.UI_START:
			// Only the RETURN_TOWN case uses the player character.
			MapCharacter MapChar = CharacterManager.GetPlayerMapCharacter();
			// A mode with no case here leaves the step at UI_START, so it is retried on each
			// frame.
			switch (UIManager.UIMode) {
				case Common.DEFINE.UI_MODE.NONE:
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_END);
				break;

				// DASH_MODE and RETURN_TOWN open no panel and go straight to UI_END, which puts
				// the mode back to NONE.
				case Common.DEFINE.UI_MODE.DASH_MODE:
				GameManager.ChangeDashMode();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_END);
				break;

				// 街に戻る
				case Common.DEFINE.UI_MODE.RETURN_TOWN:
				if (MapManager.IsPermitPortal()) {
					AudioManager.PlaySE("SE0130");
					MapChar.SetReturnTownCast();
				} else {
					string voiceID = "NONE";
					// The integer overload of Random.Range excludes its maximum, so it picks 0, 1
					// or 2 and one of the three voices always plays.
					switch (Random.Range(0,3)) {
						case 0: voiceID = "cmnv_riru_0380"; break;
						case 1: voiceID = "cmnv_riru_0381"; break;
						case 2: voiceID = "cmnv_riru_0382"; break;
					}
					if (voiceID != "NONE") AudioManager.PlayGameVoice(voiceID);
				}

				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_END);
				break;

				// インベントリ開始
				case Common.DEFINE.UI_MODE.INVENTORY:
				if (UIManager.InventoryMode == Common.DEFINE.UI_INVENTORY_MODE.STORAGE) {
					AudioManager.PlaySE("SE0090");
				} else {
					AudioManager.PlaySE("SE0010");
				}
				m_UIInventory.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// スキルツリー開始
				case Common.DEFINE.UI_MODE.SKILL_TREE:
				AudioManager.PlaySE("SE0010");
				StartCoroutine(m_UISkillTree.Open());
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// マップビュー開始
				case Common.DEFINE.UI_MODE.MAP_VIEW:
				AudioManager.PlaySE("SE0010");
				m_UIMapView.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// ウェイポイント開始
				case Common.DEFINE.UI_MODE.WAYPOINT:
				AudioManager.PlaySE("SE0010");
				m_UIWaypoint.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// ホットキーセットアップ開始
				case Common.DEFINE.UI_MODE.HOTKEY_SETUP:
				StartCoroutine(m_HotkeySetup.Open(UIManager.HotkeySetupPos, UIManager.HotkeySetupType, UIManager.HotkeySetupIdx));
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// 宿屋開始
				case Common.DEFINE.UI_MODE.REST:
				m_UIRest.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// 着せ替え開始
				case Common.DEFINE.UI_MODE.COSTUME_CHANGE:
				AudioManager.PlaySE("SE0090");
				m_UICostumeChange.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// メニュー開始
				case Common.DEFINE.UI_MODE.PAUSE_MENU:
				AudioManager.PlaySE("SE0010");
				m_UIPauseMenu.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// ゲームオーバー開始
				case Common.DEFINE.UI_MODE.GAMEOVER:
				StartCoroutine(m_UIGameOver.Open());
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// ゲーム終了
				case Common.DEFINE.UI_MODE.QUIT_GAME:
				// Opens nothing here, but stays in UI_MAIN, where CloseUI is ignored for this
				// mode.
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// チュートリアル
				case Common.DEFINE.UI_MODE.TUTORIAL:
				uiTutorial.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				case Common.DEFINE.UI_MODE.ACHIEVE_VIEW:
				AudioManager.PlaySE("SE0010");
				uiAchieveView.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				case Common.DEFINE.UI_MODE.SHORTCUT_MOVE:
				shortCutMoveTop.OpenMainUI();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;

				// デバッグ専用
				case Common.DEFINE.UI_MODE.DEBUG_ITEM_CREATE:
				m_UIDebugItemCreate.Open();
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_MAIN);
				break;
			}
			break;

			// UIオープン中
			case Common.DEFINE.GAME_STEP.UI_MAIN:
			// In these two modes, a left click outside any UI element cancels the mode.
			// Input.ResetInputAxes clears button state for the rest of the frame, so the same
			// click does not also act elsewhere, for example as a move click.
			switch (UIManager.UIMode) {
				case Common.DEFINE.UI_MODE.HOTKEY_SETUP:
				case Common.DEFINE.UI_MODE.SHORTCUT_MOVE:
				if (cInput.GetButtonDown("LeftClick")) {
					if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
						UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
						Input.ResetInputAxes();
					}
				}
				break;
			}

			// CloseUI is ignored in the four listed modes and whenever the config screen is open.
			if (cInput.GetButtonDown("CloseUI")) {
				bool performClose = true;
				switch (UIManager.UIMode) {
					case Common.DEFINE.UI_MODE.GAMEOVER:
					case Common.DEFINE.UI_MODE.SHORTCUT_MOVE:
					case Common.DEFINE.UI_MODE.QUIT_GAME:
					case Common.DEFINE.UI_MODE.HOTKEY_SETUP:
					performClose = false;
					break;
				}

				if (UIManager.IsOpenConfig) performClose = false;

				if (performClose) {
					UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
				}
			}
			// The mode may have gone to NONE here or elsewhere, for example through
			// ClickCloseButton. In either case UI_END follows on the same frame.
			if (UIManager.UIMode == Common.DEFINE.UI_MODE.NONE) {
				GameManager.SetGameStep(Common.DEFINE.GAME_STEP.UI_END);
			}
			break;

			// UIイベント終了
			case Common.DEFINE.GAME_STEP.UI_END:
			// Only the skill tree is closed directly here. Other panels close when their flag is
			// handled in Update_CloseUI.
			UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
			m_UISkillTree.Close();
			GameManager.SetGameStep(Common.DEFINE.GAME_STEP.GAME_MAIN);
			break;
		}
	}

	/// <summary>
	/// UIManagerからUIを閉じるタイミングを受け取る
	/// </summary>
	public void Update_CloseUI()
	{
		// インベントリ終了
		if (UIManager.IsCloseInventory) {
			AudioManager.PlaySE("SE0010");
			m_UIInventory.Close();
			UIManager.IsCloseInventory = false;
		}

		// スキルツリー終了
		if (UIManager.IsCloseSkillTree) {
			AudioManager.PlaySE("SE0010");
			m_UISkillTree.Close();
			UIManager.IsCloseSkillTree = false;
		}

		// マップビュー終了
		if (UIManager.IsCloseMapView) {
			AudioManager.PlaySE("SE0010");
			m_UIMapView.Close();
			UIManager.IsCloseMapView = false;
		}

		// ホットキーセットアップ終了
		if (UIManager.IsCloseHotkeySetup) {
			m_HotkeySetup.Close();
			UIManager.IsCloseHotkeySetup = false;
		}

		// ウェイポイント終了
		if (UIManager.IsCloseWaypoint) {
			m_UIWaypoint.Close();
			UIManager.IsCloseWaypoint = false;
		}

		// 着せ替え終了
		if (UIManager.IsCloseCostumeChange) {
			AudioManager.PlaySE("SE0010");
			m_UICostumeChange.Close();
			UIManager.IsCloseCostumeChange = false;
		}

		// メニュー終了
		if (UIManager.IsClosePauseMenu) {
			AudioManager.PlaySE("SE0010");
			m_UIPauseMenu.Close();
			UIManager.IsClosePauseMenu = false;
		}

		// ゲームオーバー終了
		if (UIManager.IsCloseGameOver) {
			AudioManager.PlaySE("SE0010");
			m_UIGameOver.Close();
			UIManager.IsCloseGameOver = false;
		}

		// チュートリアル終了
		if (UIManager.IsCloseTutorial) {
			uiTutorial.Close();
			UIManager.IsCloseTutorial = false;
		}

		// 実績ビュー終了
		if (UIManager.IsCloseAchieveView) {
			AudioManager.PlaySE("SE0010");
			uiAchieveView.Close();
			UIManager.IsCloseAchieveView = false;
		}

		// ショートカットムーブ終了
		if (UIManager.IsCloseShortcutMove) {
			shortCutMoveTop.CloseMainUI();
			UIManager.IsCloseShortcutMove = false;
		}
	}

	/// <summary>
	/// 汎用的な閉じるボタン
	/// </summary>
	public void ClickCloseButton()
	{
		// Setting the mode to NONE lets the UI_MAIN step move to UI_END on the next Update.
		UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
	}
}
