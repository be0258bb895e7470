/*
 * Drives whole play-throughs of the combat rules through PlayerRun scripts and then checks the
 * game's live objects and the run's text output. Each test starts from GameTests.NewGame, feeds
 * commands such as "mouse", "key", "wait", "call", "add", "set" and "text" through Do, and reads
 * state back through GameManager, CharacterManager and Engine.FindObjectsOfType. Assertions read
 * both the objects' fields and strings in run.Output, which collects log lines, "[audio]" lines
 * and text dumps. Most tests end by checking that no "[error]" line was written.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

public class CombatTests
{
	private static GameManager Game { get { return GameManager.Instance; } }

	private static MapCharacter[] Characters(DEFINE.MAPCHAR_TYPE type)
	{
		// Looks up every MapCharacter anew on each call, so characters created since an earlier
		// call are included and destroyed ones are not.
		return Engine.FindObjectsOfType(typeof(MapCharacter)).Cast<MapCharacter>().Where(c => c.CharType == type).ToArray();
	}

	/// <summary>
	/// Summons and minions are PLAYER type too, so the NORMAL subtype picks the character the
	/// player controls; First throws if there is none.
	/// </summary>
	private static MapCharacter Player { get { return Characters(DEFINE.MAPCHAR_TYPE.PLAYER).First(c => c.CharSubType == DEFINE.MAPCHAR_SUBTYPE.NORMAL); } }

	// The story command that creates an enemy, as a scenario row calls it while its scene plays.
	private static PlayerRun CreateEnemy(PlayerRun run, float x, float y, int id)
	{
		// Sets the event label, waits 0.0167 s (one 1/60 s frame) so it is in place before
		// AddCreateEnemy runs, then waits 2 s for the enemy to appear.
		return run.Do("call AdvDirectManager.SetEVLabel CEV0100", "wait 0.0167", "call Game_Adv_Main.AddCreateEnemy " + x + " " + y + " " + id, "wait 2");
	}

	// The pointer over a thing on the map, where it is now.
	private static string Point(Component target)
	{
		// InvariantCulture keeps the decimal point a dot, so x 17.5 is written "17.5" whatever
		// culture the test runs under.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", target.transform.position.x, target.transform.position.y);
	}

	// A new game with a slime, attacked until it dies; each hit is handed to the caller.
	private static PlayerRun KillSlime(System.Action<MapCharacter> hit = null)
	{
		var run = CreateEnemy(GameTests.NewGame(), 20, 20, 100);
		var slime = Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single();
		// At most five attack rounds of point, click and 1.5 s; the loop stops early once the
		// slime's HP reaches 0, and the callback sees the slime after each round.
		for (int i = 0; i < 5 && slime.LocalState.nowHP > 0; i++)
		{
			run.Do(Point(slime), "key Mouse0", "wait 1.5");
			hit?.Invoke(slime);
		}
		return run;
	}

	// A character's HP bar as the character holds it: its background and its fill.
	private static UnityEngine.UI.Image[] HPBar(MapCharacter character)
	{
		var gauge = PlayerRun.Field<GameObject>(character, "HPGaugeCanvas").GetComponent<CharacterHPGauge>();
		// Index 0 is the background and 1 the fill; AssertFullBar and the kill test rely on this
		// order.
		return new[] { PlayerRun.Field<UnityEngine.UI.Image>(gauge, "BG"), PlayerRun.Field<UnityEngine.UI.Image>(gauge, "Fill") };
	}

	// The bar is shown full and sized from the sprite (its height is set with its width).
	private static void AssertFullBar(MapCharacter character)
	{
		var bar = HPBar(character);
		Assert.Equal(1f, bar[1].fillAmount);
		Assert.All(bar, image => Assert.Equal(1f, image.color.a));
		Assert.Equal(3f, bar[0].rectTransform.sizeDelta.y);
	}

	private static int InventoryCount { get { return PlayerRun.Field<List<ItemState>>(Game, "m_InventoryList").Count; } }

	[Fact]
	public void TheStoryCommandAndEachSpawnerCreateEnemiesASpawnerWaitsForItsFlagsAndSpawnersGoWithTheirMap()
	{
		using var run = CreateEnemy(GameTests.NewGame(), 20, 20, 100);
		Assert.Equal(100, Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single().LocalState.id);
		// "#1" addresses the second spawner added; it waits on scenario flag 30, so only the
		// story's enemy and the first spawner's two are expected, giving 3.
		run.Do("add EnemySpawner 25 25", "set EnemySpawner.m_SpawnEnemies_id 100", "set EnemySpawner.m_MinEnemyCount 2", "set EnemySpawner.m_MaxEnemyCount 2",
			"add EnemySpawner 10 10", "set EnemySpawner#1.m_SpawnEnemies_id 102", "set EnemySpawner#1.m_MinEnemyCount 1", "set EnemySpawner#1.m_MaxEnemyCount 1",
			"set EnemySpawner#1.m_ScenarioFlags idx=30,state=true", "wait 2");
		Assert.Equal(3, Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Length);
		Assert.All(Characters(DEFINE.MAPCHAR_TYPE.ENEMY), AssertFullBar);
		run.Do("call GameManager.SetScenarioFlag 30 true", "wait 2");
		// Picks the enemy within 3 units of (10, 10), where the flag-gated spawner stands, once
		// flag 30 is set.
		Assert.Equal(102, Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single(e => Vector2.Distance(e.transform.position, new Vector2(10, 10)) < 3).LocalState.id);
		// The spawned enemies' states are kept on leaving the map, and a respawn forgets them all.
		run.Do("call Game_Map_Main.ExecMapChange 110", "wait 5", "call CharacterManager.EnemyRespawn");
		// After the respawn no enemy state that came from a spawner may remain in the list; the
		// story enemy's spawner_id is DEFAULT_ID and is allowed.
		Assert.DoesNotContain(Game.CharacterStateList, s => s.charType == DEFINE.MAPCHAR_TYPE.ENEMY && s.spawner_id != DEFINE.DEFAULT_ID);
		// Back on the map, only the story's enemy comes again: the placed spawners went with the map.
		run.Do("call Game_Map_Main.ExecMapChange 0", "wait 5");
		Assert.Equal(100, Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single().LocalState.id);
		Assert.Empty(Engine.FindObjectsOfType(typeof(EnemySpawner)));
		// Debug.LogError writes its message with an "[error] " prefix, so this fails if anything
		// logged an error during the run.
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void PointingAtAnEnemyShowsItAndAClickWalksIntoRangeAndHitsIt()
	{
		using var run = CreateEnemy(GameTests.NewGame(), 20, 20, 100);
		var slime = Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single();
		// Hovers for 0.2 s before dumping the UI text, so the enemy panel has been filled with the
		// slime's name.
		run.Do(Point(slime), "wait 0.2", "text");
		Assert.Contains("UI_EnemyParam/CanvasGroup/EnemyName: Slime", run.Output);
		int hp = slime.LocalState.nowHP;
		run.Do("key Mouse0", "wait 1.5", "text");
		// The click made the player walk; within 2.5 units counts as in melee range.
		Assert.True(Vector2.Distance(Player.transform.position, slime.transform.position) < 2.5f);
		Assert.True(slime.LocalState.nowHP < hp);
		Assert.Contains("Enemy_100/ValueCanvas/ValueTextPrefab(Clone)/m_ValueTxt: ", run.Output);
		Assert.Contains("[audio] play SE_Hit", run.Output);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AKillFadesTheEnemyAndGivesExpAndALevelAndDropsAnItem()
	{
		// The bar's fill follows each hit, and the death hides the bar.
		using var run = KillSlime(slime => Assert.Equal((float)slime.LocalState.nowHP / CharacterManager.Instance.GetCharParam_MaxHP(slime.LocalState), HPBar(slime)[1].fillAmount)).Do("wait 1", "text");
		var slime = Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single();
		Assert.Equal(0, slime.LocalState.nowHP);
		Assert.True(slime.CharSprite.color.a < 1f);
		Assert.All(HPBar(slime), image => Assert.Equal(0f, image.color.a));
		Assert.Equal(2, Game.GetPlayerLv(Game.GetPlayerRole()));
		Assert.Equal(1, Game.PlayingState.killEnemyCount);
		Assert.Contains("UI_PlayerLvText/m_Text: 2", run.Output);
		// Carriage returns are stripped so the two-line announcement matches whatever line endings
		// the text was written with.
		Assert.Contains("UI_Announce/baseEntry(Clone)/Text: Level 2 reached\nSkill points +1", run.Output.Replace("\r", ""));
		Assert.Single(Engine.FindObjectsOfType(typeof(MapItem)));
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AClickOnADropPicksItUpUnlessTheInventoryIsFull()
	{
		using var run = KillSlime().Do("wait 1");
		string click = Point((MapItem)Engine.FindObjectsOfType(typeof(MapItem)).Single());
		int count = InventoryCount;
		// Fills the inventory up to 90 entries with item 100, the size the test treats as full, so
		// the first click must leave the drop on the ground.
		for (int i = count; i < 90; i++) Game.AddItemToInventory(ItemManager.Instance.CreateItem(100));
		run.Do(click, "wait 0.2", "text", "key Mouse0", "wait 3");
		Assert.Single(Engine.FindObjectsOfType(typeof(MapItem)));
		while (InventoryCount > count) Game.RemoveItemToInventory(PlayerRun.Field<List<ItemState>>(Game, "m_InventoryList").Last());
		run.Do(click, "wait 0.2", "key Mouse0", "wait 3", "text");
		Assert.Empty(Engine.FindObjectsOfType(typeof(MapItem)));
		Assert.Equal(count + 1, InventoryCount);
		Assert.Contains("[audio] play SE0140", run.Output);
		Assert.Contains("Text: Picked up \"Healing Potion\"", run.Output);
		// The drop's name shows under the pointer, and not once it is picked up.
		Assert.Equal(2, run.Output.Split("ItemName/m_ItemName: Healing Potion").Length);
	}

	[Fact]
	public void AtZeroHpTheGameOverPanelComesAndContinueRespawnsInTown()
	{
		// Enemy 101 is placed next to the player and given 3 s; the test expects the player to be
		// dead by then.
		using var run = CreateEnemy(GameTests.NewGame(), 17, 20, 101).Do("wait 3");
		Assert.Equal(0, Player.LocalState.nowHP);
		Assert.Equal(DEFINE.UI_MODE.GAMEOVER, UIManager.Instance.UIMode);
		Assert.True(Game.IsGameOver);
		run.Do("call UI_GameOverPrefab.OnClick_Continue", "wait 6");
		Assert.Equal(110, Game.CurrentMapID);
		// The cast drops z, so only the x and y of the respawn point are compared.
		Assert.Equal(new Vector2(12.5f, 18.25f), (Vector2)Player.transform.position);
		Assert.Equal(CharacterManager.Instance.GetCharParam_MaxHP(Player.LocalState), Player.LocalState.nowHP);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Theory]
	[InlineData("OnClick_ReturnTitle", "[scene] loaded Title")]
	[InlineData("OnClick_QuitGame", "[quit]")]
	[InlineData("OnClick_ViewHEV", "[adv] CEV0011")]
	public void TheGameOverPanelsOtherButtons(string button, string seen)
	{
		using var run = CreateEnemy(GameTests.NewGame(), 17, 20, 101).Do("wait 3", "call UI_GameOverPrefab." + button, "wait 8");
		// Only the output after the first play of that voice line is searched; if the line never
		// plays, index 1 does not exist and the test fails.
		Assert.Contains(seen, run.Output.Split("[audio] play cmnv_riru_0320")[1]);
		if (button == "OnClick_ViewHEV") Assert.Equal(8000, Game.CurrentMapID);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheRevivePassiveLeavesOneHp()
	{
		// The passive skill is learned before the enemy is created, so it is in effect when the
		// lethal hit lands.
		using var run = GameTests.NewGame().Do("call GameManager.AddSkillLv 1050 1");
		CreateEnemy(run, 17, 20, 101).Do("wait 3");
		Assert.Equal(1, Player.LocalState.nowHP);
		Assert.False(Game.IsGameOver);
	}

	[Fact]
	public void ASkillWithTooLittleMpIsRefused()
	{
		// CalcNowMP -100 drains the MP so the right-button skill cannot be paid for; SE0190 is the
		// sound expected for the refusal.
		using var run = CreateEnemy(GameTests.NewGame(), 17, 20, 102).Do("call GameManager.SetPlayerState_CmdList Type=SKILL,id=1001 1",
			"call MapCharacter.CalcNowMP -100", "mouse 17 20", "wait 0.2", "key Mouse1", "wait 1");
		Assert.Contains("[audio] play SE0190", run.Output);
		var golem = Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single();
		Assert.Equal(CharacterManager.Instance.GetCharParam_MaxHP(golem.LocalState), golem.LocalState.nowHP);
		// Restoring 100 MP lets the same click go through, and the golem must then take damage.
		run.Do("call MapCharacter.CalcNowMP 100", "key Mouse1", "wait 1");
		Assert.True(golem.LocalState.nowHP < CharacterManager.Instance.GetCharParam_MaxHP(golem.LocalState));
	}

	[Fact]
	public void OnABattleMapASummonComesForItsLifeTimeAndAMinionItemBringsAMinion()
	{
		// Map 200 is the battle map; skill 1051 is learned and bound to command 2, which "key Q"
		// uses while aiming at (18, 20).
		using var run = GameTests.NewGame().Do("call Game_Map_Main.ExecMapChange 200", "wait 5", "call GameManager.AddSkillLv 1051 1",
			"call GameManager.SetPlayerState_CmdList Type=SKILL,id=1051 2", "mouse 18 20", "key Q", "wait 1");
		var summon = Characters(DEFINE.MAPCHAR_TYPE.PLAYER).Single(c => c.CharSubType == DEFINE.MAPCHAR_SUBTYPE.SUMMON_NORMAL);
		Assert.True(summon.LocalState.nowHP > 0);
		AssertFullBar(summon);
		run.Do("wait 6");
		// After its 6 s the summon must be gone, either destroyed or at zero HP.
		Assert.True(summon == null || summon.LocalState.nowHP <= 0);
		Game.AddItemToEquip(ItemManager.Instance.CreateItem(1600), DEFINE.ITEM_EQUIP_PARTS.MINION);
		run.Do("wait 2");
		Assert.Equal(1100, Characters(DEFINE.MAPCHAR_TYPE.PLAYER).Single(c => c.CharSubType == DEFINE.MAPCHAR_SUBTYPE.MINION).LocalState.id);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AWallKeepsASpawnersEnemiesOutAndEndsAShot()
	{
		// A wall across the way, as a map's obstacles stand: x 17 to 18, y 19 to 22.
		using var run = GameTests.NewGame().Do("add MapObstacle 17.5 19.5", "add MapObstacle 17.5 20.5", "add MapObstacle 17.5 21.5",
			"add EnemySpawner 17 20", "set EnemySpawner.m_SpawnEnemies_id 100", "set EnemySpawner.m_Size x=1,y=1", "set EnemySpawner.m_MinEnemyCount 5", "set EnemySpawner.m_MaxEnemyCount 5", "wait 2");
		var wall = new Rect(17f, 19f, 1f, 3f);
		Assert.Equal(5, Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Length);
		// Rect.Contains reads only x and y, so no enemy may stand inside the wall's footprint.
		Assert.DoesNotContain(Characters(DEFINE.MAPCHAR_TYPE.ENEMY), e => wall.Contains(e.transform.position));
		// The caster's magic shot on the right button, at a slime beyond the wall.
		Game.ExecCostumeChange(2);
		run.Do("call GameManager.SetPlayerState_CmdList Type=SKILL,id=2001 1");
		var slime = Characters(DEFINE.MAPCHAR_TYPE.ENEMY).OrderBy(e => e.transform.position.x).Last();
		int hp = slime.LocalState.nowHP;
		// 0.05 s after the click the shot exists; 0.3 s later it must be gone with the slime's HP
		// unchanged, so the wall ended it.
		run.Do(Point(slime), "key Mouse1", "wait 0.05");
		Assert.NotNull(Object.FindObjectOfType<SkillObject>());
		run.Do("wait 0.3");
		Assert.Null(Object.FindObjectOfType<SkillObject>());
		Assert.Equal(hp, slime.LocalState.nowHP);
	}

	[Fact]
	public void AMinionShootsAnEnemyWithTheSkillAnAmuletsAffixGivesIt()
	{
		using var run = GameTests.NewGame().Do("call Game_Map_Main.ExecMapChange 200", "wait 5");
		var amulet = ItemManager.Instance.CreateItem(1500);
		amulet.affixList = ItemManager.Instance.CreateAffixList(1500, 1, DEFINE.ITEM_RARITY.MAGIC);
		Game.AddItemToEquip(amulet, DEFINE.ITEM_EQUIP_PARTS.AMULET);
		Game.AddItemToEquip(ItemManager.Instance.CreateItem(1600), DEFINE.ITEM_EQUIP_PARTS.MINION);
		// Do returns the same run, so the 2 s wait lets the minion appear before the golem is
		// created at (15, 23).
		CreateEnemy(run.Do("wait 2"), 15, 23, 102).Do("wait 3", "text");
		var golem = Characters(DEFINE.MAPCHAR_TYPE.ENEMY).Single();
		Assert.True(golem.LocalState.nowHP < CharacterManager.Instance.GetCharParam_MaxHP(golem.LocalState));
		Assert.Contains("Enemy_102/ValueCanvas/ValueTextPrefab(Clone)/m_ValueTxt: ", run.Output);
	}

	[Fact]
	public void HitsWearTheWeaponAndABrokenOneIsShown()
	{
		using var run = CreateEnemy(GameTests.NewGame(), 17, 20, 102);
		var weapon = Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON);
		// Durability is set to 1 and the state equipped again, so a single wearing hit should
		// break the weapon.
		weapon.nowDurability = 1;
		Game.AddItemToEquip(weapon, DEFINE.ITEM_EQUIP_PARTS.WEAPON);
		// Up to 80 one-second attack rounds on the golem at (17, 20), stopping once durability
		// reaches 0.
		for (int i = 0; i < 80 && Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON).nowDurability > 0; i++) run.Do("mouse 17 20", "key Mouse0", "wait 1");
		run.Do("wait 0.5", "text");
		Assert.Equal(0, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON).nowDurability);
		Assert.True(GameObject.Find("Broken_WEAPON").activeSelf);
		Assert.Contains("Text: The equipment \"Melee Weapon\" broke.", run.Output);
	}
}
