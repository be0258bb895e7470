/*
 * Enumerations for a fog-of-war system: the plane it lies in, the physics engine used, blur and
 * shape kinds, and an internal thread state.
 */
using UnityEngine;

namespace FoW
{
    public enum FogOfWarPlane
    {
        XY, YZ, XZ
    }

    public enum FogOfWarPhysics
    {
        None, Physics2D, Physics3D
    }

    public enum FogOfWarBlurType
    {
        Gaussian3 = 0, Gaussian5 = 1, Antialias = 2
    }

    public enum FogOfWarShapeType
    {
        Circle, Box, Texture
    }

    internal enum FogOfWarThreadState
    {
        Running, Stopping, Stopped
    }
}
