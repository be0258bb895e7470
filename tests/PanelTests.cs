/*
 * Plays the game from a fresh new game through scripted PlayerRun commands: calling a method on a
 * named object, pressing a key, moving the mouse, waiting, setting a field, and dumping the
 * visible texts. Each test then checks the printed output and the GameManager state. Text waits
 * briefly, writes a "[text]" marker to Engine.Out and runs the dump, so LastText, which cuts the
 * output at the last marker, sees only the newest dump while run.Output keeps everything. Count
 * tallies lines such as "[audio] play" ones, and each run is disposed by its using declaration
 * when its test ends.
 */
using System.IO;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The in-game panels, from a new game. UI_ItemSlot#0-6 are the equipment slots (weapon first), #7 on
// the inventory's; a new game holds four healing then four magic potions.
public class PanelTests
{
	private static GameManager Game { get { return GameManager.Instance; } }

	/// <summary>
	/// Splitting on the line gives one more piece than there are occurrences: two plays split the
	/// output into 3 pieces, so the count is 2.
	/// </summary>
	private static int Count(PlayerRun run, string line) { return run.Output.Split(line).Length - 1; }

	/// <summary>
	/// With no marker, LastIndexOf gives -1 and Substring throws, so Text must have run at least
	/// once first.
	/// </summary>
	private static string LastText(PlayerRun run) { return run.Output.Substring(run.Output.LastIndexOf("[text]")); }

	private static PlayerRun Text(PlayerRun run)
	{
		// Lets 0.1 of game time run first, so the dump shows what the previous commands set going.
		run.Do("wait 0.1");
		Engine.Out.WriteLine("[text]");
		// Returns the same run, so the call can be nested or used as a using target.
		return run.Do("text");
	}

	private static GameObject LvupButton(int skill)
	{
		// First throws if no entry has that skill ID, so the skill tree must be open.
		var entry = Engine.FindObjectsOfType(typeof(UI_SkillTree_Entry)).Cast<UI_SkillTree_Entry>().First(e => e.SkillID == skill);
		return PlayerRun.Field<GameObject>(entry, "m_LvupButtonObj");
	}

	[Fact]
	public void TheInventoryUsesIdentifiesEquipsDropsSortsAndFiltersItems()
	{
		// A story scene gives a scroll of identification (index 8), one of rebirth (9) and an unidentified weapon (10).
		using var run = Text(GameTests.NewGame().Do("call Game_Adv_Main.AddItemToInventory 120", "call Game_Adv_Main.AddItemToInventory 130",
			"call Game_Adv_Main.AddFirstMagicItemToInventory", "call UI_Menu_Inventory.ClickButton", "wait 0.5", "call UI_ItemSlot#16.OnPointerEnter"));
		// 11 items: the new game's eight potions plus the three just given.
		Assert.Contains("UI_ItemCount/m_Text: Items 11/90", run.Output);
		Assert.Contains("m_ClassLv: Class: Melee  Lv.1", run.Output);
		Assert.Contains("ItemDescription_Main/m_ItemName: Scroll of Rebirth", run.Output);
		// Rebirth refunds the point of the skill a new game starts with; the weapon then takes slot #16 and is identified.
		Text(run.Do("key Mouse0", "wait 0.2", "call UI_ItemSlot#16.OnPointerEnter", "key Mouse0", "wait 0.2", "call UI_ItemSlot#15.OnPointerEnter"));
		// One use sound for each scroll read, rebirth and then identification.
		Assert.Equal(2, Count(run, "[audio] play SE0030"));
		Assert.Equal(1, Game.GetSkillPoint());
		Assert.Contains("ItemDescription_Main/m_ParentEquipDescriptionObj/m_Rarity: Rarity Magic", LastText(run));
		Assert.Contains("ItemDescription_Sub/m_ParentEquipDescriptionObj/m_NowEquip: Equipped", LastText(run));
		// Both scrolls are consumed, leaving the eight potions and the weapon, 9 in all.
		Assert.Contains("UI_ItemCount/m_Text: Items 9/90", LastText(run));
		// Equip it (the old weapon comes back), unequip it, drop a potion at the player's feet.
		Text(run.Do("key Mouse0", "wait 0.2", "call UI_ItemSlot#0.OnPointerEnter", "key Mouse0", "wait 0.2", "call UI_ItemSlot#7.OnPointerEnter", "key Mouse1"));
		// Equipping and unequipping each play the equip sound.
		Assert.Equal(2, Count(run, "[audio] play SE0040"));
		Assert.Contains("m_AtkText: ATK 6", LastText(run));
		Assert.Contains("[audio] play SE0031", run.Output);
		// The drop plays its own sound and puts a single item on the map.
		Assert.Single(GameObject.Find("MapItems").GetComponentsInChildren<MapItem>());
		Text(run.Do("call Game_Adv_Main.AddItemToInventory 100", "call UI_ItemSortTab.OnClick", "call UI_ItemFilterTab#2.OnClick"));
		// After the sort, the list runs by item ID: four healing potions (100), four magic potions
		// (110), then the two weapons (1000); the added 100 replaces the dropped potion.
		Assert.Equal(new[] { 100, 100, 100, 100, 110, 110, 110, 110, 1000, 1000 }, Game.GetInventoryList(DEFINE.ITEM_CATEGORY.NONE).Select(i => i.item_id));
		// Filter tab #2 counts equipment only, which is the two weapons.
		Assert.Contains("UI_ItemCount/m_Text: Equipment 2/90", LastText(run));
		// A click on the background closes the panel.
		Text(run.Do("call UI_BG.OnPointerEnter", "key Mouse0"));
		Assert.DoesNotContain("UI_ItemCount", LastText(run));
		// Closing the panel returns the game to its main step.
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void AnUnusableItemIsNotConsumed()
	{
		using var run = GameTests.NewGame().Do("call Game_Adv_Main.AddItemToInventory 120", "key I", "wait 0.5", "call UI_ItemSlot#15.OnPointerEnter", "key Mouse0");
		// A scroll of identification with nothing to identify stays.
		Assert.Equal(1, Game.GetItemIDToInventoryCount(120));
		// Takes 80 HP off so that a healing potion has something to heal.
		CharacterManager.Instance.GetPlayerMapCharacter().CalcNowHP(-80);
		// The second potion comes while the first one's recast runs: it is not used.
		run.Do("call UI_ItemSlot#7.OnPointerEnter", "key Mouse0", "wait 0.1", "key Mouse0", "wait 0.1");
		// Only one of the four healing potions is used.
		Assert.Equal(3, Game.GetItemIDToInventoryCount(100));
		Assert.Equal(78, Game.GetPlayerState().nowHP);
		// A single use sound: neither the refused scroll nor the refused second potion played one.
		Assert.Equal(1, Count(run, "[audio] play SE0030"));
	}

	[Fact]
	public void AnEmptySlotShowsNothingAndDoesNothing()
	{
		// Slot #2 is the glove slot, empty in a new game; clicking and right-clicking it change
		// nothing.
		using var run = Text(GameTests.NewGame().Do("key I", "wait 0.5", "call UI_ItemSlot#2.OnPointerEnter", "key Mouse0", "key Mouse1"));
		Assert.DoesNotContain("ItemDescription_Main/m_ItemName", LastText(run));
		Assert.Equal(-1, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.GLOVE).item_id);
		Assert.Empty(GameObject.Find("MapItems").GetComponentsInChildren<MapItem>());
		// The prefix covers every SE004x sound, including the equip sound SE0040.
		Assert.DoesNotContain("[audio] play SE004", run.Output);
		Assert.DoesNotContain("[audio] play SE0031", run.Output);
	}

	[Fact]
	public void PointingAtAStatShowsItsHintUntilThePointerLeaves()
	{
		// The stat lines follow the detail's order: STR, INT, VIT, MND, ATK, ...
		using var run = Text(GameTests.NewGame().Do("key I", "wait 0.5", "call UI_ParamSlot#4.OnPointerEnter"));
		Assert.Contains("UI_OperationDescription/description: ATK: raises the damage of physical attacks.", LastText(run));
		// Leaving the slot removes the hint from the next dump.
		Text(run.Do("call UI_ParamSlot#4.OnPointerExit"));
		Assert.DoesNotContain("UI_OperationDescription", LastText(run));
	}

	[Fact]
	public void TheInventoryHoldsNinetyItems()
	{
		using var run = GameTests.NewGame();
		// 83 potions more than the new game's 8: the last one is refused.
		for (int i = 0; i < 83; i++) Game.AddItemToInventory(ItemManager.Instance.CreateItem(100));
		// A story item then lands at the player's feet, and nothing can be unequipped.
		Text(run.Do("call Game_Adv_Main.AddItemToInventory 120", "key I", "wait 0.5", "call UI_ItemSlot#0.OnPointerEnter", "key Mouse0"));
		// 8 + 83 adds make 91, so the inventory stops at its limit of 90.
		Assert.Contains("UI_ItemCount/m_Text: Items 90/90", LastText(run));
		// The scroll never enters the full inventory; it is the one MapItem on the ground.
		Assert.Equal(0, Game.GetItemIDToInventoryCount(120));
		Assert.Single(GameObject.Find("MapItems").GetComponentsInChildren<MapItem>());
		// The full inventory has no room for the weapon, so clicking its slot leaves item 1000
		// equipped.
		Assert.Equal(1000, Game.GetEquipState(DEFINE.ITEM_EQUIP_PARTS.WEAPON).item_id);
		Assert.Contains("UI_OperationDescription/description: Right click: drop", LastText(run));
	}

	[Fact]
	public void TheSkillTreeRaisesASkillWithAPoint()
	{
		using var run = Text(GameTests.NewGame().Do("call Game_Adv_Main.AddItemToInventory 130", "key I", "wait 0.5", "call UI_ItemSlot#15.OnPointerEnter",
			"key Mouse0", "key Escape", "wait 0.5", "key S", "wait 0.5", "call UI_SkillTree_Entry#2.OnPointerEnter"));
		Assert.Contains("m_TitleText_Tier1: Tier 1 (Melee Basics Lv.1~)", run.Output);
		Assert.Contains("m_SkillDetail/m_SkillName: Rally <Active>", run.Output);
		// Reading the rebirth scroll (130) left exactly one point to spend.
		Assert.Contains("UI_SkillTree_Point/m_SkillPointTxt: Skill Points: 1", run.Output);
		Text(run.Do("call UI_SkillTree_Entry#2.OnClickLvUp"));
		// SE0110 plays on the level up.
		Assert.Contains("[audio] play SE0110", run.Output);
		// Carriage returns are stripped so the line break compares the same on every platform.
		Assert.Contains("Rally\n Lv.1 / 2  MP Cost 5", LastText(run).Replace("\r", ""));
		Assert.Contains("Skill Points: 0", LastText(run));
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ALevelUpButtonShowsOnlyWithEnoughPointsBelowTheMaximumLevel()
	{
		using var run = GameTests.NewGame().Do("key S", "wait 0.5");
		// A new game has no skill points, so the button for skill 1002 is hidden.
		Assert.False(LvupButton(1002).activeSelf);
		Game.AddSkillPoint(1);
		run.Do("wait 0.1");
		Assert.True(LvupButton(1002).activeSelf);
		// Level 1 of 2 is bought; level 2 costs two points.
		run.Do("call UI_SkillTree_Entry#2.OnClickLvUp", "wait 0.1");
		// Buying level 1 spent the only point.
		Assert.False(LvupButton(1002).activeSelf);
		Game.AddSkillPoint(5);
		run.Do("call UI_SkillTree_Entry#2.OnClickLvUp", "wait 0.1");
		// 5 points minus 2 for level 2 leaves 3.
		Assert.Equal(3, Game.GetSkillPoint());
		// Level 2 of 2 is the maximum, so this button stays hidden even with 3 points; the other
		// buttons are checked skill by skill.
		Assert.False(LvupButton(1002).activeSelf);
		Assert.False(LvupButton(1001).activeSelf);
		Assert.True(LvupButton(1000).activeSelf);
	}

	[Fact]
	public void HotKeysTakeASkillOrAPotionAndKeyOneUsesThePotion()
	{
		// Heavy Strike moves from the right click to Q; the right click keeps the attack.
		using var run = GameTests.NewGame().Do("call UI_Hotkey#2.OnClickHotkey", "wait 0.5", "call UI_HotkeySetup_Entry#1.OnClick", "wait 0.5");
		// Hotkey #2 is Q's slot (SLOT_00), and entry #1 in its setup list is skill 1001.
		Assert.Equal(1001, Game.GetPlayerState_Cmd(DEFINE.CMD_INDEX.SLOT_00).id);
		Assert.Equal(0, Game.GetPlayerState_Cmd(DEFINE.CMD_INDEX.CLICK_R).id);
		Text(run.Do("call UI_Hotkey#6.OnClickHotkey", "wait 0.5", "call UI_HotkeySetup_Entry#1.OnPointerEnter"));
		Assert.Contains("UI_HotkeySetup_Detail/m_NameAndCost: Healing Potion", run.Output);
		Text(run.Do("call UI_HotkeySetup_Entry#1.OnClick", "wait 0.5"));
		// Hotkey #6 is SLOT_04, and it shows the number of healing potions held: four in a new
		// game.
		Assert.Contains("UI_Hotkey_SLOT_04/m_ValueText: 4", LastText(run));
		CharacterManager.Instance.GetPlayerMapCharacter().CalcNowHP(-80);
		Text(run.Do("key Alpha1", "wait 0.5"));
		// Key 1 fires SLOT_04 and uses one potion, so HP rises and the count drops to 3.
		Assert.Contains("UI_PlayerGauge_0/Text: 78 / 108", LastText(run));
		Assert.Contains("UI_Hotkey_SLOT_04/m_ValueText: 3", LastText(run));
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheMapViewShowsTheMapNameAndTheMinimapThePlayersSymbol()
	{
		using var run = Text(GameTests.NewGame().Do("key M", "wait 0.5"));
		Assert.Contains("m_MapViewPrefab(Clone)/UI_MapView_MapName: Starting Point", run.Output);
		// Escape closes the map, and the click at (20.5, 20.5) walks the player there within the 2
		// seconds.
		Text(run.Do("key Escape", "wait 0.5", "mouse 20.5 20.5", "key Mouse0", "wait 2"));
		Assert.DoesNotContain("UI_MapView_MapName", LastText(run));
		// The minimap shows the player's new position as whole numbers.
		Assert.Contains("UI_Minimap/m_PosTxt: (X: 20 , Y:20)", LastText(run));
		Assert.True(GameObject.Find("Characters/Player/Minimap_CharacterSymbol").GetComponent<Image>().enabled);
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheQuestLogListsAnAcceptedQuestAndLTogglesTheCompactLog()
	{
		using var run = Text(GameTests.NewGame().Do("call UIManager.ExecNPCMenu type=QUEST_ORDER,adv_label=NONE,quest_id=1 false", "wait 0.5"));
		Assert.Contains("m_QuestName: Potion Supply", run.Output);
		// The count is 4/5 because the new game's four healing potions already count toward the
		// quest.
		Assert.Contains("m_Description: Gather <Healing Potion> 4/5", run.Output);
		Text(run.Do("key L"));
		// L switches to the compact log, which leaves out the quest's name.
		Assert.DoesNotContain("Potion Supply", LastText(run));
		Text(run.Do("call UI_QuestLog.OnClickMinimumButton"));
		Assert.Contains("m_QuestName: Potion Supply", LastText(run));
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheQuestLogNamesWhomToReportToAndTheSkillTreeTagsAPassive()
	{
		// Two herbs clear the merchant's quest, which waits to be reported to him.
		using var run = Text(GameTests.NewGame().Do("call UIManager.ExecNPCMenu type=QUEST_ORDER,adv_label=NONE,quest_id=100 false",
			"call Game_Adv_Main.AddItemToInventory 135", "call Game_Adv_Main.AddItemToInventory 135", "wait 0.5", "key S", "wait 0.5"));
		Assert.Contains("m_ReportTarget: Report to: Merchant", run.Output);
		// A passive skill shows "Passive Skill" where an active skill shows its MP cost.
		Assert.Contains("Undying\n Lv.0 / 1  Passive Skill", run.Output.Replace("\r", ""));
		Assert.DoesNotContain("!ERROR", run.Output);
	}

	[Fact]
	public void TextsUnderAFadedCanvasGroupAreNotListed()
	{
		// The slime's name once the pointer leaves it, then the equipment lines on a potion's description.
		using var run = Text(GameTests.NewGame().Do("call AdvDirectManager.SetEVLabel CEV0100", "wait 0.0167", "call Game_Adv_Main.AddCreateEnemy 18 20 100",
			"wait 1", "mouse 17.5 20", "wait 0.2"));
		// While the pointer is near the slime created at (18, 20), its name is listed.
		Assert.Contains("UI_EnemyParam/CanvasGroup/EnemyName: Slime", run.Output);
		Text(run.Do("mouse 25 25", "wait 0.2", "key I", "wait 0.5", "call UI_ItemSlot#0.OnPointerEnter", "wait 0.2", "call UI_ItemSlot#7.OnPointerEnter"));
		Assert.Contains("ItemDescription_Main/m_ItemName: Healing Potion", LastText(run));
		// The pointer has left the slime, so its faded name panel is left out.
		Assert.DoesNotContain("EnemyName", LastText(run));
		// Hovering the weapon slot first showed equipment lines; the potion hides them, and the
		// hidden group is not listed.
		Assert.DoesNotContain("m_ParentEquipDescriptionObj", LastText(run));
	}

	[Fact]
	public void AnAchievementUnlocksInPlayAndTheViewListsItWithTheStatistics()
	{
		using var run = Text(GameTests.NewGame().Do("key A", "wait 0.5"));
		// Neither of the two achievements is unlocked, and a locked one lists its name as ???.
		Assert.Contains("UnlockedCount: Unlocked: 0 / 2", run.Output);
		Assert.Contains("entryBase(Clone)/name: ???", run.Output);
		// Two walks of 3 seconds each unlock the walking achievement and show its notification.
		Text(run.Do("key Escape", "wait 0.5", "mouse 25 20", "key Mouse0", "wait 3", "mouse 20 20", "key Mouse0", "wait 3"));
		Assert.Contains("[audio] play SE0170", run.Output);
		Assert.Contains("UI_AchieveNotification/achieveName: First Steps", LastText(run));
		Text(run.Do("key A", "wait 0.5"));
		Assert.Contains("UnlockedCount: Unlocked: 1 / 2", LastText(run));
		Assert.Contains("entryBase(Clone)/description: Walk 10 steps.", LastText(run));
		Assert.Contains("MoveDistance: Distance walked: 1", LastText(run));
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void ThePauseMenuReplaysAPassedTutorialAndOpensTheConfig()
	{
		using var run = Text(GameTests.NewGame().Do("key O", "wait 0.5"));
		Assert.Contains("m_MenuTop/returnTitleTxt: Save and Return to Title", run.Output);
		run.Do("call UI_PauseMenu.OnClick_ReturnGame", "wait 0.5", "key O", "wait 0.5", "call UI_PauseMenu.OnClick_Tutorial", "wait 0.5");
		var entry = Object.FindObjectOfType<UI_TutorialEntry>();
		// No tutorial has been passed yet, so the entry's button is disabled.
		Assert.False(PlayerRun.Field<Button>(entry, "button").interactable);
		run.Do("call Game_Adv_Main.PassedTutorial 0", "call UI_Tutorial.OnClick_Return", "wait 0.5", "call UI_PauseMenu.OnClick_Tutorial", "wait 0.5");
		// After PassedTutorial 0, the reopened list enables the entry.
		Assert.True(PlayerRun.Field<Button>(entry, "button").interactable);
		run.Do("call UI_TutorialEntry.OnClickEntry", "wait 2");
		Assert.Contains("[adv] TUTORIAL00", run.Output);
		Assert.Equal(DEFINE.UI_MODE.TUTORIAL, UIManager.Instance.UIMode);
		run.Do("call UI_Tutorial.OnClick_Return", "wait 0.5", "call UI_PauseMenu.OnClick_Config", "wait 0.5",
			"set UI_ConfigPrefab.m_BGMVolSlider.value 0.5", "call UI_ConfigPrefab.OnValueChanged_BGMVol",
			"wait 0.1");
		// The BGM handler sets the first AudioSource's volume to the slider's 0.5.
		Assert.Equal(0.5f, AudioManager.Instance.GetComponents<AudioSource>()[0].volume);
		// The language list is locked outside Title.
		Assert.False(PlayerRun.Field<Dropdown>(Object.FindObjectOfType<UI_ConfigPrefab>(), "m_LanguageUI").interactable);
		run.Do("call UI_ConfigPrefab.OnClick_OK", "wait 0.5");
		// OK saves the settings as ConfigData in the run's data folder.
		Assert.True(File.Exists(Path.Combine(run.DataPath, "ConfigData")));
		run.Do("key Escape", "wait 0.5");
		// Escape from the pause menu returns the game to its main step.
		Assert.Equal(DEFINE.GAME_STEP.GAME_MAIN, Game.GetGameStep());
		Assert.DoesNotContain("[error]", run.Output);
	}

	[Fact]
	public void TheHudFollowsAQuestRewardABuffAndItsAnnouncement()
	{
		// Gathering the fifth potion clears the quest: money, a level and a skill point.
		using var run = Text(GameTests.NewGame().Do("call UIManager.ExecNPCMenu type=QUEST_ORDER,adv_label=NONE,quest_id=1 false", "wait 0.5",
			"call Game_Adv_Main.AddItemToInventory 100", "wait 0.5"));
		// The fifth healing potion completes quest 1, raising the player to level 2 with one skill
		// point.
		Assert.Contains("UI_PlayerLvText/m_Text: 2", run.Output);
		Assert.Contains("UI_Menu_SkillPoint/m_SkillPtText: 1", run.Output);
		// The level up raises maximum HP from 108 to 118.
		Assert.Contains("UI_PlayerGauge_0/Text: 108 / 118", run.Output);
		Text(run.Do("key I", "wait 0.5"));
		// The reward money shows in the inventory panel.
		Assert.Contains("m_MoneyCount/m_Value: 150", LastText(run));
		// Rally is learned, put on Q and cast.
		Text(run.Do("key Escape", "wait 0.5", "key S", "wait 0.5", "call UI_SkillTree_Entry#2.OnClickLvUp", "key Escape", "wait 0.5",
			"call UI_Hotkey#2.OnClickHotkey", "wait 0.5", "call UI_HotkeySetup_Entry#2.OnClick", "wait 0.5", "key Q", "wait 1"));
		// Casting Rally lowers MP to 50 of 60.
		Assert.Contains("UI_PlayerGauge_1/Text: 50 / 60", LastText(run));
		Assert.Contains("UI_Announce/baseEntry(Clone)/Text: Effect: ATK +10", LastText(run));
		Assert.Contains("UI_BuffState/m_EntryParent/m_EntryPrefab(Clone)/m_TimeText: 8.9", LastText(run));
		// The point was spent on Rally, so the skill point indicator is gone.
		Assert.DoesNotContain("UI_Menu_SkillPoint", LastText(run));
		Assert.DoesNotContain("[error]", run.Output);
	}
}
