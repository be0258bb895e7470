/*
 * Boots the player through PlayerRun, drives it with text commands such as wait and key, and
 * checks the path from splash to Title in the logged Output and in the ConfigData file under the
 * run's DataPath. The config tests pair up: a first start writes the defaults, and a later start
 * reads an edited copy back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void SplashPlaysALogoVoiceThenAsksForTitle()
	{
		using var run = new PlayerRun().Boot().Do("wait 8");
		string output = run.Output;
		// The voice must be logged, and Title only after it, so a Title logged before the voice
		// fails.
		var voice = Regex.Match(output, @"\[audio\] play cmnv_(riru|tany|soph|mimi)_1000");
		Assert.True(voice.Success, output);
		Assert.True(output.IndexOf("Title", voice.Index, StringComparison.Ordinal) > voice.Index, output);
		Assert.DoesNotContain("[error]", output);
	}

	// The splash holds about 3.3 s after the logo; a click only cuts it in its last 1.15 s.
	[Fact]
	public void MouseClickShortensOnlyTheEndOfTheSplash()
	{
		int FramesToTitle(params string[] commands)
		{
			using var run = new PlayerRun().Boot().Do(commands);
			while (!run.Output.Contains("Title") && Time.frameCount < 600) run.Do("wait 0.0167");
			return Time.frameCount;
		}

		int plain = FramesToTitle();
		Assert.Equal(plain, FramesToTitle("wait 1", "key Mouse0"));
		// 40 frames at 0.0167 s is about 0.67 s, so a click at 2.9 s must save at least that much,
		// while one at 1 s saves nothing.
		Assert.True(FramesToTitle("wait 2.9", "key Mouse0") < plain - 40);
	}

	[Fact]
	public void ConfigFirstStartWritesTheDefaults()
	{
		using var run = new PlayerRun().Boot().Do("wait 0.1");
		ConfigManager config = ConfigManager.Instance;
		Assert.Equal(DEFINE.LANG_SETTING.EN, config.Language);
		Assert.Equal(1f, config.BGMVolume);
		Assert.Equal(1f, config.AdvVoiceVolume);
		JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(run.DataPath, "ConfigData")));
		Assert.Equal(16, ((JArray)saved["Config"]["keyBindDataList"]).Count);
		Assert.Equal("Alpha1", config.GetSettingKey("HotKey04"));
		Assert.Equal("None", config.GetSettingKey("HotKey08"));
	}

	[Fact]
	public void ConfigLaterStartLoadsTheSavedValues()
	{
		using var first = new PlayerRun().Boot().Do("wait 0.1");
		string file = Path.Combine(first.DataPath, "ConfigData");
		JObject saved = JObject.Parse(File.ReadAllText(file));
		saved["Config"]["bgmVolume"] = 0.25f;
		File.WriteAllText(file, saved.ToString());

		using var second = new PlayerRun();
		// The edited file is copied in before Boot, so the second start finds a saved config and
		// does not write defaults.
		Directory.CreateDirectory(second.DataPath);
		File.Copy(file, Path.Combine(second.DataPath, "ConfigData"));
		second.Boot().Do("wait 0.1");
		Assert.Equal(0.25f, ConfigManager.Instance.BGMVolume);
		Assert.Equal(16, ConfigManager.Instance.KeyBindDataList.Count);
	}
}
