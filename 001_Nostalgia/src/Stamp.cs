using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// A copied region of a map, to be put down again elsewhere. Its cells keep their position in
	/// the region, their tile, tile position and parts.
	/// </summary>
	[Serializable]
	public class Stamp
	{
		[Serializable]
		public class Cell
		{
			public Point2 position;
			public Tile tile;
			public Point2 tilePos;
			public int partsID;
		}

		[SerializeField]
		private Map _Map;

		[SerializeField]
		private int _Width;

		[SerializeField]
		private int _Height;

		[SerializeField]
		private List<Cell> _Cells = new List<Cell>();

		public Map map {
			get {
				return _Map;
			}
			set {
				_Map = value;
			}
		}

		public int width {
			get {
				return _Width;
			}
			set {
				_Width = value;
			}
		}

		public int height {
			get {
				return _Height;
			}
			set {
				_Height = value;
			}
		}

		public List<Cell> cells {
			get {
				return _Cells;
			}
		}

		public Stamp()
		{
		}

		/// <summary>
		/// A copy of stamp for map.
		/// </summary>
		public Stamp(Map map, Stamp stamp)
		{
			_Map = map;
			_Width = stamp._Width;
			_Height = stamp._Height;
			foreach (var cell in stamp._Cells)
			{
				_Cells.Add (new Cell { position = cell.position, tile = cell.tile, tilePos = cell.tilePos, partsID = cell.partsID });
			}
		}
	}
}
