using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// One PolygonCollider2D on the map's GameObject joining the combining colliders of the cells of
	/// one tile (of one block of the map when the tile collider is split). Edges two cells share
	/// cancel out, so a filled area becomes its outline. The polygon is rebuilt by UpdateCollider
	/// when the map updates a dirty one.
	/// </summary>
	[AddComponentMenu ("")]
	public class MapCollider : MonoBehaviour
	{
		[SerializeField]
		private Map _Map;

		[SerializeField]
		private Point2 _Position;

		[SerializeField]
		private Tile _Tile;

		[SerializeField]
		private PolygonCollider2D _PolygonCollider;

		// Cells are held by position: a cell is owned by its chunk, and the map finds a cell's
		// MapCollider from its position even after the cell was destroyed.
		[SerializeField]
		private List<Point2> _Positions = new List<Point2>();

		[NonSerialized]
		private HashSet<Point2> _PositionSet;

		private bool _Dirty;

		public Point2 position {
			get {
				return _Position;
			}
		}

		public Tile tile {
			get {
				return _Tile;
			}
		}

		public PolygonCollider2D polygonCollider {
			get {
				return _PolygonCollider;
			}
		}

		public bool hasCells {
			get {
				return _Positions.Count > 0;
			}
		}

		public bool dirty {
			get {
				return _Dirty;
			}
			set {
				_Dirty = value;
			}
		}

		private HashSet<Point2> positionSet {
			get {
				if (_PositionSet == null)
				{
					_PositionSet = new HashSet<Point2> (_Positions);
				}
				return _PositionSet;
			}
		}

		public static Point2 CellToColliderPos(Cell cell)
		{
			return Chunk.CellToChunkPos (cell);
		}

		public static MapCollider Create(Map map, Point2 position, Tile tile)
		{
			var mapCollider = ComponentUtility.AddComponent<MapCollider> (map.gameObject);
			mapCollider._Map = map;
			mapCollider._Position = position;
			mapCollider._Tile = tile;
			mapCollider._PolygonCollider = ComponentUtility.AddComponent<PolygonCollider2D> (map.gameObject);
			mapCollider._PolygonCollider.pathCount = 0;
			mapCollider.ChangeEnable (map.enabled);
			mapCollider.UpdateHideFlags ();
			return mapCollider;
		}

		public bool ContainsCell(Cell cell)
		{
			return positionSet.Contains (cell.position);
		}

		public void AddCell(Cell cell)
		{
			if (positionSet.Add (cell.position))
			{
				_Positions.Add (cell.position);
				_Dirty = true;
			}
		}

		public void RemoveCell(Cell cell)
		{
			if (positionSet.Remove (cell.position))
			{
				_Positions.Remove (cell.position);
				_Dirty = true;
			}
		}

		public void ChangeEnable(bool enable)
		{
			_PolygonCollider.enabled = enable;
		}

		/// <summary>
		/// The component is the map's inner part and is kept out of the inspector.
		/// </summary>
		public void UpdateHideFlags()
		{
			hideFlags = HideFlags.HideInInspector;
		}

		public void Destroy()
		{
			ComponentUtility.Destroy (_PolygonCollider);
			ComponentUtility.Destroy (this);
		}

		/// <summary>
		/// Lays every cell's outline at its place in map units, drops each edge whose reverse is
		/// also there (two cells meeting), chains the edges left into closed paths and removes the
		/// points in the middle of straight runs.
		/// </summary>
		public void UpdateCollider()
		{
			var edges = new Dictionary<Vector2, List<Vector2>>();
			var outline = _Tile.tileCollider.GetOutline ();
			foreach (var pos in _Positions)
			{
				var center = (Vector2)_Map.MapPointToLocalPoint (pos) + new Vector2 (0.5f, 0.5f);
				for (var i = 0; i < outline.Length; i++)
				{
					var from = center + outline [i];
					var to = center + outline [(i + 1) % outline.Length];
					List<Vector2> reverse;
					if (edges.TryGetValue (to, out reverse) && reverse.Remove (from))
					{
						continue;
					}
					if (!edges.ContainsKey (from))
					{
						edges.Add (from, new List<Vector2>());
					}
					edges [from].Add (to);
				}
			}

			var paths = new List<Vector2[]>();
			foreach (var start in edges.Keys)
			{
				while (edges [start].Count > 0)
				{
					var path = new List<Vector2>();
					var point = start;
					do
					{
						path.Add (point);
						var next = edges [point] [0];
						edges [point].RemoveAt (0);
						point = next;
					}
					while (point != start);
					paths.Add (Simplify (path));
				}
			}

			_PolygonCollider.pathCount = paths.Count;
			for (var i = 0; i < paths.Count; i++)
			{
				_PolygonCollider.SetPath (i, paths [i]);
			}
		}

		private static Vector2[] Simplify(List<Vector2> path)
		{
			var result = new List<Vector2>();
			var count = path.Count;
			for (var i = 0; i < count; i++)
			{
				var prev = path [(i + count - 1) % count];
				var next = path [(i + 1) % count];
				var a = path [i] - prev;
				var b = next - path [i];
				if (a.x * b.y - a.y * b.x != 0)
				{
					result.Add (path [i]);
				}
			}
			return result.ToArray ();
		}
	}
}
