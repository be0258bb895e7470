/*
 * Gives a cell a PolygonCollider2D with one path made of the set points, offset to the cell
 * centre. GetOutline hands the same points to MapCollider for combining.
 */
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// A polygon around the cell centre, counter-clockwise; the whole cell by default.
	/// </summary>
	public class TilePolygonCollider : TileColliderBase
	{
		[SerializeField]
		private Vector2[] _Points = new Vector2[] {
			new Vector2 (-0.5f, -0.5f), new Vector2 (0.5f, -0.5f), new Vector2 (0.5f, 0.5f), new Vector2 (-0.5f, 0.5f)
		};

		public Vector2[] points {
			get {
				return _Points;
			}
			set {
				_Points = value;
			}
		}

		public override bool IsUpdateCollider(Collider2D collider, Vector2 effectPos)
		{
			var polygonCollider = collider as PolygonCollider2D;
			// A collider with a different offset, or with a path count other than one, is
			// re-applied before any point is compared.
			if (polygonCollider == null || polygonCollider.offset != effectPos || polygonCollider.pathCount != 1)
			{
				return true;
			}
			var path = polygonCollider.GetPath (0);
			if (path.Length != _Points.Length)
			{
				return true;
			}
			for (var i = 0; i < path.Length; i++)
			{
				// Points are compared in order. The same polygon starting from another point
				// counts as changed and is re-applied.
				if (path [i] != _Points [i])
				{
					return true;
				}
			}
			return false;
		}

		internal override Vector2[] GetOutline()
		{
			// Returns the array itself rather than a copy.
			return _Points;
		}

		protected override bool IsKind(Collider2D collider)
		{
			return collider is PolygonCollider2D;
		}

		protected override Collider2D MakeCollider(GameObject gameObject)
		{
			return ComponentUtility.AddComponent<PolygonCollider2D> (gameObject);
		}

		protected override void Apply(Collider2D collider, Vector2 effectPos)
		{
			var polygonCollider = (PolygonCollider2D)collider;
			polygonCollider.offset = effectPos;
			polygonCollider.pathCount = 1;
			// A clone is passed, so the collider's path is never the points array itself.
			polygonCollider.SetPath (0, (Vector2[])_Points.Clone ());
		}
	}
}
