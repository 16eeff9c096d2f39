// Stand-in for PUN classic's PhotonHandler: the hidden object whose frames deliver the answers; the preferred region.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
    public static CloudRegionCode BestRegionCodeInPreferences { get; set; } = CloudRegionCode.none;

    static readonly Queue<Action> answers = new Queue<Action>();
    static PhotonHandler instance;

    // An answer arrives on a later frame, as from a server.
    internal static void Later(Action answer)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("PhotonMono");
            instance = go.AddComponent<PhotonHandler>();
            DontDestroyOnLoad(go);
        }
        answers.Enqueue(answer);
    }

    // A callback goes by SendMessage to every object in the scene with a MonoBehaviour: one argument as is, more as object[].
    internal static void Send(string methodName, params object[] args)
    {
        object value = args.Length == 1 ? args[0] : args;
        foreach (GameObject go in FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct())
            go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        for (int n = answers.Count; n > 0; n--)
            answers.Dequeue()();
    }
}
