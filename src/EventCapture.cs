/*
 * Start and Update are empty, and SendEvent only writes to the Unity log.
 */
using UnityEngine;

public class EventCapture : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void SendEvent()
    {
        Debug.Log("AttackEvent");
    }

}
