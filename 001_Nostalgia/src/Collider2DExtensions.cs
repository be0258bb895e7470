/*
 * Finds the tile behind a 2D collider. It tries the cell lookup first. For polygon colliders it
 * then asks each Map on the same GameObject for a matching map collider.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Nostalgia {

    public static class Collider2DExtensions {

        /// <summary>
        /// This buffer is shared and reused by GetTile so each call does not allocate a new list.
        /// It is cleared before every fill.
        /// </summary>
        private static List<Map> s_CachedMaps = new List<Map>();

        public static Cell GetCell(this Collider2D collider) {
            using (new ProfilerScope("GetCell")) {
                return Map.FindCell(collider);
            }
        }

        public static Tile GetTile(this Collider2D collider) {
            using (new ProfilerScope("GetTile")) {

                Cell cell = GetCell(collider);
                if (cell != null) {
                    return cell.tile;
                }

                PolygonCollider2D polygonCollider = collider as PolygonCollider2D;
                if (polygonCollider == null) {
                    return null;
                }

                s_CachedMaps.Clear();

                using (new ProfilerScope("GetComponents")) {
                    polygonCollider.GetComponents(s_CachedMaps);
                }

                // The first map that recognises the collider wins. The result is null if none does
                // or if the GameObject has no Map components.
                for (int i = 0, count = s_CachedMaps.Count; i < count; i++) {
                    Map map = s_CachedMaps[i];
                    MapCollider mapCollider = map.GetMapCollider(polygonCollider);
                    if (mapCollider != null) {
                        return mapCollider.tile;
                    }
                }

                return null;
            }
        }
    }
}
