using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// The collider a tile gives its cells. A cell's own collider is made or updated by
	/// UpdateCollider; a combining collider (isCombine) is instead joined with those of the
	/// neighbouring cells of the same tile into one MapCollider, from the outline of
	/// GetOutline.
	/// </summary>
	public abstract class TileColliderBase : ScriptableObject
	{
		[SerializeField]
		private bool _IsCombine;

		[SerializeField]
		private bool _IsSplitMapCollider;

		public bool isCombine {
			get {
				return _IsCombine;
			}
			set {
				_IsCombine = value;
			}
		}

		/// <summary>
		/// Combined cells are joined per block of the map rather than into one collider per tile.
		/// </summary>
		public bool isSplitMapCollider {
			get {
				return _IsSplitMapCollider;
			}
			set {
				_IsSplitMapCollider = value;
			}
		}

		/// <summary>
		/// True when collider is not this tile's collider as it should stand at effectPos (the
		/// cell centre in the local space of its object): missing, of another kind, or changed.
		/// </summary>
		public abstract bool IsUpdateCollider(Collider2D collider, Vector2 effectPos);

		/// <summary>
		/// Returns the cell's collider on effectObject at effectPos: collider itself when it is of
		/// the right kind and on that object, otherwise a new one (the caller destroys the old).
		/// isEffect is true when effectObject is the cell's own object rather than the map's.
		/// repaint tells whether anything changed.
		/// </summary>
		public Collider2D UpdateCollider(Collider2D collider, GameObject effectObject, Vector2 effectPos, bool isEffect, out bool repaint)
		{
			repaint = IsUpdateCollider (collider, effectPos);
			if (collider == null || collider.gameObject != effectObject || !IsKind (collider))
			{
				collider = MakeCollider (effectObject);
				repaint = true;
			}
			if (repaint)
			{
				Apply (collider, effectPos);
			}
			return collider;
		}

		/// <summary>
		/// The outline around the cell centre, counter-clockwise.
		/// </summary>
		internal abstract Vector2[] GetOutline();

		protected abstract bool IsKind(Collider2D collider);

		protected abstract Collider2D MakeCollider(GameObject gameObject);

		protected abstract void Apply(Collider2D collider, Vector2 effectPos);
	}
}
