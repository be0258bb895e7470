// Stand-in for Unity's runtime services: time, input, application, screen, log, random,
// yield instructions, resources and scene management. All of it is driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		// Fixed, so a run is the same every time.
		public const float FrameTime = 1f / 60f;
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return FrameTime; } }
		public static float unscaledDeltaTime { get { return FrameTime; } }
		public static float time { get { return frameCount * FrameTime; } }
		/// <summary>
		/// Follows game time, unlike Unity, where realtimeSinceStartup counts real seconds and
		/// keeps running while the game is paused or slow.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}

	/// <summary>Input fed by the host: a pressed key is down for one frame, a held key for its frames.</summary>
	public static class Input
	{
		// The project's input-manager buttons and the keys they name (the game binds the same to cInput).
		private static readonly Dictionary<string, KeyCode> s_Buttons = new Dictionary<string, KeyCode>
		{
			{ "LeftClick", KeyCode.Mouse0 }, { "RightClick", KeyCode.Mouse1 }, { "ChangeMode_Dash", KeyCode.Space },
		};

		private static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
		private static Dictionary<KeyCode, int> s_Held = new Dictionary<KeyCode, int>();
		private static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		private static float s_PendingWheel;
		private static float s_Wheel;

		internal static void Press(KeyCode key) { s_Pending.Add(key); }

		internal static void Hold(KeyCode key, int frames) { s_Held[key] = frames; }

		internal static void Scroll(float amount) { s_PendingWheel += amount; }

		internal static void BeginFrame()
		{
			var previous = s_Current;
			s_Current = s_Pending;
			foreach (var key in new List<KeyCode>(s_Held.Keys))
			{
				if (s_Held[key]-- > 0) s_Current.Add(key);
				else s_Held.Remove(key);
			}
			s_Down = new HashSet<KeyCode>(s_Current);
			s_Down.ExceptWith(previous);
			s_Up = previous;
			s_Up.ExceptWith(s_Current);
			s_Pending = new HashSet<KeyCode>();
			s_Wheel = s_PendingWheel;
			s_PendingWheel = 0f;
		}

		internal static void Clear()
		{
			s_Pending.Clear();
			s_Held.Clear();
			s_Current.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_PendingWheel = s_Wheel = 0f;
			mousePosition = Vector3.zero;
		}

		/// <summary>Where the host put the pointer, in screen pixels.</summary>
		public static Vector3 mousePosition { get; internal set; }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_Current.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetButton(string buttonName) { return s_Buttons.TryGetValue(buttonName, out var key) && GetKey(key); }
		public static bool GetButtonDown(string buttonName) { return s_Buttons.TryGetValue(buttonName, out var key) && GetKeyDown(key); }
		// Only the wheel is an axis here.
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? s_Wheel : 0f; }
		public static void ResetInputAxes() { s_Down.Clear(); s_Current.Clear(); s_Wheel = 0f; }
	}

	public static class Application
	{
		private static string s_PersistentDataPath;

		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always false, so any editor-only branch in the game never runs here.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		/// <summary>A folder of the player's own; the host or a test may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Pathfinding");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		public static void Quit() { Engine.RequestQuit(); }

		public static void CancelQuit() { Engine.CancelQuit(); }
	}

	public static class Screen
	{
		public static bool fullScreen { get; set; } = true;
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message?.ToString()); }
		/// <summary>
		/// The context object is dropped; Unity uses it to select that object in the editor when
		/// the log entry is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Log("[warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Log("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }
		// Nothing is drawn.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0 before any InitState, so every run draws the same numbers; Unity seeds its
		/// generator differently on each start.
		/// </summary>
		private static System.Random s_Random = new System.Random(0);

		public static void InitState(int seed) { s_Random = new System.Random(seed); }
		public static float value { get { return (float)s_Random.NextDouble(); } }
		// int: max exclusive; float: max inclusive, as in Unity.
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_Frame;
		internal float m_ResumeAt;
		internal bool m_Done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>No art is shipped: a path gives a blank asset of the asked type, LoadAll that one asset, named as the path (an unsliced sheet).</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return Engine.LoadResource(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Engine.LoadResource(path, typeof(T)); }
		public static T[] LoadAll<T>(string path) where T : Object { return new[] { Load<T>(path) }; }

		public static ResourceRequest LoadAsync(string path)
		{
			// The asset is loaded before this returns and the request is already done, unlike
			// Unity, where a ResourceRequest finishes on a later frame.
			return new ResourceRequest { asset = Load(path), m_Progress = 1f, m_IsDone = true };
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { asset = Load<T>(path), m_Progress = 1f, m_IsDone = true };
		}

		/// <summary>
		/// Frees nothing and reports done at once; Unity's operation unloads assets and finishes
		/// over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Progress = 1f, m_IsDone = true }; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		private readonly int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		public string name { get { return Engine.SceneName(m_Handle); } }
		public bool isLoaded { get { return Engine.SceneLoaded(m_Handle); } }
		public bool IsValid() { return m_Handle != 0; }
	}

	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return Engine.RequestLoad(sceneName, mode);
		}

		public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

		public static Scene GetSceneByName(string name) { return new Scene(Engine.SceneByName(name)); }
	}
}
