using System;
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// One placed tile. It is held by the chunk of its block; its collider is either its own (on the
	/// map or on its cell object) or a share of a MapCollider.
	/// </summary>
	[Serializable]
	public class Cell
	{
		[SerializeField]
		private Map _Map;

		[SerializeField]
		private Point2 _Position;

		[SerializeField]
		private Tile _Tile;

		[SerializeField]
		private int _TileID;

		[SerializeField]
		private Point2 _TilePos;

		[SerializeField]
		private int _PartsID;

		// 2x2 quarters of 4 corners each; see GetVertexColor.
		[SerializeField]
		private Color[] _VertexColors;

		[SerializeField]
		private CellObject _CellObject;

		[SerializeField]
		private Collider2D _Collider;

		/// <summary>
		/// The map the cell is placed on; null once the cell has been destroyed.
		/// </summary>
		public Map map {
			get {
				return _Map;
			}
			set {
				_Map = value;
			}
		}

		public Point2 position {
			get {
				return _Position;
			}
			set {
				_Position = value;
			}
		}

		public Tile tile {
			get {
				return _Tile;
			}
			set {
				_Tile = value;
			}
		}

		/// <summary>
		/// Index of the tile in its tile set, kept for data saved before cells held the tile
		/// itself. TileSet.ReattachCell falls back on it.
		/// </summary>
		public int tileIDObsolete {
			get {
				return _TileID;
			}
			set {
				_TileID = value;
			}
		}

		public Point2 tilePos {
			get {
				return _TilePos;
			}
			set {
				_TilePos = value;
			}
		}

		/// <summary>
		/// The part index of each quarter, 4 bits each: top left, top right, bottom left, bottom
		/// right from the lowest bits up. An isolated auto-tiled cell is 0x4444.
		/// </summary>
		public int partsID {
			get {
				return _PartsID;
			}
			set {
				_PartsID = value;
			}
		}

		public CellObject cellObject {
			get {
				return _CellObject;
			}
			set {
				_CellObject = value;
			}
		}

		public Collider2D collider {
			get {
				return _Collider;
			}
			set {
				_Collider = value;
			}
		}

		public Cell(Map map, Point2 position, Tile tile)
		{
			_Map = map;
			_Position = position;
			_Tile = tile;
			_TileID = tile != null && tile.tileSet != null ? tile.tileSet.IndexOfTile (tile) : 0;
			_VertexColors = new Color[16];
			for (var i = 0; i < _VertexColors.Length; i++)
			{
				_VertexColors [i] = Color.white;
			}
		}

		/// <summary>
		/// A copy of cell for map. The collider and cell object are not shared; the map makes its
		/// own.
		/// </summary>
		public Cell(Map map, Cell cell)
		{
			_Map = map;
			_Position = cell._Position;
			_Tile = cell._Tile;
			_TileID = cell._TileID;
			_TilePos = cell._TilePos;
			_PartsID = cell._PartsID;
			_VertexColors = (Color[])cell._VertexColors.Clone ();
		}

		/// <summary>
		/// Sets the part index of quarter (x, y), x 0 for the left half and y 0 for the top half.
		/// </summary>
		public void SetPartsIndex(int x, int y, int parts)
		{
			var shift = (y * 2 + x) * 4;
			_PartsID = (_PartsID & ~(0xF << shift)) | ((parts & 0xF) << shift);
		}

		/// <summary>
		/// The colour of corner (0 top left, 1 top right, 2 bottom left, 3 bottom right) of quarter
		/// (x, y), x 0 for the left half and y 0 for the top half.
		/// </summary>
		public Color GetVertexColor(int x, int y, int corner)
		{
			return _VertexColors [(y * 2 + x) * 4 + corner];
		}

		public void SetVertexColor(int x, int y, int corner, Color color)
		{
			_VertexColors [(y * 2 + x) * 4 + corner] = color;
		}

		/// <summary>
		/// Takes the cell off its map. Its position, collider and cell object stay readable, so the
		/// map can still clean them up; an edit queued on the cell before is then skipped.
		/// </summary>
		public void Destroy()
		{
			_Map = null;
		}
	}
}
