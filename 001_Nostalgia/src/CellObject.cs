using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// A GameObject of one cell's own, a child of the map placed at the cell's centre. A cell
	/// that has one keeps its collider on it.
	/// </summary>
	[AddComponentMenu ("")]
	public class CellObject : MonoBehaviour
	{
		[SerializeField]
		private Map _Map;

		[SerializeField]
		private Point2 _Position;

		public Point2 position {
			get {
				return _Position;
			}
			set {
				_Position = value;
				transform.localPosition = _Map.MapPointToLocalPoint (value) + new Vector3 (0.5f, 0.5f, 0.0f);
			}
		}

		public static CellObject Create(Map map, Point2 position)
		{
			var gameObject = new GameObject ("Cell");
			gameObject.transform.SetParent (map.transform, false);
			ComponentUtility.RegisterCreatedObjectUndo (gameObject, "Create CellObject");

			var cellObject = ComponentUtility.AddComponent<CellObject> (gameObject);
			cellObject._Map = map;
			cellObject.position = position;
			return cellObject;
		}

		public void Destroy()
		{
			ComponentUtility.Destroy (gameObject);
		}
	}
}
