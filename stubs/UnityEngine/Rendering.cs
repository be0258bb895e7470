// Stand-in for Unity's rendering: cameras, canvases, lights, renderers, materials, meshes, particles and gizmos. Plain values, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Rendering types that keep values and draw nothing. Unlike Unity, material and mesh getters
	/// return the shared objects, and cameras map points orthographically without rotation.
	/// </summary>
	public static class Shader
	{
		private static readonly Dictionary<string, int> s_IDs = new Dictionary<string, int>();

		/// <summary>The same name always gives the same id.</summary>
		public static int PropertyToID(string name)
		{
			if (!s_IDs.TryGetValue(name, out int id))
			{
				id = s_IDs.Count + 1;
				s_IDs[name] = id;
			}
			return id;
		}
	}

	public class Material : Object
	{
		private static readonly int s_ColorID = Shader.PropertyToID("_Color");
		private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();

		internal Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (var pair in source.m_Colors) m_Colors[pair.Key] = pair.Value;
		}

		public Texture mainTexture { get; set; }

		public Color color { get { return GetColor(s_ColorID); } set { SetColor(s_ColorID, value); } }

		/// <summary>A colour never set reads as white, the tint of Unity's default shaders.</summary>
		public Color GetColor(int nameID) { return m_Colors.TryGetValue(nameID, out Color c) ? c : Color.white; }

		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

		public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }

		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
	}

	public sealed class MaterialPropertyBlock
	{
		private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();

		public bool isEmpty { get { return m_Colors.Count == 0; } }

		public void Clear() { m_Colors.Clear(); }

		public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }

		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }

		public Color GetColor(int nameID) { return m_Colors.TryGetValue(nameID, out Color c) ? c : default(Color); }

		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

		internal void CopyFrom(MaterialPropertyBlock other)
		{
			m_Colors.Clear();
			foreach (var pair in other.m_Colors) m_Colors[pair.Key] = pair.Value;
		}
	}

	/// <summary>Mesh data kept as plain arrays.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private int[] m_Triangles = new int[0];
		private Color[] m_Colors = new Color[0];
		private Vector2[] m_UV = new Vector2[0];

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		/// <summary>
		/// Nothing checks that indices are below vertexCount, unlike Unity, which rejects an
		/// out-of-range triangle index with an error.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])(value ?? new int[0]).Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])(value ?? new Color[0]).Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])(value ?? new Vector2[0]).Clone(); } }

		public Color32[] colors32
		{
			get { return Array.ConvertAll(m_Colors, c => (Color32)c); }
			set { m_Colors = Array.ConvertAll(value ?? new Color32[0], c => (Color)c); }
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_Colors = new Color[0];
			m_UV = new Vector2[0];
		}

		public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
		/// <summary>
		/// The submesh index is ignored and the list replaces the single triangle array; Unity sets
		/// only that submesh.
		/// </summary>
		public void SetTriangles(List<int> inTriangles, int submesh) { triangles = inTriangles.ToArray(); }
		public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
		/// <summary>
		/// Does nothing, unlike Unity, which recomputes the mesh bounds from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		public Mesh mesh
		{
			// Gives the shared mesh itself; Unity instead hands each filter its own copy on first
			// access, so edits here also change sharedMesh.
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh();
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	/// <summary>A renderer is a Component with its own enabled flag; it draws nothing.</summary>
	public class Renderer : Component
	{
		private Material[] m_Materials;
		private readonly MaterialPropertyBlock m_PropertyBlock = new MaterialPropertyBlock();

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		/// <summary>
		/// Gives a zero-size box at the object's position, also for MeshRenderer, whose bounds in
		/// Unity enclose its mesh.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { m_Materials = new[] { value }; }
		}

		/// <summary>
		/// Gives the shared material, unlike Unity, where material makes a per-renderer copy, so a
		/// colour set here tints every renderer sharing it.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

		public Material[] sharedMaterials
		{
			get
			{
				if (m_Materials == null) m_Materials = new[] { new Material { name = "Default-Material" } };
				return m_Materials;
			}
			set { m_Materials = value; }
		}

		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_PropertyBlock.CopyFrom(properties); }

		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(m_PropertyBlock); }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }

		/// <summary>The sprite's bounds, scaled and placed with the object.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds b = sprite.bounds;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(scale, b.center), Vector3.Scale(scale, b.size));
			}
		}
	}

	public class SpriteMask : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	/// <summary>A particle system keeps its play state and settings; no particles exist.</summary>
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant) { this.constant = constant; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
		}

		private bool m_Playing = true;
		private bool m_EmissionEnabled = true;
		private MinMaxCurve m_RateOverTime = 10f;
		private MinMaxCurve m_StartLifetime = 5f;

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }
		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }

		public void Play(bool withChildren = true) { ForEach(withChildren, ps => ps.m_Playing = true); }

		public void Stop(bool withChildren = true) { ForEach(withChildren, ps => ps.m_Playing = false); }

		public void Clear(bool withChildren = true) { }

		private void ForEach(bool withChildren, Action<ParticleSystem> action)
		{
			if (!withChildren || gameObject == null)
			{
				action(this);
				return;
			}
			foreach (var ps in gameObject.GetComponentsInChildren<ParticleSystem>(true)) action(ps);
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public float scaleFactor { get; set; } = 1f;

		/// <summary>Rebuilds the meshes of the dirty UI graphics, as Unity does before drawing.</summary>
		public static void ForceUpdateCanvases() { UnityEngine.UI.Graphic.RebuildDirty(); }
	}

	/// <summary>
	/// An orthographic camera: the screen (Screen.width x Screen.height pixels, origin lower left)
	/// shows 2 * orthographicSize world units in height, centred on the camera's position.
	/// </summary>
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = Color.black;

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The enabled camera tagged MainCamera; failing that, the first enabled camera.</summary>
		public static Camera main
		{
			// Falls back to the first enabled camera, whereas Unity returns null when no enabled
			// camera is tagged MainCamera.
			get
			{
				Camera first = null;
				foreach (Camera c in Engine.FindObjectsOfType(typeof(Camera)))
				{
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			// Uses the orthographic mapping even when orthographic is false, and ignores rotation,
			// unlike Unity. For example, size 5 at 1920x1080 gives w of about 8.89, so viewport
			// (1, 1) lands at the camera position plus (8.89, 5).
			float h = orthographicSize, w = h * aspect;
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x * 2f - 1f) * w, p.y + (position.y * 2f - 1f) * h, p.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) / w * 0.5f + 0.5f, (position.y - p.y) / h * 0.5f + 0.5f, position.z - p.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, Vector3.forward);
		}
	}

	/// <summary>Editor drawing aids: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
