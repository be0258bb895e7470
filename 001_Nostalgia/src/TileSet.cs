using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// The tiles a map draws with, and the material that draws them. Maps register while they use
	/// the set, so a change to one of its tiles reaches every cell holding it.
	/// </summary>
	public class TileSet : ScriptableObject
	{
		[SerializeField]
		private Material _Material;

		[SerializeField]
		private List<Tile> _Tiles = new List<Tile>();

		[NonSerialized]
		private List<Map> _Maps = new List<Map>();

		public Material material {
			get {
				return _Material;
			}
			set {
				_Material = value;
			}
		}

		public Tile AddTile()
		{
			var tile = CreateInstance<Tile> ();
			tile.tileSet = this;
			_Tiles.Add (tile);
			return tile;
		}

		/// <summary>
		/// Takes tile out of the set; the registered maps remove the cells holding it.
		/// </summary>
		public void RemoveTile(Tile tile)
		{
			if (!_Tiles.Remove (tile)) return;

			foreach (var map in _Maps.ToArray ())
			{
				map.OnRemoveTile (tile);
			}
		}

		public int IndexOfTile(Tile tile)
		{
			return _Tiles.IndexOf (tile);
		}

		public void RegisterMap(Map map)
		{
			if (!_Maps.Contains (map))
			{
				_Maps.Add (map);
			}
		}

		public void UnregisterMap(Map map)
		{
			_Maps.Remove (map);
		}

		internal void OnChangedTile(Tile tile)
		{
			foreach (var map in _Maps.ToArray ())
			{
				map.OnChangedTile (tile);
			}
		}

		/// <summary>
		/// Points the cell at the tile of this set with the same index as its tile has in its own
		/// set (or, with no tile, as its saved tile ID). With no such tile the cell's tile is null.
		/// </summary>
		public void ReattachCell(Cell cell)
		{
			cell.tile = Reattach (cell.tile, cell.tileIDObsolete);
			if (cell.tile != null)
			{
				cell.tileIDObsolete = IndexOfTile (cell.tile);
			}
		}

		public void ReattachStamp(Stamp stamp)
		{
			foreach (var cell in stamp.cells)
			{
				cell.tile = Reattach (cell.tile, -1);
			}
		}

		private Tile Reattach(Tile tile, int index)
		{
			if (tile != null && tile.tileSet != null)
			{
				index = tile.tileSet.IndexOfTile (tile);
			}
			return 0 <= index && index < _Tiles.Count ? _Tiles [index] : null;
		}
	}
}
