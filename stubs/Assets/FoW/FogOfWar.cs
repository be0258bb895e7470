// Stand-in for the Fog of War asset's FogOfWar and FogOfWarUnit: the fog over the map, one byte a
// cell (255 is unexplored, 0 is clear), one cell a world unit, cleared each frame around the units
// (the player prefab carries one). Nothing is drawn.
using System.Collections.Generic;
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

		void Update()
		{
			int side = Mathf.Max(1, Mathf.CeilToInt(mapSize));
			Vector2 origin = mapOffset - new Vector2(mapSize, mapSize) * 0.5f;
			FogOfWarUnit.registeredUnits.RemoveAll(unit => unit == null);
			foreach (FogOfWarUnit unit in FogOfWarUnit.registeredUnits)
			{
				Vector2 pos = (Vector2)unit.transform.position - origin;
				for (int y = Mathf.FloorToInt(pos.y - unit.circleRadius); y <= pos.y + unit.circleRadius; y++)
				{
					for (int x = Mathf.FloorToInt(pos.x - unit.circleRadius); x <= pos.x + unit.circleRadius; x++)
					{
						if (x < 0 || y < 0 || x >= side || y >= side) continue;
						if (Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), pos) <= unit.circleRadius) fogValues[y * side + x] = 0;
					}
				}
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

	/// <summary>A thing that sees: the fog clears within its radius.</summary>
	public class FogOfWarUnit : MonoBehaviour
	{
		public static readonly List<FogOfWarUnit> registeredUnits = new List<FogOfWarUnit>();

		public float circleRadius = 5;

		void OnEnable() { registeredUnits.Add(this); }

		void OnDisable() { registeredUnits.Remove(this); }
	}
}
