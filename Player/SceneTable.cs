// The host's scene table: the root objects each scene of the build holds, and the content under
// the references where the code needs more than GetComponent gives. Scene files are not written;
// the engine fills the objects' other serialized references with placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class SceneTable
	{
		public const string FirstScene = "Startup";

		public static void Register()
		{
			Engine.Scenes.Clear();
			// The project's layers: the walls that block walking, skill shots and spawns.
			Engine.LayerNames[8] = "Obstacle";
			Engine.LayerNames[12] = "Obstacle_Map";
			// The managers are one persistent set, made in the first scene.
			Engine.Scenes["Startup"] = () =>
			{
				Managers();
				new GameObject("Startup_Main", typeof(Startup_Main));
			};
			Engine.Scenes["Title"] = () =>
			{
				new GameObject("Title_Main", typeof(Title_Main)).tag = "SceneScript_Main";
			};

			// The map scene: its script, the loader, the pathfinder, the player and the roots the code finds by name.
			Engine.Scenes["Game_Map"] = () =>
			{
				// The loader starts before the script that runs its first step.
				new GameObject("MapLoader", typeof(MapLoader));
				var main = new GameObject("Game_Map_Main", typeof(Game_Map_Main));
				main.tag = "SceneScript_Main";
				// The grid graph covers the maps (40 x 30 in Data_Map), a node per unit.
				var astar = new GameObject("AstarPath", typeof(AstarPath)).GetComponent<AstarPath>();
				astar.width = 40;
				astar.depth = 30;
				astar.center = new Vector3(20, 15, 0);
				var player = MakePlayer();
				player.AddComponent<FoW.FogOfWarUnit>();
				// The player's symbol, seen by the minimap camera.
				var symbol = Child(player, "Minimap_CharacterSymbol");
				symbol.AddComponent<Image>();
				SetField(symbol.AddComponent<Minimap_CharacterSymbol>(), "m_Character", player.GetComponent<MapCharacter>());
				foreach (string name in new[] { "MapItems", "BattleEffects", "SkillObjects", "MoveTargets" })
				{
					new GameObject(name);
				}
				new GameObject("PlayerMinion", typeof(PlayerMinion));
				var mapCamera = new GameObject("Camera_GameMap", typeof(Camera), typeof(MapCamera));
				mapCamera.tag = "MainCamera";
				var minimapCamera = new GameObject("Camera_MiniMap", typeof(Camera), typeof(FoW.FogOfWar));
				// The map's directional light, set from the map's row.
				new GameObject("MapDirectionalLight", typeof(Light), typeof(MapDirectionalLight)).GetComponent<Light>().type = LightType.Directional;
				// The name of the item under the pointer, placed over the map.
				new GameObject("ItemName", typeof(ItemName));
				var gameMapMain = main.GetComponent<Game_Map_Main>();
				SetField(gameMapMain, "PlayerObj", player);
				SetField(gameMapMain, "MapCamera", mapCamera.GetComponent<Camera>());
				SetField(gameMapMain, "MinimapCamera", minimapCamera.GetComponent<Camera>());
			};
			// The UI scene over the map: its script, camera and canvas, the HUD, and the item and operation descriptions.
			Engine.Scenes["Game_UI"] = () =>
			{
				new GameObject("Game_UI_Main", typeof(Game_UI_Main));
				new GameObject("Camera_UI", typeof(Camera));
				var canvas = new GameObject("Canvas_UI", typeof(RectTransform), typeof(Canvas));
				// An item description's equipment lines sit under the canvas group that hides them for other items.
				foreach (string name in new[] { "ItemDescription_Main", "ItemDescription_Sub" })
				{
					var description = new GameObject(name, typeof(UI_ItemDescription), typeof(CanvasGroup)).GetComponent<UI_ItemDescription>();
					var equip = FadedTexts(description, "m_ParentEquipDescriptionObj", "m_Rarity", "m_ItemLv", "m_Durability", "m_NowEquip");
					SetField(description, "m_Affixes", Enumerable.Range(0, DEFINE.MAX_ITEM_AFFIX_COUNT).Select(i => Child(equip, "m_Affixes_" + i).AddComponent<Text>()).ToArray());
				}
				var operation = new GameObject("UI_OperationDescription", typeof(RectTransform), typeof(CanvasGroup), typeof(UI_OperationDescription));
				SetField(operation.GetComponent<UI_OperationDescription>(), "canvasGroup", operation.GetComponent<CanvasGroup>());
				foreach (Type hud in new[] { typeof(UI_Top), typeof(UI_PlayerLvText), typeof(UI_Menu_SkillPoint), typeof(UI_Minimap),
					typeof(UI_QuestLog), typeof(UI_Announce), typeof(UI_AchieveNotification), typeof(UI_BuffState), typeof(UI_EnemyParam),
					typeof(UI_BrokenEquip), typeof(UI_CharPict), typeof(UI_Menu_DashMode), typeof(UI_Menu_Inventory), typeof(UI_Menu_SkillTree),
					typeof(UI_Menu_MapView), typeof(UI_Menu_ReturnTown), typeof(UI_Menu_PauseMenu), typeof(UI_Menu_Achieve) })
				{
					var part = Child(canvas, hud.Name);
					part.AddComponent(hud);
					if (hud == typeof(UI_Top) || hud == typeof(UI_Menu_SkillPoint) || hud == typeof(UI_CharPict)) part.AddComponent<CanvasGroup>();
				}
				// The panels' background: a click on it closes the open panel.
				Child(canvas, "UI_BG").AddComponent<UI_BG>();
				// The enemy's name and ability sit under the canvas group that hides them.
				FadedTexts(canvas.GetComponentInChildren<UI_EnemyParam>(), "CanvasGroup", "EnemyName", "EnemyAbility");
				// The quest log's entries are in its scroll view, which the compact mode hides.
				var questLog = canvas.GetComponentInChildren<UI_QuestLog>();
				var scrollView = Child(questLog.gameObject, "m_ScrollViewObj");
				SetField(questLog, "m_ScrollViewObj", scrollView);
				SetField(questLog, "m_EntryParent", Child(scrollView, "m_EntryParent"));
				for (int type = 0; type < 3; type++)
				{
					SetField(Child(canvas, "UI_PlayerGauge_" + type).AddComponent<UI_PlayerGauge>(), "m_Type", type);
				}
				// The broken equipment warning has a sign for each equipment part.
				var brokenEquip = canvas.transform.Find("UI_BrokenEquip").GetComponent<UI_BrokenEquip>();
				var signs = new List<UI_BrokenEquip.EquipState>();
				for (var part = DEFINE.ITEM_EQUIP_PARTS.WEAPON; part < DEFINE.ITEM_EQUIP_PARTS.MAX; part++)
				{
					var sign = Child(brokenEquip.gameObject, "Broken_" + part);
					signs.Add(new UI_BrokenEquip.EquipState { part = part, obj = sign, icon = sign.AddComponent<Image>() });
				}
				SetField(brokenEquip, "equipStateList", signs);
				// The bar's 11 slots: the two clicks and the hot keys 00-08.
				for (var index = DEFINE.CMD_INDEX.CLICK_L; index <= DEFINE.CMD_INDEX.SLOT_08; index++)
				{
					var hotkey = Child(canvas, "UI_Hotkey_" + index).AddComponent<UI_Hotkey>();
					SetField(hotkey, "m_Index", index);
					// The keys 1-4 (hot keys 04-07) hold items, the others skills.
					if (index >= DEFINE.CMD_INDEX.SLOT_04 && index <= DEFINE.CMD_INDEX.SLOT_07) SetField(hotkey, "m_Type", DEFINE.CMD_TYPE.ITEM);
				}
			};
			// The story scene: its script and the ADV engine.
			Engine.Scenes["Game_Adv"] = () =>
			{
				new GameObject("Game_Adv_Main", typeof(Game_Adv_Main));
				new GameObject("AdvEngine", typeof(Utage.AdvEngine));
			};
			// The gallery: its script, the picture and scene replay lists, a mode button for each and the replay description.
			Engine.Scenes["Gallery"] = () =>
			{
				var main = new GameObject("Gallery_Main", typeof(Gallery_Main)).GetComponent<Gallery_Main>();
				foreach (DEFINE.GALLERY_MODE mode in new[] { DEFINE.GALLERY_MODE.CG_VIEW, DEFINE.GALLERY_MODE.SCENE_REPLAY })
				{
					var list = new GameObject("UI_Gallery_" + mode, typeof(CanvasGroup), typeof(UI_Gallery)).GetComponent<UI_Gallery>();
					SetField(list, "mode", mode);
					SetField(main, mode == DEFINE.GALLERY_MODE.CG_VIEW ? "UI_CGView" : "UI_SceneReplay", list);
					SetField(new GameObject("GalleryModeChange_" + mode, typeof(GalleryModeChange)).GetComponent<GalleryModeChange>(), "changeMode", mode);
				}
				FadedTexts(new GameObject("GalleryDescription", typeof(GalleryDescription)).GetComponent<GalleryDescription>(), "canvasGrp", "descriptionText");
			};
			// The ending: its script and the new difficulty's announcement, hidden until it fades in; the managers when
			// it is started by name.
			Engine.Scenes["Ending"] = () =>
			{
				Managers();
				var main = new GameObject("Ending_Main", typeof(Ending_Main)).GetComponent<Ending_Main>();
				var announce = Child(main.gameObject, "UnlockNewDiffParent");
				announce.AddComponent<CanvasGroup>().alpha = 0f;
				SetField(main, "UnlockNewDiffParent", announce);
				SetField(main, "UnlockDiffTitle", Child(announce, "UnlockDiffTitle").AddComponent<Text>());
				SetField(main, "UnlockDiffDescription", Child(announce, "UnlockDiffDescription").AddComponent<Text>());
			};

			// The test scenes, started by name: each holds the managers its scripts look up.
			// The story tester: its labels, the player, and the move targets and map camera the code finds by name.
			Engine.Scenes["Test_Adv"] = () =>
			{
				Managers();
				var main = new GameObject("Test_Adv_Main", typeof(Test_Adv_Main)).GetComponent<Test_Adv_Main>();
				SetField(main, "m_Player", MakePlayer().GetComponent<MapCharacter>());
				SetField(main, "m_LabelList", new List<string> { "HEV0000", "HEV0010", "HEV0100", "HEV0120" });
				new GameObject("MoveTargets");
				new GameObject("Camera_GameMap", typeof(Camera));
			};
			// The effect tester: its effects go under BattleEffects, where the manager puts them.
			Engine.Scenes["Test_BattleEffect"] = () =>
			{
				Managers();
				var main = new GameObject("Test_BattleEffect_Main", typeof(Test_BattleEffect_Main)).GetComponent<Test_BattleEffect_Main>();
				SetField(main, "RootObj", new GameObject("BattleEffects"));
				MainCamera();
			};
			Engine.Scenes["Test_CharacterViewer"] = () =>
			{
				SetField(new GameObject("Test_CharacterViewer_Main", typeof(Test_CharacterViewer_Main)).GetComponent<Test_CharacterViewer_Main>(), "m_MainCamera", MainCamera());
			};
			Engine.Scenes["Test_MapViewer"] = () =>
			{
				Managers();
				SetField(new GameObject("Test_MapViewer_Main", typeof(Test_MapViewer_Main)).GetComponent<Test_MapViewer_Main>(), "mainCamera", MainCamera());
			};
			// The map tester: its player and map camera, and no map loader.
			Engine.Scenes["Game_MapTest"] = () =>
			{
				Managers();
				var main = new GameObject("Game_MapTest_Main", typeof(Game_MapTest_Main)).GetComponent<Game_MapTest_Main>();
				main.m_Player = MakePlayer();
				main.m_MapCamera = MainCamera();
			};

			Engine.Content.Clear();
			// References the scenes leave empty: the scripts set them while they run.
			foreach (string key in new[] { "UIManager.m_ViewParamEnemy", "Game_Map_Main.m_CursorHitCharObj", "Game_Map_Main.m_CursorHitItemObj",
				"MapCamera.m_TrackingTarget", "MapCharacter.Player", "MapCharacter.TrackingItemObj", "MapCharacter.TrackingNPCObj",
				"MapCharacter.m_AccessingNPCObj", "MapCharacter.m_ParentCharObj", "SkillObject.m_CreateChar", "SkillObject.m_CreateCharObj" })
			{
				Engine.Content[key] = null;
			}
			Engine.Content["Title_Main.m_DataMenuParent"] = go => go.AddComponent<UI_DataMenuParent>();
			// The load and new game menu's dialog text sits under the dialog's canvas group.
			Engine.Content["UI_DataMenuParent.m_DataMenuPrefab"] = go => FadedTexts(go.AddComponent<UI_DataMenuPrefab>(), "m_DialogCanvasGrp", "m_DialogTxt");
			// The difficulty menu lists one entry per difficulty; its dialog text sits under the dialog's canvas group.
			Engine.Content["Title_Main.m_DiffMenuParent"] = go =>
			{
				FadedTexts(go.AddComponent<DiffMenuParent>(), "dialogCanvasGrp", "dialogTxt");
				foreach (DEFINE.GAME_DIFF diff in new[] { DEFINE.GAME_DIFF.EASY, DEFINE.GAME_DIFF.NORMAL, DEFINE.GAME_DIFF.NIGHTMARE, DEFINE.GAME_DIFF.HELL })
				{
					SetField(Child(go, "DiffMenuEntry_" + diff).AddComponent<DiffMenuEntry>(), "diff", diff);
				}
			};
			// A character's hit and mouse colliders, and a map item's mouse collider, carry the tags the clicks and skills look for.
			Engine.Content["MapCharacter.HitCollider"] = go => go.tag = "Collider_CharHit";
			Engine.Content["MapCharacter.MouseCollider"] = go => go.tag = "Collider_CharMouse";
			Engine.Content["MapItem.m_MouseCollider"] = go => go.tag = "Collider_ItemMouse";
			// A skill object hits through its own trigger collider.
			Engine.Content["SkillManager.PrefabSkillObject"] = go =>
			{
				var collider = go.AddComponent<BoxCollider2D>();
				collider.isTrigger = true;
				SetField(go.AddComponent<SkillObject>(), "Collider", collider);
			};
			// The game over panel's buttons.
			Engine.Content["UI_GameOver.m_UIPrefab"] = go => go.AddComponent<UI_GameOverPrefab>();
			// A map's exits, story triggers and waypoints hold their own trigger; a waypoint's guide appears once it is unlocked.
			Engine.Content["MapChanger"] = go => Trigger(go);
			Engine.Content["AdvStarter_Col"] = go =>
			{
				Trigger(go);
				go.AddComponent<Rigidbody2D>();
			};
			Engine.Content["Waypoint"] = go => SetField(go.GetComponent<Waypoint>(), "m_Collider", Trigger(go));
			Engine.Content["Waypoint.m_NPCSpawner"] = go =>
			{
				var spawner = go.AddComponent<NPCSpawner>();
				spawner.enabled = false;
				SetField(spawner, "m_SpawnNPC_id", 501);
				SetField(spawner, "m_MenuList", new List<NPC_Menu> { new NPC_Menu { uiText_id = 204, type = DEFINE.NPC_MENU_TYPE.WAYPOINT, adv_label = "NONE", scenarioFlags = new ScenarioFlagState[0] } });
			};
			// The waypoint list: a filter tab for each act.
			Engine.Content["UI_Waypoint.m_WaypointPrefab"] = go =>
			{
				var list = go.AddComponent<UI_WaypointPrefab>();
				foreach (DEFINE.MAP_ACT_CATEGORY act in new[] { DEFINE.MAP_ACT_CATEGORY.ACT1, DEFINE.MAP_ACT_CATEGORY.ACT2, DEFINE.MAP_ACT_CATEGORY.ACT3, DEFINE.MAP_ACT_CATEGORY.ACT4 })
				{
					var tab = Child(go, "UI_WaypointFilterTab_" + act).AddComponent<UI_WaypointFilterTab>();
					SetField(tab, "m_WaypointPrefab", list);
					SetField(tab, "m_Category", act);
				}
			};
			// The shortcut list: the town and the forest, each reached at its exit 1.
			Engine.Content["ShortcutMove_Top.ShortcutMoveUI"] = go =>
			{
				foreach (int map in new[] { 110, 200 })
				{
					var entry = Child(go, "ShortcutMove_Entry_" + map).AddComponent<ShortcutMove_Entry>();
					SetField(entry, "mapID", map);
					SetField(entry, "mapChangerID", 1);
				}
			};
			// The camera child of a map with its lights on (Data_Map 300): a light that the camera switches off while the map view is open.
			Engine.Content["Prefabs/MapCameraChild/CameraLight"] = go =>
			{
				go.tag = "MapCameraChildObj";
				go.AddComponent<Light>();
			};
			// Flagged map tiles, and an obstacle's collider on the wall layer and the picture its script removes.
			Engine.Content["MapTile_Object"] = go => Child(go, "Map").AddComponent<Nostalgia.Map>();
			Engine.Content["MapObstacle"] = go =>
			{
				go.layer = 8;
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<BoxCollider2D>();
			};
			// The debug item maker: its fields and a rarity toggle for common (on), magic and epic.
			Engine.Content["UI_DebugItemCreate.m_PrefabObj"] = go =>
			{
				var rarity = new[] { "COMMON", "MAGIC", "EPIC" }.Select(r => Child(go, "Rarity_" + r).AddComponent<Toggle>()).ToArray();
				for (int i = 0; i < rarity.Length; i++) rarity[i].isOn = i == 0;
				SetField(go.AddComponent<UI_DebugItemCreatePrefab>(), "Rarity", rarity);
			};
			// An enemy's sprite fades out as it dies; the enemy carries its light and its HP bar.
			Engine.Content["Prefabs/Enemy_Base"] = go =>
			{
				var enemy = go.AddComponent<MapCharacter>();
				var sprite = CharSprite(go, enemy);
				var fade = sprite.gameObject.AddComponent<CharacterSprite>();
				SetField(fade, "SpriteRenderer", sprite);
				SetField(fade, "MapCharacter", enemy);
				CharacterLight(go);
				HPGauge(go, enemy);
			};
			// The player's summon: its sprite and its HP bar.
			Engine.Content["Prefabs/PlayerSummon_Base"] = go =>
			{
				var summon = go.AddComponent<MapCharacter>();
				CharSprite(go, summon);
				HPGauge(go, summon);
			};
			// An NPC carries its name plate and its light.
			Engine.Content["Prefabs/NPC_Base"] = go =>
			{
				SetField(Child(go, "CharacterName").AddComponent<CharacterName>(), "MapCharacter", go.AddComponent<MapCharacter>());
				CharacterLight(go);
			};
			// A map holds its spawners and exits in groups, where the code counts and finds them; they go with the map.
			foreach (var map in ((Data_Map)Engine.LoadDataAsset(typeof(Data_Map))).sheets.SelectMany(sheet => sheet.list))
			{
				Engine.Content["Prefabs/Map/" + map.prefabName] = go =>
				{
					foreach (string name in new[] { "EnemySpawners", "NPCSpawners", MapManager.MAPCHANGER_PARENT_OBJ_NAME }) Child(go, name);
					if (map.id != 110) return;
					// The town's portal, among its NPC spawners a unit above where the return to town lands: its spawner (the portal
					// NPC, one MAP_PORTAL menu) waits off until the portal, kept only while a portal is saved, enables it.
					var portal = Child(go.transform.Find("NPCSpawners").gameObject, "MapPortal");
					portal.transform.position = new Vector3(22, 19, 0);
					var spawner = portal.AddComponent<NPCSpawner>();
					spawner.enabled = false;
					SetField(spawner, "m_SpawnNPC_id", 502);
					SetField(spawner, "m_MenuList", new List<NPC_Menu> { new NPC_Menu { uiText_id = 205, type = DEFINE.NPC_MENU_TYPE.MAP_PORTAL, adv_label = "NONE", scenarioFlags = new ScenarioFlagState[0] } });
					SetField(portal.AddComponent<MapPortal>(), "npcSpawner", spawner);
				};
			}
			// The shop: its wares, the shopkeeper's line, a row selling each item category and the notice before a rare sale.
			Engine.Content["UI_Inventory.m_ShopPrefab"] = go =>
			{
				go.AddComponent<UI_ShopPrefab>();
				Child(go, "UI_ShopSerif").AddComponent<UI_ShopSerif>();
				foreach (DEFINE.ITEM_CATEGORY category in new[] { DEFINE.ITEM_CATEGORY.CONSUMABLE, DEFINE.ITEM_CATEGORY.EQUIP, DEFINE.ITEM_CATEGORY.COLLECTABLE })
				{
					SetField(Child(go, "UI_ShopAllSellCategory_" + category).AddComponent<UI_ShopAllSellCategory>(), "m_Category", category);
				}
				Child(go, "UI_Shop_SellNotice").AddComponent<UI_Shop_SellNotice>();
			};
			Engine.Content["UI_Inventory.m_RepairPrefab"] = go => go.AddComponent<UI_Inventory_AllRepair>();
			// The affix editor: its line, a tab for each edit type, the conversion of all equipment and the notice before a conversion.
			Engine.Content["UI_Inventory.m_EditPrefab"] = go =>
			{
				go.AddComponent<UI_EditPrefab>();
				Child(go, "UI_EditSerif").AddComponent<UI_EditSerif>();
				foreach (DEFINE.UI_AFFIX_EDIT_TYPE type in new[] { DEFINE.UI_AFFIX_EDIT_TYPE.AFFIX, DEFINE.UI_AFFIX_EDIT_TYPE.MATERIAL })
				{
					SetField(Child(go, "UI_EditFilterTab_" + type).AddComponent<UI_EditFilterTab>(), "m_Type", type);
				}
				Child(go, "UI_Edit_AllConversion").AddComponent<UI_Edit_AllConversion>();
				Child(go, "UI_Edit_ConversionNotice").AddComponent<UI_Edit_ConversionNotice>();
			};
			// The item chosen for editing has a material icon for each rarity.
			Engine.Content["UI_EditPrefab.m_EditItem"] = go =>
			{
				var icons = new Image[(int)DEFINE.ITEM_RARITY.MAX];
				for (int i = 0; i < icons.Length; i++) icons[i] = Child(go, "m_MaterialIcon_" + (DEFINE.ITEM_RARITY)i).AddComponent<Image>();
				SetField(go.AddComponent<UI_Edit_TargetItem>(), "m_MaterialIcon", icons);
			};
			// A material row has an icon for each rarity, made and spent.
			Engine.Content["UI_EditPrefab.m_MaterialEntryPrefab"] = go =>
			{
				var entry = go.AddComponent<UI_EditMaterialEntry>();
				foreach (string field in new[] { "m_Icon", "m_CostIcon" })
				{
					var icons = new Image[(int)DEFINE.ITEM_RARITY.MAX];
					for (int i = 0; i < icons.Length; i++) icons[i] = Child(go, field + "_" + (DEFINE.ITEM_RARITY)i).AddComponent<Image>();
					SetField(entry, field, icons);
				}
			};
			// The hot key setup panel shows the detail of the entry pointed at.
			Engine.Content["Game_UI_Main.m_HotkeySetup"] = go =>
			{
				go.AddComponent<UI_HotkeySetup>();
				Child(go, "UI_HotkeySetup_Detail").AddComponent<UI_HotkeySetup_Detail>();
			};
			// The inventory panel: the seven equipment slots, the item count, the character's parameters and the sort button.
			Engine.Content["Game_UI_Main.m_UIInventory"] = go =>
			{
				var inventory = go.AddComponent<UI_Inventory>();
				var equipSlots = new UI_ItemSlot[7];
				for (int part = 0; part < equipSlots.Length; part++)
				{
					equipSlots[part] = Child(go, "UI_EquipSlot").AddComponent<UI_ItemSlot>();
				}
				SetField(inventory, "m_EquipSlots", equipSlots);
				Child(go, "UI_ItemCount").AddComponent<UI_ItemCount>();
				Child(go, "UI_Inventory_CharacterParam_Top").AddComponent<UI_Inventory_CharacterParam_Top>();
				// Each stat line of the detail shows its hint when pointed at.
				var detail = Child(go, "UI_Inventory_CharacterParam_Detail").AddComponent<UI_Inventory_CharacterParam_Detail>();
				string[] stats = { "m_StrText", "m_IntText", "m_VitText", "m_MndText", "m_AtkText", "m_MAtkText", "m_DefText", "m_MDefText", "m_FRText",
					"m_CRText", "m_LRText", "m_AttackSpdText", "m_CastSpdText", "m_CriticalChanceText", "m_CriticalDmgRateText", "m_MoveSpdText" };
				for (int type = 0; type < stats.Length; type++)
				{
					var line = Child(detail.gameObject, stats[type]);
					SetField(detail, stats[type], line.AddComponent<Text>());
					SetField(line.AddComponent<UI_ParamSlot>(), "type", type);
				}
				Child(go, "UI_ItemSortTab").AddComponent<UI_ItemSortTab>();
			};
			// The character picture beside the equipment slots.
			Engine.Content["UI_Inventory.m_EquipCharacterPrefab"] = go => go.AddComponent<UI_Inventory_Equip_Character>();
			// The inventory's money line (it follows the money while a panel is open).
			Engine.Content["UI_Inventory.m_MoneyCount"] = go => go.AddComponent<UI_Money>();
			// The affix editor's material counts, one per rarity the materials have.
			Engine.Content["UI_Inventory.m_MaterialCount"] = go =>
			{
				for (var rarity = DEFINE.ITEM_RARITY.COMMON; rarity < DEFINE.ITEM_RARITY.MAX; rarity++)
				{
					SetField(Child(go, "UI_MaterialValue_" + rarity).AddComponent<UI_MaterialValue>(), "m_Rarity", rarity);
				}
			};
			// The filter tabs: all items, consumables, equipment, collectables and valuables.
			Engine.Content["UI_Inventory.m_FilterTab"] = go =>
			{
				foreach (DEFINE.ITEM_CATEGORY filter in new[] { DEFINE.ITEM_CATEGORY.NONE, DEFINE.ITEM_CATEGORY.CONSUMABLE, DEFINE.ITEM_CATEGORY.EQUIP,
					DEFINE.ITEM_CATEGORY.COLLECTABLE, DEFINE.ITEM_CATEGORY.VALUABLE })
				{
					SetField(Child(go, "UI_ItemFilterTab_" + filter).AddComponent<UI_ItemFilterTab>(), "m_Filter", filter);
				}
			};
			// The skill tree shows the player's skill points under the label of UI text 10.
			Engine.Content["Game_UI_Main.m_UISkillTree"] = go =>
			{
				go.AddComponent<UI_SkillTree>();
				SetField(Child(go, "UI_SkillTree_Point").AddComponent<UI_SkillTree_Point>(), "m_UITextID", 10);
			};
			// The map view shows the current map's name.
			Engine.Content["UI_MapView.m_MapViewPrefab"] = go => Child(go, "UI_MapView_MapName").AddComponent<UI_MapView_MapName>();
			// The achievement screen: its list of achievements and the play statistics.
			Engine.Content["UI_AchieveView.achieveViewPrefab"] = go => go.AddComponent<UI_AchieveViewPrefab>();
			// The tutorial viewer lists one entry per tutorial.
			Engine.Content["Game_UI_Main.uiTutorial"] = go =>
			{
				go.AddComponent<UI_Tutorial>();
				foreach (Data_Tutorial.Param tutorial in ((Data_Tutorial)Engine.LoadDataAsset(typeof(Data_Tutorial))).sheets[0].list)
				{
					SetField(Child(go, "UI_TutorialEntry_" + tutorial.id).AddComponent<UI_TutorialEntry>(), "id", tutorial.id);
				}
			};
			// An announcement line: its marker and its text.
			Engine.Content["UI_Announce.baseEntry"] = go =>
			{
				go.AddComponent<AnnounceMsgEntry>();
				Child(go, "Text").AddComponent<Text>();
			};
			// The config screen: its language list (JP, EN, ZH_CN) and one row per key binding.
			Engine.Content["UI_Config.m_ConfigPrefab"] = go =>
			{
				var config = go.AddComponent<UI_ConfigPrefab>();
				var language = Child(go, "m_LanguageUI").AddComponent<Dropdown>();
				language.options.AddRange(new[] { new Dropdown.OptionData("JP"), new Dropdown.OptionData("EN"), new Dropdown.OptionData("ZH_CN") });
				SetField(config, "m_LanguageUI", language);
				foreach (string name in KeyBindNames)
				{
					SetField(Child(go, "KeyBindEntry_" + name).AddComponent<KeyBindEntry>(), "m_EntryName", name);
				}
			};
		}

		private static readonly string[] KeyBindNames =
		{
			"HotKey00", "HotKey01", "HotKey02", "HotKey03", "HotKey04", "HotKey05", "HotKey06", "HotKey07", "ChangeMode_Dash",
			"OpenSkillTree", "OpenInventory", "OpenMapView", "ChangeQuestLog", "ReturnTown", "OpenPauseMenu", "OpenAchieveMenu",
		};

		// The managers, one persistent set. A scene started by name holds them too; reached later, its copy would
		// destroy itself in Awake, so it is left out.
		private static void Managers()
		{
			if (UnityEngine.Object.FindObjectOfType<GameManager>() != null) return;
			new GameObject("Managers", typeof(ParamManager), typeof(ConfigManager), typeof(AudioManager), typeof(GameManager),
				typeof(UIManager), typeof(FadeManager), typeof(MapManager), typeof(CharacterManager), typeof(SkillManager),
				typeof(ItemManager), typeof(AdvDirectManager), typeof(BattleEffectManager), typeof(AnimationManager), typeof(GalleryManager));
		}

		// The player under Characters: its script, its one pathfinding agent (the setter requires the AILerp), the bar
		// shown while it casts the return to town, and its light.
		private static GameObject MakePlayer()
		{
			var player = Child(new GameObject("Characters"), "Player");
			var character = player.AddComponent<MapCharacter>();
			player.AddComponent<Pathfinding.AIDestinationSetter>();
			player.AddComponent<Seeker>();
			SetField(Child(player, "CharacterCastReturnTown").AddComponent<CharacterCastReturnTown>(), "m_MapCharacter", character);
			CharacterLight(player);
			return player;
		}

		// A character's point light, set from the map's row.
		private static void CharacterLight(GameObject character)
		{
			Child(character, "CharacterPointLight").AddComponent<Light>().gameObject.AddComponent<CharacterPointLight>();
		}

		// A character's sprite, with a blank picture as its prefab holds one (no art is shipped).
		private static SpriteRenderer CharSprite(GameObject go, MapCharacter character)
		{
			var sprite = Child(go, "m_CharSprite").AddComponent<SpriteRenderer>();
			sprite.sprite = new Sprite();
			SetField(character, "m_CharSprite", sprite);
			return sprite;
		}

		// A character's HP bar: its gauge, sized from the character's sprite, with its background and fill.
		private static void HPGauge(GameObject go, MapCharacter character)
		{
			var canvas = Child(go, "HPGaugeCanvas");
			var gauge = canvas.AddComponent<CharacterHPGauge>();
			SetField(gauge, "MapCharacter", character);
			SetField(gauge, "CanvasScaler", canvas.AddComponent<CanvasScaler>());
			SetField(gauge, "BG", Child(canvas, "BG").AddComponent<Image>());
			SetField(gauge, "Fill", Child(canvas, "Fill").AddComponent<Image>());
			SetField(character, "HPGaugeCanvas", canvas);
		}

		private static BoxCollider2D Trigger(GameObject go)
		{
			var collider = go.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			return collider;
		}

		private static Camera MainCamera()
		{
			var camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			return camera.GetComponent<Camera>();
		}

		private static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		// A value the scene sets in the inspector.
		private static void SetField(object target, string name, object value)
		{
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			field.SetValue(target, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
		}

		// Texts the code hides by fading a canvas group sit under that group (the field holds it or its object).
		private static GameObject FadedTexts(Component owner, string groupField, params string[] textFields)
		{
			var group = Child(owner.gameObject, groupField);
			var canvasGroup = group.AddComponent<CanvasGroup>();
			FieldInfo field = owner.GetType().GetField(groupField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			field.SetValue(owner, field.FieldType == typeof(GameObject) ? group : canvasGroup);
			foreach (string text in textFields)
			{
				SetField(owner, text, Child(group, text).AddComponent<Text>());
			}
			return group;
		}
	}
}
