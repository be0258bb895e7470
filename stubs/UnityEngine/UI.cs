// Stand-in for Unity's UI (UnityEngine.UI), its event system (UnityEngine.EventSystems) and UnityEvent (UnityEngine.Events): plain values, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public UnityEvent() { }

		public void AddListener(UnityAction call) { m_Calls.Add(call); }

		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

		public override void RemoveAllListeners() { m_Calls.Clear(); }

		public void Invoke()
		{
			foreach (var call in m_Calls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public UnityEvent() { }

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

		public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }

		public override void RemoveAllListeners() { m_Calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_Calls.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the UI components: the message methods are virtual, as in Unity.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void Start() { }

		protected virtual void OnDisable() { }

		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	/// <summary>The pointer is the host's console: it is never over a UI object.</summary>
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		// Stands in when the scene holds no event system, so that current is never null.
		private static readonly EventSystem s_Detached = new EventSystem();

		protected EventSystem() { }

		public static EventSystem current
		{
			get { return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : s_Detached; }
			set
			{
				s_Systems.Remove(value);
				if (value != null) s_Systems.Add(value);
			}
		}

		/// <summary>The UI element the host pointed at; moving the pointer over the map clears it.</summary>
		internal static GameObject s_PointerOver;

		public bool IsPointerOverGameObject() { return s_PointerOver != null && s_PointerOver.activeInHierarchy; }

		/// <summary>
		/// The pointer id is ignored, since there is only the one host pointer; Unity checks the
		/// pointer with that id.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Systems.Add(this);
		}

		protected override void OnDisable()
		{
			s_Systems.Remove(this);
			base.OnDisable();
		}
	}

	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual bool used { get { return m_Used; } }

		public virtual void Reset() { m_Used = false; }

		public virtual void Use() { m_Used = true; }
	}

	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
	}

	public interface IEventSystemHandler { }

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	/// <summary>One vertex of a UI mesh.</summary>
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;

		public static UIVertex simpleVert
		{
			get { return new UIVertex { position = Vector3.zero, normal = new Vector3(0, 0, -1), color = new Color32(255, 255, 255, 255) }; }
		}
	}

	/// <summary>Collects the vertices and triangles a graphic builds, as Unity's does; nothing is drawn from them.</summary>
	public class VertexHelper : IDisposable
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public VertexHelper() { }

		public VertexHelper(Mesh m)
		{
			for (int i = 0; i < m.vertices.Length; i++)
			{
				var v = UIVertex.simpleVert;
				v.position = m.vertices[i];
				if (i < m.colors.Length) v.color = m.colors[i];
				if (i < m.uv.Length) v.uv0 = m.uv[i];
				m_Vertices.Add(v);
			}
			m_Indices.AddRange(m.triangles);
		}

		public int currentVertCount { get { return m_Vertices.Count; } }

		public int currentIndexCount { get { return m_Indices.Count; } }

		public void Clear()
		{
			m_Vertices.Clear();
			m_Indices.Clear();
		}

		public void Dispose() { Clear(); }

		public void AddVert(UIVertex v) { m_Vertices.Add(v); }

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			var v = UIVertex.simpleVert;
			v.position = position;
			v.color = color;
			v.uv0 = uv0;
			m_Vertices.Add(v);
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal)
		{
			m_Vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal });
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}

		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Vertices.Count;
			for (int i = 0; i < 4; i++) m_Vertices.Add(verts[i]);
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}

		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			m_Vertices.AddRange(verts);
			m_Indices.AddRange(indices);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			int start = m_Vertices.Count;
			m_Vertices.AddRange(verts);
			for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Vertices[i]; }

		public void SetUIVertex(UIVertex vertex, int i) { m_Vertices[i] = vertex; }

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices) stream.Add(m_Vertices[i]);
		}

		/// <summary>
		/// Only positions, colours, the first UV set and triangles reach the mesh; uv1 and normals
		/// are dropped, where Unity's FillMesh also writes those channels.
		/// </summary>
		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			var positions = new Vector3[m_Vertices.Count];
			var colors = new Color32[m_Vertices.Count];
			var uvs = new Vector2[m_Vertices.Count];
			for (int i = 0; i < m_Vertices.Count; i++)
			{
				positions[i] = m_Vertices[i].position;
				colors[i] = m_Vertices[i].color;
				uvs[i] = m_Vertices[i].uv0;
			}
			mesh.vertices = positions;
			mesh.colors32 = colors;
			mesh.uv = uvs;
			mesh.triangles = m_Indices.ToArray();
		}
	}

	/// <summary>
	/// A UI element that builds a mesh. Changes mark it dirty; Canvas.ForceUpdateCanvases rebuilds
	/// the dirty ones through OnPopulateMesh, as Unity's canvas update does before drawing.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultMaterial;
		private static Texture s_WhiteTexture;

		[SerializeField]
		protected Material m_Material;
		[SerializeField]
		private Color m_Color = Color.white;
		private bool m_RaycastTarget = true;
		private bool m_VertsDirty;
		private Mesh m_Mesh;

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value) return;
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultMaterial == null) s_DefaultMaterial = new Material { name = "Default UI Material" };
				return s_DefaultMaterial;
			}
		}

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material == value) return;
				m_Material = value;
				SetMaterialDirty();
			}
		}

		public virtual Texture mainTexture
		{
			get
			{
				if (s_WhiteTexture == null) s_WhiteTexture = new Texture { name = "UnityWhite" };
				return s_WhiteTexture;
			}
		}

		/// <summary>The mesh of the last rebuild (empty before the first).</summary>
		public Mesh workerMesh
		{
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh { name = "Graphic Mesh" };
				return m_Mesh;
			}
		}

		public virtual void SetAllDirty()
		{
			SetVerticesDirty();
			SetMaterialDirty();
		}

		public virtual void SetVerticesDirty() { m_VertsDirty = true; }

		// A material takes effect at once: nothing is drawn, so there is nothing to refresh.
		public virtual void SetMaterialDirty() { }

		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}

		/// <summary>Builds the mesh now, through OnPopulateMesh.</summary>
		public virtual void Rebuild()
		{
			if (!m_VertsDirty) return;
			m_VertsDirty = false;
			using (var vh = new VertexHelper())
			{
				OnPopulateMesh(vh);
				vh.FillMesh(workerMesh);
			}
		}

		/// <summary>The default mesh: one quad over the rect, in the graphic's colour.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = rectTransform.rect;
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		internal static void RebuildDirty()
		{
			foreach (Graphic g in Engine.FindObjectsOfType(typeof(Graphic)))
			{
				if (g.m_VertsDirty && g.enabled) g.Rebuild();
			}
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	/// <summary>
	/// Builds Graphic's plain quad: neither the sprite nor fillAmount shapes the mesh, whereas
	/// Unity's Image builds its vertices from the sprite and cuts them by fillAmount when filled.
	/// </summary>
	public class Image : MaskableGraphic
	{
		private Sprite m_Sprite;
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite == value) return;
				m_Sprite = value;
				SetAllDirty();
			}
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set
			{
				m_FillAmount = Mathf.Clamp01(value);
				SetVerticesDirty();
			}
		}
	}

	public class Text : MaskableGraphic
	{
		private string m_Text = "";
		private int m_FontSize = 14;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				SetVerticesDirty();
			}
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set
			{
				m_FontSize = value;
				SetVerticesDirty();
			}
		}

		/// <summary>Text builds no glyphs here: the host reads text instead.</summary>
		protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn { get; set; } = true;
	}

	/// <summary>The value is kept as set: the range of the scene's slider is not known here.</summary>
	public class Slider : Selectable
	{
		public float value { get; set; }
	}

	public class InputField : Selectable
	{
		private string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }

			public OptionData(string text) { this.text = text; }

			public OptionData(string text, Sprite image)
			{
				this.text = text;
				this.image = image;
			}

			public string text { get; set; }
			public Sprite image { get; set; }
		}

		private List<OptionData> m_Options = new List<OptionData>();
		private Text m_CaptionText;

		public int value { get; set; }

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

		/// <summary>The caption is a child Text of the dropdown, made on first use, as the scene's would be.</summary>
		public Text captionText
		{
			get
			{
				// Unity's captionText returns whatever was assigned, null if nothing was; here a
				// missing caption is created, so reads never give null while the dropdown has a
				// GameObject.
				if (m_CaptionText == null && gameObject != null)
				{
					var label = new GameObject("Label");
					label.transform.SetParent(transform, false);
					m_CaptionText = label.AddComponent<Text>();
				}
				return m_CaptionText;
			}
			set { m_CaptionText = value; }
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public float referencePixelsPerUnit { get; set; } = 100f;
	}
}
