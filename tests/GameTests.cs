/*
 * Drives whole game sessions through PlayerRun command strings, then checks the game's singletons,
 * scene objects, the run's text output and the save files on disk. NewGame chains a boot, the
 * title menu, a save-slot choice and difficulty entry 0, and returns the run so each test keeps
 * chaining Do calls; MapObjectTests reuses it and AssertArrivedNear. Each assertion reads state
 * between Do calls, so it sees the game as the preceding commands and waits left it. Save checks
 * parse the slot keys out of SaveFile.es3 under the run's DataPath.
 */
using System.IO;
using System.Linq;
using Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	// New game on a slot, Easy, as typed on Title; the map is ready after the wait.
	public static PlayerRun NewGame(int slot = 0)
	{
		// The slot picks the data-menu entry by index, so NewGame(2) clicks UI_DataMenuEntry#2 and
		// its save shows up under the key SaveData02, as the autosave test checks.
		return new PlayerRun().Boot().Do("wait 8", "call Title_Main.OnClick_NewGame", "wait 1", "call UI_DataMenuEntry#" + slot + ".OnClick_Select",
			"call UI_DataMenuPrefab.OnClick_Dialog_OK", "call DiffMenuParent.OnClick_Entry 0", "call DiffMenuParent.OnClick_Dialog_OK", "wait 10");
	}

	/// <summary>
	/// Read from GameManager.Instance on each access rather than cached, so it follows the manager
	/// across map changes and returns to title.
	/// </summary>
	private static GameManager Game { get { return GameManager.Instance; } }

	/// <summary>
	/// The position as the game's player state records it, not a transform; tests compare it
	/// exactly with points such as the spawn (15.5, 20).
	/// </summary>
	private static Vector2 PlayerPos { get { var state = Game.GetPlayerState(); return new Vector2(state.pos_x, state.pos_y); } }

	// A walk ends where the game stops it: within half a unit of the clicked point on both axes.
	internal static void AssertArrivedNear(Vector2 target, Vector2 pos)
	{
		// Assert.InRange is inclusive, so for a target of (20, 22) any x from 19.5 to 20.5 and any
		// y from 21.5 to 22.5 pass.
		Assert.InRange(pos.x, target.x - 0.5f, target.x + 0.5f);
		Assert.InRange(pos.y, target.y - 0.5f, target.y + 0.5f);
	}

	private static JObject SaveFile(PlayerRun run, string name = "SaveFile.es3")
	{
		// The file name defaults to the main save; the gallery test passes GalleryData instead.
		string path = Path.Combine(run.DataPath, name);
		// A missing file yields an empty object, so an indexer such as ["SaveData00"] returns null
		// and Assert.Null can show nothing was saved.
		return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
	}

	[Fact]
	public void NewGameLoadsTheMapWithItsUiAndStoryScenesAndShowsTheHud()
	{
		using var run = NewGame().Do("text");
		// Carriage returns are stripped so the three scene lines match as one block, in this
		// order, whatever line endings the output uses.
		Assert.Contains("[scene] loaded Game_Map\n[scene] loaded Game_UI\n[scene] loaded Game_Adv", run.Output.Replace("\r", ""));
		Assert.Contains("[audio] play BGM0100", run.Output);
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Assert.Equal(0, Game.CurrentMapID);
		Assert.Equal(new Vector2(15.5f, 20f), PlayerPos);
		Assert.Contains("UI_PlayerGauge_0/Text: 108 / 108", run.Output);
		Assert.Contains("UI_Minimap/m_MapNameTxt: Starting Point", run.Output);
		Assert.Contains("UI_PlayerLvText/m_Text: 1", run.Output);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AClickOnTheMapWalksThePlayerThereAndClearsTheFogButAClickOnTheUiDoesNot()
	{
		// The pointer rests on the inventory menu button, so this click belongs to the UI and the
		// player must stay on the spawn point.
		using var run = NewGame().Do("call UI_Menu_Inventory.OnPointerEnter", "key Mouse0", "wait 2");
		Assert.Equal(new Vector2(15.5f, 20f), PlayerPos);
		run.Do("mouse 20 22", "key Mouse0", "wait 3");
		AssertArrivedNear(new Vector2(20f, 22f), PlayerPos);
		// A straight line from (15.5, 20) to (20, 22) is about 4.9 units, so more than 4 shows the
		// walk was counted.
		Assert.True(Game.PlayingState.moveDistance > 4f);
		var fog = Object.FindObjectOfType<FoW.FogOfWar>();
		// The fog is 40 cells a side around the map's centre (20, 15): world (20, 22) is cell (20, 27).
		Assert.Equal(0, fog.fogValues[27 * 40 + 20]);
		// Index 1599 is the last cell, far from the walk, and stays fully fogged at 255.
		Assert.Equal(255, fog.fogValues[40 * 40 - 1]);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AWalkGoesAroundAnObstacleAndAClickInsideItEndsBesideIt()
	{
		// A wall across the way, as a map's obstacles stand: x 17 to 18, y 19 to 22.
		using var run = NewGame().Do("add MapObstacle 17.5 19.5", "add MapObstacle 17.5 20.5", "add MapObstacle 17.5 21.5", "mouse 20 20.5", "key Mouse0");
		// Rect takes x, y, width, height: it spans x 17 to 18 and y 19 to 22, the block the three
		// obstacles at x 17.5 cover.
		var wall = new Rect(17f, 19f, 1f, 3f);
		// Sixty steps of 0.05 make three seconds; the position is checked after every step, so a
		// path through the wall fails even if the walk ends at the right point.
		for (int i = 0; i < 60; i++)
		{
			run.Do("wait 0.05");
			Assert.False(wall.Contains(PlayerPos));
		}
		AssertArrivedNear(new Vector2(20f, 20.5f), PlayerPos);
		// This point lies inside the wall, so the walk must stop outside the rect yet within about
		// one unit of the point; the extra 0.01 absorbs float error.
		run.Do("mouse 17.5 20.5", "key Mouse0", "wait 2");
		Assert.False(wall.Contains(PlayerPos));
		Assert.True(Vector2.Distance(new Vector2(17.5f, 20.5f), PlayerPos) <= 1.01f);
	}

	[Fact]
	public void SpaceAndTheDashButtonToggleDashModeAndAWalkGoesAtItsSpeed()
	{
		using var run = NewGame();
		// The starting mode is read, not assumed, so the toggles are checked relative to it.
		bool dash = Game.IsDashMode;
		run.Do("mouse 25 20", "key Mouse0", "wait 1");
		float dashWalk = Game.PlayingState.moveDistance;
		run.Do("key Space", "wait 0.2");
		Assert.Equal(!dash, Game.IsDashMode);
		// The running total is kept so the second walk's distance is the difference.
		float walked = Game.PlayingState.moveDistance;
		run.Do("mouse 10 20", "key Mouse0", "wait 1");
		// MapCharacter's speeds for a second, 5 units in dash mode and 3.75 walking (the first walk waits
		// for its search); the game counts nine tenths of the way.
		Assert.InRange(dashWalk, 3.9f, 4.6f);
		// Worked: 5 * 0.9 = 4.5 lies in 3.9 to 4.6, and 3.75 * 0.9 = 3.375 lies in 2.9 to 3.5.
		Assert.InRange(Game.PlayingState.moveDistance - walked, 2.9f, 3.5f);
		run.Do("call UI_Menu_DashMode.ClickButton", "wait 0.2");
		Assert.Equal(dash, Game.IsDashMode);
		// The key press and the button click each play SE0020, so splitting on it gives three
		// pieces, two occurrences.
		Assert.Equal(2, run.Output.Split("[audio] play SE0020").Length - 1);
	}

	[Fact]
	public void ReturnToTownCastsThenLoadsTheTownAndSavesAPortalButTheTownRefusesIt()
	{
		// Before flag 26 is set, the return key leaves the player on map 0.
		using var run = NewGame().Do("key T", "wait 4");
		Assert.Equal(0, Game.CurrentMapID);
		run.Do("call GameManager.SetScenarioFlag 26 true", "mouse 20 22", "key Mouse0", "wait 3");
		Vector2 walked = PlayerPos;
		run.Do("key T", "wait 8");
		Assert.Contains("[audio] play SE0130", run.Output);
		Assert.Equal(110, Game.CurrentMapID);
		Assert.Equal(new Vector2(22f, 18f), PlayerPos);
		// The portal records the map and the position where the cast began, here the end of the
		// walk.
		Assert.Equal(0, Game.SavedPortalMapID);
		Assert.Equal(walked, Game.SavedPortalMapPos);
		// A press in town changes neither map nor position and plays a voice line instead.
		run.Do("key T", "wait 4");
		Assert.Contains("[audio] play cmnv_riru_038", run.Output);
		Assert.Equal(110, Game.CurrentMapID);
		Assert.Equal(new Vector2(22f, 18f), PlayerPos);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheCastBarShowsWhileTheReturnIsCastAndTheTownsPortalNamedAfterTheMapLeadsBackToWhereItBegan()
	{
		using var run = NewGame().Do("call GameManager.SetScenarioFlag 26 true", "mouse 20 22", "key Mouse0", "wait 3", "key T", "wait 1");
		Vector2 cast = PlayerPos;
		// The cast component's private m_Fill image is read through PlayerRun.Field; one second
		// into the cast it is enabled.
		var bar = PlayerRun.Field<UnityEngine.UI.Image>(Object.FindObjectOfType<CharacterCastReturnTown>(), "m_Fill");
		Assert.True(bar.enabled);
		// Seven more seconds finish the cast and load the town; the pointer then rests on the
		// portal NPC at (22, 19), so the text dump prints its name plate.
		run.Do("wait 7", "mouse 22 19", "wait 0.2", "text");
		Assert.False(bar.enabled);
		Assert.Equal(110, Game.CurrentMapID);
		Assert.Contains("Characters/NPC_502/CharacterName/CharNameTxt: Starting Point", run.Output);
		// Clicking the portal brings the player back to map 0 at the exact cast position.
		run.Do("key Mouse0", "wait 6");
		Assert.Equal(0, Game.CurrentMapID);
		Assert.Equal(cast, PlayerPos);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AMapChangeKeepsTheFogAndLoadsTheNewMapWithItsBgm()
	{
		using var run = NewGame().Do("call Game_Map_Main.ExecMapChange 110", "wait 5");
		Assert.Equal(110, Game.CurrentMapID);
		// No portal is saved in a new game, so the town has none.
		Assert.Null(Object.FindObjectOfType<MapPortal>());
		Assert.Contains("[audio] play BGM0110", run.Output);
		// Map 0's fog state is still in the list after the player leaves it.
		Assert.Contains(Game.MapFogStateList, fog => fog.map_id == 0);
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheRuinsSetTheCharacterLightsAndTheDirectionalLightFromTheirRowAndTheMapViewGreysIt()
	{
		using var run = NewGame().Do("call Game_Map_Main.ExecMapChange 300", "wait 5", "call AdvDirectManager.SetEVLabel CEV0100", "wait 0.0167",
			"call Game_Adv_Main.AddCreateEnemy 18 15 100", "wait 2");
		// ToDictionary throws on a duplicate key, so at most one light per character type may
		// exist here.
		var lights = Engine.FindObjectsOfType(typeof(CharacterPointLight)).Cast<CharacterPointLight>().ToDictionary(l => l.GetComponentInParent<MapCharacter>().CharType, l => l.GetComponent<Light>());
		var sun = Object.FindObjectOfType<MapDirectionalLight>().GetComponent<Light>();
		// Data_Map 300: the player's light 8 and 4 at depth -1, an enemy's a quarter; the directional light 0.3, (160, 160, 200).
		Assert.Equal((8f, 4f, -1f), (lights[DEFINE.MAPCHAR_TYPE.PLAYER].range, lights[DEFINE.MAPCHAR_TYPE.PLAYER].intensity, lights[DEFINE.MAPCHAR_TYPE.PLAYER].transform.position.z));
		// A quarter of the player's values: 8 / 4 = 2 range and 4 / 4 = 1 intensity.
		Assert.Equal((2f, 1f), (lights[DEFINE.MAPCHAR_TYPE.ENEMY].range, lights[DEFINE.MAPCHAR_TYPE.ENEMY].intensity));
		Assert.Equal((0.3f, (Color)new Color32(160, 160, 200, 255)), (sun.intensity, sun.color));
		// The map view sets intensity 1 and grey (160, 160, 160); the next M press closes it
		// before the map change.
		run.Do("key M", "wait 0.5");
		Assert.Equal((1f, (Color)new Color32(160, 160, 160, 255)), (sun.intensity, sun.color));
		// The directional light takes a map's row when a story starts there.
		run.Do("key M", "wait 0.5", "call Game_Map_Main.ExecMapChange 0", "wait 5", "call AdvDirectManager.SetEVLabel CEV0100", "wait 1");
		// On map 0 the light ends full white at intensity 1, and the player's light has range 0.
		Assert.Equal((1f, Color.white, 0f), (sun.intensity, sun.color, lights[DEFINE.MAPCHAR_TYPE.PLAYER].range));
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheAutosaveAndThePauseMenuSaveTheSlot()
	{
		// After 61 seconds in slot 2 its key SaveData02 exists without any menu action.
		using var run = NewGame(2).Do("wait 61");
		Assert.NotNull(SaveFile(run)["SaveData02"]);
		// The file is deleted so the second check sees only what the return to title writes.
		File.Delete(Path.Combine(run.DataPath, "SaveFile.es3"));
		run.Do("key O", "wait 1", "call UI_PauseMenu.OnClick_ReturnTitle", "call UI_PauseMenu.OnClick_Dialog_OK", "wait 5");
		Assert.NotNull(SaveFile(run)["SaveData02"]);
		Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void QuittingFromThePauseMenuOrClosingTheWindowSavesFirst()
	{
		using var run = NewGame(3).Do("key O", "wait 1", "call UI_PauseMenu.OnClick_QuitGame", "call UI_PauseMenu.OnClick_Dialog_OK", "wait 5");
		Assert.Contains("[quit]", run.Output);
		Assert.NotNull(SaveFile(run)["SaveData03"]);
		// Closing the window is the quit command; like the menu quit, it must print [quit] and
		// leave its slot's key.
		using var closed = NewGame(4).Do("quit");
		Assert.Contains("[quit]", closed.Output);
		Assert.NotNull(SaveFile(closed)["SaveData04"]);
	}

	[Fact]
	public void OnAMapThatForbidsSavingThePauseDialogSaysSoAndNothingIsSaved()
	{
		// Map 200 forbids saving; the dialog's message text is read before confirming.
		using var run = NewGame().Do("call Game_Map_Main.ExecMapChange 200", "wait 5", "key O", "wait 1", "call UI_PauseMenu.OnClick_ReturnTitle", "wait 0.5", "text");
		Assert.Contains("m_DialogMsg: Return to the title screen?", run.Output);
		run.Do("call UI_PauseMenu.OnClick_Dialog_OK", "wait 5");
		// Only output after the first BGM0200 is searched, so the title load must follow map 200's
		// music; if BGM0200 is absent, index 1 throws.
		Assert.Contains("[scene] loaded Title", run.Output.Split("BGM0200")[1]);
		// Slot 0 has no key; a missing file would also give null through SaveFile.
		Assert.Null(SaveFile(run)["SaveData00"]);
	}

	[Fact]
	public void ALoadedSaveStartsAtTheSavedMapAndPositionWithTheSavedMoney()
	{
		using var run = NewGame(1).Do("mouse 20 22", "key Mouse0", "wait 3", "call Game_Map_Main.ExecMapChange 110", "wait 5", "mouse 18 16", "key Mouse0", "wait 3");
		Vector2 saved = PlayerPos;
		// The town walk must have moved the player away from the first walk's point, so a match
		// after loading can't come from that.
		Assert.NotEqual(new Vector2(20f, 22f), saved);
		// Money is set straight on the manager, so the loaded slot must carry 250.
		Game.Money = 250;
		run.Do("key O", "wait 1", "call UI_PauseMenu.OnClick_ReturnTitle", "call UI_PauseMenu.OnClick_Dialog_OK", "wait 5",
			"call Title_Main.OnClick_LoadGame", "wait 1", "text");
		// The load menu names the slot's map, Town, before the slot is chosen.
		Assert.Contains("m_MapNameTxt: Town", run.Output);
		run.Do("call UI_DataMenuEntry#1.OnClick_Select", "wait 10");
		Assert.Equal(110, Game.CurrentMapID);
		Assert.Equal(saved, PlayerPos);
		Assert.Equal(250, Game.Money);
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ASaveWithATrialCutOffFlagQuitsWhenItsMapLoads()
	{
		// Flag 54 is set before returning to title, so it goes into the slot; the return itself
		// must not quit.
		using var run = NewGame(1).Do("call GameManager.SetScenarioFlag 54 true", "key O", "wait 1", "call UI_PauseMenu.OnClick_ReturnTitle",
			"call UI_PauseMenu.OnClick_Dialog_OK", "wait 5");
		Assert.DoesNotContain("[quit]", run.Output);
		run.Do("call Title_Main.OnClick_LoadGame", "wait 1", "call UI_DataMenuEntry#1.OnClick_Select", "wait 10");
		Assert.Contains("[quit]", run.Output);
	}

	[Fact]
	public void AStoryLabelPlaysInGameAdvUnlocksItsGalleryEntryAndReturnsToTheGame()
	{
		using var run = NewGame().Do("call AdvDirectManager.SetEVLabel HEV0000", "wait 1");
		Assert.Contains("[adv] HEV0000", run.Output);
		// Replay 0 unlocks, and the gallery file holds at least one property; an absent file would
		// give an empty object and fail.
		Assert.True(GalleryManager.Instance.IsUnlockReplay(0));
		Assert.NotNull(SaveFile(run, "GalleryData").Properties().FirstOrDefault());
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		// After the scene the label reads NONE again.
		Assert.Equal("NONE", AdvDirectManager.Instance.GetEVLabel());
	}
}
