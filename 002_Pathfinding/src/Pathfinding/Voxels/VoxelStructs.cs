/*
 * Data holders for voxel contours and a voxel mesh of Int3 vertices, triangle indices and areas.
 */
namespace Pathfinding.Voxels
{
    public struct VoxelContour
    {
        public int nverts;
        public int[] verts;
        public int[] rverts;
        public int reg;
        public int area;
    }

    public struct VoxelMesh
    {
        public Int3[] verts;
        public int[] tris;
        public int[] areas;
    }
}
