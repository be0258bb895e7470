/*
 * Gives a cell a BoxCollider2D of the set size, with its offset at the cell centre. For combining,
 * the outline is the box's four corners, counter-clockwise from the lower left.
 */
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// A box centred on the cell, a whole cell by default.
	/// </summary>
	public class TileBoxCollider : TileColliderBase
	{
		[SerializeField]
		private Vector2 _Size = new Vector2 (1.0f, 1.0f);

		public Vector2 size {
			get {
				return _Size;
			}
			set {
				_Size = value;
			}
		}

		public override bool IsUpdateCollider(Collider2D collider, Vector2 effectPos)
		{
			var boxCollider = collider as BoxCollider2D;
			// The box is re-applied when the collider is not a box, or when its offset or size
			// differs from what this tile sets.
			return boxCollider == null || boxCollider.offset != effectPos || boxCollider.size != _Size;
		}

		internal override Vector2[] GetOutline()
		{
			var half = _Size / 2;
			// With the default size (1, 1) the corners are (-0.5, -0.5), (0.5, -0.5), (0.5, 0.5)
			// and (-0.5, 0.5).
			return new Vector2[] { -half, new Vector2 (half.x, -half.y), half, new Vector2 (-half.x, half.y) };
		}

		protected override bool IsKind(Collider2D collider)
		{
			return collider is BoxCollider2D;
		}

		protected override Collider2D MakeCollider(GameObject gameObject)
		{
			return ComponentUtility.AddComponent<BoxCollider2D> (gameObject);
		}

		protected override void Apply(Collider2D collider, Vector2 effectPos)
		{
			var boxCollider = (BoxCollider2D)collider;
			boxCollider.offset = effectPos;
			boxCollider.size = _Size;
		}
	}
}
