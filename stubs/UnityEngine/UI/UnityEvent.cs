// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists that really call their listeners.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // Listeners added at run time belong to this instance only: a copied event starts without them, as in Unity.
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        internal List<Delegate> listeners => calls.GetOrCreateValue(this);

        public void RemoveAllListeners() => listeners.Clear();

        // Listeners set in the editor are part of the event: a copied event keeps them, pointed at the copy's objects.
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public System.Reflection.MethodInfo method;
        }
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void InvokePersistent()
        {
            foreach (var c in persistentCalls.ToArray())
                if (c.target != null) c.method.Invoke(c.target, null);
        }

        // Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
        internal Delegate[] Snapshot() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    // The editor's part, which the host plays when it builds a scene: a listener set on an event as the inspector sets it.
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) =>
            unityEvent.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall { target = (UnityEngine.Object)call.Target, method = call.Method });
    }
}
