using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Nostalgia
{
	/// <summary>
	/// Holds the cells of one kSize x kSize block of a map and the mesh that draws them. It lives
	/// on a child GameObject of the map at the map's origin, so its vertices are in map units.
	/// </summary>
	[AddComponentMenu ("")]
	public class Chunk : MonoBehaviour
	{
		private const int kSize = 16;

		[SerializeField]
		private Map _Map;

		[SerializeField]
		private Point2 _Position;

		[SerializeField]
		private List<Cell> _Cells = new List<Cell>();

		// The graphic draws the chunk on a canvas map, the mesh renderer otherwise.
		[SerializeField]
		private ChunkGraphic _ChunkGraphic;

		[SerializeField]
		private MeshFilter _MeshFilter;

		[SerializeField]
		private MeshRenderer _MeshRenderer;

		[SerializeField]
		private int _SortingLayerID;

		[SerializeField]
		private int _SortingOrder;

		private bool _Dirty = true;

		private List<Vector3> _Vertices = new List<Vector3>();
		private List<Color> _Colors = new List<Color>();
		private List<int> _Triangles = new List<int>();

		public Point2 position {
			get {
				return _Position;
			}
		}

		public int cellCount {
			get {
				return _Cells.Count;
			}
		}

		public bool hasCells {
			get {
				return _Cells.Count > 0;
			}
		}

		/// <summary>
		/// Set when a cell changed; the map rebuilds the mesh of a dirty chunk when it repaints.
		/// </summary>
		public bool dirty {
			get {
				return _Dirty;
			}
			set {
				_Dirty = value;
			}
		}

		public int sortingLayerID {
			get {
				return _SortingLayerID;
			}
			set {
				_SortingLayerID = value;
				if (_MeshRenderer != null)
				{
					_MeshRenderer.sortingLayerID = value;
				}
			}
		}

		public int sortingOrder {
			get {
				return _SortingOrder;
			}
			set {
				_SortingOrder = value;
				if (_MeshRenderer != null)
				{
					_MeshRenderer.sortingOrder = value;
				}
			}
		}

		/// <summary>
		/// The block holding a cell position. Blocks are floored, so (-1, 0) is in block (-1, 0).
		/// </summary>
		public static Point2 CellPosToChunkPos(Point2 pos)
		{
			return new Point2 (Mathf.FloorToInt ((float)pos.x / kSize), Mathf.FloorToInt ((float)pos.y / kSize));
		}

		public static Point2 CellToChunkPos(Cell cell)
		{
			return CellPosToChunkPos (cell.position);
		}

		public static Chunk Create(Map map, Point2 position)
		{
			var gameObject = new GameObject ("Chunk " + position);
			gameObject.transform.SetParent (map.transform, false);
			ComponentUtility.RegisterCreatedObjectUndo (gameObject, "Create Chunk");

			var chunk = ComponentUtility.AddComponent<Chunk> (gameObject);
			chunk._Map = map;
			chunk._Position = position;
			if (map.isCanvas)
			{
				chunk._ChunkGraphic = ChunkGraphic.Create (chunk);
			}
			else
			{
				chunk._MeshFilter = ComponentUtility.AddComponent<MeshFilter> (gameObject);
				chunk._MeshFilter.sharedMesh = new Mesh ();
				chunk._MeshRenderer = ComponentUtility.AddComponent<MeshRenderer> (gameObject);
			}
			chunk.sortingLayerID = map.sortingLayerID;
			chunk.sortingOrder = map.sortingOrder;
			chunk.ChangeEnable (map.enabled);
			chunk.UpdateCanvasPosition ();
			chunk.UpdateHideFlags ();
			return chunk;
		}

		public Cell GetCell(int index)
		{
			return _Cells [index];
		}

		public void AddCell(Cell cell)
		{
			_Cells.Add (cell);
			_Dirty = true;
		}

		public void RemoveCell(Cell cell)
		{
			if (_Cells.Remove (cell))
			{
				_Dirty = true;
			}
		}

		public void Destroy()
		{
			ComponentUtility.Destroy (gameObject);
		}

		public void ChangeEnable(bool enable)
		{
			if (_ChunkGraphic != null)
			{
				_ChunkGraphic.enabled = enable;
			}
			if (_MeshRenderer != null)
			{
				_MeshRenderer.enabled = enable;
			}
		}

		/// <summary>
		/// Chunks are the map's inner parts and are kept out of the hierarchy.
		/// </summary>
		public void UpdateHideFlags()
		{
			gameObject.hideFlags = HideFlags.HideInHierarchy;
		}

		/// <summary>
		/// On a canvas the chunk's rect covers the map's, from the map's lower left, which is the
		/// map's pivot (see Map.UpdateCanvasPosition).
		/// </summary>
		public void UpdateCanvasPosition()
		{
			var rect = transform as RectTransform;
			if (!_Map.isCanvas || rect == null) return;

			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.zero;
			rect.pivot = Vector2.zero;
			rect.anchoredPosition = Vector2.zero;
			rect.sizeDelta = new Vector2 (_Map.width, _Map.height);
		}

		public void SetColor(Color color)
		{
			if (_ChunkGraphic != null)
			{
				_ChunkGraphic.color = color;
			}
		}

		public void SetPropertyBlock(MaterialPropertyBlock block)
		{
			if (_MeshRenderer != null)
			{
				_MeshRenderer.SetPropertyBlock (block);
			}
		}

		/// <summary>
		/// Rebuilds the mesh: each cell is split into 2x2 quarters of half a unit, one quad each,
		/// so every quarter corner carries its own vertex colour.
		/// </summary>
		public void UpdateMesh()
		{
			_Vertices.Clear ();
			_Colors.Clear ();
			_Triangles.Clear ();

			var size = 0.5f;
			var count = _Cells.Count;
			for (var i = 0; i < count; i++)
			{
				var cell = _Cells [i];
				var basePos = _Map.MapPointToLocalPoint (cell.position);
				for (var y = 0; y < 2; y++)
				{
					for (var x = 0; x < 2; x++)
					{
						// Corners in the order of Cell.GetVertexColor: top left, top right, bottom
						// left, bottom right. y 0 is the top half.
						var pos = basePos + new Vector3 (x * size, (1 - y) * size, 0.0f);
						var index = _Vertices.Count;
						_Vertices.Add (pos + new Vector3 (0, size, 0));
						_Vertices.Add (pos + new Vector3 (size, size, 0));
						_Vertices.Add (pos);
						_Vertices.Add (pos + new Vector3 (size, 0, 0));
						for (var corner = 0; corner < 4; corner++)
						{
							_Colors.Add (cell.GetVertexColor (x, y, corner));
						}
						_Triangles.AddRange (new int[] { index, index + 1, index + 3, index, index + 3, index + 2 });
					}
				}
			}

			if (_ChunkGraphic != null)
			{
				_ChunkGraphic.material = _Map.material;
				_ChunkGraphic.SetVerticesDirty ();
			}
			if (_MeshRenderer != null)
			{
				var mesh = _MeshFilter.sharedMesh;
				mesh.Clear ();
				mesh.SetVertices (_Vertices);
				mesh.SetColors (_Colors);
				mesh.SetTriangles (_Triangles, 0);
				mesh.RecalculateBounds ();
				_MeshRenderer.sharedMaterial = _Map.material;
			}
		}

		/// <summary>
		/// Fills a canvas mesh with the chunk's quads, tinted by color.
		/// </summary>
		public void PopulateMesh(VertexHelper vh, Color color)
		{
			vh.Clear ();
			var count = _Vertices.Count;
			for (var i = 0; i < count; i++)
			{
				vh.AddVert (_Vertices [i], _Colors [i] * color, Vector2.zero);
			}
			for (var i = 0; i < _Triangles.Count; i += 3)
			{
				vh.AddTriangle (_Triangles [i], _Triangles [i + 1], _Triangles [i + 2]);
			}
		}
	}
}
