using System;

namespace Nostalgia
{
	/// <summary>
	/// The sides and corners across which a tile joins a neighbour holding a combining tile when
	/// auto-tiling picks its parts.
	/// </summary>
	[Flags]
	public enum CombinationSideFlags
	{
		Top = 1 << 0,
		Bottom = 1 << 1,
		Left = 1 << 2,
		Right = 1 << 3,
		TopLeft = 1 << 4,
		TopRight = 1 << 5,
		BottomLeft = 1 << 6,
		BottomRight = 1 << 7,
	}
}
