using System.Collections.Generic;

namespace Nostalgia
{
	/// <summary>
	/// Removes many cells over frames, as RemoveRectangleTile and RemoveBucketTile do at once. A
	/// cell removed in the meantime is skipped.
	/// </summary>
	public class RemoveTileAsync : Async
	{
		private bool _AutoTiling;
		private List<Cell> _Cells = new List<Cell>();
		private HashSet<Point2> _Removed = new HashSet<Point2>();

		public RemoveTileAsync(Map map, bool autoTiling, string title, string info) : base (map, title, info)
		{
			_AutoTiling = autoTiling;
		}

		protected override int count {
			get {
				return _Cells.Count;
			}
		}

		public void Add(Cell cell)
		{
			if (cell != null)
			{
				_Cells.Add (cell);
			}
		}

		protected override void Apply(int index)
		{
			var cell = _Cells [index];
			if (cell.map == map && map.RemoveTile (cell, false))
			{
				_Removed.Add (cell.position);
			}
		}

		protected override void Complete()
		{
			if (_AutoTiling)
			{
				map.UpdateAutoTiles (_Removed);
			}
		}
	}
}
