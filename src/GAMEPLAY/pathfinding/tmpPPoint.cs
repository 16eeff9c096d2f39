using System.Runtime.InteropServices;

// Path point as the native pathfinding returns it: map x, y and the bezier flag.
[StructLayout(LayoutKind.Sequential)]
public struct tmpPPoint
{
    public float x;
    public float y;
    public int bezier;
}
