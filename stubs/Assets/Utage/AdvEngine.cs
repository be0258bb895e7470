// Stand-in for Utage's AdvEngine, the visual-novel engine: a whole engine, not rebuilt. It takes
// the settings and scenario variables the game gives it; a jumped-to scenario is printed and ends
// on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	public class AdvEngine : MonoBehaviour
	{
		private AdvConfig m_Config;
		private AdvParamManager m_Param;
		private SoundManager m_SoundManager;
		private AdvUiManager m_UiManager;
		private AdvGraphicManager m_GraphicManager;
		private AdvPage m_Page;
		// The frame of the last JumpScenario; -1 before any scenario.
		private int m_JumpFrame = -1;

		public AdvConfig Config { get { return m_Config ?? (m_Config = new AdvConfig()); } }

		public AdvParamManager Param { get { return m_Param ?? (m_Param = new AdvParamManager()); } }

		public SoundManager SoundManager { get { return m_SoundManager ?? (m_SoundManager = new SoundManager()); } }

		public AdvUiManager UiManager { get { return m_UiManager ?? (m_UiManager = new AdvUiManager()); } }

		public AdvGraphicManager GraphicManager { get { return m_GraphicManager ?? (m_GraphicManager = new AdvGraphicManager()); } }

		public AdvPage Page { get { return m_Page ?? (m_Page = new AdvPage(this)); } }

		/// <summary>
		/// True when no scenario is playing: before the first jump, and from the frame after a jump.
		/// </summary>
		public bool IsEndScenario
		{
			get { return m_JumpFrame < 0 || Time.frameCount > m_JumpFrame; }
		}

		/// <summary>
		/// Starts the scenario at label.
		/// </summary>
		public void JumpScenario(string label)
		{
			Debug.Log("[adv] " + label);
			m_JumpFrame = Time.frameCount;
		}
	}

	/// <summary>
	/// The player's ADV settings.
	/// </summary>
	public class AdvConfig
	{
		public float VoiceVolume { get; set; } = 1f;

		public float MessageSpeed { get; set; } = 0.5f;

		public bool IsAutoBrPage { get; set; }

		public float AutoBrPageSpeed { get; set; } = 0.5f;

		public VoiceStopType VoiceStopType { get; set; } = VoiceStopType.OnClick;

		// Set by the SetSkipInputCtl scenario command: skipping goes on without input.
		public bool IsForceSkipInputCtl { get; private set; }

		public void SetForceSkipInputCtl(bool isForce)
		{
			IsForceSkipInputCtl = isForce;
		}
	}

	/// <summary>
	/// The scenario variables.
	/// </summary>
	public class AdvParamManager
	{
		private readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();

		public bool TrySetParameter(string name, object parameter)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			m_Params[name] = parameter;
			return true;
		}

		public object GetParameter(string name)
		{
			object value;
			return m_Params.TryGetValue(name, out value) ? value : null;
		}
	}

	public class SoundManager
	{
		// Nothing is voiced: there is no voice to stop.
		public void StopVoice()
		{
		}
	}

	public class AdvUiManager
	{
		// When false, a click does not advance the text.
		public bool IsInputTrigCustom { get; set; } = true;
	}

	public class AdvGraphicManager
	{
		public bool IsEventMode { get; set; }
	}

	/// <summary>
	/// The page (text) being shown.
	/// </summary>
	public class AdvPage
	{
		private readonly AdvEngine m_Engine;

		public AdvPage(AdvEngine engine)
		{
			m_Engine = engine;
		}

		// A page can be skipped while its scenario plays.
		public bool EnableSkip()
		{
			return !m_Engine.IsEndScenario;
		}
	}

	/// <summary>
	/// The chosen language of the scenario texts.
	/// </summary>
	public class LanguageManagerBase
	{
		private static LanguageManagerBase s_Instance;

		public static LanguageManagerBase Instance
		{
			get { return s_Instance ?? (s_Instance = new LanguageManagerBase()); }
		}

		public string CurrentLanguage { get; set; } = "Japanese";
	}
}
