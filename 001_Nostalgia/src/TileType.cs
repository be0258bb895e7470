namespace Nostalgia
{
	public enum TileType
	{
		// One picture per cell; auto-tiling picks its parts from the neighbours.
		Normal,
		// One picture spanning width x height cells; each cell shows the part at its tile
		// position.
		Fixed,
	}
}
