/*
 * Tests the Title screen and its menus: each test boots to Title through ToTitle, calls UI
 * handlers and sets values with text commands, then reads state back from the managers, from
 * fields looked up by name with PlayerRun.Field, from the text dumped into Output, and from the
 * ConfigData file on disk. Saves are made through SaveSlot and then listed, loaded or deleted
 * through the data menu.
 */
using System.IO;
using System.Linq;
using Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// An 8 s wait lets the splash end on its own, so every test starts on Title.
	/// </summary>
	private static PlayerRun ToTitle() { return new PlayerRun().Boot().Do("wait 8"); }

	/// <summary>
	/// Later tests index this array as slot numbers, such as entries[2] for slot 2.
	/// </summary>
	private static T[] All<T>() { return Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	/// <summary>
	/// Reads the file, not memory, so it shows only what OK last wrote.
	/// </summary>
	private static JToken SavedConfig(PlayerRun run) { return JObject.Parse(File.ReadAllText(Path.Combine(run.DataPath, "ConfigData")))["Config"]; }

	/// <summary>
	/// Takes the first AudioSource on AudioManager as the music, so tests see the volume actually
	/// applied, not just the config value.
	/// </summary>
	private static float BgmVolume() { return AudioManager.Instance.GetComponents<AudioSource>()[0].volume; }

	// A save as the game writes it; the map's minimap camera is all the save needs of Game_Map.
	private static void SaveSlot(PlayerRun run, int slot)
	{
		new GameObject("Camera_MiniMap");
		// The half-second wait gives the save frames to finish before a test checks the slot.
		run.Do("call GameManager.ExecSave " + slot, "wait 0.5");
	}

	[Fact]
	public void TitlePlaysItsBgmShowsTheVersionAndALogoForTheLanguage()
	{
		// The text command dumps on-screen text into Output as object/field: text lines, which the
		// version check searches.
		using var run = ToTitle().Do("text");
		Assert.Contains("[scene] loaded Title", run.Output);
		Assert.Contains("[audio] play BGM2000", run.Output);
		Assert.Contains("Title_Main/m_VersionText: Version.Trial 1.1.0[DLEN]", run.Output);
		var title = Object.FindObjectOfType<Title_Main>();
		Assert.True(PlayerRun.Field<Image>(title, "m_TitleLogoEN").enabled);
		// The same Title_Main is checked after the switch, so the logos must swap while the screen
		// stays open.
		run.Do("set ConfigManager.Language JP", "wait 0.1");
		Assert.True(PlayerRun.Field<Image>(title, "m_TitleLogoJP").enabled);
		Assert.False(PlayerRun.Field<Image>(title, "m_TitleLogoEN").enabled);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ConfigChangesApplyAtOnceAndOkSavesThem()
	{
		// Each slider value is set and then its handler called; screen toggle 1 means windowed,
		// and voice-to-next 1 is saved as false.
		using var run = ToTitle().Do("call Title_Main.OnClick_Config", "wait 0.5",
			"set UI_ConfigPrefab.m_BGMVolSlider.value 0.5", "call UI_ConfigPrefab.OnValueChanged_BGMVol",
			"call UI_ConfigPrefab.OnClick_ScreenToggle 1", "call UI_ConfigPrefab.OnClick_MessageSpeed 2",
			"call UI_ConfigPrefab.OnClick_AutoBrPageSpeed 1", "call UI_ConfigPrefab.OnClick_PlayVoiceToNext 1", "wait 0.1");
		// Both changes are already applied before OK is pressed.
		Assert.Equal(0.5f, BgmVolume());
		Assert.False(Screen.fullScreen);
		var language = PlayerRun.Field<Dropdown>(Object.FindObjectOfType<UI_ConfigPrefab>(), "m_LanguageUI");
		Assert.Equal(2, language.options.Count);
		// The dropdown has two options, and option 0 is saved as JP.
		run.Do("set UI_ConfigPrefab.m_LanguageUI.value 0", "call UI_ConfigPrefab.OnValueChanged_Langugage", "call UI_ConfigPrefab.OnClick_OK", "wait 0.5");
		JToken saved = SavedConfig(run);
		Assert.Equal(0.5f, (float)saved["bgmVolume"]);
		Assert.False((bool)saved["isFullScreen"]);
		Assert.False((bool)saved["isAdvPlayVoiceToNext"]);
		Assert.Equal((int)DEFINE.LANG_SETTING.JP, (int)saved["language"]);
		// OK closes the panel, so no UI_ConfigPrefab is left.
		Assert.Empty(All<UI_ConfigPrefab>());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ConfigCancelReloadsTheSavedValuesAndDefaultResetsThem()
	{
		// OK saves 0.25; then 0.75 is set and Cancel pressed, so both the config and the live
		// music must drop back to 0.25.
		using var run = ToTitle().Do("call Title_Main.OnClick_Config", "wait 0.5",
			"set UI_ConfigPrefab.m_BGMVolSlider.value 0.25", "call UI_ConfigPrefab.OnValueChanged_BGMVol", "call UI_ConfigPrefab.OnClick_OK", "wait 0.5",
			"call Title_Main.OnClick_Config", "wait 0.5", "set UI_ConfigPrefab.m_BGMVolSlider.value 0.75", "call UI_ConfigPrefab.OnValueChanged_BGMVol",
			"call UI_ConfigPrefab.OnClick_Cancel", "wait 0.5");
		Assert.Equal(0.25f, ConfigManager.Instance.BGMVolume);
		Assert.Equal(0.25f, BgmVolume());
		// Default resets memory to 1 but, without OK, the file still holds 0.25.
		run.Do("call Title_Main.OnClick_Config", "wait 0.5", "call UI_ConfigPrefab.OnClick_Default", "wait 0.1");
		Assert.Equal(1f, ConfigManager.Instance.BGMVolume);
		Assert.Equal(0.25f, (float)SavedConfig(run)["bgmVolume"]);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void KeyBindingTakesTheNextKeyAndEscapeClearsIt()
	{
		// Clicking an entry makes it take the next key: entry 0 gets Z, entry 1 gets Escape, which
		// leaves it as None.
		using var run = ToTitle().Do("call Title_Main.OnClick_Config", "wait 0.5",
			"call KeyBindEntry#0.OnClick", "wait 0.1", "key Z", "wait 0.1",
			"call KeyBindEntry#1.OnClick", "wait 0.1", "key Escape", "wait 0.1", "text");
		Assert.Contains("KeyBindEntry_HotKey00/m_SettingKeyTxt: Z", run.Output);
		Assert.Equal("Z", cInput.GetText("HotKey00"));
		Assert.Equal("None", cInput.GetText("HotKey01"));
		// The bindings reach the file only after OK, at the same list indices 0 and 1.
		run.Do("call UI_ConfigPrefab.OnClick_OK", "wait 0.5");
		var binds = SavedConfig(run)["keyBindDataList"];
		Assert.Equal("Z", (string)binds[0]["key"]);
		Assert.Equal("None", (string)binds[1]["key"]);
	}

	[Fact]
	public void NewGameGoesFromASlotThroughTheDifficultyMenuToGameMap()
	{
		using var run = ToTitle().Do("call Title_Main.OnClick_NewGame", "wait 1");
		// Twelve slot entries are listed.
		Assert.Equal(12, All<UI_DataMenuEntry>().Length);
		// Slot 3 is confirmed, then difficulty entry 1 asks its question; text is dumped once
		// while the dialog is open and once after Cancel.
		run.Do("call UI_DataMenuEntry#3.OnClick_Select", "call UI_DataMenuPrefab.OnClick_Dialog_OK", "wait 1",
			"call DiffMenuParent.OnClick_Entry 1", "text", "call DiffMenuParent.OnClick_Dialog_Cancel", "text");
		// The closed dialog's question is not seen.
		Assert.Equal(2, run.Output.Split("dialogTxt: Start the game on Normal?").Length);
		run.Do("call DiffMenuParent.OnClick_Entry 1", "call DiffMenuParent.OnClick_Dialog_OK", "wait 3");
		Assert.Contains("[scene] loaded Game_Map", run.Output);
		Assert.Equal(DEFINE.GAME_DIFF.NORMAL, GameManager.Instance.GameDiff);
		// The chosen slot becomes SaveDataIndex, and a new game starts on map 0.
		Assert.Equal(3, GameManager.Instance.SaveDataIndex);
		Assert.Equal(0, GameManager.Instance.CurrentMapID);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void HardDifficultiesStayLockedUntilTheEasierOnesAreCleared()
	{
		using var run = ToTitle();
		bool[] Unlocked()
		{
			// The menu is reopened on each call, so the locks are read again from ClearedGameDiff.
			Object.FindObjectOfType<DiffMenuParent>().Open(DEFINE.DATAMENU_MODE.SAVE);
			return All<DiffMenuEntry>().Select(e => PlayerRun.Field<Button>(e, "button").interactable).ToArray();
		}
		Assert.Equal(new[] { true, true, false, false }, Unlocked());
		GameManager.Instance.ClearedGameDiff[1] = true;
		// Clearing index 1 unlocks the third entry, and clearing index 2 the fourth.
		Assert.Equal(new[] { true, true, true, false }, Unlocked());
		GameManager.Instance.ClearedGameDiff[2] = true;
		Assert.Equal(new[] { true, true, true, true }, Unlocked());
	}

	[Fact]
	public void LoadGameListsTheSavedSlotAndLoadsIt()
	{
		using var run = ToTitle();
		GameManager.Instance.Money = 1234;
		GameManager.Instance.CurrentMapID = 110;
		SaveSlot(run, 2);
		// Init resets the game state, so 1234 and 110 after loading can only come from slot 2.
		GameManager.Instance.Init();
		run.Do("call Title_Main.OnClick_LoadGame", "wait 1", "text");
		var entries = All<UI_DataMenuEntry>();
		Assert.False(PlayerRun.Field<Button>(entries[0], "m_LoadButton").interactable);
		Assert.True(PlayerRun.Field<Button>(entries[2], "m_LoadButton").interactable);
		// Map 110 is listed as Town.
		Assert.Contains("m_MapNameTxt: Town", run.Output);
		Assert.Contains("m_CharacterLvTxt: Melee Lv.1", run.Output);
		// In load mode selecting a slot loads it at once, with no dialog as in New Game.
		run.Do("call UI_DataMenuEntry#2.OnClick_Select", "wait 3");
		Assert.Equal(1234, GameManager.Instance.Money);
		Assert.Equal(110, GameManager.Instance.CurrentMapID);
		Assert.Contains("[scene] loaded Game_Map", run.Output);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void DeletingASlotRemovesItsSave()
	{
		using var run = ToTitle();
		SaveSlot(run, 5);
		Assert.True(GameManager.Instance.IsSaveDataExists(5));
		run.Do("call Title_Main.OnClick_NewGame", "wait 1", "call UI_DataMenuEntry#5.OnClick_DeleteData", "call UI_DataMenuPrefab.OnClick_Dialog_OK", "wait 1", "text");
		Assert.False(GameManager.Instance.IsSaveDataExists(5));
		// The closed dialog's question is not seen.
		Assert.DoesNotContain("Delete this data?", run.Output);
		// All twelve entries stay listed after the delete.
		Assert.Equal(12, All<UI_DataMenuEntry>().Length);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void SaveSlotsAreNamedByTwoDigits()
	{
		using var run = ToTitle();
		// Slot numbers are zero-padded to two digits: 3 gives SaveData03 and 11 gives SaveData11.
		Assert.Equal("SaveData03", GameManager.Instance.GetSaveDataName(3));
		Assert.Equal("SaveData11", GameManager.Instance.GetSaveDataName(11));
		// Slot 4 was never saved in this run, so deleting it just leaves it absent.
		GameManager.Instance.DeleteSaveData(4);
		Assert.False(GameManager.Instance.IsSaveDataExists(4));
	}

	[Fact]
	public void NewGameDataComesFromTheTables()
	{
		using var run = ToTitle();
		GameManager game = GameManager.Instance;
		Assert.Equal(100, game.Money);
		Assert.Equal(8, PlayerRun.Field<System.Collections.Generic.List<ItemState>>(game, "m_InventoryList").Count);
		// The equipment array is indexed by role and part, here the melee weapon, which starts as
		// item 1000.
		Assert.Equal(1000, PlayerRun.Field<ItemState[,]>(game, "m_PlayerEquips")[(int)DEFINE.PLAYER_ROLE.MELEE, (int)DEFINE.ITEM_EQUIP_PARTS.WEAPON].item_id);
		Assert.True(game.GetPlayerState().nowHP > 0);
	}

	[Fact]
	public void EndlessModeOnlyPlaysASoundAndQuitEndsTheRun()
	{
		using var run = ToTitle();
		// Output length before the click marks where its log starts, so only the sound it plays is
		// compared.
		int before = run.Output.Length;
		run.Do("call Title_Main.OnClick_EndlessMode", "wait 1");
		Assert.Equal("[audio] play SE0000", run.Output.Substring(before).Trim());
		// After quitting, the host stops running commands; if the quit call already returns false,
		// the wait is never tried.
		Assert.False(Player.Host.Execute("call Title_Main.OnClick_Quit") && Player.Host.Execute("wait 3"));
		Assert.Contains("[quit]", run.Output);
		// The music ends below full volume after quitting.
		Assert.True(BgmVolume() < 1f);
	}
}
