/*
 * Places map objects and opens NPC menus through PlayerRun commands on top of GameTests.NewGame,
 * then checks money, inventory, storage, equipment, quests, flags, scene objects and the run's
 * output. Menu and Merchant build the strings that configure an NPCSpawner, Open runs a menu
 * straight through UIManager.ExecNPCMenu, and Click points at an item slot and presses a key. Slot
 * numbers follow one layout, equipment first, then the inventory, then storage, so each test
 * derives its slot index from item counts. Every test ends with Clean, which refuses any [error]
 * or [host] line.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MapObjectTests
{
	/// <summary>
	/// Read from GameManager.Instance on each access, like the property in GameTests.
	/// </summary>
	private static GameManager Game { get { return GameManager.Instance; } }

	/// <summary>
	/// Read from UIManager.Instance on each access.
	/// </summary>
	private static UIManager UI { get { return UIManager.Instance; } }

	/// <summary>
	/// Item ids of the category NONE inventory list, in list order; tests check membership, length
	/// and the last entry.
	/// </summary>
	private static int[] Inventory { get { return Game.GetInventoryList(DEFINE.ITEM_CATEGORY.NONE).Select(i => i.item_id).ToArray(); } }

	// An NPC's menu as a map prefab holds it: its text, type and story label.
	private static string Menu(int text, DEFINE.NPC_MENU_TYPE type, string label = "NONE", int quest = -1)
	{
		// Enum values print by name, so Menu(201, SHOP, "CEV0500") gives
		// uiText_id=201,type=SHOP,adv_label=CEV0500,quest_id=-1.
		return "uiText_id=" + text + ",type=" + type + ",adv_label=" + label + ",quest_id=" + quest;
	}

	// The merchant (Data_Character 500) placed at (18, 20) with the menus given.
	private static string[] Merchant(params string[] menus)
	{
		// The menus are joined with ';' into one m_MenuList value; the trailing one-second wait
		// comes before any pointer on the NPC.
		return new[] { "add NPCSpawner 18 20", "set NPCSpawner.m_SpawnNPC_id 500", "set NPCSpawner.m_MenuList " + string.Join(";", menus), "wait 1" };
	}

	// One NPC menu run without an NPC.
	private static string[] Open(DEFINE.NPC_MENU_TYPE type)
	{
		// The type goes in by name and the label is NONE; no NPC is placed, so no walk comes
		// before the menu.
		return new[] { "call UIManager.ExecNPCMenu type=" + type + ",adv_label=NONE false", "wait 1" };
	}

	// A click on an item slot: inventory slots follow the 7 equipment slots; a slot past the list's end goes.
	private static string[] Click(int slot, string key = "Mouse0")
	{
		// Entering the slot before the key makes it the target; with 7 equipment slots, slot 7 is
		// the first inventory item and slot 16 the tenth.
		return new[] { "call UI_ItemSlot#" + slot + ".OnPointerEnter", "key " + key, "wait 0.2" };
	}

	/// <summary>
	/// Every object of type T that Engine.FindObjectsOfType returns, cast and copied into an array.
	/// </summary>
	private static T[] All<T>() { return Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	private static void Clean(PlayerRun run)
	{
		Assert.DoesNotContain("[error]", run.Output);
		// A [host] line fails a test just as an [error] line does.
		Assert.DoesNotContain("[host]", run.Output);
	}

	/// <summary>
	/// Split leaves one more piece than there are matches: three pieces mean two occurrences.
	/// </summary>
	private static int Count(PlayerRun run, string line) { return run.Output.Split(line).Length - 1; }

	[Fact]
	public void ClickingAnNpcWalksToItAndOpensItsMenuWhoseStoryLabelPlaysBeforeTheShop()
	{
		using var run = GameTests.NewGame().Do(Merchant(Menu(201, DEFINE.NPC_MENU_TYPE.SHOP, "CEV0500"), Menu(203, DEFINE.NPC_MENU_TYPE.REST)))
			.Do("mouse 18 20", "wait 0.2", "text", "key Mouse0", "wait 2", "text");
		// The name plate shows under the pointer, not once the talk begins.
		Assert.Equal(2, run.Output.Split("Characters/NPC_500/CharacterName/CharNameTxt: Merchant").Length);
		Assert.Contains("Menu_0/m_DispName: Shop", run.Output);
		Assert.Contains("Menu_1/m_DispName: Rest", run.Output);
		var player = GameObject.Find("Player").transform.position;
		// The player stops between half a unit and one unit from the NPC, not on it.
		Assert.InRange(Vector2.Distance(player, new Vector2(18f, 20f)), 0.5f, 1f);
		run.Do("call CharacterAccessMenu.OnClickMenu 0", "wait 1");
		// The story label's line must come before the shop's sound and voice lines, in this order.
		Assert.Contains("[adv] CEV0500\n[audio] play SE0010\n[audio] play cmnv_soph_0104", run.Output.Replace("\r", ""));
		Assert.Equal(DEFINE.UI_INVENTORY_MODE.SHOP, UI.InventoryMode);
		Assert.Equal(DEFINE.GAME_STEP.UI_MAIN, Game.GetGameStep());
		Clean(run);
	}

	[Fact]
	public void TheShopSellsItsOpenWaresAndBuysFromTheInventoryAndEquipmentAskingFirstForAMinionCore()
	{
		// The Elixir waits for flag 30 on Easy: Bread alone is on sale.
		using var run = GameTests.NewGame().Do("call Game_Adv_Main.AddItemToInventory 140").Do(Open(DEFINE.NPC_MENU_TYPE.SHOP)).Do("text");
		// Names come from each entry's private m_ItemName text, read through PlayerRun.Field.
		Assert.Equal(new[] { "Bread" }, All<UI_ShopEntry>().Select(e => PlayerRun.Field<UnityEngine.UI.Text>(e, "m_ItemName").text));
		Assert.Contains("m_Price: 50", run.Output);
		run.Do("call UI_ShopEntry.OnClick", "wait 0.2");
		// Buying Bread at 50 leaves 50 of the starting 100 and puts item 125 at the inventory's
		// end.
		Assert.Equal(50, Game.Money);
		Assert.Equal(125, Inventory.Last());
		Assert.Contains("[audio] play SE0060", run.Output);
		// Slot 16 is the bought Bread (7 equipment slots, 8 starting items, then the core at 15)
		// and slot 0 the equipped weapon; together they raise money from 50 to 60.
		run.Do(Click(16)).Do(Click(0));
		Assert.Equal(60, Game.Money);
		Assert.DoesNotContain(125, Inventory);
		Assert.Equal(-1, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON).item_id);
		// The minion core (slot 15) asks first: cancelled it stays, confirmed it sells.
		run.Do(Click(15)).Do("call UI_Shop_SellNotice.OnClick_Cancel");
		Assert.Contains(140, Inventory);
		// Confirmed, the core sells for 100, taking money from 60 to 160.
		run.Do(Click(15)).Do("call UI_Shop_SellNotice.OnClick_OK", "wait 0.2");
		Assert.DoesNotContain(140, Inventory);
		Assert.Equal(160, Game.Money);
		// Across the three sales the test expects SE0080 exactly twice.
		Assert.Equal(2, Count(run, "[audio] play SE0080"));
		Clean(run);
	}

	[Fact]
	public void StorageOpensWithItsSoundAndTakesAndGivesBackItems()
	{
		// Slot 7 is the first inventory item; moving it leaves 7 of the 8 starting items and puts
		// item 100 alone in storage.
		using var run = GameTests.NewGame().Do(Open(DEFINE.NPC_MENU_TYPE.STORAGE)).Do(Click(7)).Do("call UI_ItemSlot#7.OnPointerExit");
		Assert.Contains("[audio] play SE0090", run.Output);
		Assert.Equal(7, Inventory.Length);
		Assert.Equal(100, Game.GetStorageList(DEFINE.ITEM_CATEGORY.NONE).Single().item_id);
		// The storage slot comes after the inventory's seven.
		run.Do(Click(14));
		// Clicking the storage slot brings the item back: 8 in the inventory, storage empty.
		Assert.Equal(8, Inventory.Length);
		Assert.Empty(Game.GetStorageList(DEFINE.ITEM_CATEGORY.NONE));
		Clean(run);
	}

	// Wears the equipped part down by the amount.
	private static void Wear(DEFINE.ITEM_EQUIP_PARTS part, int amount)
	{
		// The equipped state is fetched, lowered and written back through AddItemToEquip to the
		// same part.
		ItemState item = Game.GetEquipState(part);
		item.nowDurability -= amount;
		Game.AddItemToEquip(item, part);
	}

	[Fact]
	public void RepairMendsAnItemOrAllForMoneyAndIdentifyingAllCostsMoneyOrTellsItIsShort()
	{
		using var run = GameTests.NewGame().Do(Open(DEFINE.NPC_MENU_TYPE.ITEM_REPAIR));
		// With nothing worn yet, opening repair plays CEV1004.
		Assert.Contains("[adv] CEV1004", run.Output);
		Wear(DEFINE.ITEM_EQUIP_PARTS.WEAPON, 10);
		Wear(DEFINE.ITEM_EQUIP_PARTS.ARMOR, 20);
		// Slot 0, the weapon, is mended from 40 back to 50 for 10 money (100 to 90), one per
		// point.
		run.Do(Open(DEFINE.NPC_MENU_TYPE.ITEM_REPAIR)).Do(Click(0));
		Assert.Equal(50, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON).nowDurability);
		Assert.Equal(90, Game.Money);
		// Repair all mends the armor's 20 points for 20, from 90 to 70, and the panel then closes.
		run.Do("call UI_Inventory_AllRepair.OnClick", "wait 0.5");
		Assert.Equal(50, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.ARMOR).nowDurability);
		Assert.Equal(70, Game.Money);
		Assert.Equal(2, Count(run, "[audio] play SE0050"));
		// Nothing is left to mend: the panel closes itself.
		Assert.Equal(DEFINE.UI_MODE.NONE, UI.UIMode);
		// Two unidentified magic items are added; opening identify names both at 18 each, 70 - 36
		// = 34.
		run.Do("call Game_Adv_Main.AddFirstMagicItemToInventory", "call Game_Adv_Main.AddFirstMagicItemToInventory").Do(Open(DEFINE.NPC_MENU_TYPE.ITEM_IDENT));
		Assert.Contains("[adv] CEV1002", run.Output);
		Assert.Equal(70 - 2 * 18, Game.Money);
		Assert.DoesNotContain(Game.GetInventoryList(DEFINE.ITEM_CATEGORY.NONE), i => i.isUnidentified);
		run.Do("call Game_Adv_Main.AddFirstMagicItemToInventory", "wait 0.5");
		// With 10 money, below the 18 one identification costs, the menu plays CEV1003 and leaves
		// the newest item unidentified.
		Game.Money = 10;
		run.Do(Open(DEFINE.NPC_MENU_TYPE.ITEM_IDENT));
		Assert.Contains("[adv] CEV1003", run.Output);
		Assert.Equal(10, Game.Money);
		Assert.True(Game.GetInventoryList(DEFINE.ITEM_CATEGORY.NONE).Last().isUnidentified);
		Clean(run);
	}

	[Fact]
	public void TheAffixEditorRerollsAnAffixForMaterialMadeByConvertingItemsAndTurnsFiveMaterialsIntoOne()
	{
		// Three magic weapons, identified; the editor lists equipment alone (slots 7 to 9).
		using var run = GameTests.NewGame().Do(Enumerable.Repeat("call Game_Adv_Main.AddFirstMagicItemToInventory", 3).ToArray())
			.Do(Open(DEFINE.NPC_MENU_TYPE.ITEM_IDENT)).Do(Open(DEFINE.NPC_MENU_TYPE.EDIT_AFFIX)).Do(Click(9, "Mouse1"));
		// Right-clicking slot 9, the third weapon, converts it: one magic material, and the
		// inventory drops to 10 (8 starting items plus 3 weapons, less 1).
		Assert.Contains("[audio] play cmnv_mimi_0108", run.Output);
		Assert.Equal(1, Game.GetEditAffixMaterial(DEFINE.ITEM_RARITY.MAGIC));
		Assert.Equal(10, Inventory.Length);
		// Slot 7, the first weapon, becomes the edited item, listed with one entry per affix.
		run.Do(Click(7)).Do("wait 0.5");
		ItemState item = UI.EditItemState;
		Assert.Equal(DEFINE.ITEM_RARITY.MAGIC, item.rarity);
		Assert.Equal(item.affixList.Count, All<UI_EditAffixEntry>().Length);
		// Rerolling affix 0 spends the one material and counts an edit both on the editor's item
		// and on the inventory's first equipment.
		run.Do("call UI_EditAffixEntry#0.OnClick", "wait 0.5");
		Assert.Equal(1, UI.EditItemState.editCount);
		Assert.Equal(1, Game.GetInventoryList(DEFINE.ITEM_CATEGORY.EQUIP).First().editCount);
		Assert.Equal(0, Game.GetEditAffixMaterial(DEFINE.ITEM_RARITY.MAGIC));
		Assert.Contains("[audio] play SE0070", run.Output);
		// The other weapon is converted after its notice; the edited one stays.
		run.Do("call UI_Edit_AllConversion.OnClickButton", "wait 0.2", "call UI_Edit_ConversionNotice.OnClick_OK", "wait 0.2");
		// Converting the second weapon gives back one material; the edited weapon is the only
		// equipment left.
		Assert.Equal(1, Game.GetEditAffixMaterial(DEFINE.ITEM_RARITY.MAGIC));
		Assert.Single(Game.GetInventoryList(DEFINE.ITEM_CATEGORY.EQUIP));
		// The material tab: five common materials make one magic.
		run.Do("call UI_EditFilterTab#1.OnClick", "call GameManager.AddEditAffixMaterial COMMON 5", "wait 0.5", "call UI_EditMaterialEntry#0.OnClick");
		Assert.Equal(DEFINE.UI_AFFIX_EDIT_TYPE.MATERIAL, UI.EditAffixType);
		// Three material entries are listed; entry 0 turns the 5 common into one magic, making 2.
		Assert.Equal(3, All<UI_EditMaterialEntry>().Length);
		Assert.Equal(0, Game.GetEditAffixMaterial(DEFINE.ITEM_RARITY.COMMON));
		Assert.Equal(2, Game.GetEditAffixMaterial(DEFINE.ITEM_RARITY.MAGIC));
		// Over the two conversions and the merge, SE0071 must play three times.
		Assert.Equal(3, Count(run, "[audio] play SE0071"));
		Clean(run);
	}

	[Fact]
	public void AMinionIsMadeFromAMinionCoreWithItsStoryAndRefusedWithoutOne()
	{
		// Without a minion core, the menu plays CEV1001.
		using var run = GameTests.NewGame().Do(Open(DEFINE.NPC_MENU_TYPE.MAKE_MINION));
		Assert.Contains("[adv] CEV1001", run.Output);
		// With core 140 it plays CEV0000a, takes the core and adds item 1600 at the end.
		run.Do("call Game_Adv_Main.AddItemToInventory 140").Do(Open(DEFINE.NPC_MENU_TYPE.MAKE_MINION));
		Assert.Contains("[adv] CEV0000a", run.Output);
		Assert.DoesNotContain(140, Inventory);
		Assert.Equal(1600, Inventory.Last());
		Clean(run);
	}

	[Fact]
	public void RestHealsSavesAndPlaysTheMapBgmAgainAndCancelDoesNothing()
	{
		using var run = GameTests.NewGame(5);
		MapCharacter player = CharacterManager.Instance.GetPlayerMapCharacter();
		// HP is set to 20; after cancelling it may rise to at most 30 over the wait, far from
		// full.
		player.SetNowHP(20);
		run.Do(Open(DEFINE.NPC_MENU_TYPE.REST)).Do("call UI_Rest.Click_Cancel", "wait 0.5");
		Assert.Equal(DEFINE.UI_MODE.NONE, UI.UIMode);
		Assert.InRange(player.LocalState.nowHP, 20, 30);
		// A potion dropped at the player's feet lies on the map until the rest.
		run.Do("key I", "wait 0.5").Do(Click(7, "Mouse1")).Do("key Escape", "wait 0.5");
		Assert.NotNull(Object.FindObjectOfType<MapItem>());
		// Confirming, then nine seconds, end with the dropped item gone, HP full at 108 and slot 5
		// saved.
		run.Do(Open(DEFINE.NPC_MENU_TYPE.REST)).Do("call UI_Rest.Click_OK", "wait 9");
		Assert.Null(Object.FindObjectOfType<MapItem>());
		Assert.Equal(108, player.LocalState.nowHP);
		Assert.Contains("[audio] play SE0120", run.Output);
		// The output must end with the map BGM stopped and played again.
		Assert.EndsWith("[audio] stop BGM0100\n[audio] play BGM0100\n", run.Output.Replace("\r", ""));
		Assert.NotNull(JObject.Parse(File.ReadAllText(Path.Combine(run.DataPath, "SaveFile.es3")))["SaveData05"]);
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Clean(run);
	}

	[Fact]
	public void TheCostumeListShowsTheUnlockedCostumesAndAChoiceChangesRoleAndBarTakingOffTheEquipment()
	{
		using var run = GameTests.NewGame().Do(Open(DEFINE.NPC_MENU_TYPE.COSTUME_CHANGE)).Do("text");
		Assert.Contains("m_CostumeName: Costume 1", run.Output);
		Assert.Contains("m_ClassName: Class: Caster", run.Output);
		Assert.Equal(2, All<UI_CostumeChangeEntry>().Length);
		// Command ids before the change, to show the bar is replaced.
		var meleeBar = Game.GetPlayerState_CmdList().Select(c => c.id).ToArray();
		// The toggle is switched on before the entry click; entry 1 then gives costume id 2 with
		// the caster role, the melee weapon off and items 1000 and 1100 in the inventory.
		run.Do("set UI_CostumeChangePrefab.m_Toggle.isOn true", "call UI_CostumeChangePrefab.OnClickToggle", "wait 0.1", "call UI_CostumeChangeEntry#1.OnClick", "wait 1");
		Assert.Equal(2, Game.GetPlayerState().id);
		Assert.Equal(DEFINE.PLAYER_ROLE.CASTER, Game.GetPlayerRole());
		Assert.NotEqual(meleeBar, Game.GetPlayerState_CmdList().Select(c => c.id).ToArray());
		Assert.Contains(1000, Inventory);
		Assert.Contains(1100, Inventory);
		Assert.Equal(-1, Game.GetEquipState(DEFINE.PLAYER_ROLE.MELEE, DEFINE.ITEM_EQUIP_PARTS.WEAPON).item_id);
		Assert.Contains("[audio] play SE0100", run.Output);
		Assert.Equal(DEFINE.UI_MODE.NONE, UI.UIMode);
		Clean(run);
	}

	// Walks to the merchant and speaks to it.
	private static readonly string[] SpeakToMerchant = { "mouse 18 20", "wait 0.2", "key Mouse0", "wait 3" };

	[Fact]
	public void AQuestFromAnNpcCountsItsTargetsAndReportingClearsItWithItsRewardsStoryAndNextQuest()
	{
		// A single menu runs at once: the quest is taken.
		using var run = GameTests.NewGame().Do(Merchant(Menu(281, DEFINE.NPC_MENU_TYPE.QUEST_ORDER, quest: 100))).Do(SpeakToMerchant).Do("text");
		Assert.Contains("m_QuestName: Herbs for the merchant", run.Output);
		// Progress reads 0/2, then 2/2 once two herbs (135) are added.
		Assert.Contains("m_Description: Gather <Herb> 0/2", run.Output);
		run.Do("call Game_Adv_Main.AddItemToInventory 135", "call Game_Adv_Main.AddItemToInventory 135", "wait 0.5", "text");
		Assert.Contains("m_Description: Gather <Herb> 2/2", run.Output);
		// A click ends the first talk; speaking again reports.
		run.Do("key Mouse0").Do(SpeakToMerchant);
		Assert.Contains("[adv] CEV0900", run.Output);
		Assert.Equal(150, Game.Money);
		Assert.Equal(20, Game.GetPlayerNowExp());
		Assert.DoesNotContain(135, Inventory);
		Assert.Equal(125, Inventory.Last());
		Assert.True(Game.IsClearedQuest(100));
		Assert.True(Game.GetScenarioFlagState(40));
		Assert.Equal(new[] { 101 }, Game.QuestStateList.Select(q => q.quest_id));
		// The next quest has no one to report to: it clears itself once its enemy falls and its flag is set.
		run.Do("call GameManager.QuestUpdate_KillEnemy 100", "wait 0.5");
		Assert.Single(Game.QuestStateList);
		run.Do("call GameManager.SetScenarioFlag 41 true", "wait 0.5");
		Assert.Empty(Game.QuestStateList);
		Assert.Equal(180, Game.Money);
		Clean(run);
	}

	/// <summary>
	/// Same reading of the player state as in GameTests.
	/// </summary>
	private static Vector2 PlayerPos { get { var state = Game.GetPlayerState(); return new Vector2(state.pos_x, state.pos_y); } }

	[Fact]
	public void TouchingAWaypointUnlocksItAndTheListWarpsToAnUnlockedOneOfTheChosenAct()
	{
		using var run = GameTests.NewGame().Do("add Waypoint 18 20", "wait 0.5", "mouse 18 20", "wait 0.2", "key Mouse0", "wait 1");
		// The waypoint placed at (18, 20) is stored for map 0 at (20.5, 23).
		Assert.Contains(Game.SavedWaypointList, w => w.map_id == 0 && w.pos_x == 20.5f && w.pos_y == 23f);
		Assert.NotNull(GameObject.Find("Eft_WaypointOpen"));
		Assert.NotNull(Object.FindObjectOfType<Waypoint>().transform.Find("Eft_Waypoint"));
		// Its guide appears once it is unlocked.
		Assert.NotNull(GameObject.Find("NPC_501"));
		// Map 300 is saved as a waypoint at (20, 15) directly; tab 0 lists Starting Point and
		// Town, tab 1 only Ruins.
		run.Do("call GameManager.SaveWaypointMap 300 x=20,y=15").Do(Open(DEFINE.NPC_MENU_TYPE.WAYPOINT)).Do("text");
		Assert.Contains("m_EntryPrefab(Clone)/m_MapName: Starting Point", run.Output);
		Assert.Contains("m_EntryPrefab(Clone)/m_MapName: Town", run.Output);
		run.Do("call UI_WaypointFilterTab#1.OnClick", "wait 0.5");
		Assert.Equal("Ruins", All<UI_WaypointEntry>().Single().GetComponentInChildren<UnityEngine.UI.Text>().text);
		// After the click the player is still on map 0 one second later, and on map 300 at (20,
		// 15) four seconds after that.
		run.Do("call UI_WaypointEntry.OnClick", "wait 1");
		Assert.Equal(0, Game.CurrentMapID);
		run.Do("wait 4");
		Assert.Equal(300, Game.CurrentMapID);
		Assert.Equal(new Vector2(20f, 15f), PlayerPos);
		Clean(run);
	}

	[Fact]
	public void TheShortcutListOpensWithFlag8AndMovesToItsMapAtTheMatchingExitAndTheMapPortalWarpsBack()
	{
		// The exits go with their map: the town's exit 1 is placed in the town, where its entry leads.
		using var run = GameTests.NewGame().Do("call Game_Map_Main.ExecMapChange 110", "wait 5", "add MapChanger 5 25", "set MapChanger.m_ID 1",
			"set MapChanger.m_OnStartPlayerDir R", "wait 0.5");
		// Before flag 8, the shortcut panel's canvas group is fully transparent.
		Assert.Equal(0f, PlayerRun.Field<ShortcutMove_Top>(Object.FindObjectOfType<Game_UI_Main>(), "shortCutMoveTop").GetComponent<CanvasGroup>().alpha);
		run.Do("call GameManager.SetScenarioFlag 8 true", "wait 0.5", "call ShortcutMove_Top.OnClickTopButton", "wait 0.5");
		Assert.Equal(1f, Object.FindObjectOfType<ShortcutMove_Entry>().transform.parent.GetComponent<CanvasGroup>().alpha);
		// Entry 0 leads to town exit 1 at (5, 25) facing R, and the player arrives 1.5 to its
		// right at (6.5, 25).
		run.Do("call ShortcutMove_Entry#0.OnClick", "wait 4");
		Assert.Equal(110, Game.CurrentMapID);
		Assert.Equal(new Vector2(6.5f, 25f), PlayerPos);
		// Entry 1 leads to map 200; the position there is kept to compare after the portal.
		run.Do("call ShortcutMove_Entry#1.OnClick", "wait 4");
		Assert.Equal(200, Game.CurrentMapID);
		Vector2 forest = PlayerPos;
		// Return to town saves a portal here; the portal menu warps back to it.
		run.Do("call GameManager.SetScenarioFlag 26 true", "key T", "wait 8", "call UIManager.ExecNPCMenu type=MAP_PORTAL,adv_label=NONE false", "wait 0.5");
		// The portal menu leaves the player in town with Eft_Warp shown at first, then on map 200
		// at the saved spot four seconds later.
		Assert.Equal(110, Game.CurrentMapID);
		Assert.NotNull(GameObject.Find("Eft_Warp"));
		run.Do("wait 4");
		Assert.Equal(200, Game.CurrentMapID);
		Assert.Equal(forest, PlayerPos);
		Clean(run);
	}

	[Fact]
	public void AnExitWaitsForItsFlagThenTakesThePlayerToTheMatchingExitOfItsMap()
	{
		// The exits go with their map, so this one leads to its own map, which stays loaded.
		using var run = GameTests.NewGame().Do("add MapChanger 20 20", "set MapChanger#0.m_NextMapID 0", "set MapChanger#0.m_NextMapChangerID 2",
			"set MapChanger#0.m_ScenarioFlags idx=50,state=true", "add MapChanger 5 25", "set MapChanger#1.m_ID 2", "set MapChanger#1.m_OnStartPlayerDir D",
			"wait 0.5", "mouse 20 20", "wait 0.2", "key Mouse0", "wait 3");
		// Flag 50 is still unset, so the player stands on the exit at (20, 20) without moving on.
		Assert.Equal(0, Game.CurrentMapID);
		GameTests.AssertArrivedNear(new Vector2(20f, 20f), PlayerPos);
		run.Do("call GameManager.SetScenarioFlag 50 true", "wait 0.5");
		// An open exit shows its effect.
		Assert.NotNull(Object.FindObjectOfType<MapChanger>().transform.Find("Eft_MapExit"));
		run.Do("wait 3");
		// Exit 2 at (5, 25) faces D, so the player arrives 1.5 below it at (5, 23.5), just as R
		// gave 1.5 to the right in the shortcut test.
		Assert.Equal(new Vector2(5f, 23.5f), PlayerPos);
		Clean(run);
	}

	[Fact]
	public void StoryTriggersPlayOnEntryOrWhenTheirFlagsMatchFlaggedTilesFollowTheirFlagsAndAnObstacleDropsItsPicture()
	{
		using var run = GameTests.NewGame().Do("add AdvStarter_Col 18 20", "set AdvStarter_Col.scenarioLabel CEV0600", "add AdvStarter_Auto 0 0",
			"set AdvStarter_Auto.m_ScenarioLabel CEV0700", "set AdvStarter_Auto.m_ScenarioFlags idx=60,state=true", "add MapTile_Object 0 0",
			"set MapTile_Object.scenarioFlags idx=61,state=true", "add MapObstacle 10 10", "wait 0.5");
		// The flagged tile's map component starts disabled while flag 61 is unset.
		var tile = Object.FindObjectOfType<MapTile_Object>().GetComponentInChildren<Nostalgia.Map>();
		Assert.False(tile.enabled);
		// An added obstacle has a BoxCollider2D but no SpriteRenderer.
		Assert.Null(Object.FindObjectOfType<MapObstacle>().GetComponent<SpriteRenderer>());
		Assert.NotNull(Object.FindObjectOfType<MapObstacle>().GetComponent<BoxCollider2D>());
		run.Do("mouse 18 20", "wait 0.2", "key Mouse0", "wait 2");
		// The entry trigger at (18, 20) plays CEV0600 once as the player reaches it.
		Assert.Equal(1, Count(run, "[adv] CEV0600"));
		// The automatic trigger plays while its flag is set: its scene clears the flag.
		run.Do("call GameManager.SetScenarioFlag 61 true", "call GameManager.SetScenarioFlag 60 true", "wait 0.0167", "call Game_Adv_Main.SetScenarioFlag 60 false", "wait 1");
		Assert.Equal(1, Count(run, "[adv] CEV0700"));
		Assert.True(tile.enabled);
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Clean(run);
	}

	// A story scene starts; its rows are then called as the scenario calls them.
	private static readonly string[] Scene = { "call AdvDirectManager.SetEVLabel HEV0000", "wait 0.0167" };

	[Fact]
	public void StoryCommandsSetFlagsGiveAndTakeItemsClearQuestsChangeCostumeSavePortalsAndPlaySoundCameraCharactersAndEffects()
	{
		// The scene's end waits a second, fading out, before it clears what the scene made.
		using var run = GameTests.NewGame().Do("call UIManager.ExecNPCMenu type=QUEST_ORDER,adv_label=NONE,quest_id=100 false", "wait 0.5").Do(Scene).Do(
			"call Game_Adv_Main.SetEndTimeFade 1", "call Game_Adv_Main.SetScenarioFlag 70", "call Game_Adv_Main.AddItemToInventory 135", "call Game_Adv_Main.AddItemToInventory 140",
			"call Game_Adv_Main.RemoveItemToInventory 140", "call Game_Adv_Main.AddFirstMagicItemToInventory", "call Game_Adv_Main.ExecQuestClear 100",
			"call Game_Adv_Main.ExecCostumeChange 2", "call Game_Adv_Main.SavePortalMap 0 10 12", "call Game_Adv_Main.PlayBGM BGM0300 0",
			"call Game_Adv_Main.PlaySE SE0200", "call Game_Adv_Main.CreateAdvNPC 20 22 500",
			"call Game_Adv_Main.CreateAdvMapItem 125 21 21", "call Game_Adv_Main.PlayBattleEffect 20 20 10", "wait 0.5");
		// Quest 100 was taken before the scene, so the herb added in it counts toward that quest.
		Assert.True(Game.GetScenarioFlagState(70));
		// The herb went to the quest, which gave its bread.
		Assert.Equal(new[] { 1000, 125 }, Inventory.Skip(8));
		Assert.True(Game.IsClearedQuest(100));
		Assert.Equal(2, Game.GetPlayerState().id);
		// SavePortalMap 0 10 12 stores the position (10, 12).
		Assert.Equal(new Vector2(10f, 12f), Game.SavedPortalMapPos);
		Assert.Contains("[audio] play BGM0300\n[audio] play SE0200", run.Output.Replace("\r", ""));
		// CreateAdvNPC 20 22 500 names its object AdvNPC_500 and places it at z 0.
		Assert.Equal(new Vector3(20f, 22f, 0f), GameObject.Find("AdvNPC_500").transform.position);
		Assert.Equal("AdvMapItem", Object.FindObjectOfType<MapItem>().tag);
		Assert.NotNull(GameObject.Find("Eft_Warp"));
		// RemoveAllAdvMapItem clears the item CreateAdvMapItem made, tagged AdvMapItem.
		run.Do("call Game_Adv_Main.RemoveAllAdvMapItem", "wait 0.0167");
		Assert.Null(Object.FindObjectOfType<MapItem>());
		// At the scene's end its NPCs go; the next label plays.
		run.Do("call Game_Adv_Main.SetNextEVLabel HEV0010", "wait 3");
		Assert.Contains("[adv] HEV0010", run.Output);
		Assert.Null(GameObject.Find("AdvNPC_500"));
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		// The caster (costume 2) has made one minion, so the scene for one minion plays.
		run.Do(Scene).Do("call Game_Adv_Main.AddMakeMinionCount 1", "call Game_Adv_Main.SetMakeMinionHEV", "wait 3");
		Assert.Contains("[adv] HEV0030", run.Output);
		Clean(run);
	}

	[Fact]
	public void StoryCommandsMoveTheCameraAndSendThePlayerToTheContinueMapOrBackToTitle()
	{
		// MoveToCamera 21 19 puts Camera_GameMap there; only x and y are compared.
		using var run = GameTests.NewGame().Do(Scene).Do("call Game_Adv_Main.MoveToCamera 21 19 0", "wait 0.0167");
		Assert.Equal(new Vector2(21f, 19f), (Vector2)GameObject.Find("Camera_GameMap").transform.position);
		// SetContinueMap sends the player to map 110 at (12.5, 18.25).
		run.Do("call Game_Adv_Main.SetContinueMap", "wait 4");
		Assert.Equal(110, Game.CurrentMapID);
		Assert.Equal(new Vector2(12.5f, 18.25f), PlayerPos);
		run.Do(Scene).Do("call Game_Adv_Main.ReturnToTitle", "wait 5");
		Assert.Contains("[scene] loaded Title", run.Output);
		Clean(run);
	}

	[Fact]
	public void TheDebugItemMakerPutsTheItemAsItsFieldsSayAtThePlayerAndCloses()
	{
		// Each pair becomes a set command by its space, e.g. ItemID 1000 gives
		// UI_DebugItemCreatePrefab.ItemID.text 1000.
		var fields = new[] { "ItemID 1000", "ItemLv 3", "HighGradeID -1", "Affix00 1", "Affix01 2", "Affix02 -1", "Affix03 -1", "Affix04 -1", "Affix05 -1" };
		using var run = GameTests.NewGame().Do(Open(DEFINE.NPC_MENU_TYPE.DEBUG_ITEM_CREATE))
			.Do(fields.Select(f => "set UI_DebugItemCreatePrefab." + f.Replace(" ", ".text ")).ToArray())
			.Do("set UI_DebugItemCreatePrefab.Rarity.1.isOn true", "call UI_DebugItemCreatePrefab.OnClick_Create", "wait 0.5");
		// Rarity toggle 1 gives MAGIC; the affix fields of -1 add nothing, so ids 1 and 2 alone
		// remain, and the item lies at the spawn (15.5, 20).
		var item = Object.FindObjectOfType<MapItem>();
		ItemState state = item.LocalState.item;
		Assert.Equal(new[] { 1000, 3 }, new[] { state.item_id, state.item_lv });
		Assert.Equal(DEFINE.ITEM_RARITY.MAGIC, state.rarity);
		Assert.Equal(new[] { 1, 2 }, state.affixList.Select(a => a.affix_id));
		Assert.Equal(new Vector2(15.5f, 20f), (Vector2)item.transform.position);
		run.Do("call UI_DebugItemCreatePrefab.OnClick_Close", "wait 0.5");
		Assert.Null(Object.FindObjectOfType<UI_DebugItemCreatePrefab>());
		Assert.Equal(DEFINE.UI_MODE.NONE, UI.UIMode);
		Clean(run);
	}

	/// <summary>
	/// Reads a component's private m_Button through PlayerRun.Field.
	/// </summary>
	private static UnityEngine.UI.Button Button(Component c) { return PlayerRun.Field<UnityEngine.UI.Button>(c, "m_Button"); }

	[Fact]
	public void WithoutTheMoneyTheWaresAndTheRepairsCannotBeChosenAndAClickRepairsNothing()
	{
		using var run = GameTests.NewGame();
		// 40 is below Bread's price of 50: the entry's button is off and its price turns (255,
		// 128, 128).
		Game.Money = 40;
		run.Do(Open(DEFINE.NPC_MENU_TYPE.SHOP));
		var entry = All<UI_ShopEntry>().Single();
		Assert.False(Button(entry).interactable);
		Assert.Equal((Color)new Color32(255, 128, 128, 255), PlayerRun.Field<UnityEngine.UI.Text>(entry, "m_Price").color);
		run.Do("key Escape", "wait 1");
		// The weapon is worn to 40; with 5 money neither the single repair nor repair all goes
		// through, and SE0050 never plays.
		Wear(DEFINE.ITEM_EQUIP_PARTS.WEAPON, 10);
		Game.Money = 5;
		run.Do(Open(DEFINE.NPC_MENU_TYPE.ITEM_REPAIR)).Do(Click(0));
		Assert.False(Button(All<UI_Inventory_AllRepair>().Single()).interactable);
		Assert.Equal(40, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON).nowDurability);
		Assert.Equal(5, Game.Money);
		Assert.DoesNotContain("[audio] play SE0050", run.Output);
		// Money that comes while the panel is open makes the repair of all possible.
		Game.Money = 100;
		run.Do("wait 0.1");
		Assert.True(Button(All<UI_Inventory_AllRepair>().Single()).interactable);
		Clean(run);
	}

	[Fact]
	public void AFullInventoryTakesNoWaresNorStoredItemsAndAFullStorageTakesNoMore()
	{
		using var run = GameTests.NewGame();
		while (!Game.IsInventoryFull()) Game.AddItemToInventory(ItemManager.Instance.CreateItem(135));
		// Herbs (135) are added one at a time until IsInventoryFull, then one Bread goes to
		// storage.
		Game.AddItemToStorage(ItemManager.Instance.CreateItem(125));
		run.Do(Open(DEFINE.NPC_MENU_TYPE.SHOP));
		// A full inventory disables the single ware's button.
		Assert.False(Button(All<UI_ShopEntry>().Single()).interactable);
		run.Do("key Escape", "wait 1").Do(Open(DEFINE.NPC_MENU_TYPE.STORAGE)).Do("wait 1");
		// The storage slot comes after the 90 inventory slots.
		Assert.Equal(DEFINE.UI_ITEMSLOT_TYPE.STORAGE, PlayerRun.Field<DEFINE.UI_ITEMSLOT_TYPE>(All<UI_ItemSlot>()[97], "m_Type"));
		// Clicking slot 97 (7 equipment + 90 inventory) moves nothing: 90 items stay, storage
		// keeps its one Bread.
		run.Do(Click(97));
		Assert.Equal(90, Inventory.Length);
		Assert.Single(Game.GetStorageList(DEFINE.ITEM_CATEGORY.NONE));
		while (!Game.IsStorageFull()) Game.AddItemToStorage(ItemManager.Instance.CreateItem(125));
		// Storage is filled to 150; clicking inventory slot 7 moves nothing either.
		run.Do("call UI_ItemSlot#97.OnPointerExit").Do(Click(7));
		Assert.Equal(90, Inventory.Length);
		Assert.Equal(150, Game.GetStorageList(DEFINE.ITEM_CATEGORY.NONE).Count);
		Clean(run);
	}

	[Fact]
	public void SellingACategoryKeepsTheHerbsAQuestCollectsUnlessTheToggleIsOff()
	{
		using var run = GameTests.NewGame().Do("call UIManager.ExecNPCMenu type=QUEST_ORDER,adv_label=NONE,quest_id=100 false")
			.Do(Enumerable.Repeat("call Game_Adv_Main.AddItemToInventory 135", 3).ToArray()).Do(Open(DEFINE.NPC_MENU_TYPE.SHOP));
		// The shop's rows: consumables, equipment, collectables.
		var herbs = All<UI_ShopAllSellCategory>()[2];
		// Keeping quest items starts switched on.
		Assert.True(Game.IsNotSaleQuestItems);
		// Quest 100 needs two herbs, so only one of three sells, for 5, taking money from 100 to
		// 105.
		run.Do("call UI_ShopAllSellCategory#2.OnClick", "wait 0.2");
		Assert.Equal(2, Inventory.Count(i => i == 135));
		Assert.Equal(105, Game.Money);
		// With the toggle off, the two left sell for 10 more and the row's canvas group goes to
		// alpha 0.
		run.Do("set UI_ShopAllSellCategory#2.m_Toggle.isOn false", "wait 0.2", "call UI_ShopAllSellCategory#2.OnClick", "wait 0.2");
		Assert.DoesNotContain(135, Inventory);
		Assert.Equal(115, Game.Money);
		Assert.Equal(0f, herbs.GetComponent<CanvasGroup>().alpha);
		Clean(run);
	}

	[Fact]
	public void TheAddOnCostumesStayLockedWithoutTheirFilesEvenWhenASaveHasThem()
	{
		using var run = GameTests.NewGame();
		// The private m_IsUnlockCostume array is read through PlayerRun.Field, and entries 1, 4
		// and 5 are set true before saving.
		var unlocked = PlayerRun.Field<bool[]>(Game, "m_IsUnlockCostume");
		unlocked[1] = unlocked[4] = unlocked[5] = true;
		run.Do("key O", "wait 1", "call UI_PauseMenu.OnClick_ReturnTitle", "call UI_PauseMenu.OnClick_Dialog_OK", "wait 5",
			"call Title_Main.OnClick_LoadGame", "wait 1", "call UI_DataMenuEntry#0.OnClick_Select", "wait 10").Do(Open(DEFINE.NPC_MENU_TYPE.COSTUME_CHANGE));
		// After reloading, entry 1 stays unlocked, entries 4 and 5 come back locked, and three
		// costumes are listed.
		Assert.Equal(new[] { true, true, true, false, false, false }, Enumerable.Range(0, 6).Select(Game.IsUnlockCostume));
		Assert.Equal(3, All<UI_CostumeChangeEntry>().Length);
		Clean(run);
	}

	[Fact]
	public void AFlaggedSpawnerShowsItsNpcOnlyWhileItsFlagsMatch()
	{
		// The spawner needs flag 45 true: its NPC is absent, appears once the flag is set, and
		// goes again when it is cleared.
		using var run = GameTests.NewGame().Do("add NPCSpawner 18 20", "set NPCSpawner.m_SpawnNPC_id 500", "set NPCSpawner.m_ScenarioFlags idx=45,state=true", "wait 1");
		Assert.Null(GameObject.Find("NPC_500"));
		run.Do("call GameManager.SetScenarioFlag 45 true", "wait 1");
		Assert.NotNull(GameObject.Find("NPC_500"));
		run.Do("call GameManager.SetScenarioFlag 45 false", "wait 1");
		Assert.Null(GameObject.Find("NPC_500"));
		Clean(run);
	}
}
