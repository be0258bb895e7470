// The host's scene table: the root objects each scene of the build holds, and the content under
// the references where the code needs more than GetComponent gives. Scene files are not written;
// the engine fills the objects' other serialized references with placeholders.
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
			// The managers are one persistent set, made in the first scene.
			Engine.Scenes["Startup"] = () =>
			{
				new GameObject("Managers", typeof(ParamManager), typeof(ConfigManager), typeof(AudioManager), typeof(GameManager),
					typeof(UIManager), typeof(FadeManager), typeof(MapManager), typeof(CharacterManager), typeof(SkillManager),
					typeof(ItemManager), typeof(AdvDirectManager), typeof(BattleEffectManager), typeof(AnimationManager), typeof(GalleryManager));
				new GameObject("Startup_Main", typeof(Startup_Main));
			};
			Engine.Scenes["Title"] = () =>
			{
				new GameObject("Title_Main", typeof(Title_Main)).tag = "SceneScript_Main";
			};

			Engine.Content.Clear();
			Engine.Content["Title_Main.m_DataMenuParent"] = go => go.AddComponent<UI_DataMenuParent>();
			// The difficulty menu lists one entry per difficulty.
			Engine.Content["Title_Main.m_DiffMenuParent"] = go =>
			{
				go.AddComponent<DiffMenuParent>();
				foreach (DEFINE.GAME_DIFF diff in new[] { DEFINE.GAME_DIFF.EASY, DEFINE.GAME_DIFF.NORMAL, DEFINE.GAME_DIFF.NIGHTMARE, DEFINE.GAME_DIFF.HELL })
				{
					SetField(Child(go, "DiffMenuEntry_" + diff).AddComponent<DiffMenuEntry>(), "diff", diff);
				}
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

		private static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		// A value the scene sets in the inspector.
		private static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
