/*
 * Destroys its whole game object as soon as it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class IOS_only : MonoBehaviour
{

    void Awake()
    {
        Destroy(gameObject);

    }
}
