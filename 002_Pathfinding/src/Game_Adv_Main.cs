/*
 * Runs Utage ADV scenarios inside the game and connects scenario commands to the game's singleton
 * managers. Start caches the managers. Update polls every frame. In the Gallery scene it starts a
 * replay when a label is pending and restores fade and BGM when that replay ends. In other scenes
 * it moves GameManager's step from ADV_START to ADV_MAIN to ADV_END, looping back to ADV_START
 * when AdvDirectManager still holds a label at scenario end. CoTalk plays one label, and EndAdv
 * restores the map afterwards using values that earlier commands stored in AdvDirectManager. The
 * remaining private methods are command handlers: each reads Arg3–Arg6 cells and forwards the
 * values to a manager or writes an engine parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Common;
using Utage;

/// <summary>
/// ADVページ内初期化
/// </summary>
public class Game_Adv_Main : MonoBehaviour
{
	// マネージャー
	private GameManager GameManager;
	/// <summary>
	/// Each manager field is filled once in Start from its singleton. Every later method uses these
	/// fields without a null check, so each singleton must already exist when this component
	/// starts.
	/// </summary>
	private AdvDirectManager AdvDirectManager;
	private CharacterManager CharacterManager;
	private BattleEffectManager BattleEffectManager;
	private FadeManager FadeManager;
	private UIManager UIManager;
	private ConfigManager ConfigManager;
	private AudioManager AudioManager;
	private MapManager MapManager;
	private ItemManager ItemManager;
	private ParamManager ParamManager;
	private GalleryManager GalleryManager;

	// Advエンジン
	private AdvEngine Engine => engine ?? (engine = FindObjectOfType<AdvEngine>());

	/// <summary>
	/// Backing field for the Engine property. When it is null, the first read of Engine looks up an
	/// AdvEngine in the scene with FindObjectOfType and caches it here, so later reads skip the
	/// search. A value assigned in the inspector is used as is.
	/// </summary>
	public AdvEngine engine;

	// シーンラベル
	[SerializeField]
	private string m_ScenarioLabel;

	/* 定数 */
	private const string GALLERY_COSTUME_MELEE00 = "MELEE_00";
	/// <summary>
	/// Update compares these strings with AdvDirectManager.GalleryAdvCostume. MELEE_00, MELEE_01,
	/// CASTER_00 and CASTER_01 become costume modes 0 to 3, which SetAdvCostumeFlag turns into
	/// flag_costume_00 to flag_costume_03.
	/// </summary>
	private const string GALLERY_COSTUME_MELEE01 = "MELEE_01";
	private const string GALLERY_COSTUME_CASTER00 = "CASTER_00";
	private const string GALLERY_COSTUME_CASTER01 = "CASTER_01";


	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		// All twelve managers are cached here, before any frame of Update runs, because Update and
		// the command handlers call them directly.
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
		CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
		FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
		UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
		MapManager = SingletonMonoBehaviour<MapManager>.Instance;
		ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
		ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
		GalleryManager = SingletonMonoBehaviour<GalleryManager>.Instance;

		// "NONE" is the same marker that Update compares against GetEVLabel. Because this runs at
		// Start, any label set in the inspector is replaced before the first frame.
		m_ScenarioLabel = "NONE";
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// ギャラリーからのシステムムービー再生
		if (SceneManager.GetActiveScene().name == "Gallery")
		{
			if (AdvDirectManager.GetEVLabel() != "NONE" && !AdvDirectManager.IsRunningGalleryAdv)
			{
				// The label is copied before AdvDirectManager.Init runs, so CoTalk plays the label
				// that triggered this branch.
				m_ScenarioLabel = AdvDirectManager.GetEVLabel();
				AdvDirectManager.Init();

				// Volume, message speed, auto-page and language settings are pushed into the
				// engine before the scenario starts, so the first line already uses them.
				SetAdvConfigSetting();

				// ギャラリーコスチュームモード
				int costumeMode = -1;
				// A costume string that matches none of the four constants leaves costumeMode at
				// -1.
				switch (AdvDirectManager.GalleryAdvCostume)
				{
					case GALLERY_COSTUME_MELEE00: costumeMode = 0; break;
					case GALLERY_COSTUME_MELEE01: costumeMode = 1; break;
					case GALLERY_COSTUME_CASTER00: costumeMode = 2; break;
					case GALLERY_COSTUME_CASTER01: costumeMode = 3; break;
				}
				// At -1 the costume flags are not touched, so whatever flag_costume values the
				// engine already held stay in place for this replay.
				if (costumeMode != -1)
				{
					SetAdvCostumeFlag(costumeMode);
				}

				AdvDirectManager.IsRunningGalleryAdv = true;
				StartCoroutine(CoTalk());
			}


			// ADVシーン終了時
			if (Engine.IsEndScenario)
			{
				if (AdvDirectManager.IsRunningGalleryAdv)
				{
					// The fade-in lasts 0.5 seconds with no delay, and BGM2000 is restarted with a
					// 1.8 second change time.
					FadeManager.SetColor(Color.black);
					FadeManager.FadeIn(0.5f, 0f);

					Engine.SoundManager.StopVoice();
					AudioManager.PlayBGM("BGM2000", 1.8f);

					AdvDirectManager.IsRunningGalleryAdv = false;
				}
			}

			// Returning here keeps the Gallery scene out of the GameManager step machine below.
			// Gallery replays never change the game step and never unlock gallery entries.
			return;
		}

		// 各シーンでのADV
		if (GameManager.IsNowMapLoading())
		{
			// While a map is loading no step advances. A pending ADV_START therefore waits until
			// the load finishes before it reads its label.
			return;
		}

		// The step is read once per frame. A step set inside the switch is therefore acted on in
		// the next frame, not in this one.
		DEFINE.GAME_STEP gameSTEP = GameManager.GetGameStep();

		switch (gameSTEP)
		{
			/* 初期化 */
			case DEFINE.GAME_STEP.ADV_START:
				// ADV_START clears the forced skip-input control first, so a value set by
				// SetSkipInputCtl in an earlier scenario does not carry over into this one.
				Engine.Config.SetForceSkipInputCtl(false);
				// The label to play is taken from AdvDirectManager. This is also the point where a
				// chained label, queued by SetNextEVLabel or the HEV selectors, gets picked up.
				m_ScenarioLabel = AdvDirectManager.GetEVLabel();
				AdvDirectManager.Init();

				SetAdvConfigSetting();

				// The player's character id drives both the costume flags and, through the label,
				// the gallery entries unlocked for this scenario.
				int char_id = GameManager.GetPlayerState().id;
				SetAdvCostumeFlag(char_id);

				// 回想解放
				UnlockGallery(m_ScenarioLabel, char_id);

				// The step moves to ADV_MAIN before CoTalk starts. From the next frame on, Update
				// watches for the scenario end instead of starting it again.
				GameManager.SetGameStep(DEFINE.GAME_STEP.ADV_MAIN);
				StartCoroutine(CoTalk());
				break;

			/* ADVメイン */
			case DEFINE.GAME_STEP.ADV_MAIN:

				// ADVシーン終了時
				if (Engine.IsEndScenario)
				{
					// At scenario end, voice playback stops, input axes are reset and every iTween
					// tween is dropped. Without this, a held input or an unfinished tween from the
					// cutscene could leak into play.
					Engine.SoundManager.StopVoice();
					Input.ResetInputAxes();
					iTween.tweens.Clear();
					// With no further label queued ("NONE"), event mode is switched off, EndAdv
					// restores the map and the step becomes ADV_END. Otherwise the step goes back
					// to ADV_START, which on the next frame reads the queued label and plays it.
					// For example, SetNextEVLabel("HEV0100") during a scenario makes that
					// scenario's end start HEV0100 and unlock its gallery entries.
					if (AdvDirectManager.GetEVLabel() == "NONE")
					{
						Engine.GraphicManager.IsEventMode = false;
						StartCoroutine(EndAdv());
						GameManager.SetGameStep(DEFINE.GAME_STEP.ADV_END);
						// The return skips the ADV_START assignment below, so the ADV_END set just
						// above is what GameManager keeps.
						return;
					}
					
					GameManager.SetGameStep(DEFINE.GAME_STEP.ADV_START);
				}
				// ClickWaitの表示切り替え
				else
				{
					// Tween中
					if (AdvDirectManager.TweenObjList.Count > 0)
					{
						// While AdvDirectManager lists any active tween, IsInputTrigCustom is held
						// false; once the list is empty it is set true. The value is recomputed
						// every frame during ADV_MAIN.
						Engine.UiManager.IsInputTrigCustom = false;
					}
					else 
					{ 
						Engine.UiManager.IsInputTrigCustom = true; 
					}
				}
				break;

			case DEFINE.GAME_STEP.ADV_END:
				// ADV_END does nothing here. Leaving that step depends on other code setting a new
				// game step.
				break;
		}
	}

	/// <summary>
	/// ADVの再生
	/// </summary>
	/// <returns></returns>
	private IEnumerator CoTalk()
	{
		// CoTalk only jumps to the label and then waits. Each yield of 0 resumes on the next
		// frame. All end-of-scenario work is done by Update, not by this coroutine.
		Engine.JumpScenario(m_ScenarioLabel);
		while (!Engine.IsEndScenario)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// ADV終了時の初期化
	/// </summary>
	/// <returns></returns>
	private IEnumerator EndAdv()
	{
		if (AdvDirectManager.IsRunningAdvEnd)
		{
			yield break;
		}

		AdvDirectManager.IsRunningAdvEnd = true;

		// A negative EndFadeTime skips both the fade-out and the fade-in. For example, at 0.25 the
		// screen fades to black over 0.25 seconds, the coroutine waits 0.75 seconds, the map is
		// restored, and the screen fades back in over 0.25 seconds.
		float fadeTime = AdvDirectManager.EndFadeTime;
		if (fadeTime >= 0f)
		{
			FadeManager.SetColor(Color.black);
			FadeManager.FadeOut(fadeTime, 0f);

			yield return new WaitForSeconds(fadeTime + 0.5f);
		}

		// Player, enemy and NPC characters are shown again, so characters hidden by
		// HiddenCharacters or HiddenAdvNPC during the scenario reappear on the map.
		CharacterManager.DisplayCharacters(DEFINE.MAPCHAR_TYPE.PLAYER);
		CharacterManager.DisplayCharacters(DEFINE.MAPCHAR_TYPE.ENEMY);
		CharacterManager.DisplayCharacters(DEFINE.MAPCHAR_TYPE.NPC);

		// Camera, player and ADV NPC tweens are stopped before the ADV NPCs are destroyed.
		AdvDirectManager.StopTweenCamera();

		AdvDirectManager.StopTweenPlayer();

		AdvDirectManager.StopTweenAdvNPC();

		// This cleanup removes what the scenario created: NPCs of subtype ADV, battle effects
		// named "AdvBattleEffect" and map items named "AdvMapItem", the same name
		// RemoveAllAdvMapItem uses.
		CharacterManager.DestroyCharacters(DEFINE.MAPCHAR_TYPE.NPC, DEFINE.MAPCHAR_SUBTYPE.ADV);

		BattleEffectManager.DestroyBattleEffects("AdvBattleEffect");

		ItemManager.DestroyMapItems("AdvMapItem");

		// 敵ロード
		foreach (AdvDirectManager.CreateEnemy create_enemy in AdvDirectManager.CreateEnemyList)
		{
			// Each enemy queued by AddCreateEnemy is built with the difficulty and map id current
			// at this moment, a spawner id of -1 and isElite false. Yielding on LoadEnemy loads
			// the enemies one after another, in the order they were added.
			DEFINE.GAME_DIFF gameDiff = GameManager.GameDiff;
			int enemy_id = create_enemy.id;
			int map_id = GameManager.CurrentMapID;
			int spawner_id = -1;
			Vector2 pos = create_enemy.pos;
			DEFINE.MAPCHAR_DIR dir = create_enemy.dir;
			bool isElite = false;

			Common.CharacterState enemyState = CharacterManager.CreateEnemyState(gameDiff, enemy_id, map_id, spawner_id, pos, dir, isElite);
			yield return CharacterManager.LoadEnemy(enemyState, null);
		}
		// Waiting for the end of the frame lets the last loaded enemy render once before the
		// fade-in starts.
		yield return new WaitForEndOfFrame();

		if (fadeTime >= 0f)
		{
			FadeManager.SetColor(Color.black);
			FadeManager.FadeIn(fadeTime, 0f);
		}

		// Clearing the flag only after the fade-in has been started allows the next scenario's
		// EndAdv to run.
		AdvDirectManager.IsRunningAdvEnd = false;
	}

	/// <summary>
	/// コスチュームフラグ設定
	/// </summary>
	/// <param name="char_id"></param>
	private void SetAdvCostumeFlag(int char_id)
	{
		// All six flags are cleared first, so at most one flag_costume parameter is true after
		// this call.
		Engine.Param.TrySetParameter("flag_costume_00", false);
		Engine.Param.TrySetParameter("flag_costume_01", false);
		Engine.Param.TrySetParameter("flag_costume_02", false);
		Engine.Param.TrySetParameter("flag_costume_03", false);
		Engine.Param.TrySetParameter("flag_costume_04", false);
		Engine.Param.TrySetParameter("flag_costume_05", false);
		// Ids 0 to 5 each set the flag with the same number; any other id leaves every flag false.
		// The gallery costume modes 0 to 3 and ExecCostumeChange's costume id pass through this
		// same mapping.
		switch (char_id)
		{
			case 0: Engine.Param.TrySetParameter("flag_costume_00", true); break;
			case 1: Engine.Param.TrySetParameter("flag_costume_01", true); break;
			case 4: Engine.Param.TrySetParameter("flag_costume_04", true); break;
			case 2: Engine.Param.TrySetParameter("flag_costume_02", true); break;
			case 3: Engine.Param.TrySetParameter("flag_costume_03", true); break;
			case 5: Engine.Param.TrySetParameter("flag_costume_05", true); break;
			default: break;
		}
	}

	/// <summary>
	/// 設定変更をADVシステムに適用
	/// </summary>
	private void SetAdvConfigSetting()
	{
		// The game's config values are copied into Utage's config each time a scenario starts.
		// Changes made in the config screen therefore take effect at the next scenario, not during
		// the current one.
		Engine.Config.VoiceVolume = ConfigManager.AdvVoiceVolume;
		Engine.Config.MessageSpeed = ConfigManager.AdvMsgSpeed;
		// A negative AdvAutoBrPageSpeed turns auto page advance off. A value of 0 or more turns it
		// on at that speed.
		if (ConfigManager.AdvAutoBrPageSpeed >= 0f)
		{
			Engine.Config.IsAutoBrPage = true;
			Engine.Config.AutoBrPageSpeed = ConfigManager.AdvAutoBrPageSpeed;
		}
		else
		{
			Engine.Config.IsAutoBrPage = false;
		}
		// When voice is set to play through to the next line, a voice stops only when the next
		// voice starts. Otherwise a click stops it.
		if (ConfigManager.IsAdvPlayVoiceToNext)
		{
			Engine.Config.VoiceStopType = VoiceStopType.OnNextVoice;
		}
		else
		{
			Engine.Config.VoiceStopType = VoiceStopType.OnClick;
		}

		// Each supported language sets both Utage's current language and the numeric "lang"
		// parameter: JP is 0, EN is 1 and ZH_CN is 2. Any other value leaves both as they were set
		// by the previous call.
		switch (ConfigManager.Language)
		{
			case DEFINE.LANG_SETTING.JP:
				LanguageManagerBase.Instance.CurrentLanguage = "Japanese";
				Engine.Param.TrySetParameter("lang", 0);				// ゲーム側パラメータのセット
				break;
			case DEFINE.LANG_SETTING.EN:
				LanguageManagerBase.Instance.CurrentLanguage = "English";
				Engine.Param.TrySetParameter("lang", 1);				// ゲーム側パラメータのセット
				break;
			case DEFINE.LANG_SETTING.ZH_CN:
				LanguageManagerBase.Instance.CurrentLanguage = "SimplifiedChinese";
				Engine.Param.TrySetParameter("lang", 2);				// ゲーム側パラメータのセット
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 回想ムービー解放
	/// </summary>
	/// <param name="advLabel"></param>
	/// <param name="char_id"></param>
	private void UnlockGallery(string advLabel, int char_id)
	{
		// The label alone decides which CG views and replays open. In the first block of paired
		// labels, both labels of a pair open the same two CG views and differ only in their
		// replays. For example, HEV0000 opens CG 0 and 1 with replays 0 and 2, while HEV0001 opens
		// CG 0 and 1 with replays 1 and 3.
		switch (advLabel)
		{
			// 001_01
			case "HEV0000":
				GalleryManager.UnlockCGView(0);
				GalleryManager.UnlockReplay(0);
				GalleryManager.UnlockCGView(1);
				GalleryManager.UnlockReplay(2);
				break;
			case "HEV0001":
				GalleryManager.UnlockCGView(0);
				GalleryManager.UnlockReplay(1);
				GalleryManager.UnlockCGView(1);
				GalleryManager.UnlockReplay(3);
				break;

			// 002
			case "HEV0010":
				GalleryManager.UnlockCGView(2);
				GalleryManager.UnlockReplay(4);
				GalleryManager.UnlockCGView(3);
				GalleryManager.UnlockReplay(6);
				break;
			case "HEV0011":
				GalleryManager.UnlockCGView(2);
				GalleryManager.UnlockReplay(5);
				GalleryManager.UnlockCGView(3);
				GalleryManager.UnlockReplay(7);
				break;

			// 004_01
			case "HEV0020":
				GalleryManager.UnlockCGView(4);
				GalleryManager.UnlockReplay(8);
				GalleryManager.UnlockCGView(5);
				GalleryManager.UnlockReplay(10);
				break;
			case "HEV0021":
				GalleryManager.UnlockCGView(4);
				GalleryManager.UnlockReplay(9);
				GalleryManager.UnlockCGView(5);
				GalleryManager.UnlockReplay(11);
				break;

			// 005
			case "HEV0030":
				GalleryManager.UnlockCGView(6);
				GalleryManager.UnlockReplay(12);
				GalleryManager.UnlockCGView(7);
				GalleryManager.UnlockReplay(14);
				break;
			case "HEV0031":
				GalleryManager.UnlockCGView(6);
				GalleryManager.UnlockReplay(13);
				GalleryManager.UnlockCGView(7);
				GalleryManager.UnlockReplay(15);
				break;

			// 006_01
			case "HEV0040":
				GalleryManager.UnlockCGView(8);
				GalleryManager.UnlockReplay(16);
				GalleryManager.UnlockCGView(9);
				GalleryManager.UnlockReplay(18);
				break;
			case "HEV0041":
				GalleryManager.UnlockCGView(8);
				GalleryManager.UnlockReplay(17);
				GalleryManager.UnlockCGView(9);
				GalleryManager.UnlockReplay(19);
				break;

			// 007
			case "HEV0050":
				GalleryManager.UnlockCGView(10);
				GalleryManager.UnlockReplay(20);
				GalleryManager.UnlockCGView(11);
				GalleryManager.UnlockReplay(22);
				break;
			case "HEV0051":
				GalleryManager.UnlockCGView(10);
				GalleryManager.UnlockReplay(21);
				GalleryManager.UnlockCGView(11);
				GalleryManager.UnlockReplay(23);
				break;

			// 009_01
			case "HEV0060":
				GalleryManager.UnlockCGView(12);
				GalleryManager.UnlockReplay(24);

				GalleryManager.UnlockCGView(13);
				GalleryManager.UnlockReplay(26);
				break;
			case "HEV0061":
				GalleryManager.UnlockCGView(12);
				GalleryManager.UnlockReplay(25);

				GalleryManager.UnlockCGView(13);
				GalleryManager.UnlockReplay(27);
				break;

			// 010
			case "HEV0070":
				GalleryManager.UnlockCGView(14);
				GalleryManager.UnlockReplay(28);

				GalleryManager.UnlockCGView(15);
				GalleryManager.UnlockReplay(30);
				break;
			case "HEV0071":
				GalleryManager.UnlockCGView(14);
				GalleryManager.UnlockReplay(29);

				GalleryManager.UnlockCGView(15);
				GalleryManager.UnlockReplay(31);
				break;

			// 011_01
			case "HEV0080":
				GalleryManager.UnlockCGView(16);
				GalleryManager.UnlockReplay(32);

				GalleryManager.UnlockCGView(17);
				GalleryManager.UnlockReplay(33);
				break;

			// 012
			case "HEV0090":
				GalleryManager.UnlockCGView(18);
				GalleryManager.UnlockReplay(34);

				GalleryManager.UnlockCGView(19);
				GalleryManager.UnlockReplay(35);
				break;

			// 014_01
			case "HEV0100":
				// From here on, each label opens one CG view and one replay of its own.
				GalleryManager.UnlockCGView(20);
				GalleryManager.UnlockReplay(36);
				break;
			case "HEV0101":
				GalleryManager.UnlockCGView(21);
				GalleryManager.UnlockReplay(37);
				break;

			// INTTERVAL
			case "HEV0110":
				GalleryManager.UnlockCGView(22);
				GalleryManager.UnlockReplay(38);
				break;
			case "HEV0111":
				GalleryManager.UnlockCGView(23);
				GalleryManager.UnlockReplay(39);
				break;

			// 015_01
			case "HEV0120":
				GalleryManager.UnlockCGView(24);
				GalleryManager.UnlockReplay(40);
				break;
			case "HEV0121":
				GalleryManager.UnlockCGView(25);
				GalleryManager.UnlockReplay(41);
				break;

			// 016
			case "HEV0130":
				GalleryManager.UnlockCGView(26);
				GalleryManager.UnlockReplay(42);
				break;
			case "HEV0131":
				GalleryManager.UnlockCGView(27);
				GalleryManager.UnlockReplay(43);
				break;

			// 018_01
			case "HEV0200":
				GalleryManager.UnlockCGView(28);
				GalleryManager.UnlockReplay(44);
				break;
			case "HEV0201":
				GalleryManager.UnlockCGView(29);
				GalleryManager.UnlockReplay(45);
				break;

			// 019
			case "HEV0210":
				GalleryManager.UnlockCGView(30);
				GalleryManager.UnlockReplay(46);
				break;
			case "HEV0211":
				GalleryManager.UnlockCGView(31);
				GalleryManager.UnlockReplay(47);
				break;

			// 021_01
			case "HEV0220":
				GalleryManager.UnlockCGView(32);
				GalleryManager.UnlockReplay(48);
				break;
			case "HEV0221":
				GalleryManager.UnlockCGView(33);
				GalleryManager.UnlockReplay(49);
				break;

			// 022
			case "HEV0230":
				GalleryManager.UnlockCGView(34);
				GalleryManager.UnlockReplay(50);
				break;
			case "HEV0231":
				GalleryManager.UnlockCGView(35);
				GalleryManager.UnlockReplay(51);
				break;

			// 024_01
			case "HEV0300":
				GalleryManager.UnlockCGView(36);
				GalleryManager.UnlockReplay(52);
				break;
			case "HEV0301":
				GalleryManager.UnlockCGView(37);
				GalleryManager.UnlockReplay(53);
				break;

			// 025
			case "HEV0310":
				GalleryManager.UnlockCGView(38);
				GalleryManager.UnlockReplay(54);
				break;
			case "HEV0311":
				GalleryManager.UnlockCGView(39);
				GalleryManager.UnlockReplay(55);
				break;

			// 026_01
			case "HEV1000":
				GalleryManager.UnlockCGView(40);
				GalleryManager.UnlockReplay(56);
				break;
			// 027
			case "HEV1010":
				GalleryManager.UnlockCGView(41);
				GalleryManager.UnlockReplay(57);
				break;
			// 028_01
			case "HEV2000":
				GalleryManager.UnlockCGView(42);
				GalleryManager.UnlockReplay(58);
				break;
			// 029
			case "HEV3000":
				GalleryManager.UnlockCGView(43);
				GalleryManager.UnlockReplay(59);
				break;
			case "HEV3010":
				GalleryManager.UnlockCGView(44);
				GalleryManager.UnlockReplay(60);
				break;

			// A label with no case unlocks nothing, but the method still goes on to save.
			default:
				break;
		}

		// The save runs after every call, including calls for labels that unlocked nothing.
		GalleryManager.SaveGalleryData();
	}

	#region コマンド
	/// <summary>
	/// シナリオフラグセット
	/// </summary>
	/// <param name="cmd"></param>
	private void SetScenarioFlag(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ実行
		if (SceneManager.GetActiveScene().name != "Game_Map")
		{
			return;
		}

		// Arg3 gives the scenario flag id (default 0) and Arg4 the value to store (default true).
		// Outside Game_Map the command does nothing.
		int scenario_flag_id = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, 0);
		bool set = cmd.ParseCellOptional<bool>(AdvColumnName.Arg4, true);

		// シナリオフラグセーブ
		GameManager.SetScenarioFlag(scenario_flag_id, set);
	}

	/// <summary>
	/// スキップ進行ボタンの入力許可の設定（北斗無双とかの常時スキップ用）
	/// </summary>
	/// <param name="cmd"></param>
	private void SetSkipInputCtl(AdvCommandSendMessageByName cmd)
	{
		// Arg3 is the value for forced skip-input control, default false. ADV_START resets it to
		// false for each new scenario.
		bool isSkipInputCtl = cmd.ParseCellOptional<bool>(AdvColumnName.Arg3, false);
		Engine.Config.SetForceSkipInputCtl(isSkipInputCtl);
	}

	/// <summary>
	/// ADV用NPCの生成
	/// </summary>
	/// <param name="cmd"></param>
	private void CreateAdvNPC(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		// Arg3 and Arg4 give the spawn position, Arg5 the NPC id and Arg6 the talk script id. The
		// NPC faces up. LoadNPC runs as a separate coroutine, so the scenario goes on without
		// waiting for the load.
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		int npc_id = cmd.ParseCellOptional<int>(AdvColumnName.Arg5, 0);
		int npc_talk_script_id = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);


		Common.CharacterState npcState = CharacterManager.CreateNPCState(npc_id, -1, pos, DEFINE.MAPCHAR_DIR.U, npc_talk_script_id);
		StartCoroutine(CharacterManager.LoadNPC(npcState, null));
	}

	/// <summary>
	/// カメラの移動（差分）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveByCamera(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		// Arg3 and Arg4 give the vector and Arg5 the duration in seconds. MoveToCamera below reads
		// the same columns and differs only in the AdvDirectManager method it calls.
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);

		AdvDirectManager.MoveByTweenCamera(pos, time);
	}

	/// <summary>
	/// カメラの移動（座標）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveToCamera(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);
		
		AdvDirectManager.MoveToTweenCamera(pos, time);
	}

	/// <summary>
	/// MapItemの位置へカメラの移動
	/// </summary>
	/// <param name="cmd"></param>
    private void MoveCameraToMapItem(AdvCommandSendMessageByName cmd)
    {
		// Mapシーンのみ実行
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// Arg3 gives the map item id and Arg5 the duration, the same column other camera commands
		// use for duration. An id of -1 keeps the target at Vector2.zero instead of looking up an
		// item.
		int mapItemID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);

		Vector2 pos = Vector2.zero;
		if (mapItemID != -1)
		{
			pos = ItemManager.GetMapItemPos(mapItemID);
		}

		AdvDirectManager.MoveToTweenCamera(pos, time);
	}

	/// <summary>
	/// カメラの移動移動距離（差分）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveByCameraSpeed(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		// The speed variants read a speed from Arg5 in place of a duration, with a default of 0.1.
		float speed = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0.1f);

		AdvDirectManager.MoveByTweenCameraSpeed(pos, speed);
	}

	/// <summary>
	/// カメラの移動移動距離（座標）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveToCameraSpeed(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float speed = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0.1f);
		
		AdvDirectManager.MoveToTweenCameraSpeed(pos, speed);
	}

	/// <summary>
	/// カメラのフォーカス：プレイヤー
	/// </summary>
	/// <param name="cmd"></param>
	private void FocusCameraToPlayer(AdvCommandSendMessageByName cmd)
	{
		// Only Arg5 is read, so the duration sits in the same column as in the move commands.
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);

		AdvDirectManager.FocusTweenCameraToPlayer(time);
	}

	/// <summary>
	/// カメラのフォーカス：AdvNPC
	/// </summary>
	/// <param name="cmd"></param>
	private void FocusCameraToAdvNPC(AdvCommandSendMessageByName cmd)
	{
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);
		// Arg6 selects which ADV NPC to focus on. The default of 0 is used when the cell is empty,
		// the same column and default as every other AdvNPC command.
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		AdvDirectManager.FocusTweenCameraToAdvNPC(time, index);
	}

	/// <summary>
	/// カメラを揺らす
	/// </summary>
	/// <param name="cmd"></param>
	private void ShakeCamera(AdvCommandSendMessageByName cmd)
	{
		Vector2 amount = Vector2.zero;
		amount.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0.0f);
		amount.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0.0f);
		// Arg4 gives the shake duration, default 0.
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0.0f);

		AdvDirectManager.ShakeCamera(amount, time);
	}

	/// <summary>
	/// キャラクターを非表示にする
	/// </summary>
	/// <param name="cmd"></param>
	private void HiddenCharacters(AdvCommandSendMessageByName cmd)
	{
		// Arg3 gives the character type (default PLAYER) and Arg4 the subtype (default NONE).
		// EndAdv shows player, enemy and NPC types again when the scenario ends.
		DEFINE.MAPCHAR_TYPE type = cmd.ParseCellOptional<DEFINE.MAPCHAR_TYPE>(AdvColumnName.Arg3, DEFINE.MAPCHAR_TYPE.PLAYER);
		DEFINE.MAPCHAR_SUBTYPE subType = cmd.ParseCellOptional<DEFINE.MAPCHAR_SUBTYPE>(AdvColumnName.Arg4, DEFINE.MAPCHAR_SUBTYPE.NONE);

		CharacterManager.HiddenCharacters(type, subType);
	}

	/// <summary>
	/// キャラクターを表示する
	/// </summary>
	/// <param name="cmd"></param>
	private void DisplayCharacters(AdvCommandSendMessageByName cmd)
	{
		DEFINE.MAPCHAR_TYPE type = cmd.ParseCellOptional<DEFINE.MAPCHAR_TYPE>(AdvColumnName.Arg3, DEFINE.MAPCHAR_TYPE.PLAYER);
		DEFINE.MAPCHAR_SUBTYPE subType = cmd.ParseCellOptional<DEFINE.MAPCHAR_SUBTYPE>(AdvColumnName.Arg4, DEFINE.MAPCHAR_SUBTYPE.NONE);

		CharacterManager.DisplayCharacters(type, subType);
	}

	/// <summary>
	/// AdvNPCを非表示
	/// </summary>
	/// <param name="cmd"></param>
	private void HiddenAdvNPC(AdvCommandSendMessageByName cmd)
	{
		// Arg6 picks the ADV NPC by index, default 0. DisplayAdvNPC below uses the same column.
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		CharacterManager.HiddenCharacters(DEFINE.MAPCHAR_TYPE.NPC, DEFINE.MAPCHAR_SUBTYPE.ADV, index);
	}

	/// <summary>
	/// AdvNPCを表示する
	/// </summary>
	/// <param name="cmd"></param>
	private void DisplayAdvNPC(AdvCommandSendMessageByName cmd)
	{
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		CharacterManager.DisplayCharacters(DEFINE.MAPCHAR_TYPE.NPC, DEFINE.MAPCHAR_SUBTYPE.ADV, index);
	}

	/// <summary>
	/// プレイヤーのアニメーション再生
	/// </summary>
	/// <param name="cmd"></param>
	private void PlayAnimPlayer(AdvCommandSendMessageByName cmd)
	{
		// Arg3 gives the facing (default U), Arg4 the animation name (default "IDLE") and Arg5 the
		// time as a double (default 0.6).
		DEFINE.MAPCHAR_DIR dir = cmd.ParseCellOptional<DEFINE.MAPCHAR_DIR>(AdvColumnName.Arg3, DEFINE.MAPCHAR_DIR.U);
		string anim = cmd.ParseCellOptional<string>(AdvColumnName.Arg4, "IDLE");
		double time = cmd.ParseCellOptional<double>(AdvColumnName.Arg5, 0.6);

		AdvDirectManager.PlayAnimPlayer(dir, anim, time);
	}

	/// <summary>
	/// AdvNPCのアニメーション再生
	/// </summary>
	/// <param name="cmd"></param>
	private void PlayAnimAdvNPC(AdvCommandSendMessageByName cmd)
	{
		DEFINE.MAPCHAR_DIR dir = cmd.ParseCellOptional<DEFINE.MAPCHAR_DIR>(AdvColumnName.Arg3, DEFINE.MAPCHAR_DIR.U);
		string anim = cmd.ParseCellOptional<string>(AdvColumnName.Arg4, "IDLE");
		double time = cmd.ParseCellOptional<double>(AdvColumnName.Arg5, 0.6);
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		AdvDirectManager.PlayAnimAdvNPC(dir, anim, time, index);
	}

	/// <summary>
	/// プレイヤーの移動（差分）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveByPlayer(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		// Same column layout as the camera moves: Arg3 and Arg4 give the vector, Arg5 the
		// duration. The player tween is stopped again in EndAdv.
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);

		AdvDirectManager.MoveByTweenPlayer(pos, time);
	}

	/// <summary>
	/// プレイヤーの移動（座標）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveToPlayer(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);

		AdvDirectManager.MoveToTweenPlayer(pos, time);
	}

	/// <summary>
	/// プレイヤーの移動移動距離（差分）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveByPlayerSpeed(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float speed = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0.1f);
		
		AdvDirectManager.MoveByTweenPlayerSpeed(pos, speed);
	}

	/// <summary>
	/// プレイヤーの移動移動距離（座標）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveToPlayerSpeed(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float speed = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0.1f);
		
		AdvDirectManager.MoveToTweenPlayerSpeed(pos, speed);
	}

	/// <summary>
	/// プレイヤー座標をMapCharacterに反映
	/// </summary>
	private void ApplyPlayerPos()
	{
		// Mapシーンのみ実行
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// The player object's current transform position is passed to the MapCharacter's SetPos.
		// After a tween has moved the object, calling this makes the map character take that
		// position as its own. Outside Game_Map nothing happens.
		MapCharacter playerMapChar = CharacterManager.GetPlayerMapCharacter();
		playerMapChar.SetPos(playerMapChar.transform.position);
	}

	/// <summary>
	/// AdvNPCの移動（差分）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveByAdvNPC(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		// Arg3 and Arg4 give the vector, Arg5 the duration and Arg6 the ADV NPC index, so a
		// scenario can move each NPC it created.
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		AdvDirectManager.MoveByTweenAdvNPC(pos, time, index);
	}

	/// <summary>
	/// AdvNPCの移動（座標）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveToAdvNPC(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		AdvDirectManager.MoveToTweenAdvNPC(pos, time, index);
	}

	/// <summary>
	/// AdvNPCの移動移動距離（差分）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveByAdvNPCSpeed(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		// Arg5 holds a speed here, default 0.1, in place of a duration.
		float speed = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0.1f);
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		AdvDirectManager.MoveByTweenAdvNPCSpeed(pos, speed, index);
	}

	/// <summary>
	/// AdvNPCの移動移動距離（座標）
	/// </summary>
	/// <param name="cmd"></param>
	private void MoveToAdvNPCSpeed(AdvCommandSendMessageByName cmd)
	{
		// パラメータ取得
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		float speed = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0.1f);
		int index = cmd.ParseCellOptional<int>(AdvColumnName.Arg6, 0);

		AdvDirectManager.MoveToTweenAdvNPCSpeed(pos, speed, index);
	}

	/// <summary>
	/// 戦闘演出再生
	/// </summary>
	/// <param name="cmd"></param>
	private void PlayBattleEffect(AdvCommandSendMessageByName cmd)
	{
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		// Arg5 gives the effect id, default -1. All three scale axes are read from Arg6, so the
		// scale is uniform: an Arg6 of 2 gives (2, 2, 2), and an empty cell gives (1, 1, 1).
		int battleEffectId = cmd.ParseCellOptional<int>(AdvColumnName.Arg5, -1);
		Vector3 scale = new Vector3();
		scale.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg6, 1f);
		scale.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg6, 1f);
		scale.z = cmd.ParseCellOptional<float>(AdvColumnName.Arg6, 1f);
		StartCoroutine(BattleEffectManager.PlayEffect(battleEffectId, pos, scale));
	}
	/// <summary>
	/// プレイヤーのロール対応戦闘演出再生
	/// </summary>
	/// <param name="cmd"></param>
	private void PlayRoleBattleEffect(AdvCommandSendMessageByName cmd)
	{
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);


		// The effect id follows the player's role: MELEE plays 1010 and CASTER plays 3010. Any
		// other role keeps -1, and no effect is played. The scale is fixed at one.
		DEFINE.PLAYER_ROLE role = GameManager.GetPlayerRole();
		Vector3 scale = Vector3.one;
		int battleEffectId = -1;
		switch (role)
		{
			case DEFINE.PLAYER_ROLE.MELEE:
				battleEffectId = 1010;
				break;
			case DEFINE.PLAYER_ROLE.CASTER:
				battleEffectId = 3010;
				break;
		}

		if(battleEffectId != -1)
		{
			StartCoroutine(BattleEffectManager.PlayEffect(battleEffectId, pos, scale));
		}
	}

	/// <summary>
	/// マップデータを遷移先にセット
	/// </summary>
	/// <param name="cmd"></param>
	private void SetNextMap(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// パラメータ取得
		Vector2 pos = Vector2.zero;
		// Arg3 and Arg4 give the spawn position, Arg5 the map id (default -1) and Arg6 the facing
		// (default U). Outside Game_Map the command does nothing.
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		int map_id = cmd.ParseCellOptional<int>(AdvColumnName.Arg5, -1);
		DEFINE.MAPCHAR_DIR dir = cmd.ParseCellOptional<DEFINE.MAPCHAR_DIR>(AdvColumnName.Arg6, DEFINE.MAPCHAR_DIR.U);

		AdvDirectManager.SetNextMap(map_id, pos, dir);
	}

	/// <summary>
	/// マップデータを遷移先にセット
	/// </summary>
	private void SetContinueMap()
	{
		int map_id = 110; // マップID：物語続きは110
		Vector2 pos = Vector2.zero;
		pos.x = 12.5f; // X座標：続きからの場合
		pos.y = 18.25f; // Y座標：続きからの場合
		DEFINE.MAPCHAR_DIR dir = DEFINE.MAPCHAR_DIR.D;

		// No cell is read; the same fixed map, position and facing down are stored on every call.
		AdvDirectManager.SetNextMap(map_id, pos, dir);
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="cmd"></param>
	private void SetFadeIn(AdvCommandSendMessageByName cmd)
	{
		// Arg3 gives the fade time, default 0.25 seconds. The fade color is forced to black before
		// fading.
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0.25f);
		
		FadeManager.SetColor(Color.black);
		FadeManager.FadeIn(time, 0f);
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="cmd"></param>
	private void SetFadeOut(AdvCommandSendMessageByName cmd)
	{
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0.25f);

		FadeManager.SetColor(Color.black);
		FadeManager.FadeOut(time, 0f);
	}

	/// <summary>
	/// ADV終了時のフェード時間をセット
	/// </summary>
	/// <param name="cmd"></param>
	private void SetEndTimeFade(AdvCommandSendMessageByName cmd)
	{
		float time = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0.25f);

		// The stored time is used later by EndAdv. A negative value makes the scenario end without
		// fading out or in.
		AdvDirectManager.EndFadeTime = time;
	}

	/// <summary>
	/// ADV終了時に生成する敵をセット
	/// </summary>
	/// <param name="cmd"></param>
	private void AddCreateEnemy(AdvCommandSendMessageByName cmd)
	{
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg3, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		int enemy_id = cmd.ParseCellOptional<int>(AdvColumnName.Arg5, -1);
		DEFINE.MAPCHAR_DIR dir = cmd.ParseCellOptional<DEFINE.MAPCHAR_DIR>(AdvColumnName.Arg6, DEFINE.MAPCHAR_DIR.U);

		// Enemies are only queued here. They are loaded in EndAdv after the scenario ends, using
		// the difficulty and map current at that time.
		AdvDirectManager.AddCreateEnemy(enemy_id, pos, dir);
	}

	/// <summary>
	/// 次に再生するADVラベルをセット
	/// </summary>
	/// <param name="cmd"></param>
	private void SetNextEVLabel(AdvCommandSendMessageByName cmd)
	{
		// The stored label is what Update checks at scenario end. A label other than "NONE" sends
		// the step back to ADV_START and plays that label next.
		string evLabel = cmd.ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);

		AdvDirectManager.SetEVLabel(evLabel);
	}

	/// <summary>
	/// 戦闘不能時のADVをセット
	/// </summary>
	/// <param name="cmd"></param>
	private void SetDefeatBattleHEV(AdvCommandSendMessageByName cmd)
	{
		// "!ERROR" marks "no match". When the quest label or the character id has no case,
		// AdvDirectManager's label is left unchanged.
		string evLabel = "!ERROR";

		int char_id = 0;
		Common.CharacterState charState = GameManager.GetPlayerState();
		char_id = charState.id;

		string questLabel = cmd.ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);

		switch (questLabel)
		{
			// In the CEV0010, CEV0011, CEV0014, CEV0015 and CEV0018 branches, character ids 0 and
			// 4 get the first scene and id 1 gets the second. Other ids, including 2, 3 and 5,
			// match nothing. For example, CEV0010 with char_id 4 queues HEV0100.
			case "CEV0010":
				switch (char_id)
				{
					case 0:
					case 4:
						evLabel = "HEV0100";
						break;
					case 1:
						evLabel = "HEV0101";
						break;
				}
				break;
			case "CEV0011":
				switch (char_id)
				{
					case 0:
					case 4:
						evLabel = "HEV0110";
						break;
					case 1:
						evLabel = "HEV0111";
						break;
				}
				break;
			case "CEV0012":
				switch (char_id)
				{
					// In the CEV0012, CEV0013, CEV0016, CEV0017 and CEV0019 branches, ids 2 and 5
					// get the first scene and id 3 gets the second. For example, CEV0012 with
					// char_id 0 leaves the label unset.
					case 2:
					case 5:
						evLabel = "HEV0120";
						break;
					case 3:
						evLabel = "HEV0121";
						break;
				}
				break;
			case "CEV0013":
				switch (char_id)
				{
					case 2:
					case 5:
						evLabel = "HEV0130";
						break;
					case 3:
						evLabel = "HEV0131";
						break;
				}
				break;
			case "CEV0014":
				switch (char_id)
				{
					case 0:
					case 4:
						evLabel = "HEV0200";
						break;
					case 1:
						evLabel = "HEV0201";
						break;
				}
				break;
			case "CEV0015":
				switch (char_id)
				{
					case 0:
					case 4:
						evLabel = "HEV0210";
						break;
					case 1:
						evLabel = "HEV0211";
						break;
				}
				break;
			case "CEV0016":
				switch (char_id)
				{
					case 2:
					case 5:
						evLabel = "HEV0220";
						break;
					case 3:
						evLabel = "HEV0221";
						break;
				}
				break;
			case "CEV0017":
				switch (char_id)
				{
					case 2:
					case 5:
						evLabel = "HEV0230";
						break;
					case 3:
						evLabel = "HEV0231";
						break;
				}
				break;
			case "CEV0018":
				switch (char_id)
				{
					case 0:
					case 4:
						evLabel = "HEV0300";
						break;
					case 1:
						evLabel = "HEV0301";
						break;
				}
				break;
			case "CEV0019":
				switch (char_id)
				{
					case 2:
					case 5:
						evLabel = "HEV0310";
						break;
					case 3:
						evLabel = "HEV0311";
						break;
				}
				break;
		}

		// The label is written only when a case matched, so an unmatched quest does not replace a
		// label already queued.
		if (evLabel != "!ERROR") { AdvDirectManager.SetEVLabel(evLabel); }
	}

	/// <summary>
	/// 子機生成数に応じてADVをセットする
	/// </summary>
	private void SetMakeMinionHEV()
	{
		string evLabel = "!ERROR";

		DEFINE.PLAYER_ROLE role = GameManager.GetPlayerRole();
		// The count is read for the current role only, so each role moves through its own scene
		// sequence.
		int makeMinionCount = GameManager.GetMakeMinionCount(role);
		// Counts 0 to 3 each pick that step's first-time scene for the role. For example, a count
		// of 2 for MELEE gives HEV0040.
		if(makeMinionCount < 4)
		{
			switch (makeMinionCount)
			{
				case 0:
					switch (role)
					{
						case DEFINE.PLAYER_ROLE.MELEE:
							evLabel = "HEV0000";
							break;
						case DEFINE.PLAYER_ROLE.CASTER:
							evLabel = "HEV0010";
							break;
					}
					break;
				case 1:
					switch (role)
					{
						case DEFINE.PLAYER_ROLE.MELEE:
							evLabel = "HEV0020";
							break;
						case DEFINE.PLAYER_ROLE.CASTER:
							evLabel = "HEV0030";
							break;
					}
					break;
				case 2:
					switch (role)
					{
						case DEFINE.PLAYER_ROLE.MELEE:
							evLabel = "HEV0040";
							break;
						case DEFINE.PLAYER_ROLE.CASTER:
							evLabel = "HEV0050";
							break;
					}
					break;
				case 3:
					switch (role)
					{
						case DEFINE.PLAYER_ROLE.MELEE:
							evLabel = "HEV0060";
							break;
						case DEFINE.PLAYER_ROLE.CASTER:
							evLabel = "HEV0070";
							break;
					}
					break;
			}
		}
		else if((makeMinionCount % 4) == 0)
		{
			// From a count of 4 on, count % 4 cycles through the repeat scenes. For example, 4
			// gives HEV0001 or HEV0011, and 6 gives HEV0041 or HEV0051 for MELEE or CASTER.
			switch (role)
			{
				case DEFINE.PLAYER_ROLE.MELEE:
					evLabel = "HEV0001";
					break;
				case DEFINE.PLAYER_ROLE.CASTER:
					evLabel = "HEV0011";
					break;
			}
		}
		else if ((makeMinionCount % 4) == 1)
		{
			switch (role)
			{
				case DEFINE.PLAYER_ROLE.MELEE:
					evLabel = "HEV0021";
					break;
				case DEFINE.PLAYER_ROLE.CASTER:
					evLabel = "HEV0031";
					break;
			}
		}
		else if ((makeMinionCount % 4) == 2)
		{
			switch (role)
			{
				case DEFINE.PLAYER_ROLE.MELEE:
					evLabel = "HEV0041";
					break;
				case DEFINE.PLAYER_ROLE.CASTER:
					evLabel = "HEV0051";
					break;
			}
		}
		else if ((makeMinionCount % 4) == 3)
		{
			switch (role)
			{
				case DEFINE.PLAYER_ROLE.MELEE:
					evLabel = "HEV0061";
					break;
				case DEFINE.PLAYER_ROLE.CASTER:
					evLabel = "HEV0071";
					break;
			}
		}

		// This role switch only runs when the count-based branches chose no label, so it never
		// overwrites the scene picked above.
		if (evLabel == "!ERROR")
		switch (role)
		{
			case DEFINE.PLAYER_ROLE.MELEE:
				evLabel = "HEV0000";
				break;
			case DEFINE.PLAYER_ROLE.CASTER:
				evLabel = "HEV0010";
				break;
		}

		// A role that is neither MELEE nor CASTER never gets a label, so AdvDirectManager's label
		// stays as it was.
		if (evLabel != "!ERROR") { AdvDirectManager.SetEVLabel(evLabel); }
	}
	/// <summary>
	/// 子機生成数を増加
	/// </summary>
	/// <param name="cmd"></param>
	private void AddMakeMinionCount(AdvCommandSendMessageByName cmd)
	{
		// Arg3 gives the amount added, default 1. The new total decides which scene
		// SetMakeMinionHEV picks next time.
		int addNum = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, 1);

		GameManager.AddMakeMinionCount(addNum);
	}

	/// <summary>
	/// BGM再生・停止
	/// </summary>
	/// <param name="cmd"></param>
	private void PlayBGM(AdvCommandSendMessageByName cmd)
	{
		// Arg3 gives the BGM name (default "NONE") and Arg4 the change time (default 1.8 seconds).
		string bgmName = cmd.ParseCellOptional<string>(AdvColumnName.Arg3, "NONE");
		float changeTime = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 1.8f);

		AudioManager.PlayBGM(bgmName, changeTime);
	}

	/// <summary>
	/// BGM再生：マップのデフォルトBGM
	/// </summary>
	/// <param name="cmd"></param>
	private void PlayMapBGM(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ実行
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// The BGM name comes from the current map, so only Arg4 is read, for the change time. That
		// is the same column PlayBGM uses.
		int mapID = GameManager.CurrentMapID;
		string bgmName = MapManager.GetBGMName(mapID);
		float changeTime = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 1.8f);

		AudioManager.PlayBGM(bgmName, changeTime);
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	private void StopBGM()
	{
		AudioManager.StopBGM();
	}

	/// <summary>
	/// BGMフェードアウト
	/// </summary>
	/// <param name="cmd"></param>
	private void FadeOutBGM(AdvCommandSendMessageByName cmd)
	{
		// The fade time is read from Arg4, the same column the other BGM commands use for timing,
		// default 1.8 seconds.
		float fadeTime = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 1.8f);

		AudioManager.FadeOutBGM(fadeTime);
	}

	/// <summary>
	/// プレイ画面のBGMの再生ロック（ボス撃破演出のみ有効）
	/// </summary>
	/// <param name="cmd"></param>
	private void SetGameBGMLock(AdvCommandSendMessageByName cmd)
	{
		bool isLock = cmd.ParseCellOptional<bool>(AdvColumnName.Arg3, false);

		// Arg3 sets the lock, default false. Only the value is stored in AdvDirectManager here;
		// this class does not read it back.
		AdvDirectManager.IsGameBGMLock = isLock;
	}

	/// <summary>
	/// SE再生・停止
	/// </summary>
	/// <param name="cmd"></param>
	private void PlaySE(AdvCommandSendMessageByName cmd)
	{
		// Arg3 names the sound effect (default "NONE") and Arg4 gives the delay.
		string seName = cmd.ParseCellOptional<string>(AdvColumnName.Arg3, "NONE");
		float delay = cmd.ParseCellOptional<int>(AdvColumnName.Arg4, 0);

		AudioManager.PlaySE(seName, delay);
	}

	/// <summary>
	/// チュートリアルフラグのセット
	/// </summary>
	private void SetTutorialAdvFlag(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// flag_tutorial becomes true only when a tutorial with this id exists and has not been
		// passed. A missing id or a passed tutorial gives false, and the loop stops at the first
		// matching id.
		int id = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);

		bool isTutorial = false;
		foreach (Common.TutorialState tutorial in GameManager.TutorialStateList)
		{
			if (tutorial.id == id)
			{
				if (tutorial.isPassed)
				{
					isTutorial = false;
				}
				else
				{
					isTutorial = true;
				}
				break;
			}
		}

		Engine.Param.TrySetParameter("flag_tutorial", isTutorial);
	}

	/// <summary>
	/// クエスト報酬アイテム名をセッティング
	/// </summary>
	private void SetQuestRewardItemName(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		int id = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);

		// An id of -1 skips the lookup, so rewardItemName keeps whatever value the engine held
		// before. Otherwise the quest's reward item id is looked up and its name is stored for the
		// scenario text.
		if (id != -1)
		{
			Data_Quest.Param questParam = ParamManager.GetQuestParam(id);
			int rewardItemID = questParam.rewardItem_id;
			string rewardItemName = ItemManager.GetItemName(rewardItemID);

			Engine.Param.TrySetParameter("rewardItemName", rewardItemName);
		}
	}

	/// <summary>
	/// クエスト報酬をセッティング
	/// </summary>
	private void ExecQuestClear(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// Arg3 gives the quest id. The -1 default, used for an empty cell, skips the clear.
		int questID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);

		if (questID != -1)
		{
            GameManager.ExecQuestClear(questID);
		}
	}

	/// <summary>
	/// 指定のチュートリアルを通過した
	/// </summary>
	private void PassedTutorial(AdvCommandSendMessageByName cmd)
	{
		// Unlike most commands here, this one has no scene check and passes the id on even when it
		// is -1.
		int tutorialID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);

		GameManager.PassedTutorial(tutorialID);
	}


	/// <summary>
	/// 休憩処理の実行
	/// </summary>
	private void ExecRest()
	{
		// Takes no cell values; the whole rest process is handled by GameManager.
		GameManager.ExecRestProcess();
	}

	/// <summary>
	/// ItemIDを指定アイテムを所持品にセットする(鍛冶屋のカーテン回収アイテム用)
	/// </summary>
	private void AddItemToInventory(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// Arg3 gives the item id. The item is built with the id-only CreateItem overload and
		// handed to AdvDirectManager rather than added here.
		int itemID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);
		Common.ItemState itemState = ItemManager.CreateItem(itemID);

		AdvDirectManager.AddItemToInventory(itemState);
	}

	/// <summary>
	/// 魔法(1000)をプレイヤーレベルにあったステータスを付与し、所持品にセットする
	/// </summary>
	private void AddFirstMagicItemToInventory()
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// Item 1000 is created at the level returned by GetHigherPlayerLv, with MAGIC rarity. Its
		// value and affixes are computed for that level and rarity, and its durability range comes
		// from the item parameter table.
		int id = 1000;
		Data_Item.Param item_param = ParamManager.GetItemParam(id);
		int item_lv = GameManager.GetHigherPlayerLv();
		int value = ItemManager.CalcItemValue(id, item_lv);
		DEFINE.ITEM_RARITY rarity = DEFINE.ITEM_RARITY.MAGIC;
		int minDurability = item_param.minDurability;
		int maxDurability = item_param.maxDurability;
		List<Common.Affix> affixList = ItemManager.CreateAffixList(id, item_lv, rarity);
		Common.ItemState itemState = ItemManager.CreateItem(id, item_lv, value, rarity, 1, minDurability, maxDurability, true, affixList);

		AdvDirectManager.AddItemToInventory(itemState);
	}

	/// <summary>
	/// 指定ItemIDをアイテムボックスから削除する
	/// </summary>
	private void RemoveItemToInventory(AdvCommandSendMessageByName cmd)
	{
		// Arg3 gives the item id. The default of -1 removes nothing.
		int itemID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);
		if (itemID != -1)
		{
			GameManager.RemoveItemIDToInventory(itemID);
		}
	}

	/// <summary>
	/// ADV用マップアイテムを生成
	/// </summary>
	/// <param name="cmd"></param>
	private void CreateAdvMapItem(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// Arg3 gives the item id, Arg4 and Arg5 the position and Arg6 the hover time (default 10).
		// The position starts one column later than in the other commands because Arg3 is taken by
		// the id. An id of -1 returns before any item is created.
		int ItemID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);

		if (ItemID == -1)
		{
			return;
		}

		Common.ItemState itemState = ItemManager.CreateItem(ItemID);
		Vector2 pos = Vector2.zero;
		pos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		pos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);
		float hoverTime = cmd.ParseCellOptional<float>(AdvColumnName.Arg6, 10f);

		int mapID = GameManager.CurrentMapID;
		Common.MapItemState mapItemState = ItemManager.CreateMapItemState(itemState, mapID, pos);
		ItemManager.LoadMapItem(mapItemState, hoverTime, true);
	}

	/// <summary>
	/// ADV用マップアイテムを全削除
	/// </summary>
	private void RemoveAllAdvMapItem()
	{
		// Clears map items under the same name EndAdv uses, so a scenario can remove its items
		// before it ends.
		ItemManager.DestroyMapItems("AdvMapItem");
	}

	/// <summary>
	/// コスチューム変更
	/// </summary>
	/// <param name="cmd"></param>
	private void ExecCostumeChange(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// Arg3 gives the costume id. A value of -1 returns before the game state is changed.
		int costumeID = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);
		if (costumeID == -1)
		{
			return;
		}

		GameManager.ExecCostumeChange(costumeID);

		// The costume id is reused as the character id for the flags, so scenario branches after
		// this command see the new costume. Ids 0 to 5 map to a flag; other ids clear all six
		// flags.
		SetAdvCostumeFlag(costumeID);
	}

	/// <summary>
	/// タイトルへ戻る
	/// </summary>
	private void ReturnToTitle()
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// The title transition runs as a coroutine, so the command returns at once. Outside
		// Game_Map nothing happens.
		StartCoroutine(UIManager.ReturnMapToTitle());
	}

	/// <summary>
	/// エンディングへ遷移
	/// </summary>
	private void ChangeToEnding()
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// The BGM fades out over 0.6 seconds while the coroutine changes the map over to the
		// ending.
		AudioManager.FadeOutBGM(0.6f);
		StartCoroutine(UIManager.ChangeMapToEnding());
	}

	/// <summary>
	/// ポータルMAPを記録する
	/// </summary>
	/// <param name="cmd"></param>
	private void SavePortalMap(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
        if (scene.name != "Game_Map")
        {
            return;
        }

        // Arg3 gives the map id and Arg4 and Arg5 the spawn position. A map id of -1 stores
        // nothing.
        int map_id = cmd.ParseCellOptional<int>(AdvColumnName.Arg3, -1);
		Vector2 spawnPos = Vector2.zero;
		spawnPos.x = cmd.ParseCellOptional<float>(AdvColumnName.Arg4, 0f);
		spawnPos.y = cmd.ParseCellOptional<float>(AdvColumnName.Arg5, 0f);

		if (map_id != -1)
		{
			GameManager.SavePortalMap(map_id, spawnPos);
		}
	}

	/// <summary>
	/// プレイヤーのロールをADVパラメータにセットする
	/// </summary>
	/// <param name="cmd"></param>
	private void GetPlayerRole(AdvCommandSendMessageByName cmd)
	{
		// Mapシーンのみ対応
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != "Game_Map")
		{
			return;
		}

		// The role is stored as its integer enum value, so scenario scripts compare playerRole
		// against numbers.
		int role = (int)GameManager.GetPlayerRole();
		Engine.Param.TrySetParameter("playerRole", role);
	}

	/// <summary>
	/// トゥルーエンディングフラグをセットする
	/// </summary>
	private void GetTrueEndFlag()
	{
		bool flag = false;

		// 子機生成数が一番多いプレイヤーを取得する
		int m_makeMinionCount = 0;
		// The loop treats indices 0 and 1 as role values and keeps the largest minion count among
		// them. The running maximum starts at 0, so negative counts never raise it.
		for(int i=0; i<2; i++)
		{
			int makeMinionCount = GameManager.GetMakeMinionCount((DEFINE.PLAYER_ROLE)i);
			if (m_makeMinionCount < makeMinionCount)
			{
				m_makeMinionCount = makeMinionCount;
			}
		}

		// 子機生成数が8回以上でトゥルーエンド
		if(m_makeMinionCount >= 8)
		{
			flag = true;
		}

		// The flag is written on every call, so a false result also replaces a true left from an
		// earlier call.
		Engine.Param.TrySetParameter("flag_trueEnd", flag);

	}

	#endregion
}
