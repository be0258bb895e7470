/*
 * Drives the tile map end to end through its public Map calls, on a fresh 6x4 map for each test.
 * xUnit builds a new instance per test, so the constructor runs before every test and Dispose
 * after it. The constructor resets the Engine, adds two tiles named "g" and "r" to a tile set, and
 * attaches a Map that uses that set. Grid renders the whole map as one string, so a single
 * assertion checks every cell. Work done over frames (async edits, collider rebuilds, repaints,
 * deferred destruction) is advanced explicitly with Engine.Step, so each assertion falls either
 * before or after the frame that does the work.
 */
using System.Collections.Generic;
using System.Linq;
using Nostalgia;
using UnityEngine;
using Xunit;

/// <summary>The tile map driven as its callers drive it: through Map, on a 6x4 map.</summary>
public class NostalgiaTests : System.IDisposable
{
	private readonly TileSet m_Set = ScriptableObject.CreateInstance<TileSet>();
	private readonly Tile m_Grass;
	private readonly Tile m_Rock;
	private readonly Map m_Map;

	public NostalgiaTests()
	{
		Engine.Reset();
		m_Grass = m_Set.AddTile();
		// Grid prints each tile as the first letter of its name, so these names are the letters in
		// the expected strings.
		m_Grass.name = "g";
		m_Rock = m_Set.AddTile();
		m_Rock.name = "r";
		m_Map = new GameObject("Map").AddComponent<Map>();
		m_Map.tileSet = m_Set;
		// Cells run x 0..5 and y 0..3, with y growing upward.
		m_Map.Resize(6, 4, Map.HorizontalPivot.Left, Map.VerticalPivot.Bottom);
	}

	// Map keeps a static list of the live maps (Map.FindCell): this one leaves it.
	public void Dispose() { Object.DestroyImmediate(m_Map.gameObject); }

	/// <summary>
	/// Puts the tile with parts ID 0 and tile position zero and returns whether the cell changed;
	/// tests pass autoTiling false where neighbours' parts IDs must stay untouched.
	/// </summary>
	private bool Put(int x, int y, Tile tile, bool autoTiling = true)
	{
		return m_Map.PutTile(new Point2(x, y), tile, 0, Point2.zero, autoTiling, true, false);
	}

	private int PartsAt(int x, int y) { return m_Map.GetCell(new Point2(x, y)).partsID; }

	/// <summary>The map's rows from the top, a character per cell: the tile's name, '.' for none.</summary>
	private string Grid()
	{
		// Rows are walked from y = height - 1 down to 0 so the top row prints first; for example,
		// a rock at (1, 2) gives "......|.r....|......|......", the second row from the top.
		return string.Join("|", Enumerable.Range(0, m_Map.height).Reverse().Select(y => new string(Enumerable.Range(0, m_Map.width)
			.Select(x => m_Map.GetTile(new Point2(x, y)) == null ? '.' : m_Map.GetTile(new Point2(x, y)).name[0]).ToArray())));
	}

	private static string Path(PolygonCollider2D polygon, int index)
	{
		return string.Join(" ", polygon.GetPath(index).Select(p => p.x + "," + p.y));
	}

	[Fact]
	public void PutTileChangesACellInsideTheMapOnly()
	{
		Assert.True(Put(1, 2, m_Grass));
		// Putting the tile a cell already holds is no change, so this returns false; x 6 and y -1
		// below fall just outside the map.
		Assert.False(Put(1, 2, m_Grass));
		Assert.True(Put(1, 2, m_Rock));
		Assert.False(Put(6, 0, m_Grass));
		Assert.False(Put(0, -1, m_Grass));
		Assert.False(Put(0, 0, null));
		Assert.Equal("......|.r....|......|......", Grid());

		// A fixed tile keeps its tile position, wrapped into its size; parts given are kept.
		m_Rock.type = TileType.Fixed;
		m_Rock.width = 2;
		m_Rock.height = 2;
		// In a 2x2 fixed tile, tile position (5, -1) wraps to (1, 1): 5 mod 2 is 1, and -1 wraps
		// to 1 rather than staying -1.
		m_Map.PutTile(new Point2(3, 0), m_Rock, 0, new Point2(5, -1), false, true, false);
		var cell = m_Map.GetCell(new Point2(3, 0));
		Assert.Equal(new Point2(1, 1), cell.tilePos);
		// Grass is not a fixed tile, so the same (5, -1) leaves its tile position at zero.
		m_Map.PutTile(new Point2(3, 0), m_Grass, 7, new Point2(5, -1), false, true, false);
		Assert.Equal(Point2.zero, cell.tilePos);
		Assert.Equal(7, cell.partsID);
	}

	[Fact]
	public void FillTileCoversTheRectangleInsideTheMap()
	{
		m_Rock.type = TileType.Fixed;
		m_Rock.width = 2;
		m_Rock.height = 2;
		// The 3x3 rectangle spans x 4..6 and y 2..4; only the 2x2 corner at x 4..5, y 2..3 lies
		// inside, and FillTile still returns true because it changed those cells.
		Assert.True(m_Map.FillTile(new Point2(4, 2), 3, 3, m_Rock, 0, false, false));
		m_Map.FillTile(new Point2(0, 0), 3, 2, m_Grass, 0, true, false);
		Assert.Equal("....rr|....rr|ggg...|ggg...", Grid());
		// Tile positions count rows down from the rectangle's top row (y 4, outside the map).
		Assert.Equal(new Point2(0, 1), m_Map.GetCell(new Point2(4, 3)).tilePos);
		// (5, 2) is two rows below y 4, and 2 mod 2 is 0; its column is 1 counting from x 4.
		Assert.Equal(new Point2(1, 0), m_Map.GetCell(new Point2(5, 2)).tilePos);
	}

	[Fact]
	public void BucketTileFillsTheRegionConnectedToItsStart()
	{
		m_Map.FillTile(new Point2(0, 0), 3, 3, m_Grass, 0, false, false);
		m_Map.RemoveTile(new Point2(1, 1), false);
		Put(3, 3, m_Grass, false);
		// The empty start cell is walled in by grass on all four sides, so only it takes the rock:
		// the fill follows cells holding the same content as the start.
		Assert.True(m_Map.BucketTile(new Point2(1, 1), m_Rock, 0, false, false));
		Assert.Equal("...g..|ggg...|grg...|ggg...", Grid());
		// (3, 3) touches the grass only at a corner, so it is not part of its region.
		m_Map.BucketTile(new Point2(0, 0), m_Rock, 0, false, false);
		Assert.Equal("...g..|rrr...|rrr...|rrr...", Grid());
		// From (5, 0) the fill reaches the empty cells at x 3..5 below the top row, plus (4, 3)
		// and (5, 3); the empty (0..2, 3) is cut off by the rock below it and the grass at (3, 3).
		m_Map.BucketTile(new Point2(5, 0), m_Grass, 0, false, false);
		Assert.Equal("...ggg|rrrggg|rrrggg|rrrggg", Grid());
	}

	[Fact]
	public void RemoveTileTakesCellsAndTheirEmptyChunkAway()
	{
		m_Map.FillTile(new Point2(0, 0), 4, 2, m_Grass, 0, false, false);
		Put(5, 3, m_Rock, false);
		Assert.True(m_Map.RemoveTile(new Point2(0, 0), false));
		Assert.False(m_Map.RemoveTile(new Point2(0, 0), false));
		// The rectangle runs from (1, 1) up to y 5 and is clipped to the map, so only (1, 1) and
		// (2, 1) are cleared.
		m_Map.RemoveRectangleTile(new Point2(1, 1), 2, 5, false);
		Assert.Equal(".....r|......|g..g..|.ggg..", Grid());
		// Removes the grass joined side by side to (1, 0): (1, 0), (2, 0), (3, 0) and (3, 1); (0,
		// 1) touches them only at a corner and stays.
		Assert.True(m_Map.RemoveBucketTile(new Point2(1, 0), false));
		Assert.False(m_Map.RemoveBucketTile(new Point2(1, 0), false));
		Assert.Equal(".....r|......|g.....|......", Grid());

		// Taking a tile out of the tile set takes its cells off the maps using the set.
		m_Set.RemoveTile(m_Rock);
		Assert.Equal("......|......|g.....|......", Grid());
		m_Map.RemoveTile(new Point2(0, 1), false);
		// With the last cell gone, the chunk that held it is dropped too, so both counts fall to
		// 0.
		Assert.Equal(0, m_Map.cellCount);
		Assert.Equal(0, m_Map.chunkCount);
	}

	[Fact]
	public void StampCopiesARegionToPutItElsewhere()
	{
		Put(0, 0, m_Grass);
		Put(1, 0, m_Grass);
		Put(0, 1, m_Rock);
		// Only the three filled cells of the 2x2 region go into the stamp, and the map keeps the
		// stamp in its own list.
		var stamp = m_Map.CreateStamp(new Point2(0, 0), 2, 2);
		Assert.Equal(3, stamp.cells.Count);
		Assert.Equal(0, m_Map.IndexOfStamp(stamp));
		Assert.Null(m_Map.CreateStamp(new Point2(3, 2), 2, 2));

		// The stamp's lower-left corner lands on (4, 2): grass goes to (4, 2) and (5, 2), and the
		// rock to (4, 3).
		Assert.True(m_Map.PutStamp(new Point2(4, 2), stamp, false, false));
		Assert.Equal("....r.|....gg|r.....|gg....", Grid());
		Assert.Equal(PartsAt(1, 0), PartsAt(5, 2));
	}

	[Fact]
	public void ResizeInsertAndRemoveCellsMoveTheCells()
	{
		Put(0, 0, m_Grass, false);
		Put(5, 3, m_Rock, false);
		// With a Right/Top pivot, the 2 new columns and 1 new row go on the left and bottom, so
		// every cell shifts by (2, 1): the grass to (2, 1) and the rock to (7, 4).
		m_Map.Resize(8, 5, Map.HorizontalPivot.Right, Map.VerticalPivot.Top);
		Assert.Equal(".......r|........|........|..g.....|........", Grid());
		// Shrinking from the left keeps x 0..6, so the rock at x 7 is dropped.
		m_Map.Resize(7, 5, Map.HorizontalPivot.Left, Map.VerticalPivot.Bottom);
		Assert.Equal(1, m_Map.cellCount);
		m_Map.Resize(4, 3, Map.HorizontalPivot.Left, Map.VerticalPivot.Bottom);
		Assert.Equal("....|..g.|....", Grid());

		// Inserting one column and one row at the origin grows the map to 5x4 and moves the grass
		// to (3, 2).
		m_Map.InsertCell(new Point2(0, 0), new Point2(1, 1));
		Assert.Equal(".....|...g.|.....|.....", Grid());
		Put(1, 0, m_Rock, false);
		m_Map.RemoveCell(new Point2(0, 0), new Point2(1, 0));
		Assert.Equal("....|..g.|....|....", Grid());

		// Each 16x16 block of the map has a chunk of its own.
		m_Map.Resize(20, 4, Map.HorizontalPivot.Left, Map.VerticalPivot.Bottom);
		// x 16 is the first column of the second 16-wide block, so it needs a second chunk beside
		// the one holding the grass.
		Put(16, 0, m_Rock);
		Assert.Equal(2, m_Map.chunkCount);
	}

	[Fact]
	public void WorldPointsFindTheirCell()
	{
		m_Map.transform.position = new Vector3(10, 20, 0);
		Put(1, 2, m_Grass);
		// Relative to the map at (10, 20) this point is (1.5, 2.9), which floors to cell (1, 2) on
		// the unit grid.
		var world = new Vector3(11.5f, 22.9f, 0);
		Assert.Equal(new Point2(1, 2), m_Map.WorldPointToMapPoint(world));
		Assert.Same(m_Map.GetCell(new Point2(1, 2)), m_Map.GetCellFromWorldPos(world));
		Assert.Same(m_Map, Map.FindCell(world).map);
		Assert.Null(Map.FindCell(new Vector3(9.5f, 20.5f, 0)));

		Point2 pos;
		// The ray starts at z -5 and points along +z, so it meets the map plane at (11.5, 22.5).
		Assert.True(m_Map.RayToPoint(new Ray(new Vector3(11.5f, 22.5f, -5), Vector3.forward), out pos));
		Assert.Equal(new Point2(1, 2), pos);
		Assert.False(m_Map.RayToPoint(new Ray(new Vector3(9.5f, 22.5f, -5), Vector3.forward), out pos));
		// The point is written even off the map, here 9.5 - 10 = -0.5 floored to -1; only the
		// return value shows that it lies outside.
		Assert.Equal(new Point2(-1, 2), pos);
	}

	[Fact]
	public void ACellGetsItsOwnColliderFromItsTile()
	{
		m_Rock.tileCollider = ScriptableObject.CreateInstance<TileBoxCollider>();
		Put(1, 2, m_Rock);
		var cell = m_Map.GetCell(new Point2(1, 2));
		var box = (BoxCollider2D)cell.collider;
		Assert.Same(m_Map.gameObject, box.gameObject);
		// The offset is the cell's centre in map space, (1, 2) plus half a unit.
		Assert.Equal(new Vector2(1.5f, 2.5f), box.offset);
		Assert.Same(cell, box.GetCell());
		Assert.Same(m_Rock, box.GetTile());
		m_Map.InsertCell(new Point2(0, 0), new Point2(1, 0));
		// Inserting a column at x 0 moves the cell to (2, 2), and the collider's offset follows
		// it.
		Assert.Equal(new Vector2(2.5f, 2.5f), box.offset);

		// With a cell object the collider moves onto it, at its origin (the cell's centre).
		m_Map.PutTile(cell.position, m_Rock, 0, Point2.zero, false, false, true);
		Assert.Same(cell.cellObject.gameObject, cell.collider.gameObject);
		Assert.Equal(Vector2.zero, cell.collider.offset);
		Assert.Equal(new Vector3(2.5f, 2.5f, 0), cell.cellObject.transform.localPosition);
		// The old box counts as destroyed only after this frame, and Unity's == reports a
		// destroyed object as null.
		Engine.Step();
		Assert.True(box == null);

		m_Grass.tileCollider = ScriptableObject.CreateInstance<TilePolygonCollider>();
		Put(4, 0, m_Grass);
		var polygon = (PolygonCollider2D)m_Map.GetCell(new Point2(4, 0)).collider;
		Assert.Equal(new Vector2(4.5f, 0.5f), polygon.offset);
		// The path is the unit square around the cell centre, starting at the bottom-left corner
		// and going counter-clockwise.
		Assert.Equal("-0.5,-0.5 0.5,-0.5 0.5,0.5 -0.5,0.5", Path(polygon, 0));

		// A tile changed in its tile set changes the cells holding it.
		m_Rock.tileCollider = null;
		// No Step is needed here: the cell's collider is gone as soon as the tile's collider is
		// cleared.
		Assert.True(cell.collider == null);
	}

	[Fact]
	public void CombiningCellsShareOneMapColliderAlongTheirOutline()
	{
		m_Grass.tileCollider = ScriptableObject.CreateInstance<TileBoxCollider>();
		m_Grass.tileCollider.isCombine = true;
		m_Map.FillTile(new Point2(0, 0), 2, 2, m_Grass, 0, true, false);
		Put(4, 3, m_Grass);
		// The shared collider is built on the next frame, so Step comes before it is counted.
		Engine.Step();
		Assert.Equal(1, m_Map.mapColliderCount);
		Assert.Null(m_Map.GetCell(new Point2(0, 0)).collider);
		var polygon = m_Map.GetMapCollider(0).polygonCollider;
		Assert.Equal(2, polygon.pathCount);
		// Paths are in map coordinates: first the outline of the 2x2 block, then the lone cell's
		// unit square at (4, 3).
		Assert.Equal("0,0 2,0 2,2 0,2", Path(polygon, 0));
		Assert.Equal("4,3 5,3 5,4 4,4", Path(polygon, 1));
		Assert.Same(m_Grass, polygon.GetTile());

		m_Map.RemoveTile(new Point2(4, 3), false);
		Engine.Step();
		Assert.Equal(1, polygon.pathCount);
		m_Map.RemoveRectangleTile(new Point2(0, 0), 2, 2, false);
		// Emptying the last combining cells removes the map collider at once, without a Step.
		Assert.Equal(0, m_Map.mapColliderCount);
	}

	[Fact]
	public void AutoTilingJoinsNeighboursOfTheSameTile()
	{
		// 4 bits a quarter from the top left: 4 alone, 1 joined sideways, 2 up or down, 0 all round.
		Put(1, 1, m_Grass);
		// Read from the lowest hex digit, the quarters are top-left, top-right, bottom-left,
		// bottom-right; a lone cell has 4 in all four.
		Assert.Equal(0x4444, PartsAt(1, 1));
		Put(2, 1, m_Grass);
		// Joined on its right, (1, 1)'s top-right and bottom-right quarters become 1, giving
		// 0x1414; (2, 1) mirrors this on its left side.
		Assert.Equal(0x1414, PartsAt(1, 1));
		Assert.Equal(0x4141, PartsAt(2, 1));
		Put(2, 2, m_Rock);
		Assert.Equal(0x4141, PartsAt(2, 1));
		// Removing with auto-tiling on recomputes the neighbours, so (1, 1) is alone again.
		m_Map.RemoveTile(new Point2(2, 1), true);
		Assert.Equal(0x4444, PartsAt(1, 1));

		m_Grass.combinationSideFlags &= ~CombinationSideFlags.Right;
		Put(2, 1, m_Grass);
		// Without its Right flag, grass no longer joins to its right, yet (2, 1) still joins to
		// its left: each cell checks only its own side flags.
		Assert.Equal(0x4444, PartsAt(1, 1));
		Assert.Equal(0x4141, PartsAt(2, 1));

		// Past the map's edge counts as the same tile, unless edgeCombine is off.
		m_Grass.combinationSideFlags |= CombinationSideFlags.Right;
		Put(5, 3, m_Grass);
		// At the top-right corner: top-left is 2 (edge above, empty to the left), top-right is 0
		// (edges above and right), bottom-left is 4, and bottom-right is 1 (edge right, empty
		// below).
		Assert.Equal(0x1402, PartsAt(5, 3));
		m_Map.edgeCombine = false;
		// UpdateAutoTiles recomputes only the positions it is given, here just the corner cell.
		m_Map.UpdateAutoTiles(new HashSet<Point2> { new Point2(5, 3) });
		Assert.Equal(0x4444, PartsAt(5, 3));
	}

	[Fact]
	public void AsyncEditsAreCarriedOutOverTheNextFrames()
	{
		m_Map.Resize(10, 10, Map.HorizontalPivot.Left, Map.VerticalPivot.Bottom);
		// 10 columns by 9 rows make 90 cells, put over the coming frames rather than in this call.
		var fill = m_Map.FillTileAsync(new Point2(0, 0), 10, 9, m_Grass, 0, true, false);
		Assert.Equal(0, m_Map.cellCount);
		Engine.Step();
		Assert.False(fill.isDone);
		Assert.InRange(m_Map.cellCount, 1, 89);
		Engine.Step();
		Assert.True(fill.isDone);
		Assert.Equal(90, m_Map.cellCount);
		// (4, 8) is in the top filled row, with row 9 empty above it: its top quarters join
		// sideways only (1) and its bottom quarters join all round (0).
		Assert.Equal(0x0011, PartsAt(4, 8));

		// A queued cell removed and put again in the meantime is left alone.
		var remove = m_Map.RemoveRectangleTileAsync(new Point2(0, 0), 10, 8, true);
		m_Map.RemoveTile(new Point2(0, 0), false);
		Put(0, 0, m_Rock, false);
		Engine.Step();
		Engine.Step();
		Assert.True(remove.isDone);
		// The async removal took rows 0..7; with empty rows above and below, every quarter of (4,
		// 8) now joins only sideways.
		Assert.Equal(0x1111, PartsAt(4, 8));
		Assert.Same(m_Rock, m_Map.GetTile(new Point2(0, 0)));
		// Row 8 is the only grass left, and it does not reach the rock at (0, 0), so the rock is
		// the one cell remaining.
		m_Map.RemoveBucketTileAsync(new Point2(0, 8), false);
		Engine.Step();
		Assert.Equal(1, m_Map.cellCount);
	}

	[Fact]
	public void RepaintBuildsAQuadForEachQuarterOfACell()
	{
		Put(0, 0, m_Grass);
		Put(3, 2, m_Grass);
		m_Map.ColorBrushRectangle(new Vector2(3, 2), 1.1f, 1.1f, Color.red, true);
		Engine.Step();
		var mesh = m_Map.GetChunk(0).GetComponent<MeshFilter>().sharedMesh;
		// Two cells of four quarters, each a 4-vertex quad: 2 x 4 x 4 = 32 vertices, and 8 quads x
		// 6 indices = 48.
		Assert.Equal(32, mesh.vertexCount);
		Assert.Equal(48, mesh.triangles.Length);
		Assert.Equal(new Vector3(0, 1, 0), mesh.vertices[0]);
		// Vertices 0..15 belong to the unpainted cell at (0, 0), and 16 onward to the red cell at
		// (3, 2).
		Assert.Equal(Color.white, mesh.colors[15]);
		Assert.Equal(Color.red, mesh.colors[16]);

		// On a canvas the chunk's graphic draws the same quads, tinted with the map's colour.
		var canvasMap = new GameObject("Canvas map", typeof(RectTransform)).AddComponent<Map>();
		canvasMap.tileSet = m_Set;
		canvasMap.PutTile(new Point2(1, 1), m_Grass, 0, Point2.zero, true, true, false);
		canvasMap.color = Color.gray;
		Engine.Step();
		// Forces the canvas rebuild so the chunk graphic's mesh is filled before it is read.
		Canvas.ForceUpdateCanvases();
		mesh = canvasMap.GetChunk(0).GetComponent<ChunkGraphic>().workerMesh;
		Assert.Equal(16, mesh.vertexCount);
		Assert.Equal(new Vector3(1, 2, 0), mesh.vertices[0]);
		// Gray is half intensity, so it tints the white vertex colour to 128 of 255.
		Assert.Equal(128, ((Color32)mesh.colors[0]).r);
		// Dispose removes only m_Map, so this second map is destroyed here.
		Object.DestroyImmediate(canvasMap.gameObject);
	}

	[Fact]
	public void StartRunsDelayCallInitializeSoListenersRunOnTheNextFrame()
	{
		Engine.Start("TileMapTest", typeof(Map).Assembly);
		var calls = 0;
		DelayCall.AddListener(() => calls++);
		Engine.Step();
		Engine.Step();
		// Two frames run the listener once, not once per frame.
		Assert.Equal(1, calls);
		// A listener added while the calls run waits for the next frame.
		DelayCall.AddListener(() => DelayCall.AddListener(() => calls++));
		Engine.Step();
		Engine.Step();
		Assert.Equal(2, calls);
	}
}
