/*
 * Runs scenes through PlayerRun with typed commands, then checks three things: the captured log,
 * live objects found by Engine.FindObjectsOfType, and private fields read by reflection. The
 * gallery tests check which entries of each list can be clicked, the saved GalleryData file and
 * the way back to Title. The ending tests check the staff roll, the difficulty announcement for
 * each difficulty and language, and what the cleared save offers. The Test_ scenes and
 * Game_MapTest are checked for how they answer keys, the mouse and the wheel, and each run's
 * folder is deleted by its using.
 */
using System.IO;
using System.Linq;
using Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
	private static T[] All<T>() { return Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	private static T Field<T>(object target, string name) { return PlayerRun.Field<T>(target, name); }

	// Title with what the game had unlocked, then the gallery.
	private static PlayerRun ToGallery(params string[] unlocks)
	{
		return new PlayerRun().Boot().Do("wait 8").Do(unlocks).Do("call Title_Main.OnClick_Gallery", "wait 3");
	}

	// Whether each entry of a list can be clicked, in the table's order.
	private static bool[] Unlocked(DEFINE.GALLERY_MODE mode)
	{
		// Pictures and replays share the GalleryEntry type, so entries are filtered by their
		// private entryMode and reported by their button's interactable flag; the tests below
		// expect five values per list.
		return All<GalleryEntry>().Where(e => Field<DEFINE.GALLERY_MODE>(e, "entryMode") == mode).Select(e => Field<Button>(e, "button").interactable).ToArray();
	}

	// Skips the staff roll, then the hold after it.
	private static readonly string[] SkipStaffRoll = { "key Mouse0", "wait 0.1", "key Mouse0" };

	[Fact]
	public void TheGalleryFromTitleListsBothTablesReplaysAnUnlockedSceneAndReturnsToTitle()
	{
		// The entries alternate between the lists: even ones are pictures, odd ones scene replays.
		using var run = ToGallery("call GalleryManager.UnlockReplay 0");
		// Before any entry is clicked, the log must show Game_Adv loaded right after Gallery, and
		// BGM2000 must be the current track; carriage returns are dropped so the check holds with
		// either line ending.
		Assert.Contains("[scene] loaded Gallery\n[scene] loaded Game_Adv", run.Output.Replace("\r", ""));
		Assert.Equal("BGM2000", Field<string>(AudioManager.Instance, "m_BGMName"));
		Assert.Equal(new[] { false, false, false, false, false }, Unlocked(DEFINE.GALLERY_MODE.CG_VIEW));
		// UnlockReplay 0 opens only the first replay, and no picture is open.
		Assert.Equal(new[] { true, false, false, false, false }, Unlocked(DEFINE.GALLERY_MODE.SCENE_REPLAY));
		// GalleryEntry#1 is the first replay entry. Text is printed once while it is hovered and
		// once after leaving, so the single matching line below proves the second print no longer
		// shows the description.
		run.Do("call GalleryEntry#1.OnPointerEnter", "text", "call GalleryEntry#1.OnPointerExit", "text", "call GalleryEntry#1.OnClick", "call Game_Adv_Main.PlayBGM BGM0300 0", "wait 2");
		Assert.Single(run.Output.Split('\n'), line => line.StartsWith("GalleryDescription/canvasGrp/descriptionText: Scene 0"));
		// After the replay, HEV0000 runs, then the BGM0300 started during it stops and BGM2000
		// plays again, in that order.
		Assert.Contains("[adv] HEV0000\n[audio] stop BGM0300\n[audio] play BGM2000", run.Output.Replace("\r", ""));
		var main = Object.FindObjectOfType<Gallery_Main>();
		// Mode button #0 switches to pictures: the picture list's canvas is fully shown and the
		// replay list's canvas is hidden.
		run.Do("call GalleryModeChange#0.OnClick_ModeChange", "wait 0.1");
		Assert.Equal(DEFINE.GALLERY_MODE.CG_VIEW, main.Mode);
		Assert.Equal(1f, Field<UI_Gallery>(main, "UI_CGView").GetComponent<CanvasGroup>().alpha);
		Assert.Equal(0f, Field<UI_Gallery>(main, "UI_SceneReplay").GetComponent<CanvasGroup>().alpha);
		run.Do("call Gallery_Main.OnClickReturn", "wait 2");
		// Only the log after HEV0000 is searched, so the Title load at boot cannot satisfy this
		// check.
		Assert.Contains("[scene] loaded Title", run.Output.Split("HEV0000")[1]);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ALockedEntryIsDarkAndCannotBeClickedEvenWhenSavedUnlockedOutsideTheTrial()
	{
		using var run = ToGallery("call GalleryManager.UnlockCGView 2", "call GalleryManager.UnlockCGView 21");
		// With pictures 0, 2, 20, 21 and 24 in the list, unlocking 2 opens index 1, while 21 stays
		// locked though it was unlocked the same way.
		Assert.Equal(new[] { false, true, false, false, false }, Unlocked(DEFINE.GALLERY_MODE.CG_VIEW));
		var locked = All<GalleryEntry>().Where(e => Field<DEFINE.GALLERY_MODE>(e, "entryMode") == DEFINE.GALLERY_MODE.CG_VIEW).ElementAt(3);
		// Entry 3 is picture 21, and its image is tinted black at alpha 160 of 255.
		Assert.Equal((Color)new Color32(0, 0, 0, 160), locked.GetComponent<Image>().color);
	}

	[Fact]
	public void ASaveWithAClearedDifficultyUnlocksTheClearBonusOnEntryAndSavesIt()
	{
		using var run = new PlayerRun().Boot().Do("wait 8");
		GameManager.Instance.ClearedGameDiff[1] = true;
		new GameObject("Camera_MiniMap");
		// The save is made with a cleared difficulty at index 1 and a GameObject named
		// Camera_MiniMap in the scene, then the gallery is opened.
		run.Do("call GameManager.ExecSave 3", "wait 0.5", "call Title_Main.OnClick_Gallery", "wait 3");
		// Pictures 0, 2, 20, 21, 24 and replays 0, 4, 36, 37, 40: the trial keeps 21 and 37 locked.
		Assert.Equal(new[] { false, false, true, false, true }, Unlocked(DEFINE.GALLERY_MODE.CG_VIEW));
		Assert.Equal(new[] { false, false, true, false, true }, Unlocked(DEFINE.GALLERY_MODE.SCENE_REPLAY));
		// Replay 37 is stored unlocked in the GalleryData JSON under Gallery.replayList, though
		// the list above shows it locked.
		var saved = JObject.Parse(File.ReadAllText(Path.Combine(run.DataPath, "GalleryData")))["Gallery"]["replayList"];
		Assert.True((bool)saved.Single(r => (int)r["id"] == 37)["isUnlocked"]);
	}

	[Fact]
	public void TheStoryEndingRollsTheStaffAnnouncesNightmareAndTheClearedSaveOffersIt()
	{
		using var run = GameTests.NewGame().Do("call Game_Adv_Main.SetScenarioFlag 120 true", "call Game_Adv_Main.ChangeToEnding", "wait 6");
		Assert.Contains("[scene] loaded Ending", run.Output);
		Assert.Contains("[audio] play BGM1900", run.Output);
		// Six seconds after the Ending loads, the staff roll has moved above height 0.
		Assert.True(Field<GameObject>(Object.FindObjectOfType<Ending_Main>(), "staffRollParent").transform.localPosition.y > 0f);
		// A click during the roll and then ten seconds lead to the announcement that text prints.
		run.Do("key Mouse0", "wait 10", "text");
		Assert.Contains("UnlockNewDiffParent/UnlockDiffTitle: New difficulty unlocked: Nightmare", run.Output);
		// Back at Title, the save in slot 0 is loaded and confirmed; the third difficulty entry
		// must then be clickable.
		run.Do("wait 8", "call Title_Main.OnClick_LoadGame", "wait 1", "call UI_DataMenuEntry#0.OnClick_Select", "call UI_DataMenuPrefab.OnClick_Dialog_OK", "wait 1");
		Assert.True(Field<Button>(All<DiffMenuEntry>()[2], "button").interactable);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ANightmareClearAnnouncesHellInTheLanguageAndAHellClearAnnouncesNothing()
	{
		// Booting straight into Ending with NIGHTMARE and JP set shows the announcement in
		// Japanese, and Title is not loaded while it is up.
		using var run = new PlayerRun().Boot("Ending").Do("set GameManager.GameDiff NIGHTMARE", "set ConfigManager.Language JP", "wait 3").Do(SkipStaffRoll).Do("wait 2", "text");
		Assert.Contains("UnlockDiffTitle: 新しい難易度「ヘル」が解放されました", run.Output);
		Assert.DoesNotContain("[scene] loaded Title", run.Output);
		// After a HELL clear, the skipped roll leads to Title within three seconds and no unlock
		// title is printed.
		using var hell = new PlayerRun().Boot("Ending").Do("set GameManager.GameDiff HELL", "wait 3").Do(SkipStaffRoll).Do("wait 3");
		Assert.Contains("[scene] loaded Title", hell.Output);
		Assert.DoesNotContain("UnlockDiffTitle", hell.Output);
	}

	[Fact]
	public void TestAdvMovesThroughItsLabelsAndPlaysOneWhereMapOnlyCommandsDoNothing()
	{
		// The player, loaded at its state's place, has moved by the time setup ends; entering GAME_MAIN loads it no second time.
		using var run = new PlayerRun().Boot("Test_Adv");
		var state = GameManager.Instance.GetPlayerState();
		state.pos_x = state.pos_y = 5f;
		GameManager.Instance.SetPlayerState(state);
		var main = All<Test_Adv_Main>().Single();
		while (!Field<bool>(main, "m_IsEndSetup")) Engine.Step();
		// Setup has ended with the player loaded from the state at 5,5; it is moved to 3,3 before
		// the next step, which enters GAME_MAIN.
		var player = Field<MapCharacter>(main, "m_Player").transform;
		player.position = new Vector3(3f, 3f, 0f);
		Engine.Step();
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, GameManager.Instance.GetGameStep());
		Assert.True(Vector3.Distance(new Vector3(3f, 3f, 0f), player.position) < 0.1f);
		// Up and then Left bring the debug index to 2, and Return plays HEV0100. ChangeToEnding
		// then loads no Ending and leaves the step at GAME_MAIN.
		run.Do("wait 2", "key UpArrow", "wait 0.1", "key LeftArrow", "wait 0.1", "text", "key Return", "wait 2",
			"call Game_Adv_Main.ChangeToEnding", "wait 3");
		Assert.Contains("[scene] loaded Game_Adv", run.Output);
		Assert.Contains("m_DebugText: CurrentIndex: 2", run.Output);
		Assert.Contains("[adv] HEV0100", run.Output);
		Assert.DoesNotContain("Ending", run.Output);
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, GameManager.Instance.GetGameStep());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TestBattleEffectPlaysThePickedRowAtTheCursorAndDeleteRemovesIt()
	{
		// LeftArrow picks the row, the mouse is put at 1,2, and Return plays the effect, which
		// must then stand at 1,2.
		using var run = new PlayerRun().Boot("Test_BattleEffect").Do("wait 0.5", "key LeftArrow", "mouse 1 2", "key Return", "wait 0.2", "text");
		Assert.Contains("Effect_Name: Spark", run.Output);
		var effect = All<BattleEffect>().Single();
		Assert.Equal("Spark", effect.name);
		Assert.True(Vector2.Distance(new Vector2(1f, 2f), effect.transform.position) < 0.01f);
		run.Do("key Delete", "wait 0.1");
		Assert.Empty(All<BattleEffect>());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TestCharacterViewerZoomsWithTheWheelAndPansWithWasd()
	{
		using var run = new PlayerRun().Boot("Test_CharacterViewer").Do("wait 0.1", "scroll 1", "hold W 0.5", "hold A 0.5");
		// One wheel notch up gives size 5.1, and half a second each of W and A leaves the camera
		// at -3,3.
		Assert.Equal(5.1f, Camera.main.orthographicSize, 3);
		Assert.True(Vector2.Distance(new Vector2(-3f, 3f), Camera.main.transform.position) < 0.01f);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TestMapViewerLoadsTheMapsInTurnAndMovesTheCamera()
	{
		// Up from the first row goes round to the last.
		using var run = new PlayerRun().Boot("Test_MapViewer").Do("wait 0.5", "key UpArrow", "wait 0.5", "scroll -1");
		var viewer = Object.FindObjectOfType<Test_MapViewer_Main>();
		// After Up, Map8000 is the only child of mapParent and the light is off; one notch down
		// gives size 4.9.
		Assert.Equal("Map8000", Field<GameObject>(viewer, "mapParent").transform.Cast<Transform>().Single().name);
		Assert.Equal(0f, Field<Light>(viewer, "camLight").intensity);
		Assert.Equal(4.9f, Camera.main.orthographicSize, 3);
		run.Do("hold LeftShift+D 0.1", "wait 1", "key Return");
		// Shift and D move the camera past x 0.9, and the x read after Return must not change over
		// the next second.
		float x = Camera.main.transform.position.x;
		run.Do("wait 1");
		Assert.True(x > 0.9f);
		Assert.Equal(x, Camera.main.transform.position.x);
		// The ruins before it have their lights on and a camera child.
		run.Do("key UpArrow", "wait 0.5");
		Assert.Equal(4f, Field<Light>(viewer, "camLight").intensity);
		Assert.Equal("CameraLight", Camera.main.transform.Cast<Transform>().Single().name);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void GameMapTestWaitsForAMapLoadThatNothingInTheSceneEnds()
	{
		// After a click held at 3,3, the map is still loading, the step is still GAME_INIT, and
		// the player has not left the origin.
		using var run = new PlayerRun().Boot("Game_MapTest").Do("wait 3", "mouse 3 3", "hold Mouse0 1");
		Assert.True(GameManager.Instance.IsNowMapLoading());
		Assert.Equal(DEFINE.GAME_STEP.GAME_INIT, GameManager.Instance.GetGameStep());
		Assert.Equal(Vector3.zero, Object.FindObjectOfType<Game_MapTest_Main>().m_Player.transform.position);
		Assert.DoesNotContain("[error]", run.Output);
	}
}
