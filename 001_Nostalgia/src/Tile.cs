using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// One tile of a tile set. A change to it is passed on to every map registered with its tile
	/// set, which redraws the cells holding it and remakes their colliders.
	/// </summary>
	public class Tile : ScriptableObject
	{
		[SerializeField]
		private TileSet _TileSet;

		[SerializeField]
		private TileType _Type = TileType.Normal;

		[SerializeField]
		private int _Width = 1;

		[SerializeField]
		private int _Height = 1;

		// Every side and corner.
		[SerializeField]
		private CombinationSideFlags _CombinationSideFlags = (CombinationSideFlags)0xFF;

		[SerializeField]
		private TileColliderBase _TileCollider;

		public TileSet tileSet {
			get {
				return _TileSet;
			}
			internal set {
				_TileSet = value;
			}
		}

		public TileType type {
			get {
				return _Type;
			}
			set {
				_Type = value;
				Changed ();
			}
		}

		/// <summary>
		/// Width in cells of the picture of a fixed tile.
		/// </summary>
		public int width {
			get {
				return _Width;
			}
			set {
				_Width = value;
				Changed ();
			}
		}

		/// <summary>
		/// Height in cells of the picture of a fixed tile.
		/// </summary>
		public int height {
			get {
				return _Height;
			}
			set {
				_Height = value;
				Changed ();
			}
		}

		/// <summary>
		/// The sides across which auto-tiling joins this tile to its neighbours; all of them by
		/// default.
		/// </summary>
		public CombinationSideFlags combinationSideFlags {
			get {
				return _CombinationSideFlags;
			}
			set {
				_CombinationSideFlags = value;
				Changed ();
			}
		}

		/// <summary>
		/// The collider a cell holding this tile gets; none when null.
		/// </summary>
		public TileColliderBase tileCollider {
			get {
				return _TileCollider;
			}
			set {
				_TileCollider = value;
				Changed ();
			}
		}

		/// <summary>
		/// True when auto-tiling joins this tile to a neighbour holding tile: only the same tile
		/// joins, and an empty neighbour (null) never does.
		/// </summary>
		public bool IsCombinationTile(Tile tile)
		{
			return tile != null && tile == this;
		}

		private void Changed()
		{
			if (_TileSet != null)
			{
				_TileSet.OnChangedTile (this);
			}
		}
	}
}
