// Stand-in for PUN classic's PhotonView: RPCs for others reach nobody (no one else is here); those for all run here.
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom || target != PhotonTargets.All) return;
        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && method.GetParameters().Length == parameters.Length)
                    method.Invoke(behaviour, parameters);
    }
}
