// A caller of the Nostalgia tile map: builds a tile set and a map, edits the map as an editor tool
// or a game script would, and prints the map's cells after each step.
using System;
using Nostalgia;
using UnityEngine;

static class Program
{
	static Map s_Map;

	static void Main()
	{
		// As the player starts: the [RuntimeInitializeOnLoadMethod] methods run, then the first scene.
		Engine.Reset();
		Engine.Scenes["TileMap"] = () => { };
		Engine.Start("TileMap", typeof(Map).Assembly);

		// Grass joins its neighbours (auto-tiling) and shares one collider; rock is one picture
		// over 2x2 cells, each cell with a box of its own.
		var tileSet = ScriptableObject.CreateInstance<TileSet>();
		var grass = tileSet.AddTile();
		grass.name = "grass";
		var grassCollider = ScriptableObject.CreateInstance<TileBoxCollider>();
		grassCollider.isCombine = true;
		grass.tileCollider = grassCollider;
		var rock = tileSet.AddTile();
		rock.name = "rock";
		rock.type = TileType.Fixed;
		rock.width = 2;
		rock.height = 2;
		rock.tileCollider = ScriptableObject.CreateInstance<TileBoxCollider>();

		s_Map = new GameObject("Map").AddComponent<Map>();
		s_Map.transform.localPosition = new Vector3(10, 20, 0);
		s_Map.tileSet = tileSet;
		s_Map.Resize(10, 5, Map.HorizontalPivot.Left, Map.VerticalPivot.Bottom);
		Print("a 10x5 map");

		s_Map.PutTile(new Point2(1, 1), grass, 0, Point2.zero, true, true, false);
		Print("put grass at (1, 1)");

		s_Map.FillTile(new Point2(0, 0), 3, 3, grass, 0, true, false);
		Print("fill grass over (0, 0) 3x3");

		s_Map.FillTile(new Point2(5, 3), 2, 2, rock, 0, false, false);
		Print("fill rock over (5, 3) 2x2");

		s_Map.RemoveTile(new Point2(1, 1), true);
		Print("remove (1, 1)");

		s_Map.BucketTile(new Point2(1, 1), rock, 0, false, false);
		Print("bucket-fill rock from (1, 1)");

		var stamp = s_Map.CreateStamp(new Point2(0, 0), 3, 3);
		s_Map.PutStamp(new Point2(6, 0), stamp, true, false);
		Print("copy (0, 0) 3x3 into a stamp, put it at (6, 0)");

		s_Map.Resize(12, 6, Map.HorizontalPivot.Center, Map.VerticalPivot.Top);
		Print("resize to 12x6, centre and top kept");

		// The map stands at (10, 20): the world point (12.5, 22.5) lies in cell (2, 2).
		var world = new Vector3(12.5f, 22.5f, 0);
		var cell = s_Map.GetCellFromWorldPos(world);
		Console.WriteLine("cell under world point " + world + ": " + cell.position + " " + cell.tile.name
			+ ", tile position " + cell.tilePos + ", its " + cell.collider.GetType().Name + " gives back " + cell.collider.GetCell().position);
		var found = Map.FindCell(new Vector3(11.5f, 21.5f, 0));
		Console.WriteLine("Map.FindCell((11.5, 21.5)) finds " + found.cell.position + " " + found.cell.tile.name + " on " + found.map.name);
	}

	// Runs one frame, so the map rebuilds its colliders and meshes, then prints the map from the
	// top row down: g grass (G joined on all sides), r rock, . empty.
	static void Print(string step)
	{
		Engine.Step();
		Console.WriteLine("== " + step + " (" + s_Map.width + "x" + s_Map.height + ", " + s_Map.cellCount + " cells)");
		for (var y = s_Map.height - 1; y >= 0; y--)
		{
			var line = "  ";
			for (var x = 0; x < s_Map.width; x++)
			{
				var cell = s_Map.GetCell(new Point2(x, y));
				var c = cell == null ? '.' : cell.tile.name[0];
				line += cell != null && cell.tile.name == "grass" && cell.partsID == 0 ? char.ToUpper(c) : c;
			}
			Console.WriteLine(line);
		}
		for (var i = 0; i < s_Map.mapColliderCount; i++)
		{
			var mapCollider = s_Map.GetMapCollider(i);
			var polygon = mapCollider.polygonCollider;
			var text = "  " + mapCollider.tile.name + " collider:";
			for (var p = 0; p < polygon.pathCount; p++)
			{
				text += " [" + string.Join(" ", Array.ConvertAll(polygon.GetPath(p), v => v.x + "," + v.y)) + "]";
			}
			Console.WriteLine(text);
		}
	}
}
