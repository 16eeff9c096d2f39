/*
 * Removes itself in Awake, and at most one can sit on a GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AbyssManager : MonoBehaviour
{
    void Awake()
    {
        Destroy(this);
    }
}
