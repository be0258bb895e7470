// Stand-in for the Fog of War asset's FogOfWar: the fog over the map, one byte a cell (255 is
// unexplored, 0 is clear), one cell a world unit. Nothing is drawn.
using UnityEngine;

namespace FoW
{
	public class FogOfWar : MonoBehaviour
	{
		private const byte FOGGED = 255;

		// Side of the square map in world units, and the position of its centre.
		public float mapSize = 128;
		public Vector2 mapOffset = Vector2.zero;
		// Whether the far side of the map is fogged too.
		public bool fogFarPlane = true;

		private byte[] m_FogValues;

		/// <summary>
		/// The fog of every cell, row by row. A new array must have one byte for each cell.
		/// </summary>
		public byte[] fogValues
		{
			get
			{
				if (m_FogValues == null)
				{
					Reinitialize();
				}
				return m_FogValues;
			}
			set
			{
				if (value == null || value.Length != fogValues.Length)
				{
					Debug.LogError("Fog value array is incorrect size");
					return;
				}
				m_FogValues = value;
			}
		}

		/// <summary>
		/// Rebuilds the fog for the map size, all of it unexplored.
		/// </summary>
		public void Reinitialize()
		{
			int side = Mathf.Max(1, Mathf.CeilToInt(mapSize));
			m_FogValues = new byte[side * side];
			for (int i = 0; i < m_FogValues.Length; i++)
			{
				m_FogValues[i] = FOGGED;
			}
		}
	}
}
