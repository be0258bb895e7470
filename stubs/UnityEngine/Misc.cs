// Stand-in for the rest of the Unity surface: GUI.Scope, Caching, WWW (local files only), AssetBundle, RectTransformUtility, and the namespaces that need only exist.
using System;
using System.IO;

namespace UnityEngine
{
	public class GUI
	{
		/// <summary>A using-scope: disposing it closes it, once.</summary>
		public abstract class Scope : IDisposable
		{
			private bool m_Disposed;

			protected abstract void CloseScope();

			public void Dispose()
			{
				if (m_Disposed) return;
				m_Disposed = true;
				CloseScope();
			}
		}
	}

	public static class Caching
	{
		/// <summary>Nothing is downloaded, so the cache is always empty.</summary>
		public static bool ClearCache() { return true; }
	}

	/// <summary>
	/// Reads a local file (a file:// URL or a plain path) at once; there is no network. A file that
	/// exists gives an asset bundle whose assets are blank placeholders, as Resources gives.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly string m_Path;
		private AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			this.url = url;
			m_Path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			if (!File.Exists(m_Path)) error = "Couldn't open file " + m_Path;
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get; private set; }
		public override bool keepWaiting { get { return !isDone; } }

		public byte[] bytes { get { return error == null ? File.ReadAllBytes(m_Path) : new byte[0]; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && error == null) m_AssetBundle = new AssetBundle { name = Path.GetFileName(m_Path) };
				return m_AssetBundle;
			}
		}

		public void Dispose() { }
	}

	/// <summary>No art is shipped: each asset asked for is a blank placeholder of the asked type.</summary>
	public class AssetBundle : Object
	{
		private bool m_Unloaded;

		internal AssetBundle() { }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			if (m_Unloaded) return null;
			return Engine.LoadResource("AssetBundles/" + this.name + "/" + name, type);
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = LoadAsset(name, type), m_Progress = 1f, m_IsDone = true };
		}

		public void Unload(bool unloadAllLoadedObjects) { m_Unloaded = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>Plain mappings between screen, world and a rect's local space.</summary>
	public static class RectTransformUtility
	{
		/// <summary>With no camera (an overlay canvas) screen and world points are the same.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			Vector3 p = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
			worldPoint = new Vector3(p.x, p.y, rect.position.z);
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
			return rect.rect.Contains(local);
		}
	}
}

// Namespaces the game imports without using anything from them: each holds one hidden type, so
// that it exists in this assembly.
namespace UnityEngine.Assertions
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Experimental.U2D
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Video
{
	internal static class NamespaceAnchor { }
}
