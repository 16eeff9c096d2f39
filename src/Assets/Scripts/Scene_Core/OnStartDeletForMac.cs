/*
 * Component whose only method, Start, is empty, so it does nothing.
 */
using UnityEngine;

public class OnStartDeletForMac : MonoBehaviour
{
    void Start()
    {

    }

}
