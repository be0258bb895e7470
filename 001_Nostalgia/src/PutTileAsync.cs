using System.Collections.Generic;

namespace Nostalgia
{
	/// <summary>
	/// Puts one tile at many cells over frames, as FillTile and BucketTile do at once.
	/// </summary>
	public class PutTileAsync : Async
	{
		private Tile _Tile;
		private int _PartsID;
		private bool _AutoTiling;
		private bool _IsCreateCellObject;
		private List<Point2> _Positions = new List<Point2>();
		private List<Point2> _TilePositions = new List<Point2>();
		private HashSet<Point2> _Filled = new HashSet<Point2>();

		public PutTileAsync(Map map, Tile tile, int partsID, bool autoTiling, bool isCreateCellObject, string title, string info) : base (map, title, info)
		{
			_Tile = tile;
			_PartsID = partsID;
			_AutoTiling = autoTiling;
			_IsCreateCellObject = isCreateCellObject;
		}

		protected override int count {
			get {
				return _Positions.Count;
			}
		}

		public void Add(Point2 pos, Point2 tilePos)
		{
			_Positions.Add (pos);
			_TilePositions.Add (tilePos);
		}

		protected override void Apply(int index)
		{
			// With auto-tiling the parts are worked out once all cells are down (see Complete).
			var pos = _Positions [index];
			map.PutTile (pos, _Tile, _PartsID, _TilePositions [index], false, !_AutoTiling, _IsCreateCellObject);
			_Filled.Add (pos);
		}

		protected override void Complete()
		{
			if (_AutoTiling)
			{
				map.UpdateAutoTiles (_Filled);
			}
		}
	}
}
