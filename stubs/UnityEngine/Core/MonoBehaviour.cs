// Stand-in for UnityEngine.MonoBehaviour: script components with messages called by name, and coroutines.
using System.Collections;
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartRoutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = StandIn.Method(GetType(), methodName);
            return m == null ? null : StandIn.StartRoutine(this, (IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in StandIn.routines) if (c.owner == this) c.done = true; }
    }
}
