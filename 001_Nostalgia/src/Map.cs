/*
 * Holds a width-by-height grid of tile cells on a Unity GameObject and keeps its rendering,
 * colliders and saved stamps in step with edits. Cells live inside Chunk objects keyed by chunk
 * position, and cells with combinable colliders are also grouped into MapCollider objects. Lazily
 * built dictionaries index cells, chunks and colliders; each edit either patches a dictionary that
 * already exists or flags it for rebuild. Editing calls such as PutTile, the fill and bucket
 * methods, RemoveTile and the row and column operations change cells and mark chunks dirty, and
 * LateUpdate then rebuilds map colliders, chunk meshes and canvas layout. Static lists let
 * FindCell search every registered map by world position or by collider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// Component holding one tile map. ExecuteInEditMode makes Awake, Start, LateUpdate and the
	/// enable callbacks run in the editor too, which is how edits made there get their meshes and
	/// colliders rebuilt.
	/// </summary>
	[AddComponentMenu ("Nostalgia/Map")]
	[DontMove (false)]
	[ExecuteInEditMode]
	[HelpURL ("http://docs.example/en/manual/component-reference/map")]
	public class Map : MonoBehaviour
	{
		#region constants

		/// <summary>
		/// Target of UpdateSerialize: data at version 0 steps to 200 and then to this value, and
		/// the migration loop exits only once _SerializeVersion equals it.
		/// </summary>
		private const int kCurrentSerializeVersion = 210;

		#endregion

		#region enums

		/// <summary>
		/// Chooses where Resize keeps the existing content horizontally: Left keeps column 0 in
		/// place, Right shifts content by the full width change so its right edge follows the new
		/// right edge, and Center shifts by half the change.
		/// </summary>
		public enum HorizontalPivot
		{
			Left,
			Center,
			Right,
		}

		/// <summary>
		/// Vertical counterpart for Resize. Row 0 is the bottom row, so Bottom needs no shift and
		/// Top shifts content by the full height change.
		/// </summary>
		public enum VerticalPivot
		{
			Top,
			Center,
			Bottom,
		}

		#endregion

		#region events

		public delegate void OnRepainted();

		/// <summary>
		/// Raised at the end of Repaint, only on passes where at least one chunk mesh was rebuilt.
		/// </summary>
		public event OnRepainted onRepainted;

		#endregion

		#region properties

		/// <summary>
		/// Number of columns; valid x coordinates run from 0 to width - 1, as IsCellContains
		/// checks.
		/// </summary>
		public int width {
			get {
				return _Width;
			}
		}

		public int height {
			get {
				return _Height;
			}
		}

		/// <summary>
		/// Changed by Resize, InsertCell, RemoveCell and Copy; every grid bounds check reads this
		/// field directly.
		/// </summary>
		[SerializeField]
		private int _Width = 16;

		[SerializeField]
		private int _Height = 16;

        /// <summary>
        /// Assigning a different tile set runs as one collapsed undo group: the map leaves the old
        /// set's registration, ChangedTileSet reattaches every cell and stamp to the new set (or
        /// clears everything when the new value is null), and RegisterMap registers with the new
        /// set and prunes cells and stamps whose tile came back null. Assigning the current value
        /// does nothing.
        /// </summary>
        public TileSet tileSet {
            get {
                return _TileSet;
            }
            set {
                if (_TileSet != value)
                {
                    ComponentUtility.IncrementCurrentGroup();
                    var groupIndex = ComponentUtility.GetCurrentGroup();
                    ComponentUtility.SetCurrentGroupName("Change Tile Set");

                    ComponentUtility.RecordObject(this, "Change Tile Set");
                    ComponentUtility.RegisterCompleteObjectUndo(this, "Change Tile Set");

                    // Unregister while _TileSet still refers to the old set; after the assignment
                    // below it points at the new one.
                    if (_TileSet != null)
                    {
                        _TileSet.UnregisterMap(this);
                    }
                    _TileSet = value;
                    ChangedTileSet();
                    RegisterMap();

                    // Collapses everything recorded since groupIndex, including the RecordObject
                    // calls inside ChangedTileSet and RegisterMap, into the single "Change Tile
                    // Set" group.
                    ComponentUtility.CollapseUndoOperations(groupIndex);

                    ComponentUtility.SetDirty(this);
                }
            }
        }

        [SerializeField]
		private TileSet _TileSet;

        /// <summary>
        /// Reconciles the map with its tile set; called from the tileSet setter, Awake and
        /// OnEnable. Without a tile set, a map that still has chunks is wiped, stamps included.
        /// With one, the map registers itself, cells whose tile is null are removed, null chunk
        /// entries are dropped, and stamp cells with a null tile are removed along with any stamp
        /// left empty. A warning reports how many cells were deleted.
        /// </summary>
        private void RegisterMap()
        {
            if (_TileSet == null)
            {
                if (_Chunks.Count > 0)
                {
                    Debug.LogWarning(this + " : AllClear for invalid TileSet.", this);
                    AllClear();
                    ComponentUtility.RecordObject(this, "Remove Stamp");
                    _Stamps.Clear();
                }
                return;
            }

            {
                _TileSet.RegisterMap(this);
            }

            {
                var deleted = 0;
                var count = _Chunks.Count;
                // Both loops run backwards because RemoveTile takes a cell out of its chunk and
                // can drop an emptied chunk from _Chunks; going downward, those removals only
                // shift entries already visited.
                for (var i = count - 1; i >= 0; i--)
                {
                    var chunk = _Chunks[i];
                    if (chunk != null)
                    {
                        var cellCount = chunk.cellCount;
                        for (var j = cellCount - 1; j >= 0; j--)
                        {
                            var cell = chunk.GetCell(j);
                            if (cell.tile == null)
                            {
                                if (RemoveTile(cell, false))
                                {
                                    deleted++;
                                }
                            }
                        }
                    }
                    else
                    {
                        ComponentUtility.RecordObject(this, "Remove Chunk");
                        _Chunks.RemoveAt(i);
                    }
                }
                if (deleted != 0)
                {
                    Debug.LogWarning(this + " : Deleted invalid " + deleted + " Tile(s).", this);
                }
            }

            {
                ComponentUtility.RecordObject(this, "Remove Stamp");
                var count = _Stamps.Count;
                for (var i = count - 1; i >= 0; i--)
                {
                    var stamp = _Stamps[i];
                    var cellCount = stamp.cells.Count;
                    for (var j = cellCount - 1; j >= 0; j--)
                    {
                        var cell = stamp.cells[j];
                        if (cell.tile == null)
                        {
                            // Removing inside the backward loop keeps the lower indices still to
                            // be visited valid.
                            stamp.cells.RemoveAt(j);
                        }
                    }
                    if (stamp.cells.Count == 0)
                    {
                        _Stamps.RemoveAt(i);
                    }
                }
            }

            ComponentUtility.SetDirty(this);
        }

        /// <summary>
        /// Controls how GenerateIndices treats neighbours outside the grid: when true they count as
        /// the cell's own tile, so shapes join the map edge; when false they count as empty.
        /// Changing it calls SetDirty(true), which drops the lookup indexes, rebuilds map colliders
        /// and repaints at once.
        /// </summary>
        public bool edgeCombine {
            get {
                return _EdgeCombine;
            }
            set {
                if (_EdgeCombine != value)
                {
                    ComponentUtility.RecordObject(this, "Change Tile Set");

                    _EdgeCombine = value;
                    SetDirty(true);

                    ComponentUtility.SetDirty(this);
                }
            }
        }

		[SerializeField]
		private bool _EdgeCombine = true;

		/// <summary>
		/// Cell storage from before chunks existed. Only UpdateSerialize reads it, moving each
		/// entry into its chunk at version 200 and then clearing the list.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private List<Cell> _Cells = new List<Cell>();

		/// <summary>
		/// Combined colliders, each gathering cells that share a tile and a collider position; see
		/// UpdateCollider.
		/// </summary>
		[SerializeField]
		private List<MapCollider> _MapColliders = new List<MapCollider>();

		/// <summary>
		/// The primary cell store: each cell sits in the chunk whose position Chunk.CellToChunkPos
		/// gives for it, and the position and collider indexes below are rebuilt from this list.
		/// </summary>
		[SerializeField]
		private List<Chunk> _Chunks = new List<Chunk>();

		/// <summary>
		/// Saved stamps; cell positions inside a stamp are relative to the stamp's origin, not map
		/// positions.
		/// </summary>
		[SerializeField]
		private List<Stamp> _Stamps = new List<Stamp>();

		[SerializeField]
		private Color _Color = UnityEngine.Color.white;

		/// <summary>
		/// The setter only stores the value; Repaint compares the combined color against
		/// _CachedColor on every call, so the change reaches the chunks on the next LateUpdate.
		/// </summary>
		public Color color {
			get {
				return _Color;
			}
			set {
				_Color = value;
			}
		}

		/// <summary>
		/// Last color written to the property block. Awake seeds it with the material's color, so
		/// with a white _Color the first Repaint sees no difference and writes no block.
		/// </summary>
		private Color _CachedColor = UnityEngine.Color.white;

		private RectTransform _CachedRectTransform;

        /// <summary>
        /// Set once in Awake: true when the GameObject has a RectTransform, which turns on the
        /// layout in UpdateCanvasPosition and the per-chunk SetColor in Repaint.
        /// </summary>
        public bool isCanvas {
            get;
            private set;
        }

        /// <summary>
        /// Fetched on first use and again whenever the cached reference compares equal to null,
        /// which for a Unity object includes a destroyed one.
        /// </summary>
        private RectTransform cachedRectTransform
        {
            get
            {
                if (_CachedRectTransform == null)
                {
                    _CachedRectTransform = GetComponent<RectTransform>();
                }
                return _CachedRectTransform;
            }
        }

        /// <summary>
        /// Builds a new flat list of every cell, chunk by chunk. Because it is a separate list,
        /// Resize, InsertCell and RemoveCell can remove or move cells while walking it.
        /// </summary>
        private List<Cell> GetCells()
		{
			var cells = new List<Cell>();

			var chunkCount = _Chunks.Count;
			for (var i = 0; i < chunkCount; i++)
			{
				var chunk = _Chunks [i];
				var cellCount = chunk.cellCount;
				for (var j = 0; j < cellCount; j++)
				{
					cells.Add(chunk.GetCell(j));
				}
			}

			return cells; 
		}

		/// <summary>
		/// Summed across chunks on every read, so it costs one pass over _Chunks.
		/// </summary>
		public int cellCount {
			get {
				var cellCount = 0;
				var chunkCount = _Chunks.Count;
				for (var i = 0; i < chunkCount; i++)
				{
					var chunk = _Chunks [i];
					cellCount += chunk.cellCount;
				}
				return cellCount;
			}
		}

		/// <summary>
		/// Treats all cells as one sequence in _Chunks order. With chunks holding 3 and 5 cells,
		/// index 4 passes the first chunk (4 - 3 = 1) and returns cell 1 of the second. An index at
		/// or past the total returns null.
		/// </summary>
		public Cell GetCell (int index)
		{
			var chunkCount = _Chunks.Count;
			for (var i = 0; i < chunkCount; i++)
			{
				var chunk = _Chunks [i];
				if (index < chunk.cellCount)
				{
					return chunk.GetCell (index);
				}
				index -= chunk.cellCount;
			}
			return null;
		}

		public int chunkCount {
			get {
				return _Chunks.Count;
			}
		}

		/// <summary>
		/// The index goes straight to the list indexer, so an out-of-range index throws
		/// ArgumentOutOfRangeException, unlike GetStamp.
		/// </summary>
		public Chunk GetChunk (int index)
		{
			return _Chunks [index];
		}

		public int mapColliderCount {
			get {
				return _MapColliders.Count;
			}
		}

		public MapCollider GetMapCollider (int index)
		{
			return _MapColliders [index];
		}

		public int stampCount {
			get {
				return _Stamps.Count;
			}
		}

		/// <summary>
		/// Returns null instead of throwing when the index is out of range.
		/// </summary>
		public Stamp GetStamp(int index)
		{
			if (0 <= index && index < _Stamps.Count)
			{
				return _Stamps [index];
			}
			return null;
		}

		/// <summary>
		/// Reference lookup; -1 when the stamp is not in this map's list.
		/// </summary>
		public int IndexOfStamp(Stamp stamp)
		{
			return _Stamps.IndexOf(stamp);
		}

		/// <summary>
		/// Shader property ID for _Color, computed once on first use and shared by all maps.
		/// </summary>
		private static bool s_PropertyInitialized = false;
		private static int s_ColorID;

		private static void PropertyInitialize()
		{
			if (!s_PropertyInitialized)
			{
				s_ColorID = Shader.PropertyToID ("_Color");

				s_PropertyInitialized = true;
			}
		}

		#endregion

		#region members

		/// <summary>
		/// Each map adds itself in Awake and removes itself in OnDestroy; the order of this list is
		/// the search order of FindCell and FindCells.
		/// </summary>
		private static List<Map> s_Maps = new List<Map>();

		/// <summary>
		/// Maps each per-cell collider to its cell across all maps, so FindCell(Collider2D) needs
		/// no map. Start and UpdateCollider add entries; RemoveTile, UpdateCollider and
		/// ClearColliderDic remove them.
		/// </summary>
		private static Dictionary<Collider2D, Cell> s_ColliderDic = new Dictionary<Collider2D, Cell>();

		[SerializeField]
		private int _SortingLayerID;

		/// <summary>
		/// A new value is pushed to every non-null chunk; setting the same value skips the loop.
		/// </summary>
		public int sortingLayerID {
			get {
				return _SortingLayerID;
			}
			set {
				if (_SortingLayerID != value)
				{
					_SortingLayerID = value;
					var count = _Chunks.Count;
					for (var i = 0; i < count; i++)
					{
						var chunk = _Chunks [i];
						if (chunk != null)
						{
							chunk.sortingLayerID = _SortingLayerID;
						}
					}
				}
			}
		}

		[SerializeField]
		private int _SortingOrder;

		/// <summary>
		/// Same pattern as sortingLayerID: only a changed value reaches the chunks.
		/// </summary>
		public int sortingOrder {
			get {
				return _SortingOrder;
			}
			set {
				if (_SortingOrder != value)
				{
					_SortingOrder = value;
					var count = _Chunks.Count;
					for (var i = 0; i < count; i++)
					{
						var chunk = _Chunks [i];
						if (chunk != null)
						{
							chunk.sortingOrder = _SortingOrder;
						}
					}
				}
			}
		}

		/// <summary>
		/// Handled only by migration from version 0, which destroys it, and by
		/// DestroySubComponents.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private MeshRenderer _DummyRenderer;

		/// <summary>
		/// Version the serialized data was written in; UpdateSerialize advances it.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private int _SerializeVersion;

		/// <summary>
		/// Values Repaint saw last time. When the tile set, its material or the material's main
		/// texture differs from these, Repaint marks every chunk for rebuild.
		/// </summary>
		private TileSet _CachedTileSet;
		private Material _CachedMaterial;
		private Texture _CachedTexture;

		/// <summary>
		/// _DirtyChunk makes the next Repaint rebuild every chunk mesh, not only chunks with their
		/// own dirty flag; _DirtyMapCollider does the same for UpdateMapCollider. Each is cleared
		/// by the method that consumes it.
		/// </summary>
		private bool _DirtyChunk;
		private bool _DirtyMapCollider;

		/// <summary>
		/// Tile found at the start point of the current bucket fill or bucket erase. ScanLine
		/// compares against it, so ScanLine only gives meaningful results while one of those
		/// methods is running.
		/// </summary>
		private Tile _FillFirstTile;

		/// <summary>
		/// Positions already handled by the current fill, bucket or stamp operation. The set is
		/// reused between calls and cleared at the start of each.
		/// </summary>
		private HashSet<Point2> _FilledCells;

		/// <summary>
		/// Makes DestroySubComponents run at most once per instance.
		/// </summary>
		private bool _IsDestroyedSubComponents = false;
		private MaterialPropertyBlock _MaterialPropertyBlock;

		#endregion

		#region dictionaries

		/// <summary>
		/// When true, the next read of cellDic rebuilds it from the chunks; set after cells move
		/// and by SetDirty.
		/// </summary>
		private bool _ChangedCellDic = false;

		private Dictionary<Point2, Cell> _CellDic;

		/// <summary>
		/// Position-to-cell index. It is rebuilt when missing or flagged; otherwise PutTile and
		/// RemoveTile patch it in place. Dictionary.Add throws ArgumentException on a repeated key,
		/// so a rebuild requires every cell position to be unique across all chunks.
		/// </summary>
		private Dictionary<Point2, Cell> cellDic {
			get {
				if (_CellDic == null || _ChangedCellDic)
				{
                    _CellDic = new Dictionary<Point2, Cell> ();

                    var count = _Chunks.Count;
                    for (var i = 0; i < count; i++)
					{
						var chunk = _Chunks [i];
						var cellCount = chunk.cellCount;
						for (var j = 0; j < cellCount; j++)
						{
							var cell = chunk.GetCell (j);
							_CellDic.Add (cell.position, cell);
						}
					}
					_ChangedCellDic = false;
				}
                return _CellDic;
			}
		}

		private Dictionary<Collider2D, Cell> _ColliderCellDic;

		/// <summary>
		/// Collider-to-cell index for this map only. Unlike cellDic it has no change flag: once
		/// built it is kept current by UpdateCollider and RemoveTile, and only ClearDictionaries
		/// resets it. Cells without a per-cell collider, including those merged into a MapCollider,
		/// have no entry.
		/// </summary>
		private Dictionary<Collider2D, Cell> colliderCellDic {
			get {
				if (_ColliderCellDic == null)
				{
                    _ColliderCellDic = new Dictionary<Collider2D, Cell> ();

                    var count = _Chunks.Count;
                    for (var i = 0; i < count; i++)
					{
						var chunk = _Chunks [i];
						if (chunk != null)
						{
							var cellCount = chunk.cellCount;
							for (var j = 0; j < cellCount; j++)
							{
								var cell = chunk.GetCell (j);
								if (cell.collider != null)
								{
                                    _ColliderCellDic.Add (cell.collider, cell);
								}
							}
						}
					}
				}
				return _ColliderCellDic;
			}
		}

        /// <summary>
        /// Not serialized, so it starts null after loading and is built on first read; SetDirty
        /// also resets it.
        /// </summary>
        [NonSerialized]
		private Dictionary<Point2, Chunk> _ChunkDic;

		/// <summary>
		/// Keyed by chunk position. AddChunk and the chunk-removal paths patch it only when it
		/// already exists; otherwise the next read builds it from the current chunks.
		/// </summary>
		private Dictionary<Point2, Chunk> chunkDic {
			get {
				if (_ChunkDic == null)
				{
                    _ChunkDic = new Dictionary<Point2, Chunk> ();

                    var count = _Chunks.Count;
                    for (var i = 0; i < count; i++)
					{
						var chunk = _Chunks [i];
                        _ChunkDic.Add (chunk.position, chunk);
					}
				}
                return _ChunkDic;
			}
		}

        /// <summary>
        /// Polygon-collider-to-MapCollider index; built lazily by colliderMapColliderDic and
        /// patched when map colliders are created or removed.
        /// </summary>
        private Dictionary<PolygonCollider2D, MapCollider> _ColliderMapColliderDic;

		#endregion

		#region static methods

		/// <summary>
		/// Counts every registered map, including inactive or disabled ones.
		/// </summary>
		public static int mapCount {
			get {
				return s_Maps.Count;
			}
		}

        /// <summary>
        /// Returns null for a map whose GameObject is inactive in the hierarchy or which is
        /// disabled, so a loop from 0 to mapCount must handle null entries.
        /// </summary>
        public static Map GetMap(int index)
        {
            var map = s_Maps [index];
            if (!map.gameObject.activeInHierarchy || !map.enabled)
                return null;
            return map;
        }

		/// <summary>
		/// One hit from FindCell or FindCells: the map and the cell found in it.
		/// </summary>
		public class CellResult
		{
			public Map map;
			public Cell cell;
		}

		/// <summary>
		/// Steps the saved data forward one version per loop pass. Version 0: each legacy cell in
		/// _Cells is pointed at this map and reattached to the tile set, the dummy renderer is
		/// destroyed, and SetDirty(false) invalidates indexes without repainting. Version 200: each
		/// legacy cell is added to the chunk already at its chunk position, _Cells is emptied, and
		/// the version becomes current. A map already at the current version skips the loop and is
		/// only marked dirty.
		/// </summary>
		private void UpdateSerialize()
		{
			while (_SerializeVersion != kCurrentSerializeVersion)
			{
				switch (_SerializeVersion)
				{
					case 0:
					{
						var count = _Cells.Count;
						for (var i = 0; i < count; i++)
						{
							var cell = _Cells [i];
							cell.map = this;
							_TileSet.ReattachCell (cell);
						}
						if ((bool) _DummyRenderer)
						{
							DestroyImmediate (_DummyRenderer, true);
							_DummyRenderer = null;
						}
						SetDirty (false);
						_SerializeVersion = 200;
					}
					break;
					case 200:
					{
						var count = _Cells.Count;
						for (var i = 0; i < count; i++)
						{
							var cell = _Cells [i];
							var chunk = GetChunk (cell);
							chunk.AddCell(cell);
						}
						_Cells.Clear ();
						_SerializeVersion = kCurrentSerializeVersion;
					}
					break;
				}
			}
			ComponentUtility.SetDirty(this);
		}

		/// <summary>
		/// With a tile set, reattaches every cell and stamp to it; with none, empties the stamps
		/// and clears every chunk and map collider. Either way both dirty flags are set, so the
		/// next LateUpdate rebuilds all map colliders and all chunk meshes.
		/// </summary>
		private void ChangedTileSet()
		{
			if (_TileSet != null)
			{
                var count = _Chunks.Count;
                for (var i = 0; i < count; i++)
				{
					var chunk = _Chunks [i];
					var cellCount = chunk.cellCount;
                    for (var j = 0; j < cellCount; j++)
					{
						var cell = chunk.GetCell (j);
						_TileSet.ReattachCell (cell);
					}
				}
                var stampCount = _Stamps.Count;
                for (var i = 0; i < stampCount; i++)
                {
                    var stamp = _Stamps [i];
                    _TileSet.ReattachStamp (stamp);
                }
            }
            else
            {
                ComponentUtility.RecordObject (this, "Change Tile Set");

                _Stamps.Clear ();
                AllClear ();
            }

			_DirtyChunk = true;
			_DirtyMapCollider = true;
		}

		#endregion

		#region methods

		/// <summary>
		/// Registration comes first so FindCell sees the map. Canvas detection must precede
		/// UpdateCanvasPosition, which returns early when isCanvas is false. RegisterMap then
		/// checks the cells against the tile set, and the material's _Color is cached so Repaint
		/// only writes a property block when the combined color differs.
		/// </summary>
		private void Awake()
		{
			s_Maps.Add(this);
			isCanvas = cachedRectTransform != null;
			UpdateCanvasPosition();

            RegisterMap();

            if (_TileSet != null && _TileSet.material != null)
			{
				PropertyInitialize ();
				_CachedColor = _TileSet.material.GetColor(s_ColorID);
			}
		}

		/// <summary>
		/// Migration runs first, because a map saved before chunks keeps its cells in _Cells until
		/// UpdateSerialize moves them. Then each chunk and map collider refreshes its hide flags,
		/// and each per-cell collider is entered in the static collider index; the ContainsKey
		/// check keeps Add from throwing for a collider already present.
		/// </summary>
		private void Start()
		{
			UpdateSerialize();

            var count = _Chunks.Count;
			for (var i = 0; i < count; i++)
			{
                var chunk = _Chunks [i];
                if (chunk == null) continue;

                chunk.UpdateHideFlags ();
                
                var cellCount = chunk.cellCount;
                for (var j = 0; j < cellCount; j++)
                {
                    var cell = chunk.GetCell (j);
                    if (cell.collider != null && !s_ColliderDic.ContainsKey (cell.collider))
                    {
                        s_ColliderDic.Add (cell.collider, cell);
                    }
                }
            }

            foreach (var mapCollider in _MapColliders)
            {
                if (mapCollider == null) continue;

                mapCollider.UpdateHideFlags ();
            }
		}

		/// <summary>
		/// Checks maps in registration order and returns the first active, enabled one with a cell
		/// at the point, converted through that map's own transform; null when none has one.
		/// Overlapping maps therefore resolve to the earliest registered.
		/// </summary>
		public static CellResult FindCell(Vector3 worldPos)
		{
			var count = s_Maps.Count;
			for (var i = 0; i < count; i++)
			{
				var map = s_Maps [i];
				if (!map.gameObject.activeInHierarchy || !map.enabled)
					continue;
				var cell = map.GetCellFromWorldPos (worldPos);
				if (cell != null)
					return new CellResult { map = map, cell = cell };;
			}
			return null;
		}

		/// <summary>
		/// Like FindCell but collects a result from every active, enabled map; an empty array when
		/// nothing is hit.
		/// </summary>
		public static CellResult[] FindCells(Vector3 worldPos)
		{
			var results = new List<CellResult>();

			var count = s_Maps.Count;
			for (var i = 0; i < count; i++)
			{
				var map = s_Maps [i];
				if (!map.gameObject.activeInHierarchy || !map.enabled)
					continue;
				var cell = map.GetCellFromWorldPos (worldPos);
				if (cell != null)
				{
					var result = new CellResult();
					result.map = map;
					result.cell = cell;
					results.Add(result);
				}
			}
			return results.ToArray();
		}

		/// <summary>
		/// Looks only in the static index of per-cell colliders. A cell whose collider was merged
		/// into a MapCollider has cell.collider set to null by UpdateCollider, so its polygon is
		/// not found here; GetMapCollider(PolygonCollider2D) covers that case.
		/// </summary>
		public static Cell FindCell(Collider2D collider)
		{
			Cell cell = null;
			if (s_ColliderDic.TryGetValue (collider, out cell)) {
				return cell;
			}
			return null;
		}

		/// <summary>
		/// Half-open bounds: with width 16, x from 0 through 15 passes and 16 fails.
		/// </summary>
		private bool IsCellContains(Point2 pos)
		{
			return 0 <= pos.x && pos.x < _Width && 0 <= pos.y && pos.y < _Height;
		}

		/// <summary>
		/// No bounds check; any position without a cell, inside or outside the grid, returns null.
		/// </summary>
		public Cell GetCell(Point2 pos)
		{
			Cell cell = null;
			if (cellDic.TryGetValue (pos, out cell)) {
				return cell;
			}
			return null;
		}

		/// <summary>
		/// Floors the point into a cell position through this map's transform; see
		/// WorldPointToMapPoint.
		/// </summary>
		public Cell GetCellFromWorldPos(Vector3 worldPos)
		{
			return GetCell (WorldPointToMapPoint (worldPos));
		}

		/// <summary>
		/// Per-map counterpart of FindCell(Collider2D), using colliderCellDic.
		/// </summary>
		public Cell GetCellFromCollider(Collider2D collider)
		{
			Cell cell = null;
			if (colliderCellDic.TryGetValue (collider, out cell)) {
				return cell;
			}
			return null;
		}

        /// <summary>
        /// Empty positions give null, so the bucket methods treat a run of empty cells as a region
        /// of the null tile.
        /// </summary>
        public Tile GetTile(Point2 pos)
        {
            var cell = GetCell(pos);
            if (cell != null)
            {
                return cell.tile;
            }
            return null;
        }

		/// <summary>
		/// Creates the chunk and appends it without checking for an existing chunk at pos; callers
		/// look one up with GetChunk first. _ChunkDic is patched only when already built, since a
		/// later build reads _Chunks and will include it.
		/// </summary>
		private Chunk AddChunk(Point2 pos)
		{
			var chunk = Chunk.Create (this, pos);
			ComponentUtility.RegisterCompleteObjectUndo(this, "Create Chunk");
			_Chunks.Add(chunk);

			ComponentUtility.SetDirty(this);

            if (_ChunkDic != null)
            {
                _ChunkDic.Add (pos, chunk);
            }

			return chunk;
		}

		/// <summary>
		/// Takes a chunk position, not a cell position.
		/// </summary>
		private Chunk GetChunk(Point2 pos)
		{
			Chunk chunk = null;
			if (chunkDic.TryGetValue (pos, out chunk)) {
				return chunk;
			}
			return null;
		}

		/// <summary>
		/// Converts the cell's current position to a chunk position, so to find the chunk that
		/// holds a cell this must be called before the cell's position changes.
		/// </summary>
		private Chunk GetChunk(Cell cell)
		{
			var pos = Chunk.CellToChunkPos (cell);
			return GetChunk (pos);
		}

		/// <summary>
		/// One cell is one local unit and a map point is the cell's lower-left corner: cell (3, 2)
		/// maps to local (3, 2, 0).
		/// </summary>
		public Vector3 MapPointToLocalPoint(Point2 pos)
		{
			return new Vector3(pos.x, pos.y, 0.0f);
		}

		public Vector3 MapPointToWorldPoint(Point2 pos)
		{
			return transform.TransformPoint(MapPointToLocalPoint(pos));
		}

		/// <summary>
		/// Flooring, not truncation, so points just left of or below the origin give negative
		/// cells: local (-0.2, 1.7) becomes (-1, 1), which IsCellContains then rejects.
		/// </summary>
		public Point2 LocalPointToMapPoint(Vector3 localPos)
		{
			return new Point2(
				Mathf.FloorToInt(localPos.x),
				Mathf.FloorToInt(localPos.y)
			);
		}

		public Point2 WorldPointToMapPoint(Vector3 worldPos)
		{
			return LocalPointToMapPoint (transform.InverseTransformPoint (worldPos));
		}

		/// <summary>
		/// Intersects the ray with the plane through the map's origin facing transform.forward. pos
		/// gets the hit cell even when it lies outside the grid; the return value says whether it
		/// is inside. A ray that does not hit the plane leaves pos at the default Point2 and
		/// returns false.
		/// </summary>
		public bool RayToPoint(Ray ray, out Point2 pos)
		{
			var plane = new Plane(transform.forward, transform.position);
			float dist = 0;
			if (plane.Raycast(ray, out dist))
			{
				var worldPos = ray.GetPoint (dist);
				pos = WorldPointToMapPoint (worldPos);
                return IsCellContains (pos);
			}
			pos = new Point2 ();
			return false;
		}

		/// <summary>
		/// Same plane test, but hands back the continuous local hit point instead of a cell,
		/// narrowed from Vector3 to its x and y. When the plane is not hit, localPos keeps the
		/// value the caller passed.
		/// </summary>
		public bool Raycast(Ray ray, ref Vector2 localPos)
		{
			var plane = new Plane(transform.forward, transform.position);
			float dist = 0;
			if (plane.Raycast(ray, out dist))
			{
				var worldPos = ray.GetPoint (dist);
				localPos = transform.InverseTransformPoint (worldPos);
				var pos = LocalPointToMapPoint (localPos);
                return IsCellContains (pos);
			}
			return false;
		}

		/// <summary>
		/// A cell paired with the offset MoveCells adds to its position.
		/// </summary>
		private struct MoveCell
		{
			public Cell cell;
			public Point2 offset;
			public MoveCell(Cell cell, Point2 offset)
			{
				this.cell = cell;
				this.offset = offset;
			}
		}

		/// <summary>
		/// Moves cells in two passes. The first detaches every cell from its chunk and map collider
		/// while positions are still old, because GetChunk(cell) finds the chunk from the position.
		/// The second shifts each position, moves the CellObject along, adds the cell to the chunk
		/// for its new position, creating it if absent, and rebuilds its collider. cellDic is not
		/// touched here; callers set _ChangedCellDic afterwards.
		/// </summary>
		private void MoveCells(List<MoveCell> moveCells)
		{
			var count = moveCells.Count;

			for (var i = 0; i < count; i++)
			{
                var moveCell = moveCells [i];
                var cell = moveCell.cell;

                var chunk = GetChunk (cell);
				chunk.RemoveCell(cell);

				var mapCollider = GetMapCollider(cell);
				if (mapCollider != null)
				{
					mapCollider.RemoveCell (cell);
				}
            }

            for (var i = 0; i < count; i++)
            {
                var moveCell = moveCells [i];
                var cell = moveCell.cell;
                var offset = moveCell.offset;

                cell.position += offset;
                if (cell.cellObject != null)
                {
                    cell.cellObject.position = cell.position;
                }

                var chunkPos = Chunk.CellToChunkPos (cell);
				var chunk = GetChunk(chunkPos);
				if (chunk == null)
				{
					chunk = AddChunk (chunkPos);
				}
				chunk.AddCell (cell);

				UpdateCollider (cell);
			}
		}

		/// <summary>
		/// Destroys every chunk and map collider left without cells after moves or removals and
		/// drops them from their dictionaries. Both loops count down because entries are removed
		/// during the walk.
		/// </summary>
		private void RemoveUnusedSubComponent()
		{
			ComponentUtility.RegisterCompleteObjectUndo(this, "Resize");

			var chunkCount = _Chunks.Count;
			for (var i = chunkCount - 1; i >= 0; i--)
			{
				var chunk = _Chunks[i];
				if (chunk != null && !chunk.hasCells)
				{
					Point2 pos = chunk.position;
					if (_Chunks.Remove(chunk))
					{
						chunk.Destroy();
					}
                    if (_ChunkDic != null)
                    {
                        _ChunkDic.Remove (pos);
                    }
                }
			}

			var mapColliderCount = _MapColliders.Count;
			for (var i = mapColliderCount - 1; i >= 0; i--)
			{
				var mapCollider = _MapColliders [i];
				if (mapCollider != null && !mapCollider.hasCells && _MapColliders.Remove (mapCollider))
				{
                    if (_ColliderMapColliderDic != null)
                    {
                        _ColliderMapColliderDic.Remove (mapCollider.polygonCollider);
                    }
					mapCollider.Destroy();
				}
			}
			ComponentUtility.SetDirty(this);
		}

        /// <summary>
        /// Changes the grid size, keeping content anchored by the pivots. pos is where the old
        /// origin lands: going from width 16 to 20, Center gives pos.x = (20 - 16) / 2 = 2 and
        /// Right gives 4; shrinking to 10 with Center gives (10 - 16) / 2 = -3. Cells whose shifted
        /// position falls outside the new size are removed, the rest are moved by pos, and empty
        /// chunks and map colliders are destroyed. The same size is a no-op whatever the pivots.
        /// </summary>
        public void Resize(int width, int height, HorizontalPivot horizontalPivot, VerticalPivot verticalPivot)
        {
            if (_Width == width && _Height == height)
            {
                return;
            }

            // Snapshots the map, every chunk and every map collider before anything changes.
            RegisterComplete("Resize");

            var pos = new Point2(0, 0);
            switch (horizontalPivot)
            {
                case HorizontalPivot.Left:    pos.x = 0; break;
                case HorizontalPivot.Center:  pos.x = (width - _Width) / 2; break;
                case HorizontalPivot.Right:   pos.x = width - _Width; break;
            }
            switch (verticalPivot)
            {
                case VerticalPivot.Top:    pos.y = height -_Height; break;
                case VerticalPivot.Center: pos.y = (height -_Height) / 2; break;
                case VerticalPivot.Bottom: pos.y = 0; break;
            }

            var moveCells = new List<MoveCell>();

            var cells = GetCells();
            var count = cells.Count;
            for (var i = 0; i < count; i++)
            {
                var cell = cells [i];
                if ((cell.position + pos).IsInsideRect(0, 0, width, height))
                {
                    // With a zero offset nothing needs moving, so only removals happen.
                    if (pos.x != 0 || pos.y != 0)
                    {
                        moveCells.Add(new MoveCell (cell, pos));
                    }
                }
                else
                {
                    RemoveTile(cell, false);
                }
            }

            MoveCells(moveCells);

            ComponentUtility.RecordObject(this, "Resize");

            _Width = width;
            _Height = height;

            // Removed cells were already taken out of _CellDic by RemoveTile, so the index needs a
            // rebuild only when cells moved.
            _ChangedCellDic = pos.x != 0 || pos.y != 0;

            ComponentUtility.SetDirty(this);

            RemoveUnusedSubComponent();
            // For canvas maps, sizes the RectTransform to the new width and height.
            UpdateCanvasPosition();
        }

        /// <summary>
        /// Opens size.x empty columns and size.y empty rows next to pos. Each cell with x greater
        /// than pos.x shifts right by size.x, and likewise upward on y. With pos.x = 3 and size.x =
        /// 2, cells at x 0 to 3 stay and x 4 and up move by 2, leaving columns 4 and 5 empty. A
        /// negative size opens the gap on the other side: pos.x = 3, size.x = -2 becomes pos.x = 2,
        /// size.x = 2, so cells from x 3 up shift and columns 3 and 4 open.
        /// </summary>
        public void InsertCell(Point2 pos, Point2 size)
        {
            if (size.x < 0)
            {
                pos.x--;
                size.x = -size.x;
            }
            if (size.y < 0)
            {
                pos.y--;
                size.y = -size.y;
            }

            RegisterComplete("Insert Cell");

            _Width += size.x;
            _Height += size.y;

            var moveCells = new List<MoveCell>();

			var cells = GetCells();
			var count = cells.Count;
			for (var i = 0; i < count; i++)
			{
				var cell = cells [i];
                var moveOffset = Point2.zero;
                if (pos.x < cell.position.x)
                {
                    moveOffset.x = size.x;
                }
                if (pos.y < cell.position.y)
                {
                    moveOffset.y = size.y;
                }
                if (moveOffset.x != 0 || moveOffset.y != 0)
                {
                    moveCells.Add(new MoveCell (cell, moveOffset));
                }
			}

			MoveCells (moveCells);

            // A zero size on both axes moves nothing and leaves the index valid.
            _ChangedCellDic = size.x != 0 || size.y != 0;

            ComponentUtility.SetDirty(this);

			RemoveUnusedSubComponent();
        }

		/// <summary>
		/// Deletes size.x columns and size.y rows next to pos and closes the gap. For a positive
		/// size the band starts one past pos; for a negative one it ends at pos, and pos steps back
		/// one so the shift threshold sits before the band. With width 10, pos.x = 3, size.x = 2
		/// deletes columns 4 and 5, then cells with x above 3 (now 6 and up) move left by 2 and
		/// width becomes 8. pos.x = 5, size.x = -2 gives pos.x = 4, start.x = 3, deleting columns 3
		/// and 4.
		/// </summary>
		public void RemoveCell(Point2 pos, Point2 size)
		{
			RegisterComplete("Remove Cell");
			
			var start = pos;
			if (size.x < 0)
			{
				pos.x--;
				start.x += size.x;
				size.x = -size.x;
			}
			else
			{
				start.x++;
			}

			if (size.y < 0)
			{
				pos.y--;
				start.y += size.y;
				size.y = -size.y;
			}
			else
			{
				start.y++;
			}

			// Clamp the band to the grid: start.x = 9 with size.x = 3 on width 10 leaves size.x =
			// 1; start.x = -1 with size.x = 3 becomes start.x = 0, size.x = 2.
			if (start.x + size.x > _Width)
			{
				size.x = _Width - start.x;
			}
			if (start.x < 0)
			{
				size.x += start.x;
				start.x = 0;
			}
			if (start.y + size.y > _Height)
			{
				size.y = _Height - start.y;
			}
			if (start.y < 0)
			{
				size.y += start.y;
				start.y = 0;
			}

            ComponentUtility.RecordObject(this, "Remove Cell");
            // Walks the flat cell index from the end: RemoveTile only shifts what comes after the
            // current index, so the lower indices still point at unvisited cells. A cell is
            // removed when its column lies in the column band or its row lies in the row band; a
            // zero-sized band matches nothing.
            for (var i = cellCount - 1; i >= 0; i--)
            {
                var cell = GetCell(i);
                if (start.x <= cell.position.x && cell.position.x < start.x + size.x
                    || start.y <= cell.position.y && cell.position.y < start.y + size.y)
                {
                    RemoveTile(cell, false);
                }
            }

            ComponentUtility.RecordObject(this, "Remove Cell");

            var moveCells = new List<MoveCell>();

            var cells = GetCells();
            var count = cells.Count;
            for (var i = 0; i < count; i++)
            {
                var cell = cells [i];
                var moveOffset = Point2.zero;
                if (pos.x < cell.position.x)
                {
                    moveOffset.x = size.x;
                }
                if (pos.y < cell.position.y)
                {
                    moveOffset.y = size.y;
                }
                if (moveOffset.x != 0 || moveOffset.y != 0)
                {
                    // Offsets are negated so the remaining cells close the gap.
                    moveCells.Add(new MoveCell (cell, -moveOffset));
                }
            }

            MoveCells (moveCells);

            ComponentUtility.RecordObject(this, "Remove Cell");

            _Width -= size.x;
            _Height -= size.y;
            _ChangedCellDic = size.x != 0 || size.y != 0;

            ComponentUtility.SetDirty(this);

            RemoveUnusedSubComponent();
        }

		/// <summary>
		/// Remainder that is never negative for positive b: Mod(-1, 3) computes -1 % 3 = -1, then 3
		/// + -1 = 2. Used to wrap tile positions for Fixed tiles.
		/// </summary>
		private int Mod(int a, int b)
		{
			var c = a % b;
			if (c < 0) return b + c;
			return c;
		}

		/// <summary>
		/// Places tile at pos and returns true when something visible changed. A null tile or a
		/// position outside the grid returns false with no change. The chunk is found or created,
		/// then the cell is created or has its tile replaced, its tile position set, its CellObject
		/// created or destroyed to match isCreateCellObject, its collider rebuilt, and its parts
		/// set either by auto tiling or from partsID. Creating or destroying the CellObject alone
		/// does not count toward the return value.
		/// </summary>
		public bool PutTile(Point2 pos, Tile tile, int partsID, Point2 tilePos, bool autoTiling, bool changeParts, bool isCreateCellObject)
		{
			using (new ProfilerScope ("PutTile"))
			{
				if (tile == null) return false;

				bool repaint = false;
                using (new ProfilerScope ("IsCellContains"))
                {
                    if (!IsCellContains (pos)) return false;
                }

                // The chunk must exist before a new cell can be added to it.
                var chunkPos = Chunk.CellPosToChunkPos(pos);
				var chunk = GetChunk(chunkPos);
				if (chunk == null)
				{
					chunk = AddChunk(chunkPos);
					repaint = true;
				}

				var cell = GetCell (pos);

				if (cell == null)
				{
					using (new ProfilerScope ("new Cell"))
					{
                        cell = new Cell (this, pos, tile);
						chunk.AddCell(cell);

                        // Patched only when the index exists; otherwise the next cellDic read
                        // builds it including this cell.
                        if (_CellDic != null)
                        {
                            _CellDic.Add (cell.position, cell);
                        }
                    }
					repaint = true;
				}
				else if (cell.tile != tile)
				{
					using (new ProfilerScope ("Change Cell"))
					{
						ComponentUtility.RecordObject(chunk, "Put Tile");
                        cell.tile = tile;
                        cell.tileIDObsolete = tile != null ? tile.tileSet.IndexOfTile (tile) : 0;
                        ComponentUtility.SetDirty(chunk);
						repaint = true;
					}
				}

				// Fixed tiles keep a position inside the tile's own grid, wrapped with Mod: for a
				// tile 3 wide, tilePos.x = 4 gives 1 and -1 gives 2. Other tile types always store
				// (0, 0).
				var newTilePos = tile.type == TileType.Fixed ? new Point2 (Mod (tilePos.x, tile.width), Mod (tilePos.y, tile.height)) : Point2.zero;
				if (cell.tilePos != newTilePos)
				{
					using (new ProfilerScope ("Change Cell Tile Pos"))
					{
						ComponentUtility.RecordObject(chunk, "Put Tile");
						cell.tilePos = newTilePos;
						ComponentUtility.SetDirty(chunk);
						repaint = true;
					}
				}

				if (isCreateCellObject && cell.cellObject == null)
                {
                    using (new ProfilerScope ("Create CellObject"))
                    {
                        var cellObject = CellObject.Create (this, cell.position);
                        ComponentUtility.RecordObject(chunk, "Put Tile");
                        cell.cellObject = cellObject;
                        ComponentUtility.SetDirty(chunk);
                    }
				}
                else if (!isCreateCellObject && cell.cellObject != null)
                {
                    using (new ProfilerScope ("Destroy CellObject")) 
                    {
                        var cellObject = cell.cellObject;
                        ComponentUtility.RecordObject(chunk, "Put Tile");
                        cell.cellObject = null;
                        cellObject.Destroy();
                        ComponentUtility.SetDirty(chunk);
                    }
                }

                // Runs on every call, even when the tile did not change, so a change of
                // isCreateCellObject also moves the collider between the map's GameObject and the
                // CellObject.
                UpdateCollider(cell);

				if (changeParts)
				{
					if (autoTiling)
					{
                        using (new ProfilerScope ("Auto Tiling")) 
                        {
                            // Regenerates the placed cell and every existing neighbour of the
                            // eight around it, whose corners may now join the new tile; Point2(j,
                            // i) takes j as x and i as y.
                            if (GenerateIndices (cell))
                            {
                                repaint = true;
                            }
                            for (var j = -1; j <= 1; j++)
                            {
                                for (var i = -1; i <= 1; i++)
                                {
                                    if (j == 0 && i == 0) continue;
                                    var cell2 = GetCell (pos + new Point2 (j, i));
                                    if (cell2 != null && GenerateIndices (cell2))
                                    {
                                        repaint = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (cell.partsID != partsID)
                        {
                            using (new ProfilerScope ("Change Parts ID"))
                            {
                                ComponentUtility.RecordObject(chunk, "Put Tile");
                                cell.partsID = partsID;
                                ComponentUtility.SetDirty(chunk);
                                repaint = true;
                            }
                        }
                    }
				}

				if (repaint)
				{
					// Marks only this chunk; chunks of neighbours whose parts changed were marked
					// by GenerateIndices.
					chunk.dirty = true;
				}
				return repaint;
			}
		}

		/// <summary>
		/// Fills a width-by-height rectangle from pos, skipping cells outside the grid. With
		/// autoTiling, PutTile is told neither to auto tile nor to set parts and every in-grid cell
		/// is recorded, so UpdateAutoTiles then regenerates the whole rectangle plus its border
		/// once instead of per tile. Without it, partsID is applied to each cell and only changed
		/// cells are recorded.
		/// </summary>
		public bool FillTile(Point2 pos, int width, int height, Tile tile, int partsID, bool autoTiling, bool isCreateCellObject)
		{
			using (new ProfilerScope ("FillTile"))
			{
				var repaint = false;

				if (_FilledCells != null)
				{
					_FilledCells.Clear ();
				}
				else
				{
					_FilledCells = new HashSet<Point2> ();
				}

				for (var j = 0; j < width; j++)
				{
					for (var i = 0; i < height; i++)
					{
						// Fixed tiles count rows from the top of the rectangle: with height 3, the
						// bottom row (i = 0) gets tilePos.y 2 and the top row gets 0.
						var tilePos = new Point2 (j, height - i - 1);

						var p = pos + new Point2 (j, i);
						if (IsCellContains (p))
						{
							if (PutTile (p, tile, partsID, tilePos, false, !autoTiling, isCreateCellObject) || autoTiling)
							{
								_FilledCells.Add (p);
								repaint = true;
							}
						}
					}
				}

				if (autoTiling && UpdateAutoTiles (_FilledCells))
				{
					repaint = true;
				}

				return repaint;
			}
		}

		/// <summary>
		/// Places nothing itself: it hands each in-grid position and its tilePos, computed as in
		/// FillTile, to a PutTileAsync and returns it.
		/// </summary>
		public Async FillTileAsync(Point2 pos, int width, int height, Tile tile, int partsID, bool autoTiling, bool isCreateCellObject)
		{
            using (new ProfilerScope ("FillTileAsync"))
            {
                var async = new PutTileAsync (this, tile, partsID, autoTiling, isCreateCellObject, "Fill Tile", "Fill Tile");

                for (var j = 0; j < width; j++)
                {
                    for (var i = 0; i < height; i++)
                    {
                        var tilePos = new Point2 (j, height - i - 1);

                        var p = pos + new Point2 (j, i);
                        if (IsCellContains (p))
                        {
                            async.Add (p, tilePos);
                        }
                    }
                }

                return async;
            }
		}

		/// <summary>
		/// Copies the cells of a rectangle into a new stamp with positions relative to pos. The
		/// size is clipped at the right and top edges: width 5 from x 14 on a 16-wide map becomes
		/// 2. Empty positions are skipped. If no cell was copied the stamp is discarded and null is
		/// returned; otherwise it is added to _Stamps.
		/// </summary>
		public Stamp CreateStamp(Point2 pos, int width, int height)
		{
			var stamp = new Stamp ();
			stamp.map = this;
			stamp.width = Mathf.Min (width, _Width - pos.x);
			stamp.height = Mathf.Min (height, _Height - pos.y);
			for (var i = 0; i < stamp.width; i++)
			{
				for (var j = 0; j < stamp.height; j++)
				{
					var p = new Point2 (i, j);
					var p2 = pos + p;
					var cell = GetCell (p2);
					if (cell != null)
					{
						var c = new Stamp.Cell ();
						c.position = p;
						c.tile = cell.tile;
						c.tilePos = cell.tilePos;
						c.partsID = cell.partsID;
						stamp.cells.Add (c);
					}
				}
			}
			if (stamp.cells.Count == 0)
			{
				return null;
			}

			ComponentUtility.RegisterCompleteObjectUndo(this, "Add Stamp");
			_Stamps.Add (stamp);

			ComponentUtility.SetDirty(this);

			return stamp;
		}

		public void RemoveStamp(Stamp stamp)
		{
			ComponentUtility.RegisterCompleteObjectUndo(this, "Remove Stamp");
			_Stamps.Remove (stamp);

			ComponentUtility.SetDirty(this);
		}

		/// <summary>
		/// Places each stamp cell at pos plus its offset, applying the stamp's stored partsID
		/// through PutTile. With autoTiling, UpdateAutoTiles runs with aroundOnly set, so the
		/// stamp's own parts are kept and only cells bordering it are regenerated.
		/// </summary>
		public bool PutStamp(Point2 pos, Stamp stamp, bool autoTiling, bool isCreateCellObject)
		{
            using (new ProfilerScope ("PutStamp"))
            {
                var repaint = false;

                if (_FilledCells != null)
                {
                    _FilledCells.Clear ();
                }
                else
                {
                    _FilledCells = new HashSet<Point2> ();
                }

                var count = stamp.cells.Count;
                for (var i = 0; i < count; i++)
                {
                    var c = stamp.cells [i];
                    var p = pos + c.position;

                    if (IsCellContains (p))
                    {
                        if (PutTile (p, c.tile, c.partsID, c.tilePos, false, true, isCreateCellObject) || autoTiling)
                        {
                            _FilledCells.Add (p);
                            repaint = true;
                        }
                    }
                }

                if (autoTiling && UpdateAutoTiles (_FilledCells, true))
                {
                    repaint = true;
                }

                return repaint;
            }
		}

		/// <summary>
		/// Scans row y from leftX to rightX and pushes one seed per run of cells holding
		/// _FillFirstTile: the first inner loop skips to a cell that matches and is not yet filled,
		/// the second runs to the end of the matching run, and the run's last cell is pushed. With
		/// row A A B A A between x 0 and 4 and fill tile A, seeds (1, y) and (4, y) are pushed.
		/// </summary>
		void ScanLine(int leftX, int rightX, int y, Stack<Point2> stack)
		{
			var p = new Point2(leftX, y);
			while (p.x <= rightX)
			{
				while (p.x <= rightX)
				{
					if (!_FilledCells.Contains (p) && GetTile (p) == _FillFirstTile)
					{
						break;
					}
					p.x++;
				}

				if (rightX < p.x)
				{
					break;
				}

				while (p.x <= rightX)
				{
					if (GetTile (p) != _FillFirstTile)
					{
						break;
					}
					p.x++;
				}
				stack.Push (new Point2 (p.x - 1, p.y));
			}
		}

		/// <summary>
		/// Regenerates auto-tile parts for every existing cell at the given points, unless
		/// aroundOnly is set, then for each in-grid neighbour of those points that is not itself in
		/// the set. Collecting neighbours in a HashSet first means a cell next to several points is
		/// regenerated once. Returns true if any parts changed.
		/// </summary>
		public bool UpdateAutoTiles(HashSet<Point2> points, bool aroundOnly = false)
		{
			var repaint = false;

			var surroundPoints = new HashSet<Point2>();

			foreach (var point in points)
			{
				var cell = GetCell (point);
				if (cell != null && !aroundOnly && GenerateIndices (cell))
				{
					repaint = true;
				}
				for (var j = -1; j <= 1; j++)
				{
					for (var i = -1; i <= 1; i++)
					{
						if (j == 0 && i == 0) continue;
						var p = point + new Point2 (j, i);
                        if (IsCellContains (p) && !points.Contains (p))
						{
							surroundPoints.Add (p);
						}
					}
				}
			}

			foreach (var point in surroundPoints)
			{
				var cell = GetCell (point);
				if (cell != null)
				{
					if (GenerateIndices (cell))
					{
						repaint = true;
					}
				}
			}

			return repaint;
		}

		/// <summary>
		/// Scanline flood fill from pos over the connected region holding the same tile as pos,
		/// empty cells counting as a null tile. Each popped seed is widened left and right along
		/// its row while the tile matches, clamped to columns 0 and _Width - 1; the span is
		/// painted, and ScanLine seeds the rows above and below. Seeds already in _FilledCells are
		/// skipped when popped.
		/// </summary>
		public bool BucketTile(Point2 pos, Tile tile, int partsID, bool autoTiling, bool isCreateCellObject)
		{
            using (new ProfilerScope ("BucketTile"))
            {
                var repaint = false;

                _FillFirstTile = GetTile (pos);

                if (_FilledCells != null)
                {
                    _FilledCells.Clear ();
                }
                else
                {
                    _FilledCells = new HashSet<Point2> ();
                }

                var pending = new Stack<Point2> ();
                pending.Push (pos);

                var left = new Point2 ();
                var right = new Point2 ();

                while (pending.Count > 0)
                {
                    var p = pending.Pop ();
                    if (_FilledCells.Contains (p))
                    {
                        continue;
                    }

                    left.x = p.x;
                    left.y = p.y;
                    while (1 <= left.x)
                    {
                        left.x--;
                        if (GetTile (left) != _FillFirstTile)
                        {
                            left.x++;
                            break;
                        }
                    }

                    right.x = p.x;
                    right.y = p.y;
                    while (right.x < _Width - 1)
                    {
                        right.x++;
                        if (GetTile (right) != _FillFirstTile)
                        {
                            right.x--;
                            break;
                        }
                    }

                    for (var i = left.x; i <= right.x; i++)
                    {
                        var p2 = new Point2 (i, p.y);
                        // Offset from the start with y flipped, used as tilePos: a cell 2 right of
                        // and 1 above pos gets (2, -1), which PutTile wraps for Fixed tiles.
                        var partsPos = p2 - pos;
                        partsPos.y = -partsPos.y;

                        // Same split as FillTile: with autoTiling, parts are left to the final
                        // UpdateAutoTiles call and every span cell is recorded.
                        if (PutTile (p2, tile, partsID, partsPos, false, !autoTiling, isCreateCellObject) || autoTiling)
                        {
                            _FilledCells.Add (p2);
                            repaint = true;
                        }
                    }

                    if (p.y + 1 < _Height)
                    {
                        ScanLine (left.x, right.x, p.y + 1, pending);
                    }
                    if (0 <= p.y - 1)
                    {
                        ScanLine (left.x, right.x, p.y - 1, pending);
                    }
                }

                if (autoTiling && UpdateAutoTiles (_FilledCells))
                {
                    repaint = true;
                }

                return repaint;
            }
		}

        /// <summary>
        /// Runs the same traversal as BucketTile without changing any tile: each in-grid span cell
        /// is queued on the PutTileAsync with its tilePos and marked filled at once, so the region
        /// is measured against the tiles as they are now.
        /// </summary>
        public Async BucketTileAsync(Point2 pos, Tile tile, int partsID, bool autoTiling, bool isCreateCellObject)
        {
            using (new ProfilerScope ("BucketTileAsync"))
            {
                var async = new PutTileAsync (this, tile, partsID, autoTiling, isCreateCellObject, "Bucket Tile", "Bucket Tile");

                _FillFirstTile = GetTile (pos);

                if (_FilledCells != null)
                {
                    _FilledCells.Clear ();
                }
                else
                {
                    _FilledCells = new HashSet<Point2> ();
                }

                var pending = new Stack<Point2> ();
                pending.Push (pos);

                var left = new Point2 ();
                var right = new Point2 ();

                while (pending.Count > 0)
                {
                    var p = pending.Pop ();
                    if (_FilledCells.Contains (p))
                    {
                        continue;
                    }

                    left.x = p.x;
                    left.y = p.y;
                    while (1 <= left.x)
                    {
                        left.x--;
                        if (GetTile (left) != _FillFirstTile)
                        {
                            left.x++;
                            break;
                        }
                    }

                    right.x = p.x;
                    right.y = p.y;
                    while (right.x < _Width - 1)
                    {
                        right.x++;
                        if (GetTile (right) != _FillFirstTile)
                        {
                            right.x--;
                            break;
                        }
                    }

                    for (var i = left.x; i <= right.x; i++)
                    {
                        var p2 = new Point2 (i, p.y);
                        var partsPos = p2 - pos;
                        partsPos.y = -partsPos.y;
                        if (IsCellContains (p2))
                        {
                            async.Add (p2, partsPos);
                            _FilledCells.Add (p2);
                        }
                    }

                    if (p.y + 1 < _Height)
                    {
                        ScanLine (left.x, right.x, p.y + 1, pending);
                    }
                    if (0 <= p.y - 1)
                    {
                        ScanLine (left.x, right.x, p.y - 1, pending);
                    }
                }

                return async;
            }
        }

		/// <summary>
		/// Removes a cell and what was built for it; returns false only for null. The cell leaves
		/// its chunk, and an emptied chunk is destroyed. Then one branch cleans its physics: a
		/// CellObject is destroyed (UpdateCollider hands that object's GameObject to the tile
		/// collider), else a per-cell collider is unregistered from both indexes and destroyed,
		/// else the cell leaves its MapCollider, which is destroyed when empty. With autoTiling,
		/// the eight neighbours are regenerated afterwards.
		/// </summary>
		public bool RemoveTile(Cell cell, bool autoTiling)
		{
			using (new ProfilerScope ("RemoveTile"))
			{
				if (cell == null) return false;

                cell.Destroy ();

                using (new ProfilerScope ("RemoveCell from Chunk")) 
                {
                    // The chunk is found from the cell's position, which RemoveTile does not
                    // change.
                    Point2 pos = Chunk.CellToChunkPos (cell);
                    var chunk = GetChunk (pos);
                    if (chunk != null)
                    {
                        chunk.RemoveCell (cell);
                        if (!chunk.hasCells)
                        {
                            using (new ProfilerScope ("Destroy empty Chunk")) 
                            {
                                ComponentUtility.RegisterCompleteObjectUndo(this, "Remove Tile");
                                if (_Chunks.Remove (chunk))
                                {
                                    chunk.Destroy ();
                                    ComponentUtility.SetDirty(this);
                                }
                                if (_ChunkDic != null)
                                {
                                    _ChunkDic.Remove (pos);
                                }
                            }
                        }
                    }
                }

                using (new ProfilerScope ("Destroy Cell components")) 
                { 
                    if (cell.cellObject != null)
                    {
                        cell.cellObject.Destroy ();
                    }
                    else if (cell.collider != null)
                    {
                        using (new ProfilerScope ("Destroy Collider")) 
                        {
                            if (_ColliderCellDic != null && _ColliderCellDic.ContainsKey (cell.collider))
                            {
                                _ColliderCellDic.Remove (cell.collider);
                            }
                            s_ColliderDic.Remove (cell.collider);
                            ComponentUtility.Destroy (cell.collider);
                        }
                    }
                    else
                    {
                        var mapCollider = GetMapCollider (cell);
                        if (mapCollider != null)
                        {
                            using (new ProfilerScope ("RemoveCell from MapCollider"))
                            {
                                mapCollider.RemoveCell (cell);
                                if (!mapCollider.hasCells)
                                {
                                    using (new ProfilerScope ("Destroy empty MapCollider"))
                                    {
                                        using (new ProfilerScope ("RegisterCompleteObjectUndo"))
                                        {
                                            ComponentUtility.RegisterCompleteObjectUndo(this, "Remove Tile");
                                        }

                                        if (_MapColliders.Remove (mapCollider))
                                        {
                                            if (_ColliderMapColliderDic != null)
                                            {
                                                _ColliderMapColliderDic.Remove (mapCollider.polygonCollider);
                                            }

                                            mapCollider.Destroy ();

                                            ComponentUtility.SetDirty(this);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Removing the key keeps GetCell from returning the removed cell.
                    if (_CellDic != null)
                    {
                        _CellDic.Remove (cell.position);
                    }
                }

                if (autoTiling)
				{
					using (new ProfilerScope ("AutoTiling")) 
					{
						for (var j = -1; j <= 1; j++)
						{
							for (var i = -1; i <= 1; i++)
							{
								if (j == 0 && i == 0) continue;

								Point2 p = cell.position + new Point2 (j, i);

								var cell2 = GetCell (p);
								if (cell2 != null)
								{
									GenerateIndices (cell2);
								}
							}
						}
					}
				}

				ComponentUtility.SetDirty(this);
				return true;
			}
		}

		/// <summary>
		/// Empty positions return false without side effects.
		/// </summary>
		public bool RemoveTile(Point2 pos, bool autoTiling)
		{
			return RemoveTile (GetCell (pos), autoTiling);
		}

		/// <summary>
		/// Removes every cell in the rectangle one at a time; with autoTiling each removal
		/// regenerates its neighbours at once. Returns true if any cell existed there.
		/// </summary>
		public bool RemoveRectangleTile(Point2 pos, int width, int height, bool autoTiling)
		{
			using (new ProfilerScope ("RemoveRectangleTile"))
			{
                var repaint = false;
                for (var j = 0; j < width; j++)
                {
                    for (var i = 0; i < height; i++)
                    {
                        if (RemoveTile (pos + new Point2 (j, i), autoTiling))
                        {
                            repaint = true;
                        }
                    }
                }
                return repaint;
			}
		}

		/// <summary>
		/// Collects the existing cells of the rectangle into one RemoveTileAsync, created only when
		/// the first cell is found, so an empty rectangle returns null.
		/// </summary>
		public Async RemoveRectangleTileAsync(Point2 pos, int width, int height, bool autoTiling)
		{
            using (new ProfilerScope ("RemoveRectangleTileAsync"))
            {
                RemoveTileAsync async = null;
                for (var j = 0; j < width; j++)
                {
                    for (var i = 0; i < height; i++)
                    {
                        var p = pos + new Point2 (j, i);
                        var cell = GetCell (p);
                        if (cell != null)
                        {
                            if (async == null)
                            {
                                async = new RemoveTileAsync (this, autoTiling, "Erase Tile", "Erase Tile");
                            }
                            async.Add (cell);
                        }
                    }
                }
                return async;
            }
		}

		/// <summary>
		/// Flood-removes the region of cells sharing the start cell's tile, using the same scanline
		/// walk as BucketTile; an empty start returns false. RemoveTile receives !autoTiling:
		/// without auto tiling each removal regenerates its own neighbours, while with it the
		/// per-removal pass is off and UpdateAutoTiles runs once over the removed region, where
		/// every span cell was recorded.
		/// </summary>
		public bool RemoveBucketTile(Point2 pos, bool autoTiling)
		{
			using (new ProfilerScope ("RemoveBucketTile"))
			{
				var repaint = false;

				_FillFirstTile = GetTile (pos);

				if (_FillFirstTile == null)
				{
					return false;
				}

				if (_FilledCells != null)
				{
					_FilledCells.Clear ();
				}
				else
				{
					_FilledCells = new HashSet<Point2> ();
				}

				var pending = new Stack<Point2> ();
				pending.Push (pos);

				var left = new Point2 ();
				var right = new Point2 ();

				while (pending.Count > 0)
				{
					var p = pending.Pop ();
					if (_FilledCells.Contains (p))
					{
						continue;
					}

					left.x = p.x;
					left.y = p.y;
					while (1 <= left.x)
					{
						left.x--;
						if (GetTile (left) != _FillFirstTile)
						{
							left.x++;
							break;
						}
					}

					right.x = p.x;
					right.y = p.y;
					while (right.x < _Width - 1)
					{
						right.x++;
						if (GetTile (right) != _FillFirstTile)
						{
							right.x--;
							break;
						}
					}

					for (var i = left.x; i <= right.x; i++)
					{
						var p2 = new Point2 (i, p.y);
						if (RemoveTile (p2, !autoTiling) || autoTiling)
						{
							_FilledCells.Add (p2);
							repaint = true;
						}
					}

					if (p.y + 1 < _Height)
					{
						ScanLine (left.x, right.x, p.y + 1, pending);
					}
					if (0 <= p.y - 1)
					{
						ScanLine (left.x, right.x, p.y - 1, pending);
					}
				}

				if (autoTiling && UpdateAutoTiles (_FilledCells))
				{
					repaint = true;
				}

            return repaint;
			}
		}

		/// <summary>
		/// Queues the region's cells on a RemoveTileAsync without removing anything. Unlike
		/// RemoveRectangleTileAsync, an empty start returns the empty async rather than null.
		/// </summary>
		public Async RemoveBucketTileAsync(Point2 pos, bool autoTiling)
		{
			using (new ProfilerScope ("BucketTileAsync"))
			{
				var async = new RemoveTileAsync (this, autoTiling, "Remove Bucket Tile", "Remove Bucket Tile");

				_FillFirstTile = GetTile (pos);

				if (_FillFirstTile == null)
				{
					return async;
				}

				if (_FilledCells != null)
                {
                    _FilledCells.Clear ();
                }
                else
                {
                    _FilledCells = new HashSet<Point2> ();
                }

                var pending = new Stack<Point2> ();
                pending.Push (pos);

                var left = new Point2 ();
                var right = new Point2 ();

                while (pending.Count > 0)
                {
                    var p = pending.Pop ();
                    if (_FilledCells.Contains (p))
                    {
                        continue;
                    }

                    left.x = p.x;
                    left.y = p.y;
                    while (1 <= left.x)
                    {
                        left.x--;
                        if (GetTile (left) != _FillFirstTile)
                        {
                            left.x++;
                            break;
                        }
                    }

                    right.x = p.x;
                    right.y = p.y;
                    while (right.x < _Width - 1)
                    {
                        right.x++;
                        if (GetTile (right) != _FillFirstTile)
                        {
                            right.x--;
                            break;
                        }
                    }

                    for (var i = left.x; i <= right.x; i++)
                    {
                        var p2 = new Point2 (i, p.y);
                        var partsPos = p2 - pos;
                        partsPos.y = -partsPos.y;
                        if (IsCellContains (p2))
                        {
                            async.Add (GetCell (p2));
                            _FilledCells.Add (p2);
                        }
                    }

                    if (p.y + 1 < _Height)
                    {
                        ScanLine (left.x, right.x, p.y + 1, pending);
                    }
                    if (0 <= p.y - 1)
                    {
                        ScanLine (left.x, right.x, p.y - 1, pending);
                    }
                }

                return async;
            }
		}

        /// <summary>
        /// Paints vertex colors with a soft circular brush; center and radius are in local units.
        /// Each cell in the square around the circle is split into four half-unit quarters, k the
        /// column and j the row with j = 0 the upper half; each quarter has four corners l ordered
        /// top-left, top-right, bottom-left, bottom-right. Normally each corner blends toward color
        /// by 1 - distance / radius clamped to 0..1: with radius 2, a corner 1 away blends halfway.
        /// With halftile, a quarter is painted solid only when all four corners are inside the
        /// circle.
        /// </summary>
        public bool ColorBrush (Vector2 center, float radius, Color color, bool halftile)
        {
            using (new ProfilerScope ("ColorBrush"))
            {
                var radiusV = new Vector2 (radius, radius);
                var iniPos = LocalPointToMapPoint ((Vector3)center - (Vector3)radiusV);
                var endPos = LocalPointToMapPoint ((Vector3)center + (Vector3)radiusV);
                var size = 0.5f;
                var repaint = false;
                var i = new Point2 ();
                for (i.x = iniPos.x; i.x <= endPos.x; i.x++)
                {
                    for (i.y = iniPos.y; i.y <= endPos.y; i.y++)
                    {
                        var cell = GetCell (i);
                        if (cell == null) continue;
                        var chunk = GetChunk (cell);

                        // Lower-left corner of the cell; quarters sit at offsets of 0 or 0.5 from
                        // it.
                        var basePos = (Vector2)MapPointToLocalPoint (cell.position);
                        for (var j = 0; j < 2; j++)
                        {
                            for (var k = 0; k < 2; k++)
                            {
                                var pos = basePos + new Vector2 (k * size, (1 - j) * size);
                                var points = new Vector2[]{
                                    pos + new Vector2(0, size),
                                    pos + new Vector2(size, size),
                                    pos + new Vector2(0, 0),
                                    pos + new Vector2(size, 0)
                                };
                                bool isHalftile = true;
                                for (var l = 0; l < 4; l++)
                                {
                                    if (halftile)
                                    {
                                        if ((points [l] - center).magnitude > radius)
                                        {
                                            isHalftile = false;
                                        }
                                        continue;
                                    }

                                    var raito = 1 - Mathf.Clamp01((points [l] - center).magnitude / radius);
                                    var c = cell.GetVertexColor(k, j, l);
                                    var d = Color.Lerp (c, color, raito);
                                    ComponentUtility.RecordObject(chunk, "Color Brush");
                                    cell.SetVertexColor(k, j, l, d);
                                    ComponentUtility.SetDirty(chunk);

                                    // A weight of 0 leaves the color as it was, so only corners
                                    // inside the radius count toward the result.
                                    if (raito != 0)
                                    {
                                        repaint = true;
                                    }
                                }
                                if (halftile && isHalftile)
                                {
                                    for (var l = 0; l < 4; l++)
                                    {
                                        ComponentUtility.RecordObject(chunk, "Color Brush");
                                        cell.SetVertexColor(k, j, l, color);
                                        ComponentUtility.SetDirty(chunk);
                                    }
                                    repaint = true;
                                }
                            }
                        }

                        // Each visited cell marks its chunk dirty, even when no corner changed.
                        if (chunk != null)
                        {
                            chunk.dirty = true;
                        }
                    }
                }
                return repaint;
            }
        }

        /// <summary>
        /// Rectangle version of ColorBrush: corners inside the rectangle, given in local units from
        /// pos, are set to color outright with no falloff, and with halftile a quarter is painted
        /// only when all four of its corners fall inside. Returns true if any corner or quarter was
        /// painted.
        /// </summary>
        public bool ColorBrushRectangle(Vector2 pos, float width, float height, Color color, bool halftile)
        {
            using (new ProfilerScope ("ColorBrushRectangle"))
            {
                var rect = new Rect(pos.x, pos.y, width, height);
                var iniPos = LocalPointToMapPoint ((Vector3)pos);
                var endPos = LocalPointToMapPoint ((Vector3)(pos + new Vector2(width, height)));
                var size = 0.5f;
                var repaint = false;
                var i = new Point2 ();
                for (i.x = iniPos.x; i.x <= endPos.x; i.x++)
                {
                    for (i.y = iniPos.y; i.y <= endPos.y; i.y++)
                    {
                        var cell = GetCell (i);
                        if (cell == null) continue;
                        var chunk = GetChunk (cell);

                        var basePos = (Vector2)MapPointToLocalPoint (cell.position);
                        for (var j = 0; j < 2; j++)
                        {
                            for (var k = 0; k < 2; k++)
                            {
                                var cornerPos = basePos + new Vector2 (k * size, (1 - j) * size);
                                var points = new Vector2[]{
                                    cornerPos + new Vector2(0, size),
                                    cornerPos + new Vector2(size, size),
                                    cornerPos + new Vector2(0, 0),
                                    cornerPos + new Vector2(size, 0)
                                };
                                bool isHalftile = true;
                                for (var l = 0; l < 4; l++)
                                {
                                    if (halftile)
                                    {
                                        if (!rect.Contains(points [l]))
                                        {
                                            isHalftile = false;
                                        }
                                        continue;
                                    }

                                    if (!rect.Contains(points [l])) continue;

                                    ComponentUtility.RecordObject(chunk, "Color Brush");
                                    cell.SetVertexColor(k, j, l, color);
                                    ComponentUtility.SetDirty(chunk);

                                    repaint = true;
                                }
                                if (halftile && isHalftile)
                                {
                                    for (var l = 0; l < 4; l++)
                                    {
                                        ComponentUtility.RecordObject(chunk, "Color Brush");
                                        cell.SetVertexColor(k, j, l, color);
                                        ComponentUtility.SetDirty(chunk);
                                    }
                                    repaint = true;
                                }
                            }
                        }

                        if (chunk != null)
                        {
                            chunk.dirty = true;
                        }
                    }
                }
                return repaint;
            }
        }

		/// <summary>
		/// Snapshots the map together with every chunk and map collider under one name, for
		/// operations that touch all of them.
		/// </summary>
		private void RegisterComplete(string name)
		{
			ComponentUtility.RegisterCompleteObjectUndo(this, name);
			var chunkCount = _Chunks.Count;
			for (var i = 0; i < chunkCount; i++)
			{
                var chunk = _Chunks [i];
                ComponentUtility.RegisterCompleteObjectUndo(chunk, name);
            }
			var mapColliderCount = _MapColliders.Count;
			for (var i = 0; i < mapColliderCount; i++)
			{
				var mapCollider = _MapColliders [i];
				ComponentUtility.RegisterCompleteObjectUndo(mapCollider, name);
			}
		}

        /// <summary>
        /// Empties and drops all four instance indexes; each is rebuilt from the lists on its next
        /// read.
        /// </summary>
        private void ClearDictionaries()
        {
            if (_CellDic != null)
            {
                _CellDic.Clear ();
                _CellDic = null;
            }
            if (_ChunkDic != null)
            {
                _ChunkDic.Clear ();
                _ChunkDic = null;
            }
            if (_ColliderCellDic != null)
            {
                _ColliderCellDic.Clear ();
                _ColliderCellDic = null;
            }
            if (_ColliderMapColliderDic != null)
            {
                _ColliderMapColliderDic.Clear ();
                _ColliderMapColliderDic = null;
            }
        }

        /// <summary>
        /// Takes this map's per-cell colliders out of the shared static index. It walks the chunks,
        /// so it must run while they still hold their cells, as AllClear and OnDestroy do.
        /// </summary>
        private void ClearColliderDic()
        {
            foreach (var chunk in _Chunks)
            {
                for (var i = chunk.cellCount - 1; i >= 0; i--)
                {
                    var cell = chunk.GetCell (i);
                    if (cell.collider != null)
                    {
                        s_ColliderDic.Remove (cell.collider);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every cell: indexes and static collider entries are dropped, the lists are
        /// emptied, and then the old chunks and map colliders are destroyed from copies of the
        /// lists. Size, tile set, color and stamps are kept.
        /// </summary>
        public void AllClear()
        {
            using (new ProfilerScope ("AllClear"))
            {
                RegisterComplete("All Clear");

                ClearDictionaries ();
                ClearColliderDic ();

                var chunks = _Chunks.ToArray ();
                _Chunks.Clear ();
                var mapColliders = _MapColliders.ToArray ();
                _MapColliders.Clear ();

                foreach (var chunk in chunks)
                {
                    chunk.Destroy ();
                }
                foreach (var mapCollider in mapColliders)
                {
                    mapCollider.Destroy ();
                }
            }
		}

        /// <summary>
        /// Kept for old callers; clears synchronously and returns null.
        /// </summary>
        [Obsolete("use Map.AllClear method")]
        public Async AllClearAsync()
        {
            AllClear ();
            return null;
        }

		/// <summary>
		/// Recomputes one cell's auto-tile parts from its neighbours and returns whether partsID
		/// changed. Each quarter (i = 0 left, 1 right; j = 0 top, 1 bottom) checks its vertical
		/// neighbour, horizontal neighbour and the diagonal between them; a neighbour outside the
		/// grid counts as the cell's own tile when _EdgeCombine is set, else null. The quarter gets
		/// 0 when all three join and both side flags allow it, 3 when both sides join and the
		/// diagonal flag allows it, 2 for vertical only, 1 for horizontal only, else 4. The cell's
		/// tile must be non-null.
		/// </summary>
		private bool GenerateIndices(Cell cell)
		{
			var oldPartsID = cell.partsID;
			var chunk = GetChunk (cell);
			ComponentUtility.RecordObject(chunk, "Update AutoTiles");
			// Reset before the four SetPartsIndex calls; the value they leave is compared with
			// oldPartsID at the end.
			cell.partsID = 0;

			var p = new Point2 ();

			var tile = cell.tile;

			for (var j = 0; j < 2; j++)
			{
				for (var i = 0; i < 2; i++)
				{
					var sigH = i % 2 == 0 ? -1 : 1;
					var sigV = j % 2 == 0 ? 1 : -1;

					var tileV = tile;
					p.x = cell.position.x;
					p.y = cell.position.y + sigV;
					if (IsCellContains (p))
					{
						tileV = GetTile (p);
					}				
					else if(!_EdgeCombine){
						tileV = null;
					}
					var flagV = (CombinationSideFlags)(sigV == -1 ? CombinationSideFlags.Bottom : CombinationSideFlags.Top);
					bool isSideV = (tile.combinationSideFlags & flagV) == flagV;
					bool isV = tile.IsCombinationTile (tileV);

					var tileH = tile;
					p.x = cell.position.x + sigH;
					p.y = cell.position.y;
					if (IsCellContains (p))
					{
						tileH = GetTile (p);
					}
					else if(!_EdgeCombine){
						tileH = null;
					}
					var flagH = (CombinationSideFlags)(sigH == -1 ? CombinationSideFlags.Left : CombinationSideFlags.Right);
					bool isSideH = (tile.combinationSideFlags & flagH) == flagH;
					bool isH = tile.IsCombinationTile (tileH);

					var tileP = tile;
					p.x = cell.position.x + sigH;
					p.y = cell.position.y + sigV;
					if (IsCellContains(p))
					{
						tileP = GetTile (p);
					}
					else if(!_EdgeCombine){
						tileP = null;
					}
					CombinationSideFlags flagP;
					if (sigH == -1)
					{
						flagP = sigV == -1 ? CombinationSideFlags.BottomLeft : CombinationSideFlags.TopLeft;
					}
					else
					{
						flagP = sigV == -1 ? CombinationSideFlags.BottomRight : CombinationSideFlags.TopRight;
					}
					bool isSideP = (tile.combinationSideFlags & flagP) == flagP;
					bool isP = tile.IsCombinationTile (tileP);


					var parts = 4;
					// Example: for the top-left quarter, when IsCombinationTile accepts the tiles
					// above and to the left but not the one diagonally up-left, isP is false so
					// the quarter cannot be 0; it gets 3 if the tile's TopLeft flag is set,
					// otherwise 2 when the Top flag is set.
					if (isV && isH && isSideV && isSideH && isP)
					{
						parts = 0;
					}
					else if (isH && isV && isSideP)
					{
						parts = 3;
					}
					else if (isV && isSideV)
					{
						parts = 2;
					}
					else if (isH && isSideH)
					{
						parts = 1;
					}

					cell.SetPartsIndex(i, j, parts);
				}
			}

			if (cell.partsID != oldPartsID)
			{
				if (chunk != null)
				{
					chunk.dirty = true;
				}
				return true;
			}
			return false;
		}

        /// <summary>
        /// Reports whether the cell's collider setup needs work: always for a combinable tile
        /// collider, the tile collider's own answer for any other, and true when the tile has no
        /// collider but the cell still has a per-cell collider or belongs to a MapCollider.
        /// </summary>
        private bool IsUpdateCollider (Cell cell)
        {
            var repaint = false;

            var tile = cell.tile;
            if (tile != null && tile.tileCollider != null)
            {
                var size = 0.5f;
                var tilePos = MapPointToLocalPoint (cell.position);
                var effectPos = new Vector2 (tilePos.x + size, tilePos.y + size);
                
                if (IsCombinableCollider(tile.tileCollider))
                {
                    repaint = true;
                }
                else
                {
                    repaint = tile.tileCollider.IsUpdateCollider (cell.collider, effectPos);
                }
            }
            else if (cell.collider != null)
            {
                repaint = true;
            }
            else
            {
                var mapCollider = GetMapCollider (cell);
                if (mapCollider != null)
                {
                    repaint = true;
                }
            }

            return repaint;
        }

		/// <summary>
		/// Only box and polygon tile colliders flagged isCombine are merged into MapColliders; all
		/// others get a per-cell collider.
		/// </summary>
		private bool IsCombinableCollider (TileColliderBase tileCollider)
		{
			return tileCollider.isCombine && (tileCollider is TileBoxCollider || tileCollider is TilePolygonCollider);
		}

        /// <summary>
        /// Built from _MapColliders on first read; Add throws if two map colliders share a polygon
        /// collider.
        /// </summary>
        private Dictionary<PolygonCollider2D, MapCollider> colliderMapColliderDic {
            get {
                if (_ColliderMapColliderDic == null)
                {
                    _ColliderMapColliderDic = new Dictionary<PolygonCollider2D, MapCollider> ();

                    var count = _MapColliders.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var mapCollider = _MapColliders [i];
                        _ColliderMapColliderDic.Add (mapCollider.polygonCollider, mapCollider);
                    }
                }
                return _ColliderMapColliderDic;
            }
        }

		/// <summary>
		/// Brings the cell's collider in line with its tile. If the tile has a collider, the cell
		/// first leaves any MapCollider; a non-combinable collider, or any collider on a cell with
		/// a CellObject, is built by the tile collider for the CellObject's GameObject at position
		/// zero or for the map's GameObject at the cell centre, for example (3.5, 2.5) for cell (3,
		/// 2). A combinable one joins the MapCollider for its tile and collider position, created
		/// if missing. A tile without a collider removes the cell's own collider or its MapCollider
		/// membership.
		/// </summary>
		public bool UpdateCollider(Cell cell)
		{
			using (new ProfilerScope ("Map.UpdateCollider")) 
			{
				var repaint = false;

				var tile = cell.tile;

				var chunk = GetChunk (cell);
				if (tile != null && tile.tileCollider != null)
				{
					var size = 0.5f;
					var tilePos = MapPointToLocalPoint (cell.position);
					var effectPos = new Vector2 (tilePos.x + size, tilePos.y + size);
					var effectObject = gameObject;
                    var cellObject = cell.cellObject;
					var isEffect = cellObject != null;
                    if (isEffect)
                    {
                        effectObject = cellObject.gameObject;
                        effectPos = Vector3.zero;
                    }

					// Stays null on the combined path, so the cell keeps no collider of its own
					// and has no entry in either collider index.
					Collider2D newCollider = null;
					var mapCollider = GetMapCollider (cell);
					if (mapCollider != null)
					{
						mapCollider.RemoveCell (cell);
						mapCollider = null;
					}

					if (isEffect || !IsCombinableCollider(tile.tileCollider))
					{
						newCollider = tile.tileCollider.UpdateCollider (cell.collider, effectObject, effectPos, isEffect, out repaint);
					}
					else
					{
        				// With isSplitMapCollider the cell goes to the MapCollider at the position
        				// MapCollider.CellToColliderPos gives; otherwise every cell with this tile
        				// shares the one at (0, 0).
        				var newPos = tile.tileCollider.isSplitMapCollider ? MapCollider.CellToColliderPos(cell) : Point2.zero;
						mapCollider = GetMapCollider (newPos, tile);
						if (mapCollider == null)
						{
							mapCollider = MapCollider.Create (this, newPos, tile);
							ComponentUtility.RegisterCompleteObjectUndo(this, "Update Collider");
							_MapColliders.Add (mapCollider);
                            if (_ColliderMapColliderDic != null)
                            {
                                _ColliderMapColliderDic.Add (mapCollider.polygonCollider, mapCollider);
                            }
						}
						mapCollider.AddCell (cell);
						repaint = true;
					}

					// A collider the tile collider replaced, or one left over from before a switch
					// to a MapCollider, is unregistered and destroyed.
					if (cell.collider != null && cell.collider != newCollider)
					{
                        if (_ColliderCellDic != null && _ColliderCellDic.ContainsKey (cell.collider))
						{
                            _ColliderCellDic.Remove (cell.collider);
						}
						s_ColliderDic.Remove (cell.collider);
						ComponentUtility.Destroy (cell.collider);
						repaint = true;
					}

					ComponentUtility.RecordObject(chunk, "Update Collider");
					cell.collider = newCollider;
					ComponentUtility.SetDirty(chunk);

					if (cell.collider != null)
					{
                        if (_ColliderCellDic != null && !_ColliderCellDic.ContainsKey (cell.collider))
						{
                            _ColliderCellDic.Add (cell.collider, cell);
						}
                        // The ContainsKey guards keep Add from throwing when the tile collider
                        // returned the same collider it was given.
                        if (!s_ColliderDic.ContainsKey (cell.collider))
                        {
                            s_ColliderDic.Add (cell.collider, cell);
                        }
					}
				}
				else if (cell.collider != null)
				{
                    if (_ColliderCellDic != null && _ColliderCellDic.ContainsKey (cell.collider))
					{
                        _ColliderCellDic.Remove (cell.collider);
					}
					s_ColliderDic.Remove (cell.collider);
					var oldCollider = cell.collider;

					ComponentUtility.RecordObject(chunk, "Update Collider");
					cell.collider = null;
					ComponentUtility.SetDirty(chunk);

					ComponentUtility.Destroy (oldCollider);
					repaint = true;
				}
				else
				{
					var mapCollider = GetMapCollider (cell);
					if (mapCollider != null)
					{
						mapCollider.RemoveCell (cell);
						mapCollider = null;
					}
				}

				return repaint;
			}
		}

		/// <summary>
		/// Linear scan matching both position and tile.
		/// </summary>
		private MapCollider GetMapCollider(Point2 position, Tile tile)
		{
			var count = _MapColliders.Count;
			for (var i = 0; i < count; i++)
			{
				var mapCollider = _MapColliders [i];
				if (mapCollider.position == position && mapCollider.tile == tile)
				{
					return mapCollider;
				}
			}
			return null;
		}

        public MapCollider GetMapCollider(PolygonCollider2D collider)
        {
            MapCollider mapCollider;
            if (colliderMapColliderDic.TryGetValue (collider, out mapCollider))
            {
                return mapCollider;
            }
            return null;
        }

		/// <summary>
		/// Linear scan asking each MapCollider whether it holds the cell; null when none does.
		/// </summary>
		public MapCollider GetMapCollider(Cell cell)
		{
			var count = _MapColliders.Count;
			for (var i = 0; i < count; i++)
			{
				var mapCollider = _MapColliders [i];
				if (mapCollider.ContainsCell (cell))
				{
					return mapCollider;
				}
			}
			return null;
		}

		/// <summary>
		/// Rebuilds every map collider when _DirtyMapCollider is set, otherwise only those flagged
		/// dirty, and clears the flags. Called each LateUpdate and by SetDirty(true).
		/// </summary>
		public void UpdateMapCollider()
		{
			using (new ProfilerScope ("UpdateMapCollider"))
			{
				var count = _MapColliders.Count;
				for (var i = count - 1; i >= 0; i--)
				{
					var mapCollider = _MapColliders [i];
					if (_DirtyMapCollider || mapCollider.dirty)
					{
						mapCollider.UpdateCollider ();
						mapCollider.dirty = false;
					}
				}
				_DirtyMapCollider = false;
			}
		}

		/// <summary>
		/// Marked obsolete as an error, so any call fails to compile.
		/// </summary>
		[Obsolete("Because it became to refresh according to the change of Tile.", true)]
		public bool Refresh()
		{
			return false;
		}

		[Obsolete("Because it became to refresh according to the change of Tile.", true)]
		public Async RefreshAsync()
		{
			return null;
		}

		/// <summary>
		/// Drops the chunk and cell indexes and flags every chunk and map collider for rebuild.
		/// With repaint the rebuild happens now; otherwise it waits for the next LateUpdate.
		/// </summary>
		public void SetDirty(bool repaint)
		{
            _ChunkDic = null;
			_DirtyChunk = true;
			_DirtyMapCollider = true;
            _ChangedCellDic = true;
			if (repaint)
			{
				UpdateMapCollider();
				Repaint();
			}
		}

        /// <summary>
        /// Called when a tile's definition changes: each chunk holding a cell with that tile is
        /// marked dirty and each such cell's collider is rebuilt, which picks up a changed tile
        /// collider.
        /// </summary>
        internal void OnChangedTile (Tile tile)
        {
            var chunkCount = _Chunks.Count;
            for (var i = 0; i < chunkCount; i++)
            {
                var chunk = _Chunks [i];
                if (chunk == null)
                {
                    return;
                }
                var cellCount = chunk.cellCount;
                for (var j = 0; j < cellCount; j++)
                {
                    var cell = chunk.GetCell (j);
                    if (cell.tile == tile)
                    {
						chunk.dirty = true;
						UpdateCollider (cell);
                    }
                } 
            }
        }

		/// <summary>
		/// Called when a tile is removed: each cell using it is removed without auto tiling and
		/// counted in a warning, the stamp cells using it are dropped, and a stamp left with no
		/// cell holding a non-null tile is removed. Loops run backwards because of the removals.
		/// </summary>
		internal void OnRemoveTile(Tile tile)
		{
            var deleted = 0;
            var chunkCount = _Chunks.Count;
            for (var i = chunkCount - 1; i >= 0; i--)
            {
                var chunk = _Chunks [i];
                if (chunk == null)
                {
                    return;
                }
                var cellCount = chunk.cellCount;
                for (var j = cellCount - 1; j >= 0; j--)
                {
                    var cell = chunk.GetCell (j);
                    if (cell.tile == tile)
                    {
                        if (RemoveTile(cell, false))
                        {
                            deleted++;
                        }
                    }
                } 
            }
            if (deleted != 0)
            {
                Debug.LogWarning(this + " : Deleted invalid " + deleted + " Tile(s).", this);
            }

			ComponentUtility.RecordObject(this, "Remove Tile");

			var stampCount = _Stamps.Count;
			for (var i = stampCount - 1; i >= 0; i--)
			{
				var stamp = _Stamps [i];
                if (stamp == null)
                {
                    continue;
                }

				var cellCount = stamp.cells.Count;
				for (var j = cellCount - 1; j >= 0; j--)
				{
					var cell = stamp.cells [j];
					if (cell.tile == tile)
					{
						stamp.cells.RemoveAt (j);
					}
				}

                var valid = false;
                cellCount = stamp.cells.Count;
                for (var j = cellCount - 1; j >= 0; j--)
                {
                    var cell = stamp.cells [j];
                    if (cell.tile != null)
                    {
                        valid = true;
                        break;
                    }
                }

				if (!valid)
				{
					_Stamps.RemoveAt(i);
				}
			}
			
            ComponentUtility.SetDirty(this);
        }

        /// <summary>
        /// Destroys the chunks, map colliders and dummy renderer once per instance, after
        /// snapshotting them for undo. The lists keep their now-destroyed entries.
        /// </summary>
        public void DestroySubComponents()
        {
            if (_IsDestroyedSubComponents) return;

            RegisterComplete("Remove Component");

            if (_DummyRenderer != null)
            {
                ComponentUtility.RegisterCompleteObjectUndo(_DummyRenderer, "Remove Component");
            }

            for (var i = _Chunks.Count - 1; i >= 0; i--)
            {
                var chunk = _Chunks [i];
                if (chunk != null)
                {
                    chunk.Destroy ();
                }
            }

            for (var i = _MapColliders.Count - 1; i >= 0; i--)
            {
                var col = _MapColliders [i];
                col.Destroy ();
            }

            if (_DummyRenderer != null)
            {
                ComponentUtility.Destroy (_DummyRenderer);
            }

            _IsDestroyedSubComponents = true;
        }

		/// <summary>
		/// For canvas maps only: sizes the RectTransform to width by height units, then moves the
		/// pivot to the lower-left corner while shifting anchoredPosition by the same amount, so
		/// the rectangle stays in place. With pivot (0.5, 0.5), sizeDelta 16 by 16 and scale 1,
		/// delta is (8, 8); later calls find the pivot already at zero and shift nothing. Each
		/// chunk then updates its own canvas position.
		/// </summary>
		private void UpdateCanvasPosition()
		{
			if (!isCanvas) return;

			var rect = cachedRectTransform;

			rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, width);
			rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);

			var lowerLeft = new Vector2 (0f, 0f);
			var delta = rect.pivot - lowerLeft;
			delta.Scale (rect.sizeDelta);
			delta.Scale (rect.localScale);

			rect.pivot = lowerLeft;
			rect.anchoredPosition -= delta;

			var chunkCount = _Chunks.Count;
			for (var i = 0; i < chunkCount; i++)
			{
				var chunk = _Chunks [i];
				chunk.UpdateCanvasPosition ();
			}
		}

		/// <summary>
		/// Runs every frame, and in the editor because of ExecuteInEditMode: colliders first, then
		/// meshes, then canvas layout.
		/// </summary>
		private void LateUpdate()
		{
			UpdateMapCollider();
			Repaint();
			UpdateCanvasPosition();
		}

		/// <summary>
		/// The tile set's material as seen by the last Repaint; null before the first one or while
		/// there is no tile set.
		/// </summary>
		public Material material {
			get {
				return _CachedMaterial;
			}
		}

		/// <summary>
		/// Brings chunk meshes and color up to date. A tile set, material or main texture different
		/// from last time forces every chunk to rebuild. The output color is _Color times the
		/// material's _Color and is written to the property block only when it differs from
		/// _CachedColor. Chunks rebuild when forced or dirty; if any did, onRepainted fires and a
		/// garbage collection is requested.
		/// </summary>
		public void Repaint()
		{
			if (_TileSet != _CachedTileSet)
			{
				_DirtyChunk = true;
				_CachedTileSet = _TileSet;
			}

			var updateProperty = false;
			using (new ProfilerScope ("Set Material"))
			{
				var color = _Color;

				PropertyInitialize ();
				if (_TileSet != null)
				{
					if (_TileSet.material != _CachedMaterial)
					{
						_CachedMaterial = _TileSet.material;
						_DirtyChunk = true;
					}
					if (_TileSet.material != null)
					{
						if (_TileSet.material.mainTexture != _CachedTexture)
						{
							_CachedTexture = _TileSet.material.mainTexture;
							_DirtyChunk = true;
						}
						// Component-wise product: _Color (1, 0.5, 1, 1) with material color (0.5,
						// 1, 1, 1) gives (0.5, 0.5, 1, 1).
						color *= _TileSet.material.GetColor(s_ColorID);
					}
					else if (_CachedTexture != null)
					{
						_CachedTexture = null;
						_DirtyChunk = true;
					}
				}
				else
				{
					_CachedMaterial = null;
					_CachedTexture = null;
				}

				if (_CachedColor != color)
				{
					if (_MaterialPropertyBlock == null)
					{
						_MaterialPropertyBlock = new MaterialPropertyBlock();
					}
					_MaterialPropertyBlock.SetColor(s_ColorID, color);
					_CachedColor = color;
					updateProperty = true;
				}
			}

            var updateRenderer = false;
			using (new ProfilerScope ("Update Chunk"))
				{
                var count = _Chunks.Count;
                for (var i = 0; i < count; i++)
                {
                    var chunk = _Chunks [i];
                    if (chunk != null)
                    {
                        if (_DirtyChunk || chunk.dirty)
                        {
							chunk.UpdateMesh();
                            chunk.dirty = false;
                            updateRenderer = true;
                        }
                        if (updateProperty)
                        {
                            chunk.SetPropertyBlock (_MaterialPropertyBlock);
							// Canvas chunks are also given the color directly.
							if (isCanvas)
							{
								chunk.SetColor (color);
							}
                        }
                    }
                }
			}

            if (updateRenderer)
            {
                if (onRepainted != null)
                {
                    onRepainted ();
                }
                GC.Collect ();
            }

			// Cleared after the loop, so a forced rebuild covers each chunk once.
			_DirtyChunk = false;
		}

        /// <summary>
        /// Passes the enabled state to every non-null chunk and map collider.
        /// </summary>
        private void ChangeEnable(bool enable)
        {
            var chunkCount = _Chunks.Count;
            for (var i = 0; i < chunkCount; i++)
            {
                var chunk = _Chunks [i];
                if (chunk != null)
                {
                    chunk.ChangeEnable (enable);
                }
            }
            var mapColliderCount = _MapColliders.Count;
            for (var i = 0; i < mapColliderCount; i++)
            {
                var chunk = _MapColliders [i];
                if (chunk != null)
                {
                    chunk.ChangeEnable (enable);
                }
            }
        }

		/// <summary>
		/// Checks the cells against the tile set again on every enable, then forwards the enabled
		/// flag.
		/// </summary>
		private void OnEnable()
		{
			RegisterMap ();

			ChangeEnable(enabled);
		}

		private void OnDisable()
		{
			ChangeEnable(enabled);
		}

		/// <summary>
		/// Replaces this map's content with a copy of source. Settings are copied field by field,
		/// so _TileSet is assigned without the tile-set setter's registration and reattachment.
		/// Each source chunk gets a new chunk at the same position filled with new cells built from
		/// the source cells, whose colliders are rebuilt here; map colliders are then updated, and
		/// each stamp is duplicated for this map.
		/// </summary>
		public void Copy(Map source)
		{
            AllClear ();

			_Stamps.Clear ();

			_Width = source._Width;
			_Height = source._Height;

			_TileSet = source._TileSet;
			_SortingLayerID = source._SortingLayerID;
			_SortingOrder = source._SortingOrder;

			_Color = source._Color;

			var cellCount = source._Chunks.Count;
			for (var i = 0; i < cellCount; i++)
			{
				var cell = source._Chunks [i];
				var chunk = AddChunk (cell.position);
                var count = cell.cellCount;
                for (var j = 0; j < count; j++)
                {
                    var cell2 = cell.GetCell (j);
                    var newCell = new Cell (this, cell2);
					chunk.AddCell (newCell);
					UpdateCollider (newCell);
                }
			}

			UpdateMapCollider ();

			ComponentUtility.RegisterCompleteObjectUndo(this, "Map Copy");

			var stampCount = source._Stamps.Count;
			for (var i = 0; i < stampCount; i++)
			{
				var stamp = source._Stamps [i];
				var newStamp = new Stamp (this, stamp);
				_Stamps.Add (newStamp);
			}

			ComponentUtility.SetDirty(this);
		}

		/// <summary>
		/// Unregisters this map's per-cell colliders from the static index while the chunks still
		/// hold their cells. Sub-objects are destroyed only while playing; then the map leaves its
		/// tile set and the static map list.
		/// </summary>
		private void OnDestroy()
		{
            ClearColliderDic ();

            if (Application.isPlaying)
            {
                DestroySubComponents ();
            }

            if (_TileSet != null)
            {
                _TileSet.UnregisterMap(this);
            }

            s_Maps.Remove (this);
        }

		#endregion
	}
}
