// The stand-in engine's player loop: what Unity itself does around the game's scripts. It keeps the
// objects, calls the message methods in Unity's order, steps coroutines, destroys at the end of the
// frame and loads scenes. The host (Player) says what each scene holds and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		private class SceneInfo
		{
			public int handle;
			public string name;
			public bool isLoaded;
		}

		private class LoadRequest
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation op;
			public int frame;
		}

		internal const int DontDestroyOnLoadScene = -1;
		private const int MaxPlaceholderDepth = 4;
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Where the engine prints what a player sees and hears.</summary>
		public static TextWriter Out = Console.Out;
		/// <summary>The scene table: each scene's name and what builds its root objects.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>
		/// What scene and prefab content holds under a reference ("Type.field"), in a Resources prefab
		/// ("Prefabs/Name") or with a map object's script ("Type"), where the code relies on more than
		/// GetComponent can give: the builder fills the object.
		/// </summary>
		public static readonly Dictionary<string, Action<GameObject>> Content = new Dictionary<string, Action<GameObject>>();
		/// <summary>The layer names of the project's settings: Unity's built-in ones, and those the host names.</summary>
		public static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
		/// <summary>Folder of the data assets (&lt;ScriptableObject type&gt;.json).</summary>
		public static string DataFolder;
		public static bool HasQuit { get; private set; }

		private static List<GameObject> s_Objects = new List<GameObject>();
		private static List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		private static List<SceneInfo> s_SceneList = new List<SceneInfo>();
		private static List<LoadRequest> s_Loads = new List<LoadRequest>();
		private static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		private static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		private static Assembly[] s_GameAssemblies = new Assembly[0];
		private static List<Component> s_Deferred;
		private static int s_ActiveScene;
		private static int s_BuildingScene;
		private static int s_NextScene = 1;
		private static bool s_QuitRequested;
		private static bool s_QuitCancelled;
		internal static bool CreatingAsset;

		/// <summary>Clears every object and scene, as a fresh start of the player.</summary>
		public static void Reset()
		{
			// What the last run left is gone: references kept to it compare equal to null.
			foreach (var go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects = new List<GameObject>();
			s_Coroutines = new List<Coroutine>();
			s_PendingDestroy = new List<KeyValuePair<Object, float>>();
			s_SceneList = new List<SceneInfo>();
			s_Loads = new List<LoadRequest>();
			s_Assets = new Dictionary<string, Object>();
			s_Deferred = null;
			s_ActiveScene = 0;
			s_NextScene = 1;
			s_QuitRequested = s_QuitCancelled = HasQuit = false;
			Time.frameCount = 0;
			Input.Clear();
			Physics2D.Reset();
			EventSystems.EventSystem.s_PointerOver = null;
			Screen.fullScreen = true;
			Random.InitState(0);
		}

		/// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods, then loads the first scene.</summary>
		public static void Start(string firstScene, params Assembly[] gameAssemblies)
		{
			s_GameAssemblies = gameAssemblies;
			foreach (var method in gameAssemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
			{
				if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
				{
					Call(() => method.Invoke(null, null));
				}
			}
			SceneManager.LoadSceneAsync(firstScene);
			if (Scenes.ContainsKey(firstScene)) ActivateScene(s_Loads[0]);
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Step()
		{
			if (HasQuit) return;
			Time.frameCount++;
			Input.BeginFrame();
			foreach (var c in Behaviours())
			{
				if (c.m_Awoken && !c.m_Started && c.isActiveAndEnabled && !c.m_Destroyed)
				{
					c.m_Started = true;
					Send(c, "Start");
				}
			}
			SendToStarted("FixedUpdate");
			Physics2D.Simulate();
			SendToStarted("Update");
			RunCoroutines(false);
			SendToStarted("LateUpdate");
			Canvas.ForceUpdateCanvases();
			RunCoroutines(true);
			DestroyPending();
			ProcessLoads();
			if (s_QuitRequested) FinishQuit();
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !HasQuit; i++) Step();
		}

		public static void PressKey(KeyCode key) { Input.Press(key); }

		/// <summary>Holds keys down together while the given seconds of game time run.</summary>
		public static void HoldKey(KeyCode[] keys, float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			foreach (var key in keys) Input.Hold(key, frames);
			for (int i = 0; i < frames && !HasQuit; i++) Step();
		}

		/// <summary>Turns the mouse wheel for one frame.</summary>
		public static void ScrollWheel(float amount)
		{
			Input.Scroll(amount);
			Step();
		}

		/// <summary>The player's window is closed: the game is asked to quit and runs until it has (at most a minute).</summary>
		public static void CloseWindow()
		{
			RequestQuit();
			for (int i = 0; i < 3600 && !HasQuit; i++) Step();
		}

		/// <summary>Puts the pointer over the world point as the main camera shows it.</summary>
		public static void PointAt(Vector2 world)
		{
			MovePointer(null);
			Input.mousePosition = Camera.main == null ? (Vector3)world : Camera.main.WorldToScreenPoint(world);
		}

		/// <summary>Puts the pointer over a UI element, as the event system sees it.</summary>
		public static void PointAt(GameObject ui) { MovePointer(ui); }

		// The element the pointer leaves is told so, as the event system does.
		private static void MovePointer(GameObject ui)
		{
			var left = EventSystems.EventSystem.s_PointerOver;
			EventSystems.EventSystem.s_PointerOver = ui;
			if (left == null || left == ui) return;
			foreach (var handler in left.GetComponents<EventSystems.IPointerExitHandler>())
			{
				Call(() => handler.OnPointerExit(new EventSystems.PointerEventData(EventSystems.EventSystem.current) { position = Input.mousePosition, pointerEnter = left }));
			}
		}

		public static IEnumerable<GameObject> LiveObjects()
		{
			return s_Objects.Where(o => !o.m_Destroyed && !o.m_IsAsset).ToArray();
		}

		public static IEnumerable<Object> FindObjectsOfType(Type type)
		{
			return LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		internal static void Log(string line) { Out.WriteLine(line); }

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			var frame = new StackTrace(e).GetFrames().FirstOrDefault(f => f.GetMethod() != null);
			string at = frame == null ? "" : " (at " + frame.GetMethod().DeclaringType?.Name + "." + frame.GetMethod().Name + ")";
			Log("[error] " + e.GetType().Name + ": " + e.Message + at);
		}

		private static void Call(Action action)
		{
			try { action(); }
			catch (Exception e) { LogException(e); }
		}

		#region messages
		private static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			string key = type.FullName + ":" + message + ":" + argCount;
			if (s_Methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				found = t.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
				if (found != null) break;
			}
			return s_Methods[key] = found;
		}

		/// <summary>Calls a message method by name, with any access, as Unity does (with its argument, if one is given).</summary>
		internal static void Send(Component c, string message, object arg = null)
		{
			var method = FindMessage(c.GetType(), message, arg == null ? 0 : 1);
			if (method == null) return;
			try
			{
				var result = method.Invoke(c, arg == null ? null : new[] { arg });
				// A message written as an IEnumerator runs as a coroutine, as in Unity.
				if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (Exception e) { LogException(e); }
		}

		private static List<Behaviour> Behaviours()
		{
			return s_Objects.Where(o => !o.m_Destroyed && !o.m_IsAsset).SelectMany(o => o.m_Components).OfType<Behaviour>().ToList();
		}

		private static void SendToStarted(string message)
		{
			foreach (var c in Behaviours())
			{
				if (c.m_Started && !c.m_Destroyed && c.isActiveAndEnabled) Send(c, message);
			}
		}

		private static void SendToAll(string message)
		{
			foreach (var c in Behaviours())
			{
				if (c.m_Awoken && !c.m_Destroyed) Send(c, message);
			}
		}
		#endregion

		#region objects and components
		internal static int SceneForNewObject() { return s_Deferred != null && s_BuildingScene != 0 ? s_BuildingScene : s_ActiveScene; }

		internal static Component AddComponentInternal(GameObject go, Type type)
		{
			if (go.m_Components.Count == 0)
			{
				s_Objects.Add(go);
			}
			else if (typeof(Transform).IsAssignableFrom(type))
			{
				// A UI object's Transform becomes a RectTransform, as in Unity.
				if (type == typeof(RectTransform) && !(go.transform is RectTransform)) ReplaceTransform(go);
				return go.transform;
			}
			foreach (RequireComponent attr in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!go.m_Components.Any(x => attr.m_Type0.IsInstanceOfType(x))) AddComponentInternal(go, attr.m_Type0);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.activeInHierarchy) Awaken(c);
			return c;
		}

		private static void ReplaceTransform(GameObject go)
		{
			var old = go.transform;
			var rt = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent, localPosition = old.localPosition, localScale = old.localScale, localRotation = old.localRotation };
			rt.m_Children.AddRange(old.m_Children);
			foreach (var child in rt.m_Children) child.m_Parent = rt;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			go.m_Components[0] = rt;
			old.m_Destroyed = true;
		}

		private static void Awaken(Component c)
		{
			if (c.m_Awoken || c.m_Destroyed) return;
			if (s_Deferred != null)
			{
				if (!s_Deferred.Contains(c)) s_Deferred.Add(c);
				return;
			}
			c.m_Awoken = true;
			Send(c, "Awake");
			if (c is Behaviour b && b.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy) SendEnable(b);
		}

		private static void SendEnable(Behaviour b)
		{
			if (b.m_EnableSent) return;
			b.m_EnableSent = true;
			Send(b, "OnEnable");
		}

		private static void SendDisable(Behaviour b)
		{
			if (!b.m_EnableSent) return;
			b.m_EnableSent = false;
			Send(b, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (nowActive)
				{
					if (!c.m_Awoken) Awaken(c);
					else if (c is Behaviour b && b.enabled) SendEnable(b);
				}
				else if (c is Behaviour b)
				{
					SendDisable(b);
				}
			}
			foreach (var child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf) ActivationChanged(child.gameObject, nowActive);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.m_Awoken || b.m_GameObject == null || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) SendEnable(b);
			else SendDisable(b);
		}

		/// <summary>Runs the Awake and OnEnable calls held back while a scene or a copy was built.</summary>
		private static void BeginDeferred() { s_Deferred = new List<Component>(); }

		private static void EndDeferred()
		{
			var list = s_Deferred;
			s_Deferred = null;
			foreach (var c in list)
			{
				if (c.gameObject.activeInHierarchy) Awaken(c);
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		private static void DestroyPending()
		{
			var due = s_PendingDestroy.Where(p => p.Value <= Time.time + 1e-4f).ToList();
			s_PendingDestroy.RemoveAll(p => due.Contains(p));
			foreach (var p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.m_Components.ToArray().Reverse()) DestroyComponent(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_Objects.Remove(go);
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is Behaviour b) SendDisable(b);
			if (c.m_Awoken) Send(c, "OnDestroy");
			c.m_Destroyed = true;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			SetScene(go.transform.root.gameObject, DontDestroyOnLoadScene);
		}

		private static void SetScene(GameObject go, int scene)
		{
			go.m_Scene = scene;
			foreach (var child in go.transform.m_Children) SetScene(child.gameObject, scene);
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original is GameObject go) return CopyObject(go, parent);
			if (original is Component c)
			{
				var copy = CopyObject(c.gameObject, parent);
				return copy.m_Components[c.gameObject.m_Components.IndexOf(c)];
			}
			var clone = original.CloneRaw();
			clone.name = original.name + "(Clone)";
			return clone;
		}

		/// <summary>Copies an object with its children, components and field values, as Instantiate does.</summary>
		private static GameObject CopyObject(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var copies = new List<Component>();
			bool outer = s_Deferred == null;
			if (outer) BeginDeferred();
			var root = CopyTree(original, map, copies);
			root.name = original.name + "(Clone)";
			foreach (var c in copies) Remap(c, map);
			if (parent != null) root.transform.SetParent(parent, false);
			foreach (var c in copies.Where(x => x.gameObject.m_IsPlaceholder).ToArray()) FillSerialized(c, 1);
			foreach (var c in copies) if (!s_Deferred.Contains(c) && c.gameObject.activeInHierarchy) s_Deferred.Add(c);
			if (outer) EndDeferred();
			return root;
		}

		private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> copies)
		{
			var dst = new GameObject(src.name);
			dst.m_IsAsset = false;
			dst.m_Scene = s_ActiveScene;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_IsPlaceholder = src.m_IsPlaceholder;
			var st = src.transform;
			if (st is RectTransform) dst.AddComponent<RectTransform>();
			var dt = dst.transform;
			dt.localPosition = st.localPosition;
			dt.localScale = st.localScale;
			dt.localRotation = st.localRotation;
			if (st is RectTransform srt && dt is RectTransform drt)
			{
				drt.sizeDelta = srt.sizeDelta;
				drt.pivot = srt.pivot;
			}
			map[src] = dst;
			map[st] = dt;
			foreach (var c in src.m_Components.Skip(1).Where(x => !x.m_Destroyed))
			{
				var copy = (Component)c.CloneRaw();
				copy.m_GameObject = dst;
				copy.m_Awoken = copy.m_Started = copy.m_EnableSent = false;
				dst.m_Components.Add(copy);
				copies.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.m_Children.ToArray())
			{
				CopyTree(child.gameObject, map, copies).transform.SetParent(dt, false);
			}
			return dst;
		}

		/// <summary>Points the copy's references into the copied tree, and gives it its own lists.</summary>
		private static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(AnyInstance))
				{
					var value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out var mapped))
					{
						f.SetValue(c, mapped);
					}
					else if (value is Array array)
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
						}
						f.SetValue(c, copy);
					}
					else if (value is IList list && value.GetType().IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(value.GetType());
						foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
						f.SetValue(c, copy);
					}
				}
			}
		}
		#endregion

		#region placeholders for scene and prefab content
		/// <summary>
		/// Fills each null serialized reference of a game component: scene and prefab data are not
		/// written, so a placeholder stands for what the reference would hold.
		/// </summary>
		internal static void FillSerialized(Component c, int depth)
		{
			if (depth > MaxPlaceholderDepth) return;
			var filled = new List<Object>();
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				foreach (var f in t.GetFields(AnyInstance))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					object current = f.GetValue(c);
					// Unity's serialization leaves no string, list or array null.
					if (current == null && f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (current == null && f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (current == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || (Object)current != null) continue;
					var value = MakePlaceholder(f.FieldType, t.Name + "." + f.Name, f.Name, c.gameObject, depth, filled);
					if (value != null) f.SetValue(c, value);
					filled.Add(value);
				}
			}
		}

		private static Object MakePlaceholder(Type type, string key, string name, GameObject parent, int depth, List<Object> filled)
		{
			// A key given no builder is a reference the scene leaves empty (the script sets it while it runs).
			if (Content.TryGetValue(key, out var build) && build == null) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return LoadDataAsset(type);
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) return null;
			// A reference to one of the game's scripts points at the one the scene already holds
			// (two references of one script to the same type stand for two objects).
			if (type.Assembly != typeof(Engine).Assembly && typeof(Component).IsAssignableFrom(type))
			{
				var existing = FindObjectsOfType(type).FirstOrDefault(o => !filled.Contains(o));
				if (existing != null) return existing;
			}
			// A reference named as a prefab holds an asset, copied by Instantiate; others hold scene objects.
			bool isPrefab = name.Contains("Prefab") || name.EndsWith("Pref");
			CreatingAsset = isPrefab;
			var go = new GameObject(name);
			CreatingAsset = false;
			go.m_IsPlaceholder = true;
			if (!isPrefab) go.transform.SetParent(parent.transform, false);
			build?.Invoke(go);
			foreach (var part in go.GetComponentsInChildren<Transform>(true)) part.gameObject.m_IsPlaceholder = true;
			foreach (var added in go.GetComponentsInChildren<Component>(true)) FillSerialized(added, depth + 1);
			if (type == typeof(GameObject)) return go;
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			var c = go.m_Components.FirstOrDefault(x => type.IsInstanceOfType(x));
			if (c == null)
			{
				c = go.AddComponent(type);
				FillSerialized(c, depth + 1);
			}
			return c;
		}

		/// <summary>The one concrete component type of the game that implements the type, if there is exactly one.</summary>
		internal static Type OnlyImplementation(Type type)
		{
			var found = s_GameAssemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && typeof(Component).IsAssignableFrom(t) && type.IsAssignableFrom(t)).ToArray();
			return found.Length == 1 ? found[0] : null;
		}

		/// <summary>A new scene object with the component, its references filled as a scene object's are.</summary>
		public static Component AddSceneObject(Type type, Transform parent, Vector3 position)
		{
			BeginDeferred();
			var go = new GameObject(type.Name);
			go.transform.SetParent(parent, false);
			go.transform.position = position;
			var c = go.AddComponent(type);
			// What a map prefab's object of this kind holds besides its script ("Type").
			if (Content.TryGetValue(type.Name, out var build)) build?.Invoke(go);
			FillSerialized(c, 1);
			EndDeferred();
			return c;
		}

		/// <summary>A component asked of a placeholder: it stands for prefab content, so it is added and filled.</summary>
		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			bool outer = s_Deferred == null;
			if (outer) BeginDeferred();
			var c = go.AddComponent(type);
			FillSerialized(c, 1);
			if (outer) EndDeferred();
			return c;
		}

		/// <summary>A data asset: the ScriptableObject read from DataFolder/&lt;type name&gt;.json, blank when there is none.</summary>
		public static ScriptableObject LoadDataAsset(Type type)
		{
			string key = "data:" + type.FullName;
			if (s_Assets.TryGetValue(key, out var cached)) return (ScriptableObject)cached;
			var asset = ScriptableObject.CreateInstance(type);
			string path = DataFolder == null ? null : Path.Combine(DataFolder, type.Name + ".json");
			if (path != null && File.Exists(path))
			{
				JsonConvert.PopulateObject(File.ReadAllText(path), asset);
			}
			s_Assets[key] = asset;
			return asset;
		}

		/// <summary>A loaded resource: no art is shipped, so each path gives a blank asset of the asked type.</summary>
		internal static Object LoadResource(string path, Type type)
		{
			if (type == typeof(Object))
			{
				type = path.StartsWith("Audio/") ? typeof(AudioClip) : path.StartsWith("Textures/") ? typeof(Sprite) : typeof(GameObject);
			}
			string key = type.FullName + ":" + path;
			if (s_Assets.TryGetValue(key, out var cached)) return cached;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object asset;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = LoadDataAsset(type);
			}
			else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				CreatingAsset = true;
				var go = new GameObject(name);
				CreatingAsset = false;
				if (Content.TryGetValue(path, out var build)) build?.Invoke(go);
				foreach (var part in go.GetComponentsInChildren<Transform>(true)) part.gameObject.m_IsPlaceholder = true;
				asset = type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
			}
			return s_Assets[key] = asset;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c != null) c.m_Done = true;
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (var c in s_Coroutines) if (c.m_Owner == owner) c.m_Done = true;
		}

		private static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
				var top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); c.m_Done = true; return; }
				if (!moved) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = y;
				c.m_Frame = Time.frameCount;
				if (y is WaitForSeconds w) c.m_ResumeAt = Time.time + w.m_Seconds;
				return;
			}
		}

		private static bool IsReady(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_ResumeAt - 1e-4f;
			if (w is Coroutine other) return other.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			return Time.frameCount > c.m_Frame;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.m_Owner == null || !c.m_Owner.gameObject.activeInHierarchy) c.m_Done = true;
				if (!c.m_Done && IsReady(c, endOfFrame)) Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}
		#endregion

		#region scenes
		internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			if (!Scenes.ContainsKey(name))
			{
				Log("[scene] " + name + " is not in the build");
				op.m_Progress = 0.9f;
				return op;
			}
			s_Loads.Add(new LoadRequest { name = name, mode = mode, op = op, frame = Time.frameCount });
			return op;
		}

		private static void ProcessLoads()
		{
			// Scenes load one at a time, in the order asked; a held activation holds those after it.
			while (s_Loads.Count > 0)
			{
				var req = s_Loads[0];
				if (req.frame >= Time.frameCount) return;
				req.op.m_Progress = 0.9f;
				if (!req.op.allowSceneActivation) return;
				ActivateScene(req);
			}
		}

		private static void ActivateScene(LoadRequest req)
		{
			s_Loads.Remove(req);
			if (req.mode == LoadSceneMode.Single)
			{
				foreach (var go in LiveObjects().Where(o => o.transform.parent == null && o.m_Scene != DontDestroyOnLoadScene && !o.m_IsAsset))
				{
					DestroyNow(go);
				}
				foreach (var s in s_SceneList) s.isLoaded = false;
			}
			var scene = new SceneInfo { handle = s_NextScene++, name = req.name, isLoaded = true };
			s_SceneList.Add(scene);
			if (req.mode == LoadSceneMode.Single || s_ActiveScene == 0) s_ActiveScene = scene.handle;
			BeginDeferred();
			s_BuildingScene = scene.handle;
			Call(Scenes[req.name]);
			foreach (var go in LiveObjects().Where(o => o.m_Scene == scene.handle).ToArray())
			{
				foreach (var c in go.m_Components.ToArray()) if (!go.m_IsPlaceholder) FillSerialized(c, 1);
			}
			s_BuildingScene = 0;
			req.op.m_Progress = 1f;
			req.op.m_IsDone = true;
			Log("[scene] loaded " + req.name);
			EndDeferred();
		}

		internal static string SceneName(int handle)
		{
			if (handle == DontDestroyOnLoadScene) return "DontDestroyOnLoad";
			return s_SceneList.FirstOrDefault(s => s.handle == handle)?.name;
		}

		internal static bool SceneLoaded(int handle)
		{
			return s_SceneList.Any(s => s.handle == handle && s.isLoaded);
		}

		internal static int ActiveScene { get { return s_ActiveScene; } }

		internal static int SceneByName(string name)
		{
			return s_SceneList.LastOrDefault(s => s.name == name && s.isLoaded)?.handle ?? 0;
		}
		#endregion

		#region quit
		internal static void RequestQuit() { s_QuitRequested = true; }

		internal static void CancelQuit() { s_QuitCancelled = true; }

		private static void FinishQuit()
		{
			s_QuitRequested = false;
			s_QuitCancelled = false;
			SendToAll("OnApplicationQuit");
			if (s_QuitCancelled) { s_QuitCancelled = false; return; }
			HasQuit = true;
			Log("[quit]");
		}
		#endregion
	}
}
