// Stand-in for UnityEngine.LayerMask: a bit mask of layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
    }
}
