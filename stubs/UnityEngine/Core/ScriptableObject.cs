// Stand-in for UnityEngine.ScriptableObject: data objects not attached to a GameObject (loaded by Resources from JSON).
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
